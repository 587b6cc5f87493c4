// Stand-in for UniVRM's BlendShapePreset and BlendShapeKey.
using System;

namespace VRM;

// All VRM 0.x presets: a file's presetName is parsed against them.
public enum BlendShapePreset
{
    Unknown, Neutral, A, I, U, E, O, Blink, Joy, Angry, Sorrow, Fun,
    LookUp, LookDown, LookLeft, LookRight, Blink_L, Blink_R
}

public struct BlendShapeKey : IEquatable<BlendShapeKey>
{
    string m_name;
    BlendShapePreset m_preset;

    public BlendShapeKey(string name, BlendShapePreset preset)
    {
        m_name = name ?? "";
        m_preset = preset;
    }

    public static BlendShapeKey CreateUnknown(string name) => new BlendShapeKey(name, BlendShapePreset.Unknown);
    public static BlendShapeKey CreateFromPreset(BlendShapePreset preset) => new BlendShapeKey(preset.ToString(), preset);
    string Id => m_preset != BlendShapePreset.Unknown ? m_preset.ToString().ToUpperInvariant() : "UNKNOWN:" + ToString().ToUpperInvariant();
    public bool Equals(BlendShapeKey other) => Id == other.Id;
    public override bool Equals(object obj) => obj is BlendShapeKey && Equals((BlendShapeKey)obj);
    public override int GetHashCode() => Id.GetHashCode();
    public override string ToString() => m_preset != BlendShapePreset.Unknown ? m_preset.ToString() : m_name ?? "";
}
