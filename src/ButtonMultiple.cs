using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// m_CurrentButton is the button being held. Scroll helpers give it its pointer-up when a drag
/// that started on it ends.
/// </summary>
public class ButtonMultiple : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public static ButtonMultiple m_CurrentButton;
	public bool disabled;

	/// <summary>
	/// A click sends m_OnClick to m_Target (this object when unset), as a button's inspector
	/// onClick entry would call it.
	/// </summary>
	public GameObject m_Target;
	public string m_OnClick;

	public void OnPointerDown(PointerEventData i_EventData)
	{
		m_CurrentButton = this;
	}

	public void OnPointerUp(PointerEventData i_EventData)
	{
		// Only the held button is released, so a second pointer-up for the same press (the scroll
		// helper's and the event system's) clicks once.
		if( m_CurrentButton != this )
		{
			return;
		}
		m_CurrentButton = null;

		if( !disabled && !i_EventData.dragging && !string.IsNullOrEmpty( m_OnClick ) )
		{
			(m_Target != null ? m_Target : gameObject).SendMessage( m_OnClick );
		}
	}

	void OnDisable()
	{
		if( m_CurrentButton == this )
		{
			m_CurrentButton = null;
		}
	}
}
