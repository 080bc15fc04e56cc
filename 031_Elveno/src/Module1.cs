using System;
using System.Collections.Generic;
using Elveno;
using MathNet.Numerics.LinearAlgebra;
using Mcd;
using Mpl.Run;

/// <summary>
/// The fitting kernels: argument reading, splines, polynomial and local regression, B-splines,
/// Levenberg-Marquardt, root finders and the evaluator behind interp. A coefficient vector
/// made for interp starts with three header entries: the kind (0 lspline, 1 pspline, 2 cspline,
/// 3 regress, 4 loess, 5 bspline) and two parameters of that kind.
/// </summary>
internal partial class Module1
{
	internal const int KindRegress = 3;
	internal const int KindLoess = 4;
	internal const int KindBspline = 5;

	// ---- arguments ----

	/// <summary>
	/// The real parts of a real vector whose elements share one dim.
	/// </summary>
	internal static double[] vec(object v, uint arg, out Dim d)
	{
		MatVal m = v as MatVal;
		if ((object)m == null || m.Cols != 1)
		{
			AppException.Raise("must be vector", arg);
		}
		if (!m.IsRealMatrixMixed)
		{
			AppException.Raise("must be real", arg);
		}
		d = m.Rows == 0 ? Dim.identity : m.get___na788a7a188f1d5659a047c26(0);
		double[] r = new double[m.Rows];
		for (int i = 0; i < r.Length; i++)
		{
			Dim.Eq(m.get___na788a7a188f1d5659a047c26(i), d, arg);
			r[i] = m.get_real_mixed(i);
		}
		return r;
	}

	/// <summary>
	/// The columns of a real matrix (one per variable), each column of one dim.
	/// </summary>
	internal static double[][] columns(MatVal m, uint arg, out Dim[] d)
	{
		if (!m.IsRealMatrixMixed)
		{
			AppException.Raise("must be real matrix", arg);
		}
		double[][] c = new double[m.Cols][];
		d = new Dim[m.Cols];
		for (int j = 0; j < c.Length; j++)
		{
			c[j] = new double[m.Rows];
			d[j] = m.Rows == 0 ? Dim.identity : m.get___n7c3641feda78af3684f0df82(0, j);
			for (int i = 0; i < m.Rows; i++)
			{
				Dim.Eq(m.get___n7c3641feda78af3684f0df82(i, j), d[j], arg);
				c[j][i] = m.get_real_mixed(i, j);
			}
		}
		return c;
	}

	internal static void same_length(double[] x, double[] y, uint arg)
	{
		if (x.Length != y.Length)
		{
			AppException.Raise("unequal vector dimensions", arg);
		}
	}

	internal static void enough(int n, int need, uint arg)
	{
		if (n < need)
		{
			AppException.Raise("too few data points", arg);
		}
	}

	internal static void ascending(double[] x, uint arg)
	{
		for (int i = 1; i < x.Length; i++)
		{
			if (!(x[i] > x[i - 1]))
			{
				AppException.Raise("must be in ascending order", arg);
			}
		}
	}

	internal static double real_arg(object v, uint arg, out Dim d)
	{
		DimVal dv = v as DimVal;
		if ((object)dv == null || dv.IsReal == 0)
		{
			AppException.Raise("must be real", arg);
		}
		d = dv.m_dim;
		return dv.asReal(arg);
	}

	internal static MatVal vector(double[] r, Dim d)
	{
		MatVal m = new MatVal(r);
		m.m_dim = d;
		return m;
	}

	internal static MatVal vector(double[] r, Dim[] d)
	{
		object[] items = new object[r.Length];
		for (int i = 0; i < r.Length; i++)
		{
			items[i] = new NumVal(r[i], 0.0, d[i]);
		}
		return new MatVal(items);
	}

	/// <summary>
	/// header then data, as one dimensionless vector.
	/// </summary>
	internal static double[] with_header(double kind, double p1, double p2, double[] data)
	{
		double[] r = new double[data.Length + 3];
		r[0] = kind;
		r[1] = p1;
		r[2] = p2;
		data.CopyTo(r, 3);
		return r;
	}

	// ---- linear least squares ----

	internal static double[] least_squares(double[,] a, double[] y)
	{
		Matrix<double> m = Matrix<double>.Build.DenseOfArray(a);
		return m.Svd(true).Solve(Vector<double>.Build.DenseOfArray(y)).ToArray();
	}

	/// <summary>
	/// Exponent tuples of the monomials in nvar variables of total degree up to k, by degree.
	/// </summary>
	internal static List<int[]> monomials(int nvar, int k)
	{
		List<int[]> r = new List<int[]>();
		for (int deg = 0; deg <= k; deg++)
		{
			add_monomials(r, new int[nvar], 0, deg);
		}
		return r;
	}

	private static void add_monomials(List<int[]> r, int[] e, int j, int left)
	{
		if (j == e.Length - 1)
		{
			e[j] = left;
			r.Add((int[])e.Clone());
			return;
		}
		for (int p = left; p >= 0; p--)
		{
			e[j] = p;
			add_monomials(r, e, j + 1, left - p);
		}
	}

	internal static double monomial(int[] e, double[] x)
	{
		double p = 1.0;
		for (int j = 0; j < e.Length; j++)
		{
			p *= Math.Pow(x[j], e[j]);
		}
		return p;
	}

	/// <summary>
	/// Weighted least-squares polynomial of total degree k in the points (xs[j][i], y[i]);
	/// weights null means all ones.
	/// </summary>
	internal static double[] poly_fit(double[][] xs, double[] y, double[] w, List<int[]> terms)
	{
		int n = y.Length;
		double[,] a = new double[n, terms.Count];
		double[] b = new double[n];
		double[] pt = new double[xs.Length];
		for (int i = 0; i < n; i++)
		{
			double s = w == null ? 1.0 : Math.Sqrt(w[i]);
			for (int j = 0; j < xs.Length; j++)
			{
				pt[j] = xs[j][i];
			}
			for (int t = 0; t < terms.Count; t++)
			{
				a[i, t] = s * monomial(terms[t], pt);
			}
			b[i] = s * y[i];
		}
		return least_squares(a, b);
	}

	internal static double poly_eval(double[] c, List<int[]> terms, double[] x)
	{
		double s = 0.0;
		for (int t = 0; t < terms.Count; t++)
		{
			s += c[t] * monomial(terms[t], x);
		}
		return s;
	}

	// ---- cubic splines ----

	/// <summary>
	/// Second derivatives of the cubic spline through (x, y). The end ones follow from the next
	/// two: kind 0 sets them to zero (linear ends), 1 repeats the neighbour (parabolic ends),
	/// 2 extrapolates them linearly (cubic ends).
	/// </summary>
	internal static double[] spline_y2(double[] x, double[] y, int kind)
	{
		int n = x.Length;
		double[] y2 = new double[n];
		if (n < 3)
		{
			return y2;
		}
		if (n == 3 && kind == 2)
		{
			kind = 1;
		}
		int m = n - 2;
		double[] lo = new double[m], di = new double[m], up = new double[m], r = new double[m];
		for (int i = 1; i <= m; i++)
		{
			double h0 = x[i] - x[i - 1], h1 = x[i + 1] - x[i];
			lo[i - 1] = h0;
			di[i - 1] = 2.0 * (h0 + h1);
			up[i - 1] = h1;
			r[i - 1] = 6.0 * ((y[i + 1] - y[i]) / h1 - (y[i] - y[i - 1]) / h0);
		}
		double al, bl, ar, br;
		end_relation(x[1] - x[0], x[2] - x[1], kind, out al, out bl);
		end_relation(x[n - 1] - x[n - 2], x[n - 2] - x[n - 3], kind, out ar, out br);
		// y2[0] = al*y2[1] + bl*y2[2] folds into the first row, and likewise at the right end.
		di[0] += lo[0] * al;
		if (m > 1)
		{
			up[0] += lo[0] * bl;
			di[m - 1] += up[m - 1] * ar;
			lo[m - 1] += up[m - 1] * br;
		}
		else
		{
			di[0] += up[0] * ar;
		}
		for (int i = 1; i < m; i++)
		{
			double f = lo[i] / di[i - 1];
			di[i] -= f * up[i - 1];
			r[i] -= f * r[i - 1];
		}
		y2[m] = r[m - 1] / di[m - 1];
		for (int i = m - 2; i >= 0; i--)
		{
			y2[i + 1] = (r[i] - up[i] * y2[i + 2]) / di[i];
		}
		y2[0] = al * y2[1] + (n > 3 ? bl * y2[2] : 0.0);
		y2[n - 1] = ar * y2[n - 2] + (n > 3 ? br * y2[n - 3] : 0.0);
		return y2;
	}

	private static void end_relation(double hend, double hnext, int kind, out double a, out double b)
	{
		switch (kind)
		{
		case 0:
			a = 0.0;
			b = 0.0;
			break;
		case 1:
			a = 1.0;
			b = 0.0;
			break;
		default:
			a = 1.0 + hend / hnext;
			b = -hend / hnext;
			break;
		}
	}

	/// <summary>
	/// The interval k with x[k] &lt;= t &lt; x[k+1], the end intervals taking what lies outside.
	/// </summary>
	internal static int interval(double[] x, double t)
	{
		int lo = 0, hi = x.Length - 1;
		while (hi - lo > 1)
		{
			int mid = (lo + hi) / 2;
			if (x[mid] > t)
			{
				hi = mid;
			}
			else
			{
				lo = mid;
			}
		}
		return lo;
	}

	internal static double spline_eval(double[] x, double[] y, double[] y2, double t)
	{
		if (x.Length == 1)
		{
			return y[0];
		}
		int k = interval(x, t);
		double h = x[k + 1] - x[k];
		double a = (x[k + 1] - t) / h, b = (t - x[k]) / h;
		return a * y[k] + b * y[k + 1] + ((a * a * a - a) * y2[k] + (b * b * b - b) * y2[k + 1]) * h * h / 6.0;
	}

	internal static double linear_eval(double[] x, double[] y, double t)
	{
		if (x.Length == 1)
		{
			return y[0];
		}
		int k = interval(x, t);
		return y[k] + (y[k + 1] - y[k]) * (t - x[k]) / (x[k + 1] - x[k]);
	}

	// ---- B-splines ----

	/// <summary>
	/// The clamped knot vector of degree p over the breakpoints u.
	/// </summary>
	internal static double[] knots(double[] u, int p)
	{
		double[] t = new double[u.Length + 2 * p];
		for (int i = 0; i < t.Length; i++)
		{
			t[i] = u[Math.Min(Math.Max(i - p, 0), u.Length - 1)];
		}
		return t;
	}

	/// <summary>
	/// The values at x of the len(t) - p - 1 B-spline basis functions of degree p; outside
	/// the knots the end pieces are extended.
	/// </summary>
	internal static double[] bspline_basis(double[] t, int p, double x)
	{
		int nb = t.Length - p - 1;
		int s = p;
		while (s < nb - 1 && x >= t[s + 1])
		{
			s++;
		}
		double[] N = new double[t.Length - 1];
		N[s] = 1.0;
		for (int d = 1; d <= p; d++)
		{
			for (int j = Math.Max(s - d, 0); j <= s && j + d + 1 < t.Length; j++)
			{
				double left = t[j + d] - t[j], right = t[j + d + 1] - t[j + 1];
				double v = 0.0;
				if (left != 0.0)
				{
					v += (x - t[j]) / left * N[j];
				}
				if (right != 0.0)
				{
					v += (t[j + d + 1] - x) / right * N[j + 1];
				}
				N[j] = v;
			}
		}
		double[] r = new double[nb];
		Array.Copy(N, r, nb);
		return r;
	}

	// ---- Levenberg-Marquardt ----

	/// <summary>
	/// Fits the model f to (x, y) from the guess by Levenberg-Marquardt; stops when an accepted
	/// step changes the sum of squares by less than tol relatively.
	/// </summary>
	internal static unsafe double[] mrqfit(double[] x, double[] y, double[] guess, genfit_delegate f, double tol)
	{
		int ma = guess.Length;
		double[] a = new double[ma + 1];
		guess.CopyTo(a, 1);
		double[,] alpha;
		double[] beta;
		double chisq = mrqcof(x, y, a, f, out alpha, out beta);
		double lambda = 0.001;
		if (!(tol > 0.0))
		{
			tol = 1e-3;
		}
		for (int iter = 0; iter < 1000; iter++)
		{
			if (chisq == 0.0)
			{
				break;
			}
			double[,] m = (double[,])alpha.Clone();
			for (int j = 0; j < ma; j++)
			{
				m[j, j] = alpha[j, j] * (1.0 + lambda) + (alpha[j, j] == 0.0 ? lambda : 0.0);
			}
			double[] da = Matrix<double>.Build.DenseOfArray(m).Svd(true).Solve(Vector<double>.Build.DenseOfArray(beta)).ToArray();
			double[] atry = (double[])a.Clone();
			for (int j = 0; j < ma; j++)
			{
				atry[j + 1] += da[j];
			}
			double[,] alpha2;
			double[] beta2;
			double chi2 = mrqcof(x, y, atry, f, out alpha2, out beta2);
			if (chi2 <= chisq)
			{
				bool done = chisq - chi2 <= tol * tol * chisq;
				a = atry;
				alpha = alpha2;
				beta = beta2;
				chisq = chi2;
				lambda *= 0.1;
				if (done)
				{
					break;
				}
			}
			else
			{
				lambda *= 10.0;
				if (lambda > 1e12)
				{
					break;
				}
			}
			if (iter == 999)
			{
				AppException.Raise("did not converge");
			}
		}
		double[] r = new double[ma];
		Array.Copy(a, 1, r, 0, ma);
		return r;
	}

	private static unsafe double mrqcof(double[] x, double[] y, double[] a, genfit_delegate f, out double[,] alpha, out double[] beta)
	{
		int ma = a.Length - 1;
		alpha = new double[ma, ma];
		beta = new double[ma];
		double[] dyda = new double[ma + 1];
		double chisq = 0.0;
		for (int i = 0; i < x.Length; i++)
		{
			double yv;
			fixed (double* pa = a, pd = dyda)
			{
				sbyte* err = f(x[i], pa, &yv, pd);
				if (err != null)
				{
					AppException.Raise(new string(err));
				}
			}
			double dy = y[i] - yv;
			chisq += dy * dy;
			for (int j = 0; j < ma; j++)
			{
				beta[j] += dy * dyda[j + 1];
				for (int k = 0; k < ma; k++)
				{
					alpha[j, k] += dyda[j + 1] * dyda[k + 1];
				}
			}
		}
		if (double.IsNaN(chisq) || double.IsInfinity(chisq))
		{
			AppException.Raise("the model cannot be evaluated at these guess values", 3u);
		}
		return chisq;
	}

	// ---- roots ----

	/// <summary>
	/// Ridders' method on [x1, x2], where f changes sign.
	/// </summary>
	internal static double zriddr(double tol, Function f, double x1, double x2)
	{
		double fl = fval(f, x1), fh = fval(f, x2);
		if (fl == 0.0)
		{
			return x1;
		}
		if (fh == 0.0)
		{
			return x2;
		}
		if (fl * fh > 0.0)
		{
			AppException.Raise("root must be bracketed", 3u);
		}
		if (!(tol > 0.0))
		{
			tol = 1e-3;
		}
		double ans = double.NaN;
		for (int j = 0; j < 200; j++)
		{
			double xm = 0.5 * (x1 + x2), fm = fval(f, xm);
			double s = Math.Sqrt(fm * fm - fl * fh);
			if (s == 0.0)
			{
				return xm;
			}
			double xnew = xm + (xm - x1) * ((fl >= fh ? 1.0 : -1.0) * fm / s);
			if (!double.IsNaN(ans) && Math.Abs(xnew - ans) <= tol * Math.Max(1.0, Math.Abs(xnew)))
			{
				return xnew;
			}
			ans = xnew;
			double fn = fval(f, ans);
			if (fn == 0.0)
			{
				return ans;
			}
			if (Math.Sign(fm) != Math.Sign(fn))
			{
				x1 = xm;
				fl = fm;
				x2 = ans;
				fh = fn;
			}
			else if (Math.Sign(fl) != Math.Sign(fn))
			{
				x2 = ans;
				fh = fn;
			}
			else
			{
				x1 = ans;
				fl = fn;
			}
			if (Math.Abs(x2 - x1) <= tol * Math.Max(1.0, Math.Abs(ans)))
			{
				return ans;
			}
		}
		return (double)AppException.Raise("did not converge");
	}

	private static double fval(Function f, double x)
	{
		return ((DimVal)f.Call(new NumVal(x))).asReal(2u);
	}

	/// <summary>
	/// The secant method from *var; the root is written back into *var.
	/// </summary>
	internal static unsafe aComplex* root_secant(EfiCallContext* cc, double dtol, delegate_cplx_to_cplx the_func, aComplex* var)
	{
		System.Numerics.Complex z0 = new System.Numerics.Complex(var->re, var->im);
		System.Numerics.Complex z1 = z0 * (1.0 + 1e-4) + 1e-4;
		System.Numerics.Complex f0 = call_cplx(the_func, z0), f1 = call_cplx(the_func, z1);
		for (int i = 0; i < 200; i++)
		{
			if (f1 == System.Numerics.Complex.Zero || f1 == f0)
			{
				break;
			}
			System.Numerics.Complex z2 = z1 - f1 * (z1 - z0) / (f1 - f0);
			z0 = z1;
			f0 = f1;
			z1 = z2;
			f1 = call_cplx(the_func, z1);
			if ((z1 - z0).Magnitude <= dtol * Math.Max(1.0, z1.Magnitude))
			{
				break;
			}
		}
		if (!(f1.Magnitude <= Math.Max(dtol, 1e-10) * Math.Max(1.0, f0.Magnitude)) && (z1 - z0).Magnitude > dtol * Math.Max(1.0, z1.Magnitude))
		{
			AppException.Raise("did not converge");
		}
		var->re = z1.Real;
		var->im = z1.Imaginary;
		return var;
	}

	private static System.Numerics.Complex call_cplx(delegate_cplx_to_cplx f, System.Numerics.Complex z)
	{
		aComplex r = f(new aComplex(z.Real, z.Imaginary));
		return new System.Numerics.Complex(r.re, r.im);
	}

	/// <summary>
	/// Roots of c[0] + c[1]*z + ... + c[n]*z^n (c[n] != 0): by Laguerre's method with deflation
	/// and polishing, or as the eigenvalues of the companion matrix.
	/// </summary>
	internal static System.Numerics.Complex[] poly_roots(double[] c, bool laguerre)
	{
		int n = c.Length - 1;
		System.Numerics.Complex[] r = new System.Numerics.Complex[n];
		if (!laguerre)
		{
			Matrix<double> m = Matrix<double>.Build.Dense(n, n);
			for (int i = 0; i < n; i++)
			{
				m[0, i] = -c[n - 1 - i] / c[n];
				if (i > 0)
				{
					m[i, i - 1] = 1.0;
				}
			}
			var ev = m.Evd().EigenValues;
			for (int i = 0; i < n; i++)
			{
				r[i] = ev[i];
			}
		}
		else
		{
			System.Numerics.Complex[] a = new System.Numerics.Complex[n + 1];
			for (int i = 0; i <= n; i++)
			{
				a[i] = c[i];
			}
			for (int j = n; j >= 1; j--)
			{
				System.Numerics.Complex[] d = new System.Numerics.Complex[j + 1];
				Array.Copy(a, d, j + 1);
				System.Numerics.Complex z = laguerre_root(d, System.Numerics.Complex.Zero);
				if (Math.Abs(z.Imaginary) <= 2e-15 * Math.Abs(z.Real))
				{
					z = z.Real;
				}
				r[j - 1] = z;
				System.Numerics.Complex b = a[j];
				for (int k = j - 1; k >= 0; k--)
				{
					System.Numerics.Complex t = a[k];
					a[k] = b;
					b = t + z * b;
				}
			}
			System.Numerics.Complex[] full = new System.Numerics.Complex[n + 1];
			for (int i = 0; i <= n; i++)
			{
				full[i] = c[i];
			}
			for (int j = 0; j < n; j++)
			{
				r[j] = laguerre_root(full, r[j]);
			}
		}
		Array.Sort(r, (p, q) => p.Real != q.Real ? p.Real.CompareTo(q.Real) : p.Imaginary.CompareTo(q.Imaginary));
		return r;
	}

	private static System.Numerics.Complex laguerre_root(System.Numerics.Complex[] a, System.Numerics.Complex x)
	{
		int m = a.Length - 1;
		for (int iter = 1; iter <= 100; iter++)
		{
			System.Numerics.Complex b = a[m], d = 0, f = 0;
			double err = b.Magnitude, abx = x.Magnitude;
			for (int j = m - 1; j >= 0; j--)
			{
				f = x * f + d;
				d = x * d + b;
				b = x * b + a[j];
				err = b.Magnitude + abx * err;
			}
			if (b.Magnitude <= 1e-15 * err)
			{
				return x;
			}
			System.Numerics.Complex g = d / b, g2 = g * g, h = g2 - 2.0 * f / b;
			System.Numerics.Complex sq = System.Numerics.Complex.Sqrt((m - 1) * (m * h - g2));
			System.Numerics.Complex gp = g + sq, gm = g - sq;
			System.Numerics.Complex den = gp.Magnitude >= gm.Magnitude ? gp : gm;
			System.Numerics.Complex dx = den.Magnitude > 0.0 ? m / den : System.Numerics.Complex.FromPolarCoordinates(1.0 + abx, iter);
			System.Numerics.Complex x1 = x - (iter % 10 == 0 ? 0.5 * iter / 10 : 1.0) * dx;
			if (x1 == x)
			{
				return x;
			}
			x = x1;
		}
		return x;
	}
}
