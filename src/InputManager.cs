/*
 * Turns pointer gestures from the FingerInput elements into Hero actions. Start subscribes the tap
 * and drag handlers on each element, and OnDestroy unsubscribes them. A drag records its start
 * position and time. Each move measures the vector from that start and sorts it by its angle from
 * screen right into a right, left, up or down swipe; right and up fire once per drag through
 * m_DragCompleted. Ending a left-button drag asks the Hero to shoot an arrow. IsDragWithinBowRange
 * and IsDragLongerThanThreshold expose the current drag's shape to other code.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : Singleton<InputManager> {
	
	[SerializeField]
    FingerInput[] m_InputElements;
	
	bool	m_DragCompleted = false;
    public Vector2 m_StartingDragPosition;
    public Vector2 m_CurrentDragPosition;
    public bool m_IsDraging = false;
    bool m_Dragging = false;

    [System.Serializable]
    public class ControlEnabler
    {
        public bool m_AttackActive = true;
        public bool m_JumpActive = true;
        public bool m_BowActive = true;
        public bool m_SuperAttackActive = true;
    }
    public ControlEnabler m_ControlEnabler;

    float m_StartingDragTime;
    
    /// <summary>
    /// Swipe minimums are fractions of screen size. m_MinSwipeDistance and m_MinSwipeRightDistance
    /// scale by Screen.width; m_MinSwipeUpDistance scales by Screen.height.
    /// </summary>
    [Range(0f, 1f)]
	[SerializeField]
	float	m_MinSwipeDistance = 1f;
	[SerializeField]
	[Range(0f, 1f)]
	float	m_MinSwipeUpDistance = 1f;
	[Range(0f, 1f)]
	[SerializeField]
	float	m_MinSwipeRightDistance = 1f;
	
	[SerializeField]
	float	m_BowDragThreshold = 100f;
    /// <summary>
    /// Angles are in degrees from screen right, 0 to 180. An upward drag counts as right at or
    /// below m_TopRightAngle, as left at or above m_TopLeftAngle, and as up in between. Downward
    /// drags use the Bot pair, with down in between.
    /// </summary>
    [SerializeField]
    float m_BotLeftAngle = 100f;
    [SerializeField]
    float m_TopLeftAngle = 135f;
    [SerializeField]
    float m_BotRightAngle = 30f;
    [SerializeField]
    float m_TopRightAngle = 30f;
    float m_TapTime = 0.075f;


    void Start()
	{
		for (int i = 0 ; i < m_InputElements.Length; i++)
		{
			m_InputElements[i].Tap_Evt += OnTap;
			m_InputElements[i].BeginDrag_Evt += OnDragStart;
			m_InputElements[i].Drag_Evt += OnDragMove;
			m_InputElements[i].EndDrag_Evt += OnDragEnd;
		}
	}

	void Update()
	{
	}

	public override void OnDestroy()
	{
		for (int i = 0; i < m_InputElements.Length; i++)
		{
			m_InputElements[i].Tap_Evt -= OnTap;
			m_InputElements[i].BeginDrag_Evt -= OnDragStart;
			m_InputElements[i].Drag_Evt -= OnDragMove;
			m_InputElements[i].EndDrag_Evt -= OnDragEnd;
		}
		
		base.OnDestroy ();
	}

	void OnTap (PointerEventData i_EventData)
	{
		switch (i_EventData.button) 
		{
		case PointerEventData.InputButton.Left:
			{
                // A click counts as a tap only if no drag began, or if the drag began no more than
                // m_TapTime (0.075 s) earlier. m_Dragging is then cleared for any button.
                if (!m_Dragging || (Time.time - m_StartingDragTime) <= m_TapTime) {

                    Singleton<Hero>.Instance.OnTap();
				}
				break;	
			}
		default:
			{
				break;
			}
		}

        m_Dragging = false;
    }

	
	void OnDragStart (PointerEventData i_EventData)
	{
		if (i_EventData != null)
		{
			if (i_EventData.button == PointerEventData.InputButton.Left) 
			{
                // Resetting m_DragCompleted lets each new drag fire one right or up swipe.
                m_Dragging = true;
				m_DragCompleted = false;
                m_StartingDragTime = Time.time;
				m_StartingDragPosition = i_EventData.position;
                Singleton<InputManager>.Instance.m_IsDraging = true;

			}
		}
		
		
	}

	bool IsSwipeLongEnough(float drag)
	{
		// Example: with m_MinSwipeDistance 0.2 on a 1080-pixel-wide screen, the drag component
		// must be at least 216 pixels.
		return Mathf.Abs (drag) >= m_MinSwipeDistance * Screen.width;
	}


    bool IsSwipeRightValid(Vector3 dragDirection)
    {
        // Needs enough horizontal travel and enough total length. Since |x| never exceeds the
        // magnitude, the x test is the stricter one when both fractions are equal.
        if (IsSwipeLongEnough(dragDirection.x) && dragDirection.magnitude >= m_MinSwipeRightDistance * Screen.width)
            return true;

        return false;
    }

    bool IsSwipeUpValid(Vector3 dragDirection)
    {
        
        if (dragDirection.magnitude >= m_MinSwipeUpDistance * Screen.height)
            return true;

        return false;
    }

    void OnDragMove (PointerEventData i_EventData)
	{
		if (i_EventData != null)
		{
			if (i_EventData.button == PointerEventData.InputButton.Left) 
			{
                m_CurrentDragPosition = i_EventData.position;
				Vector2 drag = m_CurrentDragPosition - m_StartingDragPosition;
                
                // Vector3.Angle is unsigned, so the sign of drag.y picks the upper or lower half.
                // A drag of (100, 100) gives 45 degrees.
                float lAngle = Vector3.Angle(drag, Vector3.right);
               
                if (drag.y > 0)
                {
                    if (lAngle <= m_TopRightAngle)
                    {
                        if (IsSwipeRightValid(drag) && !m_DragCompleted)
                        {
                            m_DragCompleted = true;
                            SwipeRight();
                        }
                    }
                    else if (lAngle >= m_TopLeftAngle)
                    {
                        if (IsSwipeLongEnough(drag.x))
                        {
                            // Left swipes are not latched and can fire on every move while the
                            // drag stays in range.
                            SwipeLeft();
                        }
                    }
                    else
                    {
                        if (IsSwipeUpValid(drag) && !m_DragCompleted)
                        {
                            m_DragCompleted = true;
                            SwipeUp();
                        }
                    }
                }
                else
                {
                    if (lAngle <= m_BotRightAngle)
                    {
                         if (IsSwipeRightValid(drag) && !m_DragCompleted)
                        {
                            m_DragCompleted = true;
                            SwipeRight();
                        }
                    }
                    else if (lAngle >= m_BotLeftAngle)
                    {
                        if (IsSwipeLongEnough(drag.x))
                        {
                            SwipeLeft();
                        }
                    }
                    else
                    {
                        // Down swipes are unlatched too, and their length is tested against the
                        // width-based fraction, not the height one.
                        if (IsSwipeLongEnough(drag.y))
                        {
                            SwipeDown();
                        }
                    }
                }
			}
		}
	}
	
	public 	void OnDragEnd (PointerEventData i_EventData = null)
	{
		if (i_EventData == null || i_EventData.button == PointerEventData.InputButton.Left) 
		{
			Singleton<Hero>.Instance.OnShootArrow();
                        
            m_IsDraging = false;

            m_CurrentDragPosition = Vector2.zero;
            m_StartingDragPosition = Vector2.zero;
		}
	}

	void	SwipeLeft  ()
	{
	}

    bool IsPauseWindowShown()
    {
        // The pause popup counts as shown whenever WindowsManager returns a window for its ID.
        // While it is shown, right, up and down swipes are ignored.
        DaltaZo.Window pauseWindow = DaltaZo.WindowsManager.Instance.GetWindow(DaltaZo.WindowID.ID.PausePopup);

        return (pauseWindow != null);
    }
	void	SwipeRight (){        
        

        if (!IsPauseWindowShown())
        {
            Singleton<Hero>.Instance.OnSwipeRight();
        }
        

    }
	
	void	SwipeUp   ()
	{
        if (!IsPauseWindowShown())
        {
            Singleton<Hero>.Instance.OnSwipeUp();
        }
    }
	
	void	SwipeDown ()
	{
        if (!IsPauseWindowShown())
        {
            Singleton<Hero>.Instance.OnSwipeDown();
        }
    }

    /// <summary>
    /// True only for leftward drags. The current point must not lie right of the start, and the
    /// angle must reach m_TopLeftAngle going up or m_BotLeftAngle going down. Example with the
    /// defaults: (-100, 50) is about 153 degrees and passes.
    /// </summary>
    public bool IsDragWithinBowRange()
    {

        Vector2 drag = m_CurrentDragPosition - m_StartingDragPosition;

        if (m_StartingDragPosition.x < m_CurrentDragPosition.x)
            return false;

        float lAngle = Vector3.Angle(drag, Vector3.right);

        if (drag.y > 0 && lAngle < m_TopLeftAngle)
            return false;

        if(drag.y < 0 && lAngle < m_BotLeftAngle )
            return false;

        return true;

    }

    public bool IsDragLongerThanThreshold()
    {
        return ((m_CurrentDragPosition - m_StartingDragPosition).magnitude >= m_BowDragThreshold);
    }

    public void SetControlEnabler(ControlEnabler controlEnabler)
    {        
        m_ControlEnabler.m_AttackActive = controlEnabler.m_AttackActive;
        m_ControlEnabler.m_JumpActive = controlEnabler.m_JumpActive;
        m_ControlEnabler.m_BowActive = controlEnabler.m_BowActive;
        m_ControlEnabler.m_SuperAttackActive = controlEnabler.m_SuperAttackActive;
    }
}
