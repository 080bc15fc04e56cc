/*
 * Accumulates axis range statistics point by point through Adjust: overall min and max, plus min1
 * and max1 for trace 0 only. YAxisStats tracks y instead and records which point of trace 0 set
 * each extreme, and Merge folds two stats together.
 */
using System;

namespace Elveno
{
	internal class AxisStats
	{
		public string[] labels;
		public double lowerLimit;
		public double upperLimit;
		public double marker1;
		public double marker2;
		/// <summary>
		/// Infinite seeds let the first Adjust value become both bounds.
		/// </summary>
		public double min = Double.PositiveInfinity;
		public double max = Double.NegativeInfinity;
		public double min1 = Double.PositiveInfinity;
		public double max1 = Double.NegativeInfinity;

		public double QPmin = Util.MARKER;
		public double QPmax = Util.MARKER;

		public virtual void Adjust(double x, double y, int nCurrentTrace, int nCurrentPoint)
		{
			min = Math.Min(x, min);
			max = Math.Max(x, max);
			if (nCurrentTrace == 0)
			{
				min1 = Math.Min(x, min1);
				max1 = Math.Max(x, max1);
			}
		}

		public static AxisStats Merge(AxisStats a, AxisStats b)
		{
			// r aliases a, so a itself receives the merged values.
			AxisStats r = a;

			r.lowerLimit = Math.Min(a.lowerLimit, b.lowerLimit);
			r.upperLimit = Math.Max(a.upperLimit, b.upperLimit);
			r.QPmin = Math.Min(a.QPmin, b.QPmin);
			r.QPmax = Math.Max(a.QPmax, b.QPmax);
			r.min = Math.Min(a.min, b.min);
			r.max = Math.Max(a.max, b.max);
			r.min1 = Math.Min(a.min1, b.min1);
			r.max1 = Math.Max(a.max1, b.max1);

			return a;
		}
	}

	internal class YAxisStats : AxisStats
	{
		public int traces;
		public int nmin1;
		public double nmax1;
		public double median;

		public override void Adjust(double x, double y, int nCurrentTrace, int nCurrentPoint)
		{
			if (nCurrentTrace == 0)
			{
				// Checked before base.Adjust updates min1, so a new extreme is still seen: with
				// min1 5, a y of 3 records this point.
				if (y < min1)
					nmin1 = nCurrentPoint;
				if (y > max1)
					nmax1 = nCurrentPoint;
			}
			// The arguments are swapped, so the inherited fields accumulate y values.
			base.Adjust(y, x, nCurrentTrace, nCurrentPoint);
		}
		
		public double SQmin = Util.MARKER;
		public double SQmax = Util.MARKER;
		public double dataQPmin = Util.MARKER;
		public double dataQPmax = Util.MARKER;
	}
}
