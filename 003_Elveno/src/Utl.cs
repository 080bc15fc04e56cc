// A value as the math functions hand it round (what Function.Call returns).
global using Value = System.Object;

using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	/// <summary>
	/// Argument checks of the plot functions: each returns the argument in the form asked for, or
	/// raises an error naming argument arg.
	/// </summary>
	public static class Utl
	{
		public static MatVal as_matrix(object v) { return as_matrix(v, uint.MaxValue); }

		public static MatVal as_matrix(object v, uint arg)
		{
			DimVal d = v as DimVal;
			if ((object)d == null)
				AppException.Raise("must be matrix", arg);
			return d.asMatrix(arg);
		}

		public static MatVal as_rmatrix(object v)
		{
			MatVal m = as_matrix(v);
			m.assertRealMatrix(uint.MaxValue);
			return m;
		}

		public static MatVal as_rvector(object v)
		{
			MatVal m = as_matrix(v);
			m.assertRealVector(uint.MaxValue);
			return m;
		}

		public static MatVal as_ivector(object v)
		{
			MatVal m = as_rvector(v);
			for (int i = 0; i < m.Rows; i++)
				if (m.get_real(i) != Math.Floor(m.get_real(i)))
					AppException.Raise("must be integer");
			return m;
		}

		/// <summary>
		/// The number v, or the one element of a 1 by 1 matrix; null when v is neither.
		/// </summary>
		public static NumVal as_scalar(object v)
		{
			MatVal m = v as MatVal;
			return (m != null && m.IsScalarMatrix ? m.get(0) : v) as NumVal;
		}

		public static double as_real(object v) { return as_real(v, uint.MaxValue); }

		public static double as_real(object v, uint arg)
		{
			DimVal d = v as DimVal;
			if ((object)d == null)
				AppException.Raise("must be real", arg);
			return d.asReal(arg);
		}

		public static double as_preal(object v, uint arg)
		{
			double r = as_real(v, arg);
			if (!(r > 0))
				AppException.Raise("must be positive", arg);
			return r;
		}

		public static double as_nnreal(object v, uint arg)
		{
			double r = as_real(v, arg);
			if (!(r >= 0))
				AppException.Raise("must be nonnegative", arg);
			return r;
		}

		public static uint as_pint(object v, uint arg)
		{
			double r = as_real(v, arg);
			if (!(r >= 1) || r != Math.Floor(r) || r > uint.MaxValue)
				AppException.Raise("must be positive integer", arg);
			return (uint)r;
		}
	}
}
