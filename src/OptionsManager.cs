using UnityEngine;

public class OptionsManager : Singleton<OptionsManager>
{
	public bool SoundsActive { get; private set; } = true;
	public bool MusicActive { get; private set; } = true;
	public bool GoreActive { get; private set; } = true;
	public bool TutoActive { get; private set; } = true;

	public void StartIntroSequence(Transform i_Parent)
	{
	}

	public void StopIntroSequence()
	{
	}

	public void UpdateSoundLevel()
	{
	}
}
