// Stand-in for Unity's Renderer, MeshRenderer, LineRenderer, SkinnedMeshRenderer and Mesh (blend shapes only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        Material[] ownInstances;

        [field: SerializeField] public bool enabled { get; set; } = true;

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instanced(0) : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material sharedMaterial => m_Materials.Length > 0 ? m_Materials[0] : null;

        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instanced(i);
                return result;
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        Material Instanced(int i)
        {
            Material m = m_Materials[i];
            if (m == null) return null;
            if (ownInstances?.Length != m_Materials.Length) Array.Resize(ref ownInstances, m_Materials.Length);
            if (!ReferenceEquals(ownInstances[i], m))
            {
                m = new Material(m);
                m.name += " (Instance)";
                m_Materials[i] = m;
                ownInstances[i] = m;
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// The count stays two: there is no positionCount or SetPositions to change it, unlike
        /// Unity's LineRenderer.
        /// </summary>
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        [field: SerializeField] public float startWidth { get; set; } = 1f;
        [field: SerializeField] public float endWidth { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index " + index + " out of bounds (positionCount " + m_Positions.Length + ")");
                return;
            }
            m_Positions[index] = position;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] float[] m_BlendShapeWeights = new float[0];

        [field: SerializeField] public Mesh sharedMesh { get; set; }
        [field: SerializeField] public bool updateWhenOffscreen { get; set; }

        public float GetBlendShapeWeight(int index) => CheckIndex(index) ? Weights()[index] : 0f;

        public void SetBlendShapeWeight(int index, float value)
        {
            if (CheckIndex(index)) Weights()[index] = value;
        }

        bool CheckIndex(int index)
        {
            int count = sharedMesh == null ? 0 : sharedMesh.blendShapeCount;
            if (index >= 0 && index < count) return true;
            Debug.LogError("SkinnedMeshRenderer: blend shape index " + index + " is out of bounds (count " + count + ") on '" + name + "'");
            return false;
        }

        float[] Weights()
        {
            int count = sharedMesh.blendShapeCount;
            if (m_BlendShapeWeights?.Length != count) Array.Resize(ref m_BlendShapeWeights, count);
            return m_BlendShapeWeights;
        }
    }

    public class Mesh : Object
    {
        readonly List<string> shapeNames = new List<string>();
        readonly List<float> lastFrameWeights = new List<float>();

        public int blendShapeCount => shapeNames.Count;

        public string GetBlendShapeName(int shapeIndex)
        {
            if (shapeIndex < 0 || shapeIndex >= shapeNames.Count)
                throw new ArgumentOutOfRangeException(nameof(shapeIndex), "Blend shape index out of range");
            return shapeNames[shapeIndex];
        }

        public int GetBlendShapeIndex(string blendShapeName) => shapeNames.IndexOf(blendShapeName);

        // A new shape or another frame of one; deltas are ignored.
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            // Delta arrays are neither checked nor kept; Unity requires each given delta array to
            // match the mesh's vertex count.
            if (shapeName == null) throw new ArgumentNullException(nameof(shapeName));
            int index = shapeNames.IndexOf(shapeName);
            if (index < 0)
            {
                shapeNames.Add(shapeName);
                lastFrameWeights.Add(frameWeight);
                return;
            }
            if (frameWeight <= lastFrameWeights[index])
                throw new ArgumentException("Blend shape frame weights must increase: '" + shapeName + "'");
            lastFrameWeights[index] = frameWeight;
        }
    }
}
