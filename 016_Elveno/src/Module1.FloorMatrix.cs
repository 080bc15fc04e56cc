/*
 * Computes the floor of scalar, complex and matrix values, either with one operand or with two
 * operands of matching dimension. Scalars go straight to the runtime floor routines. Plain numeric
 * matrices are floored in tight loops over their backing arrays. Matrices whose elements are
 * themselves values are walked cell by cell, and each cell is sent back to the scalar or vector
 * entry points, so nesting is handled by recursion. There are two parallel families: one uses
 * Math.Floor or the strict routines, chosen in places by RuntimeOptions.strict_comparisons, and
 * the other always uses the fuzzy routines. Every result gets a dimension derived from its
 * operands, and any infinite floored part raises "floating point error".
 */
using System;
using Mpl.Run;
using Mcd;
internal partial class Module1
{
	/// <summary>
	/// Floors one scalar with mcfloor. The result takes its dimension from the operand.
	/// </summary>
	internal static NumVal uh(NumVal a)
	{
		NumVal b = new NumVal();
		var va = a.m_dim;
		((DimVal)b).m_dim = ((object)va == (object)Dim.identity? va: Dim.Id(va, 1));
		mcfloor(ref b.Data, ref a.Data);
		// Both the real and the imaginary part are checked, so an infinity in either part raises.
		// NaN is not an infinity and passes this check.
		if ((((Double.IsInfinity(b.Data.ip)? 1: 0)) | ((Double.IsInfinity(b.Data.rp)? 1: 0)) | 0) != 0) AppException.Raise("floating point error");
		return b;
	}
	/// <summary>
	/// Two-operand scalar floor. It picks the strict or the fuzzy routine from the runtime option
	/// each time it is called, so changing the option affects later calls at once.
	/// </summary>
	internal static NumVal ui(NumVal a, NumVal b)
	{
		NumVal c = new NumVal();
		var va = a.m_dim;
		var vb = b.m_dim;
		((DimVal)c).m_dim = (object)va == (object)vb? va: Dim.Eq(va, vb);
		var vc = b.Data;
		var vd = a.Data;
		if (RuntimeOptions.strict_comparisons)
			mcFloorStrict(ref c.Data, ref vd, ref vc);
		else
			mcFloorFuzzy(ref c.Data, ref vd, ref vc);
		if ((((Double.IsInfinity(c.Data.ip)? 1: 0)) | ((Double.IsInfinity(c.Data.rp)? 1: 0)) | 0) != 0) AppException.Raise("floating point error");
		return c;
	}
	/// <summary>
	/// The matrix is the first operand and must be a single column. The 1 passed to Raise marks the
	/// failing argument position.
	/// </summary>
	internal static MatVal uj(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1);
		return us(a, b);
	}
	/// <summary>
	/// Same check as uj, but the error names argument position 2, and the work goes to ut instead
	/// of us.
	/// </summary>
	internal static MatVal uk(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1) AppException.Raise("must be vector", 2);
		return ut(a, b);
	}
	/// <summary>
	/// Both operands must be single columns with the same row count before uu pairs them element by
	/// element.
	/// </summary>
	internal static MatVal ul(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1);
		if (b.Data.m_cols != 1) AppException.Raise("must be vector", 2);
		if (a.Data.m_rows != b.Data.m_rows) AppException.Raise("array size mismatch", 0xffffffff);
		return uu(a, b);
	}
	/// <summary>
	/// Fuzzy counterpart of uh: it always calls mcfloorFuzzy and ignores the strict option.
	/// </summary>
	internal static NumVal um(NumVal a)
	{
		NumVal b = new NumVal();
		var va = a.m_dim;
		((DimVal)b).m_dim = ((object)va == (object)Dim.identity? va: Dim.Id(va, 1));
		mcfloorFuzzy(ref b.Data, ref a.Data);
		if ((((Double.IsInfinity(b.Data.ip)? 1: 0)) | ((Double.IsInfinity(b.Data.rp)? 1: 0)) | 0) != 0) AppException.Raise("floating point error");
		return b;
	}
	/// <summary>
	/// Fuzzy counterpart of ui: it always calls mcFloorFuzzy, whatever the strict option says.
	/// </summary>
	internal static NumVal un(NumVal a, NumVal b)
	{
		NumVal c = new NumVal();
		var va = a.m_dim;
		var vb = b.m_dim;
		((DimVal)c).m_dim = (object)va == (object)vb? va: Dim.Eq(va, vb);
		mcFloorFuzzy(ref c.Data, ref a.Data, ref b.Data);
		if ((((Double.IsInfinity(c.Data.ip)? 1: 0)) | ((Double.IsInfinity(c.Data.rp)? 1: 0)) | 0) != 0) AppException.Raise("floating point error");
		return c;
	}
	/// <summary>
	/// uo, up and uq check their operands the same way as uj, uk and ul, but they route to the
	/// fuzzy matrix paths uw, ux and uy.
	/// </summary>
	internal static MatVal uo(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1);
		return uw(a, b);
	}
	internal static MatVal up(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1) AppException.Raise("must be vector", 2);
		return ux(a, b);
	}
	internal static MatVal uq(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1);
		if (b.Data.m_cols != 1) AppException.Raise("must be vector", 2);
		if (a.Data.m_rows != b.Data.m_rows) AppException.Raise("array size mismatch", 0xffffffff);
		return uy(a, b);
	}
	/// <summary>
	/// Unary floor of a matrix. Nested matrices go to uz. Otherwise the presence of an imaginary
	/// array chooses between the complex loop va and the real loop vx.
	/// </summary>
	internal static MatVal ur(MatVal mx)
	{
		if (mx.HasPtrs)
			return uz(mx);
		else 
		{
			MatVal mv;
			var dm = mx.m_dim;
			var dim = (object)dm == (object)Dim.identity? dm: Dim.Id(dm, 1);
			// A non-null m_iarr marks stored complex data. The real path skips imaginary handling
			// completely.
			if (mx.m_iarr != null)
				mv = va(mx);
			else
				mv = vx(mx);
			((DimVal)mv).m_dim = dim;
			return mv;
		}
	}
	/// <summary>
	/// Matrix-by-scalar floor with the matrix as the first operand. With a real matrix, a scalar
	/// whose imaginary part is exactly 0.0 takes the real-scalar routine vz; otherwise vc is used.
	/// </summary>
	internal static MatVal us(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
			return vb(a, b);
		MatVal mv;
		var db = b.m_dim;
		var da = a.m_dim;
		var dim = (object)da == (object)db? da: Dim.Eq(da, db);
		if (a.m_iarr != null)
			mv = vd(a, ref b.Data);
		else 
		{
			if (b.Data.ip == 0.0)
				mv = vz(a, ref b.Data);
			else
				mv = vc(a, ref b.Data);
		}
		((DimVal)mv).m_dim = dim;
		return mv;
	}
	/// <summary>
	/// Mirror of us. The scalar's dimension is passed to Dim.Eq first, and the work goes to ve, vg,
	/// wd or vf.
	/// </summary>
	internal static MatVal ut(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
			return ve(a, b);
		MatVal mv;
		var vc = b.m_dim;
		var va = a.m_dim;
		var dim = (object)vc == (object)va? vc: Dim.Eq(vc, va);
		if (a.m_iarr != null)
			mv = vg(a, ref b.Data);
		else 
		{
			if (b.Data.ip == 0.0)
				mv = wd(a, ref b.Data);
			else
				mv = vf(a, ref b.Data);
		}
		((DimVal)mv).m_dim = dim;
		return mv;
	}
	/// <summary>
	/// Matrix-by-matrix floor. If neither matrix is nested, the four combinations of real or
	/// complex storage each get their own routine. If either is nested, vh walks them cell by cell.
	/// </summary>
	internal static MatVal uu(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			MatVal mv;
			var vc = b.m_dim;
			var va = a.m_dim;
			var dim = (object)va == (object)vc? va: Dim.Eq(va, vc);
			if (a.m_iarr != null)
			{
				if (b.m_iarr != null)
					mv = vk(a, b);
				else
					mv = vj(a, b);
			}
			else 
			{
				if (b.m_iarr != null)
					mv = vi(a, b);
				else
					mv = vy(a, b);
			}
			((DimVal)mv).m_dim = dim;
			return mv;
		}
		return vh(a, b);
	}
	/// <summary>
	/// Fuzzy unary matrix floor: nested matrices go to vl, complex ones to vm and real ones to wa.
	/// </summary>
	internal static MatVal uv(MatVal mx)
	{
		if (mx.HasPtrs)
			return vl(mx);
		else 
		{
			MatVal mv;
			var va = mx.m_dim;
			var dim = (object)va == (object)Dim.identity? va: Dim.Id(va, 1);
			if (mx.m_iarr != null)
				mv = vm(mx);
			else
				mv = wa(mx);
			((DimVal)mv).m_dim = dim;
			return mv;
		}
	}
	/// <summary>
	/// Fuzzy version of us, dispatching to vn, vp, wc or vo.
	/// </summary>
	internal static MatVal uw(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
			return vn(a, b);
		MatVal mv;
		var vc = b.m_dim;
		var va = a.m_dim;
		var dim = (object)va == (object)vc? va: Dim.Eq(va, vc);
		if (a.m_iarr != null)
			mv = vp(a, ref b.Data);
		else 
		{
			if (b.Data.ip == 0.0)
				mv = wc(a, ref b.Data);
			else
				mv = vo(a, ref b.Data);
		}
		((DimVal)mv).m_dim = dim;
		return mv;
	}
	/// <summary>
	/// Fuzzy version of ut, dispatching to vq, vs, we or vr.
	/// </summary>
	internal static MatVal ux(MatVal a, NumVal b)
	{
		if (a.HasPtrs)
			return vq(a, b);
		MatVal mv;
		var vc = b.m_dim;
		var va = a.m_dim;
		var dim = (object)vc == (object)va? vc: Dim.Eq(vc, va);
		if (a.m_iarr != null)
			mv = vs(a, ref b.Data);
		else 
		{
			if (b.Data.ip == 0.0)
				mv = we(a, ref b.Data);
			else
				mv = vr(a, ref b.Data);
		}
		((DimVal)mv).m_dim = dim;
		return mv;
	}
	/// <summary>
	/// Fuzzy version of uu, using vw, vv, vu and wb, with vt for nested operands.
	/// </summary>
	internal static MatVal uy(MatVal a, MatVal b)
	{
		if (!a.HasPtrs && !b.HasPtrs)
		{
			MatVal mv;
			var vc = b.m_dim;
			var va = a.m_dim;
			var dim = (object)va == (object)vc? va: Dim.Eq(va, vc);
			if (a.m_iarr != null)
			{
				if (b.m_iarr != null)
					mv = vw(a, b);
				else
					mv = vv(a, b);
			}
			else 
			{
				if (b.m_iarr != null)
					mv = vu(a, b);
				else
					mv = wb(a, b);
			}
			((DimVal)mv).m_dim = dim;
			return mv;
		}
		return vt(a, b);
	}
	/// <summary>
	/// Floors every cell of a nested matrix and stores the results in a new matrix of the same
	/// shape. It walks column by column.
	/// </summary>
	internal static MatVal uz(MatVal x)
	{
		int mi, j;
		NumVal nv;
		MatVal mv;
		object dv;
		int rows = x.Data.m_rows, cols = x.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (j = 0; j < cols; j++)
		for (mi = 0; mi < rows; mi++)
		{
			dv = x.get___nd4735e3a265e16eee03f5971(mi, j);
			// A scalar cell is floored by uh. A cell that is a single-column matrix goes back
			// through ur, so deeper nesting recurses. Any other cell raises.
			if (dv is NumVal)
			{
				nv = (NumVal)dv;
				dv = uh(nv);
			}
			else if (!(dv is MatVal))
				AppException.Raise("must be a scalar or a vector", 1);
			else
			{
				mv = (MatVal)dv;
				if (mv.Data.m_cols != 1)
					AppException.Raise("must be vector", 1);
				dv = ur(mv);
			}
			res.set___nd4735e3a265e16eee03f5971(mi, j, dv);
		}
		return res;
	}
	/// <summary>
	/// Complex floor over stored data. It uses Math.Floor on each part, or mcfloorFuzzy when strict
	/// comparisons are off. The output is densely packed in column-major order.
	/// </summary>
	internal static MatVal va(MatVal x)
	{
		int mi;
		int rows = x.Data.m_rows;
		int len = x.Data.m_cols*rows;
		int nr;
		int offset;
		num_val val = new num_val(), fl = new num_val();
		double[] re = new double[len];
		double[] im = null;
		if (len != 0)
		{
			double[] x_rarr = x.m_rarr, x_iarr = x.m_iarr;
			mi = 0;
			nr = rows;
			offset = x.m_offset;
			do
			{
				val.rp = x_rarr[offset];
				val.ip = x_iarr[offset];
				offset++;
				// The strict option is read for every element, not once per call.
				if (RuntimeOptions.strict_comparisons)
				{
					fl.rp = Math.Floor(val.rp);
					fl.ip = Math.Floor(val.ip);
				}
				else
					mcfloorFuzzy(ref fl, ref val);
				if ((((Double.IsInfinity(fl.ip)? 1: 0)) | ((Double.IsInfinity(fl.rp)? 1: 0)) | 0) != 0)
					AppException.Raise("floating point error");
				re[mi] = fl.rp;
				// The imaginary array is allocated only when some floored imaginary part is
				// nonzero. If every one is zero, the result stays real with im null.
				if (fl.ip != 0.0)
				{
					if (im == null)
						im = new double[len];
					im[mi] = fl.ip;
				}
				// The source may be a view with leading dimension m_anr. After each column, the
				// offset jumps over the unused storage. For example, with rows=2, m_anr=5 and
				// m_offset=0, the loop reads offsets 0, 1, 5, 6, 10, 11.
				if (++mi >= nr)
				{
					if (mi >= len)
						break;
					nr += rows;
					offset = offset + x.Data.m_anr - rows;
				}
			} while (true);
		}
		return new MatVal(re, im, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Nested matrix with a second operand. Each cell of a is paired with b using the same routines
	/// as the non-nested paths. The result has a's shape.
	/// </summary>
	internal static MatVal vb(MatVal a, NumVal b)
	{
		int c, j;
		int rows = a.Data.m_rows, cols = a.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		object bv = b;
		object dv, dv1 = null;
		NumVal nv;
		MatVal mv;
		for (j = 0; j < cols; j++)
		for (c = 0; c < rows; c++)
		{
			dv = a.get___nd4735e3a265e16eee03f5971(c, j);
			if (dv is NumVal)
			{
				nv = (NumVal)dv;
				// A scalar cell uses ui directly. If b is a matrix, uk takes b as the matrix
				// operand and the cell as the scalar.
				if (bv is NumVal)
					dv1 = ui(nv, (NumVal)bv);
				else if (!(bv is MatVal))
					AppException.Raise("must be a scalar or a vector", 2);
				else
					dv1 = uk((MatVal)bv, nv);
			}
			else if (!(dv is MatVal))
				AppException.Raise("must be a scalar or a vector", 1);
			else
			{
				mv = (MatVal)dv;
				if (bv is NumVal)
					dv1 = uj(mv, (NumVal)bv);
				else if (!(bv is MatVal))
					AppException.Raise("must be a scalar or a vector", 2);
				else
					dv1 = ul(mv, (MatVal)bv);
			}
			res.set___nd4735e3a265e16eee03f5971(c, j, dv1);
		}
		return res;
	}
	/// <summary>
	/// Mirror of vb for ut. Scalar cells go to wg or wm, and vector cells go to uk or wi. Error
	/// positions are reported with the operand roles swapped.
	/// </summary>
	internal static MatVal ve(MatVal a, NumVal b)
	{
		int c, j;
		int rows = a.Data.m_rows, cols = a.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		object bv = b;
		object dv, dv1 = null;
		NumVal nv;
		MatVal mv, mv1;
		for (j = 0; j < cols; j++)
		for (c = 0; c < rows; c++)
		{
			dv = a.get___nd4735e3a265e16eee03f5971(c, j);
			if (dv is NumVal)
			{
				nv = (NumVal)dv;
				if (bv is NumVal)
					dv1 = wg(nv, (NumVal)bv);
				else if (!(bv is MatVal))
					AppException.Raise("must be a scalar or a vector", 1);
				else
				{
					mv1 = (MatVal)bv;
					if (mv1.Data.m_cols != 1)
						AppException.Raise("must be vector", 2);
					else
						dv1 = wm(mv1, nv);
				}
			}
			else if (!(dv is MatVal))
				AppException.Raise("must be a scalar or a vector", 2);
			else
			{
				mv = (MatVal)dv;
				if (bv is NumVal)
					dv1 = uk(mv, (NumVal)bv);
				else if (!(bv is MatVal))
					AppException.Raise("must be a scalar or a vector", 1);
				else
					dv1 = wi(mv, (MatVal)bv);
			}
			res.set___nd4735e3a265e16eee03f5971(c, j, dv1);
		}
		return res;
	}
	/// <summary>
	/// Walks the two nested matrices in step and pairs the cells at the same (row, column). Only
	/// a's dimensions bound the loop.
	/// </summary>
	internal static MatVal vh(MatVal a, MatVal b)
	{
		int c, j;
		object dv, dv1;
		NumVal nv;
		MatVal mv;
		int rows = a.Data.m_rows, cols = a.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (j = 0; j < cols; j++)
		for (c = 0; c < rows; c++)
		{
			// The value read from b is replaced by the computed result, and that result is what
			// gets stored in the cell.
			dv1 = b.get___nd4735e3a265e16eee03f5971(c, j);
			dv = a.get___nd4735e3a265e16eee03f5971(c, j);
			if (dv is NumVal)
			{
				nv = (NumVal)dv;
				if (dv1 is NumVal)
					dv1 = ui(nv, (NumVal)dv1);
				else if (!(dv1 is MatVal))
					AppException.Raise("must be a scalar or a vector", 2);
				else
				{
					mv = (MatVal)dv1;
					if (mv.Data.m_cols != 1)
						AppException.Raise("must be vector", 2);
					else 
						dv1 = ut(mv, nv);
				}
			}
			else if (!(dv is MatVal))
				AppException.Raise("must be a scalar or a vector", 1);
			else
			{
				mv = (MatVal)dv;
				if (dv1 is NumVal)
				{
					if (mv.Data.m_cols != 1)
						AppException.Raise("must be vector", 1);
					else 
						dv1 = us(mv, (NumVal)dv1);
				}
				else if (!(dv1 is MatVal))
					AppException.Raise("must be a scalar or a vector", 2);
				else
					dv1 = ul(mv, (MatVal)dv1);
			}
			res.set___nd4735e3a265e16eee03f5971(c, j, dv1);
		}
		return res;
	}
	/// <summary>
	/// Fuzzy version of uz, using um for scalar cells and uv for vector cells.
	/// </summary>
	internal static MatVal vl(MatVal x)
	{
		int mi, j;
		NumVal nv;
		MatVal mv;
		object dv;
		int rows = x.Data.m_rows, cols = x.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (j = 0; j < cols; j++)
		for (mi = 0; mi < rows; mi++)
		{
			dv = x.get___nd4735e3a265e16eee03f5971(mi, j);
			if (dv is NumVal)
			{
				nv = (NumVal)dv;
				dv = um(nv);
			}
			else if (!(dv is MatVal))
				AppException.Raise("must be a scalar or a vector", 1);
			else
			{
				mv = (MatVal)dv;
				if (mv.Data.m_cols != 1)
					AppException.Raise("must be vector", 1);
				dv = uv(mv);
			}
			res.set___nd4735e3a265e16eee03f5971(mi, j, dv);
		}
		return res;
	}
	/// <summary>
	/// Fuzzy version of va. It always calls mcfloorFuzzy, and it uses the same stride walk and lazy
	/// imaginary array.
	/// </summary>
	internal static MatVal vm(MatVal x)
	{
		int mi;
		int rows = x.Data.m_rows;
		int len = x.Data.m_cols*rows;
		int nr;
		int offset;
		num_val val = new num_val(), fl = new num_val();
		double[] re = new double[len];
		double[] im = null;
		if (len != 0)
		{
			double[] x_rarr = x.m_rarr, x_iarr = x.m_iarr;
			mi = 0;
			nr = rows;
			offset = x.m_offset;
			do
			{
				val.rp = x_rarr[offset];
				val.ip = x_iarr[offset];
				offset++;
				mcfloorFuzzy(ref fl, ref val);
				if ((((Double.IsInfinity(fl.ip)? 1: 0)) | ((Double.IsInfinity(fl.rp)? 1: 0)) | 0) != 0)
					AppException.Raise("floating point error");
				re[mi] = fl.rp;
				if (fl.ip != 0.0)
				{
					if (im == null)
						im = new double[len];
					im[mi] = fl.ip;
				}
				if (++mi >= nr)
				{
					if (mi >= len)
						break;
					nr += rows;
					offset = offset + x.Data.m_anr - rows;
				}
			} while (true);
		}
		return new MatVal(re, im, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Fuzzy version of vb, built on un, up, uo and uq.
	/// </summary>
	internal static MatVal vn(MatVal a, NumVal b)
	{
		int c, j;
		int rows = a.Data.m_rows, cols = a.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		object bv = b;
		object dv, dv1 = null;
		NumVal nv;
		MatVal mv;
		for (j = 0; j < cols; j++)
		for (c = 0; c < rows; c++)
		{
			dv = a.get___nd4735e3a265e16eee03f5971(c, j);
			if (dv is NumVal)
			{
				nv = (NumVal)dv;
				if (bv is NumVal)
					dv1 = un(nv, (NumVal)bv);
				else if (!(bv is MatVal))
					AppException.Raise("must be a scalar or a vector", 2);
				else
					dv1 = up((MatVal)bv, nv);
			}
			else if (!(dv is MatVal))
				AppException.Raise("must be a scalar or a vector", 1);
			else
			{
				mv = (MatVal)dv;
				if (bv is NumVal)
					dv1 = uo(mv, (NumVal)bv);
				else if (!(bv is MatVal))
					AppException.Raise("must be a scalar or a vector", 2);
				else
					dv1 = uq(mv, (MatVal)bv);
			}
			res.set___nd4735e3a265e16eee03f5971(c, j, dv1);
		}
		return res;
	}
	/// <summary>
	/// Fuzzy version of ve, built on wj, wo, up and wl.
	/// </summary>
	internal static MatVal vq(MatVal a, NumVal b)
	{
		int c, j;
		int rows = a.Data.m_rows, cols = a.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		object bv = b;
		object dv, dv1 = null;
		NumVal nv;
		MatVal mv, mv1;
		for (j = 0; j < cols; j++)
		for (c = 0; c < rows; c++)
		{
			dv = a.get___nd4735e3a265e16eee03f5971(c, j);
			if (dv is NumVal)
			{
				nv = (NumVal)dv;
				if (bv is NumVal)
					dv1 = wj(nv, (NumVal)bv);
				else if (!(bv is MatVal))
					AppException.Raise("must be a scalar or a vector", 1);
				else
				{
					mv1 = (MatVal)bv;
					if (mv1.Data.m_cols != 1)
						AppException.Raise("must be vector", 2);
					else
						dv1 = wo(mv1, nv);
				}
			}
			else if (!(dv is MatVal))
				AppException.Raise("must be a scalar or a vector", 2);
			else
			{
				mv = (MatVal)dv;
				if (bv is NumVal)
					dv1 = up(mv, (NumVal)bv);
				else if (!(bv is MatVal))
					AppException.Raise("must be a scalar or a vector", 1);
				else
					dv1 = wl(mv, (MatVal)bv);
			}
			res.set___nd4735e3a265e16eee03f5971(c, j, dv1);
		}
		return res;
	}
	/// <summary>
	/// Fuzzy version of vh, built on un, ux, uw and uq.
	/// </summary>
	internal static MatVal vt(MatVal a, MatVal b)
	{
		int c, j;
		object dv, dv1;
		NumVal nv;
		MatVal mv;
		int rows = a.Data.m_rows, cols = a.Data.m_cols;
		MatVal res = new MatVal(rows, cols);
		for (j = 0; j < cols; j++)
		for (c = 0; c < rows; c++)
		{
			dv1 = b.get___nd4735e3a265e16eee03f5971(c, j);
			dv = a.get___nd4735e3a265e16eee03f5971(c, j);
			if (dv is NumVal)
			{
				nv = (NumVal)dv;
				if (dv1 is NumVal)
					dv1 = un(nv, (NumVal)dv1);
				else if (!(dv1 is MatVal))
					AppException.Raise("must be a scalar or a vector", 2);
				else
				{
					mv = (MatVal)dv1;
					if (mv.Data.m_cols != 1)
						AppException.Raise("must be vector", 2);
					else 
						dv1 = ux(mv, nv);
				}
			}
			else if (!(dv is MatVal))
				AppException.Raise("must be a scalar or a vector", 1);
			else
			{
				mv = (MatVal)dv;
				if (dv1 is NumVal)
				{
					if (mv.Data.m_cols != 1)
						AppException.Raise("must be vector", 1);
					else 
						dv1 = uw(mv, (NumVal)dv1);
				}
				else if (!(dv1 is MatVal))
					AppException.Raise("must be a scalar or a vector", 2);
				else
					dv1 = uq(mv, (MatVal)dv1);
			}
			res.set___nd4735e3a265e16eee03f5971(c, j, dv1);
		}
		return res;
	}
	/// <summary>
	/// Real strict floor. It walks with the same stride logic as va and applies Math.Floor to each
	/// element.
	/// </summary>
	internal static MatVal vx(MatVal x)
	{
		int rows = x.Data.m_rows;
		int len = x.Data.m_cols*rows, i;
		int nr, offset;
		double d;
		double[] re = new double[len];
		if (len != 0)
		{
			double[] x_rarr = x.m_rarr;
			i = 0;
			nr = rows;
			offset = x.m_offset;
			do
			{
				// Floor of a finite double is never infinite, so this check catches only infinite
				// input.
				d = Math.Floor(x_rarr[offset++]);
				if (Double.IsInfinity(d))
					AppException.Raise("floating point error");
				re[i] = d;
				if (++i >= nr)
				{
					if (i >= len)
						break;
					nr += rows;
					offset = offset + x.Data.m_anr - rows;
				}
			} while (true);
		}
		return new MatVal(re, (double[])null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Real fuzzy floor that uses tz for each element instead of Math.Floor.
	/// </summary>
	internal static MatVal wa(MatVal x)
	{
		int rows = x.Data.m_rows;
		int len = x.Data.m_cols*rows, i;
		int nr, offset;
		double d, val;
		double[] re = new double[len];
		if (len != 0)
		{
			double[] x_rarr = x.m_rarr;
			i = 0;
			nr = rows;
			offset = x.m_offset;
			do
			{
				val = x_rarr[offset];
				d = tz(val);
				offset++;
				if (Double.IsInfinity(d))
					AppException.Raise("floating point error");
				re[i] = d;
				if (++i >= nr)
				{
					if (i >= len)
						break;
					nr += rows;
					offset = offset + x.Data.m_anr - rows;
				}
			} while (true);
		}
		return new MatVal(re, (double[])null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Returns the largest multiple of |x| that is not above y, after first nudging y by a factor
	/// just off 1.
	/// </summary>
	internal static double wf(double x, double y)
	{
		double a, b;
		double abs = Math.Abs(x), absy;
		// Positive y is scaled slightly up and negative y slightly down in magnitude, so both move
		// toward +infinity.
		if (y < 0)
			absy = 0.9999999999999998;
		else
			absy = 1.0000000000000002;
		b = absy*y;
		// The C# % result takes the sign of the dividend, so a negative remainder is shifted into
		// the range [0, abs). If x is 0, the remainder is NaN, so the result is NaN.
		a = b%abs;
		if (a < 0.0)
			a += abs;
		// Example: x=2, y=-7. Then b is about -6.9999999999999984 and b%2 is about
		// -0.9999999999999984, which becomes about 1.0000000000000016, so the result is -8.
		return b-a;
	}
}
