/*
 * Computes elementwise complex functions over scalars, dense numeric matrices and matrices whose
 * elements are themselves values. The functions are: a two-operand function built on mcangle, the
 * argument (mcarg), the arcsecant and hyperbolic arcsecant (mcdiv of 1 by the value, then mcacos
 * or mcacosh), and the arcsine (mcasin). Each function follows the same chain: an entry checks
 * that the input is a column vector, a dispatcher picks a path, and a per-element walker recurses
 * back into the dispatcher for nested matrices. When HasPtrs is false, the dispatcher instead
 * picks a real-only or complex dense helper by whether m_iarr is null. Infinite real or imaginary
 * parts raise "floating point error".
 */
using System;
using Mpl.Run;
using Mcd;

internal partial class Module1
{
	/// <summary>
	/// Visits every cell of a, column by column, and reads b at the same (row, col), so b must have
	/// at least a's shape. Each pair is dispatched on its four NumVal/MatVal combinations to gv,
	/// gw, gc or gx. A matrix paired with a scalar is passed matrix first. The result has a's
	/// shape, and an empty a gives an empty result.
	/// </summary>
	internal static MatVal hd(MatVal a, MatVal b) {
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
						object element;
						NumVal leftNum = left as NumVal;
						if (leftNum != null)
						{
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								element = gv(leftNum, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									// Cells holding anything other than a NumVal or a MatVal are
									// rejected here and in the three matching checks below.
									AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								element = gw(rightMat, leftNum);
							}
						}
						else
						{
							MatVal leftMat = left as MatVal;
							if (leftMat == null)
							{
								AppException.Raise("must be a scalar or a vector", 2u);
								return result;
							}
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								element = gc(leftMat, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								element = gx(leftMat, rightMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, element);
						row = row + 1;
					}
					while (row < rows);
				}
				col = col + 1;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Combines two scalars through mcangle into a fresh NumVal. The result is always dimensionless
	/// (Dim.identity), whatever dims the operands carry.
	/// </summary>
	internal static NumVal hi(NumVal a, NumVal b) {
		NumVal result = new NumVal();
		Dim rightDim = ((DimVal)b).m_dim;
		Dim leftDim = ((DimVal)a).m_dim;
		// Dim.Eq runs only when the operands hold different Dim objects; a shared instance skips
		// the call.
		if (!object.ReferenceEquals(leftDim, rightDim))
		{
			Dim.Eq(leftDim, rightDim);
		}
		((DimVal)result).m_dim = Dim.identity;
		mcangle(ref result.Data, ref a.Data, ref b.Data);
		// Only infinities raise here; a NaN part passes through unchanged.
		if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Both operands must be single-column vectors of equal length before hk runs. For example, a
	/// 3x1 and a 2x1 raise "array size mismatch".
	/// </summary>
	internal static MatVal hj(MatVal a, MatVal b) {
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return hk(a, b);
	}

	/// <summary>
	/// Routes two vectors to a dense helper by which operands carry an imaginary array: gr
	/// (neither), hm (b only), hn (a only) or ho (both). The helper's result is then stamped
	/// dimensionless.
	/// </summary>
	internal static MatVal hk(MatVal a, MatVal b) {
		// If either operand holds nested elements, the dense helpers cannot be used, and hl pairs
		// elements one by one instead.
		if (!a.HasPtrs && !b.HasPtrs)
		{
			MatVal result;
			Dim rightDim = ((DimVal)b).m_dim;
			Dim leftDim = ((DimVal)a).m_dim;
			if (!object.ReferenceEquals(leftDim, rightDim))
			{
				Dim.Eq(leftDim, rightDim);
			}
			Dim resultDim = Dim.identity;
			if (a.m_iarr == null)
			{
				if (b.m_iarr == null)
				{
					result = gr(a, b);
				}
				else
				{
					result = hm(a, b);
				}
			}
			else
			{
				if (b.m_iarr == null)
				{
					result = hn(a, b);
				}
				else
				{
					result = ho(a, b);
				}
			}
			((DimVal)result).m_dim = resultDim;
			return result;
		}
		return hl(a, b);
	}

	/// <summary>
	/// Element-pair walker for hk with the same traversal as hd. Scalar pairs go to hi. A mixed
	/// pair requires the matrix side to be a column vector before gf or gy. Two matrices go back
	/// through hj, which re-checks shape and recurses to any nesting depth.
	/// </summary>
	internal static MatVal hl(MatVal a, MatVal b) {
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
						object element;
						NumVal leftNum = left as NumVal;
						if (leftNum != null)
						{
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								element = hi(leftNum, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								// A nested matrix paired with a scalar must have exactly one
								// column; otherwise "must be vector" is raised for this cell.
								if (rightMat.Data.m_cols != 1)
								{
									AppException.Raise("must be vector", 2u);
									return result;
								}
								element = gf(rightMat, leftNum);
							}
						}
						else
						{
							MatVal leftMat = left as MatVal;
							if (leftMat == null)
							{
								AppException.Raise("must be a scalar or a vector", 2u);
								return result;
							}
							NumVal rightNum = right as NumVal;
							if (rightNum != null)
							{
								if (leftMat.Data.m_cols != 1)
								{
									AppException.Raise("must be vector", 2u);
									return result;
								}
								element = gy(leftMat, rightNum);
							}
							else
							{
								MatVal rightMat = right as MatVal;
								if (rightMat == null)
								{
									AppException.Raise("must be a scalar or a vector", 1u);
									return result;
								}
								element = hj(leftMat, rightMat);
							}
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, element);
						row = row + 1;
					}
					while (row < rows);
				}
				col = col + 1;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Zero has no defined angle, so it is rejected before hp is given the imaginary and real parts
	/// in that order. The result is always real: its imaginary part is forced to 0.
	/// </summary>
	internal static void mcarg(ref num_val result, ref num_val value) {
		if (value.rp == 0d && value.ip == 0d)
		{
			AppException.Raise("must be nonzero", 1u);
		}
		result.rp = hp(value.ip, value.rp);
		result.ip = 0d;
	}

	/// <summary>
	/// Only column vectors are accepted; hs does the work.
	/// </summary>
	internal static MatVal hq(MatVal a) {
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		return hs(a);
	}

	/// <summary>
	/// Scalar form of mcarg. The result is dimensionless regardless of the input's dim, and the
	/// input's dim is never read.
	/// </summary>
	internal static NumVal hr(NumVal a) {
		NumVal result = new NumVal();
		((DimVal)result).m_dim = Dim.identity;
		mcarg(ref result.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Nested matrices go to ht. Dense ones go to hv when real-only or hu when complex, and the
	/// result is stamped Dim.identity.
	/// </summary>
	internal static MatVal hs(MatVal matrix) {
		if (matrix.HasPtrs)
		{
			return ht(matrix);
		}
		MatVal result;
		Dim resultDim = Dim.identity;
		if (matrix.m_iarr == null)
		{
			result = hv(matrix);
		}
		else
		{
			result = hu(matrix);
		}
		((DimVal)result).m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Applies hr to scalar cells and hs to nested column vectors, keeping the input's shape. A
	/// nested matrix with more than one column raises.
	/// </summary>
	internal static MatVal ht(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int cols = matrix.Data.m_cols;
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
						object item = matrix.get___nd4735e3a265e16eee03f5971(row, col);
						object element;
						NumVal itemNum = item as NumVal;
						if (itemNum != null)
						{
							element = hr(itemNum);
						}
						else
						{
							MatVal itemMat = item as MatVal;
							if (itemMat == null)
							{
								AppException.Raise("must be a scalar or a vector", 1u);
								return result;
							}
							if (itemMat.Data.m_cols != 1)
							{
								AppException.Raise("must be vector", 1u);
								return result;
							}
							element = hs(itemMat);
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, element);
						row = row + 1;
					}
					while (row < rows);
				}
				col = col + 1;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// A zero input raises "singularity" before mcdiv gets the constant 1 and the value. mcdiv's
	/// output then feeds mcacos, so the result is the arccosine of that quotient.
	/// </summary>
	internal static void mcasec(ref num_val result, ref num_val value) {
		num_val one;
		num_val reciprocal = default(num_val);
		if (value.ip == 0d && value.rp == 0d)
		{
			AppException.Raise("singularity", uint.MaxValue);
		}
		one = new num_val(1d);
		mcdiv(ref reciprocal, ref one, ref value);
		mcacos(ref result, ref reciprocal);
	}

	/// <summary>
	/// Column-vector entry for the arcsecant; hy does the work.
	/// </summary>
	internal static MatVal hw(MatVal a) {
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		return hy(a);
	}

	/// <summary>
	/// A dimensionless input keeps its identity Dim. Any other Dim is passed through Dim.Id(dim,
	/// 1u), and the value goes to mcasec.
	/// </summary>
	internal static NumVal hx(NumVal a) {
		Dim resultDim;
		NumVal result = new NumVal();
		Dim dim = ((DimVal)a).m_dim;
		if (object.ReferenceEquals(dim, Dim.identity))
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		((DimVal)result).m_dim = resultDim;
		mcasec(ref result.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Arcsecant dispatcher with the same shape as hs. It differs in that the result dim comes from
	/// the input (identity kept, otherwise Dim.Id), and the dense helpers are ib (real) and ia
	/// (complex).
	/// </summary>
	internal static MatVal hy(MatVal matrix) {
		Dim resultDim;
		if (matrix.HasPtrs)
		{
			return hz(matrix);
		}
		MatVal result;
		Dim dim = ((DimVal)matrix).m_dim;
		if (object.ReferenceEquals(dim, Dim.identity))
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		if (matrix.m_iarr == null)
		{
			result = ib(matrix);
		}
		else
		{
			result = ia(matrix);
		}
		((DimVal)result).m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Per-element arcsecant walker: scalar cells use hx, nested column vectors recurse through hy.
	/// </summary>
	internal static MatVal hz(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int cols = matrix.Data.m_cols;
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
						object item = matrix.get___nd4735e3a265e16eee03f5971(row, col);
						object element;
						NumVal itemNum = item as NumVal;
						if (itemNum != null)
						{
							element = hx(itemNum);
						}
						else
						{
							MatVal itemMat = item as MatVal;
							if (itemMat == null)
							{
								AppException.Raise("must be a scalar or a vector", 1u);
								return result;
							}
							if (itemMat.Data.m_cols != 1)
							{
								AppException.Raise("must be vector", 1u);
								return result;
							}
							element = hy(itemMat);
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, element);
						row = row + 1;
					}
					while (row < rows);
				}
				col = col + 1;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Applies the arcsecant steps of mcasec inline to a dense complex matrix, reading real and
	/// imaginary parts at the same offsets. The output is packed densely, rows*cols long,
	/// column-major.
	/// </summary>
	internal static MatVal ia(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		// The count is m_cols*rows; the result takes its column count from m_cols, so a matrix
		// with no rows gives an empty result.
		int count = matrix.Data.m_cols * rows;
		double[] realParts = new double[count];
		double[] imagParts = null;
		if (count != 0)
		{
			double[] sourceReal = matrix.m_rarr;
			double[] sourceImag = matrix.m_iarr;
			int index = 0;
			int columnEnd = rows;
			int offset = matrix.m_offset;
			num_val value = default(num_val);
			num_val element = default(num_val);
			while (true)
			{
				value.rp = sourceReal[offset];
				value.ip = sourceImag[offset];
				offset = offset + 1;
				num_val reciprocal = default(num_val);
				// The zero test is repeated inline because this loop does not call mcasec.
				if (value.ip == 0d && value.rp == 0d)
				{
					AppException.Raise("singularity", uint.MaxValue);
					break;
				}
				num_val one = new num_val(1d);
				mcdiv(ref reciprocal, ref one, ref value);
				mcacos(ref element, ref reciprocal);
				if (double.IsInfinity(element.ip) || double.IsInfinity(element.rp))
				{
					AppException.Raise("floating point error");
				}
				realParts[index] = element.rp;
				// The imaginary array is created only when some result has a nonzero imaginary
				// part, so an all-real outcome returns a null imaginary array.
				if (element.ip != 0d)
				{
					if (imagParts == null)
					{
						imagParts = new double[count];
					}
					imagParts[index] = element.ip;
				}
				index = index + 1;
				// At each column end the offset skips the padding between columns. For example,
				// with rows=2, m_anr=5 and m_offset=0 the reads are 0,1 then 5,6, because the
				// offset becomes 2+5-2=5.
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd = rows + columnEnd;
					offset = matrix.Data.m_anr - rows + offset;
				}
			}
		}
		return new MatVal(realParts, imagParts, rows, matrix.Data.m_cols);
	}

	/// <summary>
	/// Real-only twin of ia: the imaginary input is fixed at 0 once, outside the loop. Results can
	/// still be complex, for example when the reciprocal lies outside [-1,1].
	/// </summary>
	internal static MatVal ib(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int count = matrix.Data.m_cols * rows;
		double[] realParts = new double[count];
		double[] imagParts = null;
		if (count != 0)
		{
			double[] sourceReal = matrix.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int offset = matrix.m_offset;
			num_val value = default(num_val);
			num_val element = default(num_val);
			value.ip = 0d;
			while (true)
			{
				value.rp = sourceReal[offset];
				offset = offset + 1;
				num_val reciprocal = default(num_val);
				if (value.ip == 0d && value.rp == 0d)
				{
					AppException.Raise("singularity", uint.MaxValue);
					break;
				}
				num_val one = new num_val(1d);
				mcdiv(ref reciprocal, ref one, ref value);
				mcacos(ref element, ref reciprocal);
				if (double.IsInfinity(element.rp) || double.IsInfinity(element.ip))
				{
					AppException.Raise("floating point error");
				}
				realParts[index] = element.rp;
				if (element.ip != 0d)
				{
					if (imagParts == null)
					{
						imagParts = new double[count];
					}
					imagParts[index] = element.ip;
				}
				index = index + 1;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd = rows + columnEnd;
					offset = matrix.Data.m_anr - rows + offset;
				}
			}
		}
		return new MatVal(realParts, imagParts, rows, matrix.Data.m_cols);
	}

	/// <summary>
	/// Same steps as mcasec, but mcdiv's quotient of 1 by the value feeds mcacosh. A zero input
	/// raises "singularity" first.
	/// </summary>
	internal static void mcasech(ref num_val result, ref num_val value) {
		num_val one;
		num_val reciprocal = default(num_val);
		if (value.ip == 0d && value.rp == 0d)
		{
			AppException.Raise("singularity", uint.MaxValue);
		}
		one = new num_val(1d);
		mcdiv(ref reciprocal, ref one, ref value);
		mcacosh(ref result, ref reciprocal);
	}

	/// <summary>
	/// Column-vector entry for the hyperbolic arcsecant; ie does the work.
	/// </summary>
	internal static MatVal ic(MatVal a) {
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		return ie(a);
	}

	/// <summary>
	/// Scalar hyperbolic arcsecant. The dim rule matches hx: identity is kept, otherwise
	/// Dim.Id(dim, 1u).
	/// </summary>
	internal static NumVal id(NumVal a) {
		Dim resultDim;
		NumVal result = new NumVal();
		Dim dim = ((DimVal)a).m_dim;
		if (object.ReferenceEquals(dim, Dim.identity))
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		((DimVal)result).m_dim = resultDim;
		mcasech(ref result.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Dispatcher for the hyperbolic arcsecant. Nested input goes to ig; dense input goes to ii
	/// (real) or ih (complex).
	/// </summary>
	internal static MatVal ie(MatVal matrix) {
		Dim resultDim;
		if (matrix.HasPtrs)
		{
			return ig(matrix);
		}
		MatVal result;
		Dim dim = ((DimVal)matrix).m_dim;
		if (object.ReferenceEquals(dim, Dim.identity))
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		if (matrix.m_iarr == null)
		{
			result = ii(matrix);
		}
		else
		{
			result = ih(matrix);
		}
		((DimVal)result).m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Per-element walker: scalar cells use id, nested column vectors recurse through ie.
	/// </summary>
	internal static MatVal ig(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int cols = matrix.Data.m_cols;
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
						object item = matrix.get___nd4735e3a265e16eee03f5971(row, col);
						object element;
						NumVal itemNum = item as NumVal;
						if (itemNum != null)
						{
							element = id(itemNum);
						}
						else
						{
							MatVal itemMat = item as MatVal;
							if (itemMat == null)
							{
								AppException.Raise("must be a scalar or a vector", 1u);
								return result;
							}
							if (itemMat.Data.m_cols != 1)
							{
								AppException.Raise("must be vector", 1u);
								return result;
							}
							element = ie(itemMat);
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, element);
						row = row + 1;
					}
					while (row < rows);
				}
				col = col + 1;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Dense complex hyperbolic arcsecant, using the same strided walk and lazy imaginary array as
	/// ia, but with mcacosh.
	/// </summary>
	internal static MatVal ih(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int count = matrix.Data.m_cols * rows;
		double[] realParts = new double[count];
		double[] imagParts = null;
		if (count != 0)
		{
			double[] sourceReal = matrix.m_rarr;
			double[] sourceImag = matrix.m_iarr;
			int index = 0;
			int columnEnd = rows;
			int offset = matrix.m_offset;
			num_val value = default(num_val);
			num_val element = default(num_val);
			while (true)
			{
				value.rp = sourceReal[offset];
				value.ip = sourceImag[offset];
				offset = offset + 1;
				num_val reciprocal = default(num_val);
				if (value.ip == 0d && value.rp == 0d)
				{
					AppException.Raise("singularity", uint.MaxValue);
					break;
				}
				num_val one = new num_val(1d);
				mcdiv(ref reciprocal, ref one, ref value);
				mcacosh(ref element, ref reciprocal);
				if (double.IsInfinity(element.ip) || double.IsInfinity(element.rp))
				{
					AppException.Raise("floating point error");
				}
				realParts[index] = element.rp;
				if (element.ip != 0d)
				{
					if (imagParts == null)
					{
						imagParts = new double[count];
					}
					imagParts[index] = element.ip;
				}
				index = index + 1;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd = rows + columnEnd;
					offset = matrix.Data.m_anr - rows + offset;
				}
			}
		}
		return new MatVal(realParts, imagParts, rows, matrix.Data.m_cols);
	}

	/// <summary>
	/// Real-only hyperbolic arcsecant over a dense matrix; the imaginary input stays 0 throughout.
	/// </summary>
	internal static MatVal ii(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int count = matrix.Data.m_cols * rows;
		double[] realParts = new double[count];
		double[] imagParts = null;
		if (count != 0)
		{
			double[] sourceReal = matrix.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int offset = matrix.m_offset;
			num_val value = default(num_val);
			num_val element = default(num_val);
			value.ip = 0d;
			while (true)
			{
				value.rp = sourceReal[offset];
				offset = offset + 1;
				num_val reciprocal = default(num_val);
				if (value.ip == 0d && value.rp == 0d)
				{
					AppException.Raise("singularity", uint.MaxValue);
					break;
				}
				num_val one = new num_val(1d);
				mcdiv(ref reciprocal, ref one, ref value);
				mcacosh(ref element, ref reciprocal);
				if (double.IsInfinity(element.rp) || double.IsInfinity(element.ip))
				{
					AppException.Raise("floating point error");
				}
				realParts[index] = element.rp;
				if (element.ip != 0d)
				{
					if (imagParts == null)
					{
						imagParts = new double[count];
					}
					imagParts[index] = element.ip;
				}
				index = index + 1;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd = rows + columnEnd;
					offset = matrix.Data.m_anr - rows + offset;
				}
			}
		}
		return new MatVal(realParts, imagParts, rows, matrix.Data.m_cols);
	}

	/// <summary>
	/// Complex arcsine built from exact special cases for zero, the real axis and the imaginary
	/// axis. A general formula handles everything else, with a rescaled variant for large
	/// magnitudes.
	/// </summary>
	internal static void mcasin(ref num_val result, ref num_val value) {
		double re = value.rp;
		double im = value.ip;
		double realPart = 0d;
		double imagPart = 0d;
		if (re == 0d && im == 0d)
		{
			realPart = 0d;
			imagPart = 0d;
		}
		else if (im == 0d)
		{
			// On the real axis inside [-1,1], Math.Asin gives the exact real result; ±1 yields
			// ±π/2.
			if (Math.Abs(re) <= 1d)
			{
				realPart = Math.Asin(re);
				imagPart = 0d;
			}
			else if (re >= 1d && re < 1e153)
			{
				// For re>1 the real part is π/2 and the imaginary part is -ln(re+√(re²-1)). For
				// example, re=2 gives -ln(3.732)≈-1.317.
				realPart = 1.5707963267948966d;
				imagPart = -Math.Log(Math.Sqrt(re * re - 1d) + re);
			}
			else if (re >= 1e153)
			{
				// For re≥1e153, re*re would overflow (1e400 exceeds the double range). Because
				// √(re²-1)+re≈2re, the code uses ln 2 + ln re instead; re=1e200 gives about
				// -461.2.
				realPart = 1.5707963267948966d;
				imagPart = -0.69314718055994529d - Math.Log(re);
			}
			else if (re > -1e153 && re < -1d)
			{
				// Mirror of the re>1 case: the real part is -π/2 and the imaginary part is
				// positive.
				realPart = -1.5707963267948966d;
				imagPart = Math.Log(Math.Sqrt(re * re - 1d) - re);
			}
			else if (re <= -1e153)
			{
				realPart = -1.5707963267948966d;
				imagPart = Math.Log(-re) + 0.69314718055994529d;
			}
		}
		else if (re == 0d)
		{
			// On the imaginary axis the result is purely imaginary: asinh(im) = ln(im+√(im²+1)),
			// with sign symmetry.
			realPart = 0d;
			if (im >= 0d && im < 1e153)
			{
				imagPart = Math.Log(Math.Sqrt(im * im + 1d) + im);
			}
			else if (im >= 1e153)
			{
				// For large im, √(im²+1)+im≈2im, so ln(im)+ln 2 avoids overflowing im*im.
				imagPart = Math.Log(im) + 0.69314718055994529d;
			}
			else if (im < 0d && im > -1e153)
			{
				imagPart = -Math.Log(Math.Sqrt(im * im + 1d) - im);
			}
			else
			{
				// Reached for im≤-1e153; a NaN im also lands here.
				imagPart = -Math.Log(-im) - 0.69314718055994529d;
			}
		}
		else
		{
			double halfDifference;
			double distanceToMinusOne;
			double distanceToPlusOne;
			double distanceSum;
			// General case: B=(|z+1|-|z-1|)/2 gives the real part through asin. The sum
			// |z+1|+|z-1| gives the imaginary magnitude ln(A+√(A²-1)), where A is half that sum.
			double absRe = Math.Abs(re);
			if (!(absRe > 1e7) && !(Math.Abs(im) > 1e7))
			{
				double shiftedUp = re + 1d;
				double imSquared = im * im;
				// distanceToMinusOne is |z+1| and distanceToPlusOne is |z-1|, computed directly
				// while neither part exceeds 1e7.
				distanceToMinusOne = Math.Sqrt(shiftedUp * shiftedUp + imSquared);
				double shiftedDown = re - 1d;
				distanceToPlusOne = Math.Sqrt(shiftedDown * shiftedDown + imSquared);
				halfDifference = distanceToMinusOne * 0.5 - distanceToPlusOne * 0.5;
				distanceSum = distanceToPlusOne + distanceToMinusOne;
				double clampedSum = distanceSum;
				// The sum is at least 2 in exact arithmetic, but rounding can dip below 2, which
				// would make the square root NaN.
				if (clampedSum < 2d)
				{
					clampedSum = 2d;
				}
				// With s=2A, ln(√(s²-4)+s)-ln 2 equals ln(A+√(A²-1)). For z=3+4i: s≈10.129, giving
				// ≈2.306. This magnitude is scaled by dj(-im, re) and negated.
				imagPart = -((Math.Log(Math.Sqrt((clampedSum - 2d) * (clampedSum + 2d)) + clampedSum) - 0.69314718055994529d) * dj(-im, re));
			}
			else
			{
				// Above 1e7 the distances are computed as the larger magnitude times a square root
				// of ratios near 1, so no term is squared at full size.
				double absIm = Math.Abs(im);
				double upRatio;
				double downRatio;
				if (absRe > absIm)
				{
					upRatio = (re + 1d) / re;
					double imRatio = im / re;
					downRatio = (re - 1d) / re;
					double imRatioSquared = imRatio * imRatio;
					distanceToMinusOne = Math.Sqrt(upRatio * upRatio + imRatioSquared) * absRe;
					distanceToPlusOne = Math.Sqrt(downRatio * downRatio + imRatioSquared) * absRe;
				}
				else
				{
					upRatio = (re + 1d) / im;
					downRatio = (re - 1d) / im;
					distanceToMinusOne = Math.Sqrt(upRatio * upRatio + 1d) * absIm;
					distanceToPlusOne = Math.Sqrt(downRatio * downRatio + 1d) * absIm;
				}
				halfDifference = distanceToMinusOne * 0.5 - distanceToPlusOne * 0.5;
				distanceSum = distanceToPlusOne + distanceToMinusOne;
				// For large |z|, A+√(A²-1)≈2A, so ln of the sum suffices. For example, re=1e8,
				// im=1 gives ln(2e8)≈19.11 before dj scaling.
				imagPart = -(dj(-im, re) * Math.Log(distanceSum));
			}
			// Subtracting two nearly equal distances can cancel to 0. Since |z+1|²-|z-1|²=4re, B
			// also equals 2re/sum, which keeps the small value. For example, re=1, im=1e10 gives
			// 1e-10.
			if (halfDifference == 0d)
			{
				halfDifference = re * 2d / distanceSum;
			}
			// Rounding can push B just outside [-1,1], where Math.Asin returns NaN, so it is
			// clamped.
			if (halfDifference > 1d)
			{
				halfDifference = 1d;
			}
			else if (halfDifference < -1d)
			{
				halfDifference = -1d;
			}
			realPart = Math.Asin(halfDifference);
		}
		result.rp = realPart;
		result.ip = imagPart;
	}

	/// <summary>
	/// Column-vector entry for the arcsine; il does the work.
	/// </summary>
	internal static MatVal ij(MatVal a) {
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		return il(a);
	}

	/// <summary>
	/// Scalar arcsine. The dim is kept when it is identity and otherwise passed through Dim.Id(dim,
	/// 1u), then mcasin fills the value.
	/// </summary>
	internal static NumVal ik(NumVal a) {
		Dim resultDim;
		NumVal result = new NumVal();
		Dim dim = ((DimVal)a).m_dim;
		if (object.ReferenceEquals(dim, Dim.identity))
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		((DimVal)result).m_dim = resultDim;
		mcasin(ref result.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}

	/// <summary>
	/// Arcsine dispatcher: nested input goes to io; dense input goes to ir (real) or iq (complex).
	/// </summary>
	internal static MatVal il(MatVal matrix) {
		Dim resultDim;
		if (matrix.HasPtrs)
		{
			return io(matrix);
		}
		MatVal result;
		Dim dim = ((DimVal)matrix).m_dim;
		if (object.ReferenceEquals(dim, Dim.identity))
		{
			resultDim = dim;
		}
		else
		{
			resultDim = Dim.Id(dim, 1u);
		}
		if (matrix.m_iarr == null)
		{
			result = ir(matrix);
		}
		else
		{
			result = iq(matrix);
		}
		((DimVal)result).m_dim = resultDim;
		return result;
	}

	/// <summary>
	/// Per-element arcsine walker: scalar cells use ik, nested column vectors recurse through il.
	/// </summary>
	internal static MatVal io(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int cols = matrix.Data.m_cols;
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
						object item = matrix.get___nd4735e3a265e16eee03f5971(row, col);
						object element;
						NumVal itemNum = item as NumVal;
						if (itemNum != null)
						{
							element = ik(itemNum);
						}
						else
						{
							MatVal itemMat = item as MatVal;
							if (itemMat == null)
							{
								AppException.Raise("must be a scalar or a vector", 1u);
								return result;
							}
							if (itemMat.Data.m_cols != 1)
							{
								AppException.Raise("must be vector", 1u);
								return result;
							}
							element = il(itemMat);
						}
						result.set___nd4735e3a265e16eee03f5971(row, col, element);
						row = row + 1;
					}
					while (row < rows);
				}
				col = col + 1;
			}
			while (col < cols);
		}
		return result;
	}

	/// <summary>
	/// Dense complex arcsine with the strided walk of ia. There is no zero check, since mcasin maps
	/// 0 to 0.
	/// </summary>
	internal static MatVal iq(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int count = matrix.Data.m_cols * rows;
		double[] realParts = new double[count];
		double[] imagParts = null;
		if (count != 0)
		{
			double[] sourceReal = matrix.m_rarr;
			double[] sourceImag = matrix.m_iarr;
			int index = 0;
			int columnEnd = rows;
			int offset = matrix.m_offset;
			num_val value = default(num_val);
			num_val element = default(num_val);
			while (true)
			{
				value.rp = sourceReal[offset];
				value.ip = sourceImag[offset];
				offset = offset + 1;
				mcasin(ref element, ref value);
				if (double.IsInfinity(element.ip) || double.IsInfinity(element.rp))
				{
					AppException.Raise("floating point error");
				}
				realParts[index] = element.rp;
				if (element.ip != 0d)
				{
					if (imagParts == null)
					{
						imagParts = new double[count];
					}
					imagParts[index] = element.ip;
				}
				index = index + 1;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd = rows + columnEnd;
					offset = matrix.Data.m_anr - rows + offset;
				}
			}
		}
		return new MatVal(realParts, imagParts, rows, matrix.Data.m_cols);
	}

	/// <summary>
	/// Real-only arcsine. Inputs with |re|&gt;1 yield complex results, which allocate the imaginary
	/// array on first need.
	/// </summary>
	internal static MatVal ir(MatVal matrix) {
		int rows = matrix.Data.m_rows;
		int count = matrix.Data.m_cols * rows;
		double[] realParts = new double[count];
		double[] imagParts = null;
		if (count != 0)
		{
			double[] sourceReal = matrix.m_rarr;
			int index = 0;
			int columnEnd = rows;
			int offset = matrix.m_offset;
			num_val value = default(num_val);
			num_val element = default(num_val);
			value.ip = 0d;
			while (true)
			{
				value.rp = sourceReal[offset];
				offset = offset + 1;
				mcasin(ref element, ref value);
				if (double.IsInfinity(element.rp) || double.IsInfinity(element.ip))
				{
					AppException.Raise("floating point error");
				}
				realParts[index] = element.rp;
				if (element.ip != 0d)
				{
					if (imagParts == null)
					{
						imagParts = new double[count];
					}
					imagParts[index] = element.ip;
				}
				index = index + 1;
				if (index >= columnEnd)
				{
					if (index >= count)
					{
						break;
					}
					columnEnd = rows + columnEnd;
					offset = matrix.Data.m_anr - rows + offset;
				}
			}
		}
		return new MatVal(realParts, imagParts, rows, matrix.Data.m_cols);
	}
}
