// Stand-in for UniVRM's VRMSpringBone: one secondary-animation bone group's settings and its root
// bones. Setup records the rest rotations of the bones under RootBones, or puts them back when
// already recorded (force records afresh). No physics is simulated.
using System.Collections.Generic;
using UnityEngine;

namespace VRM
{
    public class VRMSpringBone : MonoBehaviour
    {
        public string m_comment;
        public float m_stiffnessForce = 1f;
        public float m_gravityPower;
        public Vector3 m_gravityDir = new Vector3(0f, -1f, 0f);
        public float m_dragForce = 0.4f;
        public Transform m_center;
        public float m_hitRadius = 0.02f;
        public List<Transform> RootBones = new List<Transform>();

        Dictionary<Transform, Quaternion> rest;

        void Awake()
        {
            Setup();
        }

        public void Setup(bool force = false)
        {
            if (rest != null && !force)
            {
                foreach (var kv in rest)
                {
                    if (kv.Key != null) kv.Key.localRotation = kv.Value;
                }
                return;
            }
            rest = new Dictionary<Transform, Quaternion>();
            foreach (var root in RootBones)
            {
                if (root != null) Record(root);
            }
        }

        void Record(Transform t)
        {
            rest[t] = t.localRotation;
            for (int i = 0; i < t.childCount; i++) Record(t.GetChild(i));
        }
    }
}
