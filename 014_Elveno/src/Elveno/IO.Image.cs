/*
 * Converts between image files and matrices. planes decodes a file pixel by pixel into three
 * 0..255 planes, fromRgb derives HSV or HLS planes from them, and side lays the chosen planes next
 * to each other as column blocks of one matrix. Writing runs the other way in image: it splits the
 * matrix into one or three column blocks, turns HSV or HLS back to RGB with toRgb, clamps each
 * channel with byte255, and saves in a format picked from the extension. Colormaps are
 * three-column numeric text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	/// <summary>
	/// Images as matrices of 0..255, one row per pixel row (System.Drawing reads and writes the
	/// files). A colour image is three such blocks side by side: red, green, blue; or hue,
	/// saturation, value; or hue, lightness, saturation (the hue scaled from 0..360 degrees to 0..255).
	/// </summary>
	public partial struct IO
	{
		/// <summary>The planes of an image: 0 red, 1 green, 2 blue, in 0..255.</summary>
		private static double[][,] planes(string cwd, object file_)
		{
			string file = Module1.argString(file_, 1, "must be string");
			string p = Module1.path(cwd, file);
			if (!File.Exists(p))
			{
				// A missing file is reported at argument 1 before any decoding is tried.
				AppException.Raise("could not find file " + p, 1u);
			}
			Bitmap b;
			try
			{
				// The Bitmap constructor throws ArgumentException for data it cannot decode, and
				// that is reported as not an image.
				b = new Bitmap(p);
			}
			catch (ArgumentException)
			{
				AppException.Raise("not an image file", 1u);
				return null;
			}
			using (b)
			{
				// Planes are indexed [y, x], height first, so plane row y is pixel row y. Only R,
				// G and B are copied, so any alpha in the file is dropped.
				double[][,] rgb = { new double[b.Height, b.Width], new double[b.Height, b.Width], new double[b.Height, b.Width] };
				for (int y = 0; y < b.Height; y++)
				{
					for (int x = 0; x < b.Width; x++)
					{
						Color c = b.GetPixel(x, y);
						rgb[0][y, x] = c.R;
						rgb[1][y, x] = c.G;
						rgb[2][y, x] = c.B;
					}
				}
				return rgb;
			}
		}

		/// <summary>The planes chosen by which, side by side.</summary>
		private static MatVal side(double[][,] p, params int[] which)
		{
			// All planes share plane 0's size, and plane which[k] fills columns k*w to k*w+w-1.
			// For example, with w = 4 and which = (0, 1, 2) the result has 12 columns, and blue at
			// x = 1 lands in column 9.
			int h = p[0].GetLength(0), w = p[0].GetLength(1);
			MatVal m = new MatVal(h, w * which.Length);
			for (int k = 0; k < which.Length; k++)
				for (int y = 0; y < h; y++)
					for (int x = 0; x < w; x++)
						m.set_real(y, k * w + x, p[which[k]][y, x]);
			return m;
		}

		/// <summary>RGB planes to HSV (hls false) or HLS planes, in 0..255.</summary>
		private static double[][,] fromRgb(double[][,] p, bool hls)
		{
			int h = p[0].GetLength(0), w = p[0].GetLength(1);
			double[][,] r = { new double[h, w], new double[h, w], new double[h, w] };
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					// Channels are scaled to 0..1 so that max is the HSV value and (max+min)/2 is
					// the HLS lightness.
					double R = p[0][y, x] / 255, G = p[1][y, x] / 255, B = p[2][y, x] / 255;
					double max = Math.Max(R, Math.Max(G, B)), min = Math.Min(R, Math.Min(G, B)), d = max - min, hue = 0;
					if (d > 0)
					{
						// The hue sector is picked by the largest channel. For example, R=1,
						// G=0.5, B=0 gives d=1 and a hue of 0.5, which is 30 degrees; this is
						// stored as round(30/360*255) = 21.
						hue = max == R ? (G - B) / d : max == G ? 2 + (B - R) / d : 4 + (R - G) / d;
						// Adding 360 before % wraps negative hues, so -0.5 gives -30 and then 330
						// degrees. Gray pixels (d = 0) keep hue 0.
						hue = (hue * 60 + 360) % 360;
					}
					double l = (max + min) / 2;
					// When d > 0, min < max, so l lies strictly between 0 and 1 and the HLS
					// denominator cannot be zero. For the pixel above, HLS gives l=0.5, s=1 and
					// HSV gives s=1, v=1, each stored as 255.
					double s = hls ? (d == 0 ? 0 : d / (1 - Math.Abs(2 * l - 1))) : (max == 0 ? 0 : d / max);
					r[0][y, x] = Math.Round(hue / 360 * 255);
					r[1][y, x] = Math.Round((hls ? l : s) * 255);
					r[2][y, x] = Math.Round((hls ? s : max) * 255);
				}
			}
			return r;
		}

		/// <summary>HSV or HLS (0..255 each) to RGB.</summary>
		private static void toRgb(double h, double a, double b, bool hls, out double R, out double G, out double B)
		{
			// The inverse of fromRgb: h is rescaled from 0..255 back to degrees. v is used only
			// for HSV and l only for HLS; each is 0 in the other mode.
			double hue = h / 255 * 360, s = hls ? b / 255 : a / 255, v = hls ? 0 : b / 255, l = hls ? a / 255 : 0;
			double c = hls ? (1 - Math.Abs(2 * l - 1)) * s : v * s;
			// c is the chroma, x the middle component, and m the offset added to all three
			// channels.
			double x = c * (1 - Math.Abs(hue / 60 % 2 - 1)), m = hls ? l - c / 2 : v - c;
			// h = 255 gives 360 degrees, which is sector 6; % 6 folds it back to sector 0. For
			// example, h=21 with a=b=255 in HSV gives c=1, x≈0.494, m=0, so R=255, G near 126 and
			// B=0.
			int sector = (int)(hue / 60) % 6;
			double[] rgb = sector == 0 ? new[] { c, x, 0 } : sector == 1 ? new[] { x, c, 0 } : sector == 2 ? new[] { 0, c, x }
				: sector == 3 ? new[] { 0, x, c } : sector == 4 ? new[] { x, 0, c } : new[] { c, 0, x };
			// The results may be fractional or slightly out of range; image clamps them with
			// byte255.
			R = (rgb[0] + m) * 255;
			G = (rgb[1] + m) * 255;
			B = (rgb[2] + m) * 255;
		}

		public static object READ_IMAGE(string cwd, object file_)
		{
			double[][,] p = planes(cwd, file_);
			int h = p[0].GetLength(0), w = p[0].GetLength(1);
			MatVal m = new MatVal(h, w);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					m.set_real(y, x, Math.Round(0.299 * p[0][y, x] + 0.587 * p[1][y, x] + 0.114 * p[2][y, x]));
			return m;
		}

		public static object READRGB(string cwd, object file_) { return side(planes(cwd, file_), 0, 1, 2); }

		public static object READ_RED(string cwd, object file_) { return side(planes(cwd, file_), 0); }

		public static object READ_GREEN(string cwd, object file_) { return side(planes(cwd, file_), 1); }

		public static object READ_BLUE(string cwd, object file_) { return side(planes(cwd, file_), 2); }

		/// <summary>
		/// HSV planes come in the order hue, saturation, value; HLS planes come in the order hue,
		/// lightness, saturation.
		/// </summary>
		public static object READ_HSV(string cwd, object file_) { return side(fromRgb(planes(cwd, file_), false), 0, 1, 2); }

		public static object READ_HSV_HUE(string cwd, object file_) { return side(fromRgb(planes(cwd, file_), false), 0); }

		public static object READ_HSV_SAT(string cwd, object file_) { return side(fromRgb(planes(cwd, file_), false), 1); }

		public static object READ_HSV_VALUE(string cwd, object file_) { return side(fromRgb(planes(cwd, file_), false), 2); }

		public static object READ_HLS(string cwd, object file_) { return side(fromRgb(planes(cwd, file_), true), 0, 1, 2); }

		public static object READ_HLS_HUE(string cwd, object file_) { return side(fromRgb(planes(cwd, file_), true), 0); }

		public static object READ_HLS_LIGHT(string cwd, object file_) { return side(fromRgb(planes(cwd, file_), true), 1); }

		public static object READ_HLS_SAT(string cwd, object file_) { return side(fromRgb(planes(cwd, file_), true), 2); }

		/// <summary>Writes planes (kind 0 gray, 1 RGB, 2 HSV, 3 HLS) in the format the extension names.</summary>
		private static object image(string cwd, object file_, object M_, int kind)
		{
			string file = Module1.argString(file_, 1, "must be string");
			MatVal m = Module1.argMat(M_, 2, "must be matrix");
			if (!m.IsRealMatrix)
			{
				AppException.Raise("must be real matrix", 2u);
			}
			// A colour matrix must hold three equal blocks. For example, 5 columns gives w = 1,
			// but 5 % 3 ≠ 0, so it is rejected. A zero width or zero rows is rejected too.
			int w = kind == 0 ? m.Cols : m.Cols / 3;
			if (w == 0 || m.Rows == 0 || (kind > 0 && m.Cols % 3 != 0))
			{
				AppException.Raise(kind == 0 ? "must be matrix" : "must have three blocks of columns", 2u);
			}
			// The 24-bit format has no alpha, so every pixel written is opaque.
			using (Bitmap b = new Bitmap(w, m.Rows, PixelFormat.Format24bppRgb))
			{
				for (int y = 0; y < m.Rows; y++)
				{
					for (int x = 0; x < w; x++)
					{
						double R, G, B;
						if (kind == 0)
						{
							// A gray value goes to all three channels.
							R = G = B = m.get_real(y, x);
						}
						else if (kind == 1)
						{
							R = m.get_real(y, x);
							G = m.get_real(y, w + x);
							B = m.get_real(y, 2 * w + x);
						}
						else
						{
							// Kind 3 selects HLS and kind 2 selects HSV.
							toRgb(m.get_real(y, x), m.get_real(y, w + x), m.get_real(y, 2 * w + x), kind == 3, out R, out G, out B);
						}
						b.SetPixel(x, y, Color.FromArgb(byte255(R), byte255(G), byte255(B)));
					}
				}
				string ext = Path.GetExtension(file).ToLowerInvariant();
				// Any other extension is saved as BMP data, though the file name keeps its
				// extension.
				ImageFormat f = ext == ".png" ? ImageFormat.Png : ext == ".jpg" || ext == ".jpeg" ? ImageFormat.Jpeg : ext == ".gif" ? ImageFormat.Gif
					: ext == ".tif" || ext == ".tiff" ? ImageFormat.Tiff : ImageFormat.Bmp;
				b.Save(Module1.path(cwd, file), f);
			}
			// The input matrix is returned as the result.
			return m;
		}

		private static int byte255(double v)
		{
			// Values are rounded and then clamped: 300 gives 255, -4 gives 0, and NaN gives 0.
			// Math.Round rounds halves to even, so 12.5 gives 12.
			return double.IsNaN(v) ? 0 : (int)Math.Max(0, Math.Min(255, Math.Round(v)));
		}

		public static object WRITEBMP(string cwd, object file_, object M_) { return image(cwd, file_, M_, 0); }

		public static object WRITERGB(string cwd, object file_, object M_) { return image(cwd, file_, M_, 1); }

		public static object WRITE_HSV(string cwd, object file_, object M_) { return image(cwd, file_, M_, 2); }

		public static object WRITE_HLS(string cwd, object file_, object M_) { return image(cwd, file_, M_, 3); }

		/// <summary>A colormap: a text file of rows "red green blue" (0..255), read as a three-column matrix.</summary>
		public static object LoadColormap(object file_)
		{
			object m = read(null, file_, ' ', null, null, null, null);
			// Anything but exactly three real columns, such as a row of four numbers, is rejected
			// at argument 1.
			if (((MatVal)m).Cols != 3 || !((MatVal)m).IsRealMatrix)
			{
				AppException.Raise("a colormap has three columns of numbers", 1u);
			}
			return m;
		}

		public static object SaveColormap(object file_, object M_)
		{
			string file = Module1.argString(file_, 1, "must be string");
			MatVal m = Module1.argMat(M_, 2, "must be matrix");
			if (m.Cols != 3 || !m.IsRealMatrix)
			{
				AppException.Raise("must have three columns of numbers", 2u);
			}
			StringBuilder sb = new StringBuilder();
			for (int r = 0; r < m.Rows; r++)
			{
				// Each value passes through byte255 on the way out, so 1.7 is written as 2 and -1
				// as 0. Each row ends with CRLF.
				sb.Append(byte255(m.get_real(r, 0))).Append(' ').Append(byte255(m.get_real(r, 1))).Append(' ').Append(byte255(m.get_real(r, 2))).Append("\r\n");
			}
			// A null folder leaves the name as given, and append false replaces any existing file.
			Module1.save(null, file, sb.ToString(), false);
			return m;
		}
	}
}
