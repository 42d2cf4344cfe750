// Stand-in for Unity's ImageConversion (Texture2D.EncodeToPNG / LoadImage): real PNG files of the
// texture's pixels (8-bit RGBA written; 8-bit RGB or RGBA read).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = tex.height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < tex.width; x++) { Color32 c = tex.GetPixel(x, y); raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, tex.width); BigEndian(header, 4, tex.height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Resizes the texture to the image and fills it; false when the data is no PNG it can read.</summary>
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			if (data == null || data.Length < 8 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			int width = 0, height = 0, bpp = 0;
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= data.Length;)
			{
				int len = (data[p] << 24) | (data[p + 1] << 16) | (data[p + 2] << 8) | data[p + 3];
				string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				if (type == "IHDR")
				{
					width = (data[p + 8] << 24) | (data[p + 9] << 16) | (data[p + 10] << 8) | data[p + 11];
					height = (data[p + 12] << 24) | (data[p + 13] << 16) | (data[p + 14] << 8) | data[p + 15];
					if (data[p + 16] != 8 || (data[p + 17] != 6 && data[p + 17] != 2) || data[p + 20] != 0) return false;
					bpp = data[p + 17] == 6 ? 4 : 3;
				}
				else if (type == "IDAT") idat.Write(data, p + 8, len);
				p += 12 + len;
			}
			if (bpp == 0) return false;
			MemoryStream raw = new MemoryStream();
			idat.Position = 0;
			using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
			byte[] r = raw.ToArray();
			int stride = width * bpp;
			byte[] prev = new byte[stride], line = new byte[stride];
			tex.Resize(width, height);
			for (int y = 0; y < height; y++)
			{
				int filter = r[y * (stride + 1)];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= bpp ? line[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
					int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
					int pred = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
					line[i] = (byte)(r[y * (stride + 1) + 1 + i] + pred);
				}
				for (int x = 0; x < width; x++) tex.SetPixel(x, height - 1 - y, new Color32(line[x * bpp], line[x * bpp + 1], line[x * bpp + 2], bpp == 4 ? line[x * bpp + 3] : (byte)255));
				byte[] t = prev; prev = line; line = t;
			}
			return true;
		}

		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, body.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8); s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + body.Length; i++)
			{
				crc ^= i < 8 ? head[i] : body[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}
}
