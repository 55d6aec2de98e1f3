/*
 * Drives one shop item card: it fills the item's localized title, price, description and icon, and
 * moves between a price side, a confirm page, a locked page and a bought page. Page changes can
 * play as a flip, where the card turns edge-on over 0.12 s, the new page is applied, and it turns
 * back over another 0.12 s. Clicks become SendMessage calls on the shop window, which decides what
 * happens next. initPanel must run before the first Update, since Update drives the state machine
 * it creates.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ShopItemPanel : MonoBehaviour {
    public TextMeshProUGUI[]    m_LabelTitle;
    public TextMeshProUGUI[]    m_LabelCoins;
    public TextMeshProUGUI      m_LabelDescription;
    public TextMeshProUGUI      m_LabelConfirm;
    public Image                m_Icons;
    public Image                m_ConfirmBtn;
    public Sprite               mConfirm_ValidSprite;
    public Sprite               mConfirm_InvalidSprite;
    public GameObject           m_ConfirmPage;
    public GameObject           m_LockedPage;
    public GameObject           m_PriceGO;
    public GameObject           m_BoughtGO;

    public Sprite[]             m_IconsSprite;

    private ButtonMultiple _button;
    private Transform _transform;
    
    /// <summary>
    /// Values are cast to int for the state machine; SetState turns a locked request into active
    /// with the lock flag set.
    /// </summary>
    public enum PanelState
    {
        active = 0,
        confirm,
        locked,
        bought,
        FlipHide,
        FlipShow,
    }

    /// <summary>
    /// Durations in seconds of the two halves of a flip.
    /// </summary>
    private float                       mTimer_FlipHide = 0.12f;
    private float                       mTimer_FlipShow = 0.12f;
    private float                       mPrice;
    /// <summary>
    /// Set when the card was requested as locked; changes what the confirm page says and blocks
    /// buying.
    /// </summary>
    private bool                        bLock;
    /// <summary>
    /// Refreshed from the player's gold on every SetState call.
    /// </summary>
    private bool                        bHaveMoney;
    private DRAVATRO_StateMachine.StateMachine m_StateMachine;
    /// <summary>
    /// State applied once a flip finishes.
    /// </summary>
    private PanelState                  mStateToFlip;
    /// <summary>
    /// Seconds elapsed in the current half of the flip.
    /// </summary>
    private float                       mTimerDone;
    private DaltaZo.Window           mShopWindow;
    private int                         mIndex;
    private bool                        mShowConfirmDescription = false;
    
    
    void Update()
    {
        m_StateMachine.OnUpdate();
    }

	/// <summary>
	/// _index serves as the ShopItemType value, as the index into m_IconsSprite and in the
	/// localization keys.
	/// </summary>
	public void initPanel(int _index, DaltaZo.Window _ShopWindow, bool _ShowConfirmDescription)
    {
        _transform  = transform;
        _button = GetComponent<ButtonMultiple>();
        mIndex      = _index;
        mShopWindow = _ShopWindow;
        mShowConfirmDescription = _ShowConfirmDescription;

        initPanelState();
        initPanelInfo();
    }

    void initPanelState()
    {
        // Each state's enter handler is registered as its LOAD callback; only the two flip states
        // also get UPDATE callbacks, which advance the turn each frame.
        m_StateMachine = new DRAVATRO_StateMachine.StateMachine();
        m_StateMachine.AddState((int) PanelState.active);
        m_StateMachine.AddState((int) PanelState.confirm);
        m_StateMachine.AddState((int) PanelState.locked);
        m_StateMachine.AddState((int) PanelState.bought);
        m_StateMachine.AddState((int) PanelState.FlipShow);
        m_StateMachine.AddState((int) PanelState.FlipHide);
        m_StateMachine.AddCallback((int) PanelState.active, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, OnActiveEnter);
        m_StateMachine.AddCallback((int) PanelState.confirm, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, OnConfirmEnter);
        m_StateMachine.AddCallback((int) PanelState.locked, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, OnLockedEnter);
        m_StateMachine.AddCallback((int) PanelState.bought, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, OnBoughtEnter);
        m_StateMachine.AddCallback((int)PanelState.FlipShow, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, OnFlipShowEnter);
        m_StateMachine.AddCallback((int)PanelState.FlipHide, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, OnFlipHideEnter);
        m_StateMachine.AddCallback((int)PanelState.FlipShow, DRAVATRO_StateMachine.StateMachine.CallbackType.UPDATE, OnFlipShowUpdate);
        m_StateMachine.AddCallback((int)PanelState.FlipHide, DRAVATRO_StateMachine.StateMachine.CallbackType.UPDATE, OnFlipHideUpdate);
    }

    void initPanelInfo()
    {
        for (int i = 0; i < m_LabelTitle.Length; i++ )
            m_LabelTitle[i].text = LocalizationManager.Instance.GetString("id_PowerUps_" + mIndex);
        
        // Indices with no case leave mPrice unchanged, 0 on a new panel.
        switch ((ShopManager.ShopItemType) mIndex)
        {
            case ShopManager.ShopItemType.Bow:
                mPrice = PowerupManager.Instance.m_BowPrice;
                break;
            case ShopManager.ShopItemType.Urumi:
                mPrice = PowerupManager.Instance.m_UrumiPrice;
                break;
            case ShopManager.ShopItemType.HealthPack:
                mPrice = PowerupManager.Instance.m_HealtPackPrice;
                break;
            case ShopManager.ShopItemType.FireArrow:
                mPrice = PowerupManager.Instance.m_FireArrowPrice;
                break;
            case ShopManager.ShopItemType.BoostSuperAttack:
                mPrice = PowerupManager.Instance.m_BoostSuperAttackPrice;
                break;
        }

        for (int i = 0; i < m_LabelCoins.Length; i++ )
            m_LabelCoins[i].text = mPrice.ToString();

        m_LabelDescription.text = LocalizationManager.Instance.GetString("id_PowerUps_" + mIndex + "_Description");

        // mIndex must be a valid index into m_IconsSprite.
        m_Icons.sprite = m_IconsSprite[mIndex];
    }

    public void OnClick()
    {
        // A first click asks the shop window to show this item and flips to the confirm page. A
        // click on confirm either buys, by sending OnConsume with the index, or, when the item is
        // locked or unaffordable, flips back to the price side with the lock flag set and sends
        // ShowInfo with -1. Bought cards ignore clicks.
        switch ((PanelState) m_StateMachine.CurrentState)
        {
            case PanelState.active:
                // DontRequireReceiver keeps a window without the handler from raising an error.
                mShopWindow.SendMessage("ShowInfo", mIndex, SendMessageOptions.DontRequireReceiver);
                SetState(PanelState.confirm, true);
                break;
            case PanelState.confirm:
            case PanelState.locked:
                
                // LOCKED
                if (bLock || !bHaveMoney)
                {
                    SetState(PanelState.locked, true);

                    mShopWindow.SendMessage("ShowInfo", -1, SendMessageOptions.DontRequireReceiver);
                }
                // UNLOCKED
                else
                {
                    mShopWindow.SendMessage("OnConsume", mIndex, SendMessageOptions.DontRequireReceiver);                 
                }
                break;
            case PanelState.bought:
                break;
        }
    }

    public PanelState GetPanelState()
    {
        return (PanelState) m_StateMachine.CurrentState;
    }

    public void SetState(PanelState _state, bool bFlip)
    {
        // Funds are checked first so the enter handlers see the current gold.
        CheckFunds();

        if (_state == PanelState.locked)
        {
            bLock = true;
            _state = PanelState.active;
        }
        else if (_state == PanelState.active)
        {
            bLock = false;
        }

        // Without flip, the card is squared up and the state set at once. With flip, a request for
        // the state already current changes only the flags; otherwise the target is stored and the
        // first half begins.
        if (bFlip == false)
        {
            _transform.localEulerAngles = new Vector3(0, 0, 0);

            m_StateMachine.SetState((int)_state);
        }
        else if ((int) _state != m_StateMachine.CurrentState)
        {
            mStateToFlip = _state;
            m_StateMachine.SetState((int)PanelState.FlipHide);
        }
    }

    private void CheckFunds()
    {
        // Equal gold is enough: a price of 100 with 100 gold leaves bHaveMoney true.
        if (ProgressionManager.Instance.GoldCoin < mPrice)
            bHaveMoney = false;
        else
            bHaveMoney = true;
    }

    #region States

    void OnFlipShowEnter()
    {
        mTimerDone = 0;
    }

    void OnFlipHideEnter()
    {
        mTimerDone = 0;
    }

    /// <summary>
    /// Second half: the y angle falls from 90 to 0, 45 at 0.06 s, and once the time passes 0.12 s
    /// the stored target state is set.
    /// </summary>
    void OnFlipShowUpdate()
    {
        mTimerDone += Time.deltaTime;

        float _percent = 1f - (mTimerDone / mTimer_FlipHide);
        if (_percent < 0)
            _percent = 0;

        _transform.localEulerAngles = new Vector3(0, _percent * 90f, 0);

        if (mTimerDone > mTimer_FlipShow)
            m_StateMachine.SetState((int)mStateToFlip);
    }

    /// <summary>
    /// First half: the y angle rises from 0 to 90; once edge-on, the target's enter handler is
    /// called directly so the page has already changed when the card turns back into view.
    /// </summary>
    void OnFlipHideUpdate()
    {
        mTimerDone += Time.deltaTime;

        float _percent = (mTimerDone / mTimer_FlipHide);
        if (_percent > 1f)
            _percent = 1f;

        _transform.localEulerAngles = new Vector3(0, _percent * 90f, 0);

        if (mTimerDone > mTimer_FlipHide)
        {
            switch (mStateToFlip)
            {
                case PanelState.active:
                    OnActiveEnter();
                    break;
                case PanelState.locked:
                    OnLockedEnter();
                    break;
                case PanelState.confirm:
                    OnConfirmEnter();
                    break;
                case PanelState.bought:
                    OnBoughtEnter();
                    break;
            }

            m_StateMachine.SetState((int)PanelState.FlipShow);
        }
    }

    void OnActiveEnter()
    {
        m_ConfirmPage.SetActive(false);
        m_LockedPage.SetActive(false);
        m_PriceGO.SetActive(true);
        m_BoughtGO.SetActive(false);
        _button.disabled = false;
        m_Icons.gameObject.SetActive(true);
    }

    void OnConfirmEnter()
    {
        m_ConfirmPage.SetActive(true);
        m_LockedPage.SetActive(false);
        _button.disabled = false;
        // The item's own description comes back first. Only a buyable item shows the confirm text.
        // Otherwise the description shows the reason and the button reads Ok.
        m_LabelDescription.text = LocalizationManager.Instance.GetString("id_PowerUps_" + mIndex + "_Description");
        if (bLock == false && bHaveMoney == true)
        {
            m_ConfirmBtn.sprite = mConfirm_ValidSprite;
            m_LabelConfirm.text = LocalizationManager.Instance.GetString(LocID.id_Shop_Confirm);
            // mShowConfirmDescription, from initPanel, chooses whether a buyable item's confirm
            // page shows the description text or the icon.
            if (mShowConfirmDescription)
            {
                m_Icons.gameObject.SetActive(false);
                m_LabelDescription.gameObject.SetActive(true);
            }
            else
            {
                m_Icons.gameObject.SetActive(true);
                m_LabelDescription.gameObject.SetActive(false);
            }
        }
        else
        {
            m_Icons.gameObject.SetActive(false);
            m_LabelDescription.gameObject.SetActive(true);

            // A lock on FireArrow or BoostSuperAttack gets a dedicated reason; other locked items
            // keep their own description.
            if (bLock == true)
            {
                m_ConfirmBtn.sprite = mConfirm_InvalidSprite;
                switch ((ShopManager.ShopItemType)mIndex)
                {
                    case ShopManager.ShopItemType.FireArrow:
                        m_LabelDescription.text = LocalizationManager.Instance.GetString(LocID.id_Shop_noBow);
                        break;
                    case ShopManager.ShopItemType.BoostSuperAttack:
                        m_LabelDescription.text = LocalizationManager.Instance.GetString(LocID.id_Shop_noUrumi);
                        break;
                }
            }
            else if (bHaveMoney == false)
            {
                m_ConfirmBtn.sprite = mConfirm_InvalidSprite;
                m_LabelDescription.text = LocalizationManager.Instance.GetString(LocID.id_Shop_noMoney);
            }
            else
            {
                m_ConfirmBtn.sprite = mConfirm_ValidSprite;
            }
            m_LabelConfirm.text = LocalizationManager.Instance.GetString(LocID.id_Shop_Ok);                
        }
    }

    void OnLockedEnter()
    {
        m_ConfirmPage.SetActive(false);
        m_LockedPage.SetActive(true);
        _button.disabled = false;
        m_Icons.gameObject.SetActive(true);
    }

    void OnBoughtEnter()
    {
        m_ConfirmPage.SetActive(false);
        m_LockedPage.SetActive(false);
        m_PriceGO.SetActive(false);
        m_BoughtGO.SetActive(true);
        m_Icons.gameObject.SetActive(true);
        // Bought is the only page that disables the button; every other enter handler enables it
        // again.
        _button.disabled = true;
    }

    #endregion
}
