// Stand-in for UniVRM's BlendShapeBinding, BlendShapeClip and BlendShapeAvatar: a clip binds blend
// shapes (renderer path from the avatar root, shape index, weight 0..100) to one key; the avatar asset
// lists the clips.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRM
{
    [Serializable]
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

        public BlendShapeKey Key
        {
            get { return new BlendShapeKey(BlendShapeName, Preset); }
        }
    }

    public class BlendShapeAvatar : ScriptableObject
    {
        public List<BlendShapeClip> Clips = new List<BlendShapeClip>();

        public BlendShapeClip GetClip(BlendShapeKey key)
        {
            if (Clips == null) return null;
            foreach (var clip in Clips)
            {
                if (clip != null && clip.Key.Equals(key)) return clip;
            }
            return null;
        }

        public BlendShapeClip GetClip(BlendShapePreset preset)
        {
            return GetClip(BlendShapeKey.CreateFromPreset(preset));
        }
    }
}
