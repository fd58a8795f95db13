// Stand-in of the Unity engine: AudioMixer. Exposed parameters are kept by name. Stand-in choice: every parameter
// exists and starts at 0 dB, so GetFloat of a name never set gives true and 0 (the game reads its mixer's authored
// volumes, U-Zound.cs, as the ceilings of its volume sliders). FindMatchingGroups answers groups by name, creating
// one group per distinct name on first request, so the game's group names (its MAUSoundType names) all exist.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NonSerialized] private Dictionary<string, float> m_Values;
        [NonSerialized] private List<AudioMixerGroup> m_Groups;

        public AudioMixer() { }

        public bool SetFloat(string name, float value)
        {
            if (name == null) return false;
            (m_Values ??= new Dictionary<string, float>())[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            if (name == null) return false;
            if (m_Values != null && m_Values.TryGetValue(name, out float v)) value = v;
            return true;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (string.IsNullOrEmpty(subPath)) return Array.Empty<AudioMixerGroup>();
            m_Groups ??= new List<AudioMixerGroup>();
            foreach (AudioMixerGroup g in m_Groups)
            {
                if (string.Equals(g.name, subPath, StringComparison.OrdinalIgnoreCase)) return new[] { g };
            }
            AudioMixerGroup group = new AudioMixerGroup { name = subPath, audioMixer = this };
            m_Groups.Add(group);
            return new[] { group };
        }
    }
}
