using System;
using Mpl.Run;
using Mcd;

namespace Elveno
{
/// <summary>
/// Local cosine transforms: the data are folded about each block boundary (an orthogonal rotation
/// of the e values on each side, by the rising cutoff) and each block then goes through an
/// orthonormal DCT-IV. Boundaries are periodic. The cosine packet table has the layout of wpt's.
/// </summary>
public partial struct Wavelets
{
   /// <summary>Folds (or unfolds) x about boundary p with radius e; r(t), t in (-1, 1), the cutoff.</summary>
   static void Fold(double[] x, int p, int e, Func<double, double> r, bool forward)
   {
      int n = x.Length;
      for (int t = 0; t < e; t++) {
         double u = (t + 0.5) / e, s = r(u), c = r(-u), norm = Math.Sqrt(s * s + c * c);
         s /= norm; c /= norm;
         int i = (p + t) % n, j = ((p - 1 - t) % n + n) % n;
         double a = x[i], b = x[j];
         if (forward) { x[i] = s * a + c * b; x[j] = s * b - c * a; }
         else { x[i] = s * a - c * b; x[j] = c * a + s * b; }
      }
   }

   static double SineCutoff(double t)
   {
      return t <= -1 ? 0 : t >= 1 ? 1 : Math.Sin(Math.PI / 4 * (1 + Math.Sin(Math.PI / 2 * t)));
   }

   /// <summary>The orthonormal DCT-IV (its own inverse) of x[s .. s+len).</summary>
   static void Dct4(double[] x, int s, int len)
   {
      double[] y = new double[len];
      double a = Math.Sqrt(2.0 / len);
      for (int k = 0; k < len; k++) {
         double sum = 0;
         for (int i = 0; i < len; i++) sum += x[s + i] * Math.Cos(Math.PI / len * (i + 0.5) * (k + 0.5));
         y[k] = a * sum;
      }
      Array.Copy(y, 0, x, s, len);
   }

   static double[] Lct(double[] x, int[] starts, int[] lens, int e, Func<double, double> r, bool forward)
   {
      x = (double[])x.Clone();
      if (forward) foreach (int p in starts) Fold(x, p, e, r, true);
      for (int b = 0; b < starts.Length; b++) Dct4(x, starts[b], lens[b]);
      if (!forward) foreach (int p in starts) Fold(x, p, e, r, false);
      return x;
   }

   /// <summary>
   /// The cosine packet table of v (n = 2^m values) over L levels: level j folds about the
   /// boundaries of 2^j blocks of n/2^j with the sine cutoff of radius n/2^(L+1).
   /// </summary>
   public static object cpt(object v, object levels)
   {
      int L;
      double[] x = Signal(v, levels, out L);
      int n = x.Length, e = (n >> L) / 2;
      double[][] t = new double[L + 1][];
      for (int j = 0; j <= L; j++) {
         int len = n >> j;
         int[] starts = new int[1 << j], lens = new int[1 << j];
         for (int k = 0; k < starts.Length; k++) { starts[k] = k * len; lens[k] = len; }
         t[j] = Lct(x, starts, lens, e, SineCutoff, true);
      }
      return Table(t, v);
   }

   /// <summary>
   /// The inverse of cpt (tbl, basis, L): the signal from the coefficients of a basis of a cosine
   /// packet table made over L levels; c is that table, or the basis coefficients one after the
   /// other (as extract_basis gives them).
   /// </summary>
   public static object icpt(object c, object basis, object levels)
   {
      MatVal m = Matrix2(c, 1);
      int L = Int(levels, 3);
      double[] x;
      if (m.Cols > 1) {
         if (m.Cols != L + 1) AppException.Raise("must be a table of " + (L + 1) + " columns", 1);
         x = ((MatVal)extract_basis(c, basis)).real_column(0);
      } else x = m.real_column(0);
      int n = x.Length;
      if (n < 2 || (n & (n - 1)) != 0 || L < 0 || (n >> L) < 1) AppException.Raise("too many levels for the data", 3);
      int[][] b = Basis(basis, new MatVal(n, L + 1), 2);
      int[] starts = new int[b.Length], lens = new int[b.Length];
      for (int i = 0, s = 0; i < b.Length; i++) { starts[i] = s; lens[i] = n >> b[i][0]; s += lens[i]; }
      return Column(Lct(x, starts, lens, (n >> L) / 2, SineCutoff, false), c);
   }

   static Func<double, double> Cutoff(Function r) { return t => Call(r, t); }

   static int[] Blocks(int n, object m, uint arg, out int[] lens)
   {
      int len = Int(m, arg);
      if (len < 1 || n % len != 0) AppException.Raise("must divide the number of values", arg);
      int[] starts = new int[n / len];
      lens = new int[n / len];
      for (int k = 0; k < starts.Length; k++) { starts[k] = k * len; lens[k] = len; }
      return starts;
   }

   /// <summary>
   /// The local cosine transform of v in blocks of m values, folded with radius m/2 by the rising
   /// cutoff r (r(t)^2 + r(-t)^2 = 1, 0 below t = -1, 1 above t = 1): block b's coefficients
   /// are the values from b m on.
   /// </summary>
   public static object lct(object v, object m, Function r)
   {
      double[] x = Vector(v, 1);
      int[] lens, starts = Blocks(x.Length, m, 2, out lens);
      return Column(Lct(x, starts, lens, lens[0] / 2, Cutoff(r), true), v);
   }

   /// <summary>
   /// The inverse of lct (c, m, k, r), from the first k coefficients of each block of m (k &gt;= m
   /// keeps them all, a smaller k drops the upper frequencies of every block).
   /// </summary>
   public static object ilct(object c, object m, object k, Function r)
   {
      double[] x = Vector(c, 1);
      int[] lens, starts = Blocks(x.Length, m, 2, out lens);
      int keep = Int(k, 3);
      if (keep < 0) AppException.Raise("must be a count of coefficients", 3);
      for (int b = 0; b < starts.Length; b++)
         for (int i = keep; i < lens[b]; i++) x[starts[b] + i] = 0;
      return Column(Lct(x, starts, lens, lens[0] / 2, Cutoff(r), false), c);
   }
}
}
