using UnityEngine;

public class CreditsScroller : MonoBehaviour
{
	public bool IsPaused { get; set; }
}
