using System;
using System.Collections.Generic;
using System.Numerics;
using Mcd;
using Mpl.Run;
using K = Module1;

namespace Elveno
{
	/// <summary>
	/// The signal-processing built-ins that the function table binds. Frequencies are in cycles
	/// per sample (0 to 0.5); filters are as Module1 describes them; an optional window argument
	/// is a window type (1 rectangular, 2 triangular, 3 Hanning, 4 Hamming, 5 Blackman, 6 Nuttall)
	/// or a vector of weights.
	/// </summary>
	public partial struct Signal
	{
		// ---- windows ----

		private static object win(object n_, int type)
		{
			int n = K.gz(n_, 1u);
			K.enough(n, 1, 1u);
			return K.col(K.window(type, n));
		}

		public static object taprect(object n) { return win(n, 1); }

		public static object triangular(object n) { return win(n, 2); }

		public static object hanning(object n) { return win(n, 3); }

		public static object hamming(object n) { return win(n, 4); }

		public static object blackman(object n) { return win(n, 5); }

		public static object nuttall(object n) { return win(n, 6); }

		public static object kaiser(object n_, object beta_)
		{
			int n = K.gz(n_, 1u);
			K.enough(n, 1, 1u);
			double beta = K.real(beta_, 2u);
			double[] w = new double[n];
			for (int k = 0; k < n; k++)
			{
				double t = n == 1 ? 0.0 : 2.0 * k / (n - 1) - 1;
				w[k] = K.i0(beta * Math.Sqrt(1 - t * t)) / K.i0(beta);
			}
			return K.col(w);
		}

		/// <summary>A Gaussian window whose standard deviation is s times the half width.</summary>
		public static object gaussian(object n_, object s_)
		{
			int n = K.gz(n_, 1u);
			K.enough(n, 1, 1u);
			double s = K.real(s_, 2u);
			if (s <= 0)
			{
				AppException.Raise("must be positive", 2u);
			}
			double[] w = new double[n];
			for (int k = 0; k < n; k++)
			{
				double t = n == 1 ? 0.0 : (k - (n - 1) / 2.0) / (s * (n - 1) / 2.0);
				w[k] = Math.Exp(-0.5 * t * t);
			}
			return K.col(w);
		}

		/// <summary>A cosine-tapered (Tukey) window: the fraction p of the points is tapered.</summary>
		public static object costaper(object n_, object p_)
		{
			int n = K.gz(n_, 1u);
			K.enough(n, 1, 1u);
			double p = K.real(p_, 2u);
			if (p < 0 || p > 1)
			{
				AppException.Raise("must be between 0 and 1", 2u);
			}
			double[] w = new double[n];
			double edge = p * (n - 1) / 2;
			for (int k = 0; k < n; k++)
			{
				double d = Math.Min(k, n - 1 - k);
				w[k] = d >= edge ? 1.0 : 0.5 - 0.5 * Math.Cos(Math.PI * d / edge);
			}
			return K.col(w);
		}

		/// <summary>Sets the window type used when none is given; returns the one before.</summary>
		public static object setwindow(object w_)
		{
			int w = K.gz(w_, 1u);
			if (w < 1 || w > 6)
			{
				AppException.Raise("must be a window type 1 to 6", 1u);
			}
			int old = K.DefaultWindow;
			K.DefaultWindow = w;
			return new NumVal(old);
		}

		// ---- transforms ----

		/// <summary>The Hartley transform, scaled by 1/sqrt(n): its own inverse.</summary>
		public static object hartley(object v)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 1, 1u);
			Complex[] f = K.dft(K.cplx(x), -1, 1 / Math.Sqrt(x.Length));
			double[] h = new double[x.Length];
			for (int k = 0; k < h.Length; k++)
			{
				h[k] = f[k].Real - f[k].Imaginary;
			}
			return K.col(h);
		}

		public static object invhartley(object v) { return hartley(v); }

		/// <summary>sum_n x_n exp(-2 pi i nk / 2N) over the N points zero-padded to 2N.</summary>
		private static Complex[] padded(double[] x)
		{
			Complex[] c = new Complex[2 * x.Length];
			for (int i = 0; i < x.Length; i++)
			{
				c[i] = x[i];
			}
			return K.dft(c, -1, 1.0);
		}

		/// <summary>The orthonormal cosine (DCT-II) or sine (DST-II) transform's weight of bin k.</summary>
		private static double scale(int k, int n, bool sine)
		{
			return (sine ? k == n - 1 : k == 0) ? Math.Sqrt(1.0 / n) : Math.Sqrt(2.0 / n);
		}

		public static object costr(object v)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 1, 1u);
			int n = x.Length;
			Complex[] s = padded(x);
			double[] r = new double[n];
			for (int k = 0; k < n; k++)
			{
				r[k] = scale(k, n, false) * (Complex.Exp(new Complex(0, -Math.PI * k / (2 * n))) * s[k]).Real;
			}
			return K.col(r);
		}

		public static object sintr(object v)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 1, 1u);
			int n = x.Length;
			Complex[] s = padded(x);
			double[] r = new double[n];
			for (int k = 0; k < n; k++)
			{
				r[k] = -scale(k, n, true) * (Complex.Exp(new Complex(0, -Math.PI * (k + 1) / (2 * n))) * s[k + 1]).Imaginary;
			}
			return K.col(r);
		}

		/// <summary>The inverse of the orthonormal cosine or sine transform: its transpose.</summary>
		private static object itr(object v, bool sine)
		{
			double[] c = K.rvec(v, 1u);
			K.enough(c.Length, 1, 1u);
			int n = c.Length;
			double[] x = new double[n];
			for (int i = 0; i < n; i++)
			{
				for (int k = 0; k < n; k++)
				{
					double a = Math.PI * (2 * i + 1) * (sine ? k + 1 : k) / (2 * n);
					x[i] += scale(k, n, sine) * c[k] * (sine ? Math.Sin(a) : Math.Cos(a));
				}
			}
			return K.col(x);
		}

		public static object icostr(object v) { return itr(v, false); }

		public static object isintr(object v) { return itr(v, true); }

		/// <summary>The Walsh-Hadamard transform scaled by 1/sqrt(n); order 1 sorts it by sequency.</summary>
		public static object walsh(object v, object order_)
		{
			double[] x = K.rvec(v, 1u);
			K.pow2(x.Length, 1u);
			int order = K.gz(order_, 2u);
			if (order > 1)
			{
				AppException.Raise("must be 0 or 1", 2u);
			}
			int n = x.Length, bits = 0;
			while ((1 << bits) < n)
			{
				bits++;
			}
			for (int h = 1; h < n; h *= 2)
			{
				for (int i = 0; i < n; i += 2 * h)
				{
					for (int j = i; j < i + h; j++)
					{
						double a = x[j], b = x[j + h];
						x[j] = a + b;
						x[j + h] = a - b;
					}
				}
			}
			double[] r = new double[n];
			for (int k = 0; k < n; k++)
			{
				int src = k;
				if (order == 1)
				{
					int g = k ^ (k >> 1), rev = 0;
					for (int b = 0; b < bits; b++)
					{
						rev |= ((g >> b) & 1) << (bits - 1 - b);
					}
					src = rev;
				}
				r[k] = x[src] / Math.Sqrt(n);
			}
			return K.col(r);
		}

		private static readonly double[] Haar = { Math.Sqrt(0.5), Math.Sqrt(0.5) };

		/// <summary>The discrete (Haar) wavelet transform of 2^m points.</summary>
		public static object dwavelet(object v)
		{
			double[] x = K.rvec(v, 1u);
			K.pow2(x.Length, 1u);
			return K.col(Fourier.pyramid(x, Haar, false));
		}

		public static object idwavelet(object v)
		{
			double[] x = K.rvec(v, 1u);
			K.pow2(x.Length, 1u);
			return K.col(Fourier.pyramid(x, Haar, true));
		}

		/// <summary>Swaps the halves of a vector, or the quadrants of a matrix, to centre bin 0.</summary>
		public static object fftshift(object v)
		{
			int rows, cols;
			Complex[] a = K.cmat(v, 1u, out rows, out cols);
			Complex[] r = new Complex[a.Length];
			for (int c = 0; c < cols; c++)
			{
				for (int i = 0; i < rows; i++)
				{
					r[(c + cols / 2) % cols * rows + (i + rows / 2) % rows] = a[c * rows + i];
				}
			}
			return K.mat(r, rows, cols);
		}

		/// <summary>The Hilbert transform: the imaginary part of the analytic signal.</summary>
		public static object hilbert(object v)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 1, 1u);
			int n = x.Length;
			Complex[] f = K.dft(K.cplx(x), -1, 1.0);
			for (int k = 0; k < n; k++)
			{
				f[k] *= 2 * k == n || k == 0 ? 0.0 : 2 * k < n ? -Complex.ImaginaryOne : Complex.ImaginaryOne;
			}
			return K.col(K.re(K.dft(f, 1, 1.0 / n)));
		}

		/// <summary>The real cepstrum: the inverse transform of the log magnitude of the spectrum.</summary>
		public static object cepstrum(object v) { return ceps(v, false); }

		/// <summary>The complex cepstrum: the log magnitude with the unwrapped phase.</summary>
		public static object ccepstrum(object v) { return ceps(v, true); }

		private static object ceps(object v, bool complex)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 1, 1u);
			Complex[] f = K.dft(K.cplx(x), -1, 1.0);
			double[] ph = new double[f.Length];
			for (int k = 0; k < f.Length; k++)
			{
				if (f[k].Magnitude == 0)
				{
					AppException.Raise("the spectrum has a zero", 1u);
				}
				ph[k] = f[k].Phase;
			}
			unwrap(ph);
			for (int k = 0; k < f.Length; k++)
			{
				f[k] = new Complex(Math.Log(f[k].Magnitude), complex ? ph[k] : 0.0);
			}
			return K.col(K.re(K.dft(f, 1, 1.0 / f.Length)));
		}

		// ---- complex vectors ----

		public static object magnitude(object v)
		{
			Complex[] c = K.cvec(v, 1u);
			double[] r = new double[c.Length];
			for (int i = 0; i < r.Length; i++)
			{
				r[i] = c[i].Magnitude;
			}
			return K.col(r);
		}

		public static object phase(object v)
		{
			Complex[] c = K.cvec(v, 1u);
			double[] r = new double[c.Length];
			for (int i = 0; i < r.Length; i++)
			{
				r[i] = c[i].Phase;
			}
			return K.col(r);
		}

		private static void unwrap(double[] p)
		{
			double shift = 0.0;
			for (int i = 1; i < p.Length; i++)
			{
				double d = p[i] + shift - p[i - 1];
				shift -= 2 * Math.PI * Math.Round(d / (2 * Math.PI));
				p[i] += shift;
			}
		}

		/// <summary>Phase correction: removes the jumps of 2 pi from a phase vector.</summary>
		public static object phasecor(object v)
		{
			double[] p = K.rvec(v, 1u);
			unwrap(p);
			return K.col(p);
		}

		/// <summary>The complex vector of the real parts x and imaginary parts y.</summary>
		public static object makeri(object x_, object y_)
		{
			double[] x = K.rvec(x_, 1u), y = K.rvec(y_, 2u);
			if (x.Length != y.Length)
			{
				AppException.Raise("must have as many elements as the first vector", 2u);
			}
			Complex[] c = new Complex[x.Length];
			for (int i = 0; i < c.Length; i++)
			{
				c[i] = new Complex(x[i], y[i]);
			}
			return K.col(c);
		}

		// ---- convolution and correlation ----

		public static object convol(object x_, object y_)
		{
			Complex[] x = K.cvec(x_, 1u), y = K.cvec(y_, 2u);
			K.enough(x.Length, 1, 1u);
			K.enough(y.Length, 1, 2u);
			Complex[] r = new Complex[x.Length + y.Length - 1];
			for (int i = 0; i < x.Length; i++)
			{
				for (int j = 0; j < y.Length; j++)
				{
					r[i + j] += x[i] * y[j];
				}
			}
			return K.col(r);
		}

		/// <summary>The x whose convolution with y is z (polynomial division; the remainder is dropped).</summary>
		public static object deconvol(object z_, object y_)
		{
			Complex[] z = K.cvec(z_, 1u), y = K.cvec(y_, 2u);
			K.enough(y.Length, 1, 2u);
			if (y[0] == Complex.Zero)
			{
				AppException.Raise("must not start with 0", 2u);
			}
			if (z.Length < y.Length)
			{
				AppException.Raise("must be longer than the second vector", 1u);
			}
			Complex[] x = new Complex[z.Length - y.Length + 1], rest = (Complex[])z.Clone();
			for (int i = 0; i < x.Length; i++)
			{
				x[i] = rest[i] / y[0];
				for (int j = 0; j < y.Length; j++)
				{
					rest[i + j] -= x[i] * y[j];
				}
			}
			return K.col(x);
		}

		public static object twoDconv(object a_, object b_)
		{
			int ra, ca, rb, cb;
			Complex[] a = K.cmat(a_, 1u, out ra, out ca), b = K.cmat(b_, 2u, out rb, out cb);
			K.enough(a.Length, 1, 1u);
			K.enough(b.Length, 1, 2u);
			int rr = ra + rb - 1, cr = ca + cb - 1;
			Complex[] r = new Complex[rr * cr];
			for (int c1 = 0; c1 < ca; c1++)
				for (int r1 = 0; r1 < ra; r1++)
					for (int c2 = 0; c2 < cb; c2++)
						for (int r2 = 0; r2 < rb; r2++)
						{
							r[(c1 + c2) * rr + r1 + r2] += a[c1 * ra + r1] * b[c2 * rb + r2];
						}
			return K.mat(r, rr, cr);
		}

		/// <summary>sum_t x_t y_(t+k) at lags k = 0..n-1 of two vectors of n points (by transform).</summary>
		private static double[] xcorr(double[] x, double[] y)
		{
			int n = x.Length;
			Complex[] fx = padded(x), fy = padded(y);
			for (int k = 0; k < fx.Length; k++)
			{
				fx[k] = Complex.Conjugate(fx[k]) * fy[k];
			}
			double[] r = new double[n];
			Array.Copy(K.re(K.dft(fx, 1, 1.0 / fx.Length)), r, n);
			return r;
		}

		private static void same(double[] x, double[] y)
		{
			if (x.Length != y.Length)
			{
				AppException.Raise("must have as many elements as the first vector", 2u);
			}
		}

		public static object lcorr(object x_, object y_)
		{
			double[] x = K.rvec(x_, 1u), y = K.rvec(y_, 2u);
			same(x, y);
			K.enough(x.Length, 1, 1u);
			return K.col(xcorr(x, y));
		}

		/// <summary>The cross-covariances (1/n) sum (x_t - mean x)(y_(t+k) - mean y), k = 0..n-1.</summary>
		public static object covar(object x_, object y_)
		{
			double[] x = K.rvec(x_, 1u), y = K.rvec(y_, 2u);
			same(x, y);
			K.enough(x.Length, 1, 1u);
			double mx = 0, my = 0;
			for (int i = 0; i < x.Length; i++)
			{
				mx += x[i] / x.Length;
				my += y[i] / y.Length;
			}
			for (int i = 0; i < x.Length; i++)
			{
				x[i] -= mx;
				y[i] -= my;
			}
			double[] r = xcorr(x, y);
			for (int i = 0; i < r.Length; i++)
			{
				r[i] /= x.Length;
			}
			return K.col(r);
		}

		/// <summary>The partial autocorrelations at lags 1..n/2.</summary>
		public static object plcorr(object v)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 2, 1u);
			double[] k;
			int m = x.Length / 2;
			K.levinson(K.autocorr(x, m), m, out k);
			double[] r = new double[m];
			for (int i = 0; i < m; i++)
			{
				r[i] = -k[i + 1];
			}
			return K.col(r);
		}

		// ---- autoregressive models ----

		private static int order(double[] x, object n_)
		{
			int n = K.gz(n_, 2u);
			if (n < 1 || n >= x.Length)
			{
				AppException.Raise("must be at least 1 and less than the number of points", 2u);
			}
			return n;
		}

		/// <summary>The coefficients [1, a1..an] of an AR model by the Yule-Walker equations.</summary>
		public static object yulew(object x_, object n_)
		{
			double[] x = K.rvec(x_, 1u), k;
			int n = order(x, n_);
			return K.col(K.levinson(K.autocorr(x, n), n, out k));
		}

		/// <summary>The coefficients [1, a1..an] of an AR model by Burg's method.</summary>
		public static object burg(object x_, object n_)
		{
			double[] x = K.rvec(x_, 1u);
			int n = order(x, n_);
			double[] a = new double[n + 1], f = (double[])x.Clone(), b = (double[])x.Clone();
			a[0] = 1.0;
			for (int m = 1; m <= n; m++)
			{
				double num = 0, den = 0;
				for (int t = m; t < x.Length; t++)
				{
					num += f[t] * b[t - 1];
					den += f[t] * f[t] + b[t - 1] * b[t - 1];
				}
				double km = den == 0 ? 0.0 : -2 * num / den;
				double[] prev = (double[])a.Clone();
				for (int j = 1; j <= m; j++)
				{
					a[j] = prev[j] + km * prev[m - j];
				}
				for (int t = x.Length - 1; t >= m; t--)
				{
					double ft = f[t];
					f[t] = ft + km * b[t - 1];
					b[t] = b[t - 1] + km * ft;
				}
			}
			return K.col(a);
		}

		// ---- smoothing and resampling ----

		public static object detrend(object v)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 2, 1u);
			int n = x.Length;
			double st = 0, sx = 0, stt = 0, stx = 0;
			for (int t = 0; t < n; t++)
			{
				st += t;
				sx += x[t];
				stt += (double)t * t;
				stx += t * x[t];
			}
			double slope = (n * stx - st * sx) / (n * stt - st * st), icpt = (sx - slope * st) / n;
			for (int t = 0; t < n; t++)
			{
				x[t] -= icpt + slope * t;
			}
			return K.col(x);
		}

		/// <summary>The median over a window of n points centred on each point, cut at the ends.</summary>
		public static object medfilt1d(object v, object n_)
		{
			double[] x = K.rvec(v, 1u);
			int n = K.gz(n_, 2u);
			if (n < 1 || n % 2 == 0)
			{
				AppException.Raise("must be an odd positive integer", 2u);
			}
			double[] r = new double[x.Length];
			for (int i = 0; i < x.Length; i++)
			{
				r[i] = K.median(x, Math.Max(0, i - n / 2), Math.Min(x.Length, i + n / 2 + 1));
			}
			return K.col(r);
		}

		/// <summary>The means of each run of n points: n - 1 fewer points than x.</summary>
		public static object movavg(object v, object n_)
		{
			double[] x = K.rvec(v, 1u);
			int n = K.gz(n_, 2u);
			if (n < 1 || n > x.Length)
			{
				AppException.Raise("must be between 1 and the number of points", 2u);
			}
			double[] r = new double[x.Length - n + 1];
			double s = 0;
			for (int i = 0; i < x.Length; i++)
			{
				s += x[i] - (i >= n ? x[i - n] : 0.0);
				if (i >= n - 1)
				{
					r[i - n + 1] = s / n;
				}
			}
			return K.col(r);
		}

		public static object expsmooth(object v, object a_)
		{
			double[] x = K.rvec(v, 1u);
			double a = K.real(a_, 2u);
			if (a < 0 || a > 1)
			{
				AppException.Raise("must be between 0 and 1", 2u);
			}
			for (int i = 1; i < x.Length; i++)
			{
				x[i] = a * x[i] + (1 - a) * x[i - 1];
			}
			return K.col(x);
		}

		/// <summary>Rounds each element to the nearest multiple of the step q.</summary>
		public static object quantize(object v, object q_)
		{
			double[] x = K.rvec(v, 1u);
			double q = K.real(q_, 2u);
			if (q <= 0)
			{
				AppException.Raise("must be positive", 2u);
			}
			for (int i = 0; i < x.Length; i++)
			{
				x[i] = q * Math.Round(x[i] / q, MidpointRounding.AwayFromZero);
			}
			return K.col(x);
		}

		/// <summary>The band-limited interpolation of n points to k n points (spectrum zero-padded).</summary>
		private static double[] upsample(double[] x, int k)
		{
			int n = x.Length, m = n * k;
			Complex[] f = K.dft(K.cplx(x), -1, 1.0), g = new Complex[m];
			for (int j = 0; j <= (n - 1) / 2; j++)
			{
				g[j] = f[j];
				if (j > 0)
				{
					g[m - j] = f[n - j];
				}
			}
			if (n % 2 == 0)
			{
				g[n / 2] += f[n / 2] / (k > 1 ? 2.0 : 1.0);
				if (k > 1)
				{
					g[m - n / 2] += f[n / 2] / 2.0;
				}
			}
			return K.re(K.dft(g, 1, 1.0 / n));
		}

		public static object interpolate(object v, object k_)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 1, 1u);
			int k = K.gz(k_, 2u);
			K.enough(k, 1, 2u);
			return K.col(upsample(x, k));
		}

		/// <summary>The signal at p/q times the rate: interpolated by p, then every q-th point.</summary>
		public static object resample(object v, object p_, object q_)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 1, 1u);
			int p = K.gz(p_, 2u), q = K.gz(q_, 3u);
			K.enough(p, 1, 2u);
			K.enough(q, 1, 3u);
			double[] u = upsample(x, p), r = new double[(u.Length + q - 1) / q];
			for (int i = 0; i < r.Length; i++)
			{
				r[i] = u[i * q];
			}
			return K.col(r);
		}

		/// <summary>
		/// The signal at p/q times the rate by a lowpass FIR of n taps (default 20 max(p, q) + 1):
		/// zeros inserted, filtered without delay, every q-th point kept.
		/// </summary>
		public static object multirate(object v, object p_, object q_, object n_)
		{
			double[] x = K.rvec(v, 1u);
			K.enough(x.Length, 1, 1u);
			int p = K.gz(p_, 2u), q = K.gz(q_, 3u);
			K.enough(p, 1, 2u);
			K.enough(q, 1, 3u);
			int n = n_ == null ? 20 * Math.Max(p, q) + 1 : K.gz(n_, 4u);
			K.enough(n, 1, 4u);
			double[] h = K.sinc(0.5 / Math.Max(p, q), n), w = K.window(K.DefaultWindow, n);
			double[] u = new double[x.Length * p];
			for (int i = 0; i < x.Length; i++)
			{
				u[i * p] = x[i] * p;
			}
			int delay = (n - 1) / 2;
			double[] r = new double[(u.Length + q - 1) / q];
			for (int i = 0; i < r.Length; i++)
			{
				for (int j = 0; j < n; j++)
				{
					int t = i * q + delay - j;
					if (t >= 0 && t < u.Length)
					{
						r[i] += h[j] * w[j] * u[t];
					}
				}
			}
			return K.col(r);
		}

		// ---- signals ----

		private static readonly Random rng = new Random();

		private static double gauss()
		{
			double u1 = 1.0 - rng.NextDouble(), u2 = rng.NextDouble();
			return Math.Sqrt(-2 * Math.Log(u1)) * Math.Cos(2 * Math.PI * u2);
		}

		/// <summary>n uniform random values between -1 and 1.</summary>
		public static object whitenoise(object n_)
		{
			double[] r = new double[K.gz(n_, 1u)];
			for (int i = 0; i < r.Length; i++)
			{
				r[i] = 2 * rng.NextDouble() - 1;
			}
			return K.col(r);
		}

		/// <summary>n normal random values of mean 0 and standard deviation 1.</summary>
		public static object gaussnoise(object n_)
		{
			double[] r = new double[K.gz(n_, 1u)];
			for (int i = 0; i < r.Length; i++)
			{
				r[i] = gauss();
			}
			return K.col(r);
		}

		/// <summary>n values of 1/f noise (power falling as 1/f), of mean 0 and standard deviation 1.</summary>
		public static object onefnoise(object n_)
		{
			int n = K.gz(n_, 1u);
			K.enough(n, 2, 1u);
			Complex[] f = new Complex[n];
			for (int k = 1; 2 * k <= n; k++)
			{
				f[k] = new Complex(gauss(), gauss()) / Math.Sqrt(k);
				f[n - k] = Complex.Conjugate(f[k]);
			}
			if (n % 2 == 0)
			{
				f[n / 2] = f[n / 2].Real;
			}
			double[] x = K.re(K.dft(f, 1, 1.0));
			double s = 0;
			foreach (double t in x)
			{
				s += t * t;
			}
			s = Math.Sqrt(s / n);
			for (int i = 0; i < n; i++)
			{
				x[i] /= s;
			}
			return K.col(x);
		}

		/// <summary>n points of a cosine whose frequency sweeps linearly from f0 to f1, starting at phase p.</summary>
		public static object chirp(object f0_, object f1_, object n_, object p_)
		{
			double f0 = K.real(f0_, 1u), f1 = K.real(f1_, 2u), p = K.real(p_, 4u);
			int n = K.gz(n_, 3u);
			double[] r = new double[n];
			for (int k = 0; k < n; k++)
			{
				double rate = n > 1 ? (f1 - f0) / (n - 1) : 0.0;
				r[k] = Math.Cos(2 * Math.PI * (f0 * k + rate * k * k / 2) + p);
			}
			return K.col(r);
		}

		// ---- FIR design ----

		private static int taps(object n_, uint arg, bool odd)
		{
			int n = K.gz(n_, arg);
			K.enough(n, 1, arg);
			if (odd && n % 2 == 0)
			{
				AppException.Raise("must be odd", arg);
			}
			return n;
		}

		private static object fir(double[] h, object w, uint arg)
		{
			double[] wt = K.window(w, h.Length, arg);
			for (int k = 0; k < h.Length; k++)
			{
				h[k] *= wt[k];
			}
			return K.col(h);
		}

		private static double[] minus(double[] a, double[] b)
		{
			for (int k = 0; k < a.Length; k++)
			{
				a[k] -= b[k];
			}
			return a;
		}

		private static double[] delta(int n)
		{
			double[] d = new double[n];
			d[n / 2] = 1.0;
			return d;
		}

		public static object lowpass(object f_, object n_, object w)
		{
			double f = K.freq(f_, 1u);
			return fir(K.sinc(f, taps(n_, 2u, false)), w, 3u);
		}

		public static object highpass(object f_, object n_, object w)
		{
			double f = K.freq(f_, 1u);
			int n = taps(n_, 2u, true);
			return fir(minus(delta(n), K.sinc(f, n)), w, 3u);
		}

		public static object bandpass(object f1_, object f2_, object n_, object w)
		{
			double f1 = K.freq(f1_, 1u), f2 = band(f1, f2_);
			int n = taps(n_, 3u, false);
			return fir(minus(K.sinc(f2, n), K.sinc(f1, n)), w, 4u);
		}

		public static object bandstop(object f1_, object f2_, object n_, object w)
		{
			double f1 = K.freq(f1_, 1u), f2 = band(f1, f2_);
			int n = taps(n_, 3u, true);
			return fir(minus(delta(n), minus(K.sinc(f2, n), K.sinc(f1, n))), w, 4u);
		}

		private static double band(double f1, object f2_)
		{
			double f2 = K.freq(f2_, 2u);
			if (f2 <= f1)
			{
				AppException.Raise("must be above the lower edge", 2u);
			}
			return f2;
		}

		/// <summary>
		/// The equiripple FIR of n taps by the Remez exchange: bands holds pairs of band edges
		/// (0 to 0.5), gains and weights one value per band.
		/// </summary>
		public static object remez(object n_, object bands_, object gains_, object weights_)
		{
			int n = taps(n_, 1u, false);
			K.enough(n, 3, 1u);
			double[] edges = K.rvec(bands_, 2u), gains = K.rvec(gains_, 3u), wts = K.rvec(weights_, 4u);
			int nb = edges.Length / 2;
			if (edges.Length % 2 != 0 || nb < 1)
			{
				AppException.Raise("must hold pairs of band edges", 2u);
			}
			for (int i = 0; i < edges.Length; i++)
			{
				if (edges[i] < 0 || edges[i] > 0.5 || (i > 0 && edges[i] <= edges[i - 1]))
				{
					AppException.Raise("must rise from 0 to 0.5", 2u);
				}
			}
			if (gains.Length != nb)
			{
				AppException.Raise("must have one value per band", 3u);
			}
			if (wts.Length != nb)
			{
				AppException.Raise("must have one value per band", 4u);
			}
			return K.col(K.remez(n, edges, gains, wts));
		}

		// ---- IIR design ----

		public static object butter(object n_)
		{
			int n = taps(n_, 1u, false);
			List<Complex> p = new List<Complex>();
			for (int k = 1; k <= n; k++)
			{
				p.Add(Complex.Exp(new Complex(0, Math.PI * (2 * k + n - 1) / (2 * n))));
			}
			return K.prototype(p, new Complex[0], 1.0);
		}

		private static List<Complex> chebpoles(int n, double eps)
		{
			double mu = K_asinh(1 / eps) / n;
			List<Complex> p = new List<Complex>();
			for (int k = 1; k <= n; k++)
			{
				double t = Math.PI * (2 * k - 1) / (2 * n);
				p.Add(new Complex(-Math.Sinh(mu) * Math.Sin(t), Math.Cosh(mu) * Math.Cos(t)));
			}
			return p;
		}

		private static double K_asinh(double x) { return Math.Log(x + Math.Sqrt(x * x + 1)); }

		/// <summary>The Chebyshev type I prototype of order n and passband ripple factor eps.</summary>
		public static object cheby(object n_, object eps_)
		{
			int n = taps(n_, 1u, false);
			double eps = K.real(eps_, 2u);
			if (eps <= 0)
			{
				AppException.Raise("must be positive", 2u);
			}
			return K.prototype(chebpoles(n, eps), new Complex[0], n % 2 == 1 ? 1.0 : 1 / Math.Sqrt(1 + eps * eps));
		}

		/// <summary>The Chebyshev type I prototype of order n and passband ripple r dB.</summary>
		public static object cheby1(object n_, object r_)
		{
			double r = K.real(r_, 2u);
			if (r <= 0)
			{
				AppException.Raise("must be positive", 2u);
			}
			return cheby(n_, new NumVal(Math.Sqrt(Math.Pow(10, r / 10) - 1)));
		}

		/// <summary>The Chebyshev type II prototype of order n, stopband attenuation a dB from ws rad/s.</summary>
		public static object cheby2(object n_, object a_, object ws_)
		{
			int n = taps(n_, 1u, false);
			double a = K.real(a_, 2u), ws = K.real(ws_, 3u);
			if (a <= 0)
			{
				AppException.Raise("must be positive", 2u);
			}
			if (ws <= 0)
			{
				AppException.Raise("must be positive", 3u);
			}
			List<Complex> q = chebpoles(n, 1 / Math.Sqrt(Math.Pow(10, a / 10) - 1)), z = new List<Complex>();
			for (int k = 0; k < n; k++)
			{
				q[k] = ws / q[k];
				if (2 * k + 1 != n)
				{
					z.Add(new Complex(0, ws / Math.Cos(Math.PI * (2 * k + 1) / (2 * n))));
				}
			}
			return K.prototype(q, z, 1.0);
		}

		/// <summary>The Bessel prototype of order n whose group delay at 0 is d seconds.</summary>
		public static object bessel(object n_, object d_)
		{
			int n = taps(n_, 1u, false);
			double d = K.real(d_, 2u);
			if (d <= 0)
			{
				AppException.Raise("must be positive", 2u);
			}
			MatVal m = new MatVal(n + 1, 2);
			double c = 1.0;
			for (int k = n; k >= 0; k--)
			{
				if (k < n)
				{
					c *= (double)(2 * n - k) * (k + 1) / (2.0 * (n - k));
				}
				m.set_real(k, 1, c * Math.Pow(d, k));
			}
			m.set_real(0, 0, m.get_real(0, 1));
			return m;
		}

		public static object iirlow(object proto, object f_) { return K.digital(proto, 0, K.freq(f_, 2u), 0, 1u); }

		public static object iirhigh(object proto, object f_) { return K.digital(proto, 1, K.freq(f_, 2u), 0, 1u); }

		public static object iirpass(object proto, object f1_, object f2_)
		{
			double f1 = K.freq(f1_, 2u), f2 = K.freq(f2_, 3u);
			if (f2 <= f1)
			{
				AppException.Raise("must be above the lower edge", 3u);
			}
			return K.digital(proto, 2, f1, f2, 1u);
		}

		public static object iirstop(object proto, object f1_, object f2_)
		{
			double f1 = K.freq(f1_, 2u), f2 = K.freq(f2_, 3u);
			if (f2 <= f1)
			{
				AppException.Raise("must be above the lower edge", 3u);
			}
			return K.digital(proto, 3, f1, f2, 1u);
		}

		// ---- filtering ----

		/// <summary>The first n points of the output of filter h for input x (zeros after x).</summary>
		public static object response(object x_, object h, object n_)
		{
			double[] x = K.rvec(x_, 1u);
			int n = K.gz(n_, 3u);
			double[] u = new double[Math.Max(n, x.Length)];
			Array.Copy(x, u, x.Length);
			double[] y = K.filter(K.sections(h, 2u), u), r = new double[n];
			Array.Copy(y, r, n);
			return K.col(r);
		}

		/// <summary>The complex gain of filter h at f cycles per sample (a scalar or a vector of them).</summary>
		public static object gain(object h, object f_)
		{
			List<double[][]> s = K.sections(h, 1u);
			if (f_ is NumVal)
			{
				Complex g = K.gain(s, K.real(f_, 2u));
				return new NumVal(g.Real, g.Imaginary);
			}
			double[] f = K.rvec(f_, 2u);
			Complex[] r = new Complex[f.Length];
			for (int i = 0; i < f.Length; i++)
			{
				r[i] = K.gain(s, f[i]);
			}
			return K.col(r);
		}

		/// <summary>Filters forwards, then backwards: no phase shift.</summary>
		public static object filtfilt(object x_, object h)
		{
			double[] x = K.rvec(x_, 1u);
			List<double[][]> s = K.sections(h, 2u);
			double[] y = K.filter(s, x);
			Array.Reverse(y);
			y = K.filter(s, y);
			Array.Reverse(y);
			return K.col(y);
		}

		/// <summary>FIR filtering by overlap-add of transforms of m points (default the power of 2 at least twice the taps).</summary>
		public static object fftfilt(object x_, object h_, object m_)
		{
			double[] x = K.rvec(x_, 1u), h = K.rvec(h_, 2u);
			K.enough(h.Length, 1, 2u);
			int m = 2;
			if (m_ == null)
			{
				while (m < 2 * h.Length)
				{
					m *= 2;
				}
			}
			else
			{
				m = K.gz(m_, 3u);
				if (m < h.Length + 1)
				{
					AppException.Raise("must be longer than the filter", 3u);
				}
			}
			int block = m - h.Length + 1;
			Complex[] hf = new Complex[m];
			for (int i = 0; i < h.Length; i++)
			{
				hf[i] = h[i];
			}
			hf = K.dft(hf, -1, 1.0);
			double[] y = new double[x.Length];
			for (int start = 0; start < x.Length; start += block)
			{
				Complex[] seg = new Complex[m];
				for (int i = 0; i < block && start + i < x.Length; i++)
				{
					seg[i] = x[start + i];
				}
				seg = K.dft(seg, -1, 1.0);
				for (int k = 0; k < m; k++)
				{
					seg[k] *= hf[k];
				}
				seg = K.dft(seg, 1, 1.0 / m);
				for (int i = 0; i < m && start + i < x.Length; i++)
				{
					y[start + i] += seg[i].Real;
				}
			}
			return K.col(y);
		}

		// ---- spectra ----

		/// <summary>The power spectrum (Welch): segments of n points overlapping by the fraction r.</summary>
		public static object pspectrum(object x_, object n_, object r_, object w)
		{
			double[] x = K.rvec(x_, 1u);
			int n = K.gz(n_, 2u);
			double u;
			List<Complex[]> s = K.segments(x, n, K.real(r_, 3u), w, n, 4u, out u);
			double[] p = new double[n / 2 + 1];
			foreach (Complex[] f in s)
			{
				for (int k = 0; k < p.Length; k++)
				{
					p[k] += f[k].Magnitude * f[k].Magnitude / (u * s.Count);
				}
			}
			return K.col(p);
		}

		private static Complex[][] cross(object x_, object y_, object n_, object r_, object w, uint warg)
		{
			double[] x = K.rvec(x_, 1u), y = K.rvec(y_, 2u);
			same(x, y);
			int n = K.gz(n_, 3u);
			double r = K.real(r_, 4u), u;
			List<Complex[]> sx = K.segments(x, n, r, w, n, warg, out u), sy = K.segments(y, n, r, w, n, warg, out u);
			Complex[][] p = { new Complex[n / 2 + 1], new Complex[n / 2 + 1], new Complex[n / 2 + 1] };
			for (int i = 0; i < sx.Count; i++)
			{
				for (int k = 0; k <= n / 2; k++)
				{
					p[0][k] += Complex.Conjugate(sx[i][k]) * sy[i][k] / (u * sx.Count);
					p[1][k] += sx[i][k].Magnitude * sx[i][k].Magnitude / (u * sx.Count);
					p[2][k] += sy[i][k].Magnitude * sy[i][k].Magnitude / (u * sx.Count);
				}
			}
			return p;
		}

		/// <summary>The cross spectrum of x and y (Welch).</summary>
		public static object cspectrum(object x, object y, object n, object r, object w)
		{
			return K.col(cross(x, y, n, r, w, 5u)[0]);
		}

		/// <summary>The magnitude-squared coherence |Pxy|^2 / (Pxx Pyy).</summary>
		public static object coherence(object x, object y, object n, object r, object w)
		{
			return K.col(coh(cross(x, y, n, r, w, 5u), false));
		}

		/// <summary>The signal-to-noise ratio of y against x: coherence / (1 - coherence).</summary>
		public static object snr(object x, object y, object n, object r, object w)
		{
			return K.col(coh(cross(x, y, n, r, w, 5u), true));
		}

		private static double[] coh(Complex[][] p, bool ratio)
		{
			double[] c = new double[p[0].Length];
			for (int k = 0; k < c.Length; k++)
			{
				double d = p[1][k].Real * p[2][k].Real;
				c[k] = d == 0 ? 0.0 : p[0][k].Magnitude * p[0][k].Magnitude / d;
				if (ratio)
				{
					c[k] = c[k] >= 1 ? double.PositiveInfinity : c[k] / (1 - c[k]);
				}
			}
			return c;
		}

		/// <summary>
		/// The short-time transform: one column of n/2 + 1 bins per segment of n points
		/// (default 64 or fewer) overlapping by the fraction r (default 0.5).
		/// </summary>
		public static object stft(object x_, object n_, object r_, object w)
		{
			double[] x = K.rvec(x_, 1u);
			int n = n_ == null ? Math.Min(64, x.Length) : K.gz(n_, 2u);
			double r = r_ == null ? 0.5 : K.real(r_, 3u), u;
			return columns(K.segments(x, n, r, w, n, 4u, out u), n / 2 + 1, false);
		}

		/// <summary>The power of the segments of n points each transformed over m >= n points.</summary>
		public static object timefreq(object x_, object n_, object r_, object m_, object w)
		{
			double[] x = K.rvec(x_, 1u);
			int n = K.gz(n_, 2u), m = K.gz(m_, 4u);
			if (m < n)
			{
				AppException.Raise("must be at least the segment length", 4u);
			}
			double u;
			return columns(K.segments(x, n, K.real(r_, 3u), w, m, 5u, out u), m / 2 + 1, true);
		}

		/// <summary>The circular cross-correlations (lags 0..n-1) of each pair of segments of x and y.</summary>
		public static object timecorr(object x_, object y_, object n_, object r_, object w)
		{
			double[] x = K.rvec(x_, 1u), y = K.rvec(y_, 2u);
			same(x, y);
			int n = K.gz(n_, 3u);
			double r = K.real(r_, 4u), u;
			List<Complex[]> sx = K.segments(x, n, r, w, n, 5u, out u), sy = K.segments(y, n, r, w, n, 5u, out u);
			for (int i = 0; i < sx.Count; i++)
			{
				for (int k = 0; k < n; k++)
				{
					sx[i][k] = Complex.Conjugate(sx[i][k]) * sy[i][k];
				}
				sx[i] = K.cplx(K.re(K.dft(sx[i], 1, 1.0 / n)));
			}
			return columns(sx, n, false);
		}

		private static MatVal columns(List<Complex[]> s, int rows, bool power)
		{
			Complex[] a = new Complex[rows * s.Count];
			for (int c = 0; c < s.Count; c++)
			{
				for (int i = 0; i < rows; i++)
				{
					Complex v = s[c][i];
					a[c * rows + i] = power ? v.Magnitude * v.Magnitude : v;
				}
			}
			return K.mat(a, rows, s.Count);
		}
	}
}
