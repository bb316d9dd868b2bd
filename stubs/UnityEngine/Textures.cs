// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D keeping PNG bytes, TextureFormat, Sprite, Font, TextAsset.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		byte[] png;      // the image as loaded; dropped when pixels are set in code
		Color[] pixels;  // bottom row first, as Unity gives them

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The format and mipChain arguments are ignored here, whereas Unity uses them to choose
		/// pixel storage and mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public bool LoadImage(byte[] data)
		{
			// Only the PNG signature is accepted, and anything else returns false, whereas Unity
			// also reads JPG; pixels are decoded on first use, not at load.
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = Png.ReadInt(data, 16);
			height = Png.ReadInt(data, 20);
			png = data;
			pixels = null;
			return true;
		}

		Color[] Pixels { get { return pixels ?? (pixels = (png != null ? Png.Decode(png, width, height) : null) ?? new Color[width * height]); } }

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			Color[] p = Pixels;
			for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, p, (y + j) * width + x, blockWidth);
			png = null;
		}

		/// <summary>
		/// This is empty because SetPixels already changes what GetPixels returns; Unity needs
		/// Apply to upload the pixels.
		/// </summary>
		public void Apply() { }

		/// <summary>
		/// Until SetPixels runs, this returns the same array given to LoadImage, whereas Unity
		/// encodes the current pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return png ?? Png.Encode(Pixels, width, height); }
	}

	// 8-bit PNG reading and RGBA writing, enough for the textures the game loads and saves.
	static class Png
	{
		internal static int ReadInt(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }

		internal static Color[] Decode(byte[] d, int w, int h)
		{
			try
			{
				int pos = 8, depth = 0, type = 0, interlace = 0;
				byte[] plte = null, trns = null;
				var idat = new MemoryStream();
				while (pos + 8 <= d.Length)
				{
					int len = ReadInt(d, pos), s = pos + 8;
					string t = Encoding.ASCII.GetString(d, pos + 4, 4);
					if (t == "IHDR") { depth = d[s + 8]; type = d[s + 9]; interlace = d[s + 12]; }
					else if (t == "PLTE") plte = d.AsSpan(s, len).ToArray();
					else if (t == "tRNS") trns = d.AsSpan(s, len).ToArray();
					else if (t == "IDAT") idat.Write(d, s, len);
					else if (t == "IEND") break;
					pos = s + len + 4;
				}
				int ch = type == 0 || type == 3 ? 1 : type == 4 ? 2 : type == 2 ? 3 : type == 6 ? 4 : 0;
				// Non-8-bit or interlaced PNGs give null here, so Pixels falls back to transparent
				// black, unlike Unity, which decodes them.
				if (depth != 8 || ch == 0 || interlace != 0) return null;
				idat.Position = 0;
				var raw = new MemoryStream();
				using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
				byte[] data = raw.ToArray();
				int stride = w * ch;
				byte[] prev = new byte[stride], cur = new byte[stride];
				var px = new Color[w * h];
				for (int r = 0; r < h; r++)
				{
					int f = data[r * (stride + 1)];
					Array.Copy(data, r * (stride + 1) + 1, cur, 0, stride);
					for (int i = 0; i < stride; i++)
					{
						int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
						int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
						int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
						cur[i] = (byte)(cur[i] + add);
					}
					for (int x = 0; x < w; x++)
					{
						int i = x * ch;
						float R, G, B, A = 255f;
						if (type == 3) { int k = cur[i]; R = plte[3 * k]; G = plte[3 * k + 1]; B = plte[3 * k + 2]; if (trns != null && k < trns.Length) A = trns[k]; }
						else if (ch <= 2) { R = G = B = cur[i]; if (ch == 2) A = cur[i + 1]; }
						else { R = cur[i]; G = cur[i + 1]; B = cur[i + 2]; if (ch == 4) A = cur[i + 3]; }
						px[(h - 1 - r) * w + x] = new Color(R / 255f, G / 255f, B / 255f, A / 255f);
					}
					(prev, cur) = (cur, prev);
				}
				return px;
			}
			catch (Exception) { return null; }
		}

		internal static byte[] Encode(Color[] px, int w, int h)
		{
			var raw = new byte[h * (w * 4 + 1)];
			int o = 0;
			for (int r = 0; r < h; r++)
			{
				raw[o++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color c = px[(h - 1 - r) * w + x];
					raw[o++] = Byte(c.r); raw[o++] = Byte(c.g); raw[o++] = Byte(c.b); raw[o++] = Byte(c.a);
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
			var output = new MemoryStream();
			output.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			var header = new byte[13];
			WriteInt(header, 0, w);
			WriteInt(header, 4, h);
			header[8] = 8; header[9] = 6;
			Chunk(output, "IHDR", header);
			Chunk(output, "IDAT", packed.ToArray());
			Chunk(output, "IEND", new byte[0]);
			return output.ToArray();
		}

		static byte Byte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }
		static void WriteInt(byte[] d, int at, int v) { d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v; }

		static void Chunk(Stream output, string type, byte[] data)
		{
			var body = new byte[data.Length + 4];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			var n = new byte[4];
			WriteInt(n, 0, data.Length);
			output.Write(n);
			output.Write(body);
			WriteInt(n, 0, (int)~crc);
			output.Write(n);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		internal Sprite(string name, Texture2D texture) { this.name = name; this.texture = texture; }

		// A sprite from PNG bytes, or a blank placeholder when there are none.
		internal static Sprite From(string name, byte[] png)
		{
			var tex = new Texture2D(2, 2) { name = name };
			if (png != null) tex.LoadImage(png);
			return new Sprite(name, tex);
		}
	}

	public class Font : Object { }

	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get { using (var r = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) return r.ReadToEnd(); } }
		internal TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
	}
}
