/*
 * Runs one tutorial beat when a collider on the hero layer enters this trigger. The handler swaps
 * input controls and disables its own BoxCollider2D, so it fires once. It registers itself with
 * TutorialManager, optionally fills the super-attack meter and pauses the game, marks a tutorial
 * step completed, and shows a localized popup and a named effect. TutorialManager.OnInput later
 * calls OnInput here, which hides the effect and, if the popup exists, unpauses, restores the
 * saved time scale and removes the popup.
 */
using UnityEngine;
using DaltaZo;

public class TutorialTrigger : MonoBehaviour 
{
    [SerializeField]
    bool m_Pause = false;
    [SerializeField]
    bool m_FillSuperAttackBar = false;
	[SerializeField]
    int m_CompleteTutorialId = TutorialManager.INVALID_ID;

	[SerializeField]
	InputManager.ControlEnabler m_ControlEnabler;

    /// <summary>
    /// Compared with the other collider's layer; it matches the hero index used in BaseProjectile.
    /// </summary>
    const int m_HeroLayer   = 11;

    /// <summary>
    /// Time scale from before the pause, restored in OnInput; it stays 1 when m_Pause is off.
    /// </summary>
    float m_Timescale = 1;

	[SerializeField]
	string m_TextToShow = string.Empty;

	[SerializeField]
	string m_TextToShowWebGl = string.Empty;

    [SerializeField]
    string m_TutorialFX = string.Empty;
    [SerializeField]
    string m_TutorialFXWebGl = string.Empty;

    void Start()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        int layer = collider.gameObject.layer;
        // The trigger registers itself before the popup appears, so the next input that reaches
        // TutorialManager.OnInput comes back here. The completion only counts if SetPlatformShown
        // has already marked that step seen.
        if (layer == m_HeroLayer)
        {
			// Change controller
			Singleton<InputManager>.Instance.SetControlEnabler( m_ControlEnabler );

			// Desactivate box collider
			GetComponent<BoxCollider2D>().enabled = false;

            // Record this tuto trigger
            Singleton<TutorialManager>.Instance.SetCurrentTriggerEvent(this);

            // Fill super attack
            FillSuperAttackBar();

            // PauseGame
            PauseGame();

            // Set the current tuto step as completed
            Singleton<TutorialManager>.Instance.SetTutorialStepCompleted(m_CompleteTutorialId);
            
            // Show window
            ShowTutorialWindow();

            // Display popup
            ShowTutorialFX();
        }
    }

    void FillSuperAttackBar()
    {
        if (!m_FillSuperAttackBar) return;

        Singleton<SuperAttackManager>.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.Fill);
    }

    void PauseGame()
    {
        if (!m_Pause) return;

        m_Timescale = Time.timeScale;
        // Time scale 0 stops scaled time and physics steps; the GameplayManager flag also makes
        // BaseProjectile freeze its velocity.
        Time.timeScale = 0;

        // Pause Gameplay Manager
        GameplayManager.Instance.IsPause = true;
    }

    void ShowTutorialFX()
    {
		string currentFX = string.Empty;
		currentFX = m_TutorialFX;

		if(!string.IsNullOrEmpty(currentFX))
		{
			// The string is passed to FxManager as the effect's name, and the effect is shown
			// under the main camera's transform.
			Singleton<FxManager>.Instance.ShowFX(FxManager.FxType.fxTuto, Camera.main.transform, Vector3.zero, false, 0, currentFX);        
		}
    }

    void HideTutorialFX()
    {
        Singleton<FxManager>.Instance.CallTriggerForFXType(FxManager.FxType.fxTuto, "fxTuto_OUT");
    }

	void ShowTutorialWindow()
	{
		string textToShow = string.Empty;
		textToShow = m_TextToShow;

		// An empty key means no popup; otherwise the key is localized through LocalizationManager
		// before display.
		if(string.IsNullOrEmpty(textToShow)) return;
		
		Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.TutorialPopup
		                                              , 0
		                                              , null
		                                              , "Popups"
		                                              , 0);
		
		TutorialPopup window = Singleton<WindowsManager>.Instance.GetWindow(WindowID.ID.TutorialPopup) as TutorialPopup;
		if (window != null)
		{
			window.SetupTutorialInfo(Singleton<LocalizationManager>.Instance.GetString(textToShow));
		}
	}

    public void OnInput()
    {
        HideTutorialFX();

        // Double check if the tuto window has appeared or not
        Window window = Singleton<WindowsManager>.Instance.GetWindow(WindowID.ID.TutorialPopup);
        // Unpausing and restoring the time scale happen only when the popup window is found.
        if (window != null)
        {
            // Close window
            GameplayManager.Instance.IsPause = false;
            Time.timeScale = m_Timescale;
            Singleton<WindowsManager>.Instance.RemoveWindow(WindowID.ID.TutorialPopup);
        }
    }
}
