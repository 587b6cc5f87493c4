// Stand-in for Unity's Texture, RenderTexture, TextureDimension and Graphics.Blit. No pixels exist:
// a RenderTexture holds its size, dimension and created state, and Graphics.Blit records on the
// destination what was copied into it (source, scale, offset) for the player and tests to read.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;
        [SerializeField] TextureDimension m_Dimension = TextureDimension.Tex2D;

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public virtual TextureDimension dimension
        {
            get { return m_Dimension; }
            set { m_Dimension = value; }
        }
    }

    public class RenderTexture : Texture
    {
        [SerializeField] int m_Depth;
        bool created;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            m_Depth = depth;
        }

        public int depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        // Not Unity API: what the last Graphics.Blit into this texture copied.
        public Texture blitSource { get; internal set; }
        public Vector2 blitScale { get; internal set; }
        public Vector2 blitOffset { get; internal set; }
        public int blitCount { get; internal set; }

        public bool Create()
        {
            created = true;
            return true;
        }

        public bool IsCreated()
        {
            return created;
        }

        public void Release()
        {
            created = false;
        }

        // Records the conversion as a copy of this cubemap into the equirect texture.
        public void ConvertToEquirect(RenderTexture equirect, Camera.MonoOrStereoscopicEye eye = Camera.MonoOrStereoscopicEye.Mono)
        {
            if (dimension != TextureDimension.Cube)
            {
                Debug.LogError("RenderTexture.ConvertToEquirect: the source must be a cubemap");
                return;
            }
            if (equirect == null) return;
            Graphics.Blit(this, equirect);
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Blit(source, dest, Vector2.one, Vector2.zero);
        }

        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset)
        {
            if (dest == null) return;
            dest.Create();
            dest.blitSource = source;
            dest.blitScale = scale;
            dest.blitOffset = offset;
            dest.blitCount++;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum TextureDimension
    {
        Unknown = -1,
        None = 0,
        Any = 1,
        Tex2D = 2,
        Tex3D = 3,
        Cube = 4,
        Tex2DArray = 5,
        CubeArray = 6
    }
}
