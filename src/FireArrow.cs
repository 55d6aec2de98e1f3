/*
 * An arrow whose durability reads 1000 and ignores assignments.
 */
using UnityEngine;

public class FireArrow : BaseProjectile 
{
    public FireArrow()
    {
        
    }
    public override int Durability
    {
        get
        {
            return 1000;
        }
        set{}
    }
}
