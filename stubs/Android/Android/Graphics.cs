// Stand-in for Mono.Android's Android.Graphics bitmaps and Java.Nio.ByteBuffer. Pixels are
// Android's packed ARGB ints; decoding and PNG encoding are handed on to SkiaSharp.
using System;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace Android.Graphics
{
	public class Bitmap
	{
		public enum Config
		{
			Argb8888
		}

		public enum CompressFormat
		{
			Png
		}

		readonly int[] pixels;

		Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
			pixels = new int[width * height];
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(width, height);
		}

		internal static Bitmap FromSkia(SKBitmap source)
		{
			var bitmap = new Bitmap(source.Width, source.Height);
			Marshal.Copy(source.GetPixels(), bitmap.pixels, 0, bitmap.pixels.Length);
			return bitmap;
		}

		/// <summary>
		/// Android throws when x + width is more than Width; this stub has no such check, so a
		/// too-wide rectangle carries on into the start of the next row.
		/// </summary>
		public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			for (int row = 0; row < height; row++)
			{
				Array.Copy(this.pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
			}
		}

		public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			for (int row = 0; row < height; row++)
			{
				Array.Copy(pixels, offset + row * stride, this.pixels, (y + row) * Width + x, width);
			}
		}

		public void CopyPixelsFromBuffer(Java.Nio.ByteBuffer src)
		{
			Marshal.Copy(src.GetDirectBufferAddress(), pixels, 0, pixels.Length);
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			// Bgra8888 in memory is the same as an ARGB int on a little-endian machine.
			using (var image = new SKBitmap(new SKImageInfo(Width, Height, SKColorType.Bgra8888, SKAlphaType.Unpremul)))
			{
				Marshal.Copy(pixels, 0, image.GetPixels(), pixels.Length);
				using (var data = image.Encode(SKEncodedImageFormat.Png, quality))
				{
					data.SaveTo(stream);
				}
			}
			// Gives true whenever nothing throws, while Android's Compress can return false.
			return true;
		}
	}

	public static class BitmapFactory
	{
		/// <summary>
		/// Returns null when the bytes are not an image, as Android does.
		/// </summary>
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			using (var codec = SKCodec.Create(new MemoryStream(data, offset, length)))
			{
				if (codec == null)
				{
					return null;
				}
				var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
				using (var image = SKBitmap.Decode(codec, info))
				{
					return image == null ? null : Bitmap.FromSkia(image);
				}
			}
		}
	}
}

namespace Java.Nio
{
	public class ByteBuffer : IDisposable
	{
		IntPtr address;

		ByteBuffer(int capacity)
		{
			address = Marshal.AllocHGlobal(capacity);
		}

		public static ByteBuffer AllocateDirect(int capacity)
		{
			return new ByteBuffer(capacity);
		}

		public IntPtr GetDirectBufferAddress()
		{
			return address;
		}

		public void Dispose()
		{
			Marshal.FreeHGlobal(address);
			address = IntPtr.Zero;
		}
	}
}
