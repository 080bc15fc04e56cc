internal partial class Module1 {
    /// <summary>
    /// Applies aip to every element of a real matrix and writes a packed, column-major result with
    /// no imaginary part. The source is read column by column, stepping between columns by the
    /// stride m_anr. An infinite result stops the walk with "floating point error".
    /// </summary>
    static internal Mcd.MatVal aiv(Mcd.MatVal x) {
        int k;
        int extent_c;
        int extent_r;
        int offset;
        int anr;
        double[] temp;
        double[] rarr;
        double temp1;
        int ijobtemp1;
        // extent_r and extent_c give the logical shape. anr is the distance between column starts
        // in the source storage; it can exceed extent_r, and then the gap after each column is
        // skipped.
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        anr = x.Data.m_anr;
        // The output is packed: element (i, j) lands at k = j * extent_r + i, with no gaps even
        // when the source has them.
        temp = new double[(extent_c * extent_r)];
        ijobtemp1 = (extent_c * extent_r);
        // An empty matrix skips the loop entirely. The loop body reads rarr[offset] before it ever
        // tests k, so entering it with zero elements would read past the data.
        if ((ijobtemp1 != 0)) {
            rarr = x.m_rarr;
            // One loop covers all elements. k counts output slots, offset tracks the source
            // position, and ijobtemp1 now holds the k value where the current column ends. For
            // extent_r = 2, extent_c = 3, anr = 5 and m_offset = 0, the offsets read are 0, 1, 5,
            // 6, 10, 11 and the columns end at k = 2, 4, 6.
            for (k = 0, ijobtemp1 = extent_r, offset = x.m_offset; true; ) {
                temp1 = aip(rarr[offset]);
                ++offset;
                // Each result is tested before it is stored, so the first infinite aip value ends
                // the walk. NaN results are not caught by IsInfinity and are stored.
                if (double.IsInfinity(temp1)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                temp[k] = temp1;
                ++k;
                // This is reached at each column end. The inner test stops once all extent_r *
                // extent_c elements are written; otherwise the boundary moves one column ahead.
                if ((k >= ijobtemp1)) {
                    // end jj loop
                    if ((k >= (extent_c * extent_r))) break;
                    // next column
                    ijobtemp1 = (extent_r + ijobtemp1);
                    // By now offset has moved extent_r past the current column start, so adding
                    // anr - extent_r lands on the next column start. With anr = 5 and extent_r =
                    // 2, offset goes from 2 to 5. When anr equals extent_r the source is
                    // contiguous and the jump is zero.
                    offset = ((anr - extent_r) + offset);
                }
            }
        }
        // The column count is taken from m_cols, so a matrix with no rows gives an empty result.
        return new Mcd.MatVal(temp, null, extent_r, x.Data.m_cols);
    }
    
    /// <summary>
    /// Computes the complex hyperbolic sine of a into r using sinh(x + iy) = sinh(x)cos(y) + i
    /// cosh(x)sin(y), with x = a.rp and y = a.ip. Shorter forms are taken when either part is zero.
    /// Only the real part is bounded; the imaginary part goes straight into Cos and Sin.
    /// </summary>
    static internal void mcsinh(ref Mcd.num_val r, ref Mcd.num_val a) {
        int temp;
        double temp1;
        int temp2;
        // temp2 flags a non-zero real part, and temp below flags a real part outside [-1e12,
        // 1e12]. Both flags must be 1 for the overflow report: rp = 2e12 reports it, while rp =
        // 1e12 does not.
        if ((a.rp != 0)) {
            temp2 = 1;
        }
        else {
            temp2 = 0;
        }
        temp1 = a.rp;
        if (!((temp1 > 1E+12) || (temp1 < -1E+12))) {
            temp = 0;
        }
        else {
            temp = 1;
        }
        if ((temp & temp2) != 0) {
            Mpl.Run.AppException.Raise("overflow", uint.MaxValue);
        }
        if ((a.ip != 0)) {
            if ((a.rp != 0)) {
                r.rp = (System.Math.Cos(a.ip) * sinh(a.rp));
                r.ip = (System.Math.Sin(a.ip) * cosh(a.rp));
            }
            else {
                // With x zero and y non-zero the formula reduces to i sin(y). For example, a = 0 +
                // (π/2)i gives r = 0 + 1i.
                r.rp = 0;
                r.ip = System.Math.Sin(a.ip);
            }
        }
        else {
            // Purely real input, zero included, stays real. The imaginary part of r is cleared so
            // nothing from an earlier use of r is left behind.
            r.rp = sinh(a.rp);
            r.ip = 0;
        }
    }
    
    /// <summary>
    /// Guards the vector entry point: only single-column inputs go on to aiy. Any other column
    /// count reports "must be vector" against argument 1.
    /// </summary>
    static internal Mcd.MatVal aiw(Mcd.MatVal a) {
        if ((a.Data.m_cols != 1)) {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }
        return (aiy(a));
    }
    
    /// <summary>
    /// Hyperbolic sine of one scalar. It builds a new NumVal carrying a's dimension, which goes
    /// through Mcd.Dim.Id with argument 1 unless it is already the identity. mcsinh then fills in
    /// the value, and an infinite real or imaginary part is reported.
    /// </summary>
    static internal Mcd.NumVal aix(Mcd.NumVal a) {
        Mcd.NumVal temp;
        Mcd.Dim temp1;
        Mcd.NumVal temp2;
        Mcd.Dim temp3;
        // 1: result(a)
        temp = new Mcd.NumVal();
        temp1 = a.m_dim;
        // The reference comparison lets the identity dimension be reused without calling Dim.Id.
        if ((temp1 == Mcd.Dim.identity)) {
            temp3 = temp1;
        }
        else {
            temp3 = Mcd.Dim.Id(temp1, 1U);
        }
        temp.m_dim = temp3;
        temp2 = temp;
        // 2: mcsinh(value(result), a)
        mcsinh(ref temp2.Data, ref a.Data);
        if (((double.IsInfinity(temp.Data.ip) || double.IsInfinity(temp.Data.rp)))) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (temp);
    }
    
    /// <summary>
    /// Elementwise hyperbolic sine of a matrix. Matrices with HasPtrs set hold object elements and
    /// go to aiz. Flat ones are split by storage: ajb for real-only data, aja when an imaginary
    /// array exists. The dimension is attached after the kernel runs, because each kernel builds a
    /// fresh MatVal.
    /// </summary>
    static internal Mcd.MatVal aiy(Mcd.MatVal mx) {
        Mcd.MatVal temp;
        Mcd.Dim temp1;
        Mcd.Dim temp2;
        if ((mx.HasPtrs)) {
            return (aiz(mx));
        }
        temp1 = mx.m_dim;
        if ((temp1 == Mcd.Dim.identity)) {
            temp2 = temp1;
        }
        else {
            temp2 = Mcd.Dim.Id(temp1, 1U);
        }
        // A null imaginary array marks real-only storage.
        if ((mx.m_iarr == null)) {
            temp = ajb(mx);
        }
        else {
            temp = aja(mx);
        }
        temp.m_dim = temp2;
        return (temp);
    }
    
    /// <summary>
    /// Nested form of aiy. For each element in column order it applies aix to a scalar, or aiy to a
    /// single-column matrix, which comes back here when that element is nested too. Any other
    /// element kind reports "must be a scalar or a vector".
    /// </summary>
    static internal Mcd.MatVal aiz(Mcd.MatVal x) {
        int i, j;
        Mcd.MatVal b;
        int extent_c;
        int extent_r;
        object x1;
        Mcd.NumVal x2;
        Mcd.MatVal x3;
        object t;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        // The result has the same extents as x and is filled element by element through the object
        // setter, so the nesting is kept.
        b = new Mcd.MatVal(extent_r, extent_c);
        for (j = 0; (j < extent_c); ++j) {
            for (i = 0; (i < extent_r); ++i) {
                // Elements are read as plain objects; the type tests below decide whether each is
                // a scalar or a nested matrix.
                x1 = x.get___nd4735e3a265e16eee03f5971(i, j);
                x2 = (x1 as Mcd.NumVal);
                if ((x2 != null)) {
                    t = aix(x2);
                }
                else {
                    x3 = (x1 as Mcd.MatVal);
                    if ((x3 == null)) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                    }
                    // A matrix element must be a single column. A 2 by 2 element reports "must be
                    // vector" here, even though aiy itself does not check the column count.
                    if ((x3.Data.m_cols != 1)) {
                        Mpl.Run.AppException.Raise("must be vector", 1U);
                    }
                    t = aiy(x3);
                }
                b.set___nd4735e3a265e16eee03f5971(i, j, t);
            }
        }
        return (b);
    }
    
    // Takes an unpacked complex matrix with minor increment equal to one and
    // maps the elementary function F to it elementwise.
    static internal Mcd.MatVal aja(Mcd.MatVal x) {
        int k;
        int extent_c;
        int extent_r;
        int offset;
        int anr;
        double[] temp;
        double[] temp_;
        double[] rarr;
        double[] iarr;
        Mcd.num_val temp1;
        Mcd.num_val temp2;
        int ijobtemp1;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        anr = x.Data.m_anr;
        // The real output is always allocated. The imaginary output stays null until a result with
        // a non-zero imaginary part appears.
        temp = new double[(extent_c * extent_r)];
        temp_ = null;
        ijobtemp1 = (extent_c * extent_r);
        if ((ijobtemp1 != 0)) {
            rarr = x.m_rarr;
            iarr = x.m_iarr;
            temp1 = default(Mcd.num_val);
            temp2 = default(Mcd.num_val);
            // Same column walk as aiv. Matching positions are read from the real and imaginary
            // source arrays, which share one offset and so one layout.
            for (k = 0, ijobtemp1 = extent_r, offset = x.m_offset; true; ) {
                temp1.rp = rarr[offset];
                temp1.ip = iarr[offset];
                ++offset;
                // temp1 and temp2 are reused across elements. mcsinh sets both parts of temp2 on
                // every call, so nothing carries over from the previous element.
                mcsinh(ref temp2, ref temp1);
                if (((double.IsInfinity(temp2.ip) || double.IsInfinity(temp2.rp)))) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                temp[k] = temp2.rp;
                if ((temp2.ip != 0)) {
                    // ensure the array imaginary part exists
                    if ((temp_ == null)) {
                        // The imaginary array is allocated at the first non-zero imaginary result,
                        // and earlier slots keep the array default of 0. If every result is real,
                        // for example sinh of a complex matrix whose imaginary parts are all zero,
                        // the result is built as a real matrix.
                        temp_ = new double[(extent_c * extent_r)];
                    }
                    temp_[k] = temp2.ip;
                }
                ++k;
                if ((k >= ijobtemp1)) {
                    // end jj loop
                    if ((k >= (extent_c * extent_r))) break;
                    // next column
                    ijobtemp1 = (extent_r + ijobtemp1);
                    offset = ((anr - extent_r) + offset);
                }
            }
        }
        return new Mcd.MatVal(temp, temp_, extent_r, x.Data.m_cols);
    }
    
    // Takes an unpacked real matrix with minor increment equal to one and
    // maps the elementary function F to it elementwise.
    static internal Mcd.MatVal ajb(Mcd.MatVal x) {
        int k;
        int extent_c;
        int extent_r;
        int offset;
        int anr;
        double[] temp;
        double[] rarr;
        double temp1;
        int ijobtemp1;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        anr = x.Data.m_anr;
        temp = new double[(extent_c * extent_r)];
        ijobtemp1 = (extent_c * extent_r);
        if ((ijobtemp1 != 0)) {
            rarr = x.m_rarr;
            for (k = 0, ijobtemp1 = extent_r, offset = x.m_offset; true; ) {
                // Real input stays real here: sinh is applied to each real element, and the result
                // is built with no imaginary array, unlike the complex path in aja.
                temp1 = sinh(rarr[offset]);
                ++offset;
                if (double.IsInfinity(temp1)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                temp[k] = temp1;
                ++k;
                if ((k >= ijobtemp1)) {
                    // end jj loop
                    if ((k >= (extent_c * extent_r))) break;
                    // next column
                    ijobtemp1 = (extent_r + ijobtemp1);
                    offset = ((anr - extent_r) + offset);
                }
            }
        }
        return new Mcd.MatVal(temp, null, extent_r, x.Data.m_cols);
    }
    
    /// <summary>
    /// Same single-column guard as aiw, placed in front of aje.
    /// </summary>
    static internal Mcd.MatVal ajc(Mcd.MatVal a) {
        if ((a.Data.m_cols != 1)) {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }
        return (aje(a));
    }
    
    /// <summary>
    /// Pauses the current thread for 1000 times the real part of a, in milliseconds, then returns
    /// a's value unchanged. The dimension is a's, passed through Dim.Id unless it is the identity.
    /// The cast to int truncates: a = 0.25 waits 250 ms and a = 0.0004 waits 0 ms. The imaginary
    /// part has no effect on the delay.
    /// </summary>
    static internal Mcd.NumVal ajd(Mcd.NumVal a) {
        Mcd.NumVal temp;
        Mcd.Dim temp1;
        Mcd.NumVal temp2;
        Mcd.Dim temp3;
        // 1: result(a)
        temp = new Mcd.NumVal();
        temp1 = a.m_dim;
        if ((temp1 == Mcd.Dim.identity)) {
            temp3 = temp1;
        }
        else {
            temp3 = Mcd.Dim.Id(temp1, 1U);
        }
        temp.m_dim = temp3;
        temp2 = temp;
        // 2: Sleep(1000.0 * a)
        System.Threading.Thread.Sleep(((int)((1000 * a.Data.rp))));
        // 3: value(result) = a
        temp2.Data = a.Data;
        // The value tested is a copy of a's own value, so this only fires when a already holds an
        // infinite part.
        if (((double.IsInfinity(temp.Data.ip) || double.IsInfinity(temp.Data.rp)))) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (temp);
    }
    
    /// <summary>
    /// Dispatch for the sleep-and-return mapping. Nested matrices go to ajf, flat ones to ajh
    /// (real) or ajg (complex), and the result takes the Dim.Id-adjusted dimension.
    /// </summary>
    static internal Mcd.MatVal aje(Mcd.MatVal mx) {
        Mcd.MatVal temp;
        Mcd.Dim temp1;
        Mcd.Dim temp2;
        if ((mx.HasPtrs)) {
            return (ajf(mx));
        }
        temp1 = mx.m_dim;
        if ((temp1 == Mcd.Dim.identity)) {
            temp2 = temp1;
        }
        else {
            temp2 = Mcd.Dim.Id(temp1, 1U);
        }
        if ((mx.m_iarr == null)) {
            temp = ajh(mx);
        }
        else {
            temp = ajg(mx);
        }
        temp.m_dim = temp2;
        return (temp);
    }
    
    /// <summary>
    /// Walks a nested matrix in column order, applying ajd to scalar elements and aje to
    /// single-column matrix elements. Each scalar in the structure therefore causes its own sleep,
    /// in that order.
    /// </summary>
    static internal Mcd.MatVal ajf(Mcd.MatVal x) {
        int i, j;
        Mcd.MatVal b;
        int extent_c;
        int extent_r;
        object x1;
        Mcd.NumVal x2;
        Mcd.MatVal x3;
        object t;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        b = new Mcd.MatVal(extent_r, extent_c);
        for (j = 0; (j < extent_c); ++j) {
            for (i = 0; (i < extent_r); ++i) {
                x1 = x.get___nd4735e3a265e16eee03f5971(i, j);
                x2 = (x1 as Mcd.NumVal);
                if ((x2 != null)) {
                    t = ajd(x2);
                }
                else {
                    x3 = (x1 as Mcd.MatVal);
                    if ((x3 == null)) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                    }
                    if ((x3.Data.m_cols != 1)) {
                        Mpl.Run.AppException.Raise("must be vector", 1U);
                    }
                    t = aje(x3);
                }
                b.set___nd4735e3a265e16eee03f5971(i, j, t);
            }
        }
        return (b);
    }
    
    // Takes an unpacked complex matrix with minor increment equal to one and
    // maps the elementary function F to it elementwise.
    static internal Mcd.MatVal ajg(Mcd.MatVal x) {
        int k;
        int extent_c;
        int extent_r;
        int offset;
        int anr;
        double[] temp;
        double[] temp_;
        double[] rarr;
        double[] iarr;
        double temp1;
        Mcd.num_val temp2;
        Mcd.num_val temp3;
        Mcd.num_val temp4;
        int ijobtemp1;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        anr = x.Data.m_anr;
        temp = new double[(extent_c * extent_r)];
        temp_ = null;
        ijobtemp1 = (extent_c * extent_r);
        if ((ijobtemp1 != 0)) {
            rarr = x.m_rarr;
            iarr = x.m_iarr;
            temp2 = default(Mcd.num_val);
            for (k = 0, ijobtemp1 = extent_r, offset = x.m_offset; true; ) {
                temp2.rp = rarr[offset];
                temp2.ip = iarr[offset];
                ++offset;
                // 1: Sleep(1000.0 * v)
                temp1 = (1000 * temp2.rp);
                // Each element sleeps in turn, so the total delay is the sum over elements. Real
                // parts 0.5 and 1.5 give 500 ms plus 1500 ms before the call returns.
                System.Threading.Thread.Sleep(((int)(temp1)));
                // 2: v
                temp3 = temp2;
                // The stored value is the input element itself, so the output copies the input.
                // The imaginary array is created only when some element has a non-zero imaginary
                // part.
                temp4 = temp3;
                if (((double.IsInfinity(temp4.ip) || double.IsInfinity(temp4.rp)))) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                temp[k] = temp4.rp;
                if ((temp4.ip != 0)) {
                    // ensure the array imaginary part exists
                    if ((temp_ == null)) {
                        temp_ = new double[(extent_c * extent_r)];
                    }
                    temp_[k] = temp4.ip;
                }
                ++k;
                if ((k >= ijobtemp1)) {
                    // end jj loop
                    if ((k >= (extent_c * extent_r))) break;
                    // next column
                    ijobtemp1 = (extent_r + ijobtemp1);
                    offset = ((anr - extent_r) + offset);
                }
            }
        }
        return new Mcd.MatVal(temp, temp_, extent_r, x.Data.m_cols);
    }
    
    // Takes an unpacked real matrix with minor increment equal to one and
    // maps the elementary function F to it elementwise.
    static internal Mcd.MatVal ajh(Mcd.MatVal x) {
        int k;
        int extent_c;
        int extent_r;
        int offset;
        int anr;
        double[] temp;
        double[] rarr;
        Mcd.num_val temp1;
        double temp2;
        double temp3;
        int ijobtemp1;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        anr = x.Data.m_anr;
        temp = new double[(extent_c * extent_r)];
        ijobtemp1 = (extent_c * extent_r);
        if ((ijobtemp1 != 0)) {
            rarr = x.m_rarr;
            temp1 = default(Mcd.num_val);
            temp1.ip = 0;
            for (k = 0, ijobtemp1 = extent_r, offset = x.m_offset; true; ) {
                temp1.rp = rarr[offset];
                ++offset;
                // 1: Sleep(1000.0 * v)
                temp2 = (1000 * temp1.rp);
                // Same per-element sleep as ajg. temp1.ip is set to 0 once and never changes; only
                // the real part drives the delay and is copied to the output.
                System.Threading.Thread.Sleep(((int)(temp2)));
                // 2: v
                temp3 = temp1.rp;
                if (double.IsInfinity(temp3)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                temp[k] = temp3;
                ++k;
                if ((k >= ijobtemp1)) {
                    // end jj loop
                    if ((k >= (extent_c * extent_r))) break;
                    // next column
                    ijobtemp1 = (extent_r + ijobtemp1);
                    offset = ((anr - extent_r) + offset);
                }
            }
        }
        return new Mcd.MatVal(temp, null, extent_r, x.Data.m_cols);
    }
    
    /// <summary>
    /// Complex square root of a into res. Real input takes a direct path: non-negative values give
    /// a real root, and negative ones a purely imaginary root (a = -9 gives 0 + 3i). When both
    /// parts are non-zero, the root is built from a magnitude and half an angle, then reflected to
    /// the right quadrant. Purely imaginary input uses a closed form.
    /// </summary>
    static internal void mcsqrt(ref Mcd.num_val res, ref Mcd.num_val a) {
        double temp;
        double temp1;
        double temp2;
        bool negIm;
        bool swap;
        if ((!((a.ip != 0)))) {
            if ((a.rp < 0)) {
                res.rp = 0;
                res.ip = System.Math.Sqrt(-a.rp);
            }
            else {
                res.rp = System.Math.Sqrt(a.rp);
                res.ip = 0;
            }
        }
        else {
            if ((a.rp != 0)) {
                // mcabs writes into res, which this method overwrites below, so res also serves as
                // scratch space. The square root of the real part mcabs leaves becomes temp2, the
                // factor applied to both parts of the result.
                mcabs(ref res, ref a);
                temp2 = System.Math.Sqrt(res.rp);
                // The half-angle is taken from the absolute values of both parts. A first-quadrant
                // root is built first, and the signs of a are applied afterwards through swap and
                // negIm.
                temp1 = ((hp(System.Math.Abs(a.ip), System.Math.Abs(a.rp)) * 0.5));
                swap = (a.rp < 0);
                negIm = (a.ip < 0);
                // Before reflection, the real part is temp2 * cos(temp1) and the imaginary part is
                // temp2 * sin(temp1).
                temp = System.Math.Cos(temp1);
                res.rp = (temp * temp2);
                temp = (System.Math.Sin(temp1) * temp2);
                res.ip = temp;
                // A negative real part makes the two parts of the first-quadrant root trade
                // places. This must happen before the negIm step, because that step flips only
                // whatever ends up in the imaginary slot.
                if ((swap != false)) {
                    // swap real and imaginary parts
                    temp1 = res.rp;
                    res.rp = temp;
                    res.ip = temp1;
                }
                if ((negIm != false)) {
                    // only need negate the imaginary part
                    res.ip = -res.ip;
                }
            }
            else {
                // special case: real part is zero
                temp = System.Math.Sqrt(((System.Math.Abs(a.ip) * 0.5)));
                // For a = 0 + yi the root is sqrt(|y|/2) * (1 ± i), with the imaginary sign
                // following y. a = 0 + 8i gives 2 + 2i, since (2 + 2i)^2 = 8i, and a = 0 - 8i
                // gives 2 - 2i.
                res.rp = temp;
                temp1 = (((a.ip < 0)) ? ( -temp) : ( temp));
                res.ip = temp1;
            }
        }
    }
    
    /// <summary>
    /// Single-column guard in front of ajk, the square-root mapping for matrices.
    /// </summary>
    static internal Mcd.MatVal aji(Mcd.MatVal a) {
        if ((a.Data.m_cols != 1)) {
            Mpl.Run.AppException.Raise("must be vector", 1U);
        }
        return (ajk(a));
    }
    
    /// <summary>
    /// Square root of one scalar. Unlike the sine and sleep paths, the dimension goes through
    /// Mcd.Dim.Pwr(dim, 0.5) with no identity shortcut. mcsqrt then fills the value in place, and
    /// an infinite part is reported.
    /// </summary>
    static internal Mcd.NumVal ajj(Mcd.NumVal a) {
        Mcd.NumVal temp;
        Mcd.Dim temp1;
        Mcd.NumVal temp2;
        // 1: result(a ^ 0.5)
        temp = new Mcd.NumVal();
        temp1 = a.m_dim;
        temp.m_dim = Mcd.Dim.Pwr(temp1, 0.5);
        temp2 = temp;
        // 2: mcsqrt(value(result), a)
        mcsqrt(ref temp2.Data, ref a.Data);
        if (((double.IsInfinity(temp.Data.ip) || double.IsInfinity(temp.Data.rp)))) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (temp);
    }
    
    /// <summary>
    /// Square root over a matrix. Nested matrices go to ajl, flat ones to ajn (real) or ajm
    /// (complex). The result's dimension, Dim.Pwr(dim, 0.5), is computed before the kernel runs.
    /// </summary>
    static internal Mcd.MatVal ajk(Mcd.MatVal mx) {
        Mcd.MatVal temp;
        Mcd.Dim temp1;
        Mcd.Dim temp2;
        if ((mx.HasPtrs)) {
            return (ajl(mx));
        }
        temp1 = mx.m_dim;
        temp2 = Mcd.Dim.Pwr(temp1, 0.5);
        if ((mx.m_iarr == null)) {
            temp = ajn(mx);
        }
        else {
            temp = ajm(mx);
        }
        temp.m_dim = temp2;
        return (temp);
    }
    
    /// <summary>
    /// Nested square root: scalar elements go through ajj and single-column matrix elements through
    /// ajk. Any other element, or a matrix element with more than one column, is reported.
    /// </summary>
    static internal Mcd.MatVal ajl(Mcd.MatVal x) {
        int i, j;
        Mcd.MatVal b;
        int extent_c;
        int extent_r;
        object x1;
        Mcd.NumVal x2;
        Mcd.MatVal x3;
        object t;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        b = new Mcd.MatVal(extent_r, extent_c);
        for (j = 0; (j < extent_c); ++j) {
            for (i = 0; (i < extent_r); ++i) {
                x1 = x.get___nd4735e3a265e16eee03f5971(i, j);
                x2 = (x1 as Mcd.NumVal);
                if ((x2 != null)) {
                    t = ajj(x2);
                }
                else {
                    x3 = (x1 as Mcd.MatVal);
                    if ((x3 == null)) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
                    }
                    if ((x3.Data.m_cols != 1)) {
                        Mpl.Run.AppException.Raise("must be vector", 1U);
                    }
                    t = ajk(x3);
                }
                b.set___nd4735e3a265e16eee03f5971(i, j, t);
            }
        }
        return (b);
    }
    
    // Takes an unpacked complex matrix with minor increment equal to one and
    // maps the elementary function F to it elementwise.
    static internal Mcd.MatVal ajm(Mcd.MatVal x) {
        int k;
        int extent_c;
        int extent_r;
        int offset;
        int anr;
        double[] temp;
        double[] temp_;
        double[] rarr;
        double[] iarr;
        Mcd.num_val temp1;
        Mcd.num_val temp2;
        int ijobtemp1;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        anr = x.Data.m_anr;
        temp = new double[(extent_c * extent_r)];
        temp_ = null;
        ijobtemp1 = (extent_c * extent_r);
        if ((ijobtemp1 != 0)) {
            rarr = x.m_rarr;
            iarr = x.m_iarr;
            temp1 = default(Mcd.num_val);
            temp2 = default(Mcd.num_val);
            for (k = 0, ijobtemp1 = extent_r, offset = x.m_offset; true; ) {
                temp1.rp = rarr[offset];
                temp1.ip = iarr[offset];
                ++offset;
                // v ^ 0.5
                mcsqrt(ref temp2, ref temp1);
                // Every element is checked. mcsqrt can produce an imaginary part from either input
                // part, so the imaginary output is still created lazily, at the first non-zero
                // one.
                if (((double.IsInfinity(temp2.ip) || double.IsInfinity(temp2.rp)))) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                temp[k] = temp2.rp;
                if ((temp2.ip != 0)) {
                    // ensure the array imaginary part exists
                    if ((temp_ == null)) {
                        temp_ = new double[(extent_c * extent_r)];
                    }
                    temp_[k] = temp2.ip;
                }
                ++k;
                if ((k >= ijobtemp1)) {
                    // end jj loop
                    if ((k >= (extent_c * extent_r))) break;
                    // next column
                    ijobtemp1 = (extent_r + ijobtemp1);
                    offset = ((anr - extent_r) + offset);
                }
            }
        }
        return new Mcd.MatVal(temp, temp_, extent_r, x.Data.m_cols);
    }
    
    // Takes an unpacked real matrix with minor increment equal to one and
    // maps the elementary function F to it elementwise.
    static internal Mcd.MatVal ajn(Mcd.MatVal x) {
        int k;
        int extent_c;
        int extent_r;
        int offset;
        int anr;
        double[] temp;
        double[] rarr;
        double[] iarr;
        Mcd.num_val temp1;
        Mcd.num_val temp2;
        int ijobtemp1;
        extent_r = x.Data.m_rows;
        extent_c = x.Data.m_cols;
        anr = x.Data.m_anr;
        temp = new double[(extent_c * extent_r)];
        // iarr here is the output imaginary array, not the source's. Real input can still give
        // complex output, because negative entries have imaginary roots.
        iarr = null;
        ijobtemp1 = (extent_c * extent_r);
        if ((ijobtemp1 != 0)) {
            rarr = x.m_rarr;
            temp1 = default(Mcd.num_val);
            temp2 = default(Mcd.num_val);
            temp1.ip = 0;
            for (k = 0, ijobtemp1 = extent_r, offset = x.m_offset; true; ) {
                temp1.rp = rarr[offset];
                ++offset;
                // v ^ 0.5
                mcsqrt(ref temp2, ref temp1);
                if (((double.IsInfinity(temp2.rp) || double.IsInfinity(temp2.ip)))) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                temp[k] = temp2.rp;
                if ((temp2.ip != 0)) {
                    // ensure the array imaginary part exists
                    if ((iarr == null)) {
                        // Created at the first negative entry. Input [4, -9] gives real parts [2,
                        // 0] and imaginary parts [0, 3], while [4, 9] gives [2, 3] with no
                        // imaginary array at all.
                        iarr = new double[(extent_c * extent_r)];
                    }
                    iarr[k] = temp2.ip;
                }
                ++k;
                if ((k >= ijobtemp1)) {
                    // end jj loop
                    if ((k >= (extent_c * extent_r))) break;
                    // next column
                    ijobtemp1 = (extent_r + ijobtemp1);
                    offset = ((anr - extent_r) + offset);
                }
            }
        }
        return new Mcd.MatVal(temp, iarr, extent_r, x.Data.m_cols);
    }
    
    /// <summary>
    /// Returns v as a string, either directly or through the IsString property of Mcd.DimVal. A
    /// null v, or a null IsString, reports msg with param. A non-null v that is neither a string
    /// nor a Mcd.DimVal makes the cast throw InvalidCastException before msg is reported.
    /// </summary>
    static internal string ajo(object v, uint param, string msg) {
        string rs;
        if ((v != null)) {
            rs = (v as string);
            if ((rs == null)) {
                rs = ((Mcd.DimVal)v).IsString;
            }
            if ((rs != null)) {
                return rs;
            }
        }
        Mpl.Run.AppException.Raise(msg, param);
        // The default return only completes the method on the path after Raise, which is an
        // ordinary method call.
        return default;
    }
    
    /// <summary>
    /// Componentwise complex difference r = a - b. Each part of r is written only after its own
    /// inputs are read, so r may share storage with a or b.
    /// </summary>
    static internal void ajp(ref Mcd.num_val r, ref Mcd.num_val a, ref Mcd.num_val b) {
        r.rp = (a.rp - b.rp);
        r.ip = (a.ip - b.ip);
    }
    
    /// <summary>
    /// r := a - b
    /// </summary>
    static internal Mcd.NumVal ajq(Mcd.NumVal a, Mcd.NumVal b) {
        Mcd.NumVal temp;
        Mcd.Dim temp1;
        double temp2;
        Mcd.Dim temp3;
        Mcd.Dim temp5;
        temp = new Mcd.NumVal();
        temp1 = b.m_dim;
        temp3 = a.m_dim;
        // Equal dimension references are reused directly; otherwise Mcd.Dim.Eq combines them, with
        // a's dimension first.
        if ((temp3 == temp1)) {
            temp5 = temp3;
        }
        else {
            temp5 = Mcd.Dim.Eq(temp3, temp1);
        }
        temp.m_dim = temp5;
        temp.Data.rp = (a.Data.rp - b.Data.rp);
        temp2 = (a.Data.ip - b.Data.ip);
        temp.Data.ip = temp2;
        // The subtraction itself can overflow: a.rp = 1e308 and b.rp = -1e308 give positive
        // infinity, which is reported here.
        if (((double.IsInfinity(temp.Data.ip) || double.IsInfinity(temp.Data.rp)))) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (temp);
    }
    
    /// <summary>
    /// Matrix minus scalar, a - b. Nested matrices go to aju. Flat ones pick a kernel by which
    /// operands carry imaginary data: akb when both are real, ajv for real a with complex b, ajw
    /// for complex a with any b. The combined dimension is attached after the kernel returns.
    /// </summary>
    static internal Mcd.MatVal ajr(Mcd.MatVal a, Mcd.NumVal b) {
        Mcd.MatVal temp;
        Mcd.Dim temp1;
        Mcd.Dim temp2;
        Mcd.Dim temp3;
        if ((a.HasPtrs)) {
            return (aju(a, b));
        }
        temp1 = b.m_dim;
        temp2 = a.m_dim;
        if ((temp2 == temp1)) {
            temp3 = temp2;
        }
        else {
            temp3 = Mcd.Dim.Eq(temp2, temp1);
        }
        if ((a.m_iarr == null)) {
            if ((b.Data.ip == 0)) {
                temp = akb(a, ref b.Data);
            }
            else {
                temp = ajv(a, ref b.Data);
            }
        }
        else {
            temp = ajw(a, ref b.Data);
        }
        temp.m_dim = temp3;
        return (temp);
    }
    
    /// <summary>
    /// Matrix-scalar subtraction with the operands reversed: its nested path ajx subtracts each
    /// element of a from b. ake calls it with the right-hand matrix and the left-hand scalar.
    /// Dimensions are combined with b's first, then a's.
    /// </summary>
    static internal Mcd.MatVal ajs(Mcd.MatVal a, Mcd.NumVal b) {
        Mcd.MatVal temp;
        Mcd.Dim temp1;
        Mcd.Dim temp2;
        Mcd.Dim temp3;
        if ((a.HasPtrs)) {
            return (ajx(a, b));
        }
        temp1 = b.m_dim;
        temp2 = a.m_dim;
        if ((temp1 == temp2)) {
            temp3 = temp1;
        }
        else {
            temp3 = Mcd.Dim.Eq(temp1, temp2);
        }
        // The real-real kernel here is akc, not ajr's akb. Complex b goes to ajy, and complex a to
        // ajz.
        if ((a.m_iarr == null)) {
            if ((b.Data.ip == 0)) {
                temp = akc(a, ref b.Data);
            }
            else {
                temp = ajy(a, ref b.Data);
            }
        }
        else {
            temp = ajz(a, ref b.Data);
        }
        temp.m_dim = temp3;
        return (temp);
    }
    
    /// <summary>
    /// Matrix minus matrix after a shape check: only identical row and column counts reach aka. A 2
    /// by 3 against a 3 by 2 reports "array size mismatch", even though both hold six elements.
    /// </summary>
    static internal Mcd.MatVal ajt(Mcd.MatVal a, Mcd.MatVal b) {
        if (((a.Data.m_rows == b.Data.m_rows) && (a.Data.m_cols == b.Data.m_cols))) {
            return (aka(a, b));
        }
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        return (null);
    }
    
    /// <summary>
    /// Nested path of ajr. It builds a result of a's shape and subtracts b from each element of a
    /// in column order: ajq for a scalar element, ajr for a matrix element, so deeper nesting
    /// recurses. In error reports, argument 1 refers to a's element and 2 to b.
    /// </summary>
    static internal Mcd.MatVal aju(Mcd.MatVal a, Mcd.NumVal b) {
        int i, j;
        int extent_c;
        int extent_r;
        Mcd.MatVal c;
        Mcd.MatVal x;
        Mcd.NumVal x1;
        object x3;
        Mcd.NumVal x4;
        Mcd.MatVal x6;
        Mcd.MatVal x7;
        Mcd.NumVal x9;
        object t;
        extent_r = a.Data.m_rows;
        extent_c = a.Data.m_cols;
        // # setup the return value
        c = new Mcd.MatVal(extent_r, extent_c);
        for (j = 0; (j < extent_c); ++j) {
            for (i = 0; (i < extent_r); ++i) {
                x3 = a.get___nd4735e3a265e16eee03f5971(i, j);
                x1 = (x3 as Mcd.NumVal);
                if ((x1 != null)) {
                    x4 = (b as Mcd.NumVal);
                    if ((x4 != null)) {
                        t = ajq(x1, x4);
                    }
                    else {
                        x = (((object)b) as Mcd.MatVal);
                        if ((x == null)) {
                            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2U);
                            return (c);
                        }
                        t = ajs(x, x1);
                    }
                }
                else {
                    x6 = (x3 as Mcd.MatVal);
                    if ((x6 == null)) {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1U);
                        return (c);
                    }
                    x9 = (b as Mcd.NumVal);
                    if ((x9 != null)) {
                        t = ajr(x6, x9);
                    }
                    else {
                        x7 = (((object)b) as Mcd.MatVal);
                        if ((x7 == null)) {
                            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2U);
                            return (c);
                        }
                        t = ajt(x6, x7);
                    }
                }
                // Every slot of c is written with an object result, so c mirrors a's nesting one
                // level at a time.
                c.set___nd4735e3a265e16eee03f5971(i, j, t);
            }
        }
        return (c);
    }
    
    /// <summary>
    /// Nested path of ajs, computing b minus each element of a. Scalar elements go through akj,
    /// which subtracts its first argument from its second; matrix elements go through ajs again.
    /// Argument numbers in errors are swapped relative to aju (2 for a's element, 1 for b),
    /// matching the reversed order.
    /// </summary>
    static internal Mcd.MatVal ajx(Mcd.MatVal a, Mcd.NumVal b) {
        int i, j;
        int extent_c;
        int extent_r;
        Mcd.MatVal c;
        Mcd.MatVal x;
        Mcd.NumVal x1;
        object x3;
        Mcd.NumVal x4;
        Mcd.MatVal x6;
        Mcd.MatVal x7;
        Mcd.NumVal x9;
        object t;
        extent_r = a.Data.m_rows;
        extent_c = a.Data.m_cols;
        // # setup the return value
        c = new Mcd.MatVal(extent_r, extent_c);
        for (j = 0; (j < extent_c); ++j) {
            for (i = 0; (i < extent_r); ++i) {
                x3 = a.get___nd4735e3a265e16eee03f5971(i, j);
                x1 = (x3 as Mcd.NumVal);
                if ((x1 != null)) {
                    x4 = (b as Mcd.NumVal);
                    if ((x4 != null)) {
                        // akj(x1, b) gives b - x1: an element of 3 with b = 10 yields 7.
                        t = akj(x1, x4);
                    }
                    else {
                        x = (((object)b) as Mcd.MatVal);
                        if ((x == null)) {
                            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1U);
                            return (c);
                        }
                        t = akk(x, x1);
                    }
                }
                else {
                    x6 = (x3 as Mcd.MatVal);
                    if ((x6 == null)) {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2U);
                        return (c);
                    }
                    x9 = (b as Mcd.NumVal);
                    if ((x9 != null)) {
                        t = ajs(x6, x9);
                    }
                    else {
                        x7 = (((object)b) as Mcd.MatVal);
                        if ((x7 == null)) {
                            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1U);
                            return (c);
                        }
                        t = akl(x6, x7);
                    }
                }
                c.set___nd4735e3a265e16eee03f5971(i, j, t);
            }
        }
        return (c);
    }
    
    /// <summary>
    /// Elementwise a - b for matrices of equal shape. If either operand has HasPtrs set, the whole
    /// job goes to ake. Otherwise the dimensions are combined, and one of four kernels is picked by
    /// which operands have an imaginary array.
    /// </summary>
    static internal Mcd.MatVal aka(Mcd.MatVal a, Mcd.MatVal b) {
        Mcd.MatVal temp;
        Mcd.Dim temp1;
        Mcd.Dim temp2;
        Mcd.Dim temp3;
        if ((!((a.HasPtrs || b.HasPtrs)))) {
            temp1 = a.m_dim;
            temp2 = b.m_dim;
            if ((temp1 == temp2)) {
                temp3 = temp1;
            }
            else {
                temp3 = Mcd.Dim.Eq(temp1, temp2);
            }
            // aki handles both real, akf real a with complex b, akg complex a with real b, and akh
            // both complex.
            if ((a.m_iarr == null)) {
                if ((b.m_iarr == null)) {
                    temp = aki(a, b);
                }
                else {
                    temp = akf(a, b);
                }
            }
            else {
                if ((b.m_iarr == null)) {
                    temp = akg(a, b);
                }
                else {
                    temp = akh(a, b);
                }
            }
            temp.m_dim = temp3;
            return (temp);
        }
        return (ake(a, b));
    }
    
    /// <summary>
    /// Reversed complex difference res = y - x, taken componentwise; the parameter order is the
    /// opposite of ajp's.
    /// </summary>
    static internal void akd(ref Mcd.num_val res, ref Mcd.num_val x, ref Mcd.num_val y) {
        res.rp = (y.rp - x.rp);
        res.ip = (y.ip - x.ip);
    }
    
    // Fully general matrix subtraction
    static internal Mcd.MatVal ake(Mcd.MatVal a, Mcd.MatVal b) {
        int i, j;
        int extent_c;
        int extent_r;
        Mcd.MatVal d;
        Mcd.NumVal y;
        Mcd.MatVal y2;
        Mcd.NumVal y3;
        object y4;
        Mcd.MatVal y5;
        object t;
        object t1;
        // Only a's extents are read, so every position in a must also exist in b. ajt checks that
        // the shapes match before it calls aka.
        extent_r = a.Data.m_rows;
        extent_c = a.Data.m_cols;
        d = new Mcd.MatVal(extent_r, extent_c);
        for (j = 0; (j < extent_c); ++j) {
            for (i = 0; (i < extent_r); ++i) {
                // Each pair of elements is matched by type. Scalar-scalar uses ajq, scalar-matrix
                // uses ajs with the matrix first, matrix-scalar uses ajr, and matrix-matrix uses
                // ajt, which repeats the shape check one level down.
                t1 = b.get___nd4735e3a265e16eee03f5971(i, j);
                y4 = a.get___nd4735e3a265e16eee03f5971(i, j);
                y = (y4 as Mcd.NumVal);
                if ((y != null)) {
                    y3 = (t1 as Mcd.NumVal);
                    if ((y3 != null)) {
                        t = ajq(y, y3);
                    }
                    else {
                        y2 = (t1 as Mcd.MatVal);
                        if ((y2 == null)) {
                            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2U);
                            return (d);
                        }
                        // ajs takes the matrix first and the scalar second and subtracts the
                        // matrix from the scalar. Here y2 is subtracted from y, keeping the
                        // left-to-right order of a - b.
                        t = ajs(y2, y);
                    }
                }
                else {
                    y5 = (y4 as Mcd.MatVal);
                    if ((y5 == null)) {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1U);
                        return (d);
                    }
                    y3 = (t1 as Mcd.NumVal);
                    if ((y3 != null)) {
                        // Matrix element of a minus scalar element of b, which keeps the normal
                        // operand order of ajr.
                        t = ajr(y5, y3);
                    }
                    else {
                        y2 = (t1 as Mcd.MatVal);
                        if ((y2 == null)) {
                            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2U);
                            return (d);
                        }
                        t = ajt(y5, y2);
                    }
                }
                d.set___nd4735e3a265e16eee03f5971(i, j, t);
            }
        }
        return (d);
    }
    
    /// <summary>
    /// r := b - a
    /// </summary>
    static internal Mcd.NumVal akj(Mcd.NumVal a, Mcd.NumVal b) {
        Mcd.NumVal temp;
        Mcd.Dim temp1;
        double temp2;
        Mcd.Dim temp3;
        Mcd.Dim temp5;
        temp = new Mcd.NumVal();
        temp1 = b.m_dim;
        temp3 = a.m_dim;
        // Dimensions are combined with b's first, mirroring the reversed subtraction. For b = 5 +
        // 2i and a = 1 + 1i the value is 4 + 1i.
        if ((temp1 == temp3)) {
            temp5 = temp1;
        }
        else {
            temp5 = Mcd.Dim.Eq(temp1, temp3);
        }
        temp.m_dim = temp5;
        temp.Data.rp = (b.Data.rp - a.Data.rp);
        temp2 = (b.Data.ip - a.Data.ip);
        temp.Data.ip = temp2;
        if (((double.IsInfinity(temp.Data.ip) || double.IsInfinity(temp.Data.rp)))) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (temp);
    }
    
    /// <summary>
    /// Like ajr, but for the operand order used in ajx. Nested a goes to akm. The real-real case
    /// shares akb with ajr, while complex b uses akn and complex a uses ako.
    /// </summary>
    static internal Mcd.MatVal akk(Mcd.MatVal a, Mcd.NumVal b) {
        Mcd.MatVal temp;
        Mcd.Dim temp1;
        Mcd.Dim temp2;
        Mcd.Dim temp3;
        if ((a.HasPtrs)) {
            return (akm(a, b));
        }
        temp1 = b.m_dim;
        temp2 = a.m_dim;
        if ((temp2 == temp1)) {
            temp3 = temp2;
        }
        else {
            temp3 = Mcd.Dim.Eq(temp2, temp1);
        }
        if ((a.m_iarr == null)) {
            if ((b.Data.ip == 0)) {
                temp = akb(a, ref b.Data);
            }
            else {
                temp = akn(a, ref b.Data);
            }
        }
        else {
            temp = ako(a, ref b.Data);
        }
        temp.m_dim = temp3;
        return (temp);
    }
    
    /// <summary>
    /// Shape-checked matrix pair for ajx: matching shapes go to akp, and any other pair reports
    /// "array size mismatch".
    /// </summary>
    static internal Mcd.MatVal akl(Mcd.MatVal a, Mcd.MatVal b) {
        if (((a.Data.m_rows == b.Data.m_rows) && (a.Data.m_cols == b.Data.m_cols))) {
            return (akp(a, b));
        }
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        return (null);
    }
}
