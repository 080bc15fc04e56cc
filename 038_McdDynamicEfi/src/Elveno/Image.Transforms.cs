using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
/// <summary>
/// Geometric transforms, the discrete cosine and wavelet transforms, histograms, thresholds,
/// quantisation, noise and error measures.
/// </summary>
public partial struct Image
{
   // ---- geometry ----

   static double[,] Remap(int h, int w, Func<int, int, double> f)
   {
      double[,] o = new double[h, w];
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++) o[r, c] = f(r, c);
      return o;
   }

   /// <summary>v moved onto 0 or max when rounding has left it just beyond.</summary>
   static double Snap(double v, int max)
   {
      return v < 0 && v > -1e-9 ? 0 : v > max && v < max + 1e-9 ? max : v;
   }

   /// <summary>Bilinear interpolation at (y, x); fill beyond the image.</summary>
   static double Bilinear(double[,] a, double y, double x, double fill)
   {
      y = Snap(y, R(a) - 1);
      x = Snap(x, C(a) - 1);
      if (double.IsNaN(y) || double.IsNaN(x) || y < 0 || x < 0 || y > R(a) - 1 || x > C(a) - 1) return fill;
      int r = Math.Min((int)y, R(a) - 1), c = Math.Min((int)x, C(a) - 1);
      double fy = y - r, fx = x - c;
      return (1 - fy) * ((1 - fx) * a[r, c] + fx * At(a, r, c + 1)) + fy * ((1 - fx) * At(a, r + 1, c) + fx * At(a, r + 1, c + 1));
   }

   /// <summary>Rotated a quarter turn counterclockwise.</summary>
   public static object rotate90(object M)
   {
      double[,] a = Img(M, 1);
      return Out(Remap(C(a), R(a), (r, c) => a[c, C(a) - 1 - r]));
   }

   public static object rotate180(object M)
   {
      double[,] a = Img(M, 1);
      return Out(Remap(R(a), C(a), (r, c) => a[R(a) - 1 - r, C(a) - 1 - c]));
   }

   public static object rotate270(object M)
   {
      double[,] a = Img(M, 1);
      return Out(Remap(C(a), R(a), (r, c) => a[R(a) - 1 - c, r]));
   }

   /// <summary>The rows in reverse order.</summary>
   public static object vertflip(object M)
   {
      double[,] a = Img(M, 1);
      return Out(Remap(R(a), C(a), (r, c) => a[R(a) - 1 - r, c]));
   }

   /// <summary>The columns in reverse order.</summary>
   public static object horzflip(object M)
   {
      double[,] a = Img(M, 1);
      return Out(Remap(R(a), C(a), (r, c) => a[r, C(a) - 1 - c]));
   }

   /// <summary>Rotated counterclockwise by angle (radians) about its centre, same size, 0 where nothing maps.</summary>
   public static object rotate(object M, object angle)
   {
      double[,] a = Img(M, 1);
      double t = Num(angle, 2), cy = (R(a) - 1) / 2.0, cx = (C(a) - 1) / 2.0, cos = Math.Cos(t), sin = Math.Sin(t);
      return Out(Remap(R(a), C(a), (r, c) => {
         double dy = r - cy, dx = c - cx;
         return Bilinear(a, cy + cos * dy - sin * dx, cx + sin * dy + cos * dx, 0);
      }));
   }

   /// <summary>Resampled (bilinear) by the factors sr down the columns and sc along the rows.</summary>
   public static object scale(object M, object sr, object sc)
   {
      double[,] a = Img(M, 1);
      double fr = Num(sr, 2), fc = Num(sc, 3);
      if (fr <= 0) AppException.Raise("must be positive", 2);
      if (fc <= 0) AppException.Raise("must be positive", 3);
      int h = Math.Max(1, (int)Math.Round(R(a) * fr)), w = Math.Max(1, (int)Math.Round(C(a) * fc));
      double ky = h > 1 ? (R(a) - 1) / (double)(h - 1) : 0, kx = w > 1 ? (C(a) - 1) / (double)(w - 1) : 0;
      return Out(Remap(h, w, (r, c) => Bilinear(a, r * ky, c * kx, 0)));
   }

   /// <summary>Each pixel repeated into an nr x nc block.</summary>
   public static object zoom(object M, object nr, object nc)
   {
      double[,] a = Img(M, 1);
      int zr = Int(nr, 2), zc = Int(nc, 3);
      if (zr < 1) AppException.Raise("must be positive", 2);
      if (zc < 1) AppException.Raise("must be positive", 3);
      return Out(Remap(R(a) * zr, C(a) * zc, (r, c) => a[r / zr, c / zc]));
   }

   /// <summary>Shifted dr rows down and dc columns right, v where nothing maps.</summary>
   public static object translate(object M, object dr, object dc, object v)
   {
      double[,] a = Img(M, 1);
      int y = Int(dr, 2), x = Int(dc, 3);
      double fill = Num(v, 4);
      return Out(Remap(R(a), C(a), (r, c) => r - y >= 0 && r - y < R(a) && c - x >= 0 && c - x < C(a) ? a[r - y, c - x] : fill));
   }

   /// <summary>M with R's elements in place of those from (r, c) on.</summary>
   public static object putregion(int o, object M, object Rg, object r, object c)
   {
      double[,] a = Img(M, 1), p = Img(Rg, 2);
      int r0 = Int(r, 3) - o, c0 = Int(c, 4) - o;
      if (r0 < 0 || r0 + R(p) > R(a)) AppException.Raise("index out of range", 3);
      if (c0 < 0 || c0 + C(p) > C(a)) AppException.Raise("index out of range", 4);
      for (int i = 0; i < R(p); i++)
         for (int j = 0; j < C(p); j++) a[r0 + i, c0 + j] = p[i, j];
      return Out(a);
   }

   /// <summary>
   /// Each pixel (r, c) taken (bilinear, 0 beyond) from the point that W names: W is a function
   /// of r and c giving the row and column, or a pair of matrices of M's size, rows and columns.
   /// </summary>
   public static object warp(int o, object M, object W)
   {
      double[,] a = Img(M, 1);
      MatVal pair = W as MatVal;
      if (pair != null && pair.Isize == 2 && pair.get(0) is MatVal && pair.get(1) is MatVal) {
         double[,] wr = Img(pair.get(0), 2), wc = Img(pair.get(1), 2);
         Zip(a, wr, 2, (x, y) => 0);
         Zip(a, wc, 2, (x, y) => 0);
         return Out(Remap(R(a), C(a), (r, c) => Bilinear(a, wr[r, c] - o, wc[r, c] - o, 0)));
      }
      Function f = Fun(W, 2);
      return Out(Remap(R(a), C(a), (r, c) => {
         MatVal p = Mat(f.Invoke(new object[] { new NumVal(r + o), new NumVal(c + o) }), 2);
         if (p.Isize != 2) AppException.Raise("must give a row and a column", 2);
         return Bilinear(a, p.get_real(0) - o, p.get_real(1) - o, 0);
      }));
   }

   // ---- discrete cosine transform ----

   /// <summary>The orthonormal DCT-II (or its inverse) of each column of a.</summary>
   static double[,] DctCols(double[,] a, bool inverse)
   {
      int n = R(a);
      double[,] k = new double[n, n];
      for (int u = 0; u < n; u++)
         for (int x = 0; x < n; x++) k[u, x] = Math.Sqrt((u == 0 ? 1.0 : 2.0) / n) * Math.Cos(Math.PI * (2 * x + 1) * u / (2.0 * n));
      double[,] o = new double[n, C(a)];
      for (int c = 0; c < C(a); c++)
         for (int i = 0; i < n; i++) {
            double s = 0;
            for (int j = 0; j < n; j++) s += (inverse ? k[j, i] : k[i, j]) * a[j, c];
            o[i, c] = s;
         }
      return o;
   }

   static double[,] Transpose(double[,] a) { return T(a); }

   static double[,] Dct2(double[,] a, bool inverse)
   {
      double[,] o = DctCols(a, inverse);
      return C(a) == 1 ? o : Transpose(DctCols(Transpose(o), inverse));
   }

   /// <summary>The two-dimensional orthonormal DCT-II (of a vector, the one-dimensional one).</summary>
   public static object dct(object M) { return Out(Dct2(Img(M, 1), false)); }

   public static object idct(object M) { return Out(Dct2(Img(M, 1), true)); }

   public static object dct2d(object M) { return dct(M); }

   public static object idct2d(object M) { return idct(M); }

   // ---- wavelets ----

   static readonly double[] D4 = { (1 + Math.Sqrt(3)) / (4 * Math.Sqrt(2)), (3 + Math.Sqrt(3)) / (4 * Math.Sqrt(2)), (3 - Math.Sqrt(3)) / (4 * Math.Sqrt(2)), (1 - Math.Sqrt(3)) / (4 * Math.Sqrt(2)) };

   /// <summary>One periodic Daubechies-4 step on the first n elements of v: smooth half, then detail half; or its inverse.</summary>
   static void D4Step(double[] v, int n, bool inverse)
   {
      double[] h = D4, t = new double[n];
      int half = n / 2;
      if (!inverse) {
         for (int i = 0; i < half; i++)
            for (int k = 0; k < 4; k++) {
               double x = v[(2 * i + k) % n];
               t[i] += h[k] * x;
               t[half + i] += (k % 2 == 0 ? 1 : -1) * h[3 - k] * x;
            }
      } else {
         for (int i = 0; i < half; i++)
            for (int k = 0; k < 4; k++) t[(2 * i + k) % n] += h[k] * v[i] + (k % 2 == 0 ? 1 : -1) * h[3 - k] * v[half + i];
      }
      Array.Copy(t, v, n);
   }

   /// <summary>n levels of the 2-D transform, each on the top left block of the previous.</summary>
   static void WaveSize(double[,] a, int levels, uint arg)
   {
      int h = R(a), w = C(a);
      if (levels < 0 || (h >> levels) << levels != h || (w >> levels) << levels != w || (levels > 0 && (h >> (levels - 1) < 4 || w >> (levels - 1) < 4)))
         AppException.Raise("sizes must be divisible by 2^n, blocks at least 4", arg);
   }

   static double[,] Wave2(double[,] a, int levels, bool inverse, uint arg)
   {
      int h = R(a), w = C(a);
      WaveSize(a, levels, arg);
      double[,] o = (double[,])a.Clone();
      for (int l = 0; l < levels; l++) {
         int lv = inverse ? levels - 1 - l : l, bh = h >> lv, bw = w >> lv;
         double[] v = new double[Math.Max(bh, bw)];
         for (int pass = 0; pass < 2; pass++) {
            bool rows = pass == 0 ^ inverse;
            for (int i = 0; i < (rows ? bh : bw); i++) {
               for (int j = 0; j < (rows ? bw : bh); j++) v[j] = rows ? o[i, j] : o[j, i];
               D4Step(v, rows ? bw : bh, inverse);
               for (int j = 0; j < (rows ? bw : bh); j++) if (rows) o[i, j] = v[j]; else o[j, i] = v[j];
            }
         }
      }
      return o;
   }

   /// <summary>The 2-D Daubechies-4 wavelet transform, n levels.</summary>
   public static object wave2d(object M, object n) { return Out(Wave2(Img(M, 1), Int(n, 2), false, 2)); }

   public static object iwave2d(object W, object n) { return Out(Wave2(Img(W, 1), Int(n, 2), true, 2)); }

   /// <summary>A wave2d transform of n levels with each sub-band scaled to lo..hi, for display.</summary>
   public static object wavescale(object W, object n, object lo, object hi)
   {
      double[,] a = Img(W, 1);
      int levels = Int(n, 2);
      double l = Num(lo, 3), u = Num(hi, 4);
      WaveSize(a, levels, 2);
      double[,] o = (double[,])a.Clone();
      Action<int, int, int, int> band = (r0, c0, bh, bw) => {
         double mn = double.MaxValue, mx = double.MinValue;
         for (int r = r0; r < r0 + bh; r++)
            for (int c = c0; c < c0 + bw; c++) {
               mn = Math.Min(mn, a[r, c]);
               mx = Math.Max(mx, a[r, c]);
            }
         for (int r = r0; r < r0 + bh; r++)
            for (int c = c0; c < c0 + bw; c++) o[r, c] = mx > mn ? l + (a[r, c] - mn) * (u - l) / (mx - mn) : l;
      };
      int h = R(a), w = C(a);
      for (int k = 1; k <= levels; k++) {
         int bh = h >> k, bw = w >> k;
         band(0, bw, bh, bw);
         band(bh, 0, bh, bw);
         band(bh, bw, bh, bw);
      }
      band(0, 0, h >> levels, w >> levels);
      return Out(o);
   }

   // ---- histograms and levels ----

   static double[] Hist(double[,] a, int n, double lo, double hi)
   {
      double[] o = new double[n];
      foreach (double v in a) {
         int i = hi > lo ? (int)Math.Floor((v - lo) / (hi - lo) * n) : 0;
         o[i < 0 ? 0 : i >= n ? n - 1 : i]++;
      }
      return o;
   }

   static int Bins(object n, uint arg)
   {
      int k = Int(n, arg);
      if (k < 1) AppException.Raise("must be positive", arg);
      return k;
   }

   /// <summary>The pixel counts in n equal bins over 0..256.</summary>
   public static object imhist(object M, object n) { return new MatVal(Hist(Img(M, 1), Bins(n, 2), 0, 256)); }

   /// <summary>The pixel counts in n equal bins over the image's own range.</summary>
   public static object imhist2(object M, object n)
   {
      double[,] a = Img(M, 1);
      double lo, hi;
      Range(a, out lo, out hi);
      return new MatVal(Hist(a, Bins(n, 2), lo, hi));
   }

   /// <summary>The joint histogram of two images: n x n bins over 0..256, rows by M, columns by N.</summary>
   public static object hist2d(object M, object N, object n)
   {
      double[,] a = Img(M, 1), b = Img(N, 2);
      int k = Bins(n, 3);
      double[,] o = new double[k, k];
      Zip(a, b, 2, (x, y) => {
         int i = (int)Math.Floor(x / 256 * k), j = (int)Math.Floor(y / 256 * k);
         o[i < 0 ? 0 : i >= k ? k - 1 : i, j < 0 ? 0 : j >= k ? k - 1 : j]++;
         return 0;
      });
      return Out(o);
   }

   /// <summary>Histogram equalisation: each gray level (0..255) mapped through the cumulative histogram.</summary>
   public static object equalize(object M)
   {
      double[,] a = Img(M, 1);
      double[] h = Hist(Map(a, v => Math.Round(Byte(v))), 256, 0, 256), cdf = new double[256];
      double s = 0, min = 0;
      for (int i = 0; i < 256; i++) {
         s += h[i];
         cdf[i] = s;
         if (min == 0) min = s;
      }
      double n = a.Length;
      return Out(Map(a, v => n > min ? Math.Round((cdf[(int)Math.Round(Byte(v))] - min) / (n - min) * 255) : v));
   }

   static double[,] Quant(double[,] a, int n, double lo, double hi)
   {
      double step = (hi - lo) / n;
      return Map(a, v => {
         if (step <= 0) return v;
         int i = (int)Math.Floor((v - lo) / step);
         i = i < 0 ? 0 : i >= n ? n - 1 : i;
         return lo + (i + 0.5) * step;
      });
   }

   /// <summary>Each pixel set to the middle of its level, of n equal levels over 0..256.</summary>
   public static object imquant(object M, object n) { return Out(Quant(Img(M, 1), Bins(n, 2), 0, 256)); }

   /// <summary>As imquant, the levels spread over the image's own range.</summary>
   public static object imquant2(object M, object n)
   {
      double[,] a = Img(M, 1);
      double lo, hi;
      Range(a, out lo, out hi);
      return Out(Quant(a, Bins(n, 2), lo, hi));
   }

   /// <summary>255 where M is above t, else 0.</summary>
   public static object threshold(object M, object t) { return Out(Out255(Bin(Img(M, 1), Num(t, 2)))); }

   /// <summary>a where M lies in lo..hi, else b.</summary>
   public static object binarize(object M, object lo, object hi, object a, object b)
   {
      double l = Num(lo, 2), h = Num(hi, 3), x = Num(a, 4), y = Num(b, 5);
      return Out(Map(Img(M, 1), v => v >= l && v <= h ? x : y));
   }

   public static object binarize2(object M, object lo, object hi, object a, object b) { return binarize(M, lo, hi, a, b); }

   /// <summary>Otsu's threshold over the 256 gray levels: 255 above it, else 0.</summary>
   public static object binarize_auto(object M)
   {
      double[,] a = Img(M, 1);
      double[] h = Hist(a, 256, 0, 256);
      double total = a.Length, sum = 0, sumB = 0, wB = 0, best = -1;
      int t = 0;
      for (int i = 0; i < 256; i++) sum += i * h[i];
      for (int i = 0; i < 256; i++) {
         wB += h[i];
         if (wB == 0) continue;
         double wF = total - wB;
         if (wF == 0) break;
         sumB += i * h[i];
         double d = sumB / wB - (sum - sumB) / wF, between = wB * wF * d * d;
         if (between > best) {
            best = between;
            t = i;
         }
      }
      return Out(Map(a, v => Math.Floor(v) > t ? 255 : 0));
   }

   // ---- noise and errors ----

   [ThreadStatic] static Random rng;

   /// <summary>M plus Gaussian noise of mean mu and deviation sigma.</summary>
   public static object addnoise(object M, object mu, object sigma)
   {
      double m = Num(mu, 2), s = Num(sigma, 3);
      if (s < 0) AppException.Raise("must be positive", 3);
      if (rng == null) rng = new Random();
      return Out(Map(Img(M, 1), v => v + m + s * Math.Sqrt(-2 * Math.Log(1 - rng.NextDouble())) * Math.Cos(2 * Math.PI * rng.NextDouble())));
   }

   /// <summary>An estimate of the deviation of the image's noise, from the response to a mask that cancels smooth parts (Immerkaer).</summary>
   public static object getnoise(object M)
   {
      double[,] a = Img(M, 1);
      int h = R(a), w = C(a);
      if (h < 3 || w < 3) AppException.Raise("must be at least 3x3", 1);
      double[,] k = { { 1, -2, 1 }, { -2, 4, -2 }, { 1, -2, 1 } };
      double s = 0;
      for (int r = 1; r < h - 1; r++)
         for (int c = 1; c < w - 1; c++) {
            double v = 0;
            for (int i = 0; i < 3; i++)
               for (int j = 0; j < 3; j++) v += k[i, j] * a[r + i - 1, c + j - 1];
            s += Math.Abs(v);
         }
      return new NumVal(s * Math.Sqrt(Math.PI / 2) / (6.0 * (w - 2) * (h - 2)));
   }

   static double SumSq(double[,] a, double[,] b)
   {
      double s = 0;
      Zip(a, b, 2, (x, y) => {
         s += (x - y) * (x - y);
         return 0;
      });
      return s;
   }

   /// <summary>The mean squared difference of two images.</summary>
   public static object immse(object M, object N)
   {
      double[,] a = Img(M, 1);
      return new NumVal(SumSq(a, Img(N, 2)) / a.Length);
   }

   /// <summary>The signal-to-noise ratio of N as a copy of M, in decibels.</summary>
   public static object imsnr(object M, object N)
   {
      double[,] a = Img(M, 1);
      return new NumVal(10 * Math.Log10(SumSq(a, new double[R(a), C(a)]) / SumSq(a, Img(N, 2))));
   }

   /// <summary>The norm of M - N relative to the norm of M.</summary>
   public static object relerror(object M, object N)
   {
      double[,] a = Img(M, 1);
      return new NumVal(Math.Sqrt(SumSq(a, Img(N, 2)) / SumSq(a, new double[R(a), C(a)])));
   }
}
}
