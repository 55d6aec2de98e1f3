/*
 * Treats a short drag as a tap. It records where the drag starts, and if the drag ends close
 * enough, it clears the dragging flag and sends pointer-up to ButtonMultiple's current button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonScrollHelper : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	Vector2 m_StartPos;
	public float m_MaxDistance = 150.0f;

	public void OnBeginDrag(PointerEventData eventData)
	{
		m_StartPos = eventData.position;
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		// Compares squared lengths; with the default 150, any move under 22500 squared pixels
		// counts.
		if(Vector2.SqrMagnitude(m_StartPos - eventData.position) < m_MaxDistance * m_MaxDistance)
		{
			eventData.dragging = false;
			if(ButtonMultiple.m_CurrentButton != null)
			{
				ButtonMultiple.m_CurrentButton.OnPointerUp(eventData);
			}
		}
	}
}
