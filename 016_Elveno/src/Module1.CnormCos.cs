/*
 * Element-wise numeric kernels for runtime values: a pairwise operation on scalars and nested
 * arrays, the standard normal CDF, complex conjugate, cosine and hyperbolic cosine. Most
 * operations follow the same chain: an entry check for single-column shape, then a dispatcher,
 * then a per-element kernel. The dispatcher sends arrays whose HasPtrs is set to a walker that
 * recurses into each element, and other arrays to a dense kernel chosen by whether imaginary
 * storage (m_iarr) exists. Dense kernels read a strided source through m_offset and m_anr and
 * return a freshly packed array. The dispatcher attaches dimension metadata after the kernel
 * returns.
 */
using System;
using Mcd;
using Mpl.Run;
using static Mpl.Run.AppException;

internal partial class Module1
{
	// Nested array combined with a scalar, element by element
	// must be a scalar or a vector
	internal static MatVal ny(MatVal a, NumVal b)
	{
		// Walks a column by column, whatever a holds at each position, and returns a result of a's
		// shape. Scalar elements are paired with b through oj, and nested arrays with b through
		// nl.
		int n, c;
		object r; // any supported type
		int nr = a.Data.m_rows, nc = a.Data.m_cols;
		MatVal m = new MatVal(nr, nc);
		for ( n = 0; n < nc; ++n )
			for ( c = 0; c < nr; ++c )
			{
				switch ( a.get___nd4735e3a265e16eee03f5971(c,n) )
				{
				case NumVal d:
					switch ( b ) { case NumVal dy: r = oj(d, dy); break;
					// The return after each Raise keeps r definitely assigned at the set below;
					// without it the method does not compile.
					default: Raise("must be a scalar or a vector", 1u); return m;
					}
					break;
				case MatVal mx:
					switch ( b )
					{
						case NumVal dx: r = nl(mx, dx); break;
						default: Raise("must be a scalar or a vector", 1u); return m;
					}
					break;
				// An element of a that is neither NumVal nor MatVal raises with tag 2u, while
				// problems with the paired operand use 1u.
				default: Raise("must be a scalar or a vector", 2u); return m;
				}
				m.set___nd4735e3a265e16eee03f5971(c,n,r);
			}
		return m;
	}

	// Two nested arrays combined element by element
	// must be a scalar or a vector
	internal static MatVal ob(MatVal a, MatVal b)
	{
		// b is indexed with a's row and column counts and its own shape is never compared, so b
		// must be at least as large as a.
		int nr, n;
		int nr0 = a.Data.m_rows, nc0 = a.Data.m_cols;
		object r, x; // any supported type
		MatVal m = new MatVal(nr0, nc0);
		for ( n = 0; n < nc0; ++n )
			for ( nr = 0; nr < nr0; ++nr )
			{
				x = b.get___nd4735e3a265e16eee03f5971(nr,n);
				switch ( a.get___nd4735e3a265e16eee03f5971(nr,n) )
				{
				case NumVal d:
					// A scalar from a with an array from b goes to nl with the array first,
					// mirroring the array-with-scalar case handled by lq below.
					switch ( x ) { case MatVal my: r = nl(my, d); break;
					case NumVal dy: r = nk(d, dy); break;
					default: Raise("must be a scalar or a vector", 1u); return m;
					}
					break;
				case MatVal mx:
					switch ( x ) { case MatVal by: r = nm(mx, by); break;
					case NumVal dx: r = lq(mx, dx); break;
					default: Raise("must be a scalar or a vector", 1u); return m;
					}
					break;
				default:
					Raise("must be a scalar or a vector", 2u); return m;
				}
				m.set___nd4735e3a265e16eee03f5971(nr,n,r);
			}
		return m;
	}

	// Two-argument ceiling on scalars, honouring the comparison mode
	internal static NumVal oh(NumVal a, NumVal b)
	{
		NumVal r = new NumVal();
		// If both operands share one Dim reference it is reused directly; otherwise the pair is
		// passed to Dim.Eq.
		r.m_dim = ReferenceEquals(a.m_dim, b.m_dim) ? a.m_dim : Dim.Eq(a.m_dim, b.m_dim);
		// RuntimeOptions.strict_comparisons picks mcCeilStrict or mcCeilFuzzy, so the same inputs
		// can give different results depending on the global mode.
		if ( RuntimeOptions.strict_comparisons )
			mcCeilStrict(ref r.Data, ref a.Data, ref b.Data);
		else
			mcCeilFuzzy(ref r.Data, ref a.Data, ref b.Data);
		// An infinite real or imaginary part raises a floating point error.
		if ( double.IsInfinity(r.Data.rp) | double.IsInfinity(r.Data.ip) )
			Raise("floating point error");
		return r;
	}

	// Checks two vectors of equal length
	// must be vector; array size mismatch
	internal static MatVal oi(MatVal a, MatVal b)
	{
		// Both operands must be single columns with equal row counts before ol is reached; a
		// length mismatch uses the tag uint.MaxValue.
		if ( a.Data.m_cols != 1 ) Raise("must be vector", 1u);
		if ( b.Data.m_cols != 1 ) Raise("must be vector", 2u);
		if ( a.Data.m_rows != b.Data.m_rows )
			Raise("array size mismatch", uint.MaxValue);
		return ol(a, b);
	}

	// Two-argument ceiling on scalars
	internal static NumVal oj(NumVal a, NumVal b)
	{
		// Same as oh except it always uses mcCeilFuzzy and ignores strict_comparisons.
		NumVal r = new NumVal();
		r.m_dim = ReferenceEquals(a.m_dim, b.m_dim) ? a.m_dim : Dim.Eq(a.m_dim, b.m_dim);
		mcCeilFuzzy(ref r.Data, ref a.Data, ref b.Data);
		if ( double.IsInfinity(r.Data.rp) | double.IsInfinity(r.Data.ip) )
			Raise("floating point error");
		return r;
	}

	// Checks two vectors of equal length
	// must be vector; array size mismatch
	internal static MatVal ok(MatVal a, MatVal b)
	{
		if ( a.Data.m_cols != 1 ) Raise("must be vector", 1u);
		if ( b.Data.m_cols != 1 ) Raise("must be vector", 2u);
		if ( a.Data.m_rows != b.Data.m_rows )
			Raise("array size mismatch", uint.MaxValue);
		return om(a, b);
	}

	// Vector operation, picked by real or complex storage
	internal static MatVal ol(MatVal mx, MatVal my)
	{
		MatVal r
;
		// If either side is nested, both go to oo. Otherwise the choice depends on which operands
		// carry imaginary storage: both real goes to na, only my complex to op, only mx complex to
		// oq, and both complex to os.
		if ( ! (mx.HasPtrs || my.HasPtrs) )
		{
			Dim d = ReferenceEquals(mx.m_dim, my.m_dim) ? mx.m_dim : Dim.Eq(mx.m_dim, my.m_dim);
			r = ( mx.m_iarr == null ? my.m_iarr == null ? na(mx, my) : op(mx, my) : my.m_iarr == null ? oq(mx, my) : os(mx, my) );
			// The dimension computed before the call overwrites whatever the chosen kernel set.
			r.m_dim = d;
		}
		else
			r = oo(mx, my);
		return r;
	}

	// Vector ceiling, picked by real or complex storage
	internal static MatVal om(MatVal mx, MatVal my)
	{
		MatVal r;
		// Same dispatch as ol, but with nd, ou, ov and ow for the dense cases and ot for nested
		// operands.
		if ( ! (mx.HasPtrs || my.HasPtrs) )
		{
			Dim d = ReferenceEquals(mx.m_dim, my.m_dim) ? mx.m_dim : Dim.Eq(mx.m_dim, my.m_dim);
			r = ( mx.m_iarr == null ? my.m_iarr == null ? nd(mx, my) : ou(mx, my) : my.m_iarr == null ? ov(mx, my) : ow(mx, my) );
			r.m_dim = d;
		}
		else
			r = ot(mx, my);
		return r;
	}

	// Nested vectors combined element by element
	// must be a scalar or a vector; must be vector
	internal static MatVal oo(MatVal a, MatVal b)
	{
		// Every nested array in the pair must be a single column. An array paired with an array
		// goes through oi, which also checks that their lengths match; two scalars go through oh.
		int nr, n;
		int nr0 = a.Data.m_rows, nc0 = a.Data.m_cols;
		object r, x; // any supported type
		MatVal m = new MatVal(nr0, nc0);
		for ( n = 0; n < nc0; ++n )
			for ( nr = 0; nr < nr0; ++nr )
			{
				x = b.get___nd4735e3a265e16eee03f5971(nr,n);
				switch ( a.get___nd4735e3a265e16eee03f5971(nr,n) )
				{
				case NumVal d:
					// The array is checked for a single column before lu, but lu gets no length
					// check against anything.
					switch ( x ) { case MatVal my: if ( my.Data.m_cols != 1 ) Raise("must be vector", 2u);
					r = lu(my, d);
					break;
					case NumVal dy: r = oh(d, dy); break;
					default: Raise("must be a scalar or a vector", 1u); return m;
					}
					break;
				case MatVal mx:
					switch ( x ) { case MatVal my: r = oi(mx, my);
					break;
					case NumVal dx: if ( mx.Data.m_cols != 1 ) Raise("must be vector", 2u);
					r = nn(mx, dx);
					break;
					default: Raise("must be a scalar or a vector", 1u); return m;
					}
					break;
				default:
					Raise("must be a scalar or a vector", 2u); return m;
				}
				m.set___nd4735e3a265e16eee03f5971(nr,n,r);
			}
		return m;
	}

	// Nested vectors, two-argument ceiling element by element
	// must be a scalar or a vector; must be vector
	internal static MatVal ot(MatVal a, MatVal b)
	{
		// Mirrors oo, but it routes through oj and ok. On this path, scalar pairs never consult
		// strict_comparisons.
		int nr, n;
		int nr0 = a.Data.m_rows, nc0 = a.Data.m_cols;
		object r, x; // any supported type
		MatVal m = new MatVal(nr0, nc0);
		for ( n = 0; n < nc0; ++n )
			for ( nr = 0; nr < nr0; ++nr )
			{
				x = b.get___nd4735e3a265e16eee03f5971(nr,n);
				switch ( a.get___nd4735e3a265e16eee03f5971(nr,n) )
				{
				case NumVal d:
					switch ( x ) { case MatVal my: if ( my.Data.m_cols != 1 ) Raise("must be vector", 2u);
					r = ly(my, d);
					break;
					case NumVal dy: r = oj(d, dy); break;
					default: Raise("must be a scalar or a vector", 1u); return m;
					}
					break;
				case MatVal mx:
					switch ( x ) { case MatVal my: r = ok(mx, my);
					break;
					case NumVal dx: if ( mx.Data.m_cols != 1 ) Raise("must be vector", 2u);
					r = np(mx, dx);
					break;
					default: Raise("must be a scalar or a vector", 1u); return m;
					}
					break;
				default:
					Raise("must be a scalar or a vector", 2u); return m;
				}
				m.set___nd4735e3a265e16eee03f5971(nr,n,r);
			}
		return m;
	}

	// Standard normal cumulative distribution of a real value
	internal static void mccnorm(ref num_val res, ref num_val a)
	{
		// Only real inputs are accepted; any nonzero imaginary part raises.
		if ( a.ip != 0 )
			Raise("must be real", 1u);
		// 0.7071067811865476 is 1/√2, giving ½·mcerf(x/√2)+½. At x = 0 this is 0.5 if mcerf(0) is
		// 0.
		res.rp = mcerf( a.rp * 0.7071067811865476 ) * 0.5 + 0.5;
		res.ip = 0;
	}

	// Normal distribution of a vector
	// must be vector
	internal static MatVal ox(MatVal x)
	{
		// Only single-column input is accepted, then oz does the work.
		if ( x.Data.m_cols != 1 )
			Raise("must be vector", 1u);
		return oz(x);
	}

	// Normal distribution of a scalar
	internal static NumVal oy(NumVal a)
	{
		NumVal r = new NumVal();
		Dim d = a.m_dim;
		// Dim.identity is kept as is; any other dimension goes through Dim.Id with 1U.
		r.m_dim = ReferenceEquals(d, Dim.identity) ? d : Dim.Id(d, 1U);
		mccnorm(ref r.Data,ref a.Data);
		if ( double.IsInfinity(r.Data.rp) || double.IsInfinity(r.Data.ip) )
			Raise("floating point error");
		return r;
	}

	// Normal distribution of a vector, picked by storage
	internal static MatVal oz(MatVal mx)
	{
		// Nested arrays recurse through pa. Otherwise the storage kind picks pc (real) or pb
		// (complex).
		if ( mx.HasPtrs )
			return pa(mx);
		MatVal r;
		Dim d = mx.m_dim;
		Dim resultDim = ReferenceEquals(d, Dim.identity) ? d : Dim.Id(d, 1U);
		r = mx.m_iarr == null ? pc(mx) : pb(mx);
		r.m_dim = resultDim;
		return r;
	}

	// Normal distribution of a nested array
	// must be a scalar or a vector
	// must be vector
	internal static MatVal pa(MatVal x)
	{
		// Scalars go to oy. Nested arrays must be single columns and recurse through oz, so deeper
		// nesting is handled by oz sending HasPtrs arrays back here.
		int c, n;
		int nr0 = x.Data.m_rows, nc0 = x.Data.m_cols;
		MatVal m = new MatVal(nr0, nc0);
		object r; // any supported type
		for ( n = 0; n < nc0; ++n )
			for ( c = 0; c < nr0; ++c )
			{
				switch ( x.get___nd4735e3a265e16eee03f5971(c,n) )
				{
				case NumVal d: r = oy(d); break;
				case MatVal mx:
					if ( mx.Data.m_cols != 1 ) Raise("must be vector", 1u);
					r = oz(mx); break;
				default: Raise("must be a scalar or a vector", 1u); return m;
				}
				m.set___nd4735e3a265e16eee03f5971(c,n,r);
			}
		return m;
	}

	// Normal distribution of a complex-stored vector
	internal static MatVal pb(MatVal x)
	{
		int nr0;
		// nre is the element count; the output is packed column by column with no gaps, whatever
		// the source stride.
		int nr = x.Data.m_rows, nre = nr * x.Data.m_cols;
		double[] @is;
		double[] r = new double[nre];
		double[] rarr = x.m_rarr, iarr = x.m_iarr;
		nr0 = 0;
		@is = null;
		if ( nre != 0 )
		{
			num_val b = new num_val();
			num_val c = new num_val();
			int nrx = nr;
			int nx = x.m_offset;
			do
			{
				c.rp = rarr[nx]; c.ip = iarr[nx];
				++nx;
				// A complex-stored element is accepted only if its imaginary part is zero.
				if ( c.ip != 0 )
					Raise("must be real", 1u);
				mccnorm(ref b, ref c);
				if ( double.IsInfinity(b.rp) || double.IsInfinity(b.ip) )
					Raise("floating point error");
				r[nr0] = b.rp;
				++nr0;
				// After nr elements of a column, nx jumps to the next source column. With nr = 3,
				// m_anr = 5, offset 0 and two columns, it reads indices 0,1,2, then nx = 5 − 3 + 3
				// = 5, and reads 5,6,7.
				if ( nr0 < nrx )
					continue;
				if ( nr0 >= nre )
					break;
				nrx = nr + nrx;
				nx = x.Data.m_anr - nr + nx;
			}
			while (true);
		}
		// @is is never assigned, so the result is always real-stored even though the input was
		// complex-stored.
		return new MatVal(r,@is,nr,x.Data.m_cols);
	}

	// Normal distribution of a real-stored vector
	internal static MatVal pc(MatVal x)
	{
		// Inlines the formula from mccnorm; with no imaginary storage there is no realness check.
		int nr0;
		int nr = x.Data.m_rows, nre = nr * x.Data.m_cols;
		double v;
		double[] r = new double[nre];
		double[] rarr = x.m_rarr;
		nr0 = 0;
		if ( nre != 0 )
		{
			double a;
			int nrx = nr;
			int nx = x.m_offset;
			while (true)
			{
				a = rarr[nx];
				v = mcerf( a * 0.7071067811865476 ) * 0.5 + 0.5;
				++nx;
				if ( double.IsInfinity(v) )
					Raise("floating point error");
				r[nr0] = v;
				++nr0;
				if ( nr0 < nrx )
					continue;
				if ( nr0 >= nre )
					break;
				nrx = nr + nrx;
				nx = x.Data.m_anr - nr + nx;
			}
		}
		return new MatVal(r,(double[])null,nr,x.Data.m_cols);
	}

	// Complex conjugate of a scalar
	internal static NumVal pd(NumVal a)
	{
		NumVal r = new NumVal();
		// The dimension is copied unchanged, unlike the cosine and CDF paths, which go through
		// Dim.Id.
		r.m_dim = a.m_dim;
		r.Data.rp = a.Data.rp;
		r.Data.ip = -a.Data.ip;
		if ( double.IsInfinity(r.Data.rp) | double.IsInfinity(r.Data.ip) )
			Raise("floating point error");
		return r;
	}

	// Complex conjugate of an array, picked by storage
	internal static MatVal pe(MatVal mx)
	{
		// Nested arrays recurse through pf; otherwise real storage goes to ph and complex storage
		// to pg.
		if ( mx.HasPtrs )
			return pf(mx);
		MatVal r;
		Dim d = mx.m_dim;
		r = mx.m_iarr == null ? ph(mx) : pg(mx);
		r.m_dim = d;
		return r;
	}

	// Complex conjugate of a nested array
	// must be a scalar or a matrix
	internal static MatVal pf(MatVal x)
	{
		// Unlike the vector operations, any matrix shape is accepted for nested elements.
		int c, n;
		int nr0 = x.Data.m_rows, nc0 = x.Data.m_cols;
		MatVal m = new MatVal(nr0, nc0);
		object r; // any supported type
		for ( n = 0; n < nc0; ++n )
			for ( c = 0; c < nr0; ++c )
			{
				switch ( x.get___nd4735e3a265e16eee03f5971(c,n) )
				{
				case NumVal d: r = pd(d); break;
				case MatVal mx: r = pe(mx); break;
				default: Raise("must be a scalar or a matrix", 1u); return m;
				}
				m.set___nd4735e3a265e16eee03f5971(c,n,r);
			}
		return m;
	}

	// Complex conjugate of a complex-stored array
	internal static MatVal pg(MatVal x)
	{
		int n;
		int nr0 = x.Data.m_rows, nre = nr0 * x.Data.m_cols;
		double v;
		double[] @is = null;
		double[] r = new double[nre];
		if ( nre != 0 )
		{
			double[] rarr = x.m_rarr, iarr = x.m_iarr;
			n = 0;
			int nrx = nr0;
			int nx = x.m_offset;
			while (true)
			{
				r[n] = rarr[nx];
				v = -iarr[nx];
				++nx;
				if ( double.IsInfinity(r[n]) | double.IsInfinity(v) )
					Raise("floating point error");
				// The imaginary array is allocated only when a nonzero conjugated part appears. If
				// every imaginary part is zero, the result comes back real-stored with @is null.
				if ( v != 0 )
				{
					if ( @is == null )
						@is = new double[nre];
					@is[n] = v;
				}
				++n;
				if ( n < nrx )
					continue;
				if ( n >= nre )
					break;
				nrx = nr0 + nrx;
				nx = x.Data.m_anr - nr0 + nx;
			}
		}
		return new MatVal(r,@is,nr0,x.Data.m_cols);
	}

	// Complex conjugate of a real-stored array
	internal static MatVal ph(MatVal x)
	{
		// Conjugating real values copies them, still passing through the same strided walk and
		// infinity check.
		int nr0;
		int nr = x.Data.m_rows, nre = nr * x.Data.m_cols;
		double v;
		double[] r = new double[nre];
		nr0 = 0;
		if ( nre != 0 )
		{
			double[] rarr = x.m_rarr;
			int nrx = nr;
			int nx = x.m_offset;
			while (true)
			{
				v = rarr[nx];
				++nx;
				if ( double.IsInfinity(v) )
					Raise("floating point error");
				r[nr0] = v;
				++nr0;
				if ( nr0 < nrx )
					continue;
				if ( nr0 >= nre )
					break;
				nrx = nr + nrx;
				nx = x.Data.m_anr - nr + nx;
			}
		}
		return new MatVal(r,(double[])null,nr,x.Data.m_cols);
	}

	// Complex cosine
	internal static void mccos(ref num_val res, ref num_val a)
	{
		double im = a.ip, re = a.rp;
		// Any input with real part beyond 1E+12 in magnitude raises significance lost before
		// anything is computed.
		if ( Math.Abs(re) > 1E+12 )
			Raise("significance lost", uint.MaxValue);
		if ( im != 0 )
		{
			if ( re != 0 )
			{
				// Uses cos(x+iy) = cos x·cosh y − i·sin x·sinh y.
				res.rp = Math.Cos(re) * cosh(im);
				res.ip = - ( Math.Sin(re) * sinh(im) );
			}
			else
			{
				// With zero real part, cos(iy) = cosh y, which is purely real.
				res.rp = cosh(im);
				res.ip = 0;
			}
		}
		else
		{
			res.rp = Math.Cos(re);
			res.ip = 0;
		}
	}

	// Real number cosine
	internal static double pi(double y)
	{
		// The same magnitude limit as mccos, applied to a plain double.
		if ( Math.Abs(y) > 1E+12 )
			Raise("significance lost", uint.MaxValue);
		return Math.Cos(y);
	}

	// Cosine of a vector
	// must be vector
	internal static MatVal pj(MatVal a)
	{
		// Only single-column input is accepted, then pl does the work.
		if ( a.Data.m_cols != 1 ) Raise("must be vector", 1u);
		return pl(a);
	}

	// Cosine of a scalar
	internal static NumVal pk(NumVal a)
	{
		NumVal r = new NumVal();
		Dim d = a.m_dim;
		// Same dimension rule as oy: Dim.identity is kept, any other dimension goes through
		// Dim.Id.
		r.m_dim = ReferenceEquals(d, Dim.identity) ? d : Dim.Id(d, 1U);
		mccos(ref r.Data,ref a.Data);
		if ( double.IsInfinity(r.Data.rp) | double.IsInfinity(r.Data.ip) )
			Raise("floating point error");
		return r;
	}

	// Cosine of a vector, picked by storage
	internal static MatVal pl(MatVal mx)
	{
		// Nested arrays recurse through pm. Otherwise real storage goes to po and complex storage
		// to pn.
		if ( mx.HasPtrs )
			return pm(mx);
		MatVal r;
		Dim d = mx.m_dim;
		Dim resultDim = ReferenceEquals(d, Dim.identity) ? d : Dim.Id(d, 1U);
		r = mx.m_iarr == null ? po(mx) : pn(mx);
		r.m_dim = resultDim;
		return r;
	}

	// Cosine of a nested array
	// must be a scalar or a vector
	// must be vector
	internal static MatVal pm(MatVal x)
	{
		// Scalars go to pk. Nested arrays must be single columns and recurse through pl.
		int c, n;
		int nr0 = x.Data.m_rows, nc0 = x.Data.m_cols;
		MatVal m = new MatVal(nr0, nc0);
		object r; // any supported type
		for ( n = 0; n < nc0; ++n )
			for ( c = 0; c < nr0; ++c )
			{
				switch ( x.get___nd4735e3a265e16eee03f5971(c,n) )
				{
				case NumVal d: r = pk(d); break;
				case MatVal mx:
					if ( mx.Data.m_cols != 1 ) Raise("must be vector", 1u);
					r = pl(mx); break;
				default: Raise("must be a scalar or a vector", 1u); return m;
				}
				m.set___nd4735e3a265e16eee03f5971(c,n,r);
			}
		return m;
	}

	// Cosine of a complex-stored vector
	internal static MatVal pn(MatVal x)
	{
		int n;
		int nr0 = x.Data.m_rows, nre = nr0 * x.Data.m_cols;
		double[] @is;
		double[] r = new double[nre];
		double[] rarr = x.m_rarr, iarr = x.m_iarr;
		@is = null;
		if ( nre != 0 )
		{
			num_val b = new num_val();
			num_val a = new num_val();
			n = 0;
			int nrx = nr0;
			int nx = x.m_offset;
			do
			{
				a.rp = rarr[nx]; a.ip = iarr[nx];
				++nx;
				mccos(ref b,ref a);
				if ( double.IsInfinity(b.rp) || double.IsInfinity(b.ip) )
					Raise("floating point error");
				r[n] = b.rp;
				// Imaginary storage is created only for nonzero imaginary results. A column of
				// purely real inputs, such as 0 + 0i, yields a real-stored result.
				if ( b.ip != 0 )
				{
					if ( @is == null )
						@is = new double[nre];
					@is[n] = b.ip;
				}
				++n;
				if ( n < nrx )
					continue;
				if ( n >= nre )
					break;
				nrx = nr0 + nrx;
				nx = x.Data.m_anr - nr0 + nx;
			}
			while (true);
		}
		return new MatVal(r,@is,nr0,x.Data.m_cols);
	}

	// Cosine of a real-stored vector
	internal static MatVal po(MatVal x)
	{
		// Each element goes through pi, so the significance-lost limit also applies on the
		// real-only path.
		int nr = x.Data.m_rows, nre = nr * x.Data.m_cols;
		double v;
		double[] r = new double[nre];
		double[] rarr = x.m_rarr;
		int nr0;
		nr0 = 0;
		if ( nre != 0 )
		{
			double a;
			int nrx = nr;
			int nx = x.m_offset;
			while (true)
			{
				a = rarr[nx];
				v = pi(a);
				++nx;
				if ( double.IsInfinity(v) )
					Raise("floating point error");
				r[nr0] = v;
				++nr0;
				if ( nr0 < nrx )
					continue;
				if ( nr0 >= nre )
					break;
				nrx = nr + nrx;
				nx = x.Data.m_anr - nr + nx;
			}
		}
		return new MatVal(r,(double[])null,nr,x.Data.m_cols);
	}

	// Complex hyperbolic cosine
	internal static void mccosh(ref num_val res, ref num_val a)
	{
		// A real part larger than 710.47 in magnitude raises overflow before any computation.
		if ( Math.Abs(a.rp) > 710.47 )
			Raise("overflow", uint.MaxValue);
		if ( a.ip == 0 )
		{
			res.rp = cosh(a.rp);
			res.ip = 0;
		}
		else if ( a.rp == 0 )
		{
			// With zero real part, cosh(iy) = cos y.
			res.ip = 0;
			res.rp = Math.Cos(a.ip);
		}
		else
		{
			// Uses cosh(x+iy) = cosh x·cos y + i·sinh x·sin y.
			res.rp = Math.Cos(a.ip) * cosh(a.rp);
			res.ip = Math.Sin(a.ip) * sinh(a.rp);
		}
		// This check after computing still catches infinite parts that the input limit lets
		// through.
		if ( double.IsNegativeInfinity(res.rp) || double.IsPositiveInfinity(res.rp) ||
			double.IsNegativeInfinity(res.ip) || double.IsPositiveInfinity(res.ip) )
			Raise("overflow", uint.MaxValue);
	}

	// Real number cosh function
	internal static double pp(double y)
	{
		// It has no input threshold like mccosh; it raises overflow only when cosh itself returns
		// an infinity.
		double x = cosh(y);
		if ( double.IsNegativeInfinity(x) || double.IsPositiveInfinity(x) )
			Raise("overflow", uint.MaxValue);
		return x;
	}

	// Hyperbolic cosine of a vector
	// must be vector
	internal static MatVal pq(MatVal a)
	{
		// Only single-column input is accepted, then ps does the work.
		if ( a.Data.m_cols != 1 ) Raise("must be vector", 1u);
		return ps(a);
	}

	// Hyperbolic cosine of a scalar
	internal static NumVal pr(NumVal a)
	{
		NumVal r = new NumVal();
		Dim d = a.m_dim;
		// Same dimension rule as the other single-argument scalar kernels.
		r.m_dim = ReferenceEquals(d, Dim.identity) ? d : Dim.Id(d, 1U);
		mccosh(ref r.Data,ref a.Data);
		if ( double.IsInfinity(r.Data.rp) | double.IsInfinity(r.Data.ip) )
			Raise("floating point error");
		return r;
	}

	// Hyperbolic cosine of a vector, picked by storage
	internal static MatVal ps(MatVal mx)
	{
		// Nested arrays go to pt. Otherwise real storage goes to pv and complex storage to pu,
		// with Dim.identity kept and other dimensions passed through Dim.Id.
		if ( mx.HasPtrs )
			return pt(mx);
		MatVal r;
		Dim d = mx.m_dim;
		Dim resultDim = ReferenceEquals(d, Dim.identity) ? d : Dim.Id(d, 1U);
		r = mx.m_iarr == null ? pv(mx) : pu(mx);
		r.m_dim = resultDim;
		return r;
	}
}
