using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mpl.Run;

namespace Mcd
{
    /// <summary>
    /// Shape of a matrix's storage: m_rows x m_cols elements, columns m_anr apart.
    /// </summary>
    [Serializable]
    public struct MatData
    {
        public int m_rows;
        public int m_cols;
        public int m_anr;
    }

    /// <summary>
    /// A matrix of rows x cols elements, stored column-major: element (r, c) is at
    /// m_offset + c * m_anr + r in m_rarr (real parts) and m_iarr (imaginary parts, null when
    /// all are real). Raw elements share the matrix's m_dim. An element that is not a plain
    /// number of that dim (a string, a nested matrix, a range, a number of another dim) is a
    /// pointer: its m_rarr slot holds a NaN carrying its index in m_parr.
    /// </summary>
    [Serializable]
    public class MatVal : DimVal
    {
        private const long PtrBits = 0x7FF4000000000000L;
        private const long PtrMask = unchecked((long)0xFFFF000000000000UL);

        public double[] m_rarr;
        public double[] m_iarr;
        public int m_offset;
        public MatData Data;
        public List<object> m_parr;

        public MatVal() : this(0, 0)
        {
        }

        public MatVal(int n) : this(n, 1)
        {
        }

        public MatVal(int rows, int cols) : this(new double[rows * cols], null, rows, cols)
        {
        }

        public MatVal(int rows, int cols, bool complex) : this(new double[rows * cols], complex ? new double[rows * cols] : null, rows, cols)
        {
        }

        public MatVal(double[] re, double[] im, int rows, int cols) : this(re, im, rows, cols, rows)
        {
        }

        public MatVal(double[] re, double[] im, int rows, int cols, int anr)
        {
            m_rarr = re;
            m_iarr = im;
            Data.m_rows = rows;
            Data.m_cols = cols;
            Data.m_anr = anr;
        }

        /// <summary>
        /// A real column vector holding re.
        /// </summary>
        public MatVal(double[] re) : this(re, null, re.Length, 1)
        {
        }

        /// <summary>
        /// A vector of the given elements.
        /// </summary>
        public MatVal(object[] items) : this(items.Length)
        {
            for (int i = 0; i < items.Length; i++) {
                set_mixed(i, items[i]);
            }
        }

        public int Rows { get { return Data.m_rows; } }
        public int Cols { get { return Data.m_cols; } }
        public int Anr { get { return Data.m_anr; } }
        public bool HasPtrs { get { return m_parr != null; } }
        public bool HasImag { get { return m_iarr != null; } }
        public override int Isize { get { return Rows * Cols; } }

        public new MatVal dv(Dim d) { return (MatVal)base.dv(d); }

        // ---- storage ----

        public static bool IsPtrNan(ref double d)
        {
            return (BitConverter.DoubleToInt64Bits(d) & PtrMask) == PtrBits;
        }

        private static double PtrNan(int index)
        {
            return BitConverter.Int64BitsToDouble(PtrBits | (uint)index);
        }

        /// <summary>
        /// The logical (column-major) index of element (r, c).
        /// </summary>
        public int Index(int r, int c)
        {
            return c * Rows + r;
        }

        private int Slot(int r, int c)
        {
            if (r < 0 || c < 0 || r >= Rows || c >= Cols) {
                AppException.Raise("index out of range");
            }
            return m_offset + c * Data.m_anr + r;
        }

        private int Slot1(int i)
        {
            int rows = Rows;
            if (rows == 0 || i < 0) {
                AppException.Raise("index out of range");
            }
            return Slot(i % rows, i / rows);
        }

        private object Read(int s)
        {
            double re = m_rarr[s];
            if (IsPtrNan(ref re)) {
                return m_parr[(int)(BitConverter.DoubleToInt64Bits(re) & 0xFFFFFFFFL)];
            }
            return new NumVal(re, m_iarr == null ? 0.0 : m_iarr[s], m_dim);
        }

        private Dim ReadDim(int s)
        {
            double re = m_rarr[s];
            return IsPtrNan(ref re) ? DimOf(m_parr[(int)(BitConverter.DoubleToInt64Bits(re) & 0xFFFFFFFFL)]) : m_dim;
        }

        private void WriteRaw(int s, double re, double im)
        {
            m_rarr[s] = re;
            if (im != 0.0 && m_iarr == null) {
                m_iarr = new double[m_rarr.Length];
            }
            if (m_iarr != null) {
                m_iarr[s] = im;
            }
        }

        private void Write(int s, object v)
        {
            if (v is double) {
                WriteRaw(s, (double)v, 0.0);
                return;
            }
            if (v is int) {
                WriteRaw(s, (int)v, 0.0);
                return;
            }
            if (v is string) {
                v = new StrVal((string)v);
            }
            NumVal n = v as NumVal;
            if ((object)n != null && (object)n.m_dim == (object)m_dim) {
                WriteRaw(s, n.Data.rp, n.Data.ip);
                return;
            }
            double old = m_rarr[s];
            if (m_parr == null) {
                m_parr = new List<object>();
            }
            if (IsPtrNan(ref old)) {
                m_parr[(int)(BitConverter.DoubleToInt64Bits(old) & 0xFFFFFFFFL)] = v;
            } else {
                m_rarr[s] = PtrNan(m_parr.Count);
                m_parr.Add(v);
                if (m_iarr != null) {
                    m_iarr[s] = 0.0;
                }
            }
        }

        // ---- element access ----

        public object get___nd4735e3a265e16eee03f5971(int r, int c) { return Read(Slot(r, c)); }
        public void set___nd4735e3a265e16eee03f5971(int r, int c, object v) { Write(Slot(r, c), v); }
        public object get___n6b86b273ff34fce19d6b804e(int i) { return Read(Slot1(i)); }
        public void set___n6b86b273ff34fce19d6b804e(int i, object v) { Write(Slot1(i), v); }
        public void set___n6b86b273ff34fce19d6b804e(int i, double v) { WriteRaw(Slot1(i), v, 0.0); }
        public Dim get___n7c3641feda78af3684f0df82(int r, int c) { return ReadDim(Slot(r, c)); }
        public Dim get___na788a7a188f1d5659a047c26(int i) { return ReadDim(Slot1(i)); }

        [IndexerName("Element")]
        public object this[int i]
        {
            get { return Read(Slot1(i)); }
            set { Write(Slot1(i), value); }
        }

        [IndexerName("Element")]
        public object this[int r, int c]
        {
            get { return Read(Slot(r, c)); }
            set { Write(Slot(r, c), value); }
        }

        public object get_Item(int r, int c) { return Read(Slot(r, c)); }
        public void set_Item(int r, int c, double re, double im, Dim d) { Write(Slot(r, c), new NumVal(re, im, d)); }
        public Dim get_Dim(int r, int c) { return ReadDim(Slot(r, c)); }

        public object get(int i) { return Read(Slot1(i)); }
        public object get(int r, int c) { return Read(Slot(r, c)); }
        public void set(int i, object v) { Write(Slot1(i), v); }
        public void set(int r, int c, object v) { Write(Slot(r, c), v); }
        public object get_mixed(int i) { return Read(Slot1(i)); }
        public object get_mixed(int r, int c) { return Read(Slot(r, c)); }
        public void set_mixed(int i, object v) { Write(Slot1(i), v); }
        public void set_mixed(int r, int c, object v) { Write(Slot(r, c), v); }
        public object get_vec(int i) { return Read(Slot1(i)); }
        public void set_vec(int i, object v) { Write(Slot1(i), v); }
        public object mcd_get_1(int i) { return Read(Slot1(i)); }
        public object mcd_get_2(int r, int c) { return Read(Slot(r, c)); }
        public object mcd_get_2(uint r, uint c) { return Read(Slot((int)r, (int)c)); }
        public object aref_2(int r, int c) { return Read(Slot(r, c)); }
        public void mcd_set_1(int i, object v) { Write(Slot1(i), v); }
        public void mcd_upd_2(int r, int c, object v) { Write(Slot(r, c), v); }
        public void set_ptrs_1(int i, object v) { Write(Slot1(i), v); }
        public override object iterator_get(int i) { return Read(Slot1(i)); }

        /// <summary>
        /// The stored real part; a pointer element reads as its pointer NaN.
        /// </summary>
        public double get_real(int i) { return m_rarr[Slot1(i)]; }
        public double get_real(int r, int c) { return m_rarr[Slot(r, c)]; }
        public double get_real_raw(int i) { return m_rarr[Slot1(i)]; }
        public double get_imag(int r, int c) { return m_iarr == null ? 0.0 : m_iarr[Slot(r, c)]; }
        public void set_real(int r, int c, double v) { WriteRaw(Slot(r, c), v, 0.0); }
        public void set_real_1(int i, double v) { WriteRaw(Slot1(i), v, 0.0); }
        public void set_real_1(int i, double v, Dim d) { Write(Slot1(i), new NumVal(v, 0.0, d)); }

        /// <summary>
        /// The real part, also of a number held as a pointer; other pointers read as NaN.
        /// </summary>
        public double get_real_mixed(int i) { return RealMixed(Slot1(i)); }
        public double get_real_mixed(int r, int c) { return RealMixed(Slot(r, c)); }

        private double RealMixed(int s)
        {
            NumVal n = Read(s) as NumVal;
            return (object)n == null ? double.NaN : n.Data.rp;
        }

        // ---- whole-matrix properties ----

        public override int IsReal { get { return IsRealMatrix ? 1 : 0; } }

        public bool IsRealMatrix
        {
            get
            {
                if (HasPtrs) {
                    return false;
                }
                for (int c = 0; c < Cols; c++) {
                    for (int r = 0; r < Rows; r++) {
                        if (get_imag(r, c) != 0.0) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// All elements are real numbers, some possibly held as pointers with their own dims.
        /// </summary>
        public bool IsRealMatrixMixed
        {
            get
            {
                for (int i = 0; i < Isize; i++) {
                    NumVal n = get_mixed(i) as NumVal;
                    if ((object)n == null || n.Data.ip != 0.0) {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Every element is a number of the matrix's dim (no pointers).
        /// </summary>
        public bool IsUniform { get { return !HasPtrs; } }

        public bool IsUniformScalar { get { return !HasPtrs && m_dim != Dim.string_dim; } }

        public bool IsScalarMatrix { get { return Rows == 1 && Cols == 1; } }

        public override Dim UniformDimension
        {
            get
            {
                if (!HasPtrs) {
                    return m_dim;
                }
                Dim d = null;
                for (int i = 0; i < Isize; i++) {
                    DimVal v = get_mixed(i) as DimVal;
                    Dim e = v is StrVal ? Dim.string_dim : v is NumVal ? v.m_dim : Dim.mixed_matrix_dim;
                    if ((object)d != null && (object)d != (object)e) {
                        return Dim.mixed_matrix_dim;
                    }
                    d = e;
                }
                return d ?? m_dim;
            }
        }

        public override MatVal asMatrix(uint arg) { return this; }

        public override double asReal(uint arg)
        {
            if (!IsScalarMatrix) {
                AppException.Raise("must be scalar", arg);
            }
            return ((DimVal)get(0)).asReal(arg);
        }

        public void assertRealMatrix(uint arg)
        {
            if (!IsRealMatrix) {
                AppException.Raise("must be real", arg);
            }
        }

        public void assertRealVector(uint arg)
        {
            if (Cols != 1) {
                AppException.Raise("must be a vector", arg);
            }
            assertRealMatrix(arg);
        }

        // ---- shape ----

        public static MatVal Singleton(object v)
        {
            MatVal m = new MatVal(1);
            NumVal n = v as NumVal;
            if ((object)n != null) {
                m.m_dim = n.m_dim;
            }
            m.set_mixed(0, v);
            return m;
        }

        public static MatVal Pair(object a, object b) { return new MatVal(new object[] { a, b }); }

        public static MatVal Triple(object a, object b, object c) { return new MatVal(new object[] { a, b, c }); }

        public static MatVal MakeVector(object[] items) { return new MatVal(items); }

        /// <summary>
        /// As MakeVector; no items give a vector of one zero.
        /// </summary>
        public static MatVal MakeVector0(object[] items)
        {
            return items.Length == 0 ? new MatVal(1) : new MatVal(items);
        }

        /// <summary>
        /// An empty vector with room for n elements; PushRaw appends.
        /// </summary>
        public static MatVal reserve(int n)
        {
            return new MatVal(new double[Math.Max(n, 0)], null, 0, 1);
        }

        public void PushRaw(object v)
        {
            if (Cols != 1 || m_offset != 0) {
                AppException.Raise("must be a vector");
            }
            int n = Rows;
            if (n >= m_rarr.Length) {
                int cap = Math.Max(4, 2 * n);
                Array.Resize(ref m_rarr, cap);
                if (m_iarr != null) {
                    Array.Resize(ref m_iarr, cap);
                }
            }
            Data.m_rows = Data.m_anr = n + 1;
            m_rarr[n] = 0.0;
            if (m_iarr != null) {
                m_iarr[n] = 0.0;
            }
            Write(n, v);
        }

        /// <summary>
        /// A copy with compact storage (offset 0, columns rows apart).
        /// </summary>
        public MatVal Canonicalize()
        {
            return ReAllocate(Rows, Cols);
        }

        /// <summary>
        /// A rows x cols copy: the elements that fit are kept, the rest are zero.
        /// </summary>
        public MatVal ReAllocate(int rows, int cols)
        {
            MatVal m = new MatVal(rows, cols, m_iarr != null);
            m.m_dim = m_dim;
            m.setblock(0, 0, SubMatrix(0, (uint)Math.Min(rows, Rows), 0, (uint)Math.Min(cols, Cols)));
            return m;
        }

        /// <summary>
        /// Rows r0 to r1 - 1 and columns c0 to c1 - 1, sharing this matrix's storage.
        /// </summary>
        public MatVal SubMatrix(uint r0, uint r1, uint c0, uint c1)
        {
            if (r1 < r0 || c1 < c0 || r1 > Rows || c1 > Cols) {
                AppException.Raise("index out of range");
            }
            MatVal m = (MatVal)MemberwiseClone();
            m.m_offset = m_offset + (int)c0 * Data.m_anr + (int)r0;
            m.Data.m_rows = (int)(r1 - r0);
            m.Data.m_cols = (int)(c1 - c0);
            return m;
        }

        public MatVal Column(int c) { return SubMatrix(0, (uint)Rows, (uint)c, (uint)c + 1); }

        /// <summary>
        /// Copies m into this matrix with its top left element at (r0, c0).
        /// </summary>
        public void setblock(int r0, int c0, MatVal m)
        {
            for (int c = 0; c < m.Cols; c++) {
                for (int r = 0; r < m.Rows; r++) {
                    set(r0 + r, c0 + c, m.get(r, c));
                }
            }
        }

        public void setcolumn(int c, MatVal m) { setblock(0, c, m); }

        public MatVal Transpose()
        {
            MatVal t = new MatVal(Cols, Rows, m_iarr != null);
            t.m_dim = m_dim;
            for (int c = 0; c < Cols; c++) {
                for (int r = 0; r < Rows; r++) {
                    t.set(c, r, get(r, c));
                }
            }
            return t;
        }

        public double[] real_column(int c)
        {
            double[] a = new double[Rows];
            Array.Copy(m_rarr, Slot(0, c), a, 0, Rows);
            return a;
        }

        /// <summary>
        /// The real parts, column by column.
        /// </summary>
        public double[] PackReal()
        {
            double[] a = new double[Isize];
            for (int c = 0; c < Cols; c++) {
                Array.Copy(m_rarr, m_offset + c * Data.m_anr, a, c * Rows, Rows);
            }
            return a;
        }

        // ---- dimensions ----

        public static MatVal StripDimension(MatVal m)
        {
            MatVal r = m.Canonicalize();
            for (int i = 0; i < r.Isize; i++) {
                NumVal n = r.get(i) as NumVal;
                if ((object)n != null) {
                    r.WriteRaw(r.Slot1(i), n.Data.rp, n.Data.ip);
                }
            }
            r.m_dim = Dim.identity;
            return r;
        }

        /// <summary>
        /// Gives element (r, c) the dim d.dim(r, c).
        /// </summary>
        public MatVal ApplyLinearDimension(MatDim d)
        {
            MatVal m = new MatVal(Rows, Cols, m_iarr != null);
            for (int c = 0; c < Cols; c++) {
                for (int r = 0; r < Rows; r++) {
                    NumVal n = (NumVal)get(r, c);
                    m.set(r, c, new NumVal(n.Data, d.dim(r, c)));
                }
            }
            return m;
        }

        public MatVal ApplyColDimensions(Dim[] cols)
        {
            return ApplyLinearDimension(MatDim.make(new Dim[Rows], cols));
        }

        /// <summary>
        /// The dims of the columns, relative to row r.
        /// </summary>
        public Dim[] ColDimArray(int r)
        {
            Dim[] d = new Dim[Cols];
            for (int c = 0; c < Cols; c++) {
                d[c] = get___n7c3641feda78af3684f0df82(r, c);
            }
            return d;
        }

        /// <summary>
        /// Returns the matrix's dim and leaves its raw elements dimensionless.
        /// </summary>
        public Dim DivideByDefaultDimension()
        {
            Dim d = m_dim;
            m_dim = Dim.identity;
            return d;
        }

        // ---- functional updates and helpers of compiled code ----

        /// <summary>
        /// Stores a computed element; the first one sets the dim that raw elements share.
        /// </summary>
        private void SetResult(int i, object v)
        {
            if (i == 0 && v is NumVal) {
                m_dim = ((NumVal)v).m_dim;
            }
            set(i, v);
        }

        public static object map(Function f, DimVal v)
        {
            MatVal m = v.asMatrix();
            MatVal r = new MatVal(m.Rows, m.Cols);
            for (int i = 0; i < m.Isize; i++) {
                r.SetResult(i, f.Call(m.get(i)));
            }
            return r;
        }

        /// <summary>
        /// A copy of m (a matrix or a scalar) with element (r, c) set to v, grown as needed.
        /// </summary>
        public static object mcd_setm_2(object m, int r, int c, object v)
        {
            if (r < 0 || c < 0) {
                AppException.Raise("index out of range");
            }
            MatVal a = ((DimVal)m).asMatrix();
            MatVal b = a.ReAllocate(Math.Max(r + 1, a.Rows), Math.Max(c + 1, a.Cols));
            b.set(r, c, v);
            return b;
        }

        public static object mcd_column(object m, int c) { return ((DimVal)m).asMatrix().Column(c).Canonicalize(); }

        public static object mcd_row(object m, int r)
        {
            MatVal a = ((DimVal)m).asMatrix();
            return a.SubMatrix((uint)r, (uint)r + 1, 0, (uint)a.Cols).Canonicalize();
        }

        public static object mcd_setcolumn(object m, int c, object v)
        {
            MatVal a = ((DimVal)m).asMatrix(), col = ((DimVal)v).asMatrix();
            MatVal b = a.ReAllocate(Math.Max(a.Rows, col.Rows), Math.Max(a.Cols, c + 1));
            b.setblock(0, c, col);
            return b;
        }

        public static object mcd_setrow(object m, int r, object v)
        {
            MatVal a = ((DimVal)m).asMatrix(), row = ((DimVal)v).asMatrix();
            MatVal b = a.ReAllocate(Math.Max(a.Rows, r + 1), Math.Max(a.Cols, row.Cols));
            b.setblock(r, 0, row);
            return b;
        }

        /// <summary>
        /// A value ready to hand out of the program: a compact copy of a matrix.
        /// </summary>
        public static object FixForExport(object v)
        {
            MatVal m = v as MatVal;
            return (object)m == null ? v : m.Canonicalize();
        }

        /// <summary>
        /// Applies f to the elements of the vector and matrix arguments, one call per element
        /// (scalars are passed to every call); all matrices must have one shape.
        /// </summary>
        public static MatVal vectorize(Function f, object[] args)
        {
            MatVal shape = null;
            foreach (object a in args) {
                MatVal m = a as MatVal;
                if ((object)m != null) {
                    if ((object)shape != null && (m.Rows != shape.Rows || m.Cols != shape.Cols)) {
                        AppException.Raise("array size mismatch");
                    }
                    shape = m;
                }
            }
            if ((object)shape == null) {
                return Singleton(f.Invoke(args));
            }
            MatVal r = new MatVal(shape.Rows, shape.Cols);
            object[] one = new object[args.Length];
            for (int i = 0; i < shape.Isize; i++) {
                for (int k = 0; k < args.Length; k++) {
                    MatVal m = args[k] as MatVal;
                    one[k] = (object)m == null ? args[k] : m.get(i);
                }
                r.SetResult(i, f.Invoke(one));
            }
            return r;
        }
    }
}
