using System;
using Mcd;
using Mpl.Run;

/// <summary>
/// The entry points, scalar kernels and dispatchers that Elveno.Core and Module1 call and that no
/// file held, grouped by function; each follows the pattern of its present siblings.
/// </summary>
internal partial class Module1
{
    // ---- shared scalar kernels ----

    // The angle of the point (x, y), as atan2(y, x) in (-π, π].
    internal static double hp(double y, double x) { return Math.Atan2(y, x); }

    internal static void mcadd(ref num_val r, ref num_val a, ref num_val b) { ey(ref r, ref a, ref b); }

    // The fractional part of x.
    internal static double mcfrac(double x) { return x - Math.Truncate(x); }

    // True when x is a whole number.
    internal static bool sx(double x) { return !double.IsInfinity(x) && x == Math.Floor(x); }

    internal static double mccot(double y)
    {
        if (Math.Abs(y) > 1e12)
            AppException.Raise("significance lost", uint.MaxValue);
        if (y == 0.0)
            AppException.Raise("singularity", uint.MaxValue);
        return Math.Cos(y) / Math.Sin(y);
    }

    // Complex erf: 1 - erfc(z), with erfc given as the pair unit + res.
    internal static unsafe void mcerf(ref num_val res, ref num_val a)
    {
        if (a.ip == 0.0) {
            res.rp = mcerf(a.rp);
            res.ip = 0.0;
            return;
        }
        double unit;
        num_val c = default(num_val);
        mcerfc(ref c, &unit, ref a);
        res.rp = 1.0 - unit - c.rp;
        res.ip = -c.ip;
    }

    static unsafe void ErfcK(ref num_val res, ref num_val a)
    {
        double unit;
        mcerfc(ref res, &unit, ref a);
        res.rp += unit;
    }

    // atan(z) = -i atanh(iz).
    internal static void mcatan(ref num_val r, ref num_val a)
    {
        num_val iz = new num_val(-a.ip, a.rp), t = default(num_val);
        mcatanh(ref t, ref iz);
        r.rp = t.ip;
        r.ip = -t.rp;
    }

    // asinh(z) = -i asin(iz).
    static void AsinhK(ref num_val r, ref num_val a)
    {
        num_val iz = new num_val(-a.ip, a.rp), t = default(num_val);
        mcasin(ref t, ref iz);
        r.rp = t.ip;
        r.ip = -t.rp;
    }

    // The reciprocal functions: f(1/z), as asec and asech do.
    static void Recip(ref num_val r, ref num_val a, Kernel1 f)
    {
        num_val one = new num_val(1.0), q = default(num_val);
        mcdiv(ref q, ref one, ref a);
        f(ref r, ref q);
    }
    static void AcothK(ref num_val r, ref num_val a) { Recip(ref r, ref a, mcatanh); }
    static void AcscK(ref num_val r, ref num_val a) { Recip(ref r, ref a, mcasin); }
    static void AcschK(ref num_val r, ref num_val a) { Recip(ref r, ref a, AsinhK); }

    // The angle of the point (a, b) from the positive x axis, in (-π, π]; the origin has none.
    internal static void mcatan2(ref num_val res, ref num_val a, ref num_val b)
    {
        if (a.ip != 0.0)
            AppException.Raise("must be real", 1u);
        if (b.ip != 0.0)
            AppException.Raise("must be real", 2u);
        if (a.rp == 0.0 && b.rp == 0.0)
            AppException.Raise("domain error", uint.MaxValue);
        res.rp = hp(b.rp, a.rp);
        res.ip = 0.0;
    }

    // ---- one-argument functions: scalar, vector, nested cells, flat loops ----

    // acot
    internal static MatVal dp(MatVal x) { return Cells1(x, n => dm(n), m => dn(m)); }
    internal static MatVal dq(MatVal x) { return Loop1(x, dk); }
    internal static MatVal dr(MatVal x) { return Loop1(x, dk); }
    // acoth
    internal static MatVal ds(MatVal a) { return Mat1(VecCheck(a, 1u), AcothK, n => dt(n), m => ds(m)); }
    internal static NumVal dt(NumVal a) { return Num1(a, AcothK); }
    // acsc
    internal static MatVal dy(MatVal a) { return Mat1(VecCheck(a, 1u), AcscK, n => dz(n), m => dy(m)); }
    internal static NumVal dz(NumVal a) { return Num1(a, AcscK); }
    // acsch
    internal static MatVal ee(MatVal a) { return Mat1(VecCheck(a, 1u), AcschK, n => ef(n), m => ee(m)); }
    internal static NumVal ef(NumVal a) { return Num1(a, AcschK); }
    // asinh
    internal static MatVal it(MatVal a) { return Mat1(VecCheck(a, 1u), AsinhK, n => iu(n), m => it(m)); }
    internal static NumVal iu(NumVal a) { return Num1(a, AsinhK); }
    // atan
    internal static MatVal iz(MatVal a) { return Mat1(VecCheck(a, 1u), mcatan, n => ja(n), m => iz(m)); }
    internal static NumVal ja(NumVal a) { return Num1(a, mcatan); }
    // arg (flat loops of hs)
    internal static MatVal hu(MatVal x) { return Loop1(x, mcarg); }
    internal static MatVal hv(MatVal x) { return Loop1(x, mcarg); }
    // erfc
    internal static NumVal tb(NumVal a) { return Num1(a, ErfcK); }
    internal static MatVal th(MatVal x) { return Loop1(x, ErfcK); }
    // neg (flat loops of abw)
    static void NegK(ref num_val r, ref num_val a) { r.rp = -a.rp; r.ip = -a.ip; }
    internal static MatVal aby(MatVal x) { return Loop1(x, NegK); }
    internal static MatVal abz(MatVal x) { return Loop1(x, NegK); }
    // truncFuzzy (complex loop anc)
    internal static void alp(ref num_val r, ref num_val a) { mcTruncFuzzyNum(ref r, ref a); }

    // re and im keep the unit of their argument, element by element.
    static NumVal Part(NumVal a, bool imag) { return new NumVal(imag ? a.Data.ip : a.Data.rp, 0.0, a.m_dim); }
    static MatVal Part(MatVal x, bool imag)
    {
        if (x.HasPtrs)
            return Cells1(x, n => Part(n, imag), m => Part(m, imag));
        MatVal r = Loop1(x, imag ? (Kernel1)((ref num_val o, ref num_val i) => { o.rp = i.ip; o.ip = 0.0; })
                                 : (ref num_val o, ref num_val i) => { o.rp = i.rp; o.ip = 0.0; });
        r.m_dim = x.m_dim;
        return r;
    }
    internal static NumVal ach(NumVal a) { return Part(a, false); }
    internal static MatVal aci(MatVal a) { return Part(a, false); }
    internal static NumVal acj(NumVal a) { return Part(a, true); }
    internal static MatVal ack(MatVal a) { return Part(a, true); }

    // ---- add ----
    internal static NumVal el(NumVal a, NumVal b) { return fe(a, b); }
    internal static MatVal em(MatVal a, NumVal b) { return ff(a, b); }
    // scalar + matrix, the matrix passed first
    internal static MatVal en(MatVal a, NumVal b) { return ff(a, b); }
    internal static MatVal eo(MatVal a, MatVal b) { return fg(a, b); }

    // ---- atan2: the vector forms check shape, then the dispatchers ke (matrix first) and jm (scalar first) ----
    internal static NumVal jh(NumVal a, NumVal b) { return ko(a, b); }
    internal static NumVal kb(NumVal a, NumVal b) { return ko(a, b); }
    internal static MatVal jf(MatVal a, NumVal b) { return ke(VecCheck(a, 1u), b); }
    internal static MatVal kc(MatVal a, NumVal b) { return ke(VecCheck(a, 1u), b); }
    internal static MatVal jg(NumVal a, MatVal b) { return jm(VecCheck(b, 2u), a); }
    internal static MatVal jj(MatVal a, NumVal b) { return jm(VecCheck(a, 2u), b); }
    internal static MatVal jk(MatVal a, MatVal b) { return kq(VecPair(a, b), b); }
    internal static MatVal kd(MatVal a, MatVal b) { return kq(VecPair(a, b), b); }
    internal static MatVal ke(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
            return kg(a, b);
        return OpMS(a, b, EqDim(a.m_dim, b.m_dim), mcatan2, false);
    }
    internal static MatVal jm(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
            return CellsMS(a, b, (c, s) => ko(s, c), (m, s) => jm(VecCheck(m, 1u), s));
        return OpMS(a, b, EqDim(b.m_dim, a.m_dim), mcatan2, true);
    }

    // ---- round (places) and Round (step) ----
    internal static NumVal acv(NumVal a, NumVal b) { return round_nn_f(a, b); }
    internal static MatVal acr(MatVal a, NumVal b) { return aer(VecCheck(a, 1u), b); }
    internal static MatVal acw(MatVal a, NumVal b) { return aer(VecCheck(a, 1u), b); }
    internal static MatVal acs(NumVal a, MatVal b) { return adf(VecCheck(b, 2u), a); }
    internal static MatVal acx(MatVal a, NumVal b) { return adf(VecCheck(a, 2u), b); }
    internal static MatVal acy(MatVal a, MatVal b) { return adg(VecPair(a, b), b); }
    internal static NumVal acz(NumVal a, NumVal b) { return roundto_nn_f(a, b); }
    internal static MatVal act(MatVal a, NumVal b) { return adh(VecCheck(a, 1u), b); }
    internal static MatVal ada(MatVal a, NumVal b) { return adh(VecCheck(a, 1u), b); }
    internal static MatVal acu(NumVal a, MatVal b) { return adi(VecCheck(b, 2u), a); }
    internal static MatVal adb(MatVal a, NumVal b) { return adi(VecCheck(a, 2u), b); }
    internal static MatVal adc(MatVal a, MatVal b) { return adj(VecPair(a, b), b); }
    // round with the matrix first, and with the scalar first (places from the matrix)
    internal static MatVal ade(MatVal a, NumVal b) { return aer(a, b); }
    internal static MatVal adf(MatVal a, NumVal b) { return round_num_mat_op(a, b); }
    internal static MatVal round_mat_num_ptr(MatVal a, NumVal b) { return adl(a, b); }
    internal static MatVal round_num_mat_ptr(MatVal a, NumVal b)
    {
        return CellsMS(a, b, (c, s) => acv(s, c), (m, s) => acx(m, s));
    }
    internal static MatVal round_mat_mat_op(MatVal a, MatVal b) { return adg(a, b); }
    internal static MatVal roundto_mat_num_op(MatVal a, NumVal b) { return adh(a, b); }
    internal static MatVal roundto_num_mat_op(MatVal a, NumVal b) { return adi(a, b); }
    internal static MatVal roundto_mat_mat_op(MatVal a, MatVal b) { return adj(a, b); }

    // ---- Trunc: the vector forms and the nested walk of aof ----
    internal static MatVal aog(MatVal a, MatVal b) { return amk(a, b); }
    internal static MatVal aoh(MatVal a, NumVal b) { return amn(a, b); }
    internal static MatVal aoi(MatVal a, MatVal b) { return amo(a, b); }
    internal static MatVal aoj(MatVal a, NumVal b) { return amr(a, b); }
}

/// <summary>
/// nthroot as a Function of two arguments, for MatVal.vectorize.
/// </summary>
internal static class NthManaged
{
    internal static readonly Function NthFunction = DelegateFunction.make(new F<object, object, object>(Module1.nthroot_f), 2);
}

/// <summary>
/// rootn as a Function of two arguments, for MatVal.vectorize.
/// </summary>
internal static class RootNManaged
{
    internal static readonly Function RootNFunction = DelegateFunction.make(new F<object, object, object>(Module1.rootn_f), 2);
}
