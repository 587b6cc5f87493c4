// Stand-in for Unity's SkinnedMeshRenderer: its mesh, bones and per-renderer blend shape weights
// (one per blend shape of sharedMesh, 0 until set). No skinning is computed.
using System;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];
        [SerializeField] Transform m_RootBone;
        [SerializeField] bool m_UpdateWhenOffscreen;
        [SerializeField] float[] m_BlendShapeWeights = new float[0];

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        public Transform rootBone
        {
            get { return m_RootBone; }
            set { m_RootBone = value; }
        }

        public bool updateWhenOffscreen
        {
            get { return m_UpdateWhenOffscreen; }
            set { m_UpdateWhenOffscreen = value; }
        }

        public float GetBlendShapeWeight(int index)
        {
            return CheckIndex(index) ? Weights()[index] : 0f;
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            if (CheckIndex(index)) Weights()[index] = value;
        }

        bool CheckIndex(int index)
        {
            int count = m_Mesh == null ? 0 : m_Mesh.blendShapeCount;
            if (index >= 0 && index < count) return true;
            Debug.LogError("SkinnedMeshRenderer: blend shape index " + index + " is out of bounds (count " + count + ") on '" + name + "'");
            return false;
        }

        float[] Weights()
        {
            int count = m_Mesh.blendShapeCount;
            if (m_BlendShapeWeights == null || m_BlendShapeWeights.Length != count)
            {
                var resized = new float[count];
                if (m_BlendShapeWeights != null) Array.Copy(m_BlendShapeWeights, resized, Math.Min(count, m_BlendShapeWeights.Length));
                m_BlendShapeWeights = resized;
            }
            return m_BlendShapeWeights;
        }
    }
}
