/*
 * Rounding kernels for scalars, complex numbers and column vectors. mcround rounds half away from
 * zero to a number of decimal places, and mcRound rounds to the nearest multiple of a step.
 * Complex values round each part separately. The vector entry points check that operands are
 * single columns of matching length, then dispatch through round_mat_num_op or round_num_mat_op to
 * the real or complex kernels. Those dispatchers also fix the result's dimension.
 */
using System;
using Mpl.Run;

static partial class Module1
{
    /// <summary>
    /// Rounds half away from zero by adding 0.5 to the magnitude and flooring. For example, -2.5
    /// becomes magnitude 3.0, giving -3, and 0.4 gives 0.
    /// </summary>
    internal static double
mcround(double x)
    {
	int s;
	if (x < 0)
	{
	    s = -1;
	    x = -x;
	}
	else
	    s = 1;
	x += 0.5;
	// Magnitudes above 4503599627370495 (2^52 - 1) are returned without flooring.
	return	s * (x < 1.0 ? 0.0 :
		x > 4503599627370495.0 ? x : System.Math.Floor(x));
    }


    internal static void
mcround(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b)
    {
	if (b.ip != 0.0)
	    AppException.Raise("must be real", 2);

	res.rp = mcround(a.rp, (int)b.rp);
	res.ip = mcround(a.ip, (int)b.rp);
    }

    /// <summary>
    /// Rounds to `place` decimal places, and negative places round to tens, hundreds and so on. The
    /// sign is stripped first so rounding stays symmetric.
    /// </summary>
    internal static double
mcround(double r, int place)
    {
	int s = 1;
	
        if (r < 0.0)
	{
	    s = -1;
	    r = -r;
	}

	if (place == 0)
	    return s * mcround(r);

	// For example, 3.14159 with place 2 gives p=100, then round(314.159) = 314, then 3.14.
	if (place > 0)
	    if (r > 4503599627370495.0)
		return s * r;
	    else
	    {
		double p = mcipwr(10.0, place);

		return (double)(s * mcround(p*r)/p);
	    }
        else
	{
	    // For example, 1234 with place -2 gives p=100, then round(12.34) = 12, then 1200.
	    double p = mcipwr(10.0, -place);

	    return (double)(s * mcround(r/p) * p);
	}
    }

    /// <summary>
    /// Rounds r to the nearest multiple of |sig|. For example, 17 with step 5 gives round(3.4)·5 =
    /// 15. A step below 1 is inverted so the code multiplies instead of dividing: 0.37 with step
    /// 0.25 gives round(1.48)/4 = 0.25.
    /// </summary>
    internal static double
mcRound(double r, double sig)
    {
	int s;
	double a;

        sig = System.Math.Abs(sig);

	if (r < 0)
	{
	    s = -1;
	    r = -r;
	}
	else
	    s = 1;

	if (sig < 1.0)
	{
	    sig = 1.0/sig;
	    a = mcround(r*sig)/sig;
	}
	else
	    a = mcround(r/sig)*sig;
	return s * a;
    }

    /// <summary>
    /// Applies the step rounding to both parts. A zero step is rejected before it reaches the
    /// division.
    /// </summary>
    internal static void
mcRound(ref Mcd.num_val r, ref Mcd.num_val a, ref Mcd.num_val b)
    {
	if (b.ip != 0.0)
	    AppException.Raise("must be real", 2);
	if (b.rp == 0.0)
	    AppException.Raise("must be nonzero", 2);

	r.rp = mcRound(a.rp, b.rp);
	r.ip = mcRound(a.ip, b.rp);
    }

    internal static Mcd.MatVal
round_vn_f(Mcd.MatVal a, Mcd.NumVal b)
    {
	if (a.Data.m_cols != 1)
	    AppException.Raise("must be vector", 1);
	return round_mat_num_op(a, b);
    }

    internal static Mcd.MatVal
round_nv_f(Mcd.NumVal a, Mcd.MatVal b)
    {
	if (b.Data.m_cols != 1)
	    AppException.Raise("must be vector", 2);
	return round_num_mat_op(b, a);
    }

    internal static Mcd.MatVal
roundto_vn_f(Mcd.MatVal a, Mcd.NumVal b)
    {
	if (a.Data.m_cols != 1)
	    AppException.Raise("must be vector", 1);
	return roundto_mat_num_op(a, b);
    }

    internal static Mcd.MatVal
roundto_nv_f(Mcd.NumVal a, Mcd.MatVal b)
    {
	if (b.Data.m_cols != 1)
	    AppException.Raise("must be vector", 2);
	return roundto_num_mat_op(b, a);
    }

    /// <summary>
    /// The dimensionless identity is kept as is. Otherwise a's dimension is passed to Dim.Id, and
    /// b's dimension is passed to Dim.Id to give the result's dimension.
    /// </summary>
    internal static Mcd.NumVal
round_nn_f(Mcd.NumVal a, Mcd.NumVal b)
    {
	Mcd.NumVal retval = new Mcd.NumVal();
	Mcd.Dim adim = a.m_dim, bdim = b.m_dim;

	if (adim != Mcd.Dim.identity)
	    Mcd.Dim.Id(adim, 1);
	retval.m_dim = (bdim == Mcd.Dim.identity) ? bdim : Mcd.Dim.Id(bdim, 2);

	mcround(ref retval.Data, ref a.Data, ref b.Data);

	if (Double.IsInfinity(retval.Data.ip) || Double.IsInfinity(retval.Data.rp))
	    AppException.Raise("floating point error");

	return retval;
    }

    internal static Mcd.MatVal
round_vec_num_f(Mcd.MatVal a, Mcd.NumVal b)
    {
	if (a.Data.m_cols != 1)
	    AppException.Raise("must be vector", 1);
	return round_mat_num_op(a, b);
    }

    internal static Mcd.MatVal
round_num_vec_f(Mcd.MatVal a, Mcd.NumVal b)
    {
	if (a.Data.m_cols != 1)
	    AppException.Raise("must be vector", 2);
	return round_num_mat_op(a, b);
    }

    internal static Mcd.MatVal
round_vec_vec_f(Mcd.MatVal a, Mcd.MatVal b)
    {
	if (a.Data.m_cols != 1)
	    AppException.Raise("must be vector", 1);

	if (b.Data.m_cols != 1)
	    AppException.Raise("must be vector", 2);

	// Both vectors are paired element by element, so their lengths must match.
	if (a.Data.m_rows != b.Data.m_rows)
	    AppException.Raise("array size mismatch", uint.MaxValue);

	return round_mat_mat_op(a, b);
    }

    internal static Mcd.NumVal
roundto_nn_f(Mcd.NumVal a, Mcd.NumVal b)
    {
	Mcd.NumVal retval = new Mcd.NumVal();

	// The value and the step share a dimension. When the two differ, Dim.Eq is used to derive the
	// result's dimension.
	retval.m_dim = (a.m_dim == b.m_dim) ? a.m_dim : Mcd.Dim.Eq(a.m_dim, b.m_dim);

	mcRound(ref retval.Data, ref a.Data, ref b.Data);

	if (Double.IsInfinity(retval.Data.ip) || Double.IsInfinity(retval.Data.rp))
	    AppException.Raise("floating point error");

	return retval;
    }

    internal static Mcd.MatVal
roundto_vec_num_f(Mcd.MatVal a, Mcd.NumVal b)
    {
	if (a.Data.m_cols != 1)
	    AppException.Raise("must be vector", 1);
	return roundto_mat_num_op(a, b);
    }

    internal static Mcd.MatVal
roundto_num_vec_f(Mcd.MatVal a, Mcd.NumVal b)
    {
	if (a.Data.m_cols != 1)
	    AppException.Raise("must be vector", 2);
	return roundto_num_mat_op(a, b);
    }

    internal static Mcd.MatVal
roundto_vec_vec_f(Mcd.MatVal a, Mcd.MatVal b)
    {
	if (a.Data.m_cols != 1)
	    AppException.Raise("must be vector", 1);

	if (b.Data.m_cols != 1)
	    AppException.Raise("must be vector", 2);

	if (a.Data.m_rows != b.Data.m_rows)
	    AppException.Raise("array size mismatch", uint.MaxValue);

	return roundto_mat_mat_op(a, b);
    }

    /// <summary>
    /// Matrix values with a scalar place count. Nested matrices go to the pointer path. Real
    /// matrices pick a kernel by whether b is real, and complex matrices use one kernel for both
    /// cases.
    /// </summary>
    internal static Mcd.MatVal
round_mat_num_op(Mcd.MatVal a, Mcd.NumVal b)
    {
	Mcd.MatVal retval;
	Mcd.Dim adim, bdim, dim;

	if (a.HasPtrs)
	    return round_mat_num_ptr(a, b);
	bdim = b.m_dim;
	adim = a.m_dim;
	if (adim != Mcd.Dim.identity)
	    Mcd.Dim.Id(adim, 1);
	dim = (bdim == Mcd.Dim.identity) ? bdim : Mcd.Dim.Id(bdim, 2);
	if (a.m_iarr == null)
	    retval = (b.Data.ip == 0.0) ?
		round_rmat_rnum(a, ref b.Data) :
		round_rmat_cnum(a, ref b.Data);
	else
	    retval = round_cmat_num(a, ref b.Data);
	retval.m_dim = dim;
	return retval;
    }

    /// <summary>
    /// Scalar value with a matrix of place counts, so here `a` is the matrix and b is the rounded
    /// scalar. The result takes the matrix's dimension handling.
    /// </summary>
    internal static Mcd.MatVal
round_num_mat_op(Mcd.MatVal a, Mcd.NumVal b)
    {
	Mcd.MatVal retval;
	Mcd.Dim adim, bdim, dim;

	if (a.HasPtrs)
	    return round_num_mat_ptr(a, b);
	bdim = b.m_dim;
	adim = a.m_dim;
	if (bdim != Mcd.Dim.identity)
	    Mcd.Dim.Id(bdim, 1);
	dim = (adim == Mcd.Dim.identity) ? adim : Mcd.Dim.Id(adim, 2);
	if (a.m_iarr == null)
	    retval = (b.Data.ip == 0.0) ?
		round_rnum_rmat(a, ref b.Data) :
		round_cnum_rmat(a, ref b.Data);
	else
	    retval = round_num_cmat(a, ref b.Data);
	retval.m_dim = dim;
	return retval;
    }
}
