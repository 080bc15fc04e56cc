using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	/// <summary>
	/// Definite integrals by adaptive Gauss-Kronrod (7/15 points) on the real and imaginary
	/// parts, infinite limits mapped onto finite ones; n-th derivatives by central differences
	/// refined with Richardson extrapolation.
	/// </summary>
	public partial struct Calculus
	{
		private static readonly double[] s_xk = { 0.991455371120812639, 0.949107912342758525, 0.864864423359769073, 0.741531185599394440, 0.586087235467691130, 0.405845151377397167, 0.207784955007898468, 0.0 };
		private static readonly double[] s_wk = { 0.022935322010529225, 0.063092092629978553, 0.104790010322250184, 0.140653259715525919, 0.169004726639267903, 0.190350578064785410, 0.204432940075298892, 0.209482141084727828 };
		private static readonly double[] s_wg = { 0.129484966168869693, 0.279705391489276668, 0.381830050505118945, 0.417959183673469388 };

		/// <summary>
		/// The integral of integrand from lower to upper, to relative tolerance eps. algo 0 picks
		/// the method; others give the same adaptive rule (every algorithm handles infinite
		/// limits here).
		/// </summary>
		public static object IntegMain(double eps, object options, Function integrand, object upper, object lower, int algo)
		{
			DimVal up = upper as DimVal, lo = lower as DimVal;
			if ((object)up == null || up.IsReal == 0)
			{
				AppException.Raise("must be real", 3u);
			}
			if ((object)lo == null || lo.IsReal == 0)
			{
				AppException.Raise("must be real", 4u);
			}
			Dim xdim = Dim.Eq(lo.m_dim, up.m_dim, 3u);
			double a = lo.asReal(4u), b = up.asReal(3u);
			if (!(eps > 0.0))
			{
				eps = 1e-3;
			}
			F<object, object> f = integrand.AsDelegate_1();
			NumVal arg = new NumVal(0.0, 0.0, xdim);
			Dim fdim = null;
			Func<double, num_val> g = delegate(double x)
			{
				arg.Data.rp = x;
				NumVal r = f(arg) as NumVal;
				if ((object)r == null)
				{
					AppException.Raise("must be scalar", 2u);
				}
				fdim = (object)fdim == null ? r.m_dim : Dim.Eq(fdim, r.m_dim, 2u);
				return r.Data;
			};
			double sign = 1.0;
			if (a > b)
			{
				double t = a;
				a = b;
				b = t;
				sign = -1.0;
			}
			num_val s = a == b ? new num_val(0.0) : mapped(g, a, b, eps);
			if ((object)fdim == null)
			{
				fdim = Dim.identity;
			}
			return new NumVal(sign * s.rp, sign * s.ip, Dim.Mult(fdim, xdim));
		}

		/// <summary>
		/// Infinite ends become finite through x = c + t/(1 - t^2) on (-1, 1), x = a + t/(1 - t)
		/// or x = b - t/(1 - t) on (0, 1).
		/// </summary>
		private static num_val mapped(Func<double, num_val> g, double a, double b, double eps)
		{
			bool ia = double.IsNegativeInfinity(a), ib = double.IsPositiveInfinity(b);
			if (ia && ib)
			{
				return adapt(t => scale(g(t / (1 - t * t)), (1 + t * t) / ((1 - t * t) * (1 - t * t))), -1.0, 1.0, eps, 0);
			}
			if (ib)
			{
				return adapt(t => scale(g(a + t / (1 - t)), 1.0 / ((1 - t) * (1 - t))), 0.0, 1.0, eps, 0);
			}
			if (ia)
			{
				return adapt(t => scale(g(b - t / (1 - t)), 1.0 / ((1 - t) * (1 - t))), 0.0, 1.0, eps, 0);
			}
			return adapt(g, a, b, eps, 0);
		}

		private static num_val scale(num_val v, double k)
		{
			return new num_val(v.rp * k, v.ip * k);
		}

		private static num_val adapt(Func<double, num_val> g, double a, double b, double eps, int depth)
		{
			double c = 0.5 * (a + b), h = 0.5 * (b - a);
			num_val fc = g(c);
			double kr = s_wk[7] * fc.rp, ki = s_wk[7] * fc.ip, gr = s_wg[3] * fc.rp, gi = s_wg[3] * fc.ip;
			for (int j = 0; j < 7; j++)
			{
				num_val f1 = g(c - h * s_xk[j]), f2 = g(c + h * s_xk[j]);
				kr += s_wk[j] * (f1.rp + f2.rp);
				ki += s_wk[j] * (f1.ip + f2.ip);
				if (j % 2 == 1)
				{
					gr += s_wg[j / 2] * (f1.rp + f2.rp);
					gi += s_wg[j / 2] * (f1.ip + f2.ip);
				}
			}
			num_val k = new num_val(kr * h, ki * h);
			double err = Math.Abs(h) * (Math.Abs(kr - gr) + Math.Abs(ki - gi));
			double mag = Math.Abs(k.rp) + Math.Abs(k.ip);
			if (err <= eps * Math.Max(mag, 1e-12) || depth >= 40 || c == a || c == b)
			{
				if (depth >= 40 && err > eps * Math.Max(mag, 1e-6))
				{
					AppException.Raise("did not converge");
				}
				return k;
			}
			num_val l = adapt(g, a, c, eps, depth + 1), r = adapt(g, c, b, eps, depth + 1);
			return new num_val(l.rp + r.rp, l.ip + r.ip);
		}

		/// <summary>
		/// The n-th derivative of f at x (0 &lt;= n &lt;= 5).
		/// </summary>
		public static object NthDerivative(Function f, int n, NumVal x)
		{
			if (n < 0 || n > 5)
			{
				AppException.Raise("must be an integer from 0 to 5", 2u);
			}
			F<object, object> g = f.AsDelegate_1();
			NumVal arg = new NumVal(0.0, 0.0, x.m_dim);
			Dim fdim = null;
			Func<double, num_val> eval = delegate(double t)
			{
				arg.Data.rp = t;
				NumVal r = g(arg) as NumVal;
				if ((object)r == null)
				{
					AppException.Raise("must be scalar", 1u);
				}
				fdim = (object)fdim == null ? r.m_dim : Dim.Eq(fdim, r.m_dim, 1u);
				return r.Data;
			};
			double x0 = x.Data.rp;
			if (n == 0)
			{
				num_val v = eval(x0);
				return new NumVal(v.rp, v.ip, fdim);
			}
			// Richardson table over steps h, h/2, h/4, ...; the central formula's error is even
			// in h, so each column removes one more power of h^2.
			const int levels = 6;
			double h = Math.Max(Math.Abs(x0), 1.0) * (n == 1 ? 0.05 : 0.125);
			num_val[,] t = new num_val[levels, levels];
			for (int i = 0; i < levels; i++, h *= 0.5)
			{
				t[i, 0] = central(eval, x0, h, n);
				double p = 4.0;
				for (int j = 1; j <= i; j++, p *= 4.0)
				{
					t[i, j] = new num_val(t[i, j - 1].rp + (t[i, j - 1].rp - t[i - 1, j - 1].rp) / (p - 1.0), t[i, j - 1].ip + (t[i, j - 1].ip - t[i - 1, j - 1].ip) / (p - 1.0));
				}
			}
			num_val d = t[levels - 1, levels - 1];
			return new NumVal(d.rp, d.ip, Dim.Div(fdim, Dim.Pwr(x.m_dim, n)));
		}

		/// <summary>
		/// As above, with the order n given as a math value.
		/// </summary>
		public static object NthDerivative(Function f, NumVal n, NumVal x)
		{
			return NthDerivative(f, n.asInt(2u), x);
		}

		/// <summary>
		/// The n-th central difference: sum over k of (-1)^k C(n,k) f(x + (n/2 - k)h), over h^n.
		/// </summary>
		private static num_val central(Func<double, num_val> f, double x, double h, int n)
		{
			double re = 0.0, im = 0.0, c = 1.0;
			for (int k = 0; k <= n; k++)
			{
				num_val v = f(x + (0.5 * n - k) * h);
				double s = (k % 2 == 0 ? 1.0 : -1.0) * c;
				re += s * v.rp;
				im += s * v.ip;
				c = c * (n - k) / (k + 1);
			}
			double hn = Math.Pow(h, n);
			return new num_val(re / hn, im / hn);
		}
	}
}
