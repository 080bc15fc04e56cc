/*
 * Computes elementwise floating-point remainders, complex products and negations over NumVal
 * scalars and MatVal matrices. A matrix whose HasPtrs is set holds object elements read with
 * get___nd4735e3a265e16eee03f5971, and each element may be a NumVal or a nested MatVal. Entry
 * points first check shapes, then either hand plain matrices to helpers chosen by m_iarr and the
 * scalar's imaginary part, or walk every cell and send each element pair back through the scalar
 * or vector entry points. That recursion handles nesting at any depth. All scalar remainders end
 * in mcmod(double, double), and results take their Dim from the operands.
 */
using Mcd;
using Mpl;
using System;

internal partial class Module1
{
	/// <summary>
	/// Plain operands go to one of four helpers, chosen by whether each side's m_iarr is null; any
	/// operand with HasPtrs goes to the cell walk in aaa.
	/// </summary>
	internal static MatVal zz(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			MatVal result;
			Dim rightDim = b.m_dim;
			Dim leftDim = a.m_dim;
			// This branch calls Dim.Id on the left Dim but keeps no result, so the result's Dim
			// comes only from the right operand.
			if (leftDim != Dim.identity)
			{
				Dim.Id(leftDim, 1u);
			}
			Dim resultDim;
			if (rightDim != Dim.identity)
			{
				resultDim = Dim.Id(rightDim, 2u);
			}
			else
			{
				resultDim = rightDim;
			}
			if (a.m_iarr == null)
			{
				result = (b.m_iarr == null) ? Module1.zh(a, b) : Module1.aab(a, b);
			}
			else
			{
				result = (b.m_iarr == null) ? Module1.aac(a, b) : Module1.aad(a, b);
			}
			// The Dim is set after the helper returns, so it overrides whatever Dim the helper's
			// result carried.
			result.m_dim = resultDim;
			return result;
		}
		return Module1.aaa(a, b);
	}

	/// <summary>
	/// Walks the cells column by column, taking rows and cols from a alone, and reads b at the same
	/// coordinates; each pair is dispatched on whether each side is a NumVal or a MatVal.
	/// </summary>
	internal static MatVal aaa(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			do
			{
				int row = 0;
				if (0 < rows)
				{
					do
					{
						object right = b.get___nd4735e3a265e16eee03f5971(row, col);
						object left = a.get___nd4735e3a265e16eee03f5971(row, col);
						NumVal leftNum = left as NumVal;
						object value;
						if (leftNum != null)
						{
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								value = Module1.zx(leftNum, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									// If Raise returns control, the partly filled result is
									// returned and the cells not yet visited keep their
									// constructed contents.
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								// When a scalar meets a matrix element, that element must have
								// exactly one column.
								if (rightMat.Data.m_cols != 1)
								{
									Mpl.Run.AppException.Raise("must be vector", 2u);
									return result;
								}
								value = Module1.yo(rightMat, leftNum);
							}
						}
						else
						{
							MatVal leftMat = left as MatVal;
							if (leftMat == null)
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
								return result;
							}
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								if (leftMat.Data.m_cols != 1)
								{
									Mpl.Run.AppException.Raise("must be vector", 2u);
									return result;
								}
								value = Module1.zn(leftMat, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								value = Module1.zy(leftMat, rightMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, value);
						row++;
					}
					while (row < rows);
				}
				col++;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Returns a remainder that takes the dividend's sign; the divisor's sign is ignored because
	/// only its magnitude is used, so mcmod(7, -3) equals mcmod(7, 3), which is 1.
	/// </summary>
	internal static double mcmod(double a, double b)
	{
		double divisorAbs = Math.Abs(b);
		// A divisor below 1e-307 in magnitude counts as zero, and Raise is called.
		if (divisorAbs < 1e-307)
		{
			Mpl.Run.AppException.Raise("must be nonzero", 2u);
		}
		double dividendAbs = Math.Abs(a);
		// A dividend that is near zero gives 0 without dividing.
		if (dividendAbs < 1e-307)
		{
			return 0.0;
		}
		double divisor = divisorAbs;
		double quotient = a / divisor;
		// Both tolerances scale the double machine epsilon (2^-52) by the size of the value they
		// test, so they stay relative rather than absolute.
		double quotientTolerance = Math.Abs(quotient) * 2.220446049250313E-16;
		double remainderTolerance = dividendAbs * 2.220446049250313E-16;
		// The floored quotient snaps to a neighbouring integer when the quotient sits within
		// tolerance of it; for a = 0.3, b = 0.1 the quotient is 2.9999999999999996, the floor is
		// 2, and 3 is within 6.7e-16, so whole becomes 3.
		double whole = Math.Floor(quotient);
		double above = whole + 1.0;
		if (Math.Abs(above - quotient) < quotientTolerance)
		{
			whole = above;
		}
		else
		{
			double below = whole - 1.0;
			if (Math.Abs(below - quotient) < quotientTolerance)
			{
				whole = below;
			}
		}
		double product = whole * divisor;
		double remainder = a - product;
		double rounded;
		// Residues within tolerance become zero; continuing the example, 0.3 - 3 * 0.1 gives about
		// -5.6e-17, which is under 0.3 * 2^-52 ≈ 6.7e-17, so the result is 0 instead of a tiny
		// negative number.
		if (Math.Abs(remainder) < remainderTolerance)
		{
			rounded = 0.0;
		}
		else
		{
			rounded = remainder;
		}
		double result;
		// A floored remainder is positive even for a negative dividend, so it is shifted down by
		// the divisor; for a = -7, b = 3 the floor is -3, the remainder is 2, and the result is 2
		// - 3 = -1.
		if (a < 0.0 && 0.0 < rounded)
		{
			result = rounded - divisorAbs;
		}
		else
		{
			result = rounded;
		}
		return result;
	}

	/// <summary>
	/// Works on num_val real/imaginary pairs, rejects any nonzero imaginary part, and always writes
	/// a zero imaginary part.
	/// </summary>
	internal static void mcmod(ref num_val res, ref num_val a, ref num_val b)
	{
		if (a.ip != 0.0)
		{
			Mpl.Run.AppException.Raise("must be real", 1u);
		}
		if (b.ip != 0.0)
		{
			Mpl.Run.AppException.Raise("must be real", 2u);
		}
		if (Math.Abs(b.rp) < 1e-307)
		{
			Mpl.Run.AppException.Raise("must be nonzero", 2u);
		}
		if (Math.Abs(a.rp) < 1e-307)
		{
			res.rp = 0.0;
			res.ip = 0.0;
			return;
		}
		// Raises "significance lost" when the quotient's magnitude exceeds 1e32 or is below 1e-32;
		// for a = 1e40 and b = 1, |log10(1e40)| = 40, which is more than 32.
		if (Math.Abs(Math.Log10(Math.Abs(a.rp / b.rp))) > 32.0)
		{
			Mpl.Run.AppException.Raise("significance lost", uint.MaxValue);
		}
		res.rp = Module1.mcmod(a.rp, b.rp);
		res.ip = 0.0;
	}

	/// <summary>
	/// Same as aah: requires a single-column matrix before taking each element's remainder by the
	/// scalar in aak.
	/// </summary>
	internal static MatVal aae(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return Module1.aak(a, b);
	}

	/// <summary>
	/// The scalar is the dividend here, so the arguments are passed to aal with the matrix first
	/// and the scalar second; aal's helpers keep that order.
	/// </summary>
	internal static MatVal aaf(NumVal a, MatVal b)
	{
		if (b.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return Module1.aal(b, a);
	}

	/// <summary>
	/// Remainder of a by b for two scalars. When the two Dims differ, the result's Dim comes from
	/// Dim.Eq; otherwise the shared Dim is reused.
	/// </summary>
	internal static NumVal aag(NumVal a, NumVal b)
	{
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		Dim resultDim;
		if (leftDim != rightDim)
		{
			resultDim = Dim.Eq(leftDim, rightDim);
		}
		else
		{
			resultDim = leftDim;
		}
		result.m_dim = resultDim;
		Module1.mcmod(ref result.Data, ref a.Data, ref b.Data);
		// Raise is called if either part of the result is infinite.
		if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	internal static MatVal aah(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		return Module1.aak(a, b);
	}

	internal static MatVal aai(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return Module1.aal(a, b);
	}

	/// <summary>
	/// Both operands must be column vectors with the same row count before the elementwise
	/// remainder in aam.
	/// </summary>
	internal static MatVal aaj(MatVal a, MatVal b)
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
		return Module1.aam(a, b);
	}

	/// <summary>
	/// Matrix-by-scalar remainder with the matrix as dividend. Plain matrices go to aay for a real
	/// scalar or aao for a complex one when m_iarr is null, and to aap otherwise; matrices with
	/// HasPtrs are walked cell by cell in aan.
	/// </summary>
	internal static MatVal aak(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.aan(a, b);
		}
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		Dim resultDim;
		if (leftDim != rightDim)
		{
			resultDim = Dim.Eq(leftDim, rightDim);
		}
		else
		{
			resultDim = leftDim;
		}
		MatVal result;
		if (a.m_iarr == null)
		{
			result = (b.Data.ip == 0.0) ? Module1.aay(a, ref b.Data) : Module1.aao(a, ref b.Data);
		}
		else
		{
			result = Module1.aap(a, ref b.Data);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// The counterpart of aak with the scalar as dividend. It uses aaz, aar and aas for plain
	/// matrices, and aaq for matrices with HasPtrs, where the scalar stays the dividend.
	/// </summary>
	internal static MatVal aal(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.aaq(a, b);
		}
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		Dim resultDim;
		if (rightDim != leftDim)
		{
			resultDim = Dim.Eq(rightDim, leftDim);
		}
		else
		{
			resultDim = rightDim;
		}
		MatVal result;
		if (a.m_iarr == null)
		{
			result = (b.Data.ip == 0.0) ? Module1.aaz(a, ref b.Data) : Module1.aar(a, ref b.Data);
		}
		else
		{
			result = Module1.aas(a, ref b.Data);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Elementwise remainder of two equal-length vectors; the m_iarr of each side picks one of four
	/// helpers, and any operand with HasPtrs goes to aat.
	/// </summary>
	internal static MatVal aam(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			Dim rightDim = b.m_dim;
			Dim leftDim = a.m_dim;
			Dim resultDim;
			if (leftDim != rightDim)
			{
				resultDim = Dim.Eq(leftDim, rightDim);
			}
			else
			{
				resultDim = leftDim;
			}
			MatVal result;
			if (a.m_iarr == null)
			{
				result = (b.m_iarr == null) ? Module1.aax(a, b) : Module1.aau(a, b);
			}
			else
			{
				result = (b.m_iarr == null) ? Module1.aav(a, b) : Module1.aaw(a, b);
			}
			result.m_dim = resultDim;
			return result;
		}
		return Module1.aat(a, b);
	}

	/// <summary>
	/// Applies element mod scalar to each cell of a; nested matrix cells go through aah and aaj,
	/// which check the vector shape and recurse into aak or aam.
	/// </summary>
	internal static MatVal aan(MatVal a, NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		// b is held as object so the same NumVal/MatVal type tests used for cell pairs can be
		// applied to it.
		object operand = b;
		int col = 0;
		if (0 < cols)
		{
			do
			{
				int row = 0;
				if (0 < rows)
				{
					do
					{
						object element = a.get___nd4735e3a265e16eee03f5971(row, col);
						NumVal elementNum = element as NumVal;
						object value;
						if (elementNum != null)
						{
							NumVal operandNum = operand as NumVal;
							if (operandNum != null)
							{
								value = Module1.aag(elementNum, operandNum);
							}
							else
							{
								MatVal operandMat = operand as MatVal;
								if (operandMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
									return result;
								}
								value = Module1.aai(operandMat, elementNum);
							}
						}
						else
						{
							MatVal elementMat = element as MatVal;
							if (elementMat == null)
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
								return result;
							}
							NumVal operandNum = operand as NumVal;
							if (operandNum != null)
							{
								value = Module1.aah(elementMat, operandNum);
							}
							else
							{
								MatVal operandMat = operand as MatVal;
								if (operandMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
									return result;
								}
								value = Module1.aaj(elementMat, operandMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, value);
						row++;
					}
					while (row < rows);
				}
				col++;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Cell walk for aal: numeric cells go through aba, which passes the scalar as dividend, and
	/// matrix cells go through aai back into aal, so the scalar stays the dividend at every depth.
	/// </summary>
	internal static MatVal aaq(MatVal a, NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		object operand = b;
		int col = 0;
		if (0 < cols)
		{
			do
			{
				int row = 0;
				if (0 < rows)
				{
					do
					{
						object element = a.get___nd4735e3a265e16eee03f5971(row, col);
						NumVal elementNum = element as NumVal;
						object value;
						if (elementNum != null)
						{
							NumVal operandNum = operand as NumVal;
							if (operandNum != null)
							{
								value = Module1.aba(elementNum, operandNum);
							}
							else
							{
								MatVal operandMat = operand as MatVal;
								if (operandMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								if (operandMat.Data.m_cols != 1)
								{
									Mpl.Run.AppException.Raise("must be vector", 2u);
									return result;
								}
								// A vector operand is paired with a numeric cell through abd, with
								// the vector as first argument.
								value = Module1.abd(operandMat, elementNum);
							}
						}
						else
						{
							MatVal elementMat = element as MatVal;
							if (elementMat == null)
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
								return result;
							}
							NumVal operandNum = operand as NumVal;
							if (operandNum != null)
							{
								value = Module1.aai(elementMat, operandNum);
							}
							else
							{
								MatVal operandMat = operand as MatVal;
								if (operandMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								value = Module1.abc(elementMat, operandMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, value);
						row++;
					}
					while (row < rows);
				}
				col++;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Pairwise cell walk for aam, with the left cell as dividend; when a scalar cell meets a
	/// vector cell, that vector must have one column before recursing.
	/// </summary>
	internal static MatVal aat(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			do
			{
				int row = 0;
				if (0 < rows)
				{
					do
					{
						object right = b.get___nd4735e3a265e16eee03f5971(row, col);
						object left = a.get___nd4735e3a265e16eee03f5971(row, col);
						NumVal leftNum = left as NumVal;
						object value;
						if (leftNum != null)
						{
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								value = Module1.aag(leftNum, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
									return result;
								}
								if (rightMat.Data.m_cols != 1)
								{
									Mpl.Run.AppException.Raise("must be vector", 2u);
									return result;
								}
								// A scalar left cell against a vector right cell uses aal, which
								// keeps the scalar as the dividend.
								value = Module1.aal(rightMat, leftNum);
							}
						}
						else
						{
							MatVal leftMat = left as MatVal;
							if (leftMat == null)
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
								return result;
							}
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								if (leftMat.Data.m_cols != 1)
								{
									Mpl.Run.AppException.Raise("must be vector", 1u);
									return result;
								}
								value = Module1.aak(leftMat, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
									return result;
								}
								value = Module1.aaj(leftMat, rightMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, value);
						row++;
					}
					while (row < rows);
				}
				col++;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Unlike aag and abn, passes b as dividend and a as divisor, so the result is b mod a; the Dim
	/// tie-break also gives priority to b.
	/// </summary>
	internal static NumVal aba(NumVal a, NumVal b)
	{
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		Dim resultDim;
		if (rightDim != leftDim)
		{
			resultDim = Dim.Eq(rightDim, leftDim);
		}
		else
		{
			resultDim = rightDim;
		}
		result.m_dim = resultDim;
		Module1.mcmod(ref result.Data, ref b.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Checks for a column vector, then sends the matrix and scalar to abd.
	/// </summary>
	internal static MatVal abb(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return Module1.abd(a, b);
	}

	/// <summary>
	/// Both operands must be column vectors with equal row counts before abe runs.
	/// </summary>
	internal static MatVal abc(MatVal a, MatVal b)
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
		return Module1.abe(a, b);
	}

	/// <summary>
	/// Same shape as aak but with different helpers: it shares aay for a real scalar, uses abg and
	/// abh otherwise, and falls back to abf for matrices with HasPtrs.
	/// </summary>
	internal static MatVal abd(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
		{
			return Module1.abf(a, b);
		}
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		Dim resultDim;
		if (leftDim != rightDim)
		{
			resultDim = Dim.Eq(leftDim, rightDim);
		}
		else
		{
			resultDim = leftDim;
		}
		MatVal result;
		if (a.m_iarr == null)
		{
			result = (b.Data.ip == 0.0) ? Module1.aay(a, ref b.Data) : Module1.abg(a, ref b.Data);
		}
		else
		{
			result = Module1.abh(a, ref b.Data);
		}
		result.m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Two-vector dispatch for abc: abm, abj, abk or abl by the two m_iarr checks, with abi
	/// handling any operand that has HasPtrs; the Dim tie-break favours b.
	/// </summary>
	internal static MatVal abe(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			Dim rightDim = b.m_dim;
			Dim leftDim = a.m_dim;
			Dim resultDim;
			if (rightDim != leftDim)
			{
				resultDim = Dim.Eq(rightDim, leftDim);
			}
			else
			{
				resultDim = rightDim;
			}
			MatVal result;
			if (a.m_iarr == null)
			{
				result = (b.m_iarr == null) ? Module1.abm(a, b) : Module1.abj(a, b);
			}
			else
			{
				result = (b.m_iarr == null) ? Module1.abk(a, b) : Module1.abl(a, b);
			}
			result.m_dim = resultDim;
			return result;
		}
		return Module1.abi(a, b);
	}

	/// <summary>
	/// Cell walk for abd: each numeric cell becomes cell mod scalar through abn, and matrix cells
	/// recurse through abb.
	/// </summary>
	internal static MatVal abf(MatVal a, NumVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		object operand = b;
		int col = 0;
		if (0 < cols)
		{
			do
			{
				int row = 0;
				if (0 < rows)
				{
					do
					{
						object element = a.get___nd4735e3a265e16eee03f5971(row, col);
						NumVal elementNum = element as NumVal;
						object value;
						if (elementNum != null)
						{
							NumVal operandNum = operand as NumVal;
							if (operandNum != null)
							{
								value = Module1.abn(elementNum, operandNum);
							}
							else
							{
								MatVal operandMat = operand as MatVal;
								if (operandMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								value = Module1.aai(operandMat, elementNum);
							}
						}
						else
						{
							MatVal elementMat = element as MatVal;
							if (elementMat == null)
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
								return result;
							}
							NumVal operandNum = operand as NumVal;
							if (operandNum != null)
							{
								value = Module1.abb(elementMat, operandNum);
							}
							else
							{
								MatVal operandMat = operand as MatVal;
								if (operandMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								value = Module1.abo(elementMat, operandMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, value);
						row++;
					}
					while (row < rows);
				}
				col++;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Pairwise walk in which each numeric pair uses aba, so a numeric pair gives the right cell
	/// mod the left cell; mixed and vector pairs go through abb, aai and abc.
	/// </summary>
	internal static MatVal abi(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			do
			{
				int row = 0;
				if (0 < rows)
				{
					do
					{
						object right = b.get___nd4735e3a265e16eee03f5971(row, col);
						object left = a.get___nd4735e3a265e16eee03f5971(row, col);
						NumVal leftNum = left as NumVal;
						object value;
						if (leftNum != null)
						{
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								value = Module1.aba(leftNum, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								value = Module1.abb(rightMat, leftNum);
							}
						}
						else
						{
							MatVal leftMat = left as MatVal;
							if (leftMat == null)
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
								return result;
							}
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								value = Module1.aai(leftMat, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								value = Module1.abc(leftMat, rightMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, value);
						row++;
					}
					while (row < rows);
				}
				col++;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Same as aag: remainder of a by b, with the Dim from Dim.Eq when the two Dims differ.
	/// </summary>
	internal static NumVal abn(NumVal a, NumVal b)
	{
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		Dim resultDim;
		if (leftDim != rightDim)
		{
			resultDim = Dim.Eq(leftDim, rightDim);
		}
		else
		{
			resultDim = leftDim;
		}
		result.m_dim = resultDim;
		Module1.mcmod(ref result.Data, ref a.Data, ref b.Data);
		if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Vector shape and length checks before abp.
	/// </summary>
	internal static MatVal abo(MatVal a, MatVal b)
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
		return Module1.abp(a, b);
	}

	/// <summary>
	/// Two-vector dispatch whose all-real-array case shares aax with aam; the mixed and
	/// integer-array cases use abr, abt and abu, and operands with HasPtrs go to abq.
	/// </summary>
	internal static MatVal abp(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			Dim rightDim = b.m_dim;
			Dim leftDim = a.m_dim;
			Dim resultDim;
			if (leftDim != rightDim)
			{
				resultDim = Dim.Eq(leftDim, rightDim);
			}
			else
			{
				resultDim = leftDim;
			}
			MatVal result;
			if (a.m_iarr == null)
			{
				result = (b.m_iarr == null) ? Module1.aax(a, b) : Module1.abr(a, b);
			}
			else
			{
				result = (b.m_iarr == null) ? Module1.abt(a, b) : Module1.abu(a, b);
			}
			result.m_dim = resultDim;
			return result;
		}
		return Module1.abq(a, b);
	}

	/// <summary>
	/// Pairwise walk for abp with the left cell as dividend; numeric pairs use abn, and a vector
	/// cell paired with a scalar must have one column.
	/// </summary>
	internal static MatVal abq(MatVal a, MatVal b)
	{
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			do
			{
				int row = 0;
				if (0 < rows)
				{
					do
					{
						object right = b.get___nd4735e3a265e16eee03f5971(row, col);
						object left = a.get___nd4735e3a265e16eee03f5971(row, col);
						NumVal leftNum = left as NumVal;
						object value;
						if (leftNum != null)
						{
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								value = Module1.abn(leftNum, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								if (rightMat.Data.m_cols != 1)
								{
									Mpl.Run.AppException.Raise("must be vector", 2u);
									return result;
								}
								value = Module1.aal(rightMat, leftNum);
							}
						}
						else
						{
							MatVal leftMat = left as MatVal;
							if (leftMat == null)
							{
								Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
								return result;
							}
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								if (leftMat.Data.m_cols != 1)
								{
									Mpl.Run.AppException.Raise("must be vector", 2u);
									return result;
								}
								value = Module1.abd(leftMat, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								value = Module1.abo(leftMat, rightMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, value);
						row++;
					}
					while (row < rows);
				}
				col++;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Complex product (ar + ai·i)(br + bi·i); the branches skip the cross terms that are known to
	/// be zero.
	/// </summary>
	internal static void mcmult(ref num_val r, ref num_val a, ref num_val b)
	{
		double aReal = a.rp;
		double bReal = b.rp;
		double realProduct = aReal * bReal;
		if (a.ip == 0.0)
		{
			if (b.ip == 0.0)
			{
				r.rp = realProduct;
				r.ip = 0.0;
				return;
			}
			// Only a is known to be real here, so the imaginary part is a.rp times b.ip.
			r.ip = a.rp * b.ip;
			r.rp = realProduct;
			return;
		}
		else
		{
			double aImag = a.ip;
			double bImag = b.ip;
			// General case; for (2+3i)(4+5i) the imaginary part is 3*4 + 2*5 = 22 and the real
			// part is 8 - 15 = -7.
			double imag = aImag * bReal + aReal * bImag;
			r.rp = realProduct - aImag * bImag;
			r.ip = imag;
			return;
		}
	}

	/// <summary>
	/// Negates both parts of a scalar, keeps its Dim, and calls Raise if either part is infinite.
	/// </summary>
	internal static NumVal abv(NumVal a)
	{
		NumVal result = new NumVal();
		result.m_dim = a.m_dim;
		double imag;
		result.Data.rp = -a.Data.rp;
		imag = -a.Data.ip;
		result.Data.ip = imag;
		if (double.IsInfinity(imag) || double.IsInfinity(result.Data.rp))
		{
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Negates a matrix: plain matrices go to abz or aby depending on m_iarr, and matrices with
	/// HasPtrs go to abx; the original Dim is restored on the result.
	/// </summary>
	internal static MatVal abw(MatVal mx)
	{
		if (mx.HasPtrs)
		{
			return Module1.abx(mx);
		}
		Dim dim = mx.m_dim;
		MatVal result;
		if (mx.m_iarr == null)
		{
			result = Module1.abz(mx);
		}
		else
		{
			result = Module1.aby(mx);
		}
		result.m_dim = dim;
		return result;
	}

	/// <summary>
	/// Negates every cell. There is no vector requirement here, so a nested matrix of any shape is
	/// accepted and negated through abw, which recurses to any depth.
	/// </summary>
	internal static MatVal abx(MatVal x)
	{
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		MatVal result = new MatVal(rows, cols);
		int col = 0;
		if (0 < cols)
		{
			do
			{
				int row = 0;
				if (0 < rows)
				{
					do
					{
						object element = x.get___nd4735e3a265e16eee03f5971(row, col);
						NumVal elementNum = element as NumVal;
						object value;
						if (elementNum != null)
						{
							value = Module1.abv(elementNum);
						}
						else
						{
							MatVal elementMat = element as MatVal;
							if (elementMat == null)
							{
								Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
								return result;
							}
							value = Module1.abw(elementMat);
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, value);
						row++;
					}
					while (row < rows);
				}
				col++;
			}
			while (col < cols);
		}
		return result;
	}
}
