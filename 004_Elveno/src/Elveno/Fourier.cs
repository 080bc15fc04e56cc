using System;
using System.Numerics;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	/// <summary>
	/// The Fourier and wavelet transforms that the function table binds. fft, ifft, cfft and
	/// icfft scale by 1/sqrt(n) and go from time to frequency with exp(+2 pi i jk/n); FFT, IFFT,
	/// CFFT, ICFFT and the general gfft family scale the forward transform by 1/n and use
	/// exp(-2 pi i jk/n). The transforms themselves are MathNet.Numerics' (Module1.dft).
	/// </summary>
	public partial struct Fourier
	{
		/// <summary>The half spectrum (n/2 + 1 bins) of a real vector of an even number of points.</summary>
		private static object forward(object v, int sign, bool unitary)
		{
			double[] x = global::Module1.rvec(v, 1u);
			if (x.Length < 2 || x.Length % 2 != 0)
			{
				AppException.Raise("must have an even number of elements", 1u);
			}
			return global::Module1.col(global::Module1.half(x, sign, unitary ? 1 / Math.Sqrt(x.Length) : 1.0 / x.Length));
		}

		/// <summary>The real vector of 2(m - 1) points from a half spectrum of m bins.</summary>
		private static object inverse(object v, int sign, bool unitary)
		{
			Complex[] u = global::Module1.cvec(v, 1u);
			global::Module1.enough(u.Length, 2, 1u);
			return global::Module1.col(global::Module1.unhalf(u, sign, unitary ? 1 / Math.Sqrt(2 * (u.Length - 1)) : 1.0));
		}

		/// <summary>The transform of a complex vector, or the two-dimensional one of a matrix.</summary>
		private static object complex(object v, int sign, int scaling)
		{
			int rows, cols;
			Complex[] a = global::Module1.cmat(v, 1u, out rows, out cols);
			global::Module1.enough(a.Length, 1, 1u);
			double scale = scaling == 0 ? 1.0 : scaling == 1 ? 1 / Math.Sqrt(a.Length) : 1.0 / a.Length;
			return global::Module1.mat(global::Module1.dft2(a, rows, cols, sign, scale), rows, cols);
		}

		public static object fft(object v) { return forward(v, 1, true); }

		public static object ifft(object v) { return inverse(v, -1, true); }

		public static object FFT(object v) { return forward(v, -1, false); }

		public static object IFFT(object v) { return inverse(v, 1, false); }

		public static object cfft(object v) { return complex(v, 1, 1); }

		public static object icfft(object v) { return complex(v, -1, 1); }

		public static object CFFT(object v) { return complex(v, -1, 2); }

		public static object ICFFT(object v) { return complex(v, 1, 0); }

		/// <summary>The transform of a complex vector of any length (FFT's conventions).</summary>
		public static object gfft(object v)
		{
			Complex[] x = global::Module1.cvec(v, 1u);
			global::Module1.enough(x.Length, 1, 1u);
			return global::Module1.col(global::Module1.dft(x, -1, 1.0 / x.Length));
		}

		public static object gifft(object v)
		{
			Complex[] x = global::Module1.cvec(v, 1u);
			global::Module1.enough(x.Length, 1, 1u);
			return global::Module1.col(global::Module1.dft(x, 1, 1.0));
		}

		/// <summary>The half spectrum of a real vector of any length (FFT's conventions).</summary>
		public static object gfftr(object v)
		{
			double[] x = global::Module1.rvec(v, 1u);
			global::Module1.enough(x.Length, 1, 1u);
			return global::Module1.col(global::Module1.half(x, -1, 1.0 / x.Length));
		}

		public static object gifftr(object v) { return inverse(v, 1, false); }

		// ---- Daubechies 4 wavelet transform ----

		private static readonly double[] D4 = {
			(1 + Math.Sqrt(3)) / (4 * Math.Sqrt(2)), (3 + Math.Sqrt(3)) / (4 * Math.Sqrt(2)),
			(3 - Math.Sqrt(3)) / (4 * Math.Sqrt(2)), (1 - Math.Sqrt(3)) / (4 * Math.Sqrt(2)) };

		/// <summary>
		/// The pyramid of a wavelet filter c over 2^m points: each level leaves the smooth part in
		/// the first half and the detail in the second, down to the coarsest two points.
		/// </summary>
		internal static double[] pyramid(double[] v, double[] c, bool inverse)
		{
			double[] a = (double[])v.Clone();
			int n = a.Length, k = c.Length;
			for (int len = inverse ? (k == 2 ? 2 : 4) : n; inverse ? len <= n : len >= (k == 2 ? 2 : 4); len = inverse ? len * 2 : len / 2)
			{
				double[] t = new double[len];
				int h = len / 2;
				for (int i = 0; i < h; i++)
				{
					for (int j = 0; j < k; j++)
					{
						int s = (2 * i + j) % len;
						double lo = c[j], hi = (j % 2 == 0 ? 1 : -1) * c[k - 1 - j];
						if (inverse)
						{
							t[s] += lo * a[i] + hi * a[h + i];
						}
						else
						{
							t[i] += lo * a[s];
							t[h + i] += hi * a[s];
						}
					}
				}
				Array.Copy(t, a, len);
			}
			return a;
		}

		public static object wave(object v)
		{
			double[] x = global::Module1.rvec(v, 1u);
			global::Module1.pow2(x.Length, 1u);
			return global::Module1.col(pyramid(x, D4, false));
		}

		public static object iwave(object v)
		{
			double[] x = global::Module1.rvec(v, 1u);
			global::Module1.pow2(x.Length, 1u);
			return global::Module1.col(pyramid(x, D4, true));
		}
	}

	/// <summary>The complex transform the vendor library gave: unscaled, exp(-2 pi i jk/n), all n bins.</summary>
	internal static class MKLFourier
	{
		public static object fft(object v)
		{
			return global::Module1.col(global::Module1.dft(global::Module1.cvec(v, 1u), -1, 1.0));
		}
	}
}
