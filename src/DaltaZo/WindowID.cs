/*
 * Numeric window identifiers; in these files they are passed to WindowsManager to push, remove or
 * look up windows, such as ConfirmationPopup (30) and ChallengePopup (36).
 */
namespace DaltaZo
{
	public class WindowID
	{
		public enum ID
		{
			None = 0,						// NULL Value.
			HelpPopup = 1,					// Help Option
			OptionPopup = 3,				// Option Option
			PausePopup = 4,					// Pause Option
			CreditsWindow = 6,				// Credits Option
			HUDWindow = 7,					// HUD Window
			LevelSelectorWindow = 8,		// Level Selector Window
			BackgroundWindow = 9,
			MainMenuWindow = 10,
			SplashWindow = 11,
			MessagePopup = 15,
			/// <summary>
			/// The numbers are explicit and have gaps, so an id's value, not its position,
			/// identifies the window.
			/// </summary>
			ResultPopup = 25,
			LoadingWindow = 29,
			ConfirmationPopup = 30,
			TestSelectorWindow = 31,
			CharacterSelectorWindow = 32,
			ShopWindow = 33,
			WaitPopup = 34,
			TestAudioTracker = 35,
			ChallengePopup = 36,
			ChallengeCompletePopup = 37,
			StartLevelPopup = 38,
			TutorialPopup = 39,
			VideoRewardWindow = 40,
			RewardPopup = 41,
			SplashWindow_PFW = 42,
			SplashWindow_Tortavio = 43,
			SplashWindow_Valnorex = 44,
		};
	}
}
