using System;
using Mcd;
using Mpl.Run;

/// <summary>
/// The shared loops behind the element-wise kernels that Module1's dispatchers call: one
/// scalar kernel (ref num_val) is run over a flat matrix (column-major, m_offset and m_anr
/// honoured) or over the cells of a nested matrix, as the present families do one by one.
/// </summary>
internal partial class Module1
{
    internal delegate void Kernel1(ref num_val r, ref num_val a);
    internal delegate void Kernel2(ref num_val r, ref num_val a, ref num_val b);

    // Raises the sheet error for an infinite real or imaginary part, as every scalar kernel does.
    static void FpCheck(ref num_val v)
    {
        if (double.IsInfinity(v.rp) || double.IsInfinity(v.ip))
            AppException.Raise("floating point error");
    }

    // The dim of a function that takes only a dimensionless argument (identity, else "must be dimensionless").
    static Dim IdDim(Dim d, uint arg) { return (object)d == (object)Dim.identity ? d : Dim.Id(d, arg); }

    // The dim of a two-operand function whose operands must share units.
    static Dim EqDim(Dim a, Dim b) { return (object)a == (object)b ? a : Dim.Eq(a, b); }

    static MatVal VecCheck(MatVal a, uint arg)
    {
        if (a.Data.m_cols != 1)
            AppException.Raise("must be vector", arg);
        return a;
    }

    static MatVal VecPair(MatVal a, MatVal b)
    {
        VecCheck(a, 1u); VecCheck(b, 2u);
        if (a.Data.m_rows != b.Data.m_rows)
            AppException.Raise("array size mismatch", uint.MaxValue);
        return a;
    }

    // One-argument scalar: dimensionless argument, dimensionless result.
    static NumVal Num1(NumVal a, Kernel1 k)
    {
        NumVal r = new NumVal();
        r.m_dim = IdDim(a.m_dim, 1u);
        k(ref r.Data, ref a.Data);
        FpCheck(ref r.Data);
        return r;
    }

    // Two-operand scalar with result dim d.
    static NumVal Num2(NumVal a, NumVal b, Dim d, Kernel2 k)
    {
        NumVal r = new NumVal();
        r.m_dim = d;
        k(ref r.Data, ref a.Data, ref b.Data);
        FpCheck(ref r.Data);
        return r;
    }

    // Element-wise one-argument function over a matrix of dimensionless numbers (nested cells go
    // back through num and mat).
    static MatVal Mat1(MatVal mx, Kernel1 k, Func<NumVal, object> num, Func<MatVal, object> mat)
    {
        if (mx.HasPtrs)
            return Cells1(mx, num, mat);
        Dim d = IdDim(mx.m_dim, 1u);
        MatVal r = Loop1(mx, k);
        r.m_dim = d;
        return r;
    }

    // Each cell of a nested matrix: a scalar goes to num, a vector to mat.
    static MatVal Cells1(MatVal x, Func<NumVal, object> num, Func<MatVal, object> mat)
    {
        int rows = x.Data.m_rows, cols = x.Data.m_cols;
        MatVal r = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
            for (int row = 0; row < rows; row++) {
                object cell = x.get___nd4735e3a265e16eee03f5971(row, col);
                object v;
                if (cell is NumVal n)
                    v = num(n);
                else if (cell is MatVal m)
                    v = mat(VecCheck(m, 1u));
                else {
                    AppException.Raise("must be a scalar or a vector", 1u);
                    return r;
                }
                r.set___nd4735e3a265e16eee03f5971(row, col, v);
            }
        return r;
    }

    // Runs k over every element of a flat matrix; the imaginary part is made only when needed.
    static MatVal Loop1(MatVal x, Kernel1 k)
    {
        int rows = x.Data.m_rows, n = x.Data.m_cols * rows;
        double[] rr = new double[n], ri = null;
        num_val a = default(num_val), r = default(num_val);
        for (int i = 0; i < n; i++) {
            int pos = x.m_offset + (i / rows) * x.Data.m_anr + i % rows;
            a.rp = x.m_rarr[pos];
            a.ip = x.m_iarr == null ? 0.0 : x.m_iarr[pos];
            k(ref r, ref a);
            FpCheck(ref r);
            Store(ref rr, ref ri, n, i, ref r);
        }
        return new MatVal(rr, ri, rows, rows == 0 ? 0 : n / rows);
    }

    static void Store(ref double[] rr, ref double[] ri, int n, int i, ref num_val r)
    {
        rr[i] = r.rp;
        if (r.ip != 0.0) {
            if (ri == null)
                ri = new double[n];
            ri[i] = r.ip;
        }
    }

    static num_val Elem(MatVal x, int i)
    {
        int rows = x.Data.m_rows;
        int pos = x.m_offset + (i / rows) * x.Data.m_anr + i % rows;
        return new num_val(x.m_rarr[pos], x.m_iarr == null ? 0.0 : x.m_iarr[pos]);
    }

    // k(a[i], b) over a flat matrix, or k(b, a[i]) when the scalar is the left operand.
    static MatVal LoopMS(MatVal a, ref num_val b, Kernel2 k, bool scalarFirst)
    {
        int rows = a.Data.m_rows, n = a.Data.m_cols * rows;
        double[] rr = new double[n], ri = null;
        num_val s = b, r = default(num_val);
        for (int i = 0; i < n; i++) {
            num_val e = Elem(a, i);
            if (scalarFirst)
                k(ref r, ref s, ref e);
            else
                k(ref r, ref e, ref s);
            FpCheck(ref r);
            Store(ref rr, ref ri, n, i, ref r);
        }
        return new MatVal(rr, ri, rows, rows == 0 ? 0 : n / rows);
    }

    // k(a[i], b[i]) over two flat matrices of one size.
    static MatVal LoopMM(MatVal a, MatVal b, Kernel2 k)
    {
        int rows = a.Data.m_rows, n = a.Data.m_cols * rows;
        double[] rr = new double[n], ri = null;
        num_val r = default(num_val);
        for (int i = 0; i < n; i++) {
            num_val x = Elem(a, i), y = Elem(b, i);
            k(ref r, ref x, ref y);
            FpCheck(ref r);
            Store(ref rr, ref ri, n, i, ref r);
        }
        return new MatVal(rr, ri, rows, rows == 0 ? 0 : n / rows);
    }

    // The cells of nested a against the scalar b: nn for a scalar cell, mn for a vector cell.
    static MatVal CellsMS(MatVal a, NumVal b, Func<NumVal, NumVal, object> nn, Func<MatVal, NumVal, object> mn)
    {
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        MatVal r = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
            for (int row = 0; row < rows; row++) {
                object cell = a.get___nd4735e3a265e16eee03f5971(row, col);
                r.set___nd4735e3a265e16eee03f5971(row, col, Pair(cell, b, nn, mn));
            }
        return r;
    }

    static object Pair(object x, NumVal y, Func<NumVal, NumVal, object> nn, Func<MatVal, NumVal, object> mn)
    {
        if (x is NumVal xn)
            return nn(xn, y);
        else if (x is MatVal xm)
            return mn(xm, y);
        else
            AppException.Raise("must be a scalar or a vector", 1u);
        return null;
    }

    // A flat matrix against a scalar: the dims are worked out by dim, then k runs element-wise.
    static MatVal OpMS(MatVal a, NumVal b, Dim d, Kernel2 k, bool scalarFirst)
    {
        MatVal r = LoopMS(a, ref b.Data, k, scalarFirst);
        r.m_dim = d;
        return r;
    }
}
