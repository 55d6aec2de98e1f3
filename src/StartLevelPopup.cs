using DaltaZo;

/// <summary>
/// Shown paused before the run. Its start button starts the run.
/// </summary>
public class StartLevelPopup : Window
{
	public void OnClick_Start()
	{
		// The hero cannot attack before Init.
		Hero.Instance.Init();
		SuperAttackManager.Instance.Init();
		GameplayManager.Instance.LevelStart();
		CloseWindow();
	}
}
