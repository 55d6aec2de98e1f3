/*
 * Calls PlayerFellInPit on the Hero of any collider on the hero layer that enters this trigger;
 * colliders without a Hero are ignored.
 */
using UnityEngine;

public class DeathPit : MonoBehaviour
{
    private const int m_LayerHeroIndex = 11;

    private void OnTriggerEnter2D(Collider2D _Collider)
    {
        int layerCollider = _Collider.gameObject.layer;

        if (layerCollider != m_LayerHeroIndex)
        {
            return;
        }

        Hero player = _Collider.GetComponent<Hero>();

        if (player != null)
        {
            player.PlayerFellInPit();
        }
    }
}
