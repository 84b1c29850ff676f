// Stand-in for the Unity engine's Texture and Texture2D: an RGBA pixel buffer (row 0 at the bottom, as
// the engine's); ReadPixels copies the blank (black) screen, EncodeToJPG gives a real JPEG via SkiaSharp.
using System;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		private readonly byte[] rgba;

		/// <summary>An RGB24 texture (the one format here): its pixels are opaque.</summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			rgba = new byte[width * height * 4];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
				return;
			int i = (y * width + x) * 4;
			rgba[i] = ToByte(color.r);
			rgba[i + 1] = ToByte(color.g);
			rgba[i + 2] = ToByte(color.b);
			rgba[i + 3] = 255;
		}

		/// <summary>Copies the screen rectangle to (destX, destY); nothing is drawn here, so the screen is black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width, h = (int)source.height;
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					SetPixel(destX + x, destY + y, Color.black);
		}

		/// <summary>Would upload the pixels to the graphics card; the pixels are already where readers look.</summary>
		public void Apply() { }

		public byte[] EncodeToJPG(int quality = 75)
		{
			// Image rows run top-down, texture rows bottom-up.
			int row = width * 4;
			byte[] flipped = new byte[rgba.Length];
			for (int y = 0; y < height; y++)
				Buffer.BlockCopy(rgba, (height - 1 - y) * row, flipped, y * row, row);
			using (SKBitmap bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Opaque)))
			{
				Marshal.Copy(flipped, 0, bitmap.GetPixels(), flipped.Length);
				using (SKImage image = SKImage.FromBitmap(bitmap))
				using (SKData data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
					return data.ToArray();
			}
		}

		private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
	}
}
