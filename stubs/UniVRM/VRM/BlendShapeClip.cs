// Stand-in for UniVRM's BlendShapeBinding, BlendShapeClip and BlendShapeAvatar.
using System.Collections.Generic;
using UnityEngine;

namespace VRM;

public struct BlendShapeBinding
{
    public string RelativePath;
    public int Index;
    public float Weight;
}

public class BlendShapeClip : ScriptableObject
{
    public string BlendShapeName = "";
    public BlendShapePreset Preset;
    public BlendShapeBinding[] Values = new BlendShapeBinding[0];

    public BlendShapeKey Key => new BlendShapeKey(BlendShapeName, Preset);
}

public class BlendShapeAvatar : ScriptableObject
{
    public List<BlendShapeClip> Clips = new();

    public BlendShapeClip GetClip(BlendShapeKey key)
    {
        foreach (var clip in Clips ?? new List<BlendShapeClip>())
        {
            if (clip != null && clip.Key.Equals(key)) return clip;
        }
        return null;
    }
}
