// Stand-in for Unity's AnimationCurve and Keyframe: keys sorted by time, evaluated by cubic Hermite
// interpolation with the keys' tangents (an infinite tangent holds the value), clamped outside the keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Curve.ToArray(); }
            set
            {
                m_Curve = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Curve.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length
        {
            get { return m_Curve.Count; }
        }

        public Keyframe this[int index]
        {
            get { return m_Curve[index]; }
        }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        // Returns the new key's index, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Curve.Count && m_Curve[i].time < key.time) i++;
            if (i < m_Curve.Count && m_Curve[i].time == key.time) return -1;
            m_Curve.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            int n = m_Curve.Count;
            if (n == 0) return 0f;
            if (time <= m_Curve[0].time) return m_Curve[0].value;
            if (time >= m_Curve[n - 1].time) return m_Curve[n - 1].value;
            int i = 1;
            while (m_Curve[i].time < time) i++;
            Keyframe a = m_Curve[i - 1], b = m_Curve[i];
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float dt = b.time - a.time;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
