/*
 * Designs equiripple FIR taps by Remez exchange: it builds a dense grid over the bands in x =
 * cos(2 pi f), starts from evenly spaced trial extremes and repeats the exchange. Each pass solves
 * for the levelled error delta, interpolates the amplitude through r of the extremes and picks new
 * alternating error peaks. It stops when the set repeats, the peaks match delta, or too few peaks
 * remain. The final amplitude is sampled around the circle with linear phase and
 * inverse-transformed; bary and interp supply the interpolation.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Mpl.Run;

internal partial class Module1
{
	/// <summary>
	/// The n taps of the equiripple FIR by the Parks-McClellan (Remez exchange) algorithm. The
	/// amplitude is a cosine series in x = cos(2 pi f), times cos(pi f) for an even n; it is
	/// interpolated through the trial extremes in barycentric form, and the taps are the inverse
	/// transform of its n samples around the circle.
	/// </summary>
	internal static double[] remez(int n, double[] edges, double[] gains, double[] wts)
	{
		bool even = n % 2 == 0;
		// r counts the cosine terms, so n = 7 and n = 8 both give r = 4.
		int r = even ? n / 2 : (n + 1) / 2;
		List<double> gf = new List<double>(), gd = new List<double>(), gw = new List<double>();
		List<int> gb = new List<int>();
		double total = 0;
		for (int b = 0; b < edges.Length / 2; b++)
		{
			total += edges[2 * b + 1] - edges[2 * b];
		}
		for (int b = 0; b < edges.Length / 2; b++)
		{
			double lo = edges[2 * b], hi = edges[2 * b + 1];
			// For an even n, gains are divided by cos(pi f), which is zero at 0.5, so the band
			// stops just short of it.
			if (even && hi > 0.5 - 1e-4)
			{
				hi = 0.5 - 1e-4;
			}
			// About 16(r + 1) grid points in all, shared by band width: with r = 4, a band with
			// half the total width gets 40 points.
			int pts = Math.Max(2, (int)Math.Ceiling(16 * (r + 1) * (hi - lo) / total));
			for (int i = 0; i < pts; i++)
			{
				double f = lo + (hi - lo) * i / (pts - 1), q = even ? Math.Cos(Math.PI * f) : 1.0;
				gf.Add(f);
				gd.Add(gains[b] / q);
				gw.Add(wts[b] * q);
				gb.Add(b);
			}
		}
		int m = gf.Count;
		if (m < r + 1)
		{
			AppException.Raise("too many taps for the bands", 1u);
		}
		double[] x = new double[m];
		for (int i = 0; i < m; i++)
		{
			x[i] = Math.Cos(2 * Math.PI * gf[i]);
		}
		int[] ext = new int[r + 1];
		for (int i = 0; i <= r; i++)
		{
			// With m = 100 and r = 4 the starting indices are 0, 24, 49, 74 and 99.
			ext[i] = (int)((long)i * (m - 1) / r);
		}
		double[] xs = null, cs = null, ws = null;
		for (int it = 0; it < 60; it++)
		{
			double[] bw = bary(x, ext, ext.Length);
			double num = 0, den = 0;
			for (int i = 0; i <= r; i++)
			{
				num += bw[i] * gd[ext[i]];
				den += bw[i] * (i % 2 == 0 ? 1 : -1) / gw[ext[i]];
			}
			// The ratio of the two barycentric sums is the error that alternates in sign with
			// equal size on the current r + 1 extremes.
			double delta = num / den;
			xs = new double[r];
			cs = new double[r];
			for (int i = 0; i < r; i++)
			{
				xs[i] = x[ext[i]];
				cs[i] = gd[ext[i]] - (i % 2 == 0 ? 1 : -1) * delta / gw[ext[i]];
			}
			ws = bary(x, ext, r);
			double[] e = new double[m];
			for (int i = 0; i < m; i++)
			{
				e[i] = gw[i] * (gd[i] - interp(xs, cs, ws, x[i]));
			}
			List<int> cand = new List<int>();
			for (int i = 0; i < m; i++)
			{
				bool left = i == 0 || gb[i - 1] != gb[i], right = i == m - 1 || gb[i + 1] != gb[i];
				double a = Math.Abs(e[i]);
				// Band edges need only beat their inner neighbour, while interior points must be
				// nonzero local peaks.
				if ((left || a >= Math.Abs(e[i - 1])) && (right || a >= Math.Abs(e[i + 1])) && (left || right || a > 0))
				{
					// Neighbouring peaks of one sign collapse into the larger, so the list
					// alternates.
					if (cand.Count > 0 && Math.Sign(e[cand[cand.Count - 1]]) == Math.Sign(e[i]))
					{
						if (a > Math.Abs(e[cand[cand.Count - 1]]))
						{
							cand[cand.Count - 1] = i;
						}
					}
					else
					{
						cand.Add(i);
					}
				}
			}
			while (cand.Count > r + 1)
			{
				// The smaller end is dropped until r + 1 remain.
				cand.RemoveAt(Math.Abs(e[cand[0]]) < Math.Abs(e[cand[cand.Count - 1]]) ? 0 : cand.Count - 1);
			}
			if (cand.Count < r + 1)
			{
				// Too few alternations: the previous interpolant is kept.
				break;
			}
			double emax = 0;
			foreach (int i in cand)
			{
				emax = Math.Max(emax, Math.Abs(e[i]));
			}
			bool same = true;
			for (int i = 0; i <= r; i++)
			{
				same &= cand[i] == ext[i];
			}
			ext = cand.ToArray();
			if (same || emax - Math.Abs(delta) <= 1e-9 * Math.Max(1.0, emax))
			{
				break;
			}
		}
		Complex[] a2 = new Complex[n];
		for (int k = 0; k < n; k++)
		{
			// The amplitude is even about 0.5, so f folds into [0, 0.5].
			double f = (double)k / n, fr = Math.Min(f, 1 - f), amp = interp(xs, cs, ws, Math.Cos(2 * Math.PI * fr));
			if (even)
			{
				amp *= Math.Cos(Math.PI * f);
			}
			// The phase delays by (n - 1) / 2 samples, making the taps symmetric.
			a2[k] = amp * Complex.Exp(new Complex(0, -Math.PI * f * (n - 1)));
		}
		return re(dft(a2, 1, 1.0 / n));
	}

	/// <summary>The barycentric weights of the first count points x[ext[i]].</summary>
	private static double[] bary(double[] x, int[] ext, int count)
	{
		double[] w = new double[count];
		for (int i = 0; i < count; i++)
		{
			double p = 1.0;
			for (int j = 0; j < count; j++)
			{
				if (j != i)
				{
					// The factor 2 scales every weight by 2^(count - 1), which cancels in both the
					// delta ratio and interp.
					p *= 2 * (x[ext[i]] - x[ext[j]]);
				}
			}
			w[i] = 1 / p;
		}
		return w;
	}

	private static double interp(double[] xs, double[] cs, double[] ws, double x)
	{
		double num = 0, den = 0;
		for (int i = 0; i < xs.Length; i++)
		{
			double d = x - xs[i];
			// At a node the weighted sum would divide by zero, so the node value is returned.
			if (Math.Abs(d) < 1e-15)
			{
				return cs[i];
			}
			num += ws[i] / d * cs[i];
			den += ws[i] / d;
		}
		return num / den;
	}
}
