/*
 * Shows a floating score number on the HUD that tracks a world object. SetupFxScore stores the
 * target, fires the "Combo_Up" trigger, writes the score text and moves the object under the HUD
 * window. Update then projects the target's position plus m_PositionOffset through the main camera
 * into canvas coordinates each frame. OnAnimOver returns the object to the pool. PoolOnStart must
 * have found the "Windows_0" canvas before Update runs, because Update reads m_CanvasRect.
 */
using UnityEngine;
using TMPro;
using DaltaZo;

public class FxScore : MonoBehaviour 
{
    [SerializeField] Vector3 m_PositionOffset = new Vector3();
    [SerializeField] Animator m_ScoreMultiplierFxAnimator = null;
    [SerializeField] TextMeshProUGUI m_ScoreMultiplierFx = null;

    GameObject m_TargetGo;

    RectTransform m_RectTransform;
    RectTransform m_CanvasRect;

    void PoolOnStart()
    {
        m_RectTransform = gameObject.GetComponent<RectTransform>();

        GameObject canvasGo = GameObject.Find("Windows_0");
        if (canvasGo != null)
        {
            m_CanvasRect = canvasGo.GetComponent<RectTransform>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_TargetGo != null)
        {
            Vector2 viewPos = Camera.main.WorldToViewportPoint(m_TargetGo.transform.position + m_PositionOffset);
            // Viewport coordinates run 0..1 from the bottom-left, so scaling by the canvas size
            // and subtracting half gives an offset from the canvas centre: viewport x 0.75 on a
            // 1920-wide canvas gives 1440 - 960 = 480.
            Vector2 canvasPos = new Vector2(viewPos.x * m_CanvasRect.sizeDelta.x - (m_CanvasRect.sizeDelta.x * 0.5f), viewPos.y * m_CanvasRect.sizeDelta.y - (m_CanvasRect.sizeDelta.y * 0.5f));

            if (m_RectTransform != null)
            {
                m_RectTransform.anchoredPosition = canvasPos;
            }
        }
    }

    public void OnAnimOver()
    {
        // The object goes back to the pool rather than being destroyed; m_TargetGo is left set
        // here and is replaced by the next SetupFxScore.
        Singleton<PoolManager>.Instance.PoolObject(gameObject);
    }

    public void SetupFxScore(int score, GameObject go)
    {
        m_TargetGo = go;
        m_ScoreMultiplierFxAnimator.SetTrigger("Combo_Up");
        m_ScoreMultiplierFx.text = score.ToString();

        Window hudWindow = Singleton<WindowsManager>.Instance.GetWindow(WindowID.ID.HUDWindow);
        // SetParent keeps the world transform by default, so local scale and rotation are reset
        // next; otherwise they would absorb the HUD window's own scale and rotation.
        gameObject.transform.SetParent(hudWindow.transform);
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localRotation = Quaternion.identity;
    }
}
