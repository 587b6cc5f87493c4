// Stand-in for Unity's Light and RenderSettings: plain holders of lighting values; nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        [SerializeField] LightType m_Type = LightType.Directional;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] LightShadows m_Shadows = LightShadows.None;

        public LightType type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }

        public LightShadows shadows
        {
            get { return m_Shadows; }
            set { m_Shadows = value; }
        }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
    }
}
