// Stand-in for Unity's UnityEngine.Audio.AudioMixer and AudioMixerSnapshot (engine absent here): no sound; the current snapshot is kept.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();

        // The snapshot last transitioned to (null until one is).
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        // Every parameter is exposed here; there is no sound to change.
        public bool SetFloat(string name, float value)
        {
            return true;
        }

        // The mixer has whatever snapshot is asked for; the same name gives the same snapshot.
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot snapshot;
            if (!m_Snapshots.TryGetValue(name, out snapshot))
            {
                snapshot = new AudioMixerSnapshot(this, name);
                m_Snapshots[name] = snapshot;
            }
            return snapshot;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        AudioMixer audioMixer { get; set; }

        internal AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
        }
    }
}
