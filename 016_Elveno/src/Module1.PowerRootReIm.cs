/*
 * Unary negation, real and imaginary part extraction, integer-power and general complex power
 * kernels, and nth-root entry points for scalars and column vectors. The matrix kernels walk
 * column-major storage that starts at m_offset and has a column stride of m_anr. Each kernel
 * writes a fresh compact m×n result. Matrices flagged HasPtrs hold nested scalars or matrices, so
 * they go through per-element recursion instead. mcnthroot and mcrootn check the root order and
 * then delegate to mcpwr. mcpwr picks an integer-power kernel, a real Pow, or a log·multiply·exp
 * path, and finally raises on results beyond 1e307.
 */
using System;
using Mpl.Run;

static partial class Module1
{
    /// <summary>
    /// Negates every element of a complex matrix into a new compact matrix with the same row and
    /// column counts. The imaginary array is allocated lazily, only when some negated imaginary
    /// part is nonzero, so a result whose imaginary parts all come out zero is returned as a real
    /// matrix.
    /// </summary>
    internal static Mcd.MatVal
inverting(Mcd.MatVal x)
    {
        int ix, iy; 
        int m = x.Data.m_rows;
        int n = x.Data.m_cols * m;
	int next;

        double r;
        double[] it;
        double[] young = new double[n];
        it = null;

	if (n != 0)
	{
	    double[] vx, vi;
	    Mcd.num_val negative = new Mcd.num_val(), result = new Mcd.num_val();

	    vx = x.m_rarr; vi = x.m_iarr; iy = 0;
	    // next marks the output index where the current column ends. Reaching it triggers the skip
	    // to the next source column.
	    next = m;
	    ix = (int)x.m_offset;
	    do
	    {
		negative.rp = vx[ix];
		negative.ip = vi[ix]; ix++;

		result.rp = -negative.rp;
		r = -negative.ip;
		result.ip = r;
		if (Double.IsInfinity(result.rp) || Double.IsInfinity(r))
		    AppException.Raise("floating point error");
		young[iy] = result.rp;
		// Allocating `it` here, on the first nonzero, keeps the all-real case free of an imaginary
		// array.
		if (r != 0.0)
		{
		    if (it == null)
			it = new double[n];
		    it[iy] = r;
		}
		iy++;
		if (iy >= next)
		{
		    if (iy >= n)
			break;
		    next += m;
		    // Skips the padding between source columns. For example, with m=2 and m_anr=5, ix has
		    // advanced 2 within the column, and adding 3 lands on the next column's first element.
		    ix += (int)(x.Data.m_anr - m);
		}
	    } while (true);
	}
        return new Mcd.MatVal(young, it, m, x.Data.m_cols);
    }

    /// <summary>
    /// Real-only counterpart of inverting: the same column walk, with a null imaginary array in the
    /// result.
    /// </summary>
    internal static Mcd.MatVal
real_inverting(Mcd.MatVal x)
    {
        int ix, iy;
        int m = x.Data.m_rows;
        int n = x.Data.m_cols * m;
	int next;

        double r;
        double[] young = new double[n];

	if (n != 0)
	{
	    double[] vx;

	    vx = x.m_rarr; iy = 0;
	    next = m; ix = (int)x.m_offset;
	    do
	    {
		r = -vx[ix]; ix++;

		if (Double.IsInfinity(r))
		    AppException.Raise("floating point error");
		young[iy] = r;

		iy++;
		if (iy >= next)
		{
		    if (iy >= n)
			break;
		    next += m;
		    ix += (int)(x.Data.m_anr - m);
		}
	    } while (true);
	}
        return new Mcd.MatVal(young, null, m, x.Data.m_cols);
    }

    /// <summary>
    /// Requires N to be a real, positive value that mcfrac reports as having no fraction. Otherwise
    /// it raises against argument 2, the root order.
    /// </summary>
    internal static void
mcnthroot(ref Mcd.num_val result, ref Mcd.num_val @base, ref Mcd.num_val N)
    {
	double nthroot = N.rp;

	if (!(nthroot <= 0.0) && mcfrac(nthroot) == 0
		&& N.ip == 0.0)
	{
	    // Odd roots of negative reals return the real root instead of the principal complex one.
	    // For example, base -8 with N=3 gives -(8^(1/3)) = -2.
	    if ((int)nthroot % 2 != 0 && @base.ip == 0.0 && @base.rp < 0.0)
	    {
		result.rp = -System.Math.Pow(-@base.rp, 1.0 / nthroot);
		result.ip = 0.0;
	    }
	    else
	    {
		Mcd.num_val exponent = new Mcd.num_val(1.0 / nthroot);

		mcpwr(ref result, ref @base, ref exponent);
	    }
	}
	else
	    AppException.Raise("must be positive integer", 2);
    }

    /// <summary>
    /// nthroot(base, N). A scalar pair is computed directly. Any combination involving a matrix
    /// must be a single-column vector and is handed to vectorize with NthManaged.NthFunction.
    /// </summary>
    internal static Object 
nthroot_f(Object a, Object b)
    {
        Mcd.NumVal u = (a as Mcd.NumVal), v;
        Mcd.MatVal y, x;

        if (u != null)
            if ((v = (b as Mcd.NumVal)) != null) {
                Mcd.NumVal result;
		Mcd.Dim adim, bdim;
                result = new Mcd.NumVal();
                mcnthroot(ref result.Data, ref u.Data, ref v.Data);
		adim = u.m_dim;
         	bdim = v.m_dim;
		Mcd.Dim.Id(bdim, (uint)2);
		// A dimensionless base keeps the identity dimension. Otherwise the base's dimension is
		// passed to Dim.Root together with the root order.
		result.m_dim = (adim == Mcd.Dim.identity) ?
			adim : Mcd.Dim.Root(adim, v.Data.rp);
                return result;
            } else if ((y = (b as Mcd.MatVal)) != null) { // vectorize(nthroot,a,b)
		if (y.Data.m_cols != 1)
		    AppException.Raise("must be vector", 2);
		return Mcd.MatVal.vectorize(NthManaged.NthFunction, new Object[] { a, b });
            } else
		AppException.Raise("must be a scalar or a vector", 2);
        else if ((x = (a as Mcd.MatVal)) != null)
        {
	    if (x.Data.m_cols != 1)
		AppException.Raise("must be vector", 1);
            if (b is Mcd.NumVal)
		return Mcd.MatVal.vectorize(NthManaged.NthFunction, new Object[] { a, b });
            else if ((y = (b as Mcd.MatVal)) != null) { // vectorize(nthroot,a,b)
		if (y.Data.m_cols != 1)
		    AppException.Raise("must be vector", 2);
		return Mcd.MatVal.vectorize(NthManaged.NthFunction, new Object[] { a, b });
            } else
		AppException.Raise("must be a scalar or a vector", 2);
        }
        else
	    AppException.Raise("must be a scalar or a vector", 1);
	return null;
    }

    /// <summary>
    /// Same as mcnthroot but with the root order as the first parameter, so a bad order is reported
    /// against argument 1.
    /// </summary>
    internal static void
mcrootn(ref Mcd.num_val result, ref Mcd.num_val N, ref Mcd.num_val @base)
    {
	double nthroot = N.rp;

	if (!(nthroot <= 0.0) && mcfrac(nthroot) == 0
		&& N.ip == 0.0)
	{
	    if ((int)nthroot % 2 != 0 && @base.ip == 0.0 && @base.rp < 0.0)
	    {
		result.rp = -System.Math.Pow(-@base.rp, 1.0 / nthroot);
		result.ip = 0.0;
	    }
	    else
	    {
		Mcd.num_val exponent = new Mcd.num_val(1.0 / nthroot);

		mcpwr(ref result, ref @base, ref exponent);
	    }
	}
	else
	    AppException.Raise("must be positive integer", 1);
    }

    /// <summary>
    /// rootn(N, base): the argument-swapped twin of nthroot_f. The result's dimension is derived
    /// from b, the base, instead of a.
    /// </summary>
    internal static Object 
rootn_f(Object a, Object b)
    {
        Mcd.NumVal u = a as Mcd.NumVal, v;
        Mcd.MatVal y, x;

        if (u != null)
            if ((v = (b as Mcd.NumVal)) != null) {
                Mcd.NumVal result;
		Mcd.Dim adim, bdim;
                result = new Mcd.NumVal();
                mcrootn(ref result.Data, ref u.Data, ref v.Data);
		adim = u.m_dim;
         	bdim = v.m_dim;
		Mcd.Dim.Id(adim, (uint)1);
		result.m_dim = (bdim == Mcd.Dim.identity) ?
			bdim : Mcd.Dim.Root(bdim, u.Data.rp);
                return result;
            } else if ((y = (b as Mcd.MatVal)) != null) { // vectorize(rootn,a,b)
		if (y.Data.m_cols != 1)
		    AppException.Raise("must be vector", 2);
		return Mcd.MatVal.vectorize(RootNManaged.RootNFunction, new Object[] { a, b });
            } else
		AppException.Raise("must be a scalar or a vector", 2);
        else if ((x = (a as Mcd.MatVal)) != null)
        {
	    if (x.Data.m_cols != 1)
		AppException.Raise("must be vector", 1);
            if (b is Mcd.NumVal)
		return Mcd.MatVal.vectorize(RootNManaged.RootNFunction, new Object[] { a, b });
            else if ((y = (b as Mcd.MatVal)) != null) { // vectorize(rootn,a,b)
		if (y.Data.m_cols != 1)
		    AppException.Raise("must be vector", 2);
		return Mcd.MatVal.vectorize(RootNManaged.RootNFunction, new Object[] { a, b });
            } else
		AppException.Raise("must be a scalar or a vector", 2);
        }
        else
	    AppException.Raise("must be a scalar or a vector", 1);
	return null;
    }

    /// <summary>
    /// Converts one hexadecimal digit character, in either case, to its value through *ans. It
    /// returns false for non-digit characters, leaving *ans unchanged.
    /// </summary>
    internal static unsafe Boolean
wctoi(char c, int @base, int* ans)
    {
        switch (c)
        {
	case '0':
	    *ans = 0;
	    break;
	case '1':
	    *ans = 1;
	    break;
	case '2':
	    *ans = 2;
	    break;
	case '3':
	    *ans = 3;
	    break;
	case '4':
	    *ans = 4;
	    break;
	case '5':
	    *ans = 5;
	    break;
	case '6':
	    *ans = 6;
	    break;
	case '7':
	    *ans = 7;
	    break;
	case '8':
	    *ans = 8;
	    break;
	case '9':
	    *ans = 9;
	    break;
	case 'a':
	case 'A':
	    *ans = 10;
	    break;
	case 'b':
	case 'B':
	    *ans = 11;
	    break;
	case 'c':
	case 'C':
	    *ans = 12;
	    break;
	case 'd':
	case 'D':
	    *ans = 13;
	    break;
	case 'e':
	case 'E':
	    *ans = 14;
	    break;
	case 'f':
	case 'F':
	    *ans = 15;
	    break;
	default:
	    return false;
	}
	// Digit must be below the base. For example, '9' in base 8 stores 9 but returns false because
	// 8 >= 10 fails.
	return @base >= *ans+1;
    }

    /// <summary>
    /// Real base with integer exponent. Exponents of 32 or more with a non-negative base use
    /// Math.Pow, and everything else uses the squaring loop in mcipwr.
    /// </summary>
    internal static void
mcipwr(ref Mcd.num_val res, double _X, int _Y)
    {
            if (_Y >= 32 && !(_X < 0))
                res.rp = System.Math.Pow(_X, _Y);
            else
            	res.rp = mcipwr(_X, _Y);
            res.ip = 0.0;
    }

    /// <summary>
    /// Raises a purely imaginary number (imag·i) to an integer power. It computes imag^_Y once and
    /// then places it by the power of i.
    /// </summary>
    internal static void
mcprpwr(ref Mcd.num_val res, double imag, int _Y)
    {
	double result = mcipwr(imag, _Y);
	// C# % keeps the sign of _Y, so the switch value spans 0..6. For example, _Y=2 gives 5, i²=-1,
	// and a negated real part. _Y=-1 gives 2 and -result·i, since 1/(b·i) = -i/b.
	switch (_Y%4+3)
	{
	case 0:
	case 4:
	    res.ip = result;
	    res.rp = 0.0;
	    break;
	case 1:
	case 5:
	    res.rp = -result;
	    res.ip = 0.0;
	    break;
	case 2:
	case 6:
	    res.ip = -result;
	    res.rp = 0.0;
	    break;
	case 3:
	    res.rp = result;
	    res.ip = 0.0;
	    break;
	}
    }

    /// <summary>
    /// Complex base to integer power by binary exponentiation: res starts at 1, and asquared holds
    /// a^(2^k). A zero exponent returns 1 without entering the loop.
    /// </summary>
    internal static void
mccpwr(ref Mcd.num_val res, ref Mcd.num_val a, int b)
    {
	res.rp = 1.0;
	res.ip = 0.0;
	if (b != 0)
	{
	    bool bn;
	    double new_rp, x;
	    Mcd.num_val one_number, res_number;

	    Mcd.num_val asquared = new Mcd.num_val(a.rp, a.ip);

	    bn = false;
	    if (b < 0)
	    {
		bn = true;
		b = -b;
	    }
	    do
	    {
		// For example, b=5 (binary 101) multiplies res by a at bit 0 and by a⁴ at bit 2.
		if ((b & 1) != 0)
		{
		    new_rp = res.rp * asquared.ip + res.ip * asquared.rp;
		    res.rp = res.rp * asquared.rp - res.ip * asquared.ip;
		    res.ip = new_rp;
		}

		// Breaking before squaring avoids one unused squaring after the top bit.
		if ((b >>= 1) == 0)
		    break;

		x = asquared.rp;
		new_rp = asquared.rp * 2.0 * asquared.ip;
		asquared.rp = x * x - asquared.ip * asquared.ip;
		asquared.ip = new_rp;

	    } while ( true );
	    // A negative exponent was run as its absolute value, so the reciprocal is taken here
	    // through complex division.
	    if (bn)
	    {
		one_number = new Mcd.num_val(1.0);
		res_number = new Mcd.num_val(res.rp, res.ip);
		mcdiv(ref res, ref one_number, ref res_number);
	    }
	}
    }

    /// <summary>
    /// General complex power as exp(b·log a). It uses the scratch values x and t.
    /// </summary>
    internal static void
mccpw(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b)
    {
	Mcd.num_val x = new Mcd.num_val(), t = new Mcd.num_val();

	mclog(ref x, ref a);
	mcmult(ref t, ref x, ref b);

	mcexp(ref res, ref t);
    }

/// <summary>
/// Dispatches on the exponent. Real integers within int range use the integer kernels chosen by
/// whether a is real, purely imaginary or complex. Other real exponents of positive reals use
/// Math.Pow, and zero bases give 0 or raise a singularity. Negative reals use sqrt for 0.5 and the
/// log/exp path otherwise. Complex exponents always use log/exp.
/// </summary>
internal static void
mcpwr(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b)
{
    int ix;

    Mcd.num_val t = new Mcd.num_val(), u = new Mcd.num_val();

    if (b.ip == 0.0)
    {
	// The range test keeps the (int) cast from overflowing, and the equality confirms the exponent
	// has no fractional part.
	if (System.Math.Abs(b.rp) < 2147483647.0 && (ix = (int)b.rp) == b.rp)
	{
	    if (a.ip == 0.0)
		mcipwr(ref res, a.rp, ix);
	    else if (a.rp == 0.0)
		mcprpwr(ref res, a.ip, ix);
	    else
		mccpwr(ref res, ref a, ix);
	}
	else
	{
	    if (a.ip == 0.0)
	    {
		if (a.rp > 0.0)
		{
		    res.rp = System.Math.Pow(a.rp, b.rp);
		    res.ip = 0.0;
		}
		else if (a.rp == 0.0)
		{
		    if (b.rp > 0.0)
		    {
			res.rp = 0.0;
			res.ip = 0.0;
		    }
		    else if (b.rp < 0.0) {
				AppException.Raise("singularity",
				    uint.MaxValue);

                        }
		}
		else if (b.rp == 0.5)
		{
		    // Negative real base with exponent 0.5 returns i·sqrt(-a), so the log/exp path and its
		    // rounding are skipped. For example, -4 gives 2i.
		    res.rp = 0.0;
		    res.ip = System.Math.Sqrt(-a.rp);
		}
		else
		{
		    mccpw(ref res, ref a, ref b);
		}
	    }
	    else
	    {
		mclog(ref t, ref a);
		mcmult(ref u, ref t, ref b);

		mcexp(ref res, ref u);
	    }
	}
    }
    else
    {
	    mclog(ref t, ref a);
	    mcmult(ref u, ref t, ref b);
	    mcexp(ref res, ref u);
    }

	// Applies to every path, so an overflowing result raises instead of returning a huge or
	// infinite value.
	if (System.Math.Abs(res.rp) > 1e+307 || System.Math.Abs(res.ip) > 1e+307)
	    AppException.Raise("overflow", uint.MaxValue);
}

    /// <summary>
    /// Real base to integer power by square-and-multiply on |_Y|. A negative exponent returns the
    /// reciprocal, and _Y=0 returns 1.
    /// </summary>
    internal static double
mcipwr(double _X, int _Y)
{
    uint /* unsigned */ q;
    double ret;

    if ((q = (uint)(_Y >= 0 ? _Y : -_Y)) == 0)
	ret = 1;
    else
    {
	ret = 1.0;
	for (; ;)
	{
	    if ((q & 01) != 0)
		ret *= _X;
	    if ((q >>= 1) == 0)
		break;
	    _X *= _X;
	}
    }
    return _Y < 0 ? 1.0 / ret : ret;
}

    internal static Mcd.NumVal
realize_element_f(Mcd.NumVal mx)
    {
	Mcd.NumVal retval = new Mcd.NumVal();
	retval.m_dim = mx.m_dim;
	retval.Data.rp = mx.Data.rp;
	retval.Data.ip = 0.0;
	if (Double.IsInfinity(0.0) || Double.IsInfinity(retval.Data.rp))
	    AppException.Raise("floating point error");
	return retval;
    }

    /// <summary>
    /// Real part of a matrix, keeping its dimension. A matrix without an imaginary array is copied,
    /// and nested matrices are handled element by element.
    /// </summary>
    internal static Mcd.MatVal
realize_f(Mcd.MatVal mx)
    {
	Mcd.MatVal retval;
	Mcd.Dim dim;

	if (mx.HasPtrs)
	    return realize_ptr(mx);
	dim = mx.m_dim;
	retval = (mx.m_iarr == null) ?
		realize_matrix_real_f(mx) :
		realize_matrix_imag_f(mx);
	retval.m_dim = dim;
	return retval;
    }

    internal static Mcd.NumVal
imag_f(Mcd.NumVal mx)
    {
	Mcd.NumVal retval = new Mcd.NumVal();
	retval.m_dim = mx.m_dim;
	retval.Data.rp = mx.Data.ip;
	retval.Data.ip = 0.0;
	if (Double.IsInfinity(0.0) || Double.IsInfinity(retval.Data.rp))
	    AppException.Raise("floating point error");
	return retval;
    }

    internal static Mcd.MatVal
imag_f(Mcd.MatVal mx)
    {
	Mcd.MatVal retval;
	Mcd.Dim dim;

	if (mx.HasPtrs)
	    return imag_ptr(mx);
	dim = mx.m_dim;
	retval = (mx.m_iarr == null) ?
		imag_matrix_real_f(mx) :
		imag_matrix_imag_f(mx);
	retval.m_dim = dim;
	return retval;
    }

    /// <summary>
    /// Walks nested elements column by column. Scalars take their real part and inner matrices
    /// recurse through realize_f. Any other element raises.
    /// </summary>
    internal static Mcd.MatVal
realize_ptr(Mcd.MatVal x)
    {
	int row, col;

	int n = x.Data.m_rows;
	int m = x.Data.m_cols;
	Mcd.MatVal retval = new Mcd.MatVal(n, m);
	col = 0;
	if (0 < m)
	do
	{
	    row = 0;
	    if (0 < n)
	    do
	    {
		Object pval;
		Mcd.NumVal tpval;
		Mcd.MatVal ypval;
		pval = x[row, col];
		if ((tpval = (pval as Mcd.NumVal)) != null)
		    pval = realize_element_f(tpval);
		else if ((ypval = (pval as Mcd.MatVal)) != null)
		    pval = realize_f(ypval);
		else
		{
		    AppException.Raise("must be a scalar or a matrix", 1);
		    return retval;
		}
		retval[row, col] = pval;
	    } while (++row < n);
	} while (++col < m);

	return retval;
    }

    internal static Mcd.MatVal
imag_ptr(Mcd.MatVal x)
    {
	int row, col;

	int n = x.Data.m_rows;
	int m = x.Data.m_cols;
	Mcd.MatVal retval = new Mcd.MatVal(n, m);
	col = 0;
	if (0 < m)
	do
	{
	    row = 0;
	    if (0 < n)
	    do
	    {
		Object pval;
		Mcd.NumVal tpval;
		Mcd.MatVal ypval;
		pval = x[row, col];
		if ((tpval = (pval as Mcd.NumVal)) != null)
		    pval = imag_f(tpval);
		else if ((ypval = (pval as Mcd.MatVal)) != null)
		    pval = imag_f(ypval);
		else
		{
		    AppException.Raise("must be a scalar or a matrix", 1);
		    return retval;
		}
		retval[row, col] = pval;
	    } while (++row < n);
	} while (++col < m);
	return retval;
    }

    internal static Mcd.MatVal
realize_matrix_real_f(Mcd.MatVal x)
    {
        int ix, iy;
        int m = x.Data.m_rows;
        int n = x.Data.m_cols * m;
	int next;

        double[] young = new double[n];
        double[] it = null;

	if (n != 0)
	{
	    double[] vx;
	    Mcd.num_val represent = new Mcd.num_val();

	    vx = x.m_rarr; iy = 0;
	    next = m; ix = (int)x.m_offset;
	    do
	    {
		represent.rp = vx[ix];
		represent.ip = 0.0; ix++;

		if (Double.IsInfinity(represent.rp))
		    AppException.Raise("floating point error");
		young[iy] = represent.rp;

		iy++;
		if (iy >= next)
		{
		    if (iy >= n)
			break;
		    next += m;
		    ix += (int)(x.Data.m_anr - m);
		}
	    } while (true);
	}
        return new Mcd.MatVal(young, it, m, x.Data.m_cols);
    }

    /// <summary>
    /// Copies only the real array, so the result is real even though the input was complex.
    /// </summary>
    internal static Mcd.MatVal
realize_matrix_imag_f(Mcd.MatVal x)
    {
        int ix, iy;
        int m = x.Data.m_rows;
        int n = x.Data.m_cols * m;
	int next;

        double[] young = new double[n];
        double[] it = null;

	if (n != 0)
	{
	    double[] vx, vi;
	    Mcd.num_val represent = new Mcd.num_val(), result = new Mcd.num_val();

	    vx = x.m_rarr; vi = x.m_iarr; iy = 0;
	    next = m; ix = (int)x.m_offset;
	    do
	    {
		represent.rp = vx[ix];
		represent.ip = vi[ix]; ix++;

		result.rp = represent.rp;
		result.ip = 0.0;
		if (Double.IsInfinity(0.0) || Double.IsInfinity(result.rp))
		    AppException.Raise("floating point error");
		young[iy] = result.rp;

		iy++;
		if (iy >= next)
		{
		    if (iy >= n)
			break;
		    next += m;
		    ix += (int)(x.Data.m_anr - m);
		}
	    } while (true);
	}
	return new Mcd.MatVal(young, it, m, x.Data.m_cols);
    }

    /// <summary>
    /// A real matrix has no imaginary part, so every output is 0 and the source data is never read.
    /// </summary>
    internal static Mcd.MatVal
imag_matrix_real_f(Mcd.MatVal x)
    {
        int iy;
        int m = x.Data.m_rows;
        int n = x.Data.m_cols * m;
	int next;

        double[] young = new double[n];
        double[] it = null;

	if (n != 0)
	{
	    iy = 0;
	    next = m;
	    do
	    {
		if (Double.IsInfinity(0.0))
		    AppException.Raise("floating point error");
		young[iy] = 0.0;

		iy++;
		if (iy >= next)
		{
		    if (iy >= n)
			break;
		    next += m;
		}
	    } while (true);
	}
	return new Mcd.MatVal(young, it, m, x.Data.m_cols);
    }

    internal static Mcd.MatVal
imag_matrix_imag_f(Mcd.MatVal x)
    {
        int ix, iy;
        int m = x.Data.m_rows;
        int n = x.Data.m_cols * m;
	int next;

        double[] young = new double[n];
        double[] it = null;

	if (n != 0)
	{
	    double[] vx, vi;
	    Mcd.num_val represent = new Mcd.num_val(), result = new Mcd.num_val();

	    vx = x.m_rarr; vi = x.m_iarr; iy = 0;
	    next = m; ix = (int)x.m_offset;
	    do
	    {
		represent.rp = vx[ix];
		represent.ip = vi[ix]; ix++;

		result.rp = represent.ip;
		result.ip = 0.0;
		if (Double.IsInfinity(0.0) || Double.IsInfinity(result.rp))
		    AppException.Raise("floating point error");
		young[iy] = result.rp;

		iy++;
		if (iy >= next)
		{
		    if (iy >= n)
			break;
		    next += m;
		    ix += (int)(x.Data.m_anr - m);
		}
	    } while (true);
	}
	return new Mcd.MatVal(young, it, m, x.Data.m_cols);
    }
}
