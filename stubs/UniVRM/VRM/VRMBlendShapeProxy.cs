// Stand-in for UniVRM's VRMBlendShapeProxy: each bound shape gets the sum of weight * clip value.
using System.Collections.Generic;
using UnityEngine;

namespace VRM;

public class VRMBlendShapeProxy : MonoBehaviour
{
    public BlendShapeAvatar BlendShapeAvatar;

    readonly Dictionary<BlendShapeKey, float> values = new();

    public float GetValue(BlendShapeKey key) => values.TryGetValue(key, out var v) ? v : 0f;
    public void SetValue(BlendShapeKey key, float value) => ImmediatelySetValue(key, value);
    public void ImmediatelySetValue(BlendShapeKey key, float value) => SetValues(new[] { new KeyValuePair<BlendShapeKey, float>(key, value) });

    public void SetValues(IEnumerable<KeyValuePair<BlendShapeKey, float>> keyValues)
    {
        if (BlendShapeAvatar == null || keyValues == null) return;
        var sums = new Dictionary<(string, int), float>();
        foreach (var kv in keyValues)
        {
            var clip = BlendShapeAvatar.GetClip(kv.Key);
            if (clip == null) continue;
            values[clip.Key] = kv.Value;
            foreach (var b in clip.Values ?? new BlendShapeBinding[0]) sums[(b.RelativePath ?? "", b.Index)] = 0f;
        }
        if (sums.Count == 0) return;
        foreach (var clip in BlendShapeAvatar.Clips)
        {
            if (clip == null || clip.Values == null) continue;
            float v = GetValue(clip.Key);
            if (v == 0f) continue;
            foreach (var b in clip.Values)
            {
                var shape = (b.RelativePath ?? "", b.Index);
                if (sums.ContainsKey(shape)) sums[shape] += b.Weight * v;
            }
        }
        foreach (var kv in sums)
        {
            var target = kv.Key.Item1.Length == 0 ? transform : transform.Find(kv.Key.Item1);
            var renderer = target != null ? target.GetComponent<SkinnedMeshRenderer>() : null;
            if (renderer != null) renderer.SetBlendShapeWeight(kv.Key.Item2, Mathf.Clamp(kv.Value, 0f, 100f));
        }
    }
}
