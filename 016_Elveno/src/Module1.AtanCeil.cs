/*
 * Computes element-wise complex inverse hyperbolic tangent, a two-argument routine built on
 * mcatan2, and ceiling (single-argument and two-argument) over scalar NumVal and matrix MatVal
 * values. Entry wrappers check that matrix arguments are single-column vectors, and that paired
 * vectors have equal row counts, then pass them to dispatchers. The dispatchers pick a kernel by
 * whether the matrix holds pointers (HasPtrs) and whether its storage is real-only or complex.
 * Pointer-holding matrices are walked cell by cell, with each cell a scalar or a nested vector
 * that goes back through the same routines, so nesting recurses. Scalar routines and flat-path
 * dispatchers derive the result's Dim and attach it after the kernel returns, and scalar results
 * with an infinite part raise a floating point error.
 */
using System;
using Mcd;

internal partial class Module1
{
	/// <summary>
	/// Walks a's cells column by column and pairs each with the scalar b: scalar cells go to ko and
	/// vector cells go to kc. Each result lands in the same cell of a new matrix shaped like a. A
	/// cell that is neither NumVal nor MatVal raises with argument index 2, and the partly filled
	/// output is returned.
	/// </summary>
	internal static MatVal kg(MatVal a, NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal output = new MatVal(rows, cols);
		object boxedB = b;
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object result;
				object element = a.get___nd4735e3a265e16eee03f5971(row, col);
				NumVal numElement = element as NumVal;
				if (numElement != null)
				{
					NumVal numB = boxedB as NumVal;
					if (numB != null)
					{
						result = ko(numElement, numB);
					}
					else
					{
						MatVal matB = boxedB as MatVal;
						if (matB == null)
						{
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							return output;
						}
						result = jj(matB, numElement);
					}
				}
				else
				{
					MatVal matElement = element as MatVal;
					if (matElement == null)
					{
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						return output;
					}
					NumVal numB = boxedB as NumVal;
					if (numB != null)
					{
						result = kc(matElement, numB);
					}
					else
					{
						MatVal matB = boxedB as MatVal;
						if (matB == null)
						{
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							return output;
						}
						result = kp(matElement, matB);
					}
				}
				output.set___nd4735e3a265e16eee03f5971(row, col, result);
			}
		}
		return output;
	}

	/// <summary>
	/// Pairs a and b cell by cell at the same (row, col), taking the output shape from a alone.
	/// Each of the four scalar/vector combinations goes to its own routine. kc and jj receive the
	/// vector first, so a scalar cell of a with a vector cell of b becomes kc(b, a).
	/// </summary>
	internal static MatVal kj(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal output = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object result;
				object elementB = b.get___nd4735e3a265e16eee03f5971(row, col);
				object elementA = a.get___nd4735e3a265e16eee03f5971(row, col);
				NumVal numA = elementA as NumVal;
				if (numA != null)
				{
					NumVal numB = elementB as NumVal;
					if (numB != null)
					{
						result = kb(numA, numB);
					}
					else
					{
						MatVal matB = elementB as MatVal;
						if (matB == null)
						{
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							return output;
						}
						result = kc(matB, numA);
					}
				}
				else
				{
					MatVal matA = elementA as MatVal;
					if (matA == null)
					{
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						return output;
					}
					NumVal numB = elementB as NumVal;
					if (numB != null)
					{
						result = jj(matA, numB);
					}
					else
					{
						MatVal matB = elementB as MatVal;
						if (matB == null)
						{
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							return output;
						}
						result = kd(matA, matB);
					}
				}
				output.set___nd4735e3a265e16eee03f5971(row, col, result);
			}
		}
		return output;
	}

	/// <summary>
	/// Combines two scalars with mcatan2 into a fresh NumVal. The result is tagged Dim.identity
	/// whatever dims a and b carry, and Dim.Eq is called only when they differ. An infinite real or
	/// imaginary part in the result raises a floating point error.
	/// </summary>
	internal static NumVal ko(NumVal a, NumVal b)
	{
		NumVal numVal = new NumVal();
		Dim dimB = b.m_dim;
		Dim dimA = a.m_dim;
		if (dimA != dimB)
		{
			Dim.Eq(dimA, dimB);
		}
		Dim resultDim = Dim.identity;
		numVal.m_dim = resultDim;
		mcatan2(ref numVal.Data, ref a.Data, ref b.Data);
		if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Requires both arguments to be single-column vectors with equal row counts before delegating
	/// to kq. For example, a 3x1 and a 4x1 raise "array size mismatch" with uint.MaxValue in place
	/// of an argument index.
	/// </summary>
	internal static MatVal kp(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return kq(a, b);
	}

	/// <summary>
	/// Routes flat vectors by storage, where a null m_iarr means real-only data, giving four
	/// kernels for the real/complex pairings. Pointer-holding vectors fall through to kr.
	/// </summary>
	internal static MatVal kq(MatVal a, MatVal b)
	{
		MatVal result;
		if (!a.HasPtrs && !b.HasPtrs)
		{
			MatVal matVal;
			Dim dimB = b.m_dim;
			Dim dimA = a.m_dim;
			if (dimA != dimB)
			{
				Dim.Eq(dimA, dimB);
			}
			Dim resultDim = Dim.identity;
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					matVal = jy(a, b);
				}
				else
				{
					matVal = ks(a, b);
				}
			}
			else
			{
				if (b.m_iarr == null)
				{
					matVal = kt(a, b);
				}
				else
				{
					matVal = ku(a, b);
				}
			}
			// Whatever the kernel returned is retagged with Dim.identity, matching the scalar rule
			// in ko.
			matVal.m_dim = resultDim;
			result = matVal;
		}
		else
		{
			result = kr(a, b);
		}
		return result;
	}

	/// <summary>
	/// Cell-wise path for pointer-holding vectors. Unlike kg and kj, it also requires a nested
	/// matrix cell to be a single column before handing it on. A matrix-matrix pair re-enters kp,
	/// so nested vectors recurse through kp, kq and kr to any depth.
	/// </summary>
	internal static MatVal kr(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal output = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object result;
				object elementB = b.get___nd4735e3a265e16eee03f5971(row, col);
				object elementA = a.get___nd4735e3a265e16eee03f5971(row, col);
				NumVal numA = elementA as NumVal;
				if (numA != null)
				{
					NumVal numB = elementB as NumVal;
					if (numB != null)
					{
						result = ko(numA, numB);
					}
					else
					{
						MatVal matB = elementB as MatVal;
						if (matB == null)
						{
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							return output;
						}
						if (matB.Data.m_cols != 1)
						{
							Mpl.Run.AppException.Raise("must be vector", 2u);
							return output;
						}
						result = jm(matB, numA);
					}
				}
				else
				{
					MatVal matA = elementA as MatVal;
					if (matA == null)
					{
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						return output;
					}
					NumVal numB = elementB as NumVal;
					if (numB != null)
					{
						if (matA.Data.m_cols != 1)
						{
							Mpl.Run.AppException.Raise("must be vector", 2u);
							return output;
						}
						result = ke(matA, numB);
					}
					else
					{
						MatVal matB = elementB as MatVal;
						if (matB == null)
						{
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
							return output;
						}
						result = kp(matA, matB);
					}
				}
				output.set___nd4735e3a265e16eee03f5971(row, col, result);
			}
		}
		return output;
	}

	/// <summary>
	/// Writes the complex inverse hyperbolic tangent of a into res, with separate branches for a
	/// real argument, a purely imaginary one and the general case.
	/// </summary>
	internal static void mcatanh(ref num_val res, ref num_val a)
	{
		double rp = a.rp;
		double ip = a.ip;
		double realPart;
		double imagPart;
		if (ip == 0.0)
		{
			// Magnitudes of 1e153 or more count as non-finite here, and NaN fails both comparisons
			// as well.
			bool finite = -1E+153 < rp && rp < 1E+153;
			bool pole = rp == 1.0 || rp == -1.0;
			if (finite && !pole)
			{
				// Uses atanh(x) = (ln|x+1| - ln|x-1|)/2. For x = 0.5 this is (ln 1.5 - ln 0.5)/2 =
				// ln 3 / 2 ≈ 0.5493. Outside (-1, 1) the same real part holds, and the imaginary
				// part is -π/2 scaled by dj.
				realPart = (Math.Log(Math.Abs(rp + 1.0)) - Math.Log(Math.Abs(rp - 1.0))) * 0.5;
				if (rp > 1.0 || rp < -1.0)
				{
					imagPart = dj(rp, 0.0) * -1.5707963267948966;
				}
				else
				{
					imagPart = 0.0;
				}
			}
			else
			{
				// Reached for x = ±1, which raises "singularity", and for huge or non-finite x,
				// which gives real part 0 and imaginary part -π/2 for non-negative x or +π/2 for
				// negative x.
				if (finite)
				{
					Mpl.Run.AppException.Raise("singularity", uint.MaxValue);
				}
				realPart = 0.0;
				double sign;
				if (rp == 0.0)
				{
					sign = 1.0;
				}
				else if (rp >= 0.0)
				{
					sign = 1.0;
				}
				else
				{
					sign = -1.0;
				}
				imagPart = sign * -1.5707963267948966;
			}
		}
		else if (rp == 0.0)
		{
			// On the imaginary axis atanh(iy) = i·atan(y), so the real part is exactly 0.
			realPart = 0.0;
			imagPart = Math.Atan(ip);
		}
		else
		{
			double absRp = Math.Abs(rp);
			double plusOne = rp + 1.0;
			// Re atanh(z) = ln(((x+1)²+y²)/((x-1)²+y²))/4. Dividing x±1 and y by the larger of |x|
			// and |y| subtracts the same logarithm from both terms. The difference is therefore
			// unchanged, while the squares stay finite for huge inputs.
			if (!(absRp > 1E+153) && !(Math.Abs(ip) > 1E+153))
			{
				double ipSquared = ip * ip;
				double minusOne = rp - 1.0;
				realPart = Math.Log(plusOne * plusOne + ipSquared) - Math.Log(minusOne * minusOne + ipSquared);
			}
			else if (absRp > Math.Abs(ip))
			{
				double scaledPlus = plusOne / rp;
				double scaledIp = ip / rp;
				double scaledMinus = (rp - 1.0) / rp;
				double scaledIpSquared = scaledIp * scaledIp;
				realPart = Math.Log(scaledPlus * scaledPlus + scaledIpSquared) - Math.Log(scaledMinus * scaledMinus + scaledIpSquared);
			}
			else
			{
				// Here |y| dominates, so y/y = 1 stands in for the scaled y² term.
				double scaledPlus = plusOne / ip;
				double scaledMinus = (rp - 1.0) / ip;
				realPart = Math.Log(scaledPlus * scaledPlus + 1.0) - Math.Log(scaledMinus * scaledMinus + 1.0);
			}
			// The 0.25 covers both the halving in atanh and the square inside each logarithm.
			realPart *= 0.25;
			double lowerHalf = hp(ip, 1.0 - rp) * 0.5;
			imagPart = hp(ip, plusOne) * 0.5 + lowerHalf;
		}
		res.rp = realPart;
		res.ip = imagPart;
	}

	/// <summary>
	/// Enforces the column-vector rule for the atanh path before kx.
	/// </summary>
	internal static MatVal kv(MatVal a)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return kx(a);
	}

	/// <summary>
	/// Scalar atanh. A dimensionless argument keeps Dim.identity, and any other dim goes through
	/// Dim.Id(dim, 1u) for the result tag. Infinite parts raise a floating point error.
	/// </summary>
	internal static NumVal kw(NumVal a)
	{
		NumVal numVal = new NumVal();
		Dim dim = a.m_dim;
		Dim resultDim;
		if (dim == Dim.identity)
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		numVal.m_dim = resultDim;
		mcatanh(ref numVal.Data, ref a.Data);
		if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Pointer-holding vectors go cell by cell through ky. Flat ones go to la when real-only
	/// (m_iarr null) or to kz when complex. The unary Dim rule from kw is then attached to
	/// whichever result came back.
	/// </summary>
	internal static MatVal kx(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return ky(mx);
		}
		MatVal result;
		Dim dim = mx.m_dim;
		Dim resultDim;
		if (dim == Dim.identity)
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		if (mx.m_iarr == null)
		{
			result = la(mx);
		}
		else
		{
			result = kz(mx);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Scalar cells become kw results, and single-column matrix cells recurse through kx, so nested
	/// vectors of any depth are handled. Anything else raises with argument index 1 and returns the
	/// partly filled output.
	/// </summary>
	internal static MatVal ky(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal output = new MatVal(rows, cols);
		for (int col = 0; col < cols; col++)
		{
			for (int row = 0; row < rows; row++)
			{
				object result;
				object element = x.get___nd4735e3a265e16eee03f5971(row, col);
				NumVal numElement = element as NumVal;
				if (numElement != null)
				{
					result = kw(numElement);
				}
				else
				{
					MatVal matElement = element as MatVal;
					if (matElement == null)
					{
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						return output;
					}
					if (matElement.Data.m_cols != 1)
					{
						Mpl.Run.AppException.Raise("must be vector", 1u);
						return output;
					}
					result = kx(matElement);
				}
				output.set___nd4735e3a265e16eee03f5971(row, col, result);
			}
		}
		return output;
	}

	/// <summary>
	/// Applies mcatanh to every element of a complex matrix stored column-major, starting at
	/// m_offset with leading dimension m_anr. It produces a packed rows×cols result.
	/// </summary>
	internal static MatVal kz(MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] realOut = new double[count];
		// Stays null until some element has a nonzero imaginary part, so an all-real result comes
		// back with no imaginary array. Entries before the first nonzero one keep the 0 they get
		// at allocation.
		double[] imagOut = null;
		// With zero rows or columns the loop is skipped and an empty matrix is returned.
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			double[] iarr = x.m_iarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			num_val input = default(num_val);
			num_val output = default(num_val);
			while (true)
			{
				input.rp = rarr[source];
				input.ip = iarr[source];
				source++;
				mcatanh(ref output, ref input);
				// Each element is checked as it is produced, so the first infinite result raises
				// before later elements are read.
				if (double.IsInfinity(output.rp) || double.IsInfinity(output.ip))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				realOut[index] = output.rp;
				if (output.ip != 0.0)
				{
					if (imagOut == null)
					{
						imagOut = new double[count];
					}
					imagOut[index] = output.ip;
				}
				index++;
				// At the end of each column, the source index jumps past the m_anr - rows padding
				// to the next column's start. With rows 2, m_anr 5 and offset 0, the reads are 0,
				// 1, then 5, 6.
				if (index >= columnEnd)
				{
					if (index >= count)
						break;
					columnEnd = rows + columnEnd;
					source = x.Data.m_anr - rows + source;
				}
			}
		}
		return new MatVal(realOut, imagOut, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Real-only twin of kz. The imaginary output can still be nonzero, because for |x| &gt; 1
	/// mcatanh sets it from dj, and then imagOut is allocated.
	/// </summary>
	internal static MatVal la(MatVal x)
	{
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] realOut = new double[count];
		double[] imagOut = null;
		if (count != 0)
		{
			double[] rarr = x.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			num_val input = default(num_val);
			num_val output = default(num_val);
			// Set once before the loop, since only rp is refreshed per element.
			input.ip = 0.0;
			while (true)
			{
				input.rp = rarr[source];
				source++;
				mcatanh(ref output, ref input);
				if (double.IsInfinity(output.ip) || double.IsInfinity(output.rp))
				{
					Mpl.Run.AppException.Raise("floating point error");
				}
				realOut[index] = output.rp;
				if (output.ip != 0.0)
				{
					if (imagOut == null)
					{
						imagOut = new double[count];
					}
					imagOut[index] = output.ip;
				}
				index++;
				if (index >= columnEnd)
				{
					if (index >= count)
						break;
					columnEnd = rows + columnEnd;
					source = x.Data.m_anr - rows + source;
				}
			}
		}
		return new MatVal(realOut, imagOut, rows, x.Data.m_cols);
	}

	/// <summary>
	/// Ceiling with a relative tolerance of |r| times machine epsilon: if r lies that close to the
	/// integer just above or just below ceil(r), that neighbour wins. For r = 3.0000000000000004,
	/// ceil gives 4, but |3 - r| ≈ 4.4e-16 is under 3·2.22e-16 ≈ 6.7e-16, so 3 is returned.
	/// </summary>
	internal static double mcceilFuzzy(double r)
	{
		double result = ceil(r);
		double above = result + 1.0;
		double tolerance = Math.Abs(r) * 2.220446049250313E-16;
		if (Math.Abs(above - r) < tolerance)
		{
			result = above;
		}
		else
		{
			double below = result - 1.0;
			if (Math.Abs(below - r) < tolerance)
			{
				result = below;
			}
		}
		// Comparing equal to 0.0 also catches negative zero, so a -0.0 result comes back as +0.0.
		return (!(result == 0.0)) ? result : 0.0;
	}

	/// <summary>
	/// Rounds the real and imaginary parts independently. It uses plain ceil when
	/// RuntimeOptions.strict_comparisons is set and the tolerant mcceilFuzzy otherwise.
	/// </summary>
	internal static void mcceil(ref num_val res, ref num_val a)
	{
		if (RuntimeOptions.strict_comparisons)
		{
			double rp = a.rp;
			res.rp = ceil(rp);
			double ip = a.ip;
			res.ip = ceil(ip);
		}
		else
		{
			res.rp = mcceilFuzzy(a.rp);
			res.ip = mcceilFuzzy(a.ip);
		}
	}

	/// <summary>
	/// Two-argument ceiling formed by negating around mcFloor, computing -mcFloor(-x, b) for each
	/// part of a. The step b must be real and nonzero, otherwise it raises with argument index 2.
	/// </summary>
	internal static void mcCeilStrict(ref num_val res, ref num_val a, ref num_val b)
	{
		if (b.ip != 0.0)
		{
			Mpl.Run.AppException.Raise("must be real", 2u);
		}
		if (b.rp == 0.0)
		{
			Mpl.Run.AppException.Raise("must be nonzero", 2u);
		}
		double rp = a.rp;
		double rp2 = b.rp;
		res.rp = -mcFloor(-rp, rp2);
		double ip = a.ip;
		double rp3 = b.rp;
		res.ip = -mcFloor(-ip, rp3);
	}

	/// <summary>
	/// Same as mcCeilStrict, but negates around mcFloorFuzzy.
	/// </summary>
	internal static void mcCeilFuzzy(ref num_val res, ref num_val a, ref num_val b)
	{
		if (b.ip != 0.0)
		{
			Mpl.Run.AppException.Raise("must be real", 2u);
		}
		if (b.rp == 0.0)
		{
			Mpl.Run.AppException.Raise("must be nonzero", 2u);
		}
		double rp = a.rp;
		double rp2 = b.rp;
		res.rp = -mcFloorFuzzy(-rp, rp2);
		double ip = a.ip;
		double rp3 = b.rp;
		res.ip = -mcFloorFuzzy(-ip, rp3);
	}

	/// <summary>
	/// Applies the fuzzy ceiling to both parts regardless of strict_comparisons.
	/// </summary>
	internal static void lb(ref num_val r, ref num_val a)
	{
		r.rp = mcceilFuzzy(a.rp);
		r.ip = mcceilFuzzy(a.ip);
	}

	/// <summary>
	/// The wrappers from here to lr only check that matrix arguments are single columns, and that
	/// two vectors are equal in length, before delegating. Each raise carries an argument index of
	/// 1 or 2, or uint.MaxValue for a length mismatch.
	/// </summary>
	internal static MatVal lc(MatVal a)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return ls(a);
	}

	internal static MatVal ld(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return lt(a, b);
	}

	/// <summary>
	/// The scalar comes first here, but lu takes the vector first, so the arguments are swapped on
	/// the way through.
	/// </summary>
	internal static MatVal le(NumVal a, MatVal b)
	{
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return lu(b, a);
	}

	internal static MatVal lf(MatVal a)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return lw(a);
	}

	internal static MatVal lg(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return lx(a, b);
	}

	internal static MatVal lh(NumVal a, MatVal b)
	{
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return ly(b, a);
	}

	/// <summary>
	/// Scalar ceiling that follows the strict/fuzzy choice in mcceil, with the unary Dim rule and
	/// an infinity check.
	/// </summary>
	internal static NumVal li(NumVal a)
	{
		NumVal numVal = new NumVal();
		Dim dim = a.m_dim;
		Dim resultDim;
		if (dim == Dim.identity)
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		numVal.m_dim = resultDim;
		mcceil(ref numVal.Data, ref a.Data);
		if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Two-scalar ceiling. Equal dims are kept, differing ones are reconciled with Dim.Eq, and
	/// strict_comparisons selects mcCeilStrict or mcCeilFuzzy.
	/// </summary>
	internal static NumVal lj(NumVal a, NumVal b)
	{
		NumVal numVal = new NumVal();
		Dim dimB = b.m_dim;
		Dim dimA = a.m_dim;
		Dim resultDim;
		if (dimA == dimB)
		{
			resultDim = dimA;
		}
		else
		{
			resultDim = Dim.Eq(dimA, dimB);
		}
		numVal.m_dim = resultDim;
		if (RuntimeOptions.strict_comparisons)
		{
			mcCeilStrict(ref numVal.Data, ref a.Data, ref b.Data);
		}
		else
		{
			mcCeilFuzzy(ref numVal.Data, ref a.Data, ref b.Data);
		}
		if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Takes the same path as ld: column check, then lt.
	/// </summary>
	internal static MatVal lk(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return lt(a, b);
	}

	internal static MatVal ll(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return lu(a, b);
	}

	internal static MatVal lm(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return lv(a, b);
	}

	/// <summary>
	/// Like li, but always fuzzy, whatever strict_comparisons says.
	/// </summary>
	internal static NumVal ln(NumVal a)
	{
		NumVal numVal = new NumVal();
		Dim dim = a.m_dim;
		Dim resultDim;
		if (dim == Dim.identity)
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		numVal.m_dim = resultDim;
		numVal.Data.rp = mcceilFuzzy(a.Data.rp);
		double ip = mcceilFuzzy(a.Data.ip);
		numVal.Data.ip = ip;
		if (double.IsInfinity(ip) || double.IsInfinity(numVal.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return numVal;
	}

	/// <summary>
	/// Like lj, but always uses mcCeilFuzzy.
	/// </summary>
	internal static NumVal lo(NumVal a, NumVal b)
	{
		NumVal numVal = new NumVal();
		Dim dimB = b.m_dim;
		Dim dimA = a.m_dim;
		Dim resultDim;
		if (dimA == dimB)
		{
			resultDim = dimA;
		}
		else
		{
			resultDim = Dim.Eq(dimA, dimB);
		}
		numVal.m_dim = resultDim;
		mcCeilFuzzy(ref numVal.Data, ref a.Data, ref b.Data);
		if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return numVal;
	}

	internal static MatVal lp(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return lx(a, b);
	}

	internal static MatVal lq(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return ly(a, b);
	}

	internal static MatVal lr(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return lz(a, b);
	}

	/// <summary>
	/// Same dispatch shape as kx: pointer-holding input goes to ma, otherwise mz for real-only
	/// storage or mb for complex. The unary Dim rule is then attached to the result.
	/// </summary>
	internal static MatVal ls(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return ma(mx);
		}
		MatVal result;
		Dim dim = mx.m_dim;
		Dim resultDim;
		if (dim == Dim.identity)
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		if (mx.m_iarr == null)
		{
			result = mz(mx);
		}
		else
		{
			result = mb(mx);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Matrix with scalar. A pointer-holding a goes to mc. Otherwise a real-only a picks nb for a
	/// real scalar or md for a complex one, and a complex a always uses me. The Dim is worked out
	/// first but attached only after the kernel returns.
	/// </summary>
	internal static MatVal lt(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return mc(a, b);
		}
		MatVal result;
		Dim dimB = b.m_dim;
		Dim dimA = a.m_dim;
		Dim resultDim;
		if (dimA == dimB)
		{
			resultDim = dimA;
		}
		else
		{
			resultDim = Dim.Eq(dimA, dimB);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				result = nb(a, ref b.Data);
			}
			else
			{
				result = md(a, ref b.Data);
			}
		}
		else
		{
			result = me(a, ref b.Data);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Mirror of lt with its own kernels, comparing and reconciling the dims with b's first.
	/// </summary>
	internal static MatVal lu(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return mf(a, b);
		}
		MatVal result;
		Dim dimB = b.m_dim;
		Dim dimA = a.m_dim;
		Dim resultDim;
		if (dimB == dimA)
		{
			resultDim = dimB;
		}
		else
		{
			resultDim = Dim.Eq(dimB, dimA);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				result = nf(a, ref b.Data);
			}
			else
			{
				result = mg(a, ref b.Data);
			}
		}
		else
		{
			result = mh(a, ref b.Data);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Two flat vectors pick one of four kernels by which of them has imaginary storage. If either
	/// holds pointers, mi handles the pair and no Dim is attached here.
	/// </summary>
	internal static MatVal lv(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			MatVal result;
			Dim dimB = b.m_dim;
			Dim dimA = a.m_dim;
			Dim resultDim;
			if (dimA == dimB)
			{
				resultDim = dimA;
			}
			else
			{
				resultDim = Dim.Eq(dimA, dimB);
			}
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					result = na(a, b);
				}
				else
				{
					result = mj(a, b);
				}
			}
			else
			{
				if (b.m_iarr == null)
				{
					result = mk(a, b);
				}
				else
				{
					result = ml(a, b);
				}
			}
			result.m_dim = resultDim;
			return result;
		}
		return mi(a, b);
	}

	/// <summary>
	/// Unary dispatch like ls, with mm, nc and mn as the kernels.
	/// </summary>
	internal static MatVal lw(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return mm(mx);
		}
		MatVal result;
		Dim dim = mx.m_dim;
		Dim resultDim;
		if (dim == Dim.identity)
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		if (mx.m_iarr == null)
		{
			result = nc(mx);
		}
		else
		{
			result = mn(mx);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Same routing as lt, using mo, ne, mp and mq.
	/// </summary>
	internal static MatVal lx(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return mo(a, b);
		}
		MatVal result;
		Dim dimB = b.m_dim;
		Dim dimA = a.m_dim;
		Dim resultDim;
		if (dimA == dimB)
		{
			resultDim = dimA;
		}
		else
		{
			resultDim = Dim.Eq(dimA, dimB);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				result = ne(a, ref b.Data);
			}
			else
			{
				result = mp(a, ref b.Data);
			}
		}
		else
		{
			result = mq(a, ref b.Data);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Same routing as lu, using mr, ng, ms and mt.
	/// </summary>
	internal static MatVal ly(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return mr(a, b);
		}
		MatVal result;
		Dim dimB = b.m_dim;
		Dim dimA = a.m_dim;
		Dim resultDim;
		if (dimB == dimA)
		{
			resultDim = dimB;
		}
		else
		{
			resultDim = Dim.Eq(dimB, dimA);
		}
		if (a.m_iarr == null)
		{
			if (b.Data.ip == 0.0)
			{
				result = ng(a, ref b.Data);
			}
			else
			{
				result = ms(a, ref b.Data);
			}
		}
		else
		{
			result = mt(a, ref b.Data);
		}
		result.m_dim = resultDim;
		return result;
	}
}
