/*
 * A ScrollRect that remembers its last drag event and, when a drag ends, also sends pointer-up to
 * ButtonMultiple.m_CurrentButton if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSendEvent : ScrollRect
{
	PointerEventData m_LastEvent;

	override public void OnDrag(PointerEventData eventData)
	{
		base.OnDrag(eventData);
		m_LastEvent = eventData;
	}
	
	override public void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		eventData.dragging = false;
		if(ButtonMultiple.m_CurrentButton != null)
			ButtonMultiple.m_CurrentButton.OnPointerUp(eventData);
	}
	
	public void ResetDrag()
	{		
		m_LastEvent.dragging = false;
		// ScrollRect ignores end-drag for non-left buttons, so only the button release runs.
		// OnDrag must have run first to store an event.
		m_LastEvent.button = PointerEventData.InputButton.Middle;		
		OnEndDrag(m_LastEvent);
		
	}
}
