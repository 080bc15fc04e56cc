/*
 * Reads and checks the arguments of the fitting built-ins through Module1's helpers, computes a
 * fit or a smoothed vector, and returns it as a NumVal or MatVal whose dims come from the data.
 * The spline, regress, loess and bspline results are coefficient vectors that start with a
 * three-entry header (kind and two parameters) for interp to decode against the same data.
 * Nonlinear fits hand a genfit_delegate model to Module1.mrqfit. genfit parks its user function
 * and argument buffers in static GenfitFuncWrap fields for the length of one fit and releases them
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using Mpl.Run;
using Mcd;

namespace Elveno
{
	/// <summary>
	/// The fitting, interpolation and smoothing built-ins that the function table binds. A
	/// leading double is the tolerance that the table supplies.
	/// </summary>
	public partial struct Fitting
	{
		/// <summary>
		/// Reads a as argument 1 and b as argument 2. The length mismatch is reported against
		/// argument 2 and too few points against argument 1.
		/// </summary>
		private static void xy(object a, object b, int need, out double[] x, out Dim dx, out double[] y, out Dim dy)
		{
			x = global::Module1.vec(a, 1u, out dx);
			y = global::Module1.vec(b, 2u, out dy);
			global::Module1.same_length(x, y, 2u);
			global::Module1.enough(x.Length, need, 1u);
		}

		// ---- interpolation ----

		public static object linterp(object a, object b, object x)
		{
			double[] vx, vy;
			Dim dx, dy, d;
			xy(a, b, 1, out vx, out dx, out vy, out dy);
			// Strictly ascending x lets interval's binary search pick one segment. A t outside the
			// data is extrapolated along the end segment.
			global::Module1.ascending(vx, 1u);
			double t = global::Module1.real_arg(x, 3u, out d);
			// The evaluation point must share x's dim, and the result carries y's dim.
			Dim.Eq(d, dx, 3u);
			return new NumVal(global::Module1.linear_eval(vx, vy, t), 0.0, dy);
		}

		private static object spline(object a, object b, int kind)
		{
			double[] vx, vy;
			Dim dx, dy;
			xy(a, b, 2, out vx, out dx, out vy, out dy);
			global::Module1.ascending(vx, 1u);
			// Header kind, 0, 0, then one second derivative per point, so 4 points give 7 entries.
			// interp's cases 0 to 2 pair entries from index 3 on with the x and y it is given.
			return new MatVal(global::Module1.with_header(kind, 0.0, 0.0, global::Module1.spline_y2(vx, vy, kind)));
		}

		public static object lspline(object a, object b) { return spline(a, b, 0); }

		public static object pspline(object a, object b) { return spline(a, b, 1); }

		public static object cspline(object a, object b) { return spline(a, b, 2); }

		/// <summary>
		/// The B-spline of degree n (1 to 3) with breakpoints u through the points: u has n - 1
		/// fewer elements than vx and spans it.
		/// </summary>
		public static object bspline(object a, object b, object u_, object n_)
		{
			double[] vx, vy;
			Dim dx, dy, du, dn;
			xy(a, b, 2, out vx, out dx, out vy, out dy);
			global::Module1.ascending(vx, 1u);
			double[] u = global::Module1.vec(u_, 3u, out du);
			Dim.Eq(du, dx, 3u);
			global::Module1.ascending(u, 3u);
			double nd = global::Module1.real_arg(n_, 4u, out dn);
			// The cast and the comparison reject non-integers: 2.5 becomes p = 2, and p != nd
			// raises.
			int p = (int)nd;
			if (p != nd || p < 1 || p > 3)
			{
				AppException.Raise("must be 1, 2 or 3", 4u);
			}
			// For example, 6 data points at degree 3 need 6 - 3 + 1 = 4 breakpoints.
			if (u.Length != vx.Length - p + 1)
			{
				AppException.Raise("the knot vector must have n - 1 fewer elements than the data", 3u);
			}
			if (u[0] > vx[0] || u[u.Length - 1] < vx[vx.Length - 1])
			{
				AppException.Raise("the knots must span the data", 3u);
			}
			// knots pads u to u.Length + 2p clamped knots, which gives u.Length + p - 1 basis
			// functions. By the check above that is vx.Length, so m is square.
			double[] t = global::Module1.knots(u, p);
			double[,] m = new double[vx.Length, vx.Length];
			for (int i = 0; i < vx.Length; i++)
			{
				double[] nb = global::Module1.bspline_basis(t, p, vx[i]);
				for (int j = 0; j < nb.Length; j++)
				{
					m[i, j] = nb[j];
				}
			}
			// With a square basis matrix the SVD least-squares solve makes the spline pass through
			// the points when m is non-singular.
			double[] c = global::Module1.least_squares(m, vy);
			double[] data = new double[u.Length + c.Length];
			u.CopyTo(data, 0);
			c.CopyTo(data, u.Length);
			// p and u.Length in the header let interp split data back into breakpoints and
			// coefficients.
			return new MatVal(global::Module1.with_header(global::Module1.KindBspline, p, u.Length, data));
		}

		private static List<int[]> regress_terms(object a, object b, object k_, out double[][] xs, out double[] y, out Dim dy, out int k)
		{
			MatVal mx = a as MatVal;
			if ((object)mx == null)
			{
				AppException.Raise("must be real matrix", 1u);
			}
			Dim[] dx;
			xs = global::Module1.columns(mx, 1u, out dx);
			y = global::Module1.vec(b, 2u, out dy);
			global::Module1.same_length(xs[0], y, 2u);
			Dim dk;
			double kd = global::Module1.real_arg(k_, 3u, out dk);
			k = (int)kd;
			if (k != kd || k < 1)
			{
				AppException.Raise("must be a positive integer", 3u);
			}
			// Terms of total degree 0 through k. Two variables at k = 2 give 1 + 2 + 3 = 6 terms,
			// so at least 6 points are required.
			List<int[]> terms = global::Module1.monomials(xs.Length, k);
			global::Module1.enough(y.Length, terms.Count, 2u);
			return terms;
		}

		/// <summary>
		/// Least-squares polynomial of degree k in the columns of vx, as a vector for interp.
		/// </summary>
		public static object regress(object a, object b, object k_)
		{
			double[][] xs;
			double[] y;
			Dim dy;
			int k;
			List<int[]> terms = regress_terms(a, b, k_, out xs, out y, out dy, out k);
			double[] c = global::Module1.poly_fit(xs, y, null, terms);
			// interp rebuilds the terms from the header's k (s[2]) and rejects a coefficient count
			// that does not match.
			return new MatVal(global::Module1.with_header(global::Module1.KindRegress, xs.Length, k, c));
		}

		/// <summary>
		/// As regress, but only the coefficients, lowest order first.
		/// </summary>
		public static object regress2(object a, object b, object k_)
		{
			double[][] xs;
			double[] y;
			Dim dy;
			int k;
			List<int[]> terms = regress_terms(a, b, k_, out xs, out y, out dy, out k);
			// Coefficients come in monomials' order: by degree, and within a degree the first
			// variable's exponent falls first.
			return new MatVal(global::Module1.poly_fit(xs, y, null, terms));
		}

		/// <summary>
		/// Local quadratic regression over a fraction span of the points, as a vector for interp.
		/// </summary>
		public static object loess(object a, object b, object span_)
		{
			double[][] xs;
			double[] y;
			Dim dy, ds;
			int k;
			regress_terms(a, b, 2.0, out xs, out y, out dy, out k);
			double span = global::Module1.real_arg(span_, 3u, out ds);
			if (!(span > 0.0))
			{
				AppException.Raise("must be positive", 3u);
			}
			// No coefficients are stored. interp runs loess_at at each evaluation point over the
			// data it is given, using the span stored in s[2].
			return new MatVal(global::Module1.with_header(global::Module1.KindLoess, xs.Length, span, new double[0]));
		}

		// ---- polynomial roots ----

		public static object polyroots_0(object v, object method)
		{
			// Laguerre is the default when no method is given. The name is matched without regard
			// to case.
			bool laguerre = true;
			if (method != null)
			{
				string m = method is string ? (string)method : ((DimVal)method).IsString;
				if (m != null && m.Equals("companion", StringComparison.OrdinalIgnoreCase))
				{
					laguerre = false;
				}
				else if (m == null || !m.Equals("laguerre", StringComparison.OrdinalIgnoreCase))
				{
					AppException.Raise("must be \"LaGuerre\" or \"Companion\"", 2u);
				}
			}
			return roots(v, laguerre);
		}

		public static object polyroots_1(object v) { return roots(v, true); }

		public static object polyroots_2(object v) { return roots(v, false); }

		/// <summary>
		/// The roots of v[0] + v[1]*x + ... + v[n]*x^n as a column vector, sorted by real part.
		/// </summary>
		private static object roots(object v, bool laguerre)
		{
			Dim d;
			double[] c = global::Module1.vec(v, 1u, out d);
			int n = c.Length - 1;
			// Trailing zero high-order coefficients are dropped so that c[n] != 0, as poly_roots
			// requires. For [1, -3, 2, 0] this gives n = 2, with roots 0.5 and 1.
			while (n > 0 && c[n] == 0.0)
			{
				n--;
			}
			// n < 1 means a constant or all-zero vector, which has no roots to find.
			if (n < 1)
			{
				AppException.Raise("must have at least two non-zero coefficients", 1u);
			}
			Array.Resize(ref c, n + 1);
			System.Numerics.Complex[] r = global::Module1.poly_roots(c, laguerre);
			// An n-by-1 column whose elements hold complex values.
			MatVal m = new MatVal(n, 1, false);
			for (int i = 0; i < n; i++)
			{
				m.set(i, new NumVal(r[i].Real, r[i].Imaginary));
			}
			return m;
		}

		// ---- lines ----

		private static void line_fit(object a, object b, out double intercept, out double slope, out Dim dx, out Dim dy)
		{
			double[] x, y;
			xy(a, b, 2, out x, out dx, out y, out dy);
			// Centred sums: slope = sxy / sxx, and the intercept makes the line pass through the
			// means. For x = [1, 2, 3] and y = [2, 4, 7]: sxx = 2, sxy = 5, slope 2.5, intercept
			// 13/3 - 5 = -2/3.
			double mx = 0, my = 0, sxx = 0, sxy = 0;
			for (int i = 0; i < x.Length; i++)
			{
				mx += x[i];
				my += y[i];
			}
			mx /= x.Length;
			my /= x.Length;
			for (int i = 0; i < x.Length; i++)
			{
				sxx += (x[i] - mx) * (x[i] - mx);
				sxy += (x[i] - mx) * (y[i] - my);
			}
			if (sxx == 0.0)
			{
				AppException.Raise("the x values must not all be equal", 1u);
			}
			slope = sxy / sxx;
			intercept = my - slope * mx;
		}

		public static object line(object a, object b)
		{
			double i, s;
			Dim dx, dy;
			line_fit(a, b, out i, out s, out dx, out dy);
			// Returns [intercept, slope] with dims dy and dy/dx.
			return global::Module1.vector(new double[] { i, s }, new Dim[] { dy, Dim.Div(dy, dx) });
		}

		public static object slope(object a, object b)
		{
			double i, s;
			Dim dx, dy;
			line_fit(a, b, out i, out s, out dx, out dy);
			return new NumVal(s, 0.0, Dim.Div(dy, dx));
		}

		public static object intercept(object a, object b)
		{
			double i, s;
			Dim dx, dy;
			line_fit(a, b, out i, out s, out dx, out dy);
			return new NumVal(i, 0.0, dy);
		}

		/// <summary>
		/// The median-median line: the points sorted by x fall into thirds; the slope joins the
		/// medians of the outer thirds and the intercept averages over all three.
		/// </summary>
		public static object medfit(object a, object b)
		{
			double[] x, y;
			Dim dx, dy;
			xy(a, b, 3, out x, out dx, out y, out dy);
			// Array.Sort works in place and reorders y along with x as keys. The clones keep the
			// caller's vectors untouched.
			x = (double[])x.Clone();
			y = (double[])y.Clone();
			Array.Sort(x, y);
			// The two outer groups have equal size g and the middle group takes the rest. n = 7
			// gives g = 2 and mid = 3, n = 8 gives g = 3 and mid = 2, and n = 9 gives g = 3 and
			// mid = 3.
			int n = x.Length, g = n / 3 + (n % 3 == 2 ? 1 : 0);
			int mid = n - 2 * g;
			// Medians of x and of y are taken separately within each group, so they need not come
			// from the same point.
			double xl = global::Module1.median(x, 0, g), yl = global::Module1.median(y, 0, g);
			double xm = global::Module1.median(x, g, mid), ym = global::Module1.median(y, g, mid);
			double xr = global::Module1.median(x, n - g, g), yr = global::Module1.median(y, n - g, g);
			if (xr == xl)
			{
				AppException.Raise("the x values must not all be equal", 1u);
			}
			double s = (yr - yl) / (xr - xl);
			// The intercept is the mean of the three intercepts that the common slope gives
			// through each group's median pair.
			double i = ((yl - s * xl) + (ym - s * xm) + (yr - s * xr)) / 3.0;
			return global::Module1.vector(new double[] { i, s }, new Dim[] { dy, Dim.Div(dy, dx) });
		}

		/// <summary>
		/// y = a*ln(x) + b by least squares: [a, b].
		/// </summary>
		public static object lnfit(object a, object b)
		{
			double[] x, y;
			Dim dx, dy;
			xy(a, b, 2, out x, out dx, out y, out dy);
			Dim.Id(dx, 1u);
			double[,] m = new double[x.Length, 2];
			for (int i = 0; i < x.Length; i++)
			{
				if (!(x[i] > 0.0))
				{
					AppException.Raise("must be positive", 1u);
				}
				// Column 0 holds ln x and column 1 holds ones, so the solution is [a, b] with a
				// the log coefficient. Both entries get y's dim.
				m[i, 0] = Math.Log(x[i]);
				m[i, 1] = 1.0;
			}
			return global::Module1.vector(global::Module1.least_squares(m, y), dy);
		}

		/// <summary>
		/// The coefficients of the linear combination of F's components that best fits the data.
		/// </summary>
		public static unsafe object linfit(object a, object b, Function F)
		{
			double[] x, y;
			Dim dx, dy;
			xy(a, b, 1, out x, out dx, out y, out dy);
			if ((object)F == null)
			{
				AppException.Raise("must be function", 3u);
			}
			// One call at x[0] shows whether F returns a scalar or a vector, and so sets the
			// number of components ma and their dims.
			object first = F.Call(new NumVal(x[0], 0.0, dx));
			MatVal fm = first as MatVal;
			int ma = (object)fm == null ? 1 : fm.Rows;
			Dim[] fd = new Dim[ma];
			svdfit_delegate f;
			if ((object)fm == null)
			{
				fd[0] = DimVal.DimOf(first);
				f = Fsvdfit.make_Real_delegate(F, dx, fd[0]);
			}
			else
			{
				for (int j = 0; j < ma; j++)
				{
					fd[j] = fm.get___na788a7a188f1d5659a047c26(j);
				}
				f = fm.IsUniform ? Fsvdfit.make_Rvector_delegate(F, dx, fm.m_dim) : Fsvdfit.make_Lvector_delegate(F, dx, MatDim.make(fm));
			}
			global::Module1.enough(x.Length, ma, 1u);
			double[,] m = new double[x.Length, ma];
			// The delegate fills afunc from index 1, so it needs ma + 1 entries, and the copy
			// below reads afunc[j + 1].
			double[] afunc = new double[ma + 1];
			fixed (double* p = afunc)
			{
				for (int i = 0; i < x.Length; i++)
				{
					// A non-null return is an error message, raised against argument 3.
					sbyte* err = f(x[i], p, ma);
					if (err != null)
					{
						AppException.Raise(new string(err), 3u);
					}
					for (int j = 0; j < ma; j++)
					{
						m[i, j] = afunc[j + 1];
					}
				}
			}
			double[] c = global::Module1.least_squares(m, y);
			Dim[] cd = new Dim[ma];
			for (int j = 0; j < ma; j++)
			{
				// Each coefficient gets dim dy / fd[j], so that every term c[j]*F_j(x) has y's
				// dim.
				cd[j] = Dim.Div(dy, fd[j]);
			}
			return global::Module1.vector(c, cd);
		}

		// ---- nonlinear fits ----

		private static double[] guess(object g, int n)
		{
			// The guess must be an n-by-1 column. model_fit asks for the 3 parameters of its
			// models.
			MatVal m = g as MatVal;
			if ((object)m == null || m.Cols != 1 || m.Rows != n)
			{
				AppException.Raise("number of guess values wrong", 3u);
			}
			Dim d;
			return global::Module1.vec(g, 3u, out d);
		}

		private static object model_fit(double tol, object a, object b, object g, genfit_delegate f)
		{
			double[] x, y;
			Dim dx, dy;
			xy(a, b, 3, out x, out dx, out y, out dy);
			return new MatVal(global::Module1.mrqfit(x, y, guess(g, 3), f, tol));
		}

		public static object sinfit(double tol, object a, object b, object g) { return model_fit(tol, a, b, g, models.Fsinfit); }

		public static object pwrfit(double tol, object a, object b, object g) { return model_fit(tol, a, b, g, models.Fpwrfit); }

		public static object logfit(double tol, object a, object b, object g) { return model_fit(tol, a, b, g, models.Flogfit); }

		public static object lgsfit(double tol, object a, object b, object g) { return model_fit(tol, a, b, g, models.Flgsfit); }

		/// <summary>
		/// y = a*exp(b*x) + c. Without a guess, a and b come from a line through (x, ln y) when
		/// every y is positive, and c starts at 0.
		/// </summary>
		public static object expfit(double tol, object a, object b, object g)
		{
			if (g != null)
			{
				return model_fit(tol, a, b, g, models.Fexpfit);
			}
			double[] x, y;
			Dim dx, dy;
			xy(a, b, 3, out x, out dx, out y, out dy);
			// The default guess is a = 1, b = 0.01, c = 0.
			double[] g0 = { 1.0, 0.01, 0.0 };
			bool positive = true;
			double[,] m = new double[x.Length, 2];
			double[] ly = new double[x.Length];
			for (int i = 0; i < x.Length; i++)
			{
				positive &= y[i] > 0.0;
				m[i, 0] = 1.0;
				m[i, 1] = x[i];
				// A non-positive y gets 0 only to fill the array, because the line is then not
				// fitted.
				ly[i] = y[i] > 0.0 ? Math.Log(y[i]) : 0.0;
			}
			// ln y = ln a + b*x is linear, so a = exp(c[0]) and b = c[1]. For y = exp(2x) the line
			// is [0, 2], giving a = 1 and b = 2.
			if (positive)
			{
				double[] c = global::Module1.least_squares(m, ly);
				g0[0] = Math.Exp(c[0]);
				g0[1] = c[1];
			}
			return new MatVal(global::Module1.mrqfit(x, y, g0, models.Fexpfit, tol));
		}

		/// <summary>
		/// Fits F(x, u) to the data from the guess vg. F takes the parameter vector, or one
		/// argument a parameter; it returns the model value, whose derivatives are then taken
		/// numerically, or the vector of the value and its derivatives.
		/// </summary>
		public static unsafe object genfit(double tol, object a, object b, object g, object f_)
		{
			double[] x, y;
			Dim dx, dy;
			xy(a, b, 1, out x, out dx, out y, out dy);
			Function F = f_ as Function;
			if ((object)F == null)
			{
				AppException.Raise("must be function", 4u);
			}
			MatVal gm = g as MatVal;
			Dim dg;
			// A vector guess supplies several parameters. A scalar guess is a single parameter,
			// and vector also decides how F receives the parameters.
			double[] g0 = (object)gm != null ? global::Module1.vec(g, 3u, out dg) : new double[] { global::Module1.real_arg(g, 3u, out dg) };
			int ma = g0.Length;
			bool vector = (object)gm != null;
			// genfit_value reads these static fields on every model evaluation. m_fRetType stays
			// -1 until the first evaluation shows which form F returns.
			GenfitFuncWrap.m_f = F;
			GenfitFuncWrap.m_x = new NumVal(0.0, 0.0, dx);
			GenfitFuncWrap.m_rarr = new double[ma];
			GenfitFuncWrap.m_pv = new MatVal(GenfitFuncWrap.m_rarr);
			GenfitFuncWrap.m_pn = new NumVal();
			GenfitFuncWrap.m_fRetType = -1;
			try
			{
				genfit_delegate model = delegate(double xv, double* pa, double* py, double* dyda)
				{
					*py = genfit_value(xv, pa, ma, vector, dyda, true);
					// For a scalar-returning F, each derivative is a central difference with h =
					// 1e-6*max(|a_j|, 1e-3). a_j = 5 gives h = 5e-6 and a_j = 0 gives h = 1e-9,
					// and pa[j] is restored after each one.
					if (GenfitFuncWrap.m_fRetType == 0)
					{
						for (int j = 1; j <= ma; j++)
						{
							double keep = pa[j], h = 1e-6 * Math.Max(Math.Abs(keep), 1e-3);
							pa[j] = keep + h;
							double up = genfit_value(xv, pa, ma, vector, null, false);
							pa[j] = keep - h;
							double down = genfit_value(xv, pa, ma, vector, null, false);
							pa[j] = keep;
							dyda[j] = (up - down) / (2.0 * h);
						}
					}
					return null;
				};
				return new MatVal(global::Module1.mrqfit(x, y, g0, model, tol));
			}
			finally
			{
				// Runs on success and on a raised error alike, so the static fields do not outlive
				// this fit.
				GenfitFuncWrap.release();
			}
		}

		private static unsafe double genfit_value(double x, double* a, int ma, bool vector, double* dyda, bool first)
		{
			// The model's parameters are 1-based (a[1..ma]) and are copied into the 0-based m_rarr
			// that m_pv wraps. The scalar form sees only a[1].
			GenfitFuncWrap.m_x.Data.rp = x;
			for (int j = 0; j < ma; j++)
			{
				GenfitFuncWrap.m_rarr[j] = a[j + 1];
			}
			GenfitFuncWrap.m_pn.Data.rp = a[1];
			object r = vector ? GenfitFuncWrap.invoke_vector_param() : GenfitFuncWrap.invoke_scalar_param();
			MatVal v = r as MatVal;
			if ((object)v != null)
			{
				// A vector return must be ma + 1 real rows: the value, then one derivative per
				// parameter.
				if (v.Cols != 1 || v.Rows != ma + 1 || !v.IsRealMatrixMixed)
				{
					AppException.Raise("must be vector", 4u);
				}
				GenfitFuncWrap.m_fRetType = 1;
				if (dyda != null)
				{
					for (int j = 1; j <= ma; j++)
					{
						dyda[j] = v.get_real_mixed(j);
					}
				}
				return v.get_real_mixed(0);
			}
			DimVal s = r as DimVal;
			if ((object)s == null || s.IsReal == 0)
			{
				AppException.Raise("must be real", 4u);
			}
			if (first)
			{
				// Only the value call records the scalar form, and that record makes genfit take
				// numerical derivatives.
				GenfitFuncWrap.m_fRetType = 0;
			}
			return s.asReal(4u);
		}

		/// <summary>
		/// Fits F(x, u), which returns the vector of the model value and its derivatives by the
		/// parameters, from the guess vg.
		/// </summary>
		public static object genfit2(double tol, object a, object b, object g, object f_)
		{
			double[] x, y;
			Dim dx, dy, dg;
			xy(a, b, 1, out x, out dx, out y, out dy);
			// Fmrqmin.Delegate builds the model from the function and the guess. The guess is read
			// as in genfit.
			genfit_delegate model = Fmrqmin.Delegate(f_, g);
			double[] g0 = g is MatVal ? global::Module1.vec(g, 3u, out dg) : new double[] { global::Module1.real_arg(g, 3u, out dg) };
			return new MatVal(global::Module1.mrqfit(x, y, g0, model, tol));
		}

		// ---- smoothing ----

		/// <summary>
		/// Gaussian kernel smoothing with bandwidth b: the kernel's quartiles lie at +-0.25*b.
		/// </summary>
		public static object ksmooth(object a, object b, object bw)
		{
			double[] x, y;
			Dim dx, dy, db;
			xy(a, b, 1, out x, out dx, out y, out dy);
			double h = global::Module1.real_arg(bw, 3u, out db);
			Dim.Eq(db, dx, 3u);
			if (!(h > 0.0))
			{
				AppException.Raise("must be positive", 3u);
			}
			double[] r = new double[x.Length];
			for (int i = 0; i < x.Length; i++)
			{
				double sw = 0.0, swy = 0.0;
				for (int j = 0; j < x.Length; j++)
				{
					// A Gaussian's quartiles lie at ±0.6745 standard deviations. Setting 0.25*h =
					// 0.6745*sigma gives sigma = 0.3706506*h.
					double t = (x[i] - x[j]) / (0.3706506 * h);
					double w = Math.Exp(-0.5 * t * t);
					sw += w;
					swy += w * y[j];
				}
				// Every point, including x[i] itself with weight 1, enters the weighted mean, so
				// sw is positive and the cost is n² evaluations.
				r[i] = swy / sw;
			}
			return global::Module1.vector(r, dy);
		}

		/// <summary>
		/// Running medians over windows of n points (odd, 3 by default). The (n - 1)/2 points at
		/// each end stay as they are, or, when ends is non-zero, take medians of the shorter
		/// symmetric windows that fit.
		/// </summary>
		public static object medsmooth(object b, object n_, object ends)
		{
			Dim dy, dn, de;
			double[] y = global::Module1.vec(b, 1u, out dy);
			int n = 3;
			if (n_ != null)
			{
				double nd = global::Module1.real_arg(n_, 2u, out dn);
				n = (int)nd;
				if (n != nd || n < 1 || n % 2 == 0)
				{
					AppException.Raise("must be an odd positive integer", 2u);
				}
			}
			// The whole window of n points must fit in the data.
			global::Module1.enough(y.Length, n, 2u);
			bool shrink = ends != null && global::Module1.real_arg(ends, 3u, out de) != 0.0;
			double[] r = (double[])y.Clone();
			int half = n / 2;
			for (int i = 0; i < y.Length; i++)
			{
				// w is the largest half-window that fits around i. With n = 5 (half = 2) and 10
				// points, i = 1 gives w = 1. Without ends that point keeps y[1], and with ends it
				// becomes the median of y[0..2].
				int w = Math.Min(half, Math.Min(i, y.Length - 1 - i));
				if (w == half || shrink)
				{
					r[i] = global::Module1.median(y, i - w, 2 * w + 1);
				}
			}
			return global::Module1.vector(r, dy);
		}

		public static object supsmooth(object a, object b)
		{
			double[] x, y;
			Dim dx, dy;
			// At least 6 points, in strictly ascending x, as Module1.supsmooth's running lines are
			// taken over consecutive points.
			xy(a, b, 6, out x, out dx, out y, out dy);
			global::Module1.ascending(x, 1u);
			return global::Module1.vector(global::Module1.supsmooth(x, y), dy);
		}
	}
}
