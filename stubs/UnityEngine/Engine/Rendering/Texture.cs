// Stand-in for Unity's Texture, RenderTexture and Graphics: no pixels; Blit records what it copied on the destination.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public int width => m_Width;

        public int height => m_Height;

        [field: SerializeField] public TextureDimension dimension { get; set; } = TextureDimension.Tex2D;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            // The depth argument is dropped; Unity keeps it as the depth buffer's bit count.
            m_Width = width;
            m_Height = height;
        }

        // Not Unity API: the last Graphics.Blit into this texture.
        public Texture blitSource { get; internal set; }
        public Vector2 blitScale { get; internal set; }
        public Vector2 blitOffset { get; internal set; }
        public int blitCount { get; internal set; }

        public void Release() { }

        public void ConvertToEquirect(RenderTexture equirect, Camera.MonoOrStereoscopicEye eye)
        {
            if (dimension != TextureDimension.Cube) Debug.LogError("RenderTexture.ConvertToEquirect: the source must be a cubemap");
            else if (equirect != null) Graphics.Blit(this, equirect);
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, Vector2.one, Vector2.zero);

        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset)
        {
            // A null destination records nothing; in Unity a null destination draws to the screen.
            if (dest == null) return;
            dest.blitSource = source;
            dest.blitScale = scale;
            dest.blitOffset = offset;
            dest.blitCount++;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum TextureDimension { Tex2D = 2, Cube = 4 }
}
