/*
 * Validates script arguments for interpolation and bracketed root finding, then passes the
 * unpacked values to Module1 routines. Each bad argument raises an AppException tagged with its
 * position. root_bracket also merges the units of its two real bounds, so the returned number
 * carries them.
 */
using Mpl.Run;
using Mcd;

namespace Elveno
{
	public partial struct Fitting
	{
		public static object interp(object a, object b, object f, object m)
		{
			string text = "must be vector";
			MatVal matVal = a as MatVal;
			// A matrix with more than one column fails here as argument 1; m is passed through
			// with no check.
			if ((object)matVal == null || matVal.Cols != 1)
			{
				AppException.Raise(text, 1u);
			}
			string text2 = "must be real matrix";
			MatVal matVal2 = b as MatVal;
			if ((object)matVal2 == null || !matVal2.IsRealMatrixMixed)
			{
				AppException.Raise(text2, 2u);
			}
			string text3 = "must be real matrix";
			MatVal matVal3 = f as MatVal;
			if ((object)matVal3 == null || !matVal3.IsRealMatrix)
			{
				AppException.Raise(text3, 3u);
			}
			return global::Module1.interp(matVal, matVal2, matVal3, m);
		}

		public static object root_bracket(double a, Function b, object f, object m)
		{
			double num3;
			double num2;
			Dim dim;
			string text = "must be real";
			if (f != null && ((DimVal)f).IsReal != 0)
			{
				num3 = ((DimVal)f).asReal();
			}
			else
			{
				AppException.Raise(text, 3u);
				num3 = 0.0;
			}
			string text2 = "must be real";
			if (m != null && ((DimVal)m).IsReal != 0)
			{
				num2 = ((DimVal)m).asReal();
			}
			else
			{
				AppException.Raise(text2, 4u);
				num2 = 0.0;
			}
			Dim mDim = ((DimVal)m).m_dim;
			Dim mDim2 = ((DimVal)f).m_dim;
			// The reference comparison skips Dim.Eq when both bounds share one Dim object;
			// otherwise Dim.Eq reconciles the two, reporting argument 4 on failure.
			if ((object)mDim2 != (object)mDim)
			{
				dim = Dim.Eq(mDim2, mDim, 4u);
			}
			else
			{
				dim = mDim2;
			}
			double num5 = global::Module1.zriddr(a, b, num3, num2);
			return new NumVal(num5, 0.0, dim);
		}
	}
}
