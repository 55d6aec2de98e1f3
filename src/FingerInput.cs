/*
 * Forwards each EventSystem pointer callback this component receives (down, up, click, begin drag,
 * drag, end drag) to the matching public delegate, passing the PointerEventData through unchanged.
 * Listeners such as InputManager subscribe with +=. Each handler checks its delegate for null
 * first, so an event with no subscriber is dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FingerInput : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler, IBeginDragHandler, IEndDragHandler {

    // Pointer Click
    public CallbackEvent Tap_Evt;

    // Pointer Down
    public CallbackEvent Down_Evt;

    // Pointer Up
    public CallbackEvent Up_Evt;

    // On Begin Drag
    public CallbackEvent BeginDrag_Evt;

    // On Drag
    public CallbackEvent Drag_Evt;

    // On End Drag
    public CallbackEvent EndDrag_Evt;
	
	/// <summary>
	/// Every event field shares this one signature, so a single listener method can subscribe to
	/// several of them.
	/// </summary>
	public delegate void CallbackEvent (PointerEventData i_Event);
	
	public const float m_MinSwipeDistance = 100f;
	
	void	Start() {
		
	}
	
	void	Update() {
		
	}

	void LateUpdate() {
		
	}

	#region EventSystems

	public void	OnPointerDown (PointerEventData i_EventData) {		
		if (Down_Evt != null)
			Down_Evt (i_EventData);
	}
	
	public void OnPointerUp (PointerEventData i_EventData)
	{		
		if (Up_Evt != null)
			Up_Evt (i_EventData);
	}

	public void OnPointerClick (PointerEventData i_EventData)
	{		
		if (Tap_Evt != null)
			Tap_Evt (i_EventData);
	}

	public void OnBeginDrag (PointerEventData i_EventData)
	{
		if (BeginDrag_Evt != null)
			BeginDrag_Evt (i_EventData);
	}

	public void OnDrag (PointerEventData i_EventData)
	{
		if (Drag_Evt != null)
			Drag_Evt (i_EventData);
	}

	public void OnEndDrag (PointerEventData i_EventData)
	{
		if (EndDrag_Evt != null)
			EndDrag_Evt (i_EventData);
	}
	
	#endregion
}
