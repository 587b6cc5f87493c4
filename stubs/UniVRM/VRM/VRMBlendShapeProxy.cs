// Stand-in for UniVRM's VRMBlendShapeProxy: keeps a value per clip key of its BlendShapeAvatar and, when
// values change, writes every blend shape those clips bind: the sum over all clips binding that shape
// of weight * value, clamped to 0..100, on the renderer found at the binding's path under this object.
using System.Collections.Generic;
using UnityEngine;

namespace VRM
{
    public class VRMBlendShapeProxy : MonoBehaviour
    {
        public BlendShapeAvatar BlendShapeAvatar;

        readonly Dictionary<BlendShapeKey, float> values = new Dictionary<BlendShapeKey, float>();
        readonly Dictionary<BlendShapeKey, float> accumulated = new Dictionary<BlendShapeKey, float>();

        public float GetValue(BlendShapeKey key)
        {
            float v;
            return values.TryGetValue(key, out v) ? v : 0f;
        }

        public void SetValue(BlendShapeKey key, float value)
        {
            ImmediatelySetValue(key, value);
        }

        public void ImmediatelySetValue(BlendShapeKey key, float value)
        {
            SetValues(new[] { new KeyValuePair<BlendShapeKey, float>(key, value) });
        }

        // Collected until Apply, which sets them all at once.
        public void AccumulateValue(BlendShapeKey key, float value)
        {
            accumulated[key] = value;
        }

        public void Apply()
        {
            var pending = new List<KeyValuePair<BlendShapeKey, float>>(accumulated);
            accumulated.Clear();
            SetValues(pending);
        }

        public void SetValues(IEnumerable<KeyValuePair<BlendShapeKey, float>> keyValues)
        {
            if (BlendShapeAvatar == null || keyValues == null) return;
            var touched = new HashSet<(string, int)>();
            foreach (var kv in keyValues)
            {
                var clip = BlendShapeAvatar.GetClip(kv.Key);
                if (clip == null) continue;
                values[clip.Key] = kv.Value;
                foreach (var b in clip.Values ?? new BlendShapeBinding[0]) touched.Add((b.RelativePath ?? "", b.Index));
            }
            if (touched.Count == 0) return;

            var sums = new Dictionary<(string, int), float>();
            foreach (var shape in touched) sums[shape] = 0f;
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
}
