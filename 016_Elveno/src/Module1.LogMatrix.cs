internal partial class Module1
{
    /// <summary>
    /// Takes one scalar through mclog and returns a new NumVal; a is only read. The result's
    /// dimension is Mcd.Dim.Id(dim, 1), unless the input's dimension is the shared Mcd.Dim.identity
    /// instance, which passes through unchanged. The test is by reference, so a distinct Dim object
    /// equal to identity still goes through Id. yr calls this for each scalar cell of a nested
    /// matrix.
    /// </summary>
    internal static Mcd.NumVal yf(Mcd.NumVal a)
    {
        Mcd.NumVal f;
        f = new Mcd.NumVal();
        Mcd.Dim dim = ((Mcd.DimVal)a).m_dim;
        ((Mcd.DimVal)f).m_dim = (!object.ReferenceEquals(dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(dim, 1) : dim;
        // When both parts are exactly 0, mclog is skipped and the result is -1e+307 + 0i. A
        // negative zero also lands here, since -0.0 == 0 is true. yg has no such branch.
        if (a.Data.ip == 0 && a.Data.rp == 0)
        {
            f.Data.rp = -1e+307;
            f.Data.ip = 0;
        }
        else
        {
            mclog(ref f.Data, ref a.Data);
        }
        // Only infinities are rejected; a NaN in either part passes this test and is returned. The
        // zero branch also reaches this check, but -1e+307 is finite, so it never raises from
        // there.
        if (double.IsInfinity(f.Data.ip) || double.IsInfinity(f.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return f;
    }
    
    /// <summary>
    /// Same flow as yf without the zero case: every input, zero included, goes to mclog before the
    /// infinity check. yt calls it for scalar cells.
    /// </summary>
    internal static Mcd.NumVal yg(Mcd.NumVal a)
    {
        Mcd.NumVal f;
        f = new Mcd.NumVal();
        Mcd.Dim dim = ((Mcd.DimVal)a).m_dim;
        ((Mcd.DimVal)f).m_dim = (!object.ReferenceEquals(dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(dim, 1) : dim;
        mclog(ref f.Data, ref a.Data);
        if (double.IsInfinity(f.Data.ip) || double.IsInfinity(f.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return f;
    }
    
    /// <summary>
    /// Two-scalar form: mclogb gets a's data, then b's, and writes into a new NumVal. The result's
    /// dimension comes only from b, via Id(dimB, 2). a's dimension is handed to Id(dimA, 1), but
    /// that return value is not kept, so it never reaches the result. zx performs these same steps.
    /// </summary>
    internal static Mcd.NumVal yh(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal h;
        h = new Mcd.NumVal();
        Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
        Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
        if (!object.ReferenceEquals(dimA, Mcd.Dim.identity))
        {
            Mcd.Dim.Id(dimA, 1);
        }
        ((Mcd.DimVal)h).m_dim = (!object.ReferenceEquals(dimB, Mcd.Dim.identity)) ? Mcd.Dim.Id(dimB, 2) : dimB;
        mclogb(ref h.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(h.Data.ip) || double.IsInfinity(h.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return h;
    }
    
    /// <summary>
    /// Requires a to have exactly one column before passing it to yn. The second Raise argument
    /// names the failing argument by position, here 1. A 1×3 a fails even though it holds three
    /// values.
    /// </summary>
    internal static Mcd.MatVal yi(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        return yn(a, b);
    }
    
    /// <summary>
    /// Same one-column rule as yi, but it reports position 2 and continues to yo, which keeps a's
    /// dimension rather than b's. yy and zs reach it for matrix cells paired with a scalar.
    /// </summary>
    internal static Mcd.MatVal yj(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        return yo(a, b);
    }
    
    /// <summary>
    /// Both arguments must be single-column and of equal row count. The mismatch error passes
    /// uint.MaxValue instead of position 1 or 2. Example: a 3×1 and a 4×1 pass both column checks
    /// and fail on the row check.
    /// </summary>
    internal static Mcd.MatVal yk(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return yp(a, b);
    }
    
    /// <summary>
    /// A matrix with HasPtrs goes cell by cell to yr. Otherwise the dense data takes one of two
    /// element passes: zf when there is no imaginary array, ys when there is. Both dense passes run
    /// ya on each element, while the scalar cells reached through yr go to yf, which runs mclog.
    /// </summary>
    internal static Mcd.MatVal yl(Mcd.MatVal mx)
    {
        Mcd.MatVal x;
        Mcd.Dim b;
        if (mx.HasPtrs)
        {
            return yr(mx);
        }
        // The dimension is worked out before the element pass and assigned afterwards, replacing
        // whatever the newly built MatVal carries. The identity instance is kept by reference;
        // anything else goes through Id with 1.
        b = (!object.ReferenceEquals(((Mcd.DimVal)mx).m_dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(((Mcd.DimVal)mx).m_dim, 1) : ((Mcd.DimVal)mx).m_dim;
        // A null m_iarr means real-only storage: zf reads m_rarr alone, while ys reads both arrays
        // at the same offsets.
        x = ((mx.m_iarr == null) ? zf(mx) : ys(mx));
        ((Mcd.DimVal)x).m_dim = b;
        return x;
    }
    
    /// <summary>
    /// Mirror of yl with mclog in place of ya. Nested matrices go to yt, real dense data to zg and
    /// complex dense data to yu. The result's dimension is derived and assigned the same way as in
    /// yl.
    /// </summary>
    internal static Mcd.MatVal ym(Mcd.MatVal mx)
    {
        Mcd.MatVal x;
        Mcd.Dim b;
        if (mx.HasPtrs)
        {
            return yt(mx);
        }
        b = (!object.ReferenceEquals(((Mcd.DimVal)mx).m_dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(((Mcd.DimVal)mx).m_dim, 1) : ((Mcd.DimVal)mx).m_dim;
        x = ((mx.m_iarr == null) ? zg(mx) : yu(mx));
        ((Mcd.DimVal)x).m_dim = b;
        return x;
    }
    
    /// <summary>
    /// Matrix-with-scalar form in which the result's dimension follows b: a's dimension goes to
    /// Id(…, 1) and is dropped, while b's goes through Id(…, 2) and is kept. A matrix with HasPtrs
    /// goes to yv; this method compares no shapes.
    /// </summary>
    internal static Mcd.MatVal yn(Mcd.MatVal a, Mcd.NumVal b)
    {
        Mcd.MatVal d;
        Mcd.Dim k;
        if (a.HasPtrs)
        {
            return yv(a, b);
        }
        if (!object.ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity))
        {
            Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 1);
        }
        k = (!object.ReferenceEquals(((Mcd.DimVal)b).m_dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(((Mcd.DimVal)b).m_dim, 2) : ((Mcd.DimVal)b).m_dim;
        if (a.m_iarr == null)
        {
            // Dense data is routed on which parts exist. Real a with b.Data.ip exactly 0 goes to
            // zi, and real a with a nonzero imaginary part goes to yw. Example: b = 2 + 0i takes
            // zi and b = 2 + 1i takes yw; complex a goes to yx whatever b is.
            d = ((b.Data.ip == 0) ? zi(a, ref b.Data) : yw(a, ref b.Data));
        }
        else
        {
            d = yx(a, ref b.Data);
        }
        ((Mcd.DimVal)d).m_dim = k;
        return d;
    }
    
    /// <summary>
    /// Counterpart of yn with the dimension roles swapped: b's dimension goes to Id(…, 1) and is
    /// dropped, and a's goes through Id(…, 2) to become the result's. Dense routing uses zj, yz and
    /// za where yn uses zi, yw and yx, and a with HasPtrs goes to yy.
    /// </summary>
    internal static Mcd.MatVal yo(Mcd.MatVal a, Mcd.NumVal b)
    {
        Mcd.MatVal d;
        Mcd.Dim k;
        if (a.HasPtrs)
        {
            return yy(a, b);
        }
        if (!object.ReferenceEquals(((Mcd.DimVal)b).m_dim, Mcd.Dim.identity))
        {
            Mcd.Dim.Id(((Mcd.DimVal)b).m_dim, 1);
        }
        k = ((!object.ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 2) : ((Mcd.DimVal)a).m_dim);
        if (a.m_iarr == null)
        {
            d = ((b.Data.ip == 0) ? zj(a, ref b.Data) : yz(a, ref b.Data));
        }
        else
        {
            d = za(a, ref b.Data);
        }
        ((Mcd.DimVal)d).m_dim = k;
        return d;
    }
    
    /// <summary>
    /// Only when neither side has HasPtrs does the dense path run; if either does, both go to zb.
    /// The dense path keeps b's dimension and picks one of four routines by which sides carry an
    /// imaginary array: zh for neither, zc for b only, zd for a only, ze for both. Size checks
    /// happen in yk, not here.
    /// </summary>
    internal static Mcd.MatVal yp(Mcd.MatVal a, Mcd.MatVal b)
    {
        Mcd.MatVal d;
        Mcd.Dim k;
        if (!a.HasPtrs && !b.HasPtrs)
        {
            if (!object.ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity))
            {
                Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 1);
            }
            k = (!object.ReferenceEquals(((Mcd.DimVal)b).m_dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(((Mcd.DimVal)b).m_dim, 2) : ((Mcd.DimVal)b).m_dim;
            if (a.m_iarr == null)
            {
                d = ((b.m_iarr == null) ? zh(a, b) : zc(a, b));
            }
            else
            {
                d = ((b.m_iarr == null) ? zd(a, b) : ze(a, b));
            }
            ((Mcd.DimVal)d).m_dim = k;
            return d;
        }
        return zb(a, b);
    }
    
    /// <summary>
    /// Dimension rule used by zo: b's dimension goes to Id(…, 1) and is discarded, and a's is
    /// returned, through Id(…, 2) unless it is the identity instance. yp writes the same steps
    /// inline with the roles reversed, keeping b's dimension.
    /// </summary>
    internal static Mcd.Dim yq(Mcd.Dim a, Mcd.Dim b)
    {
        if (!object.ReferenceEquals(b, Mcd.Dim.identity))
        {
            Mcd.Dim.Id(b, 1);
        }
        return ((object.ReferenceEquals(a, Mcd.Dim.identity)) ? a : Mcd.Dim.Id(a, 2));
    }
    
    /// <summary>
    /// Cell-by-cell form of yl for matrices with HasPtrs. It builds a rows×cols MatVal and walks it
    /// column by column, reading each cell as an object. A scalar cell goes through yf, and a
    /// one-column matrix cell goes through yl, which comes back here when that cell is nested too.
    /// Each result is written at the cell's own row and column, and no overall dimension is set on
    /// the result.
    /// </summary>
    internal static Mcd.MatVal yr(Mcd.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object item = x.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (item is Mcd.NumVal num)
                {
                    value = yf(num);
                }
                else if (item is Mcd.MatVal mat)
                {
                    // A matrix cell must be a column vector, so a 2×2 cell stops the walk here. A
                    // null cell matches neither type test and ends the walk in the else branch.
                    if (mat.Data.m_cols != 1)
                    {
                        Mpl.Run.AppException.Raise("must be vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return result;
                    }
                    value = yl(mat);
                }
                else
                {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Dense complex pass for yl. It reads each element's real and imaginary parts from m_rarr and
    /// m_iarr, runs ya on the pair and stores the results in new column-major arrays with no gaps,
    /// whatever the source's stride. yl only calls it when m_iarr is not null. count is rows × cols
    /// and is the length of the output arrays.
    /// </summary>
    internal static Mcd.MatVal ys(Mcd.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imag = null;
        double[] real = new double[count];
        // A matrix with zero rows or zero columns skips the loop and returns a zero-length real
        // array with imag still null.
        if (count != 0)
        {
            double[] srcReal = x.m_rarr;
            double[] srcImag = x.m_iarr;
            int index = 0;
            // columnEnd is the output index at which the current column finishes. offset walks the
            // source buffer, starting at m_offset.
            int columnEnd = rows;
            int offset = x.m_offset;
            Mcd.num_val output = default(Mcd.num_val);
            Mcd.num_val input = default(Mcd.num_val);
            while (true)
            {
                input.rp = srcReal[offset];
                input.ip = srcImag[offset];
                offset++;
                ya(ref output, ref input);
                if (double.IsInfinity(output.rp) || double.IsInfinity(output.ip))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                // The imaginary array is allocated at the first nonzero imaginary result. A matrix
                // whose results are all real therefore comes back with imag null, and entries
                // written before the allocation stay 0.
                if (output.ip != 0)
                {
                    if (imag == null)
                    {
                        imag = new double[count];
                    }
                    imag[index] = output.ip;
                }
                index++;
                // At each column end, the source offset jumps to the next column. Adding m_anr -
                // rows to an offset that has already advanced rows times makes the column stride
                // m_anr. Example: rows 2, cols 3, m_offset 0 and m_anr 5 read offsets 0,1, then
                // 5,6, then 10,11, filling output indices 0 to 5.
                if (index >= columnEnd)
                {
                    // The loop only ends here, once all rows × cols elements have been written;
                    // the offset jump is skipped after the last column.
                    if (index >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    offset = x.Data.m_anr - rows + offset;
                }
            }
        }
        // The output is dense, with the column count of the input.
        return new Mcd.MatVal(real, imag, rows, x.Data.m_cols);
    }
    
    /// <summary>
    /// Same nested walk as yr, but scalar cells go to yg and vector cells go to ym, so zero scalars
    /// get no special case here.
    /// </summary>
    internal static Mcd.MatVal yt(Mcd.MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object item = x.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (item is Mcd.NumVal num)
                {
                    value = yg(num);
                }
                else if (item is Mcd.MatVal mat)
                {
                    if (mat.Data.m_cols != 1)
                    {
                        Mpl.Run.AppException.Raise("must be vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return result;
                    }
                    value = ym(mat);
                }
                else
                {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Same strided walk and lazy imaginary array as ys, with mclog as the per-element step. ym
    /// selects it when the source has an imaginary array.
    /// </summary>
    internal static Mcd.MatVal yu(Mcd.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imag = null;
        double[] real = new double[count];
        if (count != 0)
        {
            double[] srcReal = x.m_rarr;
            double[] srcImag = x.m_iarr;
            int index = 0;
            int columnEnd = rows;
            int offset = x.m_offset;
            Mcd.num_val output = default(Mcd.num_val);
            Mcd.num_val input = default(Mcd.num_val);
            while (true)
            {
                input.rp = srcReal[offset];
                input.ip = srcImag[offset];
                offset++;
                mclog(ref output, ref input);
                if (double.IsInfinity(output.rp) || double.IsInfinity(output.ip))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                if (output.ip != 0)
                {
                    if (imag == null)
                    {
                        imag = new double[count];
                    }
                    imag[index] = output.ip;
                }
                index++;
                if (index >= columnEnd)
                {
                    if (index >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    offset = x.Data.m_anr - rows + offset;
                }
            }
        }
        // As in ys, the output is dense, and imag stays null when every result is real.
        return new Mcd.MatVal(real, imag, rows, x.Data.m_cols);
    }
    
    /// <summary>
    /// Nested branch of yn, pairing each cell of a with the single scalar b. A scalar cell is
    /// combined through yh with the cell as first operand. A matrix cell goes through yi, which
    /// demands one column and then calls yn again, so deeper nesting recurses. The result has a's
    /// shape.
    /// </summary>
    internal static Mcd.MatVal yv(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object item = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (item is Mcd.NumVal num)
                {
                    if (b is Mcd.NumVal bNum)
                    {
                        value = yh(num, bNum);
                    }
                    else if ((object)b is Mcd.MatVal bMat)
                    {
                        value = yj(bMat, num);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return result;
                    }
                }
                else if (item is Mcd.MatVal mat)
                {
                    if (b is Mcd.NumVal bNum)
                    {
                        value = yi(mat, bNum);
                    }
                    else if ((object)b is Mcd.MatVal bMat)
                    {
                        value = yk(mat, bMat);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return result;
                    }
                }
                else
                {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Nested branch of yo. A scalar cell is combined with b through zk, which passes b's data to
    /// mclogb first and keeps the cell's dimension. A matrix cell goes through yj to yo, with the
    /// cell as the matrix and b as the scalar.
    /// </summary>
    internal static Mcd.MatVal yy(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object item = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (item is Mcd.NumVal num)
                {
                    if (b is Mcd.NumVal bNum)
                    {
                        value = zk(num, bNum);
                    }
                    else if ((object)b is Mcd.MatVal bMat)
                    {
                        if (bMat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            return result;
                        }
                        value = zn(bMat, num);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        return result;
                    }
                }
                else if (item is Mcd.MatVal mat)
                {
                    if (b is Mcd.NumVal bNum)
                    {
                        value = yj(mat, bNum);
                    }
                    else if ((object)b is Mcd.MatVal bMat)
                    {
                        value = zm(mat, bMat);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        return result;
                    }
                }
                else
                {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Fallback for yp when either side is nested. It walks a's rows and columns and reads b at the
    /// same positions; b's shape is not compared with a's here. Cell pairs are routed by kind: two
    /// scalars to yh, a scalar with a vector to yo with the vector first, a vector with a scalar to
    /// yn, and two vectors to yk, which checks their lengths.
    /// </summary>
    internal static Mcd.MatVal zb(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object bItem = b.get___nd4735e3a265e16eee03f5971(row, col);
                object aItem = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (aItem is Mcd.NumVal num)
                {
                    if (bItem is Mcd.NumVal bNum)
                    {
                        value = yh(num, bNum);
                    }
                    else if (bItem is Mcd.MatVal bMat)
                    {
                        // The column test is made here because yo itself checks no shape.
                        if (bMat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2);
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            Mpl.Run.AppException.Raise("must be vector", 1);
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                            return result;
                        }
                        value = yo(bMat, num);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        Mpl.Run.AppException.Raise("must be vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return result;
                    }
                }
                else if (aItem is Mcd.MatVal mat)
                {
                    if (bItem is Mcd.NumVal bNum)
                    {
                        // yn likewise checks no shape, so the cell is tested for a single column
                        // before the call.
                        if (mat.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 1);
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                            return result;
                        }
                        value = yn(mat, bNum);
                    }
                    else if (bItem is Mcd.MatVal bMat)
                    {
                        value = yk(mat, bMat);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        return result;
                    }
                }
                else
                {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Real-only form of ys: each source value is paired with a zero imaginary part and run through
    /// ya. The results can still be complex, so the imaginary array is still created on demand. The
    /// stride walk and column-end jump match ys.
    /// </summary>
    internal static Mcd.MatVal zf(Mcd.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imag = null;
        double[] real = new double[count];
        if (count != 0)
        {
            double[] srcReal = x.m_rarr;
            int index = 0;
            int columnEnd = rows;
            int offset = x.m_offset;
            Mcd.num_val input = default(Mcd.num_val);
            Mcd.num_val output = default(Mcd.num_val);
            // input.ip is set once, before the loop; only rp is reloaded for each element.
            input.ip = 0;
            while (true)
            {
                input.rp = srcReal[offset++];
                ya(ref output, ref input);
                if (double.IsInfinity(output.ip) || double.IsInfinity(output.rp))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                if (output.ip != 0)
                {
                    if (imag == null)
                    {
                        imag = new double[count];
                    }
                    imag[index] = output.ip;
                }
                index++;
                if (index >= columnEnd)
                {
                    if (index >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    offset = x.Data.m_anr - rows + offset;
                }
            }
        }
        return new Mcd.MatVal(real, imag, rows, x.Data.m_cols);
    }
    
    /// <summary>
    /// Real-only counterpart of yu: it runs mclog on each real value paired with a zero imaginary
    /// part. ym chooses it when the source has no imaginary array.
    /// </summary>
    internal static Mcd.MatVal zg(Mcd.MatVal x)
    {
        int rows = x.Data.m_rows;
        int count = x.Data.m_cols * rows;
        double[] imag = null;
        double[] real = new double[count];
        if (count != 0)
        {
            double[] srcReal = x.m_rarr;
            int index = 0;
            int columnEnd = rows;
            int offset = x.m_offset;
            Mcd.num_val input = default(Mcd.num_val);
            Mcd.num_val output = default(Mcd.num_val);
            input.ip = 0;
            while (true)
            {
                input.rp = srcReal[offset++];
                mclog(ref output, ref input);
                if (double.IsInfinity(output.ip) || double.IsInfinity(output.rp))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[index] = output.rp;
                if (output.ip != 0)
                {
                    if (imag == null)
                    {
                        imag = new double[count];
                    }
                    imag[index] = output.ip;
                }
                index++;
                if (index >= columnEnd)
                {
                    if (index >= count)
                    {
                        break;
                    }
                    columnEnd += rows;
                    offset = x.Data.m_anr - rows + offset;
                }
            }
        }
        return new Mcd.MatVal(real, imag, rows, x.Data.m_cols);
    }
    
    /// <summary>
    /// Scalar pair with the operands reversed: mclogb receives b's data before a's, and the
    /// result's dimension comes from a via Id(…, 2). b's dimension goes to Id(…, 1) and is dropped.
    /// zx passes a first and keeps b's dimension instead.
    /// </summary>
    internal static Mcd.NumVal zk(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal k;
        k = new Mcd.NumVal();
        if (!object.ReferenceEquals(((Mcd.DimVal)b).m_dim, Mcd.Dim.identity))
        {
            Mcd.Dim.Id(((Mcd.DimVal)b).m_dim, 1);
        }
        ((Mcd.DimVal)k).m_dim = (!object.ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 2) : ((Mcd.DimVal)a).m_dim;
        mclogb(ref k.Data, ref b.Data, ref a.Data);
        if (double.IsInfinity(k.Data.ip) || double.IsInfinity(k.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return k;
    }
    
    /// <summary>
    /// One-column check on a, reported as position 2, before zn.
    /// </summary>
    internal static Mcd.MatVal zl(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        return zn(a, b);
    }
    
    /// <summary>
    /// Same three checks as yk, then zo; the mismatch again reports uint.MaxValue.
    /// </summary>
    internal static Mcd.MatVal zm(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return zo(a, b);
    }
    
    /// <summary>
    /// Routing like yn, keeping b's dimension. It shares zi for real data with a real scalar, but
    /// uses zq for a complex scalar and zr for complex matrix data. Matrices with HasPtrs go to zp.
    /// </summary>
    internal static Mcd.MatVal zn(Mcd.MatVal a, Mcd.NumVal b)
    {
        Mcd.MatVal d;
        Mcd.Dim k;
        if (a.HasPtrs)
        {
            return zp(a, b);
        }
        if (!object.ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity))
        {
            Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 1);
        }
        k = (!object.ReferenceEquals(((Mcd.DimVal)b).m_dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(((Mcd.DimVal)b).m_dim, 2) : ((Mcd.DimVal)b).m_dim;
        if (a.m_iarr == null)
        {
            d = ((b.Data.ip == 0) ? zi(a, ref b.Data) : zq(a, ref b.Data));
        }
        else
        {
            d = zr(a, ref b.Data);
        }
        ((Mcd.DimVal)d).m_dim = k;
        return d;
    }
    
    /// <summary>
    /// Dense pair routing like yp, except the dimension comes from yq, so the result keeps a's
    /// dimension rather than b's. The four data combinations go to zw (neither complex), zt (b
    /// only), zu (a only) and zv (both). If either side has HasPtrs, both go to zs.
    /// </summary>
    internal static Mcd.MatVal zo(Mcd.MatVal a, Mcd.MatVal b)
    {
        Mcd.MatVal d;
        Mcd.Dim k;
        if (!a.HasPtrs && !b.HasPtrs)
        {
            k = yq(((Mcd.DimVal)a).m_dim, ((Mcd.DimVal)b).m_dim);
            if (a.m_iarr == null)
            {
                d = ((b.m_iarr == null) ? zw(a, b) : zt(a, b));
            }
            else
            {
                d = ((b.m_iarr == null) ? zu(a, b) : zv(a, b));
            }
            ((Mcd.DimVal)d).m_dim = k;
            return d;
        }
        return zs(a, b);
    }
    
    /// <summary>
    /// Nested branch of zn. Scalar cells go to zx with the cell first, and vector cells go through
    /// zl to zn, recursing when those cells are nested too. The walk and per-cell writes follow yr.
    /// </summary>
    internal static Mcd.MatVal zp(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object item = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (item is Mcd.NumVal num)
                {
                    if (b is Mcd.NumVal bNum)
                    {
                        value = zx(num, bNum);
                    }
                    else if ((object)b is Mcd.MatVal bMat)
                    {
                        value = yj(bMat, num);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        return result;
                    }
                }
                else if (item is Mcd.MatVal mat)
                {
                    if (b is Mcd.NumVal bNum)
                    {
                        value = zl(mat, bNum);
                    }
                    else if ((object)b is Mcd.MatVal bMat)
                    {
                        value = zy(mat, bMat);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        return result;
                    }
                }
                else
                {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Nested branch of zo, reading b at a's positions without comparing shapes. Two scalars go to
    /// zk, so b's cell comes first in mclogb. A scalar with a vector goes to zl with the vector
    /// first, a vector with a scalar to yj, and two vectors to zm.
    /// </summary>
    internal static Mcd.MatVal zs(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object bItem = b.get___nd4735e3a265e16eee03f5971(row, col);
                object aItem = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (aItem is Mcd.NumVal num)
                {
                    if (bItem is Mcd.NumVal bNum)
                    {
                        value = zk(num, bNum);
                    }
                    else if (bItem is Mcd.MatVal bMat)
                    {
                        value = zl(bMat, num);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        return result;
                    }
                }
                else if (aItem is Mcd.MatVal mat)
                {
                    if (bItem is Mcd.NumVal bNum)
                    {
                        value = yj(mat, bNum);
                    }
                    else if (bItem is Mcd.MatVal bMat)
                    {
                        value = zm(mat, bMat);
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                        return result;
                    }
                }
                else
                {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Same steps as yh: a's data comes first in mclogb, and b's dimension is kept. zp uses this
    /// one for scalar cells.
    /// </summary>
    internal static Mcd.NumVal zx(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal k;
        k = new Mcd.NumVal();
        if (!object.ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity))
        {
            Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 1);
        }
        ((Mcd.DimVal)k).m_dim = (!object.ReferenceEquals(((Mcd.DimVal)b).m_dim, Mcd.Dim.identity)) ? Mcd.Dim.Id(((Mcd.DimVal)b).m_dim, 2) : ((Mcd.DimVal)b).m_dim;
        mclogb(ref k.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(k.Data.ip) || double.IsInfinity(k.Data.rp))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return k;
    }
    
    /// <summary>
    /// Both arguments must be single-column with equal rows before zz runs; zp calls it for pairs
    /// of vector cells.
    /// </summary>
    internal static Mcd.MatVal zy(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return zz(a, b);
    }
}
