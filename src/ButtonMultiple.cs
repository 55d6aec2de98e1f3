using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// m_CurrentButton is the button being held. Scroll helpers give it its pointer-up when a drag
/// that started on it ends.
/// </summary>
public class ButtonMultiple : MonoBehaviour, IPointerUpHandler
{
	public static ButtonMultiple m_CurrentButton;
	public bool disabled;

	public void OnPointerUp(PointerEventData i_EventData)
	{
	}
}
