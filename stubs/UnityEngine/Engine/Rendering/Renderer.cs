// Stand-in for Unity's Renderer and MeshRenderer: enabled flag and material slots. Reading material(s)
// gives this renderer its own copies of the shared materials, made once, as Unity does.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        Material[] ownInstances;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetSlot0(value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instanced(0) : null; }
            set { SetSlot0(value); }
        }

        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instanced(i);
                return result;
            }
            set { sharedMaterials = value; }
        }

        void SetSlot0(Material value)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = value;
        }

        Material Instanced(int i)
        {
            Material m = m_Materials[i];
            if (m == null) return null;
            if (ownInstances == null || ownInstances.Length != m_Materials.Length)
            {
                var grown = new Material[m_Materials.Length];
                if (ownInstances != null) Array.Copy(ownInstances, grown, Math.Min(grown.Length, ownInstances.Length));
                ownInstances = grown;
            }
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

    public class MeshRenderer : Renderer
    {
    }
}
