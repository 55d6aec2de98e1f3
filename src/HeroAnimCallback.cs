/*
 * Forwards the animation's footstep event to the hero singleton.
 */
using UnityEngine;

public class HeroAnimCallback : MonoBehaviour
{
	public void OnFootstep()
	{
		Singleton<Hero>.Instance.OnFootstep();
	}
}
