using System;
using System.Numerics;
using Mcd;
using Mpl.Run;
using MathNet.Numerics.IntegralTransforms;

namespace Elveno
{
/// <summary>
/// Spatial and Fourier-domain filters: convolution and correlation, smoothing and sharpening
/// masks, median and quantile filters, edge detectors, the Wiener filter.
/// </summary>
public partial struct Image
{
   /// <summary>
   /// The correlation of a with kernel k, k's element (kr, kc) over each pixel; the image's edge
   /// pixels are repeated beyond it. flip turns it into a convolution.
   /// </summary>
   static double[,] Correlate(double[,] a, double[,] k, int kr, int kc, bool flip)
   {
      int h = R(a), w = C(a), m = R(k), n = C(k);
      double[,] o = new double[h, w];
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++) {
            double s = 0;
            for (int i = 0; i < m; i++)
               for (int j = 0; j < n; j++)
                  s += flip ? k[i, j] * At(a, r + kr - i, c + kc - j) : k[i, j] * At(a, r + i - kr, c + j - kc);
            o[r, c] = s;
         }
      return o;
   }

   static double[,] Mask(double[,] a, double div, double[,] k)
   {
      double[,] o = Correlate(a, k, R(k) / 2, C(k) / 2, false);
      return Map(o, v => v / div);
   }

   /// <summary>M convolved with K, K's element (r, c) over each pixel.</summary>
   public static object convolve(object M, object K, object r, object c)
   {
      double[,] k = Img(K, 2);
      int kr = Int(r, 3), kc = Int(c, 4);
      if (kr < 0 || kr >= R(k)) AppException.Raise("index out of range", 3);
      if (kc < 0 || kc >= C(k)) AppException.Raise("index out of range", 4);
      return Out(Correlate(Img(M, 1), k, kr, kc, true));
   }

   /// <summary>The cross-correlation of M with K, K's element (r, c) over each pixel.</summary>
   public static object correlate(object M, object K, object r, object c)
   {
      double[,] k = Img(K, 2);
      int kr = Int(r, 3), kc = Int(c, 4);
      if (kr < 0 || kr >= R(k)) AppException.Raise("index out of range", 3);
      if (kc < 0 || kc >= C(k)) AppException.Raise("index out of range", 4);
      return Out(Correlate(Img(M, 1), k, kr, kc, false));
   }

   static object Centred(object M, object K, int size)
   {
      double[,] k = Img(K, 2);
      if (R(k) != size || C(k) != size) AppException.Raise("must be " + size + "x" + size, 2);
      return Out(Correlate(Img(M, 1), k, size / 2, size / 2, true));
   }

   public static object convolve3(object M, object K) { return Centred(M, K, 3); }

   public static object convolve5(object M, object K) { return Centred(M, K, 5); }

   /// <summary>The full linear convolution: (rows(M) + rows(K) - 1) x (cols(M) + cols(K) - 1).</summary>
   public static object convol2d(object M, object K)
   {
      double[,] a = Img(M, 1), k = Img(K, 2);
      double[,] o = new double[R(a) + R(k) - 1, C(a) + C(k) - 1];
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < C(a); c++)
            for (int i = 0; i < R(k); i++)
               for (int j = 0; j < C(k); j++) o[r + i, c + j] += a[r, c] * k[i, j];
      return Out(o);
   }

   // ---- smoothing and sharpening masks ----

   static readonly double[,] Ones3 = { { 1, 1, 1 }, { 1, 1, 1 }, { 1, 1, 1 } };
   static readonly double[,] Cross3 = { { 0, 1, 0 }, { 1, 1, 1 }, { 0, 1, 0 } };

   static double[,] Diamond5(double centre, double other)
   {
      double[,] k = new double[5, 5];
      for (int i = 0; i < 5; i++)
         for (int j = 0; j < 5; j++)
            if (Math.Abs(i - 2) + Math.Abs(j - 2) <= 2) k[i, j] = i == 2 && j == 2 ? centre : other;
      return k;
   }

   static double[,] Full(int n, double centre, double other)
   {
      double[,] k = new double[n, n];
      for (int i = 0; i < n; i++)
         for (int j = 0; j < n; j++) k[i, j] = i == n / 2 && j == n / 2 ? centre : other;
      return k;
   }

   /// <summary>The 3x3 mean.</summary>
   public static object unismooth(object M) { return Out(Mask(Img(M, 1), 9, Ones3)); }

   public static object unismooth5(object M) { return Out(Mask(Img(M, 1), 25, Full(5, 1, 1))); }

   /// <summary>The mean of the pixel and its four orthogonal neighbours.</summary>
   public static object orthosmooth(object M) { return Out(Mask(Img(M, 1), 5, Cross3)); }

   /// <summary>The mean of the 13 pixels within two orthogonal steps.</summary>
   public static object orthosmooth5(object M) { return Out(Mask(Img(M, 1), 13, Diamond5(1, 1))); }

   /// <summary>The centre-weighted 3x3 mean (1 2 1 / 2 4 2 / 1 2 1) / 16.</summary>
   public static object centsmooth(object M) { return Out(Mask(Img(M, 1), 16, new double[,] { { 1, 2, 1 }, { 2, 4, 2 }, { 1, 2, 1 } })); }

   /// <summary>Sharpening: 9 times the pixel less its eight neighbours.</summary>
   public static object unicrisp(object M) { return Out(Mask(Img(M, 1), 1, Full(3, 9, -1))); }

   /// <summary>Sharpening: 5 times the pixel less its four orthogonal neighbours.</summary>
   public static object orthocrisp(object M) { return Out(Mask(Img(M, 1), 1, new double[,] { { 0, -1, 0 }, { -1, 5, -1 }, { 0, -1, 0 } })); }

   public static object orthocrisp5(object M) { return Out(Mask(Img(M, 1), 1, Diamond5(13, -1))); }

   /// <summary>Sharpening: 5 times the pixel less its four diagonal neighbours.</summary>
   public static object diacrisp(object M) { return Out(Mask(Img(M, 1), 1, new double[,] { { -1, 0, -1 }, { 0, 5, 0 }, { -1, 0, -1 } })); }

   // ---- rank filters ----

   static double[,] Quantile(double[,] a, int n, double q)
   {
      double[,] o = new double[R(a), C(a)];
      double[] w = new double[n * n];
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < C(a); c++) {
            int k = 0;
            for (int i = 0; i < n; i++)
               for (int j = 0; j < n; j++) w[k++] = At(a, r + i - n / 2, c + j - n / 2);
            Array.Sort(w);
            o[r, c] = w[(int)Math.Round(q * (w.Length - 1))];
         }
      return o;
   }

   /// <summary>The 3x3 median.</summary>
   public static object medfilt(object M) { return Out(Quantile(Img(M, 1), 3, 0.5)); }

   /// <summary>The q quantile (0..1) of each n x n neighbourhood.</summary>
   public static object quantfilt(object M, object n, object q)
   {
      int s = Int(n, 2);
      double p = Num(q, 3);
      if (s < 1) AppException.Raise("must be positive", 2);
      if (p < 0 || p > 1) AppException.Raise("must be between 0 and 1", 3);
      return Out(Quantile(Img(M, 1), s, p));
   }

   /// <summary>
   /// The adaptive Wiener filter: each pixel drawn to its n x n mean by the share of the local
   /// variance that the noise variance v accounts for.
   /// </summary>
   public static object wiener2d(object M, object n, object v)
   {
      double[,] a = Img(M, 1);
      int s = Int(n, 2);
      double noise = Num(v, 3);
      if (s < 1) AppException.Raise("must be positive", 2);
      double[,] k = Full(s, 1, 1);
      double[,] mean = Mask(a, s * s, k), sq = Mask(Map(a, x => x * x), s * s, k);
      double[,] o = new double[R(a), C(a)];
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < C(a); c++) {
            double var = Math.Max(sq[r, c] - mean[r, c] * mean[r, c], 0);
            double g = var > noise && var > 0 ? (var - noise) / var : 0;
            o[r, c] = mean[r, c] + g * (a[r, c] - mean[r, c]);
         }
      return Out(o);
   }

   // ---- edges ----

   static readonly double[,] SobelR = { { -1, -2, -1 }, { 0, 0, 0 }, { 1, 2, 1 } };
   static readonly double[,] PrewittR = { { -1, -1, -1 }, { 0, 0, 0 }, { 1, 1, 1 } };

   static double[,] T(double[,] k)
   {
      double[,] o = new double[C(k), R(k)];
      for (int i = 0; i < R(k); i++)
         for (int j = 0; j < C(k); j++) o[j, i] = k[i, j];
      return o;
   }

   static double[,] Magnitude(double[,] a, double[,] k)
   {
      double[,] gr = Mask(a, 1, k), gc = Mask(a, 1, T(k));
      return Zip(gr, gc, 1, (x, y) => Math.Sqrt(x * x + y * y));
   }

   /// <summary>The eight rotations, by 45 degrees, of a 3x3 mask.</summary>
   static double[][,] Compass(double[,] k)
   {
      int[] ri = { 0, 0, 0, 1, 2, 2, 2, 1 }, ci = { 0, 1, 2, 2, 2, 1, 0, 0 };
      double[][,] o = new double[8][,];
      for (int t = 0; t < 8; t++) {
         o[t] = new double[3, 3];
         o[t][1, 1] = k[1, 1];
         for (int i = 0; i < 8; i++) o[t][ri[(i + t) % 8], ci[(i + t) % 8]] = k[ri[i], ci[i]];
      }
      return o;
   }

   static double[,] MaxOf(double[,] a, double[][,] ks)
   {
      double[,] o = null;
      foreach (double[,] k in ks) {
         double[,] g = Mask(a, 1, k);
         o = o == null ? g : Zip(o, g, 1, Math.Max);
      }
      return o;
   }

   /// <summary>The gradient magnitude through the Sobel masks.</summary>
   public static object sobel(object M) { return Out(Magnitude(Img(M, 1), SobelR)); }

   public static object prewitt(object M) { return Out(Magnitude(Img(M, 1), PrewittR)); }

   /// <summary>The Frei-Chen gradient magnitude (the Sobel masks with sqrt 2 in place of 2).</summary>
   public static object freichen(object M)
   {
      double s = Math.Sqrt(2);
      return Out(Map(Magnitude(Img(M, 1), new double[,] { { -1, -s, -1 }, { 0, 0, 0 }, { 1, s, 1 } }), v => v / (2 + s)));
   }

   /// <summary>The Roberts cross: the root of the squared diagonal differences.</summary>
   public static object roberts(object M)
   {
      double[,] a = Img(M, 1);
      double[,] o = new double[R(a), C(a)];
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < C(a); c++) {
            double d1 = a[r, c] - At(a, r + 1, c + 1), d2 = At(a, r + 1, c) - At(a, r, c + 1);
            o[r, c] = Math.Sqrt(d1 * d1 + d2 * d2);
         }
      return Out(o);
   }

   /// <summary>The largest response of the eight Kirsch compass masks.</summary>
   public static object kirsch(object M)
   {
      return Out(MaxOf(Img(M, 1), Compass(new double[,] { { 5, 5, 5 }, { -3, 0, -3 }, { -3, -3, -3 } })));
   }

   /// <summary>The largest response of the eight three-level Robinson masks.</summary>
   public static object robinson3(object M) { return Out(MaxOf(Img(M, 1), Compass(PrewittR))); }

   /// <summary>The largest response of the eight five-level Robinson masks.</summary>
   public static object robinson5(object M) { return Out(MaxOf(Img(M, 1), Compass(SobelR))); }

   /// <summary>The largest response of the eight compass Prewitt masks.</summary>
   public static object compgrad(object M)
   {
      return Out(MaxOf(Img(M, 1), Compass(new double[,] { { 1, 1, 1 }, { 1, -2, 1 }, { -1, -1, -1 } })));
   }

   /// <summary>The largest absolute difference between opposite neighbours.</summary>
   public static object difedge(object M)
   {
      double[,] a = Img(M, 1);
      double[,] o = new double[R(a), C(a)];
      for (int r = 0; r < R(a); r++)
         for (int c = 0; c < C(a); c++)
            o[r, c] = Math.Max(Math.Max(Math.Abs(At(a, r - 1, c - 1) - At(a, r + 1, c + 1)), Math.Abs(At(a, r - 1, c) - At(a, r + 1, c))),
               Math.Max(Math.Abs(At(a, r - 1, c + 1) - At(a, r + 1, c - 1)), Math.Abs(At(a, r, c - 1) - At(a, r, c + 1))));
      return Out(o);
   }

   /// <summary>The difference to the next pixel along each row.</summary>
   public static object rowgrad(object M)
   {
      double[,] a = Img(M, 1);
      return Out(Mask(a, 1, new double[,] { { 0, -1, 1 } }));
   }

   /// <summary>The difference to the next pixel down each column.</summary>
   public static object colgrad(object M)
   {
      double[,] a = Img(M, 1);
      return Out(Mask(a, 1, new double[,] { { 0 }, { -1 }, { 1 } }));
   }

   public static object laplace4(object M) { return Out(Mask(Img(M, 1), 1, new double[,] { { 0, -1, 0 }, { -1, 4, -1 }, { 0, -1, 0 } })); }

   public static object laplace8(object M) { return Out(Mask(Img(M, 1), 1, Full(3, 8, -1))); }

   /// <summary>24 times the pixel less the others of its 5x5 neighbourhood.</summary>
   public static object laplace24(object M) { return Out(Mask(Img(M, 1), 1, Full(5, 24, -1))); }

   /// <summary>
   /// Canny edges: smoothing by a Gaussian of deviation sigma, Sobel gradients, thinning to the
   /// local maxima across the edge, then hysteresis: pixels above high, and those above low joined
   /// to them, are set.
   /// </summary>
   public static object canny(object M, object sigma, object low, object high)
   {
      double s = Num(sigma, 2), lo = Num(low, 3), hi = Num(high, 4);
      if (s < 0) AppException.Raise("must be positive", 2);
      double[,] a = s > 0 ? Gauss(Img(M, 1), s) : Img(M, 1);
      double[,] gr = Mask(a, 1, SobelR), gc = Mask(a, 1, T(SobelR));
      int h = R(a), w = C(a);
      double[,] mag = Zip(gr, gc, 1, (x, y) => Math.Sqrt(x * x + y * y)), nms = new double[h, w];
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++) {
            double ang = Math.Atan2(gr[r, c], gc[r, c]);
            int d = (int)Math.Round(ang / (Math.PI / 4));
            int dr = new[] { 0, 1, 1, 1, 0, -1, -1, -1, 0 }[(d + 8) % 8], dc = new[] { 1, 1, 0, -1, -1, -1, 0, 1, 1 }[(d + 8) % 8];
            double m = mag[r, c];
            if (m >= At(mag, r + dr, c + dc) && m >= At(mag, r - dr, c - dc)) nms[r, c] = m;
         }
      double[,] o = new double[h, w];
      System.Collections.Generic.Stack<int> st = new System.Collections.Generic.Stack<int>();
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++)
            if (nms[r, c] > hi && o[r, c] == 0) {
               o[r, c] = 255;
               st.Push(r * w + c);
               while (st.Count > 0) {
                  int p = st.Pop(), pr = p / w, pc = p % w;
                  for (int i = -1; i <= 1; i++)
                     for (int j = -1; j <= 1; j++) {
                        int qr = pr + i, qc = pc + j;
                        if (qr < 0 || qc < 0 || qr >= h || qc >= w || o[qr, qc] != 0 || nms[qr, qc] <= lo) continue;
                        o[qr, qc] = 255;
                        st.Push(qr * w + qc);
                     }
               }
            }
      return Out(o);
   }

   // ---- Fourier-domain filters ----

   static Complex[,] Fft2(double[,] a)
   {
      int h = R(a), w = C(a);
      Complex[,] f = new Complex[h, w];
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++) f[r, c] = a[r, c];
      Transform(f, false);
      return f;
   }

   static void Transform(Complex[,] f, bool inverse)
   {
      int h = f.GetLength(0), w = f.GetLength(1);
      Complex[] row = new Complex[w], col = new Complex[h];
      for (int r = 0; r < h; r++) {
         for (int c = 0; c < w; c++) row[c] = f[r, c];
         if (inverse) MathNet.Numerics.IntegralTransforms.Fourier.Inverse(row, FourierOptions.AsymmetricScaling); else MathNet.Numerics.IntegralTransforms.Fourier.Forward(row, FourierOptions.AsymmetricScaling);
         for (int c = 0; c < w; c++) f[r, c] = row[c];
      }
      for (int c = 0; c < w; c++) {
         for (int r = 0; r < h; r++) col[r] = f[r, c];
         if (inverse) MathNet.Numerics.IntegralTransforms.Fourier.Inverse(col, FourierOptions.AsymmetricScaling); else MathNet.Numerics.IntegralTransforms.Fourier.Forward(col, FourierOptions.AsymmetricScaling);
         for (int r = 0; r < h; r++) f[r, c] = col[r];
      }
   }

   /// <summary>The signed frequency (cycles per pixel) of index i of n.</summary>
   static double Freq(int i, int n)
   {
      return (i <= n / 2 ? i : i - n) / (double)n;
   }

   /// <summary>
   /// a filtered by the transfer function H(u, v) of the row and column frequencies; with eps
   /// given, divided by it instead, regularised: conj(H) / (|H|^2 + eps).
   /// </summary>
   static double[,] Filter(double[,] a, Func<double, double, Complex> H, double? eps)
   {
      Complex[,] f = Fft2(a);
      int h = R(a), w = C(a);
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++) {
            Complex t = H(Freq(r, h), Freq(c, w));
            f[r, c] *= eps == null ? t : Complex.Conjugate(t) / (t.Magnitude * t.Magnitude + eps.Value);
         }
      Transform(f, true);
      double[,] o = new double[h, w];
      for (int r = 0; r < h; r++)
         for (int c = 0; c < w; c++) o[r, c] = f[r, c].Real;
      return o;
   }

   static Func<double, double, Complex> GaussH(double s)
   {
      return (u, v) => Math.Exp(-2 * Math.PI * Math.PI * s * s * (u * u + v * v));
   }

   static double[,] Gauss(double[,] a, double s) { return Filter(a, GaussH(s), null); }

   /// <summary>The transfer function of kernel K with its element (0, 0) at the origin, at M's size.</summary>
   static Func<double, double, Complex> KernelH(double[,] k, int h, int w, uint arg)
   {
      if (R(k) > h || C(k) > w) AppException.Raise("kernel larger than image", arg);
      double[,] p = new double[h, w];
      for (int r = 0; r < R(k); r++)
         for (int c = 0; c < C(k); c++) p[r, c] = k[r, c];
      Complex[,] f = Fft2(p);
      return (u, v) => f[(int)Math.Round((u + 1) * h) % h, (int)Math.Round((v + 1) * w) % w];
   }

   /// <summary>The circular convolution with a Gaussian of deviation sigma pixels.</summary>
   public static object gaussconv(object M, object sigma) { return Out(Gauss(Img(M, 1), Num(sigma, 2))); }

   /// <summary>gaussconv undone, regularised by eps.</summary>
   public static object gaussdeconv(object M, object sigma, object eps) { return Out(Filter(Img(M, 1), GaussH(Num(sigma, 2)), Num(eps, 3))); }

   /// <summary>The circular convolution with the kernel K (its element (0, 0) at the origin).</summary>
   public static object matconv(object M, object K)
   {
      double[,] a = Img(M, 1);
      return Out(Filter(a, KernelH(Img(K, 2), R(a), C(a), 2), null));
   }

   public static object matdeconv(object M, object K, object eps)
   {
      double[,] a = Img(M, 1);
      return Out(Filter(a, KernelH(Img(K, 2), R(a), C(a), 2), Num(eps, 3)));
   }

   /// <summary>M filtered by the transfer function f(u, v), u and v the frequencies (cycles per pixel, -1/2..1/2) along the columns and the rows.</summary>
   public static object funconv(object M, Function f) { return Out(Filter(Img(M, 1), (u, v) => Call(f, u, v), null)); }

   public static object funcdeconv(object M, Function f, object eps) { return Out(Filter(Img(M, 1), (u, v) => Call(f, u, v), Num(eps, 3))); }
}
}
