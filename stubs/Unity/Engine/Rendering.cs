// Stand-in for UnityEngine's renderers, Material, Shader, textures, Light and FlareLayer (Unity engine, not available here).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Shader : Object
    {
        // No shader assets: a shader is its name.
        public static Shader Find(string name)
        {
            // Unity returns null when it has no shader of that name; here any name gives a new
            // Shader, and each call gives a different object.
            Shader s = new Shader();
            s.name = name;
            return s;
        }

        // Nothing is drawn, so global shader values have no reader.
        public static void SetGlobalColor(string name, Color value)
        {
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;

        public Color color { get; set; } = Color.white;
    }

    public class FlareLayer : Behaviour
    {
    }

    public class Texture : Object
    {
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class RenderTexture : Texture
    {
        private readonly int m_Width;
        private readonly int m_Height;

        /// <summary>
        /// Unity gives the texture a depth buffer of depth bits; here depth is ignored.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        // No GPU holds the texture here, so there is nothing to free.
        public void Release()
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }
    }

    // Nothing is rendered, so every pixel stays black.
    public class Texture2D : Texture
    {
        private readonly int m_Width;
        private readonly int m_Height;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// Unity copies this area from the active render target into the texture; here nothing is
        /// copied.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Unity uploads the texture's changed pixels to the GPU here; this stub does nothing.
        /// </summary>
        public void Apply()
        {
        }

        // An RGB PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + m_Width * 3];
                for (int y = 0; y < m_Height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            WriteInt(ihdr, 0, m_Width);
            WriteInt(ihdr, 4, m_Height);
            ihdr[8] = 8;
            ihdr[9] = 2;
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++)
            {
                crc = Crc(crc, head[i]);
            }
            foreach (byte b in data)
            {
                crc = Crc(crc, b);
            }
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)(crc ^ 0xFFFFFFFF));
            s.Write(tail, 0, 4);
        }

        private static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }
}
