using System;
using System.Collections.Generic;
using Mcd;
using Mpl.Run;

/// <summary>
/// interp: evaluates at x the coefficient vector that a spline, regress, loess or bspline made
/// from the same data; and the smoothers.
/// </summary>
internal partial class Module1
{
	internal static object interp(MatVal vs, MatVal vx, MatVal vy, object x)
	{
		Dim dy;
		double[] y = vec(vy, 3u, out dy);
		Dim[] dx;
		double[][] xs = columns(vx, 2u, out dx);
		same_length(xs[0], y, 3u);
		double[] s = new double[vs.Rows];
		for (int i = 0; i < s.Length; i++)
		{
			s[i] = vs.get_real_mixed(i);
		}
		if (s.Length < 3)
		{
			AppException.Raise("must be vector", 1u);
		}
		double[] pt = point(x, dx, 4u);
		int kind = (int)s[0];
		double r;
		switch (kind)
		{
		case 0:
		case 1:
		case 2:
			double[] y2 = new double[s.Length - 3];
			Array.Copy(s, 3, y2, 0, y2.Length);
			same_length(y2, y, 1u);
			r = spline_eval(xs[0], y, y2, pt[0]);
			break;
		case KindRegress:
		{
			List<int[]> terms = monomials(xs.Length, (int)s[2]);
			double[] c = new double[s.Length - 3];
			Array.Copy(s, 3, c, 0, c.Length);
			if (c.Length != terms.Count)
			{
				AppException.Raise("must be vector", 1u);
			}
			r = poly_eval(c, terms, pt);
			break;
		}
		case KindLoess:
			r = loess_at(xs, y, s[2], pt);
			break;
		case KindBspline:
		{
			int p = (int)s[1], nu = (int)s[2];
			double[] u = new double[nu], c = new double[s.Length - 3 - nu];
			Array.Copy(s, 3, u, 0, nu);
			Array.Copy(s, 3 + nu, c, 0, c.Length);
			double[] nb = bspline_basis(knots(u, p), p, pt[0]);
			r = 0.0;
			for (int j = 0; j < c.Length; j++)
			{
				r += c[j] * nb[j];
			}
			break;
		}
		default:
			return AppException.Raise("must be vector", 1u);
		}
		return new NumVal(r, 0.0, dy);
	}

	/// <summary>
	/// x as one value per variable, each of its variable's dim.
	/// </summary>
	internal static double[] point(object x, Dim[] dx, uint arg)
	{
		double[] pt = new double[dx.Length];
		MatVal m = x as MatVal;
		if (dx.Length == 1 && (object)m == null)
		{
			Dim d;
			pt[0] = real_arg(x, arg, out d);
			Dim.Eq(d, dx[0], arg);
			return pt;
		}
		Dim[] d2;
		if ((object)m == null || m.Cols != 1 || m.Rows != dx.Length)
		{
			AppException.Raise("unequal vector dimensions", arg);
		}
		double[][] c = columns(m.Transpose(), arg, out d2);
		for (int j = 0; j < pt.Length; j++)
		{
			Dim.Eq(d2[j], dx[j], arg);
			pt[j] = c[j][0];
		}
		return pt;
	}

	/// <summary>
	/// Local quadratic regression at pt over the nearest span * n points, tricube-weighted.
	/// </summary>
	internal static double loess_at(double[][] xs, double[] y, double span, double[] pt)
	{
		int n = y.Length;
		List<int[]> terms = monomials(xs.Length, 2);
		int q = Math.Min(n, Math.Max(terms.Count, (int)Math.Ceiling(span * n)));
		double[] dist = new double[n];
		for (int i = 0; i < n; i++)
		{
			double s = 0.0;
			for (int j = 0; j < xs.Length; j++)
			{
				s += (xs[j][i] - pt[j]) * (xs[j][i] - pt[j]);
			}
			dist[i] = Math.Sqrt(s);
		}
		double[] sorted = (double[])dist.Clone();
		Array.Sort(sorted);
		double dmax = sorted[q - 1] * 1.0001;
		if (dmax == 0.0)
		{
			dmax = 1.0;
		}
		List<int> near = new List<int>();
		for (int i = 0; i < n; i++)
		{
			if (dist[i] < dmax)
			{
				near.Add(i);
			}
		}
		double[][] lx = new double[xs.Length][];
		for (int j = 0; j < xs.Length; j++)
		{
			lx[j] = new double[near.Count];
		}
		double[] ly = new double[near.Count], w = new double[near.Count];
		for (int k = 0; k < near.Count; k++)
		{
			int i = near[k];
			for (int j = 0; j < xs.Length; j++)
			{
				lx[j][k] = xs[j][i] - pt[j];
			}
			ly[k] = y[i];
			double t = dist[i] / dmax;
			w[k] = Math.Pow(1.0 - t * t * t, 3);
		}
		// Centred at pt, the fitted value is the constant term.
		return poly_fit(lx, ly, w, terms)[0];
	}

	/// <summary>
	/// Local straight-line fits over windows of k points centred on each point; cv gets the
	/// leave-one-out residuals.
	/// </summary>
	internal static double[] running_lines(double[] x, double[] y, int k, out double[] cv)
	{
		int n = x.Length;
		double[] r = new double[n];
		cv = new double[n];
		int half = Math.Max(k / 2, 1);
		for (int i = 0; i < n; i++)
		{
			int lo = Math.Max(0, i - half), hi = Math.Min(n - 1, i + half);
			double sx = 0, sy = 0, sxx = 0, sxy = 0;
			int m = hi - lo + 1;
			for (int j = lo; j <= hi; j++)
			{
				sx += x[j];
				sy += y[j];
			}
			double mx = sx / m, my = sy / m;
			for (int j = lo; j <= hi; j++)
			{
				sxx += (x[j] - mx) * (x[j] - mx);
				sxy += (x[j] - mx) * (y[j] - my);
			}
			double b = sxx > 0.0 ? sxy / sxx : 0.0;
			r[i] = my + b * (x[i] - mx);
			double h = 1.0 / m + (sxx > 0.0 ? (x[i] - mx) * (x[i] - mx) / sxx : 0.0);
			cv[i] = h < 1.0 ? Math.Abs(y[i] - r[i]) / (1.0 - h) : Math.Abs(y[i] - r[i]);
		}
		return r;
	}

	/// <summary>
	/// Friedman's super smoother: running lines of spans 5%, 20% and 50%; at each point the
	/// span with the smallest smoothed cross-validation residual is chosen, the chosen spans are
	/// smoothed, the fits interpolated between them and the result smoothed at the small span.
	/// </summary>
	internal static double[] supsmooth(double[] x, double[] y)
	{
		int n = x.Length;
		double[] spans = { 0.05, 0.2, 0.5 };
		double[][] fit = new double[3][], res = new double[3][];
		for (int s = 0; s < 3; s++)
		{
			double[] cv, dummy;
			fit[s] = running_lines(x, y, Math.Max(3, (int)(spans[s] * n)), out cv);
			res[s] = running_lines(x, cv, Math.Max(3, (int)(0.2 * n)), out dummy);
		}
		double[] span = new double[n];
		for (int i = 0; i < n; i++)
		{
			int best = 0;
			for (int s = 1; s < 3; s++)
			{
				if (res[s][i] < res[best][i])
				{
					best = s;
				}
			}
			span[i] = spans[best];
		}
		double[] ignore;
		span = running_lines(x, span, Math.Max(3, (int)(0.2 * n)), out ignore);
		double[] blend = new double[n];
		for (int i = 0; i < n; i++)
		{
			double sp = Math.Min(Math.Max(span[i], spans[0]), spans[2]);
			int s = sp <= spans[1] ? 0 : 1;
			double f = (sp - spans[s]) / (spans[s + 1] - spans[s]);
			blend[i] = (1.0 - f) * fit[s][i] + f * fit[s + 1][i];
		}
		return running_lines(x, blend, Math.Max(3, (int)(spans[0] * n)), out ignore);
	}

	internal static double median(double[] v, int lo, int count)
	{
		double[] w = new double[count];
		Array.Copy(v, lo, w, 0, count);
		Array.Sort(w);
		return count % 2 == 1 ? w[count / 2] : 0.5 * (w[count / 2 - 1] + w[count / 2]);
	}
}
