// Stand-in for Unity's Gizmos (keeps the color, draws nothing), GUIStyle and FontStyle.
using System;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [Serializable] public class GUIStyle { }

    public enum FontStyle { Normal = 0, Bold = 1 }
}
