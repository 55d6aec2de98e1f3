// Stand-in for Unity's UnityEngine.Audio.AudioMixer and AudioMixerSnapshot (engine absent here): no sound, values and the current snapshot are kept.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();

        // The snapshot last transitioned to (null until one is), and that transition's time.
        public AudioMixerSnapshot currentSnapshot { get; internal set; }
        public float lastTransitionTime { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Floats.TryGetValue(name, out value);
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
        public AudioMixer audioMixer { get; private set; }

        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
            audioMixer.lastTransitionTime = timeToReach;
        }
    }
}
