using System;
using System.Collections.Generic;
using System.Linq;
using Mpl.Run;
using Mcd;
using LA = MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Distributions;

namespace Elveno
{
/// <summary>
/// The design of experiments functions the built-in table binds: full and two-level fractional
/// factorial designs (generators found by a search for the highest resolution), their aliases and
/// fold-overs, blocking, Plackett-Burman, Taguchi orthogonal arrays, central composite (Box-Wilson)
/// and Box-Behnken designs; effects, screening and analysis of variance of two-level designs;
/// polynomial and general multivariate regression; Pareto and box plot data.
/// Two-level factors are coded -1 and +1, factors of more levels 1, 2, ..., L; runs are rows.
/// Factor labels are A, B, ..., skipping I (the identity of the defining relation).
/// </summary>
public partial struct Sixsigma
{
   static double Num(object a, uint arg) { return ((DimVal)a).asReal(arg); }

   static double Num(object a, double def, uint arg) { return a == null ? def : Num(a, arg); }

   static int Int(object a, uint arg)
   {
      double d = Num(a, arg);
      if (d != Math.Floor(d)) AppException.Raise("must be an integer", arg);
      return (int)d;
   }

   static int Int(object a, int def, uint arg) { return a == null ? def : Int(a, arg); }

   static LA.Matrix<double> Mat(object a, uint arg)
   {
      MatVal m = ((DimVal)a).asMatrix(arg);
      if (!m.IsUniformScalar) AppException.Raise("must be scalar matrix", arg);
      m.assertRealMatrix(arg);
      return LA.Matrix<double>.Build.Dense(m.Rows, m.Cols, m.PackReal());
   }

   static double[] Vec(object a, uint arg)
   {
      var m = Mat(a, arg);
      if (m.RowCount != 1 && m.ColumnCount != 1) AppException.Raise("must be vector", arg);
      return m.ToColumnMajorArray();
   }

   static MatVal To(double[,] a)
   {
      int n = a.GetLength(0), c = a.GetLength(1);
      MatVal r = new MatVal(n, c);
      for (int i = 0; i < n; i++)
         for (int j = 0; j < c; j++) r.set_real(i, j, a[i, j]);
      return r;
   }

   static MatVal To(LA.Matrix<double> A) { return new MatVal(A.ToColumnMajorArray(), null, A.RowCount, A.ColumnCount); }

   static MatVal Strings(IEnumerable<string> s) { return new MatVal(s.Select(e => (object)new StrVal(e)).ToArray()); }

   /// <summary>
   /// The design with a first column of run numbers 1, 2, ..., N.
   /// </summary>
   static MatVal Numbered(MatVal d)
   {
      MatVal r = new MatVal(d.Rows, d.Cols + 1);
      for (int i = 0; i < d.Rows; i++) {
         r.set_real(i, 0, i + 1);
         for (int j = 0; j < d.Cols; j++) r.set_real(i, j + 1, d.get_real(i, j));
      }
      return r;
   }

   static int Bits(int m) { int c = 0; for (; m != 0; m &= m - 1) c++; return c; }

   static string Letter(int j) { return ((char)('A' + j + (j >= 8 ? 1 : 0))).ToString(); }

   static string Label(int mask)
   {
      string s = "";
      for (int j = 0; mask != 0; j++, mask >>= 1) if ((mask & 1) != 0) s += Letter(j);
      return s;
   }

   static void Factors(int k, uint arg)
   {
      if (k < 1 || k > 25) AppException.Raise("must be between 1 and 25", arg);
   }

   // ---- full factorials ----

   /// <summary>
   /// All combinations of the levels, the first factor changing fastest (standard order).
   /// </summary>
   static double[,] Full(int[] levels)
   {
      int n = 1;
      foreach (int l in levels) {
         if (l < 2) AppException.Raise("every factor needs at least two levels", 1);
         n *= l;
         if (n > 1 << 20) AppException.Raise("too many runs", 1);
      }
      double[,] d = new double[n, levels.Length];
      for (int i = 0; i < n; i++)
         for (int j = 0, r = i; j < levels.Length; r /= levels[j], j++) {
            int v = r % levels[j];
            d[i, j] = levels[j] == 2 ? 2 * v - 1 : v + 1;
         }
      return d;
   }

   /// <summary>
   /// fullfact(k, L): the full factorial design of k factors at L levels each (L = 2 when not given);
   /// k may instead be a vector of the level counts of each factor.
   /// </summary>
   public static MatVal fullfact(object k, object L)
   {
      MatVal m = k as MatVal;
      int[] levels;
      if (m != null && m.Isize > 1) levels = Vec(k, 1).Select(e => (int)e).ToArray();
      else {
         int n = Int(k, 1);
         Factors(n, 1);
         levels = Enumerable.Repeat(Int(L, 2, 2), n).ToArray();
      }
      return To(Full(levels));
   }

   /// <summary>
   /// fullfact2(k, L): fullfact with a first column of run numbers.
   /// </summary>
   public static MatVal fullfact2(object k, object L) { return Numbered(fullfact(k, L)); }

   // ---- two-level fractional factorials ----

   /// <summary>
   /// Searches count words, word(c, i) built from the i-th chosen candidate c (candidates taken in
   /// order), such that every product of the words has at least minLength letters. Null when none
   /// is found within the search's budget (of word comparisons).
   /// </summary>
   static int[] Search(int[] cands, int count, int minLength, Func<int, int, int> word)
   {
      int[] chosen = new int[count];
      long budget = 5000000;
      List<int> group = new List<int> { 0 };
      Func<int, int, bool> dfs = null;
      dfs = (pos, from) => {
         if (pos == count) return true;
         for (int c = from; c <= cands.Length - (count - pos); c++) {
            if ((budget -= group.Count) < 0) return false;
            int w = word(cands[c], pos);
            if (group.Any(g => Bits(g ^ w) < minLength)) continue;
            int size = group.Count;
            for (int g = 0; g < size; g++) group.Add(group[g] ^ w);
            chosen[pos] = cands[c];
            if (dfs(pos + 1, c + 1)) return true;
            group.RemoveRange(size, size);
         }
         return false;
      };
      return dfs(0, 0) ? chosen : null;
   }

   /// <summary>
   /// The generators (products of the b = log2(runs) base factors) of the k - b added factors of the
   /// highest resolution found; resolution is int.MaxValue for a full factorial.
   /// </summary>
   static int[] Generators(int k, int runs, out int resolution, uint arg)
   {
      Factors(k, 1);
      int b = 0;
      while (1 << b < runs) b++;
      if (1 << b != runs || b < 1) AppException.Raise("the number of runs must be a power of 2", arg);
      if (b > k) AppException.Raise("more runs than the full factorial", arg);
      int e = k - b;
      resolution = int.MaxValue;
      if (e == 0) return new int[0];
      int[] cands = Enumerable.Range(1, (1 << b) - 1).Where(m => Bits(m) >= 2).OrderByDescending(Bits).ThenBy(m => m).ToArray();
      if (e > cands.Length) AppException.Raise("too many factors for this number of runs", arg);
      // products of an odd number of base factors first: they alone give resolution IV to the most factors
      int[] odd = cands.OrderBy(m => 1 - Bits(m) % 2).ToArray();
      for (int r = b + 1; r >= 3; r--)
         foreach (int[] order in new[] { cands, odd }) {
            int[] g = Search(order, e, r, (c, i) => c | 1 << (b + i));
            if (g != null) { resolution = r; return g; }
         }
      resolution = 3;
      return cands.Take(e).ToArray();
   }

   static double[,] Fraction(int k, int runs, int[] gens)
   {
      int b = k - gens.Length;
      double[,] d = new double[runs, k];
      for (int i = 0; i < runs; i++) {
         for (int j = 0; j < b; j++) d[i, j] = ((i >> j) & 1) == 1 ? 1 : -1;
         for (int g = 0; g < gens.Length; g++) {
            double v = 1;
            for (int j = 0; j < b; j++) if ((gens[g] >> j & 1) != 0) v *= d[i, j];
            d[i, b + g] = v;
         }
      }
      return d;
   }

   static int Runs(int k, object runs) { return runs == null ? 1 << Math.Max(1, k - 1) : Int(runs, 2); }

   /// <summary>
   /// fractfact(k, runs): the two-level fractional factorial design of k factors in runs runs (a power
   /// of 2; the half fraction when not given), of the highest resolution the generator search finds:
   /// the first log2(runs) factors form a full factorial, each other one the product of some of them.
   /// </summary>
   public static MatVal fractfact(object k, object runs)
   {
      int n = Int(k, 1), r = Runs(n, runs), res;
      return To(Fraction(n, r, Generators(n, r, out res, 2)));
   }

   /// <summary>
   /// fractfact2(k, runs): fractfact with a first column of run numbers.
   /// </summary>
   public static MatVal fractfact2(object k, object runs) { return Numbered(fractfact(k, runs)); }

   static double[] Pair(object v, uint arg)
   {
      double[] p = Vec(v, arg);
      if (p.Length != 2) AppException.Raise("must have two elements", arg);
      return p;
   }

   /// <summary>
   /// fractruns(v), v = [k, R]: the fewest runs of a two-level fractional factorial of k factors with
   /// resolution at least R.
   /// </summary>
   public static NumVal fractruns(object v)
   {
      double[] p = Pair(v, 1);
      int k = (int)p[0], res;
      Factors(k, 1);
      for (int b = 1; b <= k; b++) {
         if (k - b > (1 << b) - 1 - b) continue;
         Generators(k, 1 << b, out res, 1);
         if (res >= p[1]) return new NumVal(1 << b);
      }
      return new NumVal(1 << k);
   }

   /// <summary>
   /// fractresoln(v), v = [k, runs]: the resolution of fractfact(k, runs) (infinity for a full factorial).
   /// </summary>
   public static NumVal fractresoln(object v)
   {
      double[] p = Pair(v, 1);
      int res;
      Generators((int)p[0], (int)p[1], out res, 1);
      return new NumVal(res == int.MaxValue ? double.PositiveInfinity : res);
   }

   /// <summary>
   /// All products of the words (the defining relation's group, identity first).
   /// </summary>
   static List<int> Group(IEnumerable<int> words)
   {
      List<int> g = new List<int> { 0 };
      foreach (int w in words) {
         int n = g.Count;
         for (int i = 0; i < n; i++) g.Add(g[i] ^ w);
      }
      return g;
   }

   /// <summary>
   /// The effects of up to order m of k factors: main effects, then two-factor interactions and so on,
   /// each order in lexicographic order.
   /// </summary>
   static List<int> EffectMasks(int k, int m)
   {
      List<int> r = new List<int>();
      for (int o = 1; o <= Math.Min(m, k); o++)
         r.AddRange(Enumerable.Range(1, (1 << k) - 1).Where(x => Bits(x) == o).OrderBy(Label, StringComparer.Ordinal));
      return r;
   }

   /// <summary>
   /// fractalias(k, runs, m): the alias structure of fractfact(k, runs): first the defining relation
   /// "I = ...", then for each effect of up to m factors (m = 2 when not given) not listed yet, the
   /// effect and its aliases of up to m factors, "A = BCD" style, one string each.
   /// </summary>
   public static MatVal fractalias(object k, object runs, object m)
   {
      int n = Int(k, 1), r = Int(runs, 2), order = Int(m, 2, 3), res;
      int[] gens = Generators(n, r, out res, 2);
      int b = n - gens.Length;
      List<int> group = Group(gens.Select((g, i) => g | 1 << (b + i)));
      List<string> lines = new List<string> { "I" + string.Concat(group.Skip(1).OrderBy(Bits).ThenBy(Label).Select(w => " = " + Label(w))) };
      HashSet<int> done = new HashSet<int>();
      foreach (int e in EffectMasks(n, order)) {
         if (done.Contains(e)) continue;
         var al = group.Select(w => w ^ e).Where(a => Bits(a) <= order).OrderBy(Bits).ThenBy(Label, StringComparer.Ordinal).ToList();
         foreach (int a in al) done.Add(a);
         lines.Add(string.Join(" = ", al.Select(Label)));
      }
      return Strings(lines);
   }

   /// <summary>
   /// foldover(D, c): D followed by its runs with every sign reversed; with c given, only factor c
   /// (counted from 1) reversed.
   /// </summary>
   public static MatVal foldover(object D, object c)
   {
      var d = Mat(D, 1);
      int col = Int(c, 0, 2);
      if (col < 0 || col > d.ColumnCount) AppException.Raise("no such factor", 2);
      var f = d.Clone();
      if (col == 0) f = -f;
      else f.SetColumn(col - 1, -d.Column(col - 1));
      return To(d.Stack(f));
   }

   /// <summary>
   /// The columns coded -1 (their smallest value) and +1 (their largest).
   /// </summary>
   static LA.Matrix<double> Coded(object D, uint arg)
   {
      var d = Mat(D, arg);
      for (int j = 0; j < d.ColumnCount; j++) {
         double lo = d.Column(j).Minimum(), hi = d.Column(j).Maximum();
         if (hi == lo) AppException.Raise("every factor must have two levels", arg);
         d.SetColumn(j, d.Column(j).Map(x => (2 * x - hi - lo) / (hi - lo)));
      }
      return d;
   }

   static double[] Column(LA.Matrix<double> d, int mask)
   {
      double[] v = Enumerable.Repeat(1.0, d.RowCount).ToArray();
      for (int j = 0; j < d.ColumnCount; j++)
         if ((mask >> j & 1) != 0) for (int i = 0; i < v.Length; i++) v[i] *= d[i, j];
      return v;
   }

   /// <summary>
   /// Block(D, b): the two-level design D with a last column of block numbers 1 .. 2^b, the blocks
   /// confounded with the interactions of the most factors the search finds.
   /// </summary>
   public static MatVal Block(object D, object b)
   {
      var d = Coded(D, 1);
      int k = d.ColumnCount, nb = Int(b, 2);
      if (k > 20) AppException.Raise("too many factors", 1);
      if (nb < 1 || nb >= k) AppException.Raise("must be between 1 and the number of factors less 1", 2);
      int[] cands = Enumerable.Range(1, (1 << k) - 1).Where(m => Bits(m) >= 2).OrderByDescending(Bits).ThenBy(m => m).ToArray();
      int[] gens = null;
      for (int r = k; r >= 2 && gens == null; r--) gens = Search(cands, nb, r, (c, i) => c);
      if (gens == null) AppException.Raise("cannot make that many blocks", 2);
      var res = d.Append(LA.Matrix<double>.Build.Dense(d.RowCount, 1, 1.0));
      res.SetSubMatrix(0, 0, Mat(D, 1));
      for (int g = 0; g < nb; g++) {
         double[] v = Column(d, gens[g]);
         for (int i = 0; i < v.Length; i++) if (v[i] > 0) res[i, k] += 1 << g;
      }
      return To(res);
   }

   /// <summary>
   /// randomize(D): the runs (rows) of D in random order.
   /// </summary>
   public static MatVal randomize(object D)
   {
      var d = Mat(D, 1);
      Random rnd = new Random();
      int[] p = Enumerable.Range(0, d.RowCount).OrderBy(i => rnd.Next()).ToArray();
      return To(LA.Matrix<double>.Build.Dense(d.RowCount, d.ColumnCount, (i, j) => d[p[i], j]));
   }

   // ---- Plackett-Burman and Taguchi ----

   static bool Prime(int p)
   {
      if (p < 2) return false;
      for (int i = 2; i * i <= p; i++) if (p % i == 0) return false;
      return true;
   }

   /// <summary>
   /// A Hadamard matrix of order n, its first column all +1: Sylvester's doubling and Paley's
   /// construction from the quadratic residues of a prime p = n - 1 = 3 (mod 4); null when neither gives n.
   /// </summary>
   static double[,] Hadamard(int n)
   {
      double[,] h = null;
      if (n == 1) h = new double[,] { { 1 } };
      else if (Prime(n - 1) && (n - 1) % 4 == 3) {
         int p = n - 1;
         bool[] sq = new bool[p];
         for (int i = 1; i < p; i++) sq[i * i % p] = true;
         h = new double[n, n];
         for (int j = 0; j < n; j++) h[0, j] = 1;
         for (int i = 1; i < n; i++) {
            h[i, 0] = -1;
            for (int j = 1; j < n; j++) h[i, j] = i == j ? 1 : sq[((j - i) % p + p) % p] ? 1 : -1;
         }
      } else if (n % 2 == 0) {
         double[,] g = Hadamard(n / 2);
         if (g == null) return null;
         int m = n / 2;
         h = new double[n, n];
         for (int i = 0; i < m; i++)
            for (int j = 0; j < m; j++) {
               h[i, j] = h[i, j + m] = h[i + m, j] = g[i, j];
               h[i + m, j + m] = -g[i, j];
            }
      } else return null;
      for (int i = 0; i < n; i++) {
         double s = h[i, 0];
         for (int j = 0; j < n; j++) h[i, j] *= s;
      }
      return h;
   }

   static double[,] Columns(double[,] h, int from, int count, Func<double, double> f)
   {
      double[,] d = new double[h.GetLength(0), count];
      for (int i = 0; i < d.GetLength(0); i++)
         for (int j = 0; j < count; j++) d[i, j] = f(h[i, from + j]);
      return d;
   }

   /// <summary>
   /// PlackettBurman(k): the Plackett-Burman screening design of k two-level factors, in the fewest
   /// runs (a multiple of 4 above k) for which a Hadamard matrix is constructed.
   /// </summary>
   public static MatVal PlackettBurman(object k)
   {
      int n = Int(k, 1);
      if (n < 1 || n > 1000) AppException.Raise("must be between 1 and 1000", 1);
      for (int runs = (n / 4 + 1) * 4; ; runs += 4) {
         double[,] h = Hadamard(runs);
         if (h != null) return To(Columns(h, 1, n, x => x));
      }
   }

   /// <summary>
   /// The orthogonal array of q^b runs (q prime) and (q^b - 1) / (q - 1) columns of levels 1 .. q:
   /// column c holds sum c_i a_i mod q, a the run's digits in base q (the first the slowest).
   /// </summary>
   static double[,] Array(int q, int b)
   {
      int n = (int)Math.Pow(q, b);
      List<int[]> cols = new List<int[]>();
      for (int j = 0; j < b; j++)
         for (int v = 0; v < (int)Math.Pow(q, j); v++) {
            int[] c = new int[b];
            for (int i = 0, r = v; i < j; i++, r /= q) c[j - 1 - i] = r % q;
            c[j] = 1;
            cols.Add(c);
         }
      double[,] d = new double[n, cols.Count];
      for (int r = 0; r < n; r++)
         for (int k = 0; k < cols.Count; k++) {
            int s = 0;
            for (int i = 0, x = r; i < b; i++, x /= q) s += cols[k][b - 1 - i] * (x % q);
            d[r, k] = s % q + 1;
         }
      return d;
   }

   static double[,] Orthogonal(int runs, int q, uint arg)
   {
      if (q == 2 && runs % 4 == 0 && (runs & (runs - 1)) != 0) {
         double[,] h = Hadamard(runs);
         if (h == null) AppException.Raise("no two-level array of that many runs", arg);
         return Columns(h, 1, runs - 1, x => x > 0 ? 2 : 1);
      }
      if (!Prime(q)) AppException.Raise("the number of levels must be prime", arg + 1);
      int b = 0;
      for (int n = 1; n < runs; n *= q) b++;
      if ((int)Math.Pow(q, b) != runs || b < 2) AppException.Raise("the number of runs must be a power (at least the square) of the number of levels", arg);
      return Array(q, b);
   }

   /// <summary>
   /// Taguchi(runs, q): the Taguchi orthogonal array L(runs) of q-level factors (levels 1 .. q):
   /// runs = q^b for a prime q (L4, L8, L9, L16, L25, L27, ...), or for q = 2 a multiple of 4 (L12, L20, ...).
   /// </summary>
   public static MatVal Taguchi(object runs, object q) { return To(Orthogonal(Int(runs, 1), Int(q, 2), 1)); }

   /// <summary>
   /// The first k columns of the smallest array of q-level factors with k columns (for a q that is not
   /// prime, the full factorial).
   /// </summary>
   static double[,] Smallest(int q, int k, uint arg)
   {
      if (q < 2) AppException.Raise("must have at least two levels", arg);
      if (k < 1) AppException.Raise("must be a positive integer", arg + 1);
      if (k == 1) return Columns(Full(new[] { q }), 0, 1, x => q == 2 ? (x + 3) / 2 : x);
      if (!Prime(q)) return Full(Enumerable.Repeat(q, k).ToArray());
      int b = 2;
      while ((Math.Pow(q, b) - 1) / (q - 1) < k) b++;
      return Columns(Array(q, b), 0, k, x => x);
   }

   /// <summary>
   /// MixedTaguchi(q1, k1, q2, k2): an orthogonal array of k1 factors at q1 levels and k2 factors at q2
   /// levels (levels 1 .. q): the product of the smallest arrays for each, every run of the first
   /// with every run of the second.
   /// </summary>
   public static MatVal MixedTaguchi(object q1, object k1, object q2, object k2)
   {
      double[,] a = Smallest(Int(q1, 1), Int(k1, 2), 1), b = Smallest(Int(q2, 3), Int(k2, 4), 3);
      int na = a.GetLength(0), nb = b.GetLength(0), ca = a.GetLength(1), cb = b.GetLength(1);
      double[,] d = new double[na * nb, ca + cb];
      for (int i = 0; i < na; i++)
         for (int j = 0; j < nb; j++) {
            for (int c = 0; c < ca; c++) d[i * nb + j, c] = a[i, c];
            for (int c = 0; c < cb; c++) d[i * nb + j, ca + c] = b[j, c];
         }
      return To(d);
   }

   // ---- response surface designs ----

   /// <summary>
   /// BoxBehnken(k): the Box-Behnken design of k &gt;= 3 factors: for each pair of factors the four
   /// runs at their levels -1 and +1, the others at 0, then three centre runs.
   /// </summary>
   public static MatVal BoxBehnken(object k)
   {
      int n = Int(k, 1);
      if (n < 3 || n > 25) AppException.Raise("must be between 3 and 25", 1);
      List<double[]> rows = new List<double[]>();
      for (int a = 0; a < n; a++)
         for (int b = a + 1; b < n; b++)
            for (int s = 0; s < 4; s++) {
               double[] r = new double[n];
               r[a] = s % 2 == 0 ? -1 : 1;
               r[b] = s < 2 ? -1 : 1;
               rows.Add(r);
            }
      for (int c = 0; c < 3; c++) rows.Add(new double[n]);
      return To(LA.Matrix<double>.Build.DenseOfRowArrays(rows));
   }

   /// <summary>
   /// BoxWilson(k, alpha, nc, inscribed): the central composite design of k factors: the 2^k factorial
   /// runs at -1 and +1, the 2k axial runs at -alpha and +alpha (alpha = (2^k)^(1/4), rotatable, when
   /// not given), and nc centre runs (1 when not given); inscribed scales the design by 1 / alpha so
   /// the axial runs come at -1 and +1.
   /// </summary>
   public static MatVal BoxWilson(object k, object alpha, object nc, bool inscribed)
   {
      int n = Int(k, 1);
      if (n < 2 || n > 20) AppException.Raise("must be between 2 and 20", 1);
      double a = Num(alpha, Math.Pow(1 << n, 0.25), 2);
      int c = Int(nc, 1, 3);
      if (!(a > 0)) AppException.Raise("must be positive", 2);
      if (c < 0) AppException.Raise("must not be negative", 3);
      var f = LA.Matrix<double>.Build.DenseOfArray(Full(Enumerable.Repeat(2, n).ToArray()));
      var ax = LA.Matrix<double>.Build.Dense(2 * n, n);
      for (int j = 0; j < n; j++) {
         ax[2 * j, j] = -a;
         ax[2 * j + 1, j] = a;
      }
      var d = f.Stack(ax).Stack(LA.Matrix<double>.Build.Dense(c, n));
      return To(inscribed ? d / a : d);
   }

   /// <summary>
   /// BoxWilson2(k, alpha, nc, inscribed): BoxWilson with a first column of run numbers.
   /// </summary>
   public static MatVal BoxWilson2(object k, object alpha, object nc, bool inscribed) { return Numbered(BoxWilson(k, alpha, nc, inscribed)); }

   // ---- effects and their analysis ----

   /// <summary>
   /// DoeLabel(k, m): the labels of the effects of up to m of k factors, in the order of Effects:
   /// "A", "B", ..., then "AB", "AC", ... .
   /// </summary>
   public static MatVal DoeLabel(object k, object m)
   {
      int n = Int(k, 1);
      Factors(n, 1);
      return Strings(EffectMasks(n, Int(m, 2)).Select(Label));
   }

   /// <summary>
   /// The design coded -1/+1 and the responses, a row of replicates for each run.
   /// </summary>
   static void Experiment(object D, object y, out LA.Matrix<double> d, out LA.Matrix<double> Y)
   {
      d = Coded(D, 1);
      Y = Mat(y, 2);
      if (Y.ColumnCount == d.RowCount && Y.RowCount == 1) Y = Y.Transpose();
      if (Y.RowCount != d.RowCount) AppException.Raise("must have one row for each run", 2);
      if (d.ColumnCount > 25) AppException.Raise("too many factors", 1);
   }

   static double[] EffectValues(LA.Matrix<double> d, LA.Matrix<double> Y, List<int> masks)
   {
      double[] mean = Enumerable.Range(0, Y.RowCount).Select(i => Y.Row(i).Average()).ToArray();
      return masks.Select(m => {
         double[] x = Column(d, m);
         double plus = x.Sum(v => v > 0 ? 1.0 : 0), minus = x.Sum(v => v < 0 ? 1.0 : 0), s = 0;
         for (int i = 0; i < x.Length; i++) if (x[i] != 0) s += x[i] * mean[i] / (x[i] > 0 ? plus : minus);
         return s;
      }).ToArray();
   }

   /// <summary>
   /// Effects(D, y, m): the effects (mean response at the factor's high level less the mean at its low
   /// level) of the two-level design D with responses y (a row of replicates for each run), for every
   /// effect of up to m factors (m = 2 when not given), in the order of DoeLabel.
   /// </summary>
   public static MatVal Effects(object D, object y, object m)
   {
      LA.Matrix<double> d, Y;
      Experiment(D, y, out d, out Y);
      return new MatVal(EffectValues(d, Y, EffectMasks(d.ColumnCount, Int(m, 2, 3))));
   }

   /// <summary>
   /// effectsgraph(E): the half-normal plot of the effects E: rows [place of the effect in E counted
   /// from 0, |effect|, half-normal quantile], in increasing order of |effect|.
   /// </summary>
   public static MatVal effectsgraph(object E)
   {
      double[] e = Vec(E, 1);
      int[] p = Enumerable.Range(0, e.Length).OrderBy(i => Math.Abs(e[i])).ToArray();
      double[,] r = new double[e.Length, 3];
      for (int i = 0; i < p.Length; i++) {
         r[i, 0] = p[i];
         r[i, 1] = Math.Abs(e[p[i]]);
         r[i, 2] = Normal.InvCDF(0, 1, 0.5 + 0.5 * (i + 0.5) / e.Length);
      }
      return To(r);
   }

   /// <summary>
   /// Pareto(v): the Pareto chart of v: rows [place in v counted from 0, value, cumulative percentage of
   /// the total of |v|], in decreasing order of |value|.
   /// </summary>
   public static MatVal Pareto(object v)
   {
      double[] e = Vec(v, 1);
      double total = e.Sum(x => Math.Abs(x)), cum = 0;
      int[] p = Enumerable.Range(0, e.Length).OrderByDescending(i => Math.Abs(e[i])).ToArray();
      double[,] r = new double[e.Length, 3];
      for (int i = 0; i < p.Length; i++) {
         cum += Math.Abs(e[p[i]]);
         r[i, 0] = p[i];
         r[i, 1] = e[p[i]];
         r[i, 2] = total > 0 ? 100 * cum / total : 0;
      }
      return To(r);
   }

   /// <summary>
   /// QuickScreen(D, y, alpha): Lenth's screening of the main effects and two-factor interactions of
   /// the unreplicated two-level design D: rows [effect, effect / PSE, 1 when significant at level
   /// alpha (0.05 when not given), else 0], PSE Lenth's pseudo standard error, t with m/3 degrees of
   /// freedom for m effects.
   /// </summary>
   public static MatVal QuickScreen(object D, object y, object alpha)
   {
      LA.Matrix<double> d, Y;
      Experiment(D, y, out d, out Y);
      double a = Num(alpha, 0.05, 3);
      if (!(a > 0 && a < 1)) AppException.Raise("must be between 0 and 1", 3);
      double[] e = EffectValues(d, Y, EffectMasks(d.ColumnCount, 2));
      double s0 = 1.5 * Median(e.Select(Math.Abs));
      double[] small = e.Select(Math.Abs).Where(x => x < 2.5 * s0).ToArray();
      double pse = 1.5 * (small.Length > 0 ? Median(small) : s0);
      if (!(pse > 0)) AppException.Raise("the effects leave no estimate of their error", 2);
      double t = StudentT.InvCDF(0, 1, e.Length / 3.0, 1 - a / 2);
      double[,] r = new double[e.Length, 3];
      for (int i = 0; i < e.Length; i++) {
         r[i, 0] = e[i];
         r[i, 1] = e[i] / pse;
         r[i, 2] = Math.Abs(e[i] / pse) > t ? 1 : 0;
      }
      return To(r);
   }

   static double Median(IEnumerable<double> v) { return Quantile(v.OrderBy(x => x).ToArray(), 0.5); }

   static double Quantile(double[] s, double q)
   {
      double h = q * (s.Length - 1);
      int k = (int)Math.Floor(h);
      return k + 1 < s.Length ? s[k] + (h - k) * (s[k + 1] - s[k]) : s[k];
   }

   /// <summary>
   /// Anova(D, y, m): the analysis of variance of the two-level design D with responses y (a row of
   /// replicates for each run) for the effects of up to m factors (m = 2 when not given): a row
   /// [df, SS, MS, F, p] for each effect (in the order of DoeLabel), then the error [df, SS, MS] and the
   /// total [df, SS].
   /// </summary>
   public static MatVal Anova(object D, object y, object m)
   {
      LA.Matrix<double> d, Y;
      Experiment(D, y, out d, out Y);
      List<int> masks = EffectMasks(d.ColumnCount, Int(m, 2, 3));
      int n = Y.RowCount * Y.ColumnCount, dfe = n - 1 - masks.Count;
      if (dfe < 1) AppException.Raise("no degrees of freedom are left for the error", 2);
      double mean = Y.Enumerate().Average(), sst = Y.Enumerate().Sum(v => (v - mean) * (v - mean)), ssm = 0;
      double[,] r = new double[masks.Count + 2, 5];
      double[] ss = masks.Select(mk => {
         double[] x = Column(d, mk);
         double sxy = 0, sxx = 0;
         for (int i = 0; i < x.Length; i++)
            for (int j = 0; j < Y.ColumnCount; j++) { sxy += x[i] * (Y[i, j] - mean); sxx += x[i] * x[i]; }
         return sxx > 0 ? sxy * sxy / sxx : 0;
      }).ToArray();
      ssm = ss.Sum();
      double mse = (sst - ssm) / dfe;
      for (int i = 0; i < masks.Count; i++) {
         r[i, 0] = 1;
         r[i, 1] = r[i, 2] = ss[i];
         r[i, 3] = ss[i] / mse;
         r[i, 4] = 1 - FisherSnedecor.CDF(1, dfe, ss[i] / mse);
      }
      int e = masks.Count;
      r[e, 0] = dfe; r[e, 1] = sst - ssm; r[e, 2] = mse; r[e, 3] = r[e, 4] = double.NaN;
      r[e + 1, 0] = n - 1; r[e + 1, 1] = sst; r[e + 1, 2] = r[e + 1, 3] = r[e + 1, 4] = double.NaN;
      return To(r);
   }

   // ---- box plots ----

   static IEnumerable<double[]> DataColumns(object M)
   {
      var m = Mat(M, 1);
      if (m.RowCount == 1) m = m.Transpose();
      return m.EnumerateColumns().Select(c => c.Where(x => !double.IsNaN(x)).OrderBy(x => x).ToArray());
   }

   /// <summary>
   /// boxplot(M): for each column of M (NaN left out), the column [min, first quartile, median, third
   /// quartile, max].
   /// </summary>
   public static MatVal boxplot(object M)
   {
      var cols = DataColumns(M).ToList();
      double[,] r = new double[5, cols.Count];
      for (int j = 0; j < cols.Count; j++) {
         double[] s = cols[j];
         if (s.Length == 0) AppException.Raise("a column holds no numbers", 1);
         for (int i = 0; i < 5; i++) r[i, j] = Quantile(s, i / 4.0);
      }
      return To(r);
   }

   /// <summary>
   /// boxplotgraph(M): for each column of M, the column [lower whisker, first quartile, median, third
   /// quartile, upper whisker, mean, number of outliers], the whiskers at the most extreme values within
   /// 1.5 interquartile ranges of the box, values beyond them outliers.
   /// </summary>
   public static MatVal boxplotgraph(object M)
   {
      var cols = DataColumns(M).ToList();
      double[,] r = new double[7, cols.Count];
      for (int j = 0; j < cols.Count; j++) {
         double[] s = cols[j];
         if (s.Length == 0) AppException.Raise("a column holds no numbers", 1);
         double q1 = Quantile(s, 0.25), q3 = Quantile(s, 0.75), lo = q1 - 1.5 * (q3 - q1), hi = q3 + 1.5 * (q3 - q1);
         r[0, j] = s.Where(x => x >= lo).Min();
         r[1, j] = q1;
         r[2, j] = Quantile(s, 0.5);
         r[3, j] = q3;
         r[4, j] = s.Where(x => x <= hi).Max();
         r[5, j] = s.Average();
         r[6, j] = s.Count(x => x < lo || x > hi);
      }
      return To(r);
   }

   // ---- regression ----

   /// <summary>
   /// The exponents of the monomials of total degree up to n in d variables, by degree.
   /// </summary>
   static List<int[]> Terms(int d, int n)
   {
      List<int[]> t = new List<int[]> { new int[d] };
      for (int deg = 1; deg <= n; deg++) {
         int before = t.Count;
         Action<int[], int, int> add = null;
         add = (e, from, left) => {
            if (left == 0) { t.Add((int[])e.Clone()); return; }
            for (int v = from; v < d; v++) { e[v]++; add(e, v, left - 1); e[v]--; }
         };
         add(new int[d], 0, deg);
      }
      return t;
   }

   static double Monomial(int[] e, double[] x)
   {
      double r = 1;
      for (int v = 0; v < e.Length; v++) r *= Math.Pow(x[v], e[v]);
      return r;
   }

   /// <summary>
   /// Least squares by singular values, those below tol times the largest dropped: the coefficients
   /// and (X'X)^+.
   /// </summary>
   static LA.Vector<double> Solve(LA.Matrix<double> A, LA.Vector<double> y, double tol, out LA.Matrix<double> cov)
   {
      var svd = A.Svd(true);
      double smax = svd.S.Count > 0 ? svd.S[0] : 0;
      var inv = LA.Vector<double>.Build.Dense(A.ColumnCount);
      for (int i = 0; i < svd.S.Count; i++) if (svd.S[i] > tol * smax && svd.S[i] > 0) inv[i] = 1 / svd.S[i];
      var V = svd.VT.Transpose();
      var W = V * LA.Matrix<double>.Build.DenseOfDiagonalVector(inv);
      cov = W * W.Transpose();
      return W * (svd.U.SubMatrix(0, A.RowCount, 0, A.ColumnCount).TransposeThisAndMultiply(y));
   }

   class Fit
   {
      public List<int[]> Terms;
      public LA.Vector<double> Coef;
      public LA.Matrix<double> Cov;
      public double Sse, Sst;
      public int N, Df;
   }

   static Fit PolyFit(double tol, object X, object y, object n)
   {
      var x = Mat(X, 1);
      double[] v = Vec(y, 2);
      if (x.RowCount == 1 && x.ColumnCount == v.Length && v.Length > 1) x = x.Transpose();
      if (x.RowCount != v.Length) AppException.Raise("must have one value for each row of X", 2);
      int deg = Int(n, 3);
      if (deg < 0) AppException.Raise("must not be negative", 3);
      Fit f = new Fit { Terms = Terms(x.ColumnCount, deg), N = v.Length };
      if (f.N <= f.Terms.Count) AppException.Raise("must have more points than terms", 1);
      var A = LA.Matrix<double>.Build.Dense(f.N, f.Terms.Count, (i, j) => Monomial(f.Terms[j], x.Row(i).ToArray()));
      var Y = LA.Vector<double>.Build.DenseOfArray(v);
      f.Coef = Solve(A, Y, tol, out f.Cov);
      f.Sse = (Y - A * f.Coef).DotProduct(Y - A * f.Coef);
      f.Sst = v.Sum(e => (e - v.Average()) * (e - v.Average()));
      f.Df = f.N - f.Terms.Count;
      return f;
   }

   /// <summary>
   /// Polyfit(tol, X, y, n): the polynomial of total degree n in the columns of X (one variable each)
   /// fitted to y by least squares (singular values below tol times the largest dropped), as a
   /// function of a scalar x (one variable) or of a vector of the variables.
   /// </summary>
   public static Function Polyfit(double tol, object X, object y, object n)
   {
      Fit f = PolyFit(tol, X, y, n);
      int d = f.Terms[0].Length;
      return new FunVal(DelegateFunction.make(new F<object, object>(a => {
         double[] x = a is MatVal ? Vec(a, 1) : new[] { Num(a, 1) };
         if (x.Length != d) AppException.Raise("must have " + d + " elements", 1);
         return new NumVal(f.Terms.Select((t, j) => f.Coef[j] * Monomial(t, x)).Sum());
      }), 1));
   }

   /// <summary>
   /// Polyfitc(tol, X, y, n, level): the coefficients of Polyfit's polynomial (the constant first, then
   /// by degree), one row [coefficient, standard error, t, p, lower, upper] each, the limits at the
   /// confidence level (0.95 when not given).
   /// </summary>
   public static MatVal Polyfitc(double tol, object X, object y, object n, object level)
   {
      Fit f = PolyFit(tol, X, y, n);
      double c = Num(level, 0.95, 4), s2 = f.Sse / f.Df, t = StudentT.InvCDF(0, 1, f.Df, (1 + c) / 2);
      if (!(c > 0 && c < 1)) AppException.Raise("must be between 0 and 1", 4);
      double[,] r = new double[f.Coef.Count, 6];
      for (int j = 0; j < f.Coef.Count; j++) {
         double se = Math.Sqrt(s2 * f.Cov[j, j]), tj = f.Coef[j] / se;
         r[j, 0] = f.Coef[j];
         r[j, 1] = se;
         r[j, 2] = tj;
         r[j, 3] = 2 * (1 - StudentT.CDF(0, 1, f.Df, Math.Abs(tj)));
         r[j, 4] = f.Coef[j] - t * se;
         r[j, 5] = f.Coef[j] + t * se;
      }
      return To(r);
   }

   /// <summary>
   /// PolyfitStat(tol, X, y, n, level): the statistics of Polyfit's fit: [R^2, adjusted R^2, standard
   /// error s, F, p of F, lower and upper confidence limits of sigma at the level (0.95 when not given)].
   /// </summary>
   public static MatVal PolyfitStat(double tol, object X, object y, object n, object level)
   {
      Fit f = PolyFit(tol, X, y, n);
      double c = Num(level, 0.95, 4);
      if (!(c > 0 && c < 1)) AppException.Raise("must be between 0 and 1", 4);
      int dfm = f.Terms.Count - 1;
      double r2 = 1 - f.Sse / f.Sst, s2 = f.Sse / f.Df, F = dfm > 0 ? (f.Sst - f.Sse) / dfm / s2 : double.NaN;
      return new MatVal(new[] {
         r2, 1 - (1 - r2) * (f.N - 1) / f.Df, Math.Sqrt(s2), F,
         dfm > 0 ? 1 - FisherSnedecor.CDF(dfm, f.Df, F) : double.NaN,
         Math.Sqrt(f.Sse / ChiSquared.InvCDF(f.Df, (1 + c) / 2)), Math.Sqrt(f.Sse / ChiSquared.InvCDF(f.Df, (1 - c) / 2)) });
   }

   /// <summary>
   /// Multidfit(tol, X, y, F, guess): the parameters p of the model F(x, p) (x a row of X, a scalar when
   /// X has one column) fitted to y by Levenberg-Marquardt least squares from the guess, until the
   /// sum of squares changes by less than tol relative.
   /// </summary>
   public static MatVal Multidfit(double tol, object X, object y, object F, object guess)
   {
      var x = Mat(X, 1);
      double[] v = Vec(y, 2), p = Vec(guess, 4);
      if (x.RowCount == 1 && x.ColumnCount == v.Length && v.Length > 1) x = x.Transpose();
      if (x.RowCount != v.Length) AppException.Raise("must have one value for each row of X", 2);
      Function f = ((DimVal)F).asFunction(3);
      object[] rows = Enumerable.Range(0, x.RowCount).Select(i => x.ColumnCount == 1 ? (object)new NumVal(x[i, 0]) : new MatVal(x.Row(i).ToArray())).ToArray();
      Func<double[], LA.Vector<double>> res = q => LA.Vector<double>.Build.Dense(v.Length, i => v[i] - ((DimVal)f.Call(rows[i], new MatVal((double[])q.Clone()))).asReal(3));
      var r = res(p);
      double s = r.DotProduct(r), mu = 1e-3;
      for (int it = 0; it < 200; it++) {
         var J = LA.Matrix<double>.Build.Dense(v.Length, p.Length);
         for (int k = 0; k < p.Length; k++) {
            double h = 1e-7 * Math.Max(1, Math.Abs(p[k]));
            double[] q = (double[])p.Clone();
            q[k] += h;
            J.SetColumn(k, (r - res(q)) / h);
         }
         var A = J.TransposeThisAndMultiply(J);
         var g = J.TransposeThisAndMultiply(r);
         bool better = false;
         while (mu < 1e12) {
            var step = (A + LA.Matrix<double>.Build.DenseOfDiagonalVector(A.Diagonal() * mu + 1e-300)).Solve(g);
            double[] q = p.Select((e, k) => e + step[k]).ToArray();
            var r1 = res(q);
            double s1 = r1.DotProduct(r1);
            if (s1 < s) {
               better = s - s1 > tol * s;
               p = q; r = r1; s = s1; mu /= 10;
               break;
            }
            mu *= 10;
         }
         if (!better) break;
      }
      return new MatVal(p);
   }
}
}
