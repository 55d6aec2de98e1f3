using UnityEngine;

/// <summary>
/// Moves its RectTransform (the credits text) up at m_Speed units a second while not paused, and
/// starts over once it has moved its own height past where it began.
/// </summary>
public class CreditsScroller : MonoBehaviour
{
	public float m_Speed = 50f;

	RectTransform m_RectTransform;
	Vector2 m_StartPosition;

	public bool IsPaused { get; set; }

	void Awake()
	{
		m_RectTransform = GetComponent<RectTransform>();
		m_StartPosition = m_RectTransform.anchoredPosition;
	}

	void Update()
	{
		if( IsPaused )
		{
			return;
		}

		Vector2 pos = m_RectTransform.anchoredPosition;
		pos.y += m_Speed * Time.deltaTime;
		if( pos.y - m_StartPosition.y > m_RectTransform.sizeDelta.y )
		{
			pos = m_StartPosition;
		}
		m_RectTransform.anchoredPosition = pos;
	}
}
