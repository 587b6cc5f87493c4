// Stand-in for Final IK's TwistRelaxer: its settings as plain data (no twist is applied).
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class TwistRelaxer : MonoBehaviour
    {
        public VRIK ik;
        public Transform child;
        [Range(0f, 1f)] public float weight = 1f;
        [Range(0f, 1f)] public float parentChildCrossfade = 0.5f;
        public float twistAngleOffset;
    }
}
