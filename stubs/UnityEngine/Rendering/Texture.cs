// Stand-ins for UnityEngine.Texture, Texture2D and TextureFormat: a size only, no pixels (no script reads any back).
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	/// <summary>
	/// Texture2D keeps only its size: ReadPixels and Apply do nothing, unlike Unity, where
	/// ReadPixels copies screen pixels; EncodeToPNG writes zlib-packed rows of 1 + 3·width zero
	/// bytes, each chunk closed by its CRC.
	/// </summary>
	public enum TextureFormat { RGB24, DXT1, PVRTC_RGB4 }

	public class Texture : Object {
		public int width = 1, height = 1;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }

		// A black image of the texture's size, as a real PNG file.
		public byte[] EncodeToPNG() {
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			put(header, 0, (uint)width); put(header, 4, (uint)height);
			header[8] = 8; header[9] = 2;
			chunk(png, "IHDR", header);
			MemoryStream data = new MemoryStream();
			using(ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true))
				z.Write(new byte[(1 + width * 3) * height], 0, (1 + width * 3) * height);
			chunk(png, "IDAT", data.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void put(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void chunk(Stream s, string type, byte[] data) {
			byte[] b = new byte[12 + data.Length];
			put(b, 0, (uint)data.Length);
			for(int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for(int i = 4; i < 8 + data.Length; i++) {
				crc ^= b[i];
				for(int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			put(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}
	}
}
