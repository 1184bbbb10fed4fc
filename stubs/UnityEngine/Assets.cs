// Stands in for Unity's assets (Texture, Texture2D, Material, Shader, Font, AudioClip): plain holders; no image is decoded, nothing sounds.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	// Holds its pixels (clear until set); nothing decodes image files: a texture read from a file keeps the
	// file's bytes, and EncodeToPNG gives them back until a pixel is changed.
	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		internal byte[] m_Encoded;

		public Texture2D() : this(8, 8)
		{
		}

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
			{
				return;
			}
			m_Pixels[y * m_Width + x] = color;
			m_Encoded = null;
		}

		// The block's pixels row by row from the bottom, as Unity's.
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
				}
			}
			return result;
		}

		public void Apply()
		{
		}

		// An RGBA PNG of the pixels (or the file's own bytes while unchanged).
		public byte[] EncodeToPNG()
		{
			if (m_Encoded != null)
			{
				return m_Encoded;
			}
			using (System.IO.MemoryStream png = new System.IO.MemoryStream())
			{
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				byte[] header = new byte[13];
				WriteInt(header, 0, m_Width);
				WriteInt(header, 4, m_Height);
				header[8] = 8;
				header[9] = 6;
				WriteChunk(png, "IHDR", header);
				using (System.IO.MemoryStream raw = new System.IO.MemoryStream())
				{
					using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
					{
						for (int y = m_Height - 1; y >= 0; y--)
						{
							z.WriteByte(0);
							for (int x = 0; x < m_Width; x++)
							{
								Color32 c = m_Pixels[y * m_Width + x];
								z.WriteByte(c.r);
								z.WriteByte(c.g);
								z.WriteByte(c.b);
								z.WriteByte(c.a);
							}
						}
					}
					WriteChunk(png, "IDAT", raw.ToArray());
				}
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		static void WriteInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			return crc ^ 0xFFFFFFFF;
		}

		static void WriteChunk(System.IO.Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteInt(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			System.Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			byte[] crc = new byte[4];
			WriteInt(crc, 0, (int)Crc32(body));
			s.Write(crc, 0, 4);
		}
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
	}
}
