using System;
using System.Collections.Generic;
using Mpl.Run;
using Mcd;

namespace Elveno
{
/// <summary>
/// Transform variants, 2-D parts and wavelet packets. The s variants work on the half-sample
/// symmetric extension of the data (v, then v reversed: 2n values, exactly invertible for any
/// filter); the i variants keep each level in place (smooth terms at even, details at odd positions
/// of the stride of that level). A packet table of n = 2^m values over L levels is an n by L+1
/// matrix: column j holds the 2^j nodes of level j in natural order, node k in rows k n/2^j on.
/// A basis is a two-column matrix of (level, node) rows, in the order of their place in the data.
/// A 2-D transform keeps the smooth terms of a level in the top left block; the details of level j
/// (rows r = R/2^j, columns c = C/2^j) are d = 1 the block right of it, 2 below, 3 diagonal.
/// </summary>
public partial struct Wavelets
{
   static double[] Mirror(double[] x)
   {
      double[] y = new double[2 * x.Length];
      for (int i = 0; i < x.Length; i++) y[i] = y[y.Length - 1 - i] = x[i];
      return y;
   }

   static MatVal Table(double[][] cols, object like)
   {
      MatVal r = new MatVal(cols[0].Length, cols.Length);
      for (int c = 0; c < cols.Length; c++)
         for (int i = 0; i < cols[c].Length; i++) r.set_real(i, c, cols[c][i]);
      r.m_dim = DimVal.DimOf(like);
      return r;
   }

   /// <summary>dwt (v, levels L, filter h) of the symmetric extension of v: 2n values.</summary>
   public static object dwts(object v, object levels, object h)
   {
      int L;
      double[] x = Mirror(Signal(v, levels, out L));
      if ((x.Length >> L) < 1) AppException.Raise("too many levels for the data", 2);
      double[][] f = Filter(h, 3);
      for (int k = 0, len = x.Length; k < L; k++, len /= 2) Step(x, len, f, true);
      return Column(x, v);
   }

   /// <summary>The inverse of dwts: the first n of the 2n values that idwt gives back.</summary>
   public static object idwts(object w, object levels, object h)
   {
      int L;
      double[] x = Signal(w, levels, out L);
      double[][] f = Filter(h, 3);
      for (int k = L - 1; k >= 0; k--) Step(x, x.Length >> k, f, false);
      double[] r = new double[x.Length / 2];
      Array.Copy(x, r, r.Length);
      return Column(r, w);
   }

   static void InPlace(double[] x, int L, double[][] f, bool forward)
   {
      for (int k = forward ? 0 : L - 1; forward ? k < L : k >= 0; k += forward ? 1 : -1) {
         int s = 1 << k, len = x.Length >> k, half = len / 2;
         double[] y = new double[len];
         for (int i = 0; i < half; i++) {
            y[forward ? 2 * i : i] = x[2 * i * s];
            y[forward ? 2 * i + 1 : half + i] = x[(2 * i + 1) * s];
         }
         Step(y, len, f, forward);
         for (int i = 0; i < half; i++) {
            x[2 * i * s] = y[forward ? i : 2 * i];
            x[(2 * i + 1) * s] = y[forward ? half + i : 2 * i + 1];
         }
      }
   }

   /// <summary>dwt (v, levels L, filter h) in place: level j's details at odd multiples of 2^(j-1).</summary>
   public static object dwti(object v, object levels, object h)
   {
      int L;
      double[] x = Signal(v, levels, out L);
      InPlace(x, L, Filter(h, 3), true);
      return Column(x, v);
   }

   /// <summary>The inverse of dwti (w, levels L, filter h).</summary>
   public static object idwti(object w, object levels, object h)
   {
      int L;
      double[] x = Signal(w, levels, out L);
      InPlace(x, L, Filter(h, 3), false);
      return Column(x, w);
   }

   // ---- 2-D parts ----

   static MatVal Matrix2(object a, uint arg)
   {
      MatVal m = a as MatVal;
      if (m == null || !m.IsUniformScalar) AppException.Raise("must be scalar matrix", arg);
      m.assertRealMatrix(arg);
      return m;
   }

   /// <summary>The block (row block br, column block bc) of size R/2^j by C/2^j of w.</summary>
   static void Block(MatVal w, int j, int br, int bc, out int r0, out int c0, out int r, out int c)
   {
      r = w.Rows >> j; c = w.Cols >> j;
      if (j < 0 || r < 1 || c < 1) AppException.Raise("level out of range", 2);
      r0 = br * r; c0 = bc * c;
      if (br < 0 || bc < 0 || r0 + r > w.Rows || c0 + c > w.Cols) AppException.Raise("subband out of range", 3);
   }

   static MatVal GetBlock(MatVal w, int j, int br, int bc)
   {
      int r0, c0, r, c;
      Block(w, j, br, bc, out r0, out c0, out r, out c);
      MatVal b = new MatVal(r, c);
      for (int q = 0; q < c; q++)
         for (int p = 0; p < r; p++) b.set_real(p, q, w.get_real(r0 + p, c0 + q));
      b.m_dim = w.m_dim;
      return b;
   }

   static MatVal PutBlock(MatVal w, int j, int br, int bc, object part, uint arg)
   {
      int r0, c0, r, c;
      Block(w, j, br, bc, out r0, out c0, out r, out c);
      MatVal b = Matrix2(part, arg), t = new MatVal(w);
      if (b.Rows != r || b.Cols != c) AppException.Raise("must be " + r + " by " + c, arg);
      for (int q = 0; q < c; q++)
         for (int p = 0; p < r; p++) t.set_real(r0 + p, c0 + q, b.get_real(p, q));
      return t;
   }

   static void Orientation(object d, out int br, out int bc)
   {
      int o = Int(d, 3);
      if (o < 1 || o > 3) AppException.Raise("must be 1, 2 or 3", 3);
      br = o >= 2 ? 1 : 0; bc = o != 2 ? 1 : 0;
   }

   /// <summary>The smooth block of level j (top left R/2^j by C/2^j) of the 2-D transform w.</summary>
   public static object get_smooth2d(object w, object j) { return GetBlock(Matrix2(w, 1), Int(j, 2), 0, 0); }

   /// <summary>w with the smooth block of level j replaced by s.</summary>
   public static object put_smooth2d(object w, object j, object s) { return PutBlock(Matrix2(w, 1), Int(j, 2), 0, 0, s, 3); }

   /// <summary>The details of level j (1 the finest) and orientation d (1, 2, 3) of w.</summary>
   public static object get_detail2d(object w, object j, object d)
   {
      int br, bc;
      Orientation(d, out br, out bc);
      int lj = Int(j, 2);
      if (lj < 1) AppException.Raise("level out of range", 2);
      return GetBlock(Matrix2(w, 1), lj, br, bc);
   }

   /// <summary>w with the details of level j and orientation d replaced by the matrix b.</summary>
   public static object put_detail2d(object w, object j, object d, object b)
   {
      int br, bc;
      Orientation(d, out br, out bc);
      int lj = Int(j, 2);
      if (lj < 1) AppException.Raise("level out of range", 2);
      return PutBlock(Matrix2(w, 1), lj, br, bc, b, 4);
   }

   /// <summary>The block (row block kr, column block kc) of size R/2^j by C/2^j of w.</summary>
   public static object get_subband2d(object w, object j, object kr, object kc)
   {
      return GetBlock(Matrix2(w, 1), Int(j, 2), Int(kr, 3), Int(kc, 4));
   }

   /// <summary>w with the block (kr, kc) of level j replaced by b.</summary>
   public static object put_subband2d(object w, object j, object kr, object kc, object b)
   {
      return PutBlock(Matrix2(w, 1), Int(j, 2), Int(kr, 3), Int(kc, 4), b, 5);
   }

   // ---- wavelet packets ----

   static double[][] Packets(double[] x, int L, double[][] f)
   {
      if (x.Length < 2 || (x.Length & (x.Length - 1)) != 0) AppException.Raise("must have 2^m elements", 1);
      if (L < 0 || (x.Length >> L) < 1) AppException.Raise("too many levels for the data", 2);
      double[][] t = new double[L + 1][];
      t[0] = (double[])x.Clone();
      for (int j = 1; j <= L; j++) {
         t[j] = (double[])t[j - 1].Clone();
         int len = x.Length >> (j - 1);
         double[] node = new double[len];
         for (int k = 0; k < 1 << (j - 1); k++) {
            Array.Copy(t[j], k * len, node, 0, len);
            Step(node, len, f, true);
            Array.Copy(node, 0, t[j], k * len, len);
         }
      }
      return t;
   }

   /// <summary>Level L of a packet table (its column L, or the table when it is one column).</summary>
   static double[] Leaves(object tbl, int L, double[][] f)
   {
      MatVal m = Matrix2(tbl, 1);
      if (m.Cols != 1 && m.Cols != L + 1) AppException.Raise("must be a table of " + (L + 1) + " columns or one column", 1);
      double[] x = m.real_column(m.Cols == 1 ? 0 : L);
      if (x.Length < 2 || (x.Length & (x.Length - 1)) != 0 || L < 0 || (x.Length >> L) < 1) AppException.Raise("too many levels for the data", 2);
      for (int j = L; j >= 1; j--) {
         int len = x.Length >> (j - 1);
         double[] node = new double[len];
         for (int k = 0; k < 1 << (j - 1); k++) {
            Array.Copy(x, k * len, node, 0, len);
            Step(node, len, f, false);
            Array.Copy(node, 0, x, k * len, len);
         }
      }
      return x;
   }

   /// <summary>
   /// The packet table of v over L levels with filter h; the last two arguments, that the table
   /// leaves optional, are not read (as in dwt).
   /// </summary>
   public static object wpt(object v, object levels, object h, object a4, object a5)
   {
      return Table(Packets(Vector(v, 1), Int(levels, 2), Filter(h, 3)), v);
   }

   /// <summary>The signal that the level L column of the table (or a one-column level) holds.</summary>
   public static object iwpt(object tbl, object levels, object h, object a4, object a5)
   {
      return Column(Leaves(tbl, Int(levels, 2), Filter(h, 3)), tbl);
   }

   /// <summary>The packet table (2n rows) of the symmetric extension of v.</summary>
   public static object wpts(object v, object levels, object h)
   {
      return Table(Packets(Mirror(Vector(v, 1)), Int(levels, 2), Filter(h, 3)), v);
   }

   /// <summary>The inverse of wpts: the first half of what iwpt gives back.</summary>
   public static object iwpts(object tbl, object levels, object h)
   {
      double[] x = Leaves(tbl, Int(levels, 2), Filter(h, 3)), r = new double[x.Length / 2];
      Array.Copy(x, r, r.Length);
      return Column(r, tbl);
   }

   /// <summary>The packet table in place: coefficient i of node k of level j in row i 2^j + k.</summary>
   public static object wpti(object v, object levels, object h)
   {
      double[][] t = Packets(Vector(v, 1), Int(levels, 2), Filter(h, 3));
      for (int j = 1; j < t.Length; j++) t[j] = Interleave(t[j], j, true);
      return Table(t, v);
   }

   /// <summary>The inverse of wpti (level L column, or that column alone).</summary>
   public static object iwpti(object tbl, object levels, object h)
   {
      int L = Int(levels, 2);
      MatVal m = Matrix2(tbl, 1);
      double[] x = m.real_column(m.Cols == 1 ? 0 : Math.Min(L, m.Cols - 1));
      if ((x.Length >> L) < 1 || L < 0) AppException.Raise("too many levels for the data", 2);
      return Column(Leaves(new MatVal(Interleave(x, L, false)), L, Filter(h, 3)), tbl);
   }

   static double[] Interleave(double[] x, int j, bool forward)
   {
      double[] y = new double[x.Length];
      int nodes = 1 << j, len = x.Length >> j;
      for (int k = 0; k < nodes; k++)
         for (int i = 0; i < len; i++) {
            if (forward) y[i * nodes + k] = x[k * len + i];
            else y[k * len + i] = x[i * nodes + k];
         }
      return y;
   }

   /// <summary>Node k (0 to 2^j - 1) of level j of the packet table.</summary>
   public static object get_subband(object tbl, object j, object k)
   {
      MatVal m = Matrix2(tbl, 1);
      int s, len;
      Node(m, Int(j, 2), Int(k, 3), out s, out len);
      double[] r = new double[len];
      for (int i = 0; i < len; i++) r[i] = m.get_real(s + i, Int(j, 2));
      return Column(r, tbl);
   }

   /// <summary>The table with node k of level j replaced by the vector v.</summary>
   public static object put_subband(object tbl, object j, object k, object v)
   {
      MatVal m = new MatVal(Matrix2(tbl, 1));
      int s, len, lj = Int(j, 2);
      Node(m, lj, Int(k, 3), out s, out len);
      double[] y = Vector(v, 4);
      if (y.Length != len) AppException.Raise("must have " + len + " elements", 4);
      for (int i = 0; i < len; i++) m.set_real(s + i, lj, y[i]);
      return m;
   }

   static void Node(MatVal m, int j, int k, out int start, out int len)
   {
      if (j < 0 || j >= m.Cols || (m.Rows >> j) < 1) AppException.Raise("level out of range", 2);
      len = m.Rows >> j;
      if (k < 0 || k >= 1 << j) AppException.Raise("node out of range", 3);
      start = k * len;
   }

   /// <summary>The basis of the packet table's nodes at level j.</summary>
   public static object create_level(object tbl, object j)
   {
      MatVal m = Matrix2(tbl, 1);
      int lj = Int(j, 2);
      if (lj < 0 || lj >= m.Cols || (m.Rows >> lj) < 1) AppException.Raise("level out of range", 2);
      MatVal b = new MatVal(1 << lj, 2);
      for (int k = 0; k < 1 << lj; k++) { b.set_real(k, 0, lj); b.set_real(k, 1, k); }
      return b;
   }

   static int[][] Basis(object basis, MatVal tbl, uint arg)
   {
      MatVal b = Matrix2(basis, arg);
      if (b.Cols != 2) AppException.Raise("must be a basis of (level, node) rows", arg);
      int[][] r = new int[b.Rows][];
      int covered = 0;
      for (int i = 0; i < b.Rows; i++) {
         int j = (int)b.get_real(i, 0), k = (int)b.get_real(i, 1);
         if (tbl != null) { int s, len; Node(tbl, j, k, out s, out len); covered += len; }
         r[i] = new int[] { j, k };
      }
      if (tbl != null && covered != tbl.Rows) AppException.Raise("the basis does not cover the data", arg);
      return r;
   }

   static double Cost(MatVal tbl, int j, int k, Function f)
   {
      int s, len;
      Node(tbl, j, k, out s, out len);
      double c = 0;
      for (int i = 0; i < len; i++) c += Call(f, tbl.get_real(s + i, j));
      return c;
   }

   static double Call(Function f, double x) { return ((DimVal)f.Apply(new object[] { new NumVal(x) })).asReal(3); }

   /// <summary>
   /// The best basis of the packet table for the additive cost f (e.g. f(c) = -c^2 ln c^2): from the
   /// deepest level up, a node is kept when its cost is no more than that of its children's best.
   /// </summary>
   public static object best_basis(object tbl, Function f)
   {
      MatVal m = Matrix2(tbl, 1);
      int L = m.Cols - 1;
      double[] best = new double[1 << L];
      List<int[]>[] choice = new List<int[]>[1 << L];
      for (int k = 0; k < 1 << L; k++) { best[k] = Cost(m, L, k, f); choice[k] = new List<int[]> { new[] { L, k } }; }
      for (int j = L - 1; j >= 0; j--)
         for (int k = 0; k < 1 << j; k++) {
            double c = Cost(m, j, k, f), kids = best[2 * k] + best[2 * k + 1];
            if (c <= kids) { best[k] = c; choice[k] = new List<int[]> { new[] { j, k } }; }
            else { best[k] = kids; choice[2 * k].AddRange(choice[2 * k + 1]); choice[k] = choice[2 * k]; }
         }
      MatVal b = new MatVal(choice[0].Count, 2);
      for (int i = 0; i < choice[0].Count; i++) { b.set_real(i, 0, choice[0][i][0]); b.set_real(i, 1, choice[0][i][1]); }
      return b;
   }

   /// <summary>The coefficients of the table's basis nodes, one after the other.</summary>
   public static object extract_basis(object tbl, object basis)
   {
      MatVal m = Matrix2(tbl, 1);
      List<double> r = new List<double>();
      foreach (int[] n in Basis(basis, m, 2)) {
         int s, len;
         Node(m, n[0], n[1], out s, out len);
         for (int i = 0; i < len; i++) r.Add(m.get_real(s + i, n[0]));
      }
      return Column(r.ToArray(), tbl);
   }

   /// <summary>The table with every node outside the basis set to zero.</summary>
   public static object wavebs(object tbl, object basis)
   {
      MatVal m = Matrix2(tbl, 1), r = new MatVal(m.Rows, m.Cols);
      r.m_dim = m.m_dim;
      foreach (int[] n in Basis(basis, m, 2)) {
         int s, len;
         Node(m, n[0], n[1], out s, out len);
         for (int i = 0; i < len; i++) r.set_real(s + i, n[0], m.get_real(s + i, n[0]));
      }
      return r;
   }

   /// <summary>The table with f applied to every coefficient.</summary>
   public static object applytbl(object tbl, Function f)
   {
      MatVal m = new MatVal(Matrix2(tbl, 1));
      for (int c = 0; c < m.Cols; c++)
         for (int i = 0; i < m.Rows; i++) m.set_real(i, c, Call(f, m.get_real(i, c)));
      return m;
   }

   /// <summary>The costs sum(f(c)) of the table's nodes: row j, column k holds node k of level j.</summary>
   public static object evaltbl(object tbl, Function f)
   {
      MatVal m = Matrix2(tbl, 1), r = new MatVal(m.Cols, 1 << (m.Cols - 1));
      for (int j = 0; j < m.Cols; j++)
         for (int k = 0; k < 1 << j; k++) r.set_real(j, k, Cost(m, j, k, f));
      return r;
   }

   /// <summary>The table with f applied to the coefficients of the basis nodes.</summary>
   public static object applybs(object tbl, object basis, Function f)
   {
      MatVal m = new MatVal(Matrix2(tbl, 1));
      foreach (int[] n in Basis(basis, m, 2)) {
         int s, len;
         Node(m, n[0], n[1], out s, out len);
         for (int i = 0; i < len; i++) m.set_real(s + i, n[0], Call(f, m.get_real(s + i, n[0])));
      }
      return m;
   }

   /// <summary>The cost sum(f(c)) of the table's coefficients in the basis.</summary>
   public static object evalbs(object tbl, object basis, Function f)
   {
      MatVal m = Matrix2(tbl, 1);
      double c = 0;
      foreach (int[] n in Basis(basis, m, 2)) c += Cost(m, n[0], n[1], f);
      return new NumVal(c);
   }

   /// <summary>
   /// A picture of the basis: row j of a (J+1) by 2^J matrix (J its deepest level) marks the span of
   /// each of its nodes of level j with 1 or 2 by turns, the rest 0.
   /// </summary>
   public static object basis_display2d(object basis)
   {
      int[][] b = Basis(basis, null, 1);
      int J = 0;
      foreach (int[] n in b) {
         if (n[0] < 0 || n[0] > 20 || n[1] < 0 || n[1] >= 1 << n[0]) AppException.Raise("not a basis", 1);
         J = Math.Max(J, n[0]);
      }
      MatVal r = new MatVal(J + 1, 1 << J);
      foreach (int[] n in b) {
         int span = 1 << (J - n[0]);
         for (int i = 0; i < span; i++) r.set_real(n[0], n[1] * span + i, 1 + n[1] % 2);
      }
      return r;
   }
}
}
