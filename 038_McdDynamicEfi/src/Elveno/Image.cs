using System;
using System.IO;
using Mcd;
using Mpl.Run;

namespace Elveno
{
/// <summary>
/// The image functions 038 binds under ImageFns. An image is a real matrix of intensities, one row
/// per pixel row, 0..255 (as Elveno.IO reads and writes them); a colour image is three such blocks
/// side by side (red, green, blue; or hue, saturation, value; hue, lightness, saturation; Y, I, Q;
/// Y, Cb, Cr). Binary results are 255 (set) and 0; a binary input's pixel is set when it is above
/// the threshold argument t. Where a first int parameter is given it is ORIGIN, and the row and
/// column arguments count from it; elsewhere they count from 0. Neighbourhood filters repeat the
/// edge pixels beyond the border.
/// </summary>
public partial struct Image
{
   // ---- argument and result glue ----

   static MatVal Mat(object v, uint arg)
   {
      DimVal d = v as DimVal;
      if (d == null) AppException.Raise("must be matrix", arg);
      MatVal m = d.asMatrix(arg);
      if (m.Isize == 0) AppException.Raise("must be matrix", arg);
      if (!m.IsRealMatrix) AppException.Raise("must be real", arg);
      return m;
   }

   /// <summary>The elements of a real matrix argument as [row, column].</summary>
   static double[,] Img(object v, uint arg)
   {
      MatVal m = Mat(v, arg);
      double[,] a = new double[m.Rows, m.Cols];
      for (int c = 0; c < m.Cols; c++)
         for (int r = 0; r < m.Rows; r++) a[r, c] = m.get_real(r, c);
      return a;
   }

   static double Num(object v, uint arg)
   {
      DimVal d = v as DimVal;
      if (d == null) AppException.Raise("must be real", arg);
      return d.asReal(arg);
   }

   static int Int(object v, uint arg)
   {
      DimVal d = v as DimVal;
      if (d == null) AppException.Raise("must be an integer", arg);
      return d.asInt(arg);
   }

   static Function Fun(object v, uint arg)
   {
      Function f = v as Function;
      DimVal d = v as DimVal;
      if (d != null) f = d.asFunction(arg);
      if (f == null) AppException.Raise("must be a function", arg);
      return f;
   }

   static double Call(Function f, params double[] x)
   {
      object[] a = new object[x.Length];
      for (int i = 0; i < x.Length; i++) a[i] = new NumVal(x[i]);
      return Num(f.Invoke(a), uint.MaxValue);
   }

   static MatVal Out(double[,] a)
   {
      int rows = a.GetLength(0), cols = a.GetLength(1);
      double[] re = new double[rows * cols];
      for (int c = 0; c < cols; c++)
         for (int r = 0; r < rows; r++) re[c * rows + r] = a[r, c];
      return new MatVal(re, null, rows, cols);
   }

   static MatVal Vec(params double[] v)
   {
      return new MatVal((double[])v.Clone());
   }

   static int R(double[,] a) { return a.GetLength(0); }
   static int C(double[,] a) { return a.GetLength(1); }

   /// <summary>Element (r, c) with the coordinates clamped to the image.</summary>
   static double At(double[,] a, int r, int c)
   {
      r = r < 0 ? 0 : r >= R(a) ? R(a) - 1 : r;
      c = c < 0 ? 0 : c >= C(a) ? C(a) - 1 : c;
      return a[r, c];
   }

   static double[,] Map(double[,] a, Func<double, double> f)
   {
      double[,] o = new double[R(a), C(a)];
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < C(a); c++) o[r, c] = f(a[r, c]);
      return o;
   }

   static double[,] Zip(double[,] a, double[,] b, uint arg, Func<double, double, double> f)
   {
      if (R(a) != R(b) || C(a) != C(b)) AppException.Raise("array size mismatch", arg);
      double[,] o = new double[R(a), C(a)];
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < C(a); c++) o[r, c] = f(a[r, c], b[r, c]);
      return o;
   }

   static double Byte(double v)
   {
      return v < 0 ? 0 : v > 255 ? 255 : v;
   }

   /// <summary>The three blocks of a colour image.</summary>
   static double[][,] Planes(object v, uint arg)
   {
      double[,] a = Img(v, arg);
      if (C(a) % 3 != 0) AppException.Raise("must have three blocks of columns", arg);
      int w = C(a) / 3;
      double[][,] p = { new double[R(a), w], new double[R(a), w], new double[R(a), w] };
      for (int k = 0; k < 3; k++)
         for (int r = 0; r < R(a); r++)
            for (int c = 0; c < w; c++) p[k][r, c] = a[r, k * w + c];
      return p;
   }

   /// <summary>Matrices of one height side by side.</summary>
   static double[,] Side(params double[][,] p)
   {
      int cols = 0;
      foreach (double[,] q in p) {
         if (R(q) != R(p[0])) AppException.Raise("array size mismatch");
         cols += C(q);
      }
      double[,] o = new double[R(p[0]), cols];
      int at = 0;
      foreach (double[,] q in p) {
         for (int r = 0; r < R(q); r++)
            for (int c = 0; c < C(q); c++) o[r, at + c] = q[r, c];
         at += C(q);
      }
      return o;
   }

   // ---- colour ----

   /// <summary>Each pixel of three same-sized planes through f, giving three planes side by side.</summary>
   static MatVal Colour(object a, object b, object c, Func<double, double, double, double[]> f)
   {
      double[,] x = Img(a, 1), y = Img(b, 2), z = Img(c, 3);
      Zip(x, y, 2, (p, q) => 0);
      Zip(x, z, 3, (p, q) => 0);
      int h = R(x), w = C(x);
      double[,] o = new double[h, 3 * w];
      for (int r = 0; r < h; r++)
         for (int k = 0; k < w; k++) {
            double[] v = f(x[r, k], y[r, k], z[r, k]);
            for (int j = 0; j < 3; j++) o[r, j * w + k] = v[j];
         }
      return Out(o);
   }

   static double[] Lin(double[,] m, double a, double b, double c, double[] add)
   {
      double[] o = new double[3];
      for (int i = 0; i < 3; i++) o[i] = m[i, 0] * a + m[i, 1] * b + m[i, 2] * c + add[i];
      return o;
   }

   static readonly double[,] YIQ = { { 0.299, 0.587, 0.114 }, { 0.596, -0.274, -0.322 }, { 0.211, -0.523, 0.312 } };
   static readonly double[,] YCC = { { 0.299, 0.587, 0.114 }, { -0.168736, -0.331264, 0.5 }, { 0.5, -0.418688, -0.081312 } };

   static double[,] Inverse3(double[,] m)
   {
      double[,] o = new double[3, 3];
      double det = 0;
      for (int i = 0; i < 3; i++)
         det += m[0, i] * (m[1, (i + 1) % 3] * m[2, (i + 2) % 3] - m[1, (i + 2) % 3] * m[2, (i + 1) % 3]);
      for (int i = 0; i < 3; i++)
         for (int j = 0; j < 3; j++)
            o[j, i] = (m[(i + 1) % 3, (j + 1) % 3] * m[(i + 2) % 3, (j + 2) % 3] - m[(i + 1) % 3, (j + 2) % 3] * m[(i + 2) % 3, (j + 1) % 3]) / det;
      return o;
   }

   /// <summary>Hue (0..255 for 0..360 degrees), then saturation and value, or lightness and saturation.</summary>
   static double[] FromRgb(double R, double G, double B, bool hls)
   {
      R /= 255; G /= 255; B /= 255;
      double max = Math.Max(R, Math.Max(G, B)), min = Math.Min(R, Math.Min(G, B)), d = max - min, hue = 0;
      if (d > 0) {
         hue = max == R ? (G - B) / d : max == G ? 2 + (B - R) / d : 4 + (R - G) / d;
         hue = (hue * 60 + 360) % 360;
      }
      double l = (max + min) / 2;
      double s = hls ? (d == 0 ? 0 : d / (1 - Math.Abs(2 * l - 1))) : (max == 0 ? 0 : d / max);
      return new[] { hue / 360 * 255, (hls ? l : s) * 255, (hls ? s : max) * 255 };
   }

   static double[] ToRgb(double h, double a, double b, bool hls)
   {
      double hue = (h / 255 * 360 % 360 + 360) % 360, s = (hls ? b : a) / 255, v = hls ? 0 : b / 255, l = hls ? a / 255 : 0;
      double c = hls ? (1 - Math.Abs(2 * l - 1)) * s : v * s;
      double x = c * (1 - Math.Abs(hue / 60 % 2 - 1)), m = hls ? l - c / 2 : v - c;
      int sector = (int)(hue / 60) % 6;
      double[] rgb = sector == 0 ? new[] { c, x, 0 } : sector == 1 ? new[] { x, c, 0 } : sector == 2 ? new[] { 0, c, x }
         : sector == 3 ? new[] { 0, x, c } : sector == 4 ? new[] { x, 0, c } : new[] { c, 0, x };
      return new[] { (rgb[0] + m) * 255, (rgb[1] + m) * 255, (rgb[2] + m) * 255 };
   }

   public static object rgb_to_hsv3(object R, object G, object B) { return Colour(R, G, B, (r, g, b) => FromRgb(r, g, b, false)); }

   public static object rgb_to_hls3(object R, object G, object B) { return Colour(R, G, B, (r, g, b) => FromRgb(r, g, b, true)); }

   public static object hsv_to_rgb3(object H, object S, object V) { return Colour(H, S, V, (h, s, v) => ToRgb(h, s, v, false)); }

   public static object hls_to_rgb3(object H, object L, object S) { return Colour(H, L, S, (h, l, s) => ToRgb(h, l, s, true)); }

   public static object rgb_to_yiq3(object R, object G, object B) { return Colour(R, G, B, (r, g, b) => Lin(YIQ, r, g, b, new double[3])); }

   public static object yiq_to_rgb3(object Y, object I, object Q) { return Colour(Y, I, Q, (y, i, q) => Lin(Inverse3(YIQ), y, i, q, new double[3])); }

   /// <summary>Full-range Y, Cb, Cr with the chroma centred on 128.</summary>
   public static object rgb_to_ycbcr3(object R, object G, object B) { return Colour(R, G, B, (r, g, b) => Lin(YCC, r, g, b, new double[] { 0, 128, 128 })); }

   public static object ycbcr_to_rgb3(object Y, object Cb, object Cr) { return Colour(Y, Cb, Cr, (y, u, v) => Lin(Inverse3(YCC), y, u - 128, v - 128, new double[3])); }

   /// <summary>The luminance of three colour planes.</summary>
   public static object rgb_to_gray3(object R, object G, object B)
   {
      double[,] x = Img(R, 1), y = Img(G, 2), z = Img(B, 3);
      return Out(Zip(Zip(x, y, 2, (r, g) => 0.299 * r + 0.587 * g), z, 3, (rg, b) => Math.Round(rg + 0.114 * b)));
   }

   /// <summary>A gray image coloured through a colormap (rows of red, green, blue; 0..255 spread over its rows).</summary>
   public static object gray_to_rgb(object M, object cmap)
   {
      double[,] a = Img(M, 1), map = Img(cmap, 2);
      if (C(map) != 3) AppException.Raise("a colormap has three columns of numbers", 2);
      int n = R(map), h = R(a), w = C(a);
      double[,] o = new double[h, 3 * w];
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++) {
            int i = (int)Math.Round(Byte(a[r, c]) * (n - 1) / 255.0);
            for (int k = 0; k < 3; k++) o[r, k * w + c] = map[i, k];
         }
      return Out(o);
   }

   /// <summary>Three images of one height side by side.</summary>
   public static object augment3(object A, object B, object C3)
   {
      return Out(Side(Img(A, 1), Img(B, 2), Img(C3, 3)));
   }

   /// <summary>Block k (0, 1 or 2) of a colour image.</summary>
   public static object extract2(object M, object k)
   {
      int i = Int(k, 2);
      if (i < 0 || i > 2) AppException.Raise("index out of range", 2);
      return Out(Planes(M, 1)[i]);
   }

   /// <summary>Rows ir..jr and columns ic..jc of each block of a colour image.</summary>
   public static object subcolor(int o, object M, object ir, object jr, object ic, object jc)
   {
      double[][,] p = Planes(M, 1);
      int r0 = Int(ir, 2) - o, r1 = Int(jr, 3) - o, c0 = Int(ic, 4) - o, c1 = Int(jc, 5) - o;
      if (r0 < 0 || r1 < r0 || r1 >= R(p[0])) AppException.Raise("index out of range", r0 < 0 ? 2u : 3u);
      if (c0 < 0 || c1 < c0 || c1 >= C(p[0])) AppException.Raise("index out of range", c0 < 0 ? 4u : 5u);
      double[][,] s = new double[3][,];
      for (int k = 0; k < 3; k++) {
         s[k] = new double[r1 - r0 + 1, c1 - c0 + 1];
         for (int r = r0; r <= r1; r++)
            for (int c = c0; c <= c1; c++) s[k][r - r0, c - c0] = p[k][r, c];
      }
      return Out(Side(s));
   }

   // ---- pixel arithmetic ----

   /// <summary>The bitwise and of the pixels (rounded to integers 0..255).</summary>
   public static object and(object M, object N) { return Out(Zip(Img(M, 1), Img(N, 2), 2, (a, b) => (int)Byte(Math.Round(a)) & (int)Byte(Math.Round(b)))); }

   public static object or(object M, object N) { return Out(Zip(Img(M, 1), Img(N, 2), 2, (a, b) => (int)Byte(Math.Round(a)) | (int)Byte(Math.Round(b)))); }

   /// <summary>The mean of two images.</summary>
   public static object blend(object M, object N) { return Out(Zip(Img(M, 1), Img(N, 2), 2, (a, b) => (a + b) / 2)); }

   /// <summary>M where N is not 0, else 0.</summary>
   public static object mask(object M, object N) { return Out(Zip(Img(M, 1), Img(N, 2), 2, (a, b) => b != 0 ? a : 0)); }

   public static object invertimage(object M) { return Out(Map(Img(M, 1), a => 255 - a)); }

   public static object invert(object M) { return invertimage(M); }

   /// <summary>The image mirrored in its own range: max + min - M.</summary>
   public static object invert2(object M)
   {
      double[,] a = Img(M, 1);
      double lo, hi;
      Range(a, out lo, out hi);
      return Out(Map(a, v => hi + lo - v));
   }

   /// <summary>Each pixel equal to a set to b.</summary>
   public static object replace(object M, object a, object b)
   {
      double x = Num(a, 2), y = Num(b, 3);
      return Out(Map(Img(M, 1), v => v == x ? y : v));
   }

   public static object clip(object M, object lo, object hi)
   {
      double l = Num(lo, 2), h = Num(hi, 3);
      return Out(Map(Img(M, 1), v => v < l ? l : v > h ? h : v));
   }

   /// <summary>M times (-1)^(row + column), which moves the origin of its Fourier transform to the centre.</summary>
   public static object center(object M)
   {
      double[,] a = Img(M, 1);
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < C(a); c++)
            if (((r + c) & 1) == 1) a[r, c] = -a[r, c];
      return Out(a);
   }

   /// <summary>Each pixel v mapped to element v (rounded, clamped to its length) of the vector map.</summary>
   public static object levelmap(object M, object map)
   {
      MatVal v = Mat(map, 2);
      int n = v.Isize;
      return Out(Map(Img(M, 1), x => {
         int i = (int)Math.Round(x);
         return v.get_real(i < 0 ? 0 : i >= n ? n - 1 : i);
      }));
   }

   /// <summary>f of each pixel.</summary>
   public static object funmap(object M, Function f)
   {
      return Out(Map(Img(M, 1), x => Call(f, x)));
   }

   static void Range(double[,] a, out double lo, out double hi)
   {
      lo = double.MaxValue;
      hi = double.MinValue;
      foreach (double v in a) {
         lo = Math.Min(lo, v);
         hi = Math.Max(hi, v);
      }
   }

   // ---- raw image files ----

   static string FilePath(string cwd, string file)
   {
      return Path.IsPathRooted(file) || string.IsNullOrEmpty(cwd) ? file : Path.Combine(cwd, file);
   }

   static string Str(object v, uint arg)
   {
      StrVal s = v as StrVal;
      if (s != null) return s.IsString;
      if (v is string) return (string)v;
      return (string)AppException.Raise("must be string", arg);
   }

   /// <summary>
   /// A headerless image file of rows x cols pixels, row by row, each pixel channels samples (1 gray,
   /// 3 red green blue, read as three blocks side by side) of depth bytes (1 or 2, little-endian),
   /// after header bytes.
   /// </summary>
   public static object imgread_raw(string cwd, object file, object rows, object cols, object channels, object depth, object header)
   {
      string p = FilePath(cwd, Str(file, 1));
      int h = Int(rows, 2), w = Int(cols, 3), ch = Int(channels, 4), d = Int(depth, 5), skip = Int(header, 6);
      if (h <= 0 || w <= 0) AppException.Raise("must be positive", h <= 0 ? 2u : 3u);
      if (ch != 1 && ch != 3) AppException.Raise("must be 1 or 3", 4);
      if (d != 1 && d != 2) AppException.Raise("must be 1 or 2", 5);
      if (!File.Exists(p)) AppException.Raise("could not find file " + p, 1);
      byte[] b = File.ReadAllBytes(p);
      if (skip < 0 || b.Length < skip + (long)h * w * ch * d) AppException.Raise("file too short", 1);
      double[,] o = new double[h, w * ch];
      int at = skip;
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++)
            for (int k = 0; k < ch; k++, at += d) o[r, k * w + c] = d == 1 ? b[at] : b[at] | b[at + 1] << 8;
      return Out(o);
   }

   /// <summary>Writes M as imgread_raw reads it (channels 3: M's three blocks interleaved), samples rounded and clamped.</summary>
   public static object imgwrite_raw(string cwd, object file, object M, object channels, object depth)
   {
      string p = FilePath(cwd, Str(file, 1));
      double[,] a = Img(M, 2);
      int ch = Int(channels, 3), d = Int(depth, 4);
      if (ch != 1 && ch != 3) AppException.Raise("must be 1 or 3", 3);
      if (d != 1 && d != 2) AppException.Raise("must be 1 or 2", 4);
      if (C(a) % ch != 0) AppException.Raise("must have three blocks of columns", 2);
      int w = C(a) / ch, max = d == 1 ? 255 : 65535;
      byte[] b = new byte[R(a) * C(a) * d];
      int at = 0;
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < w; c++)
            for (int k = 0; k < ch; k++, at += d) {
               double v = a[r, k * w + c];
               int s = double.IsNaN(v) ? 0 : (int)Math.Max(0, Math.Min(max, Math.Round(v)));
               b[at] = (byte)s;
               if (d == 2) b[at + 1] = (byte)(s >> 8);
            }
      File.WriteAllBytes(p, b);
      return Mat(M, 2);
   }
}
}
