/*
 * Builds an AudioManager by hand with two gameplay bank prefabs and checks playing, pausing,
 * pitch, mute, snapshots and unloading. Bank makes each bank as a prefab whose events loop when
 * their id starts with mu_. Load starts the manager's loading coroutine and runs one frame, and
 * Source finds the live AudioSource for one id in one bank. mu_chest appears in both banks, which
 * lets the tests check which bank answers for an id played without naming a bank.
 */
using System.Linq;
using RenneVan;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Game.Tests.Platform
{
    // AudioManager with gameplay bank prefabs (music: mu_game, mu_chest; HUD: ui_clic, ba_scream, mu_chest, ba_super_attack) loaded as Hero loads them.
    public class PlatformAudioTests : EngineTest
    {
        /// <summary>
        /// The manager under test, made fresh for each test.
        /// </summary>
        readonly AudioManager m_Audio;
        /// <summary>
        /// Counts calls of the load callback; Load passes an increment as that callback.
        /// </summary>
        int m_Loaded;

        public PlatformAudioTests()
        {
            m_Audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            m_Audio.m_AudioPool = new GameObject("AudioPool");
            m_Audio.m_AudioPool.transform.SetParent(m_Audio.transform);
            // The music bank comes first and the HUD bank second.
            // FirstBankKeepsAnIdAndUnregisterDropsItsIds shows that this order decides which bank
            // answers for an id found in both.
            m_Audio.m_GameplayAudioPool = new[]
            {
                Bank(AudioBankID.Audio_Music, AudioID_Global.mu_game, AudioID_Global.mu_chest),
                Bank(AudioBankID.Audio_HUD, AudioID_Global.ui_clic, AudioID_Global.ba_scream, AudioID_Global.mu_chest, AudioID_Global.ba_super_attack),
            };
        }

        static GameObject Bank(AudioBankID bank, params AudioID_Global[] ids)
        {
            // Objects made inside this scope form the prefab that the manager's pool loads.
            using (EngineHost.BuildingPrefab())
            {
                AudioHandler handler = new GameObject(bank.ToString()).AddComponent<AudioHandler>();
                handler.m_BankName = bank.ToString();
                handler.m_controller.m_Events.AddRange(ids.Select(id => new AudioEventBase
                {
                    m_ID = id, m_Loop = id.ToString().StartsWith("mu_")
                }));
                return handler.gameObject;
            }
        }

        void Load()
        {
            // One frame is enough for the coroutine to load both banks and call the callback once.
            m_Audio.StartCoroutine(m_Audio.LoadGameplayAudioPool(() => m_Loaded++));
            Frames(1);
        }

        internal static AudioSource Source(AudioBankID bank, AudioID_Global id)
        {
            // Single throws if a bank is loaded twice or not at all, so every call also checks
            // that loading made exactly one handler per bank.
            return Object.FindObjectsOfType<AudioHandler>().Single(h => h.m_BankName == bank.ToString()).m_controller.m_AudioEvents[id].m_Source;
        }

        [Fact]
        public void LoadedPoolPlaysByIdNameAndBankUntilUnloaded()
        {
            Assert.True(OptionsManager.Instance.MusicActive);
            // Music is switched off before loading, so the music bank comes up muted while the HUD
            // bank does not.
            MessageManager.Broadcast("EnableMusic", false);
            Load();
            Assert.Equal(1, m_Loaded);
            Assert.True(Source(AudioBankID.Audio_Music, AudioID_Global.mu_game).mute);
            Assert.False(Source(AudioBankID.Audio_HUD, AudioID_Global.ui_clic).mute);

            m_Audio.Play(AudioID_Global.mu_game);
            m_Audio.Play("ui_clic");
            // The HUD copy of mu_chest starts at 2 seconds, yet IsPlaying by id alone reports
            // false, because an id-only lookup goes to the music bank's copy.
            m_Audio.PlayAtTime(AudioBankID.Audio_HUD, AudioID_Global.mu_chest, null, 2f);
            Assert.True(m_Audio.IsPlaying(AudioID_Global.mu_game) && m_Audio.IsLooping(AudioID_Global.mu_game));
            Assert.True(m_Audio.IsPlaying("mu_game") && m_Audio.IsLooping("mu_game") && !m_Audio.IsLooping("ui_clic"));
            Assert.True(m_Audio.IsPlaying(AudioBankID.Audio_HUD, "ui_clic"));
            Assert.False(m_Audio.IsLooping(AudioBankID.Audio_HUD, AudioID_Global.ui_clic));
            Assert.False(m_Audio.IsPlaying(AudioID_Global.mu_chest));
            Assert.Equal(2f, Source(AudioBankID.Audio_HUD, AudioID_Global.mu_chest).time);

            m_Audio.Stop("ui_clic");
            m_Audio.Pause(AudioBankID.Audio_Music, "mu_game");
            Assert.False(m_Audio.IsPlaying(AudioBankID.Audio_HUD, AudioID_Global.ui_clic));
            Assert.False(Source(AudioBankID.Audio_Music, AudioID_Global.mu_game).isPlaying);

            // A second load while the banks are already loaded still leaves two children, so
            // loading doesn't duplicate banks.
            m_Audio.StartCoroutine(m_Audio.LoadGameplayAudioPool());
            Frames(1);
            Assert.Equal(2, m_Audio.m_AudioPool.transform.childCount);

            // After a frame, unloading empties the pool, and later play calls have no effect.
            m_Audio.UnloadGameplayAudioPool();
            Frames(1);
            Assert.Equal(0, m_Audio.m_AudioPool.transform.childCount);
            m_Audio.Play(AudioID_Global.mu_game);
            Assert.False(m_Audio.IsPlaying(AudioID_Global.mu_game) || m_Audio.IsPlaying(AudioBankID.Audio_HUD, "mu_chest"));
        }

        [Fact]
        public void FirstBankKeepsAnIdAndUnregisterDropsItsIds()
        {
            Load();
            m_Audio.Play(AudioID_Global.mu_chest);
            Assert.True(Source(AudioBankID.Audio_Music, AudioID_Global.mu_chest).isPlaying);
            Assert.False(Source(AudioBankID.Audio_HUD, AudioID_Global.mu_chest).isPlaying);

            // Destroying the HUD copy of mu_chest must leave the music bank's registration for
            // that id in place.
            Object.Destroy(Source(AudioBankID.Audio_HUD, AudioID_Global.mu_chest).gameObject);
            Frames(1);
            Assert.True(m_Audio.IsPlaying(AudioID_Global.mu_chest));
            Assert.True(m_Audio.IsPlaying(AudioBankID.Audio_Music, AudioID_Global.mu_chest));
        }

        [Fact]
        public void PauseListAndSnapshotsAsThePausePopupUsesThem()
        {
            Load();
            m_Audio.PlayAtTime(AudioID_Global.ba_scream, null, 1f);
            m_Audio.Play(AudioID_Global.mu_game);
            AudioMixer mixer = Resources.Load<AudioMixer>("Audio/Master");

            // This is the order the pause popup uses: snapshot first, then pause. PauseAllSound
            // stops HUD sounds but leaves music playing.
            m_Audio.SetSnapshot("Paused", 0.5f);
            m_Audio.PauseAllSound();
            Assert.Equal("Paused", mixer.currentSnapshot.name);
            Assert.False(Source(AudioBankID.Audio_HUD, AudioID_Global.ba_scream).isPlaying);
            Assert.True(Source(AudioBankID.Audio_Music, AudioID_Global.mu_game).isPlaying);

            m_Audio.RemoveSnapshot(0f);
            m_Audio.ResumeAllSound();
            Assert.Equal("Main", mixer.currentSnapshot.name);
            Assert.True(Source(AudioBankID.Audio_HUD, AudioID_Global.ba_scream).isPlaying);
            Assert.Equal(1f, Source(AudioBankID.Audio_HUD, AudioID_Global.ba_scream).time); // resumed, not restarted
            Assert.False(Source(AudioBankID.Audio_HUD, AudioID_Global.ba_super_attack).isPlaying); // was idle: stays idle
        }

        [Fact]
        public void PitchAllLocksBankPitchBelowOneAndMuteBankSilencesABank()
        {
            Load();
            AudioSource music = Source(AudioBankID.Audio_Music, AudioID_Global.mu_game);
            // While pitch-all is below 1 the bank pitch is locked, so 1.2 is ignored and both
            // banks stay at 0.5. Once pitch-all is back at 1, the bank pitch takes effect.
            m_Audio.SetPitchAll(0.5f);
            m_Audio.SetPitchBank(AudioBankID.Audio_Music, 1.2f);
            Assert.Equal(0.5f, music.pitch);
            Assert.Equal(0.5f, Source(AudioBankID.Audio_HUD, AudioID_Global.ui_clic).pitch);
            m_Audio.SetPitchAll(1f);
            m_Audio.SetPitchBank(AudioBankID.Audio_Music, 1.2f);
            Assert.Equal(1.2f, music.pitch);

            // Muting a bank reaches every one of its sources and leaves the other banks alone.
            m_Audio.MuteBank(AudioBankID.Audio_HUD, true);
            Assert.True(Source(AudioBankID.Audio_HUD, AudioID_Global.mu_chest).mute);
            Assert.False(music.mute);
        }
    }
}
