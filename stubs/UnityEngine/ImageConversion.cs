// Stand-in for Unity's ImageConversion: Texture2D.EncodeToPNG writes a real PNG (8-bit RGBA, top
// row first) and Texture2D.LoadImage reads an 8-bit RGB or RGBA PNG back into the texture's pixels.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public static class ImageConversion
	{
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = tex.height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < tex.width; x++) { Color32 c = tex.GetPixel(x, y); z.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
				}
			MemoryStream png = new MemoryStream();
			png.Write(Signature, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, tex.width); BigEndian(header, 4, tex.height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Replaces the texture's size and pixels with the image's; false (texture unchanged) when it is not an 8-bit RGB/RGBA PNG.</summary>
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			// Unity's LoadImage also reads JPG data, but this stub returns false for anything that
			// does not start with the PNG signature.
			if (data == null || data.Length < 8 || !new ReadOnlySpan<byte>(data, 0, 8).SequenceEqual(Signature)) return false;
			int width = 0, height = 0, channels = 0;
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= data.Length;)
			{
				int length = (data[p] << 24) | (data[p + 1] << 16) | (data[p + 2] << 8) | data[p + 3];
				string type = Encoding.ASCII.GetString(data, p + 4, 4);
				if (type == "IHDR")
				{
					width = (data[p + 8] << 24) | (data[p + 9] << 16) | (data[p + 10] << 8) | data[p + 11];
					height = (data[p + 12] << 24) | (data[p + 13] << 16) | (data[p + 14] << 8) | data[p + 15];
					// Only 8-bit PNGs of colour type 2 or 6 (RGB or RGBA) with interlace byte 0
					// are decoded. Grayscale and palette PNGs, which Unity loads, leave channels
					// at 0 and make this stub return false.
					if (data[p + 16] != 8 || data[p + 20] != 0) return false;
					channels = data[p + 17] == 6 ? 4 : data[p + 17] == 2 ? 3 : 0;
				}
				else if (type == "IDAT") idat.Write(data, p + 8, length);
				p += 12 + length;
			}
			if (channels == 0 || width <= 0 || height <= 0) return false;
			MemoryStream pixels = new MemoryStream();
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(pixels);
			byte[] f = pixels.ToArray();
			int stride = width * channels;
			if (f.Length < height * (stride + 1)) return false;
			byte[] prev = new byte[stride], row = new byte[stride];
			tex.Resize(width, height);
			for (int r = 0; r < height; r++)
			{
				int filter = f[r * (stride + 1)];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? row[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
					int predictor = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
					row[i] = (byte)(f[r * (stride + 1) + 1 + i] + predictor);
				}
				for (int x = 0; x < width; x++)
					tex.SetPixel(x, height - 1 - r, new Color32(row[x * channels], row[x * channels + 1], row[x * channels + 2], channels == 4 ? row[x * channels + 3] : (byte)255));
				byte[] t = prev; prev = row; row = t;
			}
			return true;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}

		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, body.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + body.Length; i++)
			{
				crc ^= i < 8 ? head[i] : body[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
			}
			byte[] end = new byte[4];
			BigEndian(end, 0, (int)~crc);
			s.Write(end, 0, 4);
		}
	}
}
