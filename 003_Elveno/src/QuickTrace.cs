/*
 * Samples two parameterised lambdas (lambdaX, lambdaY) at Size evenly spaced parameter values and
 * hands the engine an enumerator of raw (x, y) object pairs. The domain comes from the axis limits
 * or built-in defaults, and auto limits are then shrunk to where both lambdas give valid values.
 * As the engine feeds converted points back through AddPoint, the last four points are tested for
 * a sign pattern that suggests a pole. Where one is found, a point carrying Util.MARKER in one
 * coordinate is inserted or substituted. delta is written only when the enumerator first runs, so
 * the singularity probes depend on enumeration having started.
 */
using System;
using System.Collections.Generic;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	class QuickTrace : Trace
	{
		/// <summary>
		/// 1001 samples give 1000 intervals; for the default linear range -10..10 that is a step of
		/// 0.02.
		/// </summary>
		public static readonly int QUICK_PLOT_POINTS = 1001;
		/// <summary>
		/// Number of extra samples placed inside the middle interval when a suspected singularity
		/// is refined.
		/// </summary>
		static readonly int SAMPLE_POINTS = 4;
		/// <summary>
		/// Recursion depth for HasSingularity; reaching depth 0 counts as a confirmed singularity.
		/// </summary>
		static readonly int SAMPLE_DEPTH = 3;
		private readonly bool parametric;
		private readonly string name;
		/// <summary>
		/// Parameter step between samples, in decades on a log axis. VerifySingularityX/Y use it as
		/// the half-width of their probes.
		/// </summary>
		private double delta;

		public QuickTrace(Trace.Spec spec,
			Mcd.Dim xDim,
			Mcd.Dim yDim, bool parametric)
			: base(spec, xDim, yDim)
		{
			this.parametric = parametric;
			// Null when spec.reserved is not a string.
			this.name = spec.reserved as string;
			this.Size = QUICK_PLOT_POINTS;
		}

		public override void Process(Engine engine, int currentTrace)
		{
			// The iterator is lazy, so domain calculation, the category check and all evaluation
			// happen only when the engine first advances it.
			this.enumerator = PointEnumerator(engine);
			engine.ProcessTrace(this, currentTrace);
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		private bool IsParametric
		{
			get
			{
				return this.parametric;
			}
		}

		private bool IsValidAt(double t)
		{
			double x = Elveno.Util.Evaluate(lambdaX, t);
			if (Elveno.Util.IsBad(x, false))
			{
				return false;
			}
			double y = Elveno.Util.Evaluate(lambdaY, t);
			return !Elveno.Util.IsBad(y, false);
		}

		/// <summary>
		/// Walks Size steps from start by inc, so a negative inc scans downward from the upper
		/// limit. Returns the first index where both lambdas are valid and sets t to it. Returns -1
		/// with t = 0 when none is valid.
		/// </summary>
		private int GetFirstValidX(double start, double inc, out double t)
		{
			for (int i = 0; i < this.Size; i++)
			{
				t = start + i * inc;
				if (IsValidAt(t))
				{
					return i;
				}
			}
			t = 0.0;
			return -1;
		}

		/// <summary>
		/// Moves each auto limit inward to the first valid sample, repeating once with the step
		/// recomputed over the narrower range. The t &lt; xHigh - inc and t &gt;= xLow + inc tests
		/// keep at least one step between the limits. changed is set whenever a valid sample is
		/// found, even if it equals the current limit, so the early break happens only when neither
		/// auto limit finds one.
		/// </summary>
		private void AdjustDomain(AxisOptions axis, ref double xLow, ref double xHigh)
		{
			double t;
			for (int pass = 0; pass < 2; pass++)
			{
				double inc = (xHigh - xLow) / (this.Size - 1);
				bool changed = false;

				if (axis.isLLAuto())
				{
					int i = GetFirstValidX(xLow, inc, out t);
					if (i >= 0)
					{
						if (t < xHigh - inc)
						{
							xLow = t;
							changed = true;
						}
					}
				}

				if (axis.isULAuto())
				{
					int i = GetFirstValidX(xHigh, -inc, out t);
					if (i >= 0)
					{
						if (t >= xLow + inc)
						{
							xHigh = t;
							changed = true;
						}
					}
				}

				if (!changed)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Defaults are -10..10 (linear), 1..10 (log), 0..2π (polar) and 0.1..2π (log polar);
		/// Util.MARKER marks a limit the user left unset.
		/// </summary>
		void CalculateDomain(Engine plot, out double xLow, out double xHigh)
		{
			bool polar = plot.options.isPolar();
			double unspTrueLL;
			if (plot.X.isLog())
			{
				unspTrueLL = polar ? 0.1 : 1.0;
			}
			else
			{
				unspTrueLL = polar ? 0.0 : -10.0;
			}
			double unspTrueUL = polar ? 2 * Math.PI : 10.0;
			double trueLL = unspTrueLL;
			if (plot.X.ll != Util.MARKER)
			{
				trueLL = plot.X.ll;
			}

			double trueUL = unspTrueUL;
			if (plot.X.ul != Util.MARKER)
			{
				trueUL = plot.X.ul;
			}

			xLow = trueLL;
			xHigh = trueUL;
			// Polar and parametric domains are widened to cover the default range. For example,
			// parametric with ll = 2 and ul = 5 gives -10..10, and reversed limits ll = 5, ul = 2
			// give the same -10..10.
			if (polar || this.IsParametric)
			{
				if (trueLL > trueUL)
				{
					xLow = Math.Min(unspTrueLL, trueUL);
					xHigh = Math.Max(trueLL, unspTrueUL);
				}
				else
				{
					xLow = Math.Min(unspTrueLL, trueLL);
					xHigh = Math.Max(trueUL, unspTrueUL);
				}
			}

			this.AdjustDomain(plot.X, ref xLow, ref xHigh);
		}

		System.Collections.Generic.IEnumerator<Pair<object>> PointEnumerator(Engine plot)
		{
			if (plot.X.isCategory() || plot.Y.isCategory())
			{
				AppException.Raise("invalid category plot");
			}

			double xLow;
			double xHigh;
			this.CalculateDomain(plot, out xLow, out xHigh);

			double xLowLog = 0.0;
			double xHighLog = 0.0;
			// On a log axis the samples are evenly spaced in log10; for 1..10 each step is 0.001
			// decade.
			if (plot.X.isLog())
			{
				xLowLog = Math.Log10(xLow);
				xHighLog = Math.Log10(xHigh);
				this.delta = (xHighLog - xLowLog) / (this.Size - 1);
			}
			else
			{
				this.delta = (xHigh - xLow) / (this.Size - 1);
			}

			// One NumVal is reused; each iteration overwrites its rp before both lambdas are
			// evaluated.
			NumVal t = new NumVal();

			for (int i = 0; i < this.Size; i++)
			{
				if (plot.X.isLog())
				{
					t.Data.rp = Math.Pow(10.0, xLowLog + i * this.delta);
				}
				else
				{
					t.Data.rp = Util.Round(xLow + i * this.delta, this.delta);
				}

				object ox = Elveno.Util.Evaluate(lambdaX, t);
				object oy = Elveno.Util.Evaluate(lambdaY, t);

				yield return new Pair<object>(ox, oy);
			}

			yield break;
		}

		/// <summary>
		/// The base call may change the list, so the index is read back afterwards. A bad point
		/// that verifies as a singularity gets MARKER in its other coordinate. For a good point, a
		/// MARKER point found by the four-point test goes to index - 1, between the previous two
		/// points, which is the interval whose midpoint HasSingularity reports.
		/// </summary>
		public override bool AddPoint(double x, double y, AxisOptions X, AxisOptions Y)
		{
			bool rval = base.AddPoint(x, y, X, Y);

			int index = this.Points.Count - 1; // Have to read count again, incase base.AddPoint() decemated list

			bool bad = Util.IsBad(x, false) || Util.IsBad(y, false);
			if (bad)
			{
				if (VerifySingularityY(this.Points[index].x))
				{
					this.Points[index] = new Pair<double>(this.Points[index].x, Util.MARKER);
				}
				else if (VerifySingularityX(this.Points[index].y))
				{
					this.Points[index] = new Pair<double>(Util.MARKER, this.Points[index].y);
				}
			}
			else
			{
				double xsing = 0.0;
				if (HasSingularityY(this.Points, index, ref xsing))
				{
					Pair<double> p = new Pair<double>(xsing, Util.MARKER);
					this.Points.Insert(index - 1, p);
				}
				else
				{
					double ysing = 0.0;
					if (HasSingularityX(this.Points, index, ref ysing))
					{
						Pair<double> p = new Pair<double>(Util.MARKER, ysing);
						this.Points.Insert(index - 1, p);
					}
				}
			}


			return rval;
		}

		/// <summary>
		/// Tests a four-point window for a pole inside its middle interval, with xsing starting at
		/// the midpoint of points 1 and 2. The y steps must be non-zero, the outer two the same
		/// sign and the middle one opposite; for example y = 1, 5, -5, -1 passes. The second
		/// derivatives (dx01, dx23) must then differ in sign, and any evaluation failure counts as
		/// a singularity.
		/// </summary>
		static bool HasSingularity(ArraySegment<Pair<double>> points, Mpl.Run.Function lambda, int depth, ref double xsing)
		{
			xsing = (points.Array[points.Offset + 1].x + points.Array[points.Offset + 2].x) / 2;
			if (depth == 0)
			{
				return true;
			}

			double dy01 = (points.Array[points.Offset + 1].y - points.Array[points.Offset + 0].y);
			double dy12 = (points.Array[points.Offset + 2].y - points.Array[points.Offset + 1].y);
			double dy23 = (points.Array[points.Offset + 3].y - points.Array[points.Offset + 2].y);
			if ((dy23 == 0) || (dy12 == 0) || (dy01 == 0) || !Util.SameSign(dy23, dy01) || Util.SameSign(dy23, dy12))
			{
				return false; // False alarm
			}

			NumVal n = new NumVal(2);
			double dx01, dx23;
			try
			{
				dx23 = Util.ToDouble(Calculus.NthDerivative(lambda, n, new NumVal(points.Array[points.Offset + 2].x)));
				dx01 = Util.ToDouble(Calculus.NthDerivative(lambda, n, new NumVal(points.Array[points.Offset + 1].x)));

				if (Util.SameSign(dx23, dx01) || !Util.SameSign(dy01, dx01) || Util.SameSign(dy23, dx23))
				{
					return false; // Not a singularity
				}
			}
			catch
			{
				return true;
			}

			// Derivative of lambda(x) wrt x indicates a singularity at this location, provide further supporting evidence
			int n2 = SAMPLE_POINTS;
			// With SAMPLE_POINTS = 4 the middle interval is split into 5 sub-steps. trace then
			// holds p0, p1, four new samples, p2 and p3 (8 entries), and each new four-point
			// window is re-tested one level deeper.
			double dxspan = (points.Array[points.Offset + 2].x - points.Array[points.Offset + 1].x) / (n2 + 1);

			int nPts = n2 + 4;
			Pair<double>[] trace = new Pair<double>[nPts];
			trace[0] = points.Array[points.Offset + 0];
			trace[1] = points.Array[points.Offset + 1];
			double xnew;
			for (int i = 2; i < n2 + 2; i++)
			{
				xsing = xnew = trace[i - 1].x + dxspan;
				double ynew = Util.Evaluate(lambda, xnew);
				// A sample that evaluates to MARKER is taken as direct evidence, and xsing is left
				// at that sample.
				if (ynew == Util.MARKER)
				{
					return true;
				}

				trace[i] = new Pair<double>(xnew, ynew);

				// Windows start at i = 3 (trace[0..3]), the first window with four filled entries.
				if ((i > 2) && HasSingularity(new ArraySegment<Pair<double>>(trace, i - 3, 4), lambda, depth - 1, ref xsing))
				{
					return true;
				}
			}

			trace[nPts - 2] = points.Array[points.Offset + 2];
			if (HasSingularity(new ArraySegment<Pair<double>>(trace, nPts - 2 - 3, 4), lambda, depth - 1, ref xsing))
			{
				return true;
			}

			trace[nPts - 1] = points.Array[points.Offset + 3];
			if (HasSingularity(new ArraySegment<Pair<double>>(trace, nPts - 1 - 3, 4), lambda, depth - 1, ref xsing))
			{
				return true;
			}


			return false;
		}

		public bool HasSingularityY(List<Pair<double>> trace, int i, ref double xsing)
		{
			// Needs four points ending at i, and skips windows where any y equals -Util.MARKER.
			if ((i < 3) || (trace[i].y == -Util.MARKER) || (trace[i - 1].y == -Util.MARKER) || (trace[i - 2].y == -Util.MARKER) || (trace[i - 3].y == -Util.MARKER))
			{
				return false;
			}

			Pair<double>[] existing = new Pair<double>[]
			{
				new Pair<double>(trace[i - 3].x, trace[i - 3].y),
				new Pair<double>(trace[i - 2].x, trace[i - 2].y),
				new Pair<double>(trace[i - 1].x, trace[i - 1].y),
				new Pair<double>(trace[i - 0].x, trace[i - 0].y),
			};

			return HasSingularity(new ArraySegment<Pair<double>>(existing), lambdaY, SAMPLE_DEPTH, ref xsing);
		}

		public bool HasSingularityX(List<Pair<double>> trace, int i, ref double ysing)
		{
			if ((i < 3) || (trace[i].x == -Util.MARKER) || (trace[i - 1].x == -Util.MARKER) || (trace[i - 2].x == -Util.MARKER) || (trace[i - 3].x == -Util.MARKER))
			{
				return false;
			}

			// Swaps x and y, so the same test runs on x as a function of y using lambdaX.
			Pair<double>[] existing = new Pair<double>[]
			{
				new Pair<double>(trace[i - 3].y, trace[i - 3].x),
				new Pair<double>(trace[i - 2].y, trace[i - 2].x),
				new Pair<double>(trace[i - 1].y, trace[i - 1].x),
				new Pair<double>(trace[i - 0].y, trace[i - 0].x),
			};

			return HasSingularity(new ArraySegment<Pair<double>>(existing), lambdaX, SAMPLE_DEPTH, ref ysing);
		}

		/// <summary>
		/// Probes lambdaY at x ± delta and x ± delta/2; for example x = 1 and delta = 0.02 give
		/// 0.98, 0.99, 1.01, 1.02. Any NEG_MARKER result rejects the candidate; otherwise the four
		/// samples go through HasSingularityY with i = 3.
		/// </summary>
		public bool VerifySingularityY(double x)
		{
			Pair<double>[] pt = new Pair<double>[]
			{
				new Pair<double>(x - this.delta, Util.MARKER),
				new Pair<double>(x - this.delta * .5, Util.MARKER),
				new Pair<double>(x + this.delta * .5, Util.MARKER),
				new Pair<double>(x + this.delta, Util.MARKER),
			};

			if ((pt[0].y = Elveno.Util.Evaluate(lambdaY, pt[0].x)) == Util.NEG_MARKER)
			{
				return false;
			}
			if ((pt[1].y = Elveno.Util.Evaluate(lambdaY, pt[1].x)) == Util.NEG_MARKER)
			{
				return false;
			}
			if ((pt[2].y = Elveno.Util.Evaluate(lambdaY, pt[2].x)) == Util.NEG_MARKER)
			{
				return false;
			}
			if ((pt[3].y = Elveno.Util.Evaluate(lambdaY, pt[3].x)) == Util.NEG_MARKER)
			{
				return false;
			}
			double x2 = Util.MARKER;
			return this.HasSingularityY(new List<Pair<double>>(pt), 3, ref x2);
		}

		public bool VerifySingularityX(double y)
		{
			Pair<double>[] pt = new Pair<double>[]
			{
				new Pair<double>(Util.MARKER, y - this.delta),
				new Pair<double>(Util.MARKER, y - this.delta * .5),
				new Pair<double>(Util.MARKER, y + this.delta * .5),
				new Pair<double>(Util.MARKER, y + this.delta),
			};

			if ((pt[0].x = Elveno.Util.Evaluate(lambdaX, pt[0].y)) == Util.NEG_MARKER)
			{
				return false;
			}
			if ((pt[1].x = Elveno.Util.Evaluate(lambdaX, pt[1].y)) == Util.NEG_MARKER)
			{
				return false;
			}
			if ((pt[2].x = Elveno.Util.Evaluate(lambdaX, pt[2].y)) == Util.NEG_MARKER)
			{
				return false;
			}
			if ((pt[3].x = Elveno.Util.Evaluate(lambdaX, pt[3].y)) == Util.NEG_MARKER)
			{
				return false;
			}
			double y2 = Util.MARKER;
			return this.HasSingularityX(new List<Pair<double>>(pt), 3, ref y2);
		}
	}
}
