/*
 * Shared numeric helpers for plotting: MARKER and NEG_MARKER are sentinel values for unset or
 * failed results, and Evaluate turns failing calls into the negative marker. The check helpers
 * reduce arguments to doubles while folding their dimensions into a running Dim, and FixOutliers
 * picks display bounds by a median-absolute-deviation rule.
 */
using System;

using Mcd;
using Mpl.Run;

namespace Elveno
{
	internal static class Util
	{
		internal static readonly double MARKER = 2e+307;
		internal static readonly double NEG_MARKER = -MARKER;

		internal static readonly NumVal VAL_NEG_MARKER = new NumVal(NEG_MARKER);

		internal static bool FuzzyEquals(double val, double tst)
		{
			// The tolerance is relative, so a zero tst needs an exact match.
			return Math.Abs(val - tst) <= 1e-10 * Math.Abs(tst);
		}

		internal static bool SameSign(double a, double b)
		{
			// Zero counts as matching either sign.
			if ((a > 0 && b > 0) || (a < 0 && b < 0) || a == 0 || b == 0)
				return true;
			else
				return false;
		}

		internal static double Round(double val, double delta)
		{
			// Snaps to an integer within delta/2: val 2.96 with delta 0.1 gives 3, while 2.9 stays
			// 2.9.
			double i = Math.Floor(val);
			if (val == i)
				return val;
			if (val - i < delta/2)
				return i;
			if ((i += 1.0) - val < delta/2)
				return i;
			return val;
		}

		internal static double ToDouble(object obj)
		{
			return ToDouble(obj, -1);
		}

		internal static double ToDouble(object obj, int paramno)
		{
			if (obj == null)
				return Util.MARKER;

			NumVal num = obj as NumVal;
			// A null argument gives MARKER; non-numbers and values whose IsReal is not 1 raise for
			// a numbered parameter, or yield MARKER when paramno is negative.
			if (num == null || ((DimVal)num).IsReal != 1)
				if (paramno >= 0)
					AppException.Raise("must be scalar", (uint)paramno);
				else
					return Util.MARKER;
			return num.Real;
		}
		
		internal static object Evaluate(Function lambda)
		{
			try {
				return lambda.Call_0<object>();
			} catch {
				return VAL_NEG_MARKER;
			}
		}
		
		internal static object Evaluate(Function lambda, object arg)
		{
			try {
				return lambda.Call(arg);
			} catch {
				return VAL_NEG_MARKER;
			}
		}
		
		internal static object Evaluate(Function lambda, object[] args)
		{
			try {
				return ((DimVal)lambda).Apply(args);
			} catch {
				return VAL_NEG_MARKER;
			}
		}
		
		internal static double Evaluate(Function lambda, double arg)
		{
			return ToDouble(Evaluate(lambda, (object)new NumVal(arg)));
		}
		
		internal static bool IsPureReal(NumVal num)
		{
			double imag = num.Imag;
			if (imag == 0)
				return true;
			num_val mod = new num_val(0.0);
			CoreExports.mcabs(ref mod, ref num.Data);
			double rmod = mod.rp;
			// Tiny imaginary parts are ignored: the value counts as real when |imag| is at most
			// 1e-10 times the result of mcabs.
			return (Math.Abs(imag)/rmod <= 1e-10) ? true : false;
		}

		internal static void CheckDim(object val, int tag, ref Dim dim)
		{
			DimVal arg = val as DimVal;
			if (arg == null)
				return;
			dim = Dim.Eq(dim, arg.m_dim);
		}

		internal static double CheckValue(object val, int tag, ref Dim dim)
		{
			double ret = Util.NEG_MARKER;
			
			NumVal num = val as NumVal;
			if (num == null)
			{
				if (val is MatVal)
					AppException.Raise("must be scalar", (uint)tag);
			}
			else if (IsPureReal(num))
			{
				ret = num.Real;
			}
			CheckDim(val, tag, ref dim);
			
			return ret;
		}

		internal static double CheckLimit(object o, bool isAuto, ref Dim dim)
		{
			if (isAuto) return Util.MARKER;
			
			object[] n = o as object[];
			if (n == null || n.Length != 2)
				AppException.Raise("unknown error");
			
			int tag = (int)n[1];
			object limitVal = n[0];
			double ret = (double)Utl.as_real(limitVal, (uint)tag);
			
			CheckDim(limitVal, tag, ref dim);
			
			return ret;
		}

		internal static bool IsFinite(double x)
		{
			return !MatVal.IsPtrNan(ref x) && !Double.IsInfinity(x) && !Double.IsNaN(x);
		}

		internal static bool IsBad(double real, bool log)
		{
			return (log && real <= 0) || real == NEG_MARKER || !IsFinite(real);
		}

		internal static double Median(double[] values, int n)
		{
			Array.Sort(values, 0, n);
			// Sorts the first n items in place and averages the two middle ones: n 4 uses indices
			// 1 and 2, and n 5 uses index 2 twice.
			return (values[(n + 1) / 2 - 1] + values[(n + 2) / 2 - 1]) / 2;
		}

		internal static void FixOutliers(double[] values, int n, ref double lowerBound, ref double upperBound)
		{
			double median;
			FixOutliers(values, n, ref lowerBound, ref upperBound, out median);
		}

		internal static void FixOutliers(double[] values, int n, ref double lowerBound, ref double upperBound, out double median)
		{
			// Median sorts values, so values[0] and values[n-1] below are the minimum and maximum.
			median = Median(values, n);
			
			double[] delta = new double[n];
			for (int i = 0; i < n; i++)
			{
				delta[i] = Math.Abs(values[i] - median);
			}
			
			const double k = 25;
			double Mad = Median(delta, n);
			Mad *= k;

			lowerBound = values[0];
			upperBound = values[n - 1];

			double lowerThreshold = median - Mad;
			double upperThreshold = median + Mad;

			// Example: median 10 and MAD 0.4 give thresholds 0 and 20; data from 1 to 100 spans
			// 99, a ratio of about 0.2, so the bounds clamp to 1 and 20. A ratio above 0.28 keeps
			// the raw extremes.
			if ((upperBound - lowerBound) > (upperThreshold - lowerThreshold) &&
			    (upperThreshold - lowerThreshold) / (upperBound - lowerBound) > .28)
			    return;

			lowerBound = Math.Max(lowerThreshold, lowerBound);
			upperBound = Math.Min(upperThreshold, upperBound);
		}
	}
}
