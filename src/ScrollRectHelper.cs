/*
 * Turns a ScrollRect into a paged carousel of equal-width children. Setup measures the children,
 * registers UpdatePanel on the scroll's value change so the current panel follows the normalized
 * position, and can build one dot per child. Drags, flicks and edge taps choose a target
 * normalized position, Update eases the scroll toward it and then fires m_OnRepositionComplete,
 * and every frame it also reports the content's movement through m_OnMotion. Setup must run before
 * any paging call, since the panel count and the gap between panels come from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ScrollRectHelper : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler
{
    public enum Direction { HORIZONTAL, VERTICAL };
    public delegate void PositionCallback(Vector2 i_DeltaPos);
    public delegate void Callback();
    /// <summary>
    /// Receives the panel left and the panel entered; a previous value of -1 is reported as 0.
    /// </summary>
    public delegate void PanelCallback(int i_PreviousPanel, int i_CurrentPanel);

    public Callback m_OnRepositionComplete;
    public PositionCallback m_OnMotion;
    public PanelCallback m_OnPanelChanged;

    [Header("SCROLL RECT")]
    public bool m_EnableAutoCenter = true;
    [Tooltip("Auto Center when the minimum velocity has been reached. (Set to 0 for instant auto center)")]
    public float m_MinVelocityThreshold = 0f;
    public float m_ScrollRepositionSpeed = 5.0f;
    public RectTransform m_Content;

    [Header("NEXT/PREVIOUS")]
    public bool m_EnableNextPrevious = false;
    /// <summary>
    /// Fraction of the rect's width at each side that counts as a previous or next tap.
    /// </summary>
    public float m_ClickPercentage = 0.25f;

    [Header("DOTS")]
    public bool m_EnableDots = false;
    public GameObject m_DotPrefab;
    public Transform m_DotsTransform;
    public Sprite m_SelectedDot;
    public Sprite m_UnselectedDot;

    //private properties
    private int m_CurrentPanel = -1;
    /// <summary>
    /// Horizontal scroll speed a release must reach for a flick to step one panel when the drag
    /// stayed on its starting panel.
    /// </summary>
    private float m_ForceThreshold = 600f;
    private RectTransform m_ScrollRectTransform;
    private Direction m_Direction = 0;
    private bool m_HasBeenInitialized = false;
    /// <summary>
    /// True while Update is easing toward m_TargetScrollPosition.
    /// </summary>
    private bool m_StartReposition = false;
    /// <summary>
    /// Set by an edge tap and cleared when its easing completes; while set, OnEndDrag leaves the
    /// target alone.
    /// </summary>
    private bool m_HasBeenClicked = false;
    /// <summary>
    /// Set on release when a velocity threshold is used; Update then waits for the scroll to slow
    /// down before centering.
    /// </summary>
    private bool m_HasBeenReleased = false;

    public int m_ItemCount;
    /// <summary>
    /// Panel that was current when a drag began, compared on release to tell a flick from a drag
    /// into a new panel.
    /// </summary>
    private int m_BeginDragPanel = -1;
    private int m_PreviousPanel = -1;
    private Vector2 m_DeltaPos = Vector2.zero;
    private Vector2 m_PreviousPosition = Vector2.zero;
    /// <summary>
    /// Normalized position the easing moves toward: panel index times m_GapPercentage.
    /// </summary>
    private float m_TargetScrollPosition = 0f;
    private float m_GapPercentage = 0f;
    private float m_CurrentVelocity = 0f;
    private float m_ItemWidth = 0f;
    private float m_TotalPadding = 0f;
    private float m_Spacing = 0f;
    private ScrollRect m_ScrollRect = null;
    private List<Image> m_DotsList = new List<Image>();
    private GameObject m_CreatedDot;

    public int CurrentPanel { get { return m_CurrentPanel; } }
    public ScrollRect ScrollRect { get { return m_ScrollRect; } }
    public RectTransform Content { get { return m_ScrollRect.content; } }
    public Vector2 DeltaPosition { get { return m_DeltaPos; } }

    // INIT

    void Awake()
    {
        SetComponents();
    }

    void OnEnable()
    {
        // Clears the easing target to 0 and stops leftover inertia on every enable.
        m_TargetScrollPosition = 0f;
        m_ScrollRect.velocity = Vector2.zero;
    }

    // UPDATE

    void Update()
    {
        // Each frame covers the fraction speed × deltaTime of the remaining distance, so with
        // speed 5 at 50 frames a second a tenth of the gap closes per frame; within 0.0001 the
        // move counts as done and the tap and release flags are cleared.
        if (m_StartReposition)
        {
            float pos = 0f;
            if (m_Direction == Direction.HORIZONTAL)
            {
                m_ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(m_ScrollRect.horizontalNormalizedPosition, m_TargetScrollPosition, m_ScrollRepositionSpeed * Time.deltaTime);
                pos = m_ScrollRect.horizontalNormalizedPosition;
            }
            else
            {
                m_ScrollRect.verticalNormalizedPosition = Mathf.Lerp(m_ScrollRect.verticalNormalizedPosition, m_TargetScrollPosition, m_ScrollRepositionSpeed * Time.deltaTime);
                pos = m_ScrollRect.verticalNormalizedPosition;
            }

            if (Mathf.Abs(pos - m_TargetScrollPosition) <= 0.0001f)
            {
                m_StartReposition = false;
                m_HasBeenClicked = false;
                m_HasBeenReleased = false;

                if (m_OnRepositionComplete != null)
                {
                    m_OnRepositionComplete();
                }
            }
        }
        else if (m_MinVelocityThreshold != 0f && m_HasBeenReleased)
        {
            if (m_Direction == Direction.HORIZONTAL)
            {
                m_CurrentVelocity = Mathf.Abs(m_ScrollRect.velocity.x);
            }
            else
            {
                m_CurrentVelocity = Mathf.Abs(m_ScrollRect.velocity.y);
            }

            if (m_CurrentVelocity <= m_MinVelocityThreshold)
            {
                SetPanelPercentage(m_CurrentPanel);
                m_StartReposition = true;
            }
        }

        // Motion is measured from the content's anchored position whatever moved it: drag,
        // inertia, easing or SetPosition.
        m_DeltaPos.x = m_Content.anchoredPosition.x - m_PreviousPosition.x;
        m_DeltaPos.y = m_Content.anchoredPosition.y - m_PreviousPosition.y;

        if (m_DeltaPos.sqrMagnitude > 0f && m_OnMotion != null)
        {
            m_OnMotion(m_DeltaPos);
        }

        m_PreviousPosition = m_Content.anchoredPosition;
    }

    // PRIVATE FUNCTIONS

    private void SetCurrentPanel(int i_Current)
    {
        // Fires m_OnPanelChanged only on an actual change and highlights the matching dot.
        // Mathf.Clamp(-1, 0, -1) returns 0, so the first change reports 0 as the previous panel.
        m_PreviousPanel = m_CurrentPanel;
        m_CurrentPanel = i_Current;

        if (m_PreviousPanel != m_CurrentPanel && m_OnPanelChanged != null)
        {
            m_OnPanelChanged(Mathf.Clamp(m_PreviousPanel, 0, m_PreviousPanel), m_CurrentPanel);
        }

        if (m_EnableDots)
        {
            for (int i = 0; i < m_DotsList.Count; ++i)
            {
                m_DotsList[i].sprite = (i == i_Current) ? m_SelectedDot : m_UnselectedDot;
            }
        }
    }

    /// <summary>
    /// Called by the ScrollRect's onValueChanged with the normalized position; positions
    /// overscrolled past either end by more than half a gap fall in no range and leave the panel
    /// unchanged.
    /// </summary>
    private void UpdatePanel(Vector2 i_Position)
    {
        float pos = (m_Direction == Direction.HORIZONTAL) ? i_Position.x : i_Position.y;
        for (int i = 0; i < m_ItemCount; ++i)
        {
            // Panel i owns the normalized range (i - 0.5, i + 0.5] * gap along the scroll direction.
            // With 5 items the gap is 0.25, so panel 2 covers 0.375 to 0.625.
            if ((pos > (i * m_GapPercentage) - (m_GapPercentage * 0.5f) && pos <= (i * m_GapPercentage) + (m_GapPercentage * 0.5f)) && i != m_CurrentPanel)
            {
                SetCurrentPanel(i);
            }
        }
    }

    /// <summary>
    /// Instant mode jumps the normalized position and sets the panel at once; otherwise it only
    /// starts easing. Either way the target becomes panel × gap, so panel 3 of 5 gives 0.75.
    /// </summary>
    private void SetPanelPercentage(int i_Panel, bool i_Instant = false)
    {
        if (i_Instant)
        {
            if (m_Direction == Direction.HORIZONTAL)
            {
                m_ScrollRect.horizontalNormalizedPosition = (i_Panel * m_GapPercentage);
            }
            else
            {
                m_ScrollRect.verticalNormalizedPosition = (i_Panel * m_GapPercentage);
            }
            SetCurrentPanel(i_Panel);
        }
        else
        {
            m_StartReposition = true;
        }

        m_TargetScrollPosition = i_Panel * m_GapPercentage;
    }

    /// <summary>
    /// Reset schedules this method by name with Invoke, so renaming it breaks the delayed path.
    /// </summary>
    private void ResetDelay()
    {
        m_ScrollRect.horizontalNormalizedPosition = 0f;
        m_ScrollRect.verticalNormalizedPosition = 0f;
        m_ScrollRect.velocity = Vector2.zero;
    }

    // PUBLIC FUNCTIONS

    public void Setup()
    {
        // Covers the case where Awake has not run yet, as on an object that was never active.
        if (!m_HasBeenInitialized)
        {
            SetComponents();
        }

        m_ItemCount = m_Content.childCount;
        // Gap between neighbouring panels in normalized units; 5 children give 0.25.
        m_GapPercentage = 1f / (m_ItemCount - 1);

        // A later Setup call replaces the listener and the dots of the earlier one.
        m_ScrollRect.onValueChanged.RemoveListener(UpdatePanel);
        m_ScrollRect.onValueChanged.AddListener(UpdatePanel);
        // Expects a HorizontalLayoutGroup on the content and a LayoutElement on its first child;
        // their padding, spacing and minimum width are read only by SetPosition.
        HorizontalLayoutGroup hlg = m_Content.GetComponent<HorizontalLayoutGroup>();
        m_TotalPadding = hlg.padding.left + hlg.padding.right;
        m_Spacing = hlg.spacing;
        m_ItemWidth = m_Content.GetChild(0).GetComponent<LayoutElement>().minWidth;

        if (m_EnableDots)
        {
            // Old dots are destroyed first so a repeated Setup leaves exactly one dot per child.
            foreach (Image dot in m_DotsList)
            {
                Destroy(dot.gameObject);
            }
            m_DotsList.Clear();
            for (int i = 0; i < m_ItemCount; ++i)
            {
                m_CreatedDot = Instantiate(m_DotPrefab);
                m_CreatedDot.transform.SetParent(m_DotsTransform, false);
                m_DotsList.Add(m_CreatedDot.GetComponent<Image>());
            }
        }

        // Starts on panel 0 at normalized position 0 on both axes.
        SetCurrentPanel(0);

        m_ScrollRect.horizontalNormalizedPosition = 0f;
        m_ScrollRect.verticalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Places the content in pixels rather than normalized units: x = (panel - 1) × (item width +
    /// spacing) - total padding + offset, clamped between 0 and content width minus viewport width,
    /// while y is kept. With width 200, spacing 20 and padding 40, panel 3 gives 2 × 220 - 40 =
    /// 400, so the anchored x becomes -400. The value sits in m_DeltaPos until Update recomputes
    /// it.
    /// </summary>
    public void SetPosition(int i_Panel, float i_Offset = 0f)
    {
        m_DeltaPos.x = (i_Panel - 1) * (m_ItemWidth + m_Spacing) - m_TotalPadding;
        m_DeltaPos.x += i_Offset;
        m_DeltaPos.x = Mathf.Clamp(m_DeltaPos.x, 0f, m_Content.sizeDelta.x - m_ScrollRectTransform.sizeDelta.x);

        // Negated so that assigning -m_DeltaPos keeps the content's current y.
        m_DeltaPos.y = -m_Content.anchoredPosition.y;
        m_Content.anchoredPosition = -m_DeltaPos;
    }

    public void SetPanel(int i_Panel, bool i_Instant = false)
    {
        if (i_Panel < 0 || i_Panel >= m_ItemCount)
        {
            return;
        }

        SetCurrentPanel(i_Panel);
        SetPanelPercentage(i_Panel, i_Instant);

        // Setting the normalized position moves the content at once, so the motion baseline is
        // resynced and Update reports no motion for the jump.
        if (i_Instant)
        {
            m_PreviousPosition = m_Content.anchoredPosition;
        }
    }

    public void SetComponents()
    {
        m_HasBeenInitialized = true;
        m_ScrollRect = GetComponent<ScrollRect>();
        m_ScrollRectTransform = m_ScrollRect.GetComponent<RectTransform>();

        // An m_Content set in the Inspector takes precedence over the ScrollRect's own content.
        if (m_Content == null)
        {
            m_Content = m_ScrollRect.content;
        }

        m_Direction = (m_ScrollRect.horizontal) ? Direction.HORIZONTAL : Direction.VERTICAL;
        m_PreviousPosition = m_Content.anchoredPosition;
    }

    public void Reset(bool i_Instant = false)
    {
        if (i_Instant)
        {
            ResetDelay();
        }
        else
        {
            Invoke("ResetDelay", 0.02f);
        }
    }

    public bool MinLimitReached()
    {
        return m_CurrentPanel == 0;
    }

    public bool MaxLimitReached()
    {
        return m_CurrentPanel == m_ItemCount - 1;
    }

    public void GoToNext()
    {
        // Only moves the target; easing starts when m_StartReposition is set, as OnPointerClick
        // does, and the current panel then follows through UpdatePanel as the scroll enters its
        // range.
        if (m_CurrentPanel < m_ItemCount - 1)
        {
            m_TargetScrollPosition = (m_CurrentPanel + 1) * m_GapPercentage;
        }
    }

    public void GoToPrevious()
    {
        if (m_CurrentPanel > 0)
        {
            m_TargetScrollPosition = (m_CurrentPanel - 1) * m_GapPercentage;
        }
    }

    // EVENTS

    public void OnPointerClick(PointerEventData i_EventData)
    {
        if (m_EnableNextPrevious)
        {
            // Only presses that moved 10 pixels or less count as taps. x is measured in the rect from
            // its left edge: with 0.25 and a width of 800, x <= 200 goes back and x >= 600 goes forward.
            if ((i_EventData.pressPosition - i_EventData.position).magnitude <= 10f)
            {
                Vector2 local;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ScrollRectTransform, i_EventData.position, i_EventData.pressEventCamera, out local);
                float pos = (local.x - m_ScrollRectTransform.rect.xMin) / m_ScrollRectTransform.rect.width;
                if (pos <= m_ClickPercentage)
                {
                    // At the first or last panel the target is not moved, so the scroll just eases
                    // to the target it already had.
                    m_HasBeenClicked = true;
                    m_StartReposition = true;
                    GoToPrevious();
                }
                else if (pos >= (1f - m_ClickPercentage))
                {
                    m_HasBeenClicked = true;
                    m_StartReposition = true;
                    GoToNext();
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData i_EventData)
    {
        m_HasBeenReleased = false;

        if (m_EnableAutoCenter)
        {
            // Moves of 2 pixels or less do not cancel a pending easing or an edge tap.
            if ((i_EventData.pressPosition - i_EventData.position).magnitude > 2f)
            {
                m_StartReposition = false;
                m_HasBeenClicked = false;

                m_BeginDragPanel = m_CurrentPanel;
            }
        }
    }

    public void OnEndDrag(PointerEventData i_EventData)
    {
        if (m_EnableAutoCenter && !m_HasBeenClicked)
        {
            // Without a velocity threshold, centering is decided right at release; otherwise
            // Update decides once the scroll has slowed.
            if (m_MinVelocityThreshold == 0)
            {
                // A flick counts only when the drag stayed on its starting panel, and only
                // horizontal velocity is read. With a threshold of 600, a release at -800 on panel
                // 1 steps to panel 2 and one at +800 steps to panel 0.
                if (m_BeginDragPanel == m_CurrentPanel)
                {
                    if (Mathf.Abs(m_ScrollRect.velocity.x) >= m_ForceThreshold)
                    {
                        if (m_ScrollRect.velocity.x <= 0 && m_CurrentPanel < m_ItemCount - 1)
                        {
                            SetCurrentPanel(m_CurrentPanel + 1);
                        }
                        else if (m_ScrollRect.velocity.x > 0 && m_CurrentPanel > 0)
                        {
                            SetCurrentPanel(m_CurrentPanel - 1);
                        }
                    }
                }

                m_StartReposition = true;
                SetPanelPercentage(m_CurrentPanel);
            }
            else
            {
                m_HasBeenReleased = true;
            }
        }
    }
}
