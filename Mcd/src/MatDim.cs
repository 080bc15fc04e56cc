using System;
using Mpl.Run;

namespace Mcd
{
    /// <summary>
    /// The dims of a matrix whose elements have dims of the form row[r] * col[c], as the
    /// elements of a product of a column of dims and a row of dims do.
    /// </summary>
    [Serializable]
    public class MatDim
    {
        private readonly Dim[] m_row;
        private readonly Dim[] m_col;

        private MatDim(Dim[] row, Dim[] col)
        {
            m_row = row;
            m_col = col;
        }

        public int Rows { get { return m_row.Length; } }

        public Dim dim(int r, int c) { return Dim.Mult(m_row[r], m_col[c]); }

        public static MatDim make(Dim[] row, Dim[] col)
        {
            Dim[] r = new Dim[row.Length], c = new Dim[col.Length];
            for (int i = 0; i < r.Length; i++) {
                r[i] = row[i] ?? Dim.identity;
            }
            for (int j = 0; j < c.Length; j++) {
                c[j] = col[j] ?? Dim.identity;
            }
            return new MatDim(r, c);
        }

        public static MatDim make(MatVal m) { return make(m, false); }

        /// <summary>
        /// The dims of a 1 x 1 matrix of dim d.
        /// </summary>
        public static MatDim make(Dim d) { return make(new Dim[] { d }, new Dim[] { Dim.identity }); }

        /// <summary>
        /// Reads the dims of m's elements; with check, null when they are not of the form row[r] * col[c].
        /// </summary>
        public static MatDim make(MatVal m, bool check)
        {
            Dim[] row = new Dim[m.Rows], col = new Dim[m.Cols];
            for (int c = 0; c < col.Length; c++) {
                col[c] = m.Rows == 0 ? Dim.identity : m.get___n7c3641feda78af3684f0df82(0, c);
            }
            for (int r = 0; r < row.Length; r++) {
                row[r] = col.Length == 0 ? Dim.identity : Dim.Div(m.get___n7c3641feda78af3684f0df82(r, 0), col[0]);
            }
            MatDim d = new MatDim(row, col);
            for (int r = 0; r < row.Length; r++) {
                for (int c = 0; c < col.Length; c++) {
                    if (d.dim(r, c) != m.get___n7c3641feda78af3684f0df82(r, c)) {
                        return null;
                    }
                }
            }
            return d;
        }

        /// <summary>
        /// Dims of a column whose first entry is head and whose next entries are rest, for
        /// columns 0 to column.
        /// </summary>
        public static MatDim makeColDimension(Dim head, Dim[] rest, int column)
        {
            Dim[] col = new Dim[column + 1];
            for (int c = 0; c < col.Length; c++) {
                col[c] = Dim.identity;
            }
            return make(Push(head, rest), col);
        }

        public static MatDim makeColDimension(Dim head, Dim second, int column)
        {
            return makeColDimension(head, new Dim[] { second }, column);
        }

        public Dim[] ColDimensionArray(int r)
        {
            Dim[] d = new Dim[m_col.Length];
            for (int c = 0; c < d.Length; c++) {
                d[c] = dim(r, c);
            }
            return d;
        }

        public static MatDim Transpose(MatDim a) { return new MatDim(a.m_col, a.m_row); }

        /// <summary>
        /// Dims of a * b: row[r] * col[c] of both with a's columns cancelling b's rows; null when they don't.
        /// </summary>
        public static MatDim MMult(MatDim a, MatDim b)
        {
            if (a.m_col.Length != b.m_row.Length) {
                AppException.Raise("array size mismatch");
            }
            if (a.m_col.Length == 0) {
                return new MatDim(a.m_row, b.m_col);
            }
            Dim k = Dim.Mult(a.m_col[0], b.m_row[0]);
            for (int i = 1; i < a.m_col.Length; i++) {
                if (Dim.Mult(a.m_col[i], b.m_row[i]) != k) {
                    return null;
                }
            }
            Dim[] row = new Dim[a.m_row.Length];
            for (int r = 0; r < row.Length; r++) {
                row[r] = Dim.Mult(a.m_row[r], k);
            }
            return new MatDim(row, b.m_col);
        }

        /// <summary>
        /// Dim of the scalar that a product of a and b gives (a row times a column, or the dot
        /// product of two columns); null when the terms' dims differ.
        /// </summary>
        public static Dim DMult(MatDim a, MatDim b)
        {
            bool dot = a.m_col.Length == 1 && b.m_col.Length == 1;
            int n = dot ? a.m_row.Length : a.m_col.Length;
            Dim k = Dim.identity;
            for (int i = 0; i < n; i++) {
                Dim t = dot ? Dim.Mult(a.dim(i, 0), b.dim(i, 0)) : Dim.Mult(a.dim(0, i), b.dim(i, 0));
                if (i > 0 && t != k) {
                    return null;
                }
                k = t;
            }
            return k;
        }

        /// <summary>
        /// Dims of a^n for a square a; n = -1 gives the inverse's dims.
        /// </summary>
        public static MatDim Pwr(MatDim a, int n)
        {
            if (n < 0) {
                Dim[] row = new Dim[a.m_col.Length], col = new Dim[a.m_row.Length];
                for (int i = 0; i < row.Length; i++) {
                    row[i] = Dim.Pwr(a.m_col[i], -1.0);
                }
                for (int i = 0; i < col.Length; i++) {
                    col[i] = Dim.Pwr(a.m_row[i], -1.0);
                }
                a = new MatDim(row, col);
                n = -n;
            }
            MatDim r = a;
            for (int i = 1; i < n; i++) {
                r = MMult(r, a);
            }
            if (n == 0) {
                Dim[] id = new Dim[a.m_row.Length];
                for (int i = 0; i < id.Length; i++) {
                    id[i] = Dim.identity;
                }
                r = new MatDim(id, id);
            }
            return r;
        }

        /// <summary>
        /// Checks that a and b give every element the same dim; raises at argument arg.
        /// </summary>
        public static MatDim Eq(MatDim a, MatDim b, uint arg)
        {
            for (int r = 0; r < a.m_row.Length; r++) {
                for (int c = 0; c < a.m_col.Length; c++) {
                    Dim.Eq(a.dim(r, c), b.dim(r, c), arg);
                }
            }
            return a;
        }

        /// <summary>
        /// t followed by the dims of col.
        /// </summary>
        public static Dim[] Push(Dim t, Dim[] col)
        {
            Dim[] r = new Dim[col.Length + 1];
            r[0] = t;
            Array.Copy(col, 0, r, 1, col.Length);
            return r;
        }
    }
}
