// Stand-in for UniVRM's BlendShapePreset and BlendShapeKey: a key names a preset, or for Unknown a
// custom clip by name; keys are equal when their presets are, and for Unknown when their names match
// ignoring case.
using System;
using UnityEngine;

namespace VRM
{
    public enum BlendShapePreset
    {
        Unknown, Neutral, A, I, U, E, O, Blink, Joy, Angry, Sorrow, Fun,
        LookUp, LookDown, LookLeft, LookRight, Blink_L, Blink_R
    }

    [Serializable]
    public struct BlendShapeKey : IEquatable<BlendShapeKey>
    {
        [SerializeField] string m_name;
        [SerializeField] BlendShapePreset m_preset;

        public BlendShapeKey(string name, BlendShapePreset preset)
        {
            m_name = preset != BlendShapePreset.Unknown && string.IsNullOrEmpty(name) ? preset.ToString() : name ?? "";
            m_preset = preset;
        }

        public string Name
        {
            get { return m_name ?? ""; }
        }

        public BlendShapePreset Preset
        {
            get { return m_preset; }
        }

        public static BlendShapeKey CreateUnknown(string name)
        {
            return new BlendShapeKey(name, BlendShapePreset.Unknown);
        }

        public static BlendShapeKey CreateFromPreset(BlendShapePreset preset)
        {
            return new BlendShapeKey(preset.ToString(), preset);
        }

        string Id
        {
            get { return m_preset != BlendShapePreset.Unknown ? m_preset.ToString().ToUpperInvariant() : "UNKNOWN:" + Name.ToUpperInvariant(); }
        }

        public bool Equals(BlendShapeKey other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return obj is BlendShapeKey && Equals((BlendShapeKey)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static bool operator ==(BlendShapeKey a, BlendShapeKey b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(BlendShapeKey a, BlendShapeKey b)
        {
            return !a.Equals(b);
        }

        // The preset's name, or the clip name for a custom key.
        public override string ToString()
        {
            return m_preset != BlendShapePreset.Unknown ? m_preset.ToString() : Name;
        }
    }
}
