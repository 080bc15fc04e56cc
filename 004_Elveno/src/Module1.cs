using System;
using System.Collections.Generic;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;
using Mcd;
using Mpl.Run;

/// <summary>
/// The signal kernels: argument reading, the discrete Fourier transform (handed on to
/// MathNet.Numerics), windows, filtering and the analog-to-digital filter transforms. A digital
/// filter is a vector of FIR taps or a matrix of IIR sections: column pairs (numerator,
/// denominator) of coefficients in powers of 1/z, as grpdelay reads them. An analog prototype is
/// a two-column matrix (numerator, denominator) of coefficients in ascending powers of s, cut off
/// at 1 rad/s.
/// </summary>
internal partial class Module1
{
	// ---- arguments ----

	/// <summary>A whole number of at least zero.</summary>
	internal static int gz(object v, uint arg)
	{
		double d = real(v, arg);
		if (d != Math.Floor(d) || d < 0 || d > int.MaxValue)
		{
			AppException.Raise("must be nonnegative integer", arg);
		}
		return (int)d;
	}

	internal static double real(object v, uint arg)
	{
		NumVal n = v as NumVal;
		if ((object)n == null || n.Data.ip != 0.0)
		{
			AppException.Raise("must be real scalar", arg);
		}
		return n.Data.rp;
	}

	internal static MatVal mat(object v, uint arg)
	{
		MatVal m = v as MatVal;
		if ((object)m == null || !m.IsUniformScalar)
		{
			AppException.Raise("must be scalar matrix", arg);
		}
		return m;
	}

	/// <summary>The elements of a row or column vector, in order.</summary>
	internal static Complex[] cvec(object v, uint arg)
	{
		MatVal m = mat(v, arg);
		if (m.Rows != 1 && m.Cols != 1)
		{
			AppException.Raise("must be vector", arg);
		}
		Complex[] r = new Complex[m.Isize];
		for (int i = 0; i < r.Length; i++)
		{
			r[i] = m.Cols == 1 ? new Complex(m.get_real(i, 0), m.get_imag(i, 0)) : new Complex(m.get_real(0, i), m.get_imag(0, i));
		}
		return r;
	}

	internal static double[] rvec(object v, uint arg)
	{
		Complex[] c = cvec(v, arg);
		double[] r = new double[c.Length];
		for (int i = 0; i < r.Length; i++)
		{
			if (c[i].Imaginary != 0.0)
			{
				AppException.Raise("must be real", arg);
			}
			r[i] = c[i].Real;
		}
		return r;
	}

	internal static Complex[] cmat(object v, uint arg, out int rows, out int cols)
	{
		MatVal m = mat(v, arg);
		rows = m.Rows;
		cols = m.Cols;
		Complex[] r = new Complex[rows * cols];
		for (int c = 0; c < cols; c++)
		{
			for (int i = 0; i < rows; i++)
			{
				r[c * rows + i] = new Complex(m.get_real(i, c), m.get_imag(i, c));
			}
		}
		return r;
	}

	internal static void enough(int n, int need, uint arg)
	{
		if (n < need)
		{
			AppException.Raise("too few elements", arg);
		}
	}

	internal static void pow2(int n, uint arg)
	{
		if (n < 2 || (n & (n - 1)) != 0)
		{
			AppException.Raise("must have 2^n elements", arg);
		}
	}

	/// <summary>A frequency in cycles per sample, strictly between 0 and 0.5.</summary>
	internal static double freq(object v, uint arg)
	{
		double f = real(v, arg);
		if (!(f > 0 && f < 0.5))
		{
			AppException.Raise("must be between 0 and 0.5", arg);
		}
		return f;
	}

	// ---- results ----

	internal static MatVal col(double[] r)
	{
		return new MatVal((double[])r.Clone());
	}

	internal static MatVal col(Complex[] c)
	{
		return mat(c, c.Length, 1);
	}

	/// <summary>A matrix of column-major elements; real when no element has an imaginary part.</summary>
	internal static MatVal mat(Complex[] c, int rows, int cols)
	{
		double[] re = new double[c.Length];
		double[] im = null;
		for (int i = 0; i < c.Length; i++)
		{
			re[i] = c[i].Real;
			if (c[i].Imaginary != 0.0)
			{
				if (im == null)
				{
					im = new double[c.Length];
				}
				im[i] = c[i].Imaginary;
			}
		}
		return new MatVal(re, im, rows, cols);
	}

	internal static Complex[] cplx(double[] r)
	{
		Complex[] c = new Complex[r.Length];
		for (int i = 0; i < r.Length; i++)
		{
			c[i] = r[i];
		}
		return c;
	}

	internal static double[] re(Complex[] c)
	{
		double[] r = new double[c.Length];
		for (int i = 0; i < r.Length; i++)
		{
			r[i] = c[i].Real;
		}
		return r;
	}

	// ---- the discrete Fourier transform ----

	/// <summary>
	/// sum_k x_k exp(sign 2 pi i j k / n) times scale, for any length (MathNet.Numerics).
	/// </summary>
	internal static Complex[] dft(Complex[] x, int sign, double scale)
	{
		Complex[] y = (Complex[])x.Clone();
		if (y.Length > 1)
		{
			if (sign < 0)
			{
				Fourier.Forward(y, FourierOptions.NoScaling);
			}
			else
			{
				Fourier.Inverse(y, FourierOptions.NoScaling);
			}
		}
		if (scale != 1.0)
		{
			for (int i = 0; i < y.Length; i++)
			{
				y[i] *= scale;
			}
		}
		return y;
	}

	/// <summary>The transform of each column, then of each row, of a column-major matrix.</summary>
	internal static Complex[] dft2(Complex[] a, int rows, int cols, int sign, double scale)
	{
		Complex[] r = (Complex[])a.Clone();
		Complex[] line = new Complex[rows];
		for (int c = 0; c < cols; c++)
		{
			Array.Copy(r, c * rows, line, 0, rows);
			Array.Copy(dft(line, sign, 1.0), 0, r, c * rows, rows);
		}
		line = new Complex[cols];
		for (int i = 0; i < rows; i++)
		{
			for (int c = 0; c < cols; c++)
			{
				line[c] = r[c * rows + i];
			}
			line = dft(line, sign, scale);
			for (int c = 0; c < cols; c++)
			{
				r[c * rows + i] = line[c];
			}
		}
		return r;
	}

	/// <summary>The bins 0..n/2 of the transform of a real vector.</summary>
	internal static Complex[] half(double[] v, int sign, double scale)
	{
		Complex[] f = dft(cplx(v), sign, scale);
		Complex[] r = new Complex[v.Length / 2 + 1];
		Array.Copy(f, r, r.Length);
		return r;
	}

	/// <summary>The real vector of 2(m - 1) points whose half spectrum is the m bins of u.</summary>
	internal static double[] unhalf(Complex[] u, int sign, double scale)
	{
		int n = 2 * (u.Length - 1);
		Complex[] f = new Complex[n];
		for (int j = 0; j < u.Length; j++)
		{
			f[j] = u[j];
		}
		for (int j = 1; j < u.Length - 1; j++)
		{
			f[n - j] = Complex.Conjugate(u[j]);
		}
		return re(dft(f, sign, scale));
	}

	// ---- windows ----

	/// <summary>The window that FIR design and spectra use when none is given (setwindow).</summary>
	internal static int DefaultWindow = 3;

	/// <summary>
	/// The n weights of window type w: 1 rectangular, 2 triangular, 3 Hanning, 4 Hamming,
	/// 5 Blackman, 6 Nuttall.
	/// </summary>
	internal static double[] window(int w, int n)
	{
		double[] r = new double[n];
		for (int k = 0; k < n; k++)
		{
			double t = n == 1 ? 0.0 : 2 * Math.PI * k / (n - 1);
			switch (w)
			{
				case 1: r[k] = 1.0; break;
				case 2: r[k] = n == 1 ? 1.0 : 1.0 - Math.Abs(2.0 * k - (n - 1)) / (n - 1); break;
				case 3: r[k] = 0.5 - 0.5 * Math.Cos(t); break;
				case 4: r[k] = 0.54 - 0.46 * Math.Cos(t); break;
				case 5: r[k] = 0.42 - 0.5 * Math.Cos(t) + 0.08 * Math.Cos(2 * t); break;
				case 6: r[k] = 0.355768 - 0.487396 * Math.Cos(t) + 0.144232 * Math.Cos(2 * t) - 0.012604 * Math.Cos(3 * t); break;
				default: AppException.Raise("must be a window type 1 to 6"); break;
			}
		}
		if (n == 1)
		{
			r[0] = 1.0;
		}
		return r;
	}

	/// <summary>The optional window argument: a type number or n weights; absent, the default type.</summary>
	internal static double[] window(object w, int n, uint arg)
	{
		if (w == null)
		{
			return window(DefaultWindow, n);
		}
		if (w is MatVal)
		{
			double[] r = rvec(w, arg);
			if (r.Length != n)
			{
				AppException.Raise("must have as many weights as points", arg);
			}
			return r;
		}
		int t = gz(w, arg);
		if (t < 1 || t > 6)
		{
			AppException.Raise("must be a window type 1 to 6", arg);
		}
		return window(t, n);
	}

	/// <summary>The modified Bessel function I0 by its power series.</summary>
	internal static double i0(double x)
	{
		double s = 1.0, t = 1.0;
		for (int k = 1; k < 500 && t > 1e-17 * s; k++)
		{
			t *= (x / (2 * k)) * (x / (2 * k));
			s += t;
		}
		return s;
	}

	internal static double median(double[] v, int lo, int hi)
	{
		double[] s = new double[hi - lo];
		Array.Copy(v, lo, s, 0, s.Length);
		Array.Sort(s);
		return s.Length % 2 == 1 ? s[s.Length / 2] : 0.5 * (s[s.Length / 2 - 1] + s[s.Length / 2]);
	}

	// ---- filters ----

	/// <summary>The sections of a filter: a vector of taps is one section over the denominator 1.</summary>
	internal static List<double[][]> sections(object h, uint arg)
	{
		MatVal m = mat(h, arg);
		List<double[][]> r = new List<double[][]>();
		if (m.Cols == 1 || m.Rows == 1)
		{
			r.Add(new double[][] { rvec(m, arg), new double[] { 1.0 } });
			return r;
		}
		if (m.Cols % 2 != 0 || !m.IsRealMatrix)
		{
			AppException.Raise("must be a vector of taps or real column pairs of sections", arg);
		}
		for (int c = 0; c < m.Cols; c += 2)
		{
			double[] b = m.real_column(c), a = m.real_column(c + 1);
			if (a[0] == 0.0)
			{
				AppException.Raise("a denominator must not start with 0", arg);
			}
			r.Add(new double[][] { b, a });
		}
		return r;
	}

	/// <summary>The output of a cascade of sections for input x (direct form II transposed).</summary>
	internal static double[] filter(List<double[][]> s, double[] x)
	{
		double[] y = (double[])x.Clone();
		foreach (double[][] ba in s)
		{
			double[] b = ba[0], a = ba[1];
			int n = Math.Max(b.Length, a.Length);
			double[] z = new double[n];
			for (int t = 0; t < y.Length; t++)
			{
				double xin = y[t];
				double o = (at(b, 0) * xin + z[0]) / a[0];
				for (int k = 1; k < n; k++)
				{
					z[k - 1] = (k < n - 1 ? z[k] : 0.0) + (at(b, k) * xin - at(a, k) * o) / a[0];
				}
				y[t] = o;
			}
		}
		return y;
	}

	private static double at(double[] c, int k)
	{
		return k < c.Length ? c[k] : 0.0;
	}

	/// <summary>The frequency response of a cascade at f cycles per sample.</summary>
	internal static Complex gain(List<double[][]> s, double f)
	{
		Complex z1 = Complex.Exp(new Complex(0, -2 * Math.PI * f)), g = 1.0;
		foreach (double[][] ba in s)
		{
			g *= horner(ba[0], z1) / horner(ba[1], z1);
		}
		return g;
	}

	internal static Complex horner(double[] c, Complex x)
	{
		Complex r = 0.0;
		for (int k = c.Length - 1; k >= 0; k--)
		{
			r = r * x + c[k];
		}
		return r;
	}

	/// <summary>The n taps of a windowed ideal lowpass at f (sinc), delayed to the middle.</summary>
	internal static double[] sinc(double f, int n)
	{
		double[] h = new double[n];
		double m = (n - 1) / 2.0;
		for (int k = 0; k < n; k++)
		{
			double t = k - m;
			h[k] = t == 0 ? 2 * f : Math.Sin(2 * Math.PI * f * t) / (Math.PI * t);
		}
		return h;
	}

	/// <summary>The coefficients, in ascending powers, of the monic polynomial with these roots.</summary>
	internal static Complex[] poly(IList<Complex> roots)
	{
		Complex[] c = new Complex[roots.Count + 1];
		c[0] = 1.0;
		for (int i = 0; i < roots.Count; i++)
		{
			for (int k = i + 1; k > 0; k--)
			{
				c[k] = c[k - 1] - roots[i] * c[k];
			}
			c[0] = -roots[i] * c[0];
		}
		return c;
	}

	/// <summary>An analog prototype from its poles, finite zeros and gain at s = 0.</summary>
	internal static MatVal prototype(IList<Complex> poles, IList<Complex> zeros, double dc)
	{
		Complex[] a = poly(poles), b = poly(zeros);
		double k = dc * a[0].Real / b[0].Real;
		MatVal m = new MatVal(a.Length, 2);
		for (int i = 0; i < a.Length; i++)
		{
			m.set_real(i, 0, i < b.Length ? k * b[i].Real : 0.0);
			m.set_real(i, 1, a[i].Real);
		}
		return m;
	}

	/// <summary>The roots of a real polynomial in ascending powers, its trailing zeros dropped.</summary>
	internal static List<Complex> roots(double[] c, out double lead)
	{
		int n = c.Length - 1;
		while (n > 0 && c[n] == 0.0)
		{
			n--;
		}
		lead = c[n];
		double[] t = new double[n + 1];
		Array.Copy(c, t, n + 1);
		return n == 0 ? new List<Complex>() : new List<Complex>(MathNet.Numerics.FindRoots.Polynomial(t));
	}

	/// <summary>
	/// The digital filter of an analog prototype by the bilinear transform with prewarping:
	/// kind 0 lowpass at f1, 1 highpass at f1, 2 bandpass and 3 bandstop between f1 and f2.
	/// </summary>
	internal static MatVal digital(object proto, int kind, double f1, double f2, uint arg)
	{
		MatVal m = mat(proto, arg);
		if (m.Cols != 2 || !m.IsRealMatrix)
		{
			AppException.Raise("must be an analog prototype (numerator and denominator columns)", arg);
		}
		double lb, la;
		List<Complex> zs = roots(m.real_column(0), out lb), ps = roots(m.real_column(1), out la);
		if (la == 0.0 || ps.Count < zs.Count)
		{
			AppException.Raise("must be an analog prototype (numerator and denominator columns)", arg);
		}
		double dc = m.get_real(0, 0) / m.get_real(0, 1);
		double w1 = 2 * Math.Tan(Math.PI * f1), w2 = 2 * Math.Tan(Math.PI * f2);
		double w0 = Math.Sqrt(w1 * w2), bw = w2 - w1;
		int inf = ps.Count - zs.Count;
		List<Complex> p = new List<Complex>(), z = new List<Complex>();
		Complex zref = 1.0;
		foreach (bool pole in new[] { true, false })
		{
			List<Complex> src = pole ? ps : zs, dst = pole ? p : z;
			foreach (Complex r in src)
			{
				switch (kind)
				{
					case 0: dst.Add(r * w1); break;
					case 1: dst.Add(w1 / r); break;
					case 2: quad(dst, r * bw, w0 * w0); break;
					default: quad(dst, bw / r, w0 * w0); break;
				}
			}
		}
		for (int i = 0; i < inf; i++)
		{
			switch (kind)
			{
				case 0: z.Add(double.PositiveInfinity); break;
				case 1: z.Add(0.0); break;
				case 2: z.Add(0.0); z.Add(double.PositiveInfinity); break;
				default: z.Add(new Complex(0, w0)); z.Add(new Complex(0, -w0)); break;
			}
		}
		if (kind == 1)
		{
			zref = -1.0;
		}
		else if (kind == 2)
		{
			zref = Complex.Exp(new Complex(0, 2 * Math.Atan(w0 / 2)));
		}
		for (int i = 0; i < p.Count; i++)
		{
			p[i] = (2 + p[i]) / (2 - p[i]);
		}
		for (int i = 0; i < z.Count; i++)
		{
			z[i] = double.IsInfinity(z[i].Real) ? -1.0 : (2 + z[i]) / (2 - z[i]);
		}
		List<Complex[]> pp = pairs(p), zp = pairs(z);
		List<double[][]> s = new List<double[][]>();
		for (int i = 0; i < pp.Count; i++)
		{
			s.Add(new double[][] { quadratic(zp[i]), quadratic(pp[i]) });
		}
		double k = Math.Abs(dc) / gain(s, (zref.Phase / (2 * Math.PI))).Magnitude;
		MatVal r2 = new MatVal(3, 2 * s.Count);
		for (int i = 0; i < s.Count; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				r2.set_real(j, 2 * i, s[i][0][j] * (i == 0 ? k : 1.0));
				r2.set_real(j, 2 * i + 1, s[i][1][j]);
			}
		}
		return r2;
	}

	/// <summary>The two roots of s^2 - b s + c.</summary>
	private static void quad(List<Complex> dst, Complex b, double c)
	{
		Complex d = Complex.Sqrt(b * b - 4 * c);
		dst.Add((b + d) / 2);
		dst.Add((b - d) / 2);
	}

	/// <summary>Roots grouped into conjugate pairs, the real ones two by two.</summary>
	private static List<Complex[]> pairs(List<Complex> r)
	{
		List<Complex[]> g = new List<Complex[]>();
		List<Complex> reals = new List<Complex>();
		List<Complex> rest = new List<Complex>(r);
		while (rest.Count > 0)
		{
			Complex c = rest[0];
			rest.RemoveAt(0);
			if (Math.Abs(c.Imaginary) <= 1e-10 * Math.Max(1.0, c.Magnitude))
			{
				reals.Add(c.Real);
				continue;
			}
			int best = 0;
			for (int i = 1; i < rest.Count; i++)
			{
				if ((rest[i] - Complex.Conjugate(c)).Magnitude < (rest[best] - Complex.Conjugate(c)).Magnitude)
				{
					best = i;
				}
			}
			g.Add(new[] { c, Complex.Conjugate(c) });
			rest.RemoveAt(best);
		}
		reals.Sort((x, y) => x.Real.CompareTo(y.Real));
		for (int i = 0; i < reals.Count; i += 2)
		{
			g.Add(i + 1 < reals.Count ? new[] { reals[i], reals[i + 1] } : new[] { reals[i] });
		}
		return g;
	}

	/// <summary>(1 - r1/z)(1 - r2/z) as coefficients of powers of 1/z.</summary>
	private static double[] quadratic(Complex[] r)
	{
		Complex[] c = poly(r);
		double[] q = new double[3];
		for (int k = 0; k < c.Length; k++)
		{
			q[k] = c[c.Length - 1 - k].Real;
		}
		return q;
	}

	// ---- autoregressive models ----

	/// <summary>
	/// Levinson-Durbin on autocorrelations r: the coefficients [1, a1..an] of the model
	/// x_t + a1 x_(t-1) + ... = e_t, and the reflection coefficients in k.
	/// </summary>
	internal static double[] levinson(double[] r, int n, out double[] k)
	{
		double[] a = new double[n + 1];
		k = new double[n + 1];
		a[0] = 1.0;
		double e = r[0];
		for (int m = 1; m <= n; m++)
		{
			double acc = r[m];
			for (int j = 1; j < m; j++)
			{
				acc += a[j] * r[m - j];
			}
			double km = e == 0.0 ? 0.0 : -acc / e;
			double[] prev = (double[])a.Clone();
			for (int j = 1; j < m; j++)
			{
				a[j] = prev[j] + km * prev[m - j];
			}
			a[m] = km;
			k[m] = km;
			e *= 1 - km * km;
		}
		return a;
	}

	/// <summary>The biased autocorrelations of x at lags 0..n.</summary>
	internal static double[] autocorr(double[] x, int n)
	{
		double[] r = new double[n + 1];
		for (int l = 0; l <= n; l++)
		{
			for (int t = 0; t + l < x.Length; t++)
			{
				r[l] += x[t] * x[t + l];
			}
			r[l] /= x.Length;
		}
		return r;
	}

	// ---- segments for spectra ----

	/// <summary>
	/// The windowed transforms of the segments of n points of x that start every n(1 - r)
	/// points, each padded to m points; u is the sum of the squared weights.
	/// </summary>
	internal static List<Complex[]> segments(double[] x, int n, double r, object w, int m, uint warg, out double u)
	{
		if (n < 2 || n > x.Length)
		{
			AppException.Raise("must be between 2 and the number of points", 2);
		}
		if (!(r >= 0 && r < 1))
		{
			AppException.Raise("must be at least 0 and less than 1", 3);
		}
		double[] wt = window(w, n, warg);
		u = 0.0;
		foreach (double t in wt)
		{
			u += t * t;
		}
		int step = Math.Max(1, (int)Math.Round(n * (1 - r)));
		List<Complex[]> s = new List<Complex[]>();
		for (int start = 0; start + n <= x.Length; start += step)
		{
			Complex[] seg = new Complex[m];
			for (int i = 0; i < n; i++)
			{
				seg[i] = x[start + i] * wt[i];
			}
			s.Add(dft(seg, -1, 1.0));
		}
		return s;
	}
}
