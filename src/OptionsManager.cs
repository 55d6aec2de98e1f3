using System.IO;
using UnityEngine;
using RenneVan;
using DravatroSerialization;

/// <summary>
/// The saved settings. OptionPopup and PausePopup broadcast "EnableSound", "EnableMusic" and
/// "EnableGore" with the new value; this stores it, saves, and applies sound and music to the audio
/// banks. It also shows the intro sequence.
/// </summary>
public class OptionsManager : Singleton<OptionsManager>
{
	private bool m_SoundsActive = true;
	private bool m_MusicActive = true;
	private bool m_GoreActive = true;
	private bool m_TutoActive = false;
	private GameObject m_IntroSequence;
	private bool m_IntroFromGameplay;

	public bool SoundsActive { get { return m_SoundsActive; } }
	public bool MusicActive { get { return m_MusicActive; } }
	public bool GoreActive { get { return m_GoreActive; } }
	/// <summary>
	/// When set, tutorial steps show again although completed.
	/// </summary>
	public bool TutoActive { get { return m_TutoActive; } }

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
		if (ReferenceEquals(Instance, this))
		{
			Singleton<SaveGameManager>.Instance.Register(GetType().ToString(), LoadGame, SaveGame, ResetData);
			MessageManager.AddListener<bool>("EnableSound", OnEnableSound);
			MessageManager.AddListener<bool>("EnableMusic", OnEnableMusic);
			MessageManager.AddListener<bool>("EnableGore", OnEnableGore);
		}
	}

	private void OnEnableSound(bool i_Active)
	{
		m_SoundsActive = i_Active;
		Changed();
	}

	private void OnEnableMusic(bool i_Active)
	{
		m_MusicActive = i_Active;
		Changed();
	}

	private void OnEnableGore(bool i_Active)
	{
		m_GoreActive = i_Active;
		Changed();
	}

	private void Changed()
	{
		UpdateSoundLevel();
		Singleton<SaveGameManager>.Instance.Save();
	}

	/// <summary>
	/// Shows the intro under i_Parent. Started in gameplay, its end resumes the level.
	/// </summary>
	public void StartIntroSequence(Transform i_Parent)
	{
		if (m_IntroSequence != null)
		{
			Destroy(m_IntroSequence);
		}
		m_IntroSequence = new GameObject("IntroSequence", typeof(IntroSequence));
		m_IntroSequence.transform.SetParent(i_Parent, false);
		// Only the level's first-run intro (LevelStart) holds the level; a replay from the options does not.
		m_IntroFromGameplay = GameplayManager.Instance != null && ProgressionManager.Instance.ShowIntroSequence;
	}

	/// <summary>
	/// IntroSequence.OnSequenceOver calls it when the sequence ends.
	/// </summary>
	public void StopIntroSequence()
	{
		if (m_IntroSequence != null)
		{
			Destroy(m_IntroSequence);
		}
		m_IntroSequence = null;
		if (m_IntroFromGameplay && GameplayManager.Instance != null)
		{
			m_IntroFromGameplay = false;
			GameplayManager.Instance.OnIntroSequenceOver();
		}
	}

	/// <summary>
	/// Mutes the music bank unless music is on, and every other bank unless sounds are on.
	/// </summary>
	public void UpdateSoundLevel()
	{
		if (AudioManager.IsDestroyed())
		{
			return;
		}
		foreach (AudioBankID bank in System.Enum.GetValues(typeof(AudioBankID)))
		{
			if (bank != AudioBankID.NONE)
			{
				AudioManager.Instance.MuteBank(bank, bank == AudioBankID.Audio_Music ? !m_MusicActive : !m_SoundsActive);
			}
		}
	}

	private void ResetData()
	{
		m_SoundsActive = m_MusicActive = m_GoreActive = true;
		m_TutoActive = false;
		UpdateSoundLevel();
	}

	private void LoadGame(BinaryReader i_Input)
	{
		DravatroSerializer<bool>.Read(i_Input, ref m_SoundsActive);
		DravatroSerializer<bool>.Read(i_Input, ref m_MusicActive);
		DravatroSerializer<bool>.Read(i_Input, ref m_GoreActive);
		DravatroSerializer<bool>.Read(i_Input, ref m_TutoActive);
	}

	private void SaveGame(BinaryWriter i_Output)
	{
		DravatroSerializer<bool>.Write(i_Output, m_SoundsActive);
		DravatroSerializer<bool>.Write(i_Output, m_MusicActive);
		DravatroSerializer<bool>.Write(i_Output, m_GoreActive);
		DravatroSerializer<bool>.Write(i_Output, m_TutoActive);
	}
}
