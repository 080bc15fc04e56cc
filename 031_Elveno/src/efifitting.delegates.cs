using System;
using Elveno;
using Mpl.Run;
using Mcd;

namespace Elveno
{
	/// <summary>
	/// A complex function of one complex argument, as the secant root finder calls it.
	/// </summary>
	public delegate aComplex delegate_cplx_to_cplx(aComplex z);
}

/// <summary>
/// A fitted model at x: a[1..ma] are the parameters, *y gets the value and dyda[1..ma] the
/// partial derivatives. A non-null return is an error message.
/// </summary>
public unsafe delegate sbyte* genfit_delegate(double x, double* a, double* y, double* dyda);

public partial class Polynomial_1
{
	/// <summary>
	/// coef[0] + coef[1]*x + ... + coef[deg]*x^deg, by Horner's rule.
	/// </summary>
	public object eval_poly_1(object arg)
	{
		NumVal x = arg as NumVal;
		if ((object)x == null || x.IsReal == 0)
		{
			AppException.Raise("must be real", (uint)m_param);
		}
		Dim.Eq(x.m_dim, m_xdim, (uint)m_param);
		double r = x.Data.rp;
		double y = 0.0;
		for (int i = m_deg; i >= 0; i--)
		{
			y = y * r + m_coef[i];
		}
		return new NumVal(y, 0.0, m_ydim);
	}
}

/// <summary>
/// The user's function F(x, u) returns the vector [f, df/du1, ... df/dun]; these read it into
/// the model's value and derivatives.
/// </summary>
internal partial class Fmrqmin
{
	private unsafe void Read(object r, int na, double* y, double* dyda)
	{
		MatVal v = r as MatVal;
		if ((object)v == null || v.Cols != 1 || v.Rows != na + 1 || !v.IsRealMatrixMixed)
		{
			AppException.Raise("must be vector", 4u);
		}
		*y = v.get_real_mixed(0);
		for (int i = 1; i <= na; i++)
		{
			dyda[i] = v.get_real_mixed(i);
		}
	}

	public unsafe sbyte* mat_parameter(double x, double* a, double* y, double* dyda)
	{
		int na = m_arr.Length;
		for (int i = 0; i < na; i++)
		{
			m_arr[i] = a[i + 1];
		}
		m_arg.Data.rp = x;
		Read(m_f.Call(m_arg, m_mat), na, y, dyda);
		return null;
	}

	public unsafe sbyte* num_parameter(double x, double* a, double* y, double* dyda)
	{
		m_num.Data.rp = a[1];
		m_arg.Data.rp = x;
		Read(m_f.Call(m_arg, m_num), 1, y, dyda);
		return null;
	}
}

/// <summary>
/// Basis functions for linear least squares: afunc[1..ma] get the values of F(x).
/// </summary>
internal partial class Fsvdfit
{
	private object Eval(double x)
	{
		m_arg.Data.rp = x;
		return m_f(m_arg);
	}

	private static unsafe void Fill(MatVal v, double* afunc, int ma, bool mixed)
	{
		if ((object)v == null || v.Cols != 1 || v.Rows != ma)
		{
			AppException.Raise("must be vector", 3u);
		}
		for (int i = 0; i < ma; i++)
		{
			afunc[i + 1] = mixed ? v.get_real_mixed(i) : v.get_real(i);
		}
	}

	public unsafe sbyte* compute(double x, double* afunc, int ma)
	{
		object r = Eval(x);
		if (r is NumVal && ma == 1)
		{
			afunc[1] = ((NumVal)r).asReal(3u);
			return null;
		}
		Fill(r as MatVal, afunc, ma, true);
		return null;
	}

	public unsafe sbyte* compute_Real(double x, double* afunc, int ma)
	{
		NumVal r = Eval(x) as NumVal;
		if ((object)r == null || ma != 1)
		{
			AppException.Raise("must be real", 3u);
		}
		afunc[1] = r.asReal(3u);
		return null;
	}

	public unsafe sbyte* compute_Rvector(double x, double* afunc, int ma)
	{
		MatVal v = Eval(x) as MatVal;
		if ((object)v != null && !v.IsRealMatrix)
		{
			AppException.Raise("must be real", 3u);
		}
		Fill(v, afunc, ma, false);
		return null;
	}

	public unsafe sbyte* compute_Lvector(double x, double* afunc, int ma)
	{
		MatVal v = Eval(x) as MatVal;
		if ((object)v != null && !v.IsRealMatrixMixed)
		{
			AppException.Raise("must be real", 3u);
		}
		Fill(v, afunc, ma, true);
		return null;
	}
}

internal partial class models
{
	static unsafe models()
	{
		Fsinfit = new genfit_delegate(sinfit_funcs);
		Flogfit = new genfit_delegate(logfit_funcs);
		Fpwrfit = new genfit_delegate(pwrfit_funcs);
		Flgsfit = new genfit_delegate(lgsfit_funcs);
		Fexpfit = new genfit_delegate(expfit_funcs);
	}

	/// <summary>
	/// y = a1*ln(x + a2) + a3, with parameters indexed from 1.
	/// </summary>
	private static unsafe sbyte* logfit_funcs(double x, double* a, double* y, double* dyda)
	{
		double num = Math.Log(x + a[2]);
		*y = a[1] * num + a[3];
		dyda[1] = num;
		dyda[2] = a[1] / (x + a[2]);
		dyda[3] = 1.0;
		return null;
	}
}
