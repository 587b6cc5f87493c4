// Stand-in for Unity's Gizmos, GUIStyle and FontStyle. Gizmos only draw in the editor, so here they
// keep the color and draw nothing; GUIStyle is a plain serialized holder.
using System;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    [Serializable]
    public class GUIStyle
    {
        [SerializeField] string m_Name = "";

        public string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }
}
