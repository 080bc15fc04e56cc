using System;
using Elveno;
using Mcd;
using Mpl.Run;

/// <summary>
/// The Module1 helpers that the matrix and lookup code calls and that no file held: the argument
/// readers under the names the callers use, the element kernels of the scalar and element-wise
/// operations, and the numeric matrix product, power, inverse, determinant, norm and sort.
/// </summary>
internal partial class Module1
{
    // Largest integer a double holds exactly (2^53); Lcm reports anything past it.
    internal static double ay;

    static Module1() { InitSignificanceLimit(); }

    // ---- argument readers ----

    internal static bool kh(double x) { return !double.IsNaN(x) && !double.IsInfinity(x); }
    internal static bool gk(object v) { return IsStringArg(v); }
    internal static bool gk(object v, ref string s) { return TryGetStringArg(v, ref s); }
    internal static string gl(object v, uint param, string msg) { return GetStringArg(v, param, msg); }
    internal static double gn(object v, uint param) { return GetRealArg(v, param); }

    // A scalar as a 1x1 matrix, a matrix as itself.
    internal static object gu(object v, uint param)
    {
        if (v is MatVal) return v;
        if (!(v is NumVal)) AppException.Raise("must be a scalar or a matrix", param);
        return MatVal.Singleton(v);
    }

    // ---- the operations under the names matrix.cs calls ----

    internal static NumVal hr(NumVal a, NumVal b) { return MultiplyScalars(a, b); }
    internal static MatVal hs(MatVal a, NumVal b) { return MultiplyMatrixByScalar(a, b); }
    internal static MatVal ht(MatVal a, NumVal b) { return MultiplyScalarByMatrix(a, b); }
    internal static NumVal hu(NumVal a, NumVal b) { return DivideScalars(a, b); }
    internal static MatVal hv(MatVal a, NumVal b) { return DivideMatrixByScalar(a, b); }
    internal static MatVal hw(MatVal a, NumVal b) { return DivideScalarByMatrix(a, b); }
    internal static MatVal hx(MatVal a, MatVal b) { return DivideElementwise(a, b); }
    internal static DimVal gy(MatVal a, MatVal b) { return MultiplyWithUnits(a, b); }
    internal static object he(object a, object b) { return Power(a, b); }
    internal static MatVal hf(MatVal a) { return Square(a); }

    // ---- element kernels: the raw numbers of a uniform matrix against a scalar or a matrix ----

    internal static num_val At(MatVal a, int r, int c)
    {
        int s = a.m_offset + c * a.Anr + r;
        return new num_val(a.m_rarr[s], a.m_iarr == null ? 0.0 : a.m_iarr[s]);
    }

    delegate void Op(ref num_val r, ref num_val x, ref num_val y);

    static void Mul(ref num_val r, ref num_val x, ref num_val y) { MultiplyComplex(ref r, ref x, ref y); }
    static void Div(ref num_val r, ref num_val x, ref num_val y)
    {
        DivideComplexReversed(ref r, ref y, ref x);
        if (double.IsInfinity(r.rp) || double.IsInfinity(r.ip)) AppException.Raise("floating point error");
    }
    static void RDiv(ref num_val r, ref num_val x, ref num_val y) { Div(ref r, ref y, ref x); }
    static void Pow(ref num_val r, ref num_val x, ref num_val y) { CoreExports.mcpwr(ref r, ref x, ref y); }

    // Each element x of a against the scalar b gives op(x, b).
    static MatVal Map(MatVal a, num_val b, Op op)
    {
        MatVal m = new MatVal(a.Rows, a.Cols, a.m_iarr != null || b.ip != 0.0);
        for (int c = 0; c < a.Cols; c++)
            for (int r = 0; r < a.Rows; r++) {
                num_val x = At(a, r, c), v = default(num_val);
                op(ref v, ref x, ref b);
                m.set_Item(r, c, v.rp, v.ip, m.m_dim);
            }
        return m;
    }

    // Element-wise op(a[r,c], b[r,c]).
    static MatVal Map(MatVal a, MatVal b, Op op)
    {
        if (a.Rows != b.Rows || a.Cols != b.Cols) AppException.Raise("array size mismatch", 2U);
        MatVal m = new MatVal(a.Rows, a.Cols, a.m_iarr != null || b.m_iarr != null);
        for (int c = 0; c < a.Cols; c++)
            for (int r = 0; r < a.Rows; r++) {
                num_val x = At(a, r, c), y = At(b, r, c), v = default(num_val);
                op(ref v, ref x, ref y);
                m.set_Item(r, c, v.rp, v.ip, m.m_dim);
            }
        return m;
    }

    internal static MatVal iq(MatVal a, ref num_val b) { return Map(a, b, Mul); }
    internal static MatVal ib(MatVal a, ref num_val b) { return Map(a, b, Mul); }
    internal static MatVal ic(MatVal a, ref num_val b) { return Map(a, b, Mul); }
    internal static MatVal it(MatVal a, ref num_val b) { return Map(a, b, Mul); }
    internal static MatVal ie(MatVal a, ref num_val b) { return Map(a, b, Mul); }
    internal static MatVal ig(MatVal a, ref num_val b) { return Map(a, b, Mul); }
    internal static MatVal jj(MatVal a, ref num_val b) { return Map(a, b, Mul); }
    internal static MatVal jk(MatVal a, ref num_val b) { return Map(a, b, Mul); }
    internal static MatVal ir(MatVal a, ref num_val b) { return Map(a, b, Div); }
    internal static MatVal ii(MatVal a, ref num_val b) { return Map(a, b, Div); }
    internal static MatVal ij(MatVal a, ref num_val b) { return Map(a, b, Div); }
    internal static MatVal jm(MatVal a, ref num_val b) { return Map(a, b, Div); }
    internal static MatVal jn(MatVal a, ref num_val b) { return Map(a, b, Div); }
    internal static MatVal iu(MatVal a, ref num_val b) { return Map(a, b, RDiv); }
    internal static MatVal il(MatVal a, ref num_val b) { return Map(a, b, RDiv); }
    internal static MatVal im(MatVal a, ref num_val b) { return Map(a, b, RDiv); }
    internal static MatVal hy(MatVal a, ref num_val b) { return Map(a, b, Pow); }
    internal static MatVal hn(MatVal a, ref num_val b) { return Map(a, b, Pow); }
    internal static MatVal ho(MatVal a, ref num_val b) { return Map(a, b, Pow); }
    internal static MatVal jc(MatVal a, MatVal b) { return Map(a, b, Div); }
    internal static MatVal iz(MatVal a, MatVal b) { return Map(a, b, Div); }
    internal static MatVal ja(MatVal a, MatVal b) { return Map(a, b, Div); }
    internal static MatVal jb(MatVal a, MatVal b) { return Map(a, b, Div); }
    internal static MatVal jz(MatVal a, MatVal b) { return Map(a, b, Div); }
    internal static MatVal ka(MatVal a, MatVal b) { return Map(a, b, Div); }
    internal static MatVal kb(MatVal a, MatVal b) { return Map(a, b, Div); }
    internal static MatVal jt(MatVal a, MatVal b) { return Map(a, b, RDiv); }
    internal static MatVal jq(MatVal a, MatVal b) { return Map(a, b, RDiv); }
    internal static MatVal jr(MatVal a, MatVal b) { return Map(a, b, RDiv); }
    internal static MatVal js(MatVal a, MatVal b) { return Map(a, b, RDiv); }

    // ---- numeric matrix work (units are the callers') ----

    /// <summary>
    /// The product of two matrices whose columns and rows agree; two column vectors of one length
    /// give their dot product, and so does a row times a column, as a scalar.
    /// </summary>
    internal static object gx(MatVal a, MatVal b)
    {
        bool dot = a.Cols == 1 && b.Cols == 1 && a.Rows == b.Rows && a.Rows != 1;
        if (dot) a = a.Transpose();
        if (a.Cols != b.Rows) AppException.Raise("array size mismatch", 2U);
        MatVal m = new MatVal(a.Rows, b.Cols, a.m_iarr != null || b.m_iarr != null);
        for (int c = 0; c < b.Cols; c++)
            for (int r = 0; r < a.Rows; r++) {
                num_val s = default(num_val);
                for (int k = 0; k < a.Cols; k++) {
                    num_val x = At(a, r, k), y = At(b, k, c), p = default(num_val);
                    MultiplyComplex(ref p, ref x, ref y);
                    s.rp += p.rp;
                    s.ip += p.ip;
                }
                m.set_Item(r, c, s.rp, s.ip, m.m_dim);
            }
        if (m.IsScalarMatrix && (dot || a.Rows == 1 && b.Cols == 1 && a.Cols != 1)) return m.get(0);
        return m;
    }

    // a^n by repeated squaring; a negative n inverts first, n = 0 gives the identity.
    internal static MatVal gz(MatVal a, int n)
    {
        if (n < 0) {
            a = matrix_inv(a);
            n = -n;
        }
        MatVal r = Linalg.Identity(a.Rows);
        while (n > 0) {
            if ((n & 1) != 0) r = (MatVal)gx(r, a);
            n >>= 1;
            if (n > 0) a = (MatVal)gx(a, a);
        }
        return r;
    }

    internal static MatVal matrix_inv(MatVal a) { return Linalg.Inverse(a); }

    /// <summary>
    /// The determinant, with unit m_dim^n for a uniform matrix, or the product of the row and column
    /// units of a linear-algebra matrix.
    /// </summary>
    internal static NumVal Det(MatVal a)
    {
        Dim d;
        if (a.IsUniformScalar) {
            d = Dim.Pwr(a.m_dim, a.Rows);
        } else {
            MatDim md = MatDim.make(a, true);
            if (md == null) AppException.Raise("must be a linear algebra matrix", 1U);
            d = Dim.identity;
            for (int i = 0; i < a.Rows; i++) d = Dim.Mult(d, md.dim(i, i));
            a = MatVal.StripDimension(a);
        }
        return new NumVal(Linalg.Determinant(a), d);
    }

    internal static double vector_norm(MatVal v)
    {
        double s = 0.0;
        for (int i = 0; i < v.Rows; i++) {
            num_val x = At(v, i, 0);
            s += cpxnormsq(x.rp, x.ip);
        }
        return Math.Sqrt(s);
    }

    /// <summary>
    /// Sorts the rows of m by column key (orient 1) or its columns by row key (orient 0), numbers
    /// ascending by real part, strings in order.
    /// </summary>
    internal static object sortMat(MatVal m, int key, int orient)
    {
        int n = orient != 0 ? m.Rows : m.Cols;
        int[] perm;
        if (m.get(orient != 0 ? key : 0, orient != 0 ? 0 : key) is StrVal) {
            perm = new int[n];
            for (int i = 0; i < n; i++) {
                int j = i;
                while (j > 0 && !compareStringElements(m, orient, perm[j - 1], i, key)) {
                    perm[j] = perm[j - 1];
                    j--;
                }
                perm[j] = i;
            }
        } else {
            double[] keys = new double[n];
            for (int i = 0; i < n; i++) {
                NumVal v = (orient != 0 ? m.get(i, key) : m.get(key, i)) as NumVal;
                if (v == null) AppException.Raise("vector must have uniform dimension or all strings", 1U);
                keys[i] = v.Data.rp;
            }
            // sortVector's heap leaves the largest first; read backwards, as reverseIndex does.
            perm = sortVector(keys);
            Array.Reverse(perm);
        }
        MatVal r = new MatVal(m.Rows, m.Cols, m.HasImag);
        r.m_dim = m.m_dim;
        for (int i = 0; i < n; i++) {
            if (orient != 0) r.setblock(i, 0, m.SubMatrix((uint)perm[i], (uint)perm[i] + 1, 0, (uint)m.Cols));
            else r.setblock(0, i, m.Column(perm[i]));
        }
        return r;
    }
}
