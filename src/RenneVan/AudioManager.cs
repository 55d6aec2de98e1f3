/*
 * Routes playback requests for game sounds to per-bank AudioHandler objects and controls the
 * shared AudioMixer and a pool of gameplay audio prefabs. Each handler registers under a bank
 * name, and every sound id in its controller's event table is mapped back to that bank. Callers
 * can then address a sound either by bank plus id or by id or name alone, and the manager looks up
 * the owning handler. Global pitch, mute and snapshot changes act on all registered handlers or on
 * the mixer loaded in Awake. Awake must run before PauseAllSound, ResumeAllSound or any mixer
 * call, since it fills the pause list and the mixer reference.
 */
using RenneVan;
using System;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace RenneVan
{
public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Snapshot that RemoveSnapshot returns the mixer to.
    /// </summary>
    private string m_MainSnapshot = "Main";
    /// <summary>
    /// Not serialized, so the Inspector never sets it; it is read only in Awake to choose which
    /// mixer asset to load.
    /// </summary>
    [NonSerialized]
    public bool m_UseWebGlMixer = false;
    public string m_SFXVolumeParameter;
    public string m_MusicVolumeParameter;
    public GameObject m_AudioPool = null;
    public GameObject[] m_GameplayAudioPool = null;

    /// <summary>
    /// True after SetPitchAll was given a pitch below 1; while true, SetPitchBank and SetVolumeBank
    /// ignore per-bank changes.
    /// </summary>
    private bool m_AllSoundsModified = false;
    /// <summary>
    /// One handler per bank, keyed by the bank enum parsed from its name.
    /// </summary>
    private Dictionary<AudioBankID, AudioHandler> m_AudioHandler = new Dictionary<AudioBankID, AudioHandler>();
    /// <summary>
    /// Reverse index from each sound id to the bank that registered it first, used by every
    /// overload that takes no bank.
    /// </summary>
    private Dictionary<AudioID_Global, AudioBankID> m_UnifyAudioID = new Dictionary<AudioID_Global, AudioBankID>();
    private AudioMixer m_MainMixer = null;
    /// <summary>
    /// The only ids PauseAllSound and ResumeAllSound act on.
    /// </summary>
    private AudioID_Global[] m_AudioPause = null;
    /// <summary>
    /// Keeps LoadGameplayAudioPool from instantiating the pool twice.
    /// </summary>
    private bool m_AudioPoolLoaded = false;

    public override void Awake()
    {
        // Set before base.Awake is called, so anything the base Awake reads from it already sees
        // true.
        m_DontDestroyOnLoad = true;
        base.Awake();

        if (m_UseWebGlMixer)
        {
            // Resources.Load returns null when no asset exists at the path, and the later mixer
            // calls would then fail.
            m_MainMixer = Resources.Load<AudioMixer>("Audio/MasterWebGl");
        }
        else
        {
            m_MainMixer = Resources.Load<AudioMixer>("Audio/Master");
        }

        InitPauseSound();
    }

    private void InitPauseSound()
    {
        m_AudioPause = new AudioID_Global[]
        {
            AudioID_Global.ui_super_attack,
            AudioID_Global.ba_super_attack,
            AudioID_Global.ba_scream
        };
    }

    public void Register(string i_BankName, AudioHandler i_AudioHandler)
    {
        AudioBankID bank_id = GetBankID(i_BankName);
        // Unknown names become NONE and are dropped. A second handler for a bank already present
        // is ignored, so the first one stays registered.
        if (bank_id != AudioBankID.NONE && !m_AudioHandler.ContainsKey(bank_id))
        {
            m_AudioHandler.Add(bank_id, i_AudioHandler);

            foreach (AudioID_Global id in i_AudioHandler.m_controller.m_AudioEvents.Keys)
            {
                // Dictionary.Add throws on a duplicate key; swallowing it keeps the first bank's
                // mapping for an id shared by several banks.
                try
                {
                    m_UnifyAudioID.Add(id, bank_id);
                }
                catch
                {

                }
            }
        }
    }

    public void Unregister(string i_BankName)
    {
        AudioBankID bank_id = GetBankID(i_BankName);
        if (m_AudioHandler.ContainsKey(bank_id))
        {
            // Removes the ids this bank lists that map to it; ids another bank registered first stay.
            foreach (AudioID_Global id in m_AudioHandler[bank_id].m_controller.m_AudioEvents.Keys)
            {
                if (m_UnifyAudioID.ContainsKey(id) && m_UnifyAudioID[id] == bank_id)
                {
                    m_UnifyAudioID.Remove(id);
                }
            }

            // Removed only after the loop, because the loop reads the handler's event table
            // through this dictionary.
            m_AudioHandler.Remove(bank_id);
        }
    }

    public void Play(AudioBankID i_BankName, string i_SoundEvent, Transform i_Transform = null)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            m_AudioHandler[i_BankName].Play(i_SoundEvent, i_Transform);
        }
    }

    public void Play(AudioBankID i_BankName, AudioID_Global i_SoundEvent, Transform i_Transform = null)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            m_AudioHandler[i_BankName].Play(i_SoundEvent, i_Transform);
        }
    }

    /// <summary>
    /// Routes through m_UnifyAudioID, so an id listed by two banks always plays from the bank that
    /// registered it first.
    /// </summary>
    public void Play(AudioID_Global i_SoundEvent, Transform i_Transform = null)
    {
        if (m_UnifyAudioID.ContainsKey(i_SoundEvent))
        {
            m_AudioHandler[m_UnifyAudioID[i_SoundEvent]].Play(i_SoundEvent, i_Transform);
        }
    }

    public void Play(string i_SoundEvent, Transform i_Transform = null)
    {
        // A name that is not an exact, case-sensitive enum member becomes NONE and plays only if
        // some bank listed NONE.
        AudioID_Global id = GetSoundID(i_SoundEvent);

        if (m_UnifyAudioID.ContainsKey(id))
        {
            m_AudioHandler[m_UnifyAudioID[id]].Play(id, i_Transform);
        }
    }

    public void PlayAtTime(AudioBankID i_BankName, string i_SoundEvent, Transform i_Transform = null, float i_StartTime = 0.0f)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            m_AudioHandler[i_BankName].PlayAtTime(i_SoundEvent, i_Transform, i_StartTime);
        }
    }

    public void PlayAtTime(AudioBankID i_BankName, AudioID_Global i_SoundEvent, Transform i_Transform = null, float i_StartTime = 0.0f)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            m_AudioHandler[i_BankName].PlayAtTime(i_SoundEvent, i_Transform, i_StartTime);
        }
    }

    public void PlayAtTime(AudioID_Global i_SoundEvent, Transform i_Transform = null, float i_StartTime = 0.0f)
    {
        if (m_UnifyAudioID.ContainsKey(i_SoundEvent))
        {
            m_AudioHandler[m_UnifyAudioID[i_SoundEvent]].PlayAtTime(i_SoundEvent, i_Transform, i_StartTime);
        }
    }

    public void PlayAtTime(string i_SoundEvent, Transform i_Transform = null, float i_StartTime = 0.0f)
    {
        AudioID_Global id = GetSoundID(i_SoundEvent);

        if (m_UnifyAudioID.ContainsKey(id))
        {
            m_AudioHandler[m_UnifyAudioID[id]].PlayAtTime(id, i_Transform, i_StartTime);
        }
    }

    public void Stop(AudioBankID i_BankName, string i_SoundEvent)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            m_AudioHandler[i_BankName].Stop(i_SoundEvent);
        }
    }

    public void Stop(AudioBankID i_BankName, AudioID_Global i_SoundEvent)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            m_AudioHandler[i_BankName].Stop(i_SoundEvent);
        }
    }

    public void Stop(AudioID_Global i_SoundEvent)
    {
        if (m_UnifyAudioID.ContainsKey(i_SoundEvent))
        {
            m_AudioHandler[m_UnifyAudioID[i_SoundEvent]].Stop(i_SoundEvent);
        }
    }

    public void Stop(string i_SoundEvent, Transform i_Transform = null)
    {
        AudioID_Global id = GetSoundID(i_SoundEvent);

        if (m_UnifyAudioID.ContainsKey(id))
        {
            m_AudioHandler[m_UnifyAudioID[id]].Stop(id);
        }
    }

    public void Pause(AudioBankID i_BankName, string i_SoundEvent)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            m_AudioHandler[i_BankName].Pause(i_SoundEvent);
        }
    }

    public void Pause(AudioBankID i_BankName, AudioID_Global i_SoundEvent)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            m_AudioHandler[i_BankName].Pause(i_SoundEvent);
        }
    }

    public void Pause(AudioID_Global i_SoundEvent)
    {
        if (m_UnifyAudioID.ContainsKey(i_SoundEvent))
        {
            m_AudioHandler[m_UnifyAudioID[i_SoundEvent]].Pause(i_SoundEvent);
        }
    }

    public void Pause(string i_SoundEvent, Transform i_Transform = null)
    {
        AudioID_Global id = GetSoundID(i_SoundEvent);

        if (m_UnifyAudioID.ContainsKey(id))
        {
            m_AudioHandler[m_UnifyAudioID[id]].Pause(id);
        }
    }

    /// <summary>
    /// Pauses only the ids in m_AudioPause, each through its owning bank, not every registered
    /// sound.
    /// </summary>
    public void PauseAllSound()
    {
        for (int i = 0; i < m_AudioPause.Length; i++ )
        {
            Pause(m_AudioPause[i]);
        }
    }

    public void ResumeAllSound()
    {
        for (int i = 0; i < m_AudioPause.Length; i++ )
        {
            // Play is issued again only for ids whose handler reports them as playing; what a
            // paused event reports depends on the handler.
            if (IsPlaying(m_AudioPause[i]))
            {
                Play(m_AudioPause[i]);
            }
        }
    }

    public bool IsPlaying(AudioBankID i_BankName, string i_SoundEvent)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            return m_AudioHandler[i_BankName].IsPlaying(i_SoundEvent);
        }

        return false;
    }

    public bool IsPlaying(AudioBankID i_BankName, AudioID_Global i_SoundEvent)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            return m_AudioHandler[i_BankName].IsPlaying(i_SoundEvent);
        }

        return false;
    }

    public bool IsPlaying(AudioID_Global i_SoundEvent)
    {
        if (m_UnifyAudioID.ContainsKey(i_SoundEvent))
        {
            return m_AudioHandler[m_UnifyAudioID[i_SoundEvent]].IsPlaying(i_SoundEvent);
        }

        return false;
    }

    public bool IsPlaying(string i_SoundEvent, Transform i_Transform = null)
    {
        AudioID_Global id = GetSoundID(i_SoundEvent);

        if (m_UnifyAudioID.ContainsKey(id))
        {
            return m_AudioHandler[m_UnifyAudioID[id]].IsPlaying(id);
        }

        return false;
    }

    public bool IsLooping(AudioBankID i_BankName, string i_SoundEvent)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            return m_AudioHandler[i_BankName].IsLooping(i_SoundEvent);
        }

        return false;
    }

    public bool IsLooping(AudioBankID i_BankName, AudioID_Global i_SoundEvent)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            return m_AudioHandler[i_BankName].IsLooping(i_SoundEvent);
        }

        return false;
    }

    public bool IsLooping(AudioID_Global i_SoundEvent)
    {
        if (m_UnifyAudioID.ContainsKey(i_SoundEvent))
        {
            return m_AudioHandler[m_UnifyAudioID[i_SoundEvent]].IsLooping(i_SoundEvent);
        }

        return false;
    }

    public bool IsLooping(string i_SoundEvent, Transform i_Transform = null)
    {
        AudioID_Global id = GetSoundID(i_SoundEvent);

        if (m_UnifyAudioID.ContainsKey(id))
        {
            return m_AudioHandler[m_UnifyAudioID[id]].IsLooping(id);
        }

        return false;
    }

    public void MuteAll(bool i_Mute)
    {
        // -80 dB is the AudioMixer's floor, so muting drives the exposed "volume" parameter there,
        // and 0 dB restores unity gain.
        Singleton<AudioManager>.Instance.m_MainMixer.SetFloat("volume", (i_Mute ? -80.0f : 0.0f));
    }

    public void MuteBank(AudioBankID i_BankName, bool i_Mute)
    {
        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            MuteHandler(m_AudioHandler[i_BankName], i_Mute);
        }
    }

    public void SetPitchAll(float i_Pitch)
    {
        // Example: SetPitchAll(0.5f) sets the flag, so a later SetPitchBank(bank, 1.2f) returns
        // early; SetPitchAll(1.0f) clears it again.
        m_AllSoundsModified = (i_Pitch < 1.0f);

        foreach (KeyValuePair<AudioBankID, AudioHandler> pair in m_AudioHandler)
        {
            SetPitchHandler(pair.Value, i_Pitch);
        }
    }

    public void SetPitchBank(AudioBankID i_BankName, float i_Pitch)
    {
        if (m_AllSoundsModified)
        {
            return;
        }

        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            SetPitchHandler(m_AudioHandler[i_BankName], i_Pitch);
        }
    }

    private void SetPitchHandler(AudioHandler i_Handler, float i_Pitch)
    {
        // Sets the pitch on each event in the bank's controller table, so only registered events
        // are affected.
        foreach (KeyValuePair<AudioID_Global, AudioEventBase> pair in i_Handler.m_controller.m_AudioEvents)
        {
            pair.Value.SetPitch(i_Pitch);
        }
    }

    public void SetVolumeAll(float i_Volume)
    {
    }

    public void SetVolumeBank(AudioBankID i_BankName, float i_Volume)
    {
        if (m_AllSoundsModified)
        {
            return;
        }

        if (m_AudioHandler.ContainsKey(i_BankName))
        {
            SetVolumeHandler(m_AudioHandler[i_BankName], i_Volume);
        }
    }

    private void SetVolumeHandler(AudioHandler i_Handler, float i_Volume)
    {
    }

    private void MuteHandler(AudioHandler i_Handler, bool i_Mute)
    {
        foreach (KeyValuePair<AudioID_Global, AudioEventBase> pair in i_Handler.m_controller.m_AudioEvents)
        {
            pair.Value.Mute(i_Mute);
        }
    }

    public void SetSnapshot(string i_Snapshot, float i_Transition)
    {
        // Blends the mixer from its current state to the named snapshot over i_Transition seconds.
        Singleton<AudioManager>.Instance.m_MainMixer.FindSnapshot(i_Snapshot).TransitionTo(i_Transition);
    }

    public void RemoveSnapshot(float i_Transition)
    {
        // Blends back to the "Main" snapshot over i_Transition seconds.
        Singleton<AudioManager>.Instance.m_MainMixer.FindSnapshot(m_MainSnapshot).TransitionTo(i_Transition);
    }

    private AudioBankID GetBankID(string i_ID)
    {
        try
        {
            // The two-argument Enum.Parse is case-sensitive and throws on null, empty or unknown
            // text; each of these becomes NONE.
            return (AudioBankID)Enum.Parse(typeof(AudioBankID), i_ID);
        }
        catch
        {
            return AudioBankID.NONE;
        }
    }

    private AudioID_Global GetSoundID(string i_ID)
    {
        try
        {
            return (AudioID_Global)Enum.Parse(typeof(AudioID_Global), i_ID);
        }
        catch
        {
            return AudioID_Global.NONE;
        }
    }

    public void UnloadGameplayAudioPool()
    {
        if(m_AudioPoolLoaded)
        {
            // Destroy is deferred to the end of the frame, so the children still exist for the
            // rest of this frame while the loop walks the transform.
            foreach (Transform child in m_AudioPool.transform)
            {
                Destroy(child.gameObject);
            }

            // Cleared so the next LoadGameplayAudioPool call instantiates the prefabs again.
            m_AudioPoolLoaded = false;
        }
    }

    /// <summary>
    /// Runs as a coroutine; calling it without StartCoroutine runs none of its body, because it is
    /// an iterator.
    /// </summary>
    public IEnumerator LoadGameplayAudioPool(AudioManager.Callback callback = null)
    {
        if (!m_AudioPoolLoaded)
        {
            for (int i = 0; i < m_GameplayAudioPool.Length; i++)
            {
                // Each prefab is cloned and parented under m_AudioPool, which is what
                // UnloadGameplayAudioPool later destroys.
                var go = Instantiate(m_GameplayAudioPool[i]);
                go.transform.SetParent(m_AudioPool.transform);
            }
        }

        // Set even when the pool was already loaded, so calling this repeatedly never adds a
        // second copy.
        m_AudioPoolLoaded = true;

        // Waits until the end of the current frame, so the options sound update below runs one
        // step after the pool objects were created.
        yield return new WaitForEndOfFrame();

        Singleton<OptionsManager>.Instance.UpdateSoundLevel();

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Signature for LoadGameplayAudioPool's completion callback, invoked after sound levels are
    /// updated.
    /// </summary>
    public delegate void Callback();
}
}
