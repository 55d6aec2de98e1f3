/*
 * Keeps a pooled HUD icon over its chest. SetupReward picks the sprite for the chest's reward
 * type. Each frame, the chest's world position plus an offset is projected onto the canvas found
 * in Start. The icon goes back to the pool once its chest is destroyed or inactive, or once the
 * icon becomes invisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestReward : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_PositionOffset;

    [SerializeField]
    private Image m_Icon;

    private RectTransform m_RectTransform;
    private RectTransform m_CanvasRect;

    private Chest m_Chest;

    private void Awake()
    {
        m_RectTransform = gameObject.GetComponent<RectTransform>();
    }

    private void Start()
    {
        GameObject windows = GameObject.Find("Windows_0");

        if (windows != null)
        {
            m_CanvasRect = windows.GetComponent<RectTransform>();
        }
    }

    private void Update()
    {
        UpdatePosition();
    }

    public void SetupReward(Chest chest)
    {
        m_Chest = chest;

        m_Icon.sprite = SpriteManager.Instance.GetSprite(chest.m_ChestInfo.m_Type);
        m_Icon.SetNativeSize();
    }

    private void UpdatePosition()
    {
        // A destroyed chest (Unity's null check) or one taken back into its pool sends the icon back
        // to the pool.
        if (m_Chest == null || !m_Chest.gameObject.activeInHierarchy)
        {
            DestroyChestReward();
            return;
        }

        if (m_CanvasRect != null)
        {
            Vector2 chestPositionViewport = Camera.main.WorldToViewportPoint(m_Chest.transform.position + m_PositionOffset);
            // Viewport coordinates run from 0 to 1, so scaling by the canvas size and subtracting
            // half gives an offset from the canvas centre; on a 1920-wide canvas, viewport x 0.75
            // becomes 1440 - 960 = 480.
            Vector2 RectTransformPositionCalculated = new Vector2(
                ((chestPositionViewport.x * m_CanvasRect.sizeDelta.x) - (m_CanvasRect.sizeDelta.x * 0.5f)),
                ((chestPositionViewport.y * m_CanvasRect.sizeDelta.y) - (m_CanvasRect.sizeDelta.y * 0.5f)));

            if (m_RectTransform != null)
            {
                m_RectTransform.anchoredPosition = RectTransformPositionCalculated;
            }
        }
    }

    private void OnBecameInvisible()
    {
        DestroyChestReward();
    }

    private void DestroyChestReward()
    {
        // Pooling is skipped once PoolManager reports itself destroyed.
        if (!PoolManager.IsDestroyed())
        {
            PoolManager.Instance.PoolObject(gameObject);
        }
    }
}
