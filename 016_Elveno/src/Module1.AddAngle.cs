/*
 * Implements element-wise addition and a two-argument angle function over Mcd scalars, flat
 * matrices and matrices whose cells hold further values. Each operation is layered the same way.
 * An entry method checks shape (single column, equal sizes). A dispatcher then handles the flat
 * case: it settles the unit dimension and hands the work to a helper chosen by whether m_iarr is
 * null and, for a scalar operand, whether it has an imaginary part. When a matrix has nested cells
 * (HasPtrs), a walker visits each cell in column-major order and recurses into the dispatchers.
 * Addition keeps the operands' unit, while the angle dispatchers give their results
 * Mcd.Dim.identity.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

internal partial class Module1 {
    /// <summary>
    /// Adds real and imaginary parts separately, for example x = 1+2i and y = 3-1i give res = 4+1i.
    /// Unlike fe, there is no unit or overflow check. Each part of x and y is read before the same
    /// part of res is written, so res may be passed as the same storage as x or y.
    /// </summary>
    static internal void ey(ref Mcd.num_val res, ref Mcd.num_val x, ref Mcd.num_val y)
    {
        res.rp = x.rp + y.rp;
        res.ip = x.ip + y.ip;
    }

    /// <summary>
    /// Builds a result the size of a and adds b's cell at the same position to each cell of a. It
    /// dispatches to el, en, em or eo according to whether each cell is a scalar or a matrix. No
    /// size comparison between a and b is made here.
    /// </summary>
    static internal Mcd.MatVal ez(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        // Column outer and row inner, so row varies fastest: (0,0), (1,0), … then (0,1).
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object right = b.get___nd4735e3a265e16eee03f5971(row, col);
                object left = a.get___nd4735e3a265e16eee03f5971(row, col);
                object sum;
                if (left is Mcd.NumVal leftNum) {
                    if (right is Mcd.NumVal rightNum) {
                        sum = el(leftNum, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        // For a scalar-plus-matrix pair the matrix is passed first, the order the
                        // matrix-and-scalar helpers take.
                        sum = en(rightMat, leftNum);
                    } else {
                        // A cell that is neither NumVal nor MatVal stops the walk; no later cells
                        // are set.
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                        return result;
                    }
                } else if (left is Mcd.MatVal leftMat) {
                    if (right is Mcd.NumVal rightNum) {
                        sum = em(leftMat, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        sum = eo(leftMat, rightMat);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                    return result;
                }
                // The stored sum may itself be a matrix, so the nesting of the inputs carries into
                // the result.
                result.set___nd4735e3a265e16eee03f5971(row, col, sum);
            }
        }
        return result;
    }

    /// <summary>
    /// Adds two unit-carrying scalars. When both operands share one Dim object, that object is
    /// reused without calling Dim.Eq; otherwise Dim.Eq's result becomes c's unit.
    /// </summary>
    static internal Mcd.NumVal fe(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal c = new Mcd.NumVal();
        Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
        ((Mcd.DimVal)c).m_dim = ReferenceEquals(bDim, aDim) ? bDim : Mcd.Dim.Eq(bDim, aDim);
        c.Data.rp = a.Data.rp + b.Data.rp;
        c.Data.ip = a.Data.ip + b.Data.ip;
        // Catches overflow, for example 1e308 + 1e308 becomes +infinity and is raised. A NaN part
        // is not infinite and is not reported here.
        if (double.IsInfinity(c.Data.rp) || double.IsInfinity(c.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return c;
    }

    /// <summary>
    /// Adds scalar b to every cell of a. Nested matrices go to fh. Otherwise the helper depends on
    /// the operands: ew when m_iarr is null and b is real, fi when m_iarr is null and b is complex,
    /// and fj whenever m_iarr is set, whatever b's imaginary part.
    /// </summary>
    static internal Mcd.MatVal ff(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.HasPtrs) {
            return fh(a, b);
        }
        Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
        Mcd.Dim dim = ReferenceEquals(aDim, bDim) ? aDim : Mcd.Dim.Eq(aDim, bDim);
        Mcd.MatVal c;
        if (a.m_iarr == null) {
            if (b.Data.ip == 0d) {
                c = ew(a, ref b.Data);
            } else {
                c = fi(a, ref b.Data);
            }
        } else {
            c = fj(a, ref b.Data);
        }
        ((Mcd.DimVal)c).m_dim = dim;
        return c;
    }

    /// <summary>
    /// Requires identical shape: 2x3 with 2x3 goes on to fk, but 2x3 with 3x2 raises. The error
    /// uses uint.MaxValue rather than an argument position, and null is returned after Raise.
    /// </summary>
    static internal Mcd.MatVal fg(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols) {
            return fk(a, b);
        }
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Adds one scalar to each cell of a nested matrix. Matrix cells recurse through ff, which
    /// comes back here when they are nested in turn.
    /// </summary>
    static internal Mcd.MatVal fh(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // b is held as object so the cell switch has the same form as the two-matrix walkers.
        // Because b is a NumVal, the NumVal branches on the right are the ones reached.
        object right = b;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object left = a.get___nd4735e3a265e16eee03f5971(row, col);
                object sum;
                if (left is Mcd.NumVal leftNum) {
                    if (right is Mcd.NumVal rightNum) {
                        sum = fq(leftNum, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        sum = en(rightMat, leftNum);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                        return result;
                    }
                } else if (left is Mcd.MatVal leftMat) {
                    if (right is Mcd.NumVal rightNum) {
                        sum = ff(leftMat, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        sum = fr(leftMat, rightMat);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, sum);
            }
        }
        return result;
    }

    /// <summary>
    /// Takes the flat path only when neither matrix has nested cells. The helper follows the
    /// nullity of m_iarr: fp when both are null, fm when only b's is set, fn when only a's is set,
    /// fo when both are set. Any nested cell sends the pair to fl.
    /// </summary>
    static internal Mcd.MatVal fk(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs) {
            Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
            Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
            Mcd.Dim dim = ReferenceEquals(bDim, aDim) ? bDim : Mcd.Dim.Eq(bDim, aDim);
            Mcd.MatVal c;
            if (a.m_iarr == null) {
                if (b.m_iarr == null) {
                    c = fp(a, b);
                } else {
                    c = fm(a, b);
                }
            } else {
                if (b.m_iarr == null) {
                    c = fn(a, b);
                } else {
                    c = fo(a, b);
                }
            }
            ((Mcd.DimVal)c).m_dim = dim;
            return c;
        }
        return fl(a, b);
    }

    /// <summary>
    /// Adds two same-size matrices cell by cell when either has nested cells. Scalar-plus-matrix
    /// cells are reordered so the matrix goes first into ff. Matrix-plus-matrix cells pass through
    /// fg, so each pair of inner matrices is size-checked again.
    /// </summary>
    static internal Mcd.MatVal fl(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object right = b.get___nd4735e3a265e16eee03f5971(row, col);
                object left = a.get___nd4735e3a265e16eee03f5971(row, col);
                object sum;
                if (left is Mcd.NumVal leftNum) {
                    if (right is Mcd.NumVal rightNum) {
                        sum = fe(leftNum, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        sum = ff(rightMat, leftNum);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                        return result;
                    }
                } else if (left is Mcd.MatVal leftMat) {
                    if (right is Mcd.NumVal rightNum) {
                        sum = en(leftMat, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        sum = fg(leftMat, rightMat);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, sum);
            }
        }
        return result;
    }

    /// <summary>
    /// Same computation as fe, except Dim.Eq receives the operands in a, b order.
    /// </summary>
    static internal Mcd.NumVal fq(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal c = new Mcd.NumVal();
        Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
        ((Mcd.DimVal)c).m_dim = ReferenceEquals(aDim, bDim) ? aDim : Mcd.Dim.Eq(aDim, bDim);
        c.Data.rp = a.Data.rp + b.Data.rp;
        c.Data.ip = a.Data.ip + b.Data.ip;
        if (double.IsInfinity(c.Data.rp) || double.IsInfinity(c.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return c;
    }

    /// <summary>
    /// Same shape rule as fg, but it continues into the fs/ft chain.
    /// </summary>
    static internal Mcd.MatVal fr(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols) {
            return fs(a, b);
        }
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Flat dispatch like fk, using fd, fu, fv and fw by the nullity of m_iarr; nested cells go to
    /// ft.
    /// </summary>
    static internal Mcd.MatVal fs(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs) {
            Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
            Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
            Mcd.Dim dim = ReferenceEquals(aDim, bDim) ? aDim : Mcd.Dim.Eq(aDim, bDim);
            Mcd.MatVal c;
            if (a.m_iarr == null) {
                if (b.m_iarr == null) {
                    c = fd(a, b);
                } else {
                    c = fu(a, b);
                }
            } else {
                if (b.m_iarr == null) {
                    c = fv(a, b);
                } else {
                    c = fw(a, b);
                }
            }
            ((Mcd.DimVal)c).m_dim = dim;
            return c;
        }
        return ft(a, b);
    }

    /// <summary>
    /// Nested walker for the fs chain; inner cells recurse through fq, en, ff and fr.
    /// </summary>
    static internal Mcd.MatVal ft(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object right = b.get___nd4735e3a265e16eee03f5971(row, col);
                object left = a.get___nd4735e3a265e16eee03f5971(row, col);
                object sum;
                if (left is Mcd.NumVal leftNum) {
                    if (right is Mcd.NumVal rightNum) {
                        sum = fq(leftNum, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        sum = en(rightMat, leftNum);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                        return result;
                    }
                } else if (left is Mcd.MatVal leftMat) {
                    if (right is Mcd.NumVal rightNum) {
                        sum = ff(leftMat, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        sum = fr(leftMat, rightMat);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, sum);
            }
        }
        return result;
    }

    /// <summary>
    /// Both inputs must be real and not both zero. The angle is hp(b.rp, a.rp), so b's value is
    /// hp's first argument. A negative result is shifted up by 2π, for example -1.5708 becomes
    /// about 4.7124, and non-negative results pass unchanged. The imaginary part of the result is
    /// always 0.
    /// </summary>
    static internal void mcangle(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b)
    {
        // The 1u and 2u passed to Raise accompany the checks on a and b respectively.
        if (a.ip != 0d) {
            Mpl.Run.AppException.Raise("must be real", 1u);
        }
        if (b.ip != 0d) {
            Mpl.Run.AppException.Raise("must be real", 2u);
        }
        // The point (0,0) raises a domain error with uint.MaxValue, which is not tied to either
        // argument.
        if (a.rp == 0d && b.rp == 0d) {
            Mpl.Run.AppException.Raise("domain error", uint.MaxValue);
        }
        double angle = hp(b.rp, a.rp);
        res.rp = angle < 0d ? angle + 2.0 * Math.PI : angle;
        res.ip = 0d;
    }

    /// <summary>
    /// Calls hp(y, x), so fx(a.rp, b.rp) gives the same value as mcangle, without the realness and
    /// zero checks.
    /// </summary>
    static internal double fx(double x, double y)
    {
        double angle = hp(y, x);
        return angle < 0d ? angle + 2.0 * Math.PI : angle;
    }

    /// <summary>
    /// Accepts only a single column: 3x1 passes and 3x2 raises, reported as argument 1. The work
    /// then goes to ge.
    /// </summary>
    static internal Mcd.MatVal fy(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        return ge(a, b);
    }

    /// <summary>
    /// The scalar comes first here, so the vector is checked as argument 2. The pair is then handed
    /// to gf with the vector first.
    /// </summary>
    static internal Mcd.MatVal fz(Mcd.NumVal a, Mcd.MatVal b)
    {
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return gf(b, a);
    }

    /// <summary>
    /// Dim.Eq runs only when the Dim objects differ, and its result is discarded; the angle always
    /// gets Mcd.Dim.identity. The computation is mcangle with a then b.
    /// </summary>
    static internal Mcd.NumVal ga(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal c = new Mcd.NumVal();
        Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
        if (!ReferenceEquals(aDim, bDim)) {
            Mcd.Dim.Eq(aDim, bDim);
        }
        ((Mcd.DimVal)c).m_dim = Mcd.Dim.identity;
        mcangle(ref c.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(c.Data.rp) || double.IsInfinity(c.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return c;
    }

    /// <summary>
    /// Same shape rule as fy, leading to ge.
    /// </summary>
    static internal Mcd.MatVal gb(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        return ge(a, b);
    }

    /// <summary>
    /// Checks a's shape but reports a failure as 2u. It then uses gf, the same helper fz reaches
    /// when the vector is the second operand.
    /// </summary>
    static internal Mcd.MatVal gc(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return gf(a, b);
    }

    /// <summary>
    /// Both operands must be single columns of equal length: 4x1 with 4x1 passes, while 4x1 with
    /// 3x1 raises a size mismatch.
    /// </summary>
    static internal Mcd.MatVal gd(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return gg(a, b);
    }

    /// <summary>
    /// Computes the vector-with-scalar angle. Nested vectors go to gh. Otherwise the helper is gs
    /// (m_iarr null, real b), gi (m_iarr null, complex b) or gj (m_iarr set). The result always
    /// gets Mcd.Dim.identity.
    /// </summary>
    static internal Mcd.MatVal ge(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.HasPtrs) {
            return gh(a, b);
        }
        Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
        if (!ReferenceEquals(aDim, bDim)) {
            Mcd.Dim.Eq(aDim, bDim);
        }
        Mcd.Dim dim = Mcd.Dim.identity;
        Mcd.MatVal c;
        if (a.m_iarr == null) {
            if (b.Data.ip == 0d) {
                c = gs(a, ref b.Data);
            } else {
                c = gi(a, ref b.Data);
            }
        } else {
            c = gj(a, ref b.Data);
        }
        ((Mcd.DimVal)c).m_dim = dim;
        return c;
    }

    /// <summary>
    /// Same layout as ge but with its own helpers: gt, gl and gm, with nested vectors going to gk.
    /// Dim.Eq receives b's unit first.
    /// </summary>
    static internal Mcd.MatVal gf(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.HasPtrs) {
            return gk(a, b);
        }
        Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
        if (!ReferenceEquals(bDim, aDim)) {
            Mcd.Dim.Eq(bDim, aDim);
        }
        Mcd.Dim dim = Mcd.Dim.identity;
        Mcd.MatVal c;
        if (a.m_iarr == null) {
            if (b.Data.ip == 0d) {
                c = gt(a, ref b.Data);
            } else {
                c = gl(a, ref b.Data);
            }
        } else {
            c = gm(a, ref b.Data);
        }
        ((Mcd.DimVal)c).m_dim = dim;
        return c;
    }

    /// <summary>
    /// Computes the angle of two flat vectors by m_iarr nullity: gr when both are null, go when
    /// only b's is set, gp when only a's is set, gq when both are set. A nested cell in either
    /// vector sends the pair to gn.
    /// </summary>
    static internal Mcd.MatVal gg(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs) {
            Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
            Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
            if (!ReferenceEquals(aDim, bDim)) {
                Mcd.Dim.Eq(aDim, bDim);
            }
            Mcd.Dim dim = Mcd.Dim.identity;
            Mcd.MatVal c;
            if (a.m_iarr == null) {
                if (b.m_iarr == null) {
                    c = gr(a, b);
                } else {
                    c = go(a, b);
                }
            } else {
                if (b.m_iarr == null) {
                    c = gp(a, b);
                } else {
                    c = gq(a, b);
                }
            }
            ((Mcd.DimVal)c).m_dim = dim;
            return c;
        }
        return gn(a, b);
    }

    /// <summary>
    /// Walks a nested vector against one scalar. Cells are handled by ga, gc, gb or gd depending on
    /// whether each is a scalar or a matrix, and each inner vector is shape-checked by those
    /// entries.
    /// </summary>
    static internal Mcd.MatVal gh(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        object right = b;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object left = a.get___nd4735e3a265e16eee03f5971(row, col);
                object angle;
                if (left is Mcd.NumVal leftNum) {
                    if (right is Mcd.NumVal rightNum) {
                        angle = ga(leftNum, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        angle = gc(rightMat, leftNum);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else if (left is Mcd.MatVal leftMat) {
                    if (right is Mcd.NumVal rightNum) {
                        angle = gb(leftMat, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        angle = gd(leftMat, rightMat);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, angle);
            }
        }
        return result;
    }

    /// <summary>
    /// Walker for the gf chain. Scalar cells go to gv, which reverses the mcangle order. Inner
    /// vectors paired with the scalar are column-checked inline before gy, and matrix pairs pass
    /// through gc or gx.
    /// </summary>
    static internal Mcd.MatVal gk(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        object right = b;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object left = a.get___nd4735e3a265e16eee03f5971(row, col);
                object angle;
                if (left is Mcd.NumVal leftNum) {
                    if (right is Mcd.NumVal rightNum) {
                        angle = gv(leftNum, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        if (rightMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        angle = gy(rightMat, leftNum);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                } else if (left is Mcd.MatVal leftMat) {
                    if (right is Mcd.NumVal rightNum) {
                        angle = gc(leftMat, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        angle = gx(leftMat, rightMat);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, angle);
            }
        }
        return result;
    }

    /// <summary>
    /// Walker for two nested vectors. gf and ge do not check shape themselves, so the single-column
    /// test is made here before calling them; gd checks its own operands.
    /// </summary>
    static internal Mcd.MatVal gn(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object right = b.get___nd4735e3a265e16eee03f5971(row, col);
                object left = a.get___nd4735e3a265e16eee03f5971(row, col);
                object angle;
                if (left is Mcd.NumVal leftNum) {
                    if (right is Mcd.NumVal rightNum) {
                        angle = ga(leftNum, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        if (rightMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        angle = gf(rightMat, leftNum);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else if (left is Mcd.MatVal leftMat) {
                    if (right is Mcd.NumVal rightNum) {
                        if (leftMat.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1u);
                            return result;
                        }
                        angle = ge(leftMat, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        angle = gd(leftMat, rightMat);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, angle);
            }
        }
        return result;
    }

    /// <summary>
    /// Calls hp(x, y) with the order unchanged, so gu(x, y) equals fx(y, x).
    /// </summary>
    static internal double gu(double x, double y)
    {
        double angle = hp(x, y);
        return angle < 0d ? angle + 2.0 * Math.PI : angle;
    }

    /// <summary>
    /// Like ga, but mcangle receives b before a, so the scalar is the angle of the reversed pair.
    /// Dim.Eq is likewise called with b first.
    /// </summary>
    static internal Mcd.NumVal gv(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal c = new Mcd.NumVal();
        Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
        if (!ReferenceEquals(bDim, aDim)) {
            Mcd.Dim.Eq(bDim, aDim);
        }
        ((Mcd.DimVal)c).m_dim = Mcd.Dim.identity;
        mcangle(ref c.Data, ref b.Data, ref a.Data);
        if (double.IsInfinity(c.Data.rp) || double.IsInfinity(c.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return c;
    }

    /// <summary>
    /// Checks the single-column shape, reported as argument 2, before gy.
    /// </summary>
    static internal Mcd.MatVal gw(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return gy(a, b);
    }

    /// <summary>
    /// Same checks as gd, but it continues into gz.
    /// </summary>
    static internal Mcd.MatVal gx(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return gz(a, b);
    }

    /// <summary>
    /// Shares gs with ge for a real scalar and uses hb for a complex one. hc handles the case where
    /// m_iarr is set, and nested vectors go to ha.
    /// </summary>
    static internal Mcd.MatVal gy(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.HasPtrs) {
            return ha(a, b);
        }
        Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
        if (!ReferenceEquals(aDim, bDim)) {
            Mcd.Dim.Eq(aDim, bDim);
        }
        Mcd.Dim dim = Mcd.Dim.identity;
        Mcd.MatVal c;
        if (a.m_iarr == null) {
            if (b.Data.ip == 0d) {
                c = gs(a, ref b.Data);
            } else {
                c = hb(a, ref b.Data);
            }
        } else {
            c = hc(a, ref b.Data);
        }
        ((Mcd.DimVal)c).m_dim = dim;
        return c;
    }

    /// <summary>
    /// Flat two-vector angle using hh, he, hf or hg by m_iarr nullity; nested cells go to hd.
    /// </summary>
    static internal Mcd.MatVal gz(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs) {
            Mcd.Dim bDim = ((Mcd.DimVal)b).m_dim;
            Mcd.Dim aDim = ((Mcd.DimVal)a).m_dim;
            if (!ReferenceEquals(bDim, aDim)) {
                Mcd.Dim.Eq(bDim, aDim);
            }
            Mcd.Dim dim = Mcd.Dim.identity;
            Mcd.MatVal c;
            if (a.m_iarr == null) {
                if (b.m_iarr == null) {
                    c = hh(a, b);
                } else {
                    c = he(a, b);
                }
            } else {
                if (b.m_iarr == null) {
                    c = hf(a, b);
                } else {
                    c = hg(a, b);
                }
            }
            ((Mcd.DimVal)c).m_dim = dim;
            return c;
        }
        return hd(a, b);
    }

    /// <summary>
    /// Nested walker for the gy chain; cells recurse through hi, gc, gw and hj, and the unit is not
    /// set on this result.
    /// </summary>
    static internal Mcd.MatVal ha(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        object right = b;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object left = a.get___nd4735e3a265e16eee03f5971(row, col);
                object angle;
                if (left is Mcd.NumVal leftNum) {
                    if (right is Mcd.NumVal rightNum) {
                        angle = hi(leftNum, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        angle = gc(rightMat, leftNum);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                } else if (left is Mcd.MatVal leftMat) {
                    if (right is Mcd.NumVal rightNum) {
                        angle = gw(leftMat, rightNum);
                    } else if (right is Mcd.MatVal rightMat) {
                        angle = hj(leftMat, rightMat);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, angle);
            }
        }
        return result;
    }
}
