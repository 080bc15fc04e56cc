using System;
using System.Collections.Generic;
using Mpl.Run;
using Mcd;

namespace Elveno
{
/// <summary>
/// match, lookup, hlookup, vlookup and vhlookup: the elements of a matrix that match a value under
/// a mode ("eq", "not", "lt", "gt", "leq", "geq", "near", "range" or a user predicate) within the
/// tolerance t, found by Module1.FindIndices; o is ORIGIN.
/// </summary>
public struct EfiLookup
{
   // The (row, column) pairs of the matches in rows r0..r1 and columns c0..c1 of mx.
   static unsafe List<int> Find(object z, object A, int r0, int r1, int c0, int c1, object mod, double t, int adj, uint nchk, uint mxchk, uint modchk)
   {
      indicesList l = default(indicesList);
      List<int> r = null;
      try {
         Module1.FindIndices(&l, null, z, A as MatVal, (uint)c0, (uint)c1, (uint)r0, (uint)r1, mod, t, adj, nchk, mxchk, modchk);
      } finally {
         r = Module1.TakeIndices(&l);
      }
      return r;
   }

   static MatVal Matrix(object A, uint arg)
   {
      MatVal m = A as MatVal;
      if (m == null || m.Isize == 0) AppException.Raise("must be matrix", arg);
      return m;
   }

   // The elements of from at the given positions, as a vector.
   static MatVal Pick(MatVal from, List<int> rows, List<int> cols)
   {
      MatVal r = new MatVal(rows.Count);
      r.m_dim = from.m_dim;
      for (int i = 0; i < rows.Count; i++) r.set(i, from.get(rows[i], cols[i]));
      return r;
   }

   static void Split(List<int> pairs, out List<int> rows, out List<int> cols)
   {
      rows = new List<int>();
      cols = new List<int>();
      for (int i = 0; i < pairs.Count; i += 2) {
         rows.Add(pairs[i]);
         cols.Add(pairs[i + 1]);
      }
   }

   /// <summary>
   /// The indices of the matches: a vector of row indices for a vector A, else a vector of
   /// [row, column] pairs.
   /// </summary>
   public static object Match(int o, double t, object z, object A, object mod)
   {
      MatVal m = Matrix(A, 2);
      List<int> p = Find(z, m, 0, m.Rows - 1, 0, m.Cols - 1, mod, t, o, 1, 2, 3);
      MatVal r = new MatVal(p.Count / 2);
      for (int i = 0; i < p.Count; i += 2)
         r.set(i / 2, m.Cols == 1 ? (object)new NumVal(p[i]) : MatVal.Pair(new NumVal(p[i]), new NumVal(p[i + 1])));
      return r;
   }

   /// <summary>
   /// The elements of B where A matches z; A and B have one size.
   /// </summary>
   public static object Lookup(int o, double t, object z, object A, object B, object mod)
   {
      MatVal a = Matrix(A, 2), b = Matrix(B, 3);
      if (a.Rows != b.Rows || a.Cols != b.Cols) AppException.Raise("array size mismatch", 3);
      List<int> rows, cols;
      Split(Find(z, a, 0, a.Rows - 1, 0, a.Cols - 1, mod, t, 0, 1, 2, 4), out rows, out cols);
      return Pick(b, rows, cols);
   }

   /// <summary>
   /// Row r of A in the columns whose first element matches z.
   /// </summary>
   public static object Hlookup(int o, double t, object z, object A, object row, object mod)
   {
      MatVal a = Matrix(A, 2);
      int r = ((DimVal)row).asInt(3) - o;
      if (r < 0 || r >= a.Rows) AppException.Raise("index out of range", 3);
      List<int> rows, cols;
      Split(Find(z, a, 0, 0, 0, a.Cols - 1, mod, t, 0, 1, 2, 4), out rows, out cols);
      for (int i = 0; i < rows.Count; i++) rows[i] = r;
      return Pick(a, rows, cols);
   }

   /// <summary>
   /// Column c of A in the rows whose first element matches z.
   /// </summary>
   public static object Vlookup(int o, double t, object z, object A, object col, object mod)
   {
      MatVal a = Matrix(A, 2);
      int c = ((DimVal)col).asInt(3) - o;
      if (c < 0 || c >= a.Cols) AppException.Raise("index out of range", 3);
      List<int> rows, cols;
      Split(Find(z, a, 0, a.Rows - 1, 0, 0, mod, t, 0, 1, 2, 4), out rows, out cols);
      for (int i = 0; i < cols.Count; i++) cols[i] = c;
      return Pick(a, rows, cols);
   }

   /// <summary>
   /// The elements of A in the rows whose first element matches z1 and the columns whose first
   /// element matches z2, row by row.
   /// </summary>
   public static object VHlookup(int o, double t, object z1, object z2, object A, object mod)
   {
      MatVal a = Matrix(A, 3);
      List<int> r1, c1, r2, c2, rows = new List<int>(), cols = new List<int>();
      Split(Find(z1, a, 0, a.Rows - 1, 0, 0, mod, t, 0, 1, 3, 4), out r1, out c1);
      Split(Find(z2, a, 0, 0, 0, a.Cols - 1, mod, t, 0, 2, 3, 4), out r2, out c2);
      foreach (int i in r1)
         foreach (int j in c2) {
            rows.Add(i);
            cols.Add(j);
         }
      return Pick(a, rows, cols);
   }
}

public partial struct ElvenoLookup
{
   public static object VHlookup(int select, double X, object A, object B, object Eq, string mode)
   {
      return EfiLookup.VHlookup(select, X, A, B, Eq, new StrVal(mode));
   }
}
}
