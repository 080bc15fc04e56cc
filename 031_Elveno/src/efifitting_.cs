/*
 * Builds callable model functions for curve fitting and adapts script-level functions to the
 * native fitting callbacks. Polynomial_N and Polynomial_1 keep packed coefficients and units in an
 * instance whose eval method is wrapped as a Function or an F delegate. Fmrqmin and Fsvdfit
 * likewise bind a Function to genfit_delegate or svdfit_delegate targets. GenfitFuncWrap and
 * MultiGenfitFuncWrap keep their state in static fields, which must be filled before an invoke
 * method runs. models supplies fixed sine, power, logistic and exponential evaluators that write
 * the value and its parameter derivatives through pointers.
 */
using System;
using Elveno;
using Mpl.Run;
using Mcd;

public class Polynomial_N
{
	/// <summary>
	/// Argument position reported when an evaluated argument has the wrong shape or units.
	/// </summary>
	public int m_param;

	public int m_n;

	/// <summary>
	/// Number of terms; each term uses one coefficient plus one exponent per variable.
	/// </summary>
	public int m_nterms;

	/// <summary>
	/// Laid out in blocks of nterms: first every term's coefficient, then every term's exponent for
	/// variable 0, then for variable 1, and so on.
	/// </summary>
	public double[] m_coef;

	public MatDim m_xdim;

	public Dim m_ydim;

	public Polynomial_N(double[] coef, int param, MatDim xdim, Dim ydim)
	{
		m_param = param;
		m_coef = coef;
		// The stored dimension is the transpose of xdim, and its row count fixes how many
		// variables an argument must supply.
		m_xdim = MatDim.Transpose(xdim);
		m_ydim = ydim;
		int rows = m_xdim.Rows;
		m_n = rows;
		// Integer division expects coef to hold nterms*(rows+1) values; for example, 2 variables
		// and 9 values give 3 terms.
		m_nterms = m_coef.Length / (rows + 1);
	}

	public object eval_poly_n(object arg)
	{
		string text = "must be real matrix";
		MatVal matVal = arg as MatVal;
		if ((object)matVal == null || !matVal.IsRealMatrixMixed)
		{
			AppException.Raise(text, uint.MaxValue);
		}
		// Rows are compared before units, so a vector of the wrong length is reported as unequal
		// dimensions rather than as a unit mismatch.
		if (m_n != matVal.Rows)
		{
			AppException.Raise("unequal vector dimensions", (uint)m_param);
		}
		MatDim.Eq(MatDim.make(matVal), m_xdim, (uint)m_param);
		// Only column 0 is read, so the argument acts as a column of variable values.
		double[] array3 = matVal.real_column(0);
		double num = 0.0;
		int i = 0;
		int nterms = m_nterms;
		if (0 < nterms)
		{
			int n = m_n;
			double[] array2 = m_coef;
			do
			{
				double num2 = array2[i];
				int num3 = i;
				int num4 = 0;
				if (0 < n)
				{
					do
					{
						// Stepping num3 by nterms moves from the term's coefficient to its
						// exponent for each variable in turn. With n=2 and nterms=3, term 1 reads
						// coef[1], then exponents coef[4] and coef[7], giving
						// coef[1]*x0^coef[4]*x1^coef[7].
						num3 = nterms + num3;
						num2 = Math.Pow(array3[num4], array2[num3]) * num2;
						num4 = num4 + 1;
					}
					while (num4 < n);
				}
				num = num2 + num;
				i++;
			}
			while (i < nterms);
		}
		// The sum comes back as a real number with zero imaginary part, carrying the stored output
		// units.
		return new NumVal(num, 0.0, m_ydim);
	}

	public static Function poly_n(MatVal coef)
	{
		return poly_n(coef, 1);
	}

	/// <summary>
	/// Without explicit units, both input and output are dimensionless (Dim.identity).
	/// </summary>
	public static Function poly_n(MatVal coef, int param)
	{
		Dim identity = Dim.identity;
		MatDim identity2 = MatDim.make(Dim.identity);
		return DelegateFunction.make(new F<object, object>(new Polynomial_N(coef.PackReal(), param, identity2, identity).eval_poly_n), 1);
	}

	public static Function poly_n(MatVal coef, int param, MatDim xdim, Dim ydim)
	{
		return DelegateFunction.make(new F<object, object>(new Polynomial_N(coef.PackReal(), param, xdim, ydim).eval_poly_n), 1);
	}

	public static F<object, object> poly_n(double[] coef)
	{
		Dim identity = Dim.identity;
		MatDim identity2 = MatDim.make(Dim.identity);
		return new F<object, object>(new Polynomial_N(coef, 1, identity2, identity).eval_poly_n);
	}

	public static F<object, object> poly_n(double[] coef, int param)
	{
		Dim identity = Dim.identity;
		MatDim identity2 = MatDim.make(Dim.identity);
		return new F<object, object>(new Polynomial_N(coef, param, identity2, identity).eval_poly_n);
	}

	public static F<object, object> poly_n(double[] coef, int param, MatDim xdim, Dim ydim)
	{
		return new F<object, object>(new Polynomial_N(coef, param, xdim, ydim).eval_poly_n);
	}
}
public partial class Polynomial_1
{
	public int m_param;

	/// <summary>
	/// One less than the coefficient count, so a single coefficient gives degree 0.
	/// </summary>
	public int m_deg;

	public double[] m_coef;

	public Dim m_xdim;

	public Dim m_ydim;

	public Polynomial_1(double[] coef, int param, Dim xdim, Dim ydim)
	{
		m_param = param;
		m_deg = coef.Length - 1;
		m_coef = coef;
		m_xdim = xdim;
		m_ydim = ydim;
	}

	public static Function poly_1(MatVal coef)
	{
		Dim identity = Dim.identity;
		Dim identity2 = Dim.identity;
		// Only the first column of coef is used as the coefficient list.
		return DelegateFunction.make(new F<object, object>(new Polynomial_1(coef.real_column(0), 1, identity2, identity).eval_poly_1), 1);
	}

	public static Function poly_1(MatVal coef, int param)
	{
		Dim identity = Dim.identity;
		Dim identity2 = Dim.identity;
		return DelegateFunction.make(new F<object, object>(new Polynomial_1(coef.real_column(0), param, identity2, identity).eval_poly_1), 1);
	}

	public static Function poly_1(MatVal coef, int param, Dim xdim, Dim ydim)
	{
		return DelegateFunction.make(new F<object, object>(new Polynomial_1(coef.real_column(0), param, xdim, ydim).eval_poly_1), 1);
	}

	public static F<object, object> poly_1(double[] coef)
	{
		Dim identity = Dim.identity;
		Dim identity2 = Dim.identity;
		return new F<object, object>(new Polynomial_1(coef, 1, identity2, identity).eval_poly_1);
	}

	public static F<object, object> poly_1(double[] coef, int param)
	{
		Dim identity = Dim.identity;
		Dim identity2 = Dim.identity;
		return new F<object, object>(new Polynomial_1(coef, param, identity2, identity).eval_poly_1);
	}

	public static F<object, object> poly_1(double[] coef, int param, Dim xdim, Dim ydim)
	{
		return new F<object, object>(new Polynomial_1(coef, param, xdim, ydim).eval_poly_1);
	}
}
internal partial class Fmrqmin
{
	private Function m_f;

	private NumVal m_arg;

	private NumVal m_num;

	private MatVal m_mat;

	private double[] m_arr;

	/// <summary>
	/// A positive na means a vector parameter: a new array of that length is wrapped in a MatVal
	/// whose dimension is cleared. Otherwise a scalar NumVal holds the parameter.
	/// </summary>
	private Fmrqmin(Function f, int na)
	{
		m_f = f;
		m_arg = new NumVal();
		if (na > 0)
		{
			double[] array = new double[na];
			m_arr = array;
			MatVal matVal = new MatVal(array);
			m_mat = matVal;
			((DimVal)matVal).m_dim = null;
		}
		else
		{
			m_num = new NumVal();
		}
	}

	/// <summary>
	/// The shape of param picks the callback: a MatVal gives mat_parameter sized by its row count,
	/// and anything else gives num_parameter. A non-function f_ raises as argument 4.
	/// </summary>
	public static unsafe genfit_delegate Delegate(object f_, object param)
	{
		Function function = f_ as Function;
		if ((object)function != null)
		{
			MatVal matVal = param as MatVal;
			if ((object)matVal != null)
			{
				return new genfit_delegate(new Fmrqmin(function, matVal.Rows).mat_parameter);
			}
			return new genfit_delegate(new Fmrqmin(function, 0).num_parameter);
		}
		AppException.Raise("must be function", 4u);
		return null;
	}
}
internal partial class Fsvdfit
{
	private NumVal m_arg;

	private F<object, object> m_f;

	/// <summary>
	/// Each constructor prepares an argument NumVal with the input units (dimensionless in the
	/// one-argument form) and converts f to a one-argument delegate once.
	/// </summary>
	private Fsvdfit(Function f, Dim @in, MatDim @out)
	{
		m_arg = new NumVal(0.0, 0.0, @in);
		m_f = f.AsDelegate_1();
	}

	private Fsvdfit(Function f, Dim @in, Dim @out)
	{
		m_arg = new NumVal(0.0, 0.0, @in);
		m_f = f.AsDelegate_1();
	}

	private Fsvdfit(Function f)
	{
		m_arg = new NumVal();
		m_f = f.AsDelegate_1();
	}

	public static unsafe svdfit_delegate make_delegate(Function f)
	{
		return new svdfit_delegate(new Fsvdfit(f).compute);
	}

	/// <summary>
	/// The factories differ only in which compute method the svdfit_delegate targets.
	/// </summary>
	public static unsafe svdfit_delegate make_Real_delegate(Function f, Dim @in, Dim @out)
	{
		return new svdfit_delegate(new Fsvdfit(f, @in, @out).compute_Real);
	}

	public static unsafe svdfit_delegate make_Rvector_delegate(Function f, Dim @in, Dim @out)
	{
		return new svdfit_delegate(new Fsvdfit(f, @in, @out).compute_Rvector);
	}

	public static unsafe svdfit_delegate make_Lvector_delegate(Function f, Dim @in, MatDim @out)
	{
		return new svdfit_delegate(new Fsvdfit(f, @in, @out).compute_Lvector);
	}
}
/// <summary>
/// Holds the state for calling a user function during a fit. Because every field is static, one
/// fit's values are seen by every caller, and they must be set before an invoke method is called.
/// </summary>
internal class GenfitFuncWrap
{
	public static Function m_f;

	public static NumVal m_x;

	public static NumVal m_pn;

	public static MatVal m_pv;

	public static double[] m_rarr;

	public static unsafe double* m_datax;

	public static unsafe double* m_datay;

	public static int m_fRetType;

	public static bool m_mixed;

	public static void release()
	{
	}

	/// <summary>
	/// A "must be vector" error from the call is reported instead as a wrong number of guess values
	/// at argument 3; any other AppException propagates unchanged.
	/// </summary>
	public static object invoke_scalar_param()
	{
		try
		{
			return m_f.Call(m_x, m_pn);
		}
		catch (AppException ex)
		{
			if (ex.Message.Equals("must be vector"))
			{
				AppException.Raise("number of guess values wrong", 3u);
			}
			throw;
		}
	}

	public static object invoke_vector_param()
	{
		// Purity minus 2 chooses the call form. 0 passes the whole parameter vector, and k from 1
		// to 8 passes k+1 separate elements, so 3 passes four. Any other value raises an argument
		// function error.
		switch ((int)m_f.Purity - 2)
		{
		case 0:
			return m_f.Call(m_x, m_pv);
		case 1:
			return m_f.Call(m_x, m_pv.get___n6b86b273ff34fce19d6b804e(0), m_pv.get___n6b86b273ff34fce19d6b804e(1));
		case 2:
			return m_f.Call(m_x, m_pv.get___n6b86b273ff34fce19d6b804e(0), m_pv.get___n6b86b273ff34fce19d6b804e(1), m_pv.get___n6b86b273ff34fce19d6b804e(2));
		case 3:
			return m_f.Call(m_x, m_pv.get___n6b86b273ff34fce19d6b804e(0), m_pv.get___n6b86b273ff34fce19d6b804e(1), m_pv.get___n6b86b273ff34fce19d6b804e(2), m_pv.get___n6b86b273ff34fce19d6b804e(3));
		case 4:
			return m_f.Call(m_x, m_pv.get___n6b86b273ff34fce19d6b804e(0), m_pv.get___n6b86b273ff34fce19d6b804e(1), m_pv.get___n6b86b273ff34fce19d6b804e(2), m_pv.get___n6b86b273ff34fce19d6b804e(3), m_pv.get___n6b86b273ff34fce19d6b804e(4));
		case 5:
			return m_f.Call(m_x, m_pv.get___n6b86b273ff34fce19d6b804e(0), m_pv.get___n6b86b273ff34fce19d6b804e(1), m_pv.get___n6b86b273ff34fce19d6b804e(2), m_pv.get___n6b86b273ff34fce19d6b804e(3), m_pv.get___n6b86b273ff34fce19d6b804e(4), m_pv.get___n6b86b273ff34fce19d6b804e(5));
		case 6:
			return m_f.Call(m_x, m_pv.get___n6b86b273ff34fce19d6b804e(0), m_pv.get___n6b86b273ff34fce19d6b804e(1), m_pv.get___n6b86b273ff34fce19d6b804e(2), m_pv.get___n6b86b273ff34fce19d6b804e(3), m_pv.get___n6b86b273ff34fce19d6b804e(4), m_pv.get___n6b86b273ff34fce19d6b804e(5), m_pv.get___n6b86b273ff34fce19d6b804e(6));
		case 7:
			return m_f.Call(m_x, m_pv.get___n6b86b273ff34fce19d6b804e(0), m_pv.get___n6b86b273ff34fce19d6b804e(1), m_pv.get___n6b86b273ff34fce19d6b804e(2), m_pv.get___n6b86b273ff34fce19d6b804e(3), m_pv.get___n6b86b273ff34fce19d6b804e(4), m_pv.get___n6b86b273ff34fce19d6b804e(5), m_pv.get___n6b86b273ff34fce19d6b804e(6), m_pv.get___n6b86b273ff34fce19d6b804e(7));
		case 8:
			return m_f.Call(m_x, m_pv.get___n6b86b273ff34fce19d6b804e(0), m_pv.get___n6b86b273ff34fce19d6b804e(1), m_pv.get___n6b86b273ff34fce19d6b804e(2), m_pv.get___n6b86b273ff34fce19d6b804e(3), m_pv.get___n6b86b273ff34fce19d6b804e(4), m_pv.get___n6b86b273ff34fce19d6b804e(5), m_pv.get___n6b86b273ff34fce19d6b804e(6), m_pv.get___n6b86b273ff34fce19d6b804e(7), m_pv.get___n6b86b273ff34fce19d6b804e(8));
		default:
			AppException.Raise("argument function error", 4u);
			return null;
		}
	}
}
internal partial class models
{
	public static genfit_delegate Fsinfit;

	public static genfit_delegate Flogfit;

	public static genfit_delegate Fpwrfit;

	public static genfit_delegate Flgsfit;

	public static genfit_delegate Fexpfit;

	/// <summary>
	/// Only indices 1 to 3 of a and dyda are used, and index 0 is never touched. Here y =
	/// a1*sin(x+a2)+a3, and dyda receives its partial derivatives. Each model here returns null.
	/// </summary>
	private static unsafe sbyte* sinfit_funcs(double x, double* a, double* y, double* dyda)
	{
		double num = Math.Sin(x + a[2]);
		*y = a[1] * num + a[3];
		dyda[1] = num;
		dyda[2] = Math.Cos(x + a[2]) * a[1];
		dyda[3] = 1.0;
		return null;
	}

	private static unsafe sbyte* pwrfit_funcs(double x, double* a, double* y, double* dyda)
	{
		double num;
		double* ptr;
		// Negative x goes through the num_val routines mcpwr and mclog, keeping only the rp part
		// of each result, because Math.Pow and Math.Log can give NaN for a negative base.
		if (x < 0.0)
		{
			num_val result = default(num_val);
			num_val numVal = new num_val(x);
			num_val numVal2 = new num_val(a[2]);
			CoreExports.mcpwr(ref result, ref numVal, ref numVal2);
			num = result.rp;
			CoreExports.mclog(ref result, ref numVal);
			dyda[1] = num;
			ptr = a + 1;
			dyda[2] = result.rp * (*ptr * num);
		}
		else
		{
			num = Math.Pow(x, a[2]);
			// x is nudged only after the power is taken, so Log(x) in the derivative sees a tiny
			// positive value instead of 0, which would give negative infinity.
			if (x == 0.0)
			{
				x += 1E-307;
			}
			dyda[1] = num;
			ptr = a + 1;
			dyda[2] = Math.Log(x) * (*ptr * num);
		}
		dyda[3] = 1.0;
		*y = *ptr * num + a[3];
		return null;
	}

	private static unsafe sbyte* lgsfit_funcs(double x, double* a, double* y, double* dyda)
	{
		// Computes y = a1/(1+a2*e^(-a3*x)). dyda[2] is -a1*e^(-a3*x) divided by the squared
		// denominator, and dyda[3] reuses it as -a2*x*dyda[2].
		double num = Math.Exp(-(a[3] * x));
		double num2 = 1.0 / (a[2] * num + 1.0);
		dyda[1] = num2;
		*y = a[1] * num2;
		double num3 = a[2] * num + 1.0;
		double num4 = -(a[1] * num / (num3 * num3));
		dyda[2] = num4;
		dyda[3] = -(a[2] * x * num4);
		return null;
	}

	private static unsafe sbyte* expfit_funcs(double x, double* a, double* y, double* dyda)
	{
		// Computes y = a1*e^(a2*x)+a3, with partial derivatives e^(a2*x), a1*x*e^(a2*x) and 1.
		double num = Math.Exp(a[2] * x);
		*y = a[1] * num + a[3];
		dyda[1] = num;
		dyda[2] = a[1] * x * num;
		dyda[3] = 1.0;
		return null;
	}
}
internal class MultiGenfitFuncWrap
{
	public static Function m_f;

	public static MatVal m_polyc;

	public static MatVal m_x;

	public static MatVal m_p;

	public static unsafe double* m_datax;

	public static unsafe double* m_datay;

	public static double[] m_rarrp;

	public static double[] m_rarrx;

	public static int m_fRetType;

	public static int m_dim;

	public static int m_anrx;

	/// <summary>
	/// Clears every static reference and pointer, so the next fit starts without the previous fit's
	/// data.
	/// </summary>
	public static unsafe void release()
	{
		m_f = null;
		m_polyc = null;
		m_x = null;
		m_p = null;
		m_rarrp = null;
		m_rarrx = null;
		m_datax = null;
		m_datay = null;
	}
}
public struct FittingExports
{
	/// <summary>
	/// Forwards its arguments unchanged to Module1.root_secant.
	/// </summary>
	public static unsafe aComplex* root_secant(EfiCallContext* cc, double dtol, delegate_cplx_to_cplx the_func, aComplex* var)
	{
		return Module1.root_secant(cc, dtol, the_func, var);
	}
}
public unsafe delegate sbyte* svdfit_delegate(double x, double* afunc, int ma);
