internal partial class Module1
{
    /// <summary>
    /// Builds a dense rows×cols copy of x by applying mccsign to each complex element. It reads
    /// both m_rarr and m_iarr, so x must carry an imaginary array. The output imaginary array is
    /// created only when some result has a nonzero imaginary part; otherwise it stays null and the
    /// result is real.
    /// </summary>
    internal static Mcd.MatVal ra(Mcd.MatVal x)
    {
        int i;
        int i2;
        int rows = x.Data.m_rows;
        int n = x.Data.m_cols * rows;
        double[] vAImag;
        int j;
        double[] v = new double[n];
        // Null until the first nonzero imaginary result, so an all-real result carries no
        // imaginary array.
        vAImag = null;
        // An empty matrix (zero rows or columns) skips the loop and returns empty storage with a
        // null imaginary array.
        if (n != 0)
        {
            double[] aImg;
            double[] aR = x.m_rarr;
            aImg = x.m_iarr;
            // i2 is the write index into the dense output, j is the output index where the current
            // column ends, and i is the read index into the backing arrays.
            i2 = 0;
            j = rows;
            i = x.m_offset;
            Mcd.num_val signResult, value;
            value = default(Mcd.num_val);
            signResult = default(Mcd.num_val);
            while (true)
            {
                value.rp = aR[i];
                value.ip = aImg[i];
                i = i + 1;
                // The sign result is computed in signResult, then checked for infinity before it
                // is stored.
                Module1.mccsign(ref signResult, ref value);
                if (double.IsInfinity(signResult.rp) || double.IsInfinity(signResult.ip))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                v[i2] = signResult.rp;
                if (signResult.ip != 0d)
                {
                    if (vAImag == null)
                    {
                        vAImag = new double[n];
                    }
                    vAImag[i2] = signResult.ip;
                }
                i2 = i2 + 1;
                // Reaching j means a whole column of rows elements has been read.
                if (i2 >= j)
                {
                    if (i2 >= n)
                    {
                        break;
                    }
                    j = rows + j;
                    // Skips from the end of one column to the start of the next in the source. For
                    // example, with rows=2, cols=3, m_anr=5 and m_offset=0, the reads are 0,1 then
                    // 5,6 then 10,11, and v fills indices 0 to 5.
                    i = x.Data.m_anr - rows + i;
                }
            }
        }
        return new Mcd.MatVal(v, vAImag, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Does the same as ra for real-only input: only m_rarr is read, the imaginary part fed to
    /// mccsign is fixed at zero, and the result has no imaginary array. It uses the same column
    /// walk, with stride m_anr and start m_offset.
    /// </summary>
    internal static Mcd.MatVal rb(Mcd.MatVal x)
    {
        int rows = x.Data.m_rows;
        int i, i2;
        int n = x.Data.m_cols * rows;
        int j;
        double[] v = new double[n];
        if (n != 0)
        {
            double[] aR = x.m_rarr;
            i2 = 0;
            j = rows;
            i = x.m_offset;
            Mcd.num_val signResult, value;
            value = default(Mcd.num_val);
            signResult = default(Mcd.num_val);
            // Set once before the loop; only rp changes for each element.
            value.ip = 0d;
            while (true)
            {
                value.rp = aR[i];
                i = i + 1;
                Module1.mccsign(ref signResult, ref value);
                if (double.IsInfinity(signResult.rp))
                {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                v[i2] = signResult.rp;
                i2 = i2 + 1;
                if (i2 >= j)
                {
                    if (i2 >= n)
                    {
                        break;
                    }
                    j = rows + j;
                    i = x.Data.m_anr - rows + i;
                }
            }
        }
        return new Mcd.MatVal(v, (double[])null, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Writes 1 to res when a and b hold the same real value and 0 otherwise, so res.ip is always
    /// zero. Each operand must have a zero imaginary part and pass sx; if not, "must be integer" is
    /// raised with 1 for a and 2 for b. The check on a comes first, so a failing a is reported even
    /// when b also fails.
    /// </summary>
    internal static void mcdelta(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b)
    {
        int aIsInteger;
        if (a.ip == 0d && (Module1.sx(a.rp)))
        {
            aIsInteger = 1;
        }
        else
        {
            aIsInteger = 0;
        }
        if (aIsInteger == 0)
        {
            Mpl.Run.AppException.Raise("must be integer", 1u);
        }
        int bIsInteger;
        if (b.ip == 0d && (Module1.sx(b.rp)))
        {
            bIsInteger = 1;
        }
        else
        {
            bIsInteger = 0;
        }
        if (bIsInteger == 0)
        {
            Mpl.Run.AppException.Raise("must be integer", 2u);
        }
        int equal;
        // Compares only the real parts, since both imaginary parts are already known to be zero.
        // For example, a=3 and b=3 give 1, and a=3 and b=4 give 0.
        if (a.rp == b.rp)
        {
            equal = 1;
        }
        else
        {
            equal = 0;
        }
        res.rp = equal;
        res.ip = 0d;
    }

    /// <summary>
    /// Returns 1.0 when x equals y and 0.0 otherwise. Because this is IEEE comparison, a NaN
    /// operand gives 0, and +0 against -0 gives 1.
    /// </summary>
    internal static double rc(double x, double y)
    {
        int equal;
        if (x == y)
        {
            equal = 1;
        }
        else
        {
            equal = 0;
        }
        return equal;
    }

    /// <summary>
    /// Checks that a has one column, reporting argument 1, and passes a and b unchanged to rk.
    /// </summary>
    internal static Mcd.MatVal rd(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        return Module1.rk(a, b);
    }

    /// <summary>
    /// Takes the scalar first and the vector second. It checks that b has one column, reporting
    /// argument 2, then calls rl with the operands swapped, so the vector becomes rl's first
    /// argument.
    /// </summary>
    internal static Mcd.MatVal rf(Mcd.NumVal a, Mcd.MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return Module1.rl(b, a);
    }

    /// <summary>
    /// Applies mcdelta to two scalars. Id is called on a's dimension with 1u and its result is
    /// discarded. The result's dimension comes from b: b's own dimension if it is identity,
    /// otherwise Id(bDim, 2u).
    /// </summary>
    internal static Mcd.NumVal rg(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal res = new Mcd.NumVal();
        Mcd.Dim resultDim;
        Mcd.Dim bDim = b.m_dim;
        Mcd.Dim aDim = a.m_dim;
        if (aDim != Mcd.Dim.identity)
        {
            Mcd.Dim.Id(aDim, 1u);
        }
        if (bDim == Mcd.Dim.identity)
        {
            resultDim = bDim;
        }
        else
        {
            resultDim = Mcd.Dim.Id(bDim, 2u);
        }
        res.m_dim = resultDim;
        // mcdelta receives a then b, so a failure on a is reported as argument 1.
        Module1.mcdelta(ref res.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(res.Data.rp) || double.IsInfinity(res.Data.ip))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return res;
    }

    /// <summary>
    /// Does the same as rd: a must have one column, reported as argument 1, and then it calls rk.
    /// </summary>
    internal static Mcd.MatVal rh(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        return Module1.rk(a, b);
    }

    /// <summary>
    /// Requires one column in a but reports the failure as argument 2, then calls rl with a as the
    /// matrix.
    /// </summary>
    internal static Mcd.MatVal ri(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return Module1.rl(a, b);
    }

    /// <summary>
    /// Runs the checks in this order: a must be a column vector (argument 1), b must be a column
    /// vector (argument 2), and then both must have the same row count. A row mismatch is raised
    /// with uint.MaxValue instead of an argument index. After these checks it calls rm.
    /// </summary>
    internal static Mcd.MatVal rj(Mcd.MatVal a, Mcd.MatVal b)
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
        return Module1.rm(a, b);
    }

    /// <summary>
    /// Compares a matrix a with a scalar b. If a.HasPtrs is set, the work goes to ro, which handles
    /// element objects one at a time. Otherwise Id is called on a's dimension with 1u, the
    /// dimension comes from b as in rg, and one of sa, rq or rr is chosen by whether a has an
    /// imaginary array and whether b's imaginary part is nonzero. The chosen result's m_dim is then
    /// overwritten.
    /// </summary>
    internal static Mcd.MatVal rk(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.HasPtrs)
        {
            return Module1.ro(a, b);
        }
        Mcd.MatVal result;
        Mcd.Dim resultDim;
        Mcd.Dim bDim = b.m_dim;
        Mcd.Dim aDim = a.m_dim;
        if (aDim != Mcd.Dim.identity)
        {
            Mcd.Dim.Id(aDim, 1u);
        }
        if (bDim == Mcd.Dim.identity)
        {
            resultDim = bDim;
        }
        else
        {
            resultDim = Mcd.Dim.Id(bDim, 2u);
        }
        // This branch is taken when a has no imaginary array: sa if b is real, rq if b has a
        // nonzero imaginary part. When a has an imaginary array, rr is used whatever b holds.
        if (a.m_iarr == null)
        {
            Mcd.MatVal realResult;
            if (b.Data.ip == 0d)
            {
                realResult = Module1.sa(a, ref b.Data);
            }
            else
            {
                realResult = Module1.rq(a, ref b.Data);
            }
            result = realResult;
        }
        else
        {
            result = Module1.rr(a, ref b.Data);
        }
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Mirrors rk with the dimension roles swapped: Id is called on b's dimension with 1u, and the
    /// result's dimension comes from a (identity, or Id(aDim, 2u)). When a.HasPtrs is set, rs is
    /// used. Otherwise the choice is sb for real a and real b, rt for real a and complex b, and ru
    /// for complex a.
    /// </summary>
    internal static Mcd.MatVal rl(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.HasPtrs)
        {
            return Module1.rs(a, b);
        }
        Mcd.MatVal result;
        Mcd.Dim aDim, resultDim;
        Mcd.Dim bDim = b.m_dim;
        aDim = a.m_dim;
        if (bDim != Mcd.Dim.identity)
        {
            Mcd.Dim.Id(bDim, 1u);
        }
        if (aDim == Mcd.Dim.identity)
        {
            resultDim = aDim;
        }
        else
        {
            resultDim = Mcd.Dim.Id(aDim, 2u);
        }
        if (a.m_iarr == null)
        {
            Mcd.MatVal realResult;
            if (b.Data.ip == 0d)
            {
                realResult = Module1.sb(a, ref b.Data);
            }
            else
            {
                realResult = Module1.rt(a, ref b.Data);
            }
            result = realResult;
        }
        else
        {
            result = Module1.ru(a, ref b.Data);
        }
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Compares two matrices when neither has HasPtrs set. Id is called on a's dimension with 1u,
    /// and the result's dimension comes from b. One of rz, rw, rx or ry is chosen by which of a and
    /// b has an imaginary array. If either operand has HasPtrs set, rv handles the comparison
    /// element by element instead.
    /// </summary>
    internal static Mcd.MatVal rm(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Mcd.MatVal result;
            Mcd.Dim resultDim;
            Mcd.Dim bDim = b.m_dim;
            Mcd.Dim aDim = a.m_dim;
            if (aDim != Mcd.Dim.identity)
            {
                Mcd.Dim.Id(aDim, 1u);
            }
            if (bDim == Mcd.Dim.identity)
            {
                resultDim = bDim;
            }
            else
            {
                resultDim = Mcd.Dim.Id(bDim, 2u);
            }
            if (a.m_iarr == null)
            {
                Mcd.MatVal realResult;
                if (b.m_iarr == null)
                {
                    realResult = Module1.rz(a, b);
                }
                else
                {
                    realResult = Module1.rw(a, b);
                }
                result = realResult;
            }
            else
            {
                Mcd.MatVal complexResult;
                if (b.m_iarr == null)
                {
                    complexResult = Module1.rx(a, b);
                }
                else
                {
                    complexResult = Module1.ry(a, b);
                }
                result = complexResult;
            }
            result.m_dim = resultDim;
            return result;
        }
        return Module1.rv(a, b);
    }

    /// <summary>
    /// Computes the dimension the same way as rl, but without the matrices. Id is called on b with
    /// 1u, and the result is a itself when a is identity, or Id(a, 2u) otherwise. sh calls it with
    /// (a.m_dim, b.m_dim), so there the result follows a, unlike rm and ss, where it follows b.
    /// </summary>
    internal static Mcd.Dim rn(Mcd.Dim a, Mcd.Dim b)
    {
        if (b != Mcd.Dim.identity)
        {
            Mcd.Dim.Id(b, 1u);
        }
        Mcd.Dim resultDim;
        if (a == Mcd.Dim.identity)
        {
            resultDim = a;
        }
        else
        {
            resultDim = Mcd.Dim.Id(a, 2u);
        }
        return resultDim;
    }

    /// <summary>
    /// Builds a new rows×cols matrix the same shape as a and fills it cell by cell in column-major
    /// order. Each element of a is read as an object, and each cell gets either a scalar or a
    /// matrix result. A scalar element is combined with b through rg. A matrix element must be a
    /// column vector and goes through rh. Any other element type raises "must be a scalar or a
    /// vector" for argument 1 and returns the partly filled result.
    /// </summary>
    internal static Mcd.MatVal ro(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                Mcd.NumVal numElement = element as Mcd.NumVal;
                if (numElement != null)
                {
                    // b is tested first as NumVal and then as MatVal. If neither test succeeds,
                    // "must be a scalar or a vector" is raised for argument 2.
                    Mcd.NumVal numB = (object)b as Mcd.NumVal;
                    if (numB != null)
                    {
                        value = Module1.rg(numElement, numB);
                    }
                    else
                    {
                        Mcd.MatVal matB = (object)b as Mcd.MatVal;
                        if (matB == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // With a scalar element and a matrix b, the matrix is passed first, so ri
                        // checks matB for one column.
                        value = Module1.ri(matB, numElement);
                    }
                }
                else
                {
                    Mcd.MatVal matElement = element as Mcd.MatVal;
                    if (matElement == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Mcd.NumVal numB = (object)b as Mcd.NumVal;
                    if (numB != null)
                    {
                        value = Module1.rh(matElement, numB);
                    }
                    else
                    {
                        Mcd.MatVal matB = (object)b as Mcd.MatVal;
                        if (matB == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        value = Module1.rj(matElement, matB);
                    }
                }
                // Each stored value is the object returned by the chosen helper, so one cell can
                // hold a scalar and another a matrix.
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Does for rl what ro does for rk: it builds a result shaped like a, one element at a time.
    /// Scalar elements go through sd. Matrix elements go through ri when b is a scalar, and through
    /// sf when b is a matrix. The argument numbers reported for failed type checks differ from
    /// ro's.
    /// </summary>
    internal static Mcd.MatVal rs(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                Mcd.NumVal numElement = element as Mcd.NumVal;
                if (numElement != null)
                {
                    Mcd.NumVal numB = (object)b as Mcd.NumVal;
                    if (numB != null)
                    {
                        value = Module1.sd(numElement, numB);
                    }
                    else
                    {
                        Mcd.MatVal matB = (object)b as Mcd.MatVal;
                        if (matB == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // In this path the one-column check is done here before sg is called,
                        // because sg itself does not check the shape.
                        if (matB.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = Module1.sg(matB, numElement);
                    }
                }
                else
                {
                    Mcd.MatVal matElement = element as Mcd.MatVal;
                    if (matElement == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Mcd.NumVal numB = (object)b as Mcd.NumVal;
                    if (numB != null)
                    {
                        value = Module1.ri(matElement, numB);
                    }
                    else
                    {
                        Mcd.MatVal matB = (object)b as Mcd.MatVal;
                        if (matB == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = Module1.sf(matElement, matB);
                    }
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Compares two matrices cell by cell when either has HasPtrs set. The loops run over a's rows
    /// and columns and read b at the same positions, so b must have at least that many rows and
    /// columns. Scalar against scalar uses rg, and scalar against matrix uses rl with the matrix
    /// first. Matrix against scalar uses rk, and matrix against matrix uses rj.
    /// </summary>
    internal static Mcd.MatVal rv(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                // b's cell is read before a's; both are needed before the type tests below.
                object other = b.get___nd4735e3a265e16eee03f5971(row, col);
                object element = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                Mcd.NumVal numElement = element as Mcd.NumVal;
                if (numElement != null)
                {
                    Mcd.NumVal numOther = other as Mcd.NumVal;
                    if (numOther != null)
                    {
                        value = Module1.rg(numElement, numOther);
                    }
                    else
                    {
                        Mcd.MatVal matOther = other as Mcd.MatVal;
                        if (matOther == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // rl does not check shape, so the one-column requirement on the inner
                        // matrix is enforced here.
                        if (matOther.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = Module1.rl(matOther, numElement);
                    }
                }
                else
                {
                    Mcd.MatVal matElement = element as Mcd.MatVal;
                    if (matElement == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Mcd.NumVal numOther = other as Mcd.NumVal;
                    if (numOther != null)
                    {
                        // rk is called directly here rather than through rd or rh, so the vector
                        // check is repeated inline.
                        if (matElement.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 1u);
                            return result;
                        }
                        value = Module1.rk(matElement, numOther);
                    }
                    else
                    {
                        Mcd.MatVal matOther = other as Mcd.MatVal;
                        if (matOther == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        value = Module1.rj(matElement, matOther);
                    }
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Gives the same 1.0 or 0.0 result as rc; only the operand order in the comparison differs,
    /// and that cannot change the outcome of ==.
    /// </summary>
    internal static double sc(double x, double y)
    {
        int equal;
        if (y == x)
        {
            equal = 1;
        }
        else
        {
            equal = 0;
        }
        return equal;
    }

    /// <summary>
    /// Like rg, but the dimension roles follow rl: Id is called on b's dimension with 1u, and the
    /// result's dimension comes from a. mcdelta receives b first and a second, so an integer
    /// failure on b is reported as argument 1. The returned value is the same as for (a, b) because
    /// equality is symmetric.
    /// </summary>
    internal static Mcd.NumVal sd(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal res = new Mcd.NumVal();
        Mcd.Dim aDim, resultDim;
        Mcd.Dim bDim = b.m_dim;
        aDim = a.m_dim;
        if (bDim != Mcd.Dim.identity)
        {
            Mcd.Dim.Id(bDim, 1u);
        }
        if (aDim == Mcd.Dim.identity)
        {
            resultDim = aDim;
        }
        else
        {
            resultDim = Mcd.Dim.Id(aDim, 2u);
        }
        res.m_dim = resultDim;
        Module1.mcdelta(ref res.Data, ref b.Data, ref a.Data);
        if (double.IsInfinity(res.Data.rp) || double.IsInfinity(res.Data.ip))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return res;
    }

    /// <summary>
    /// Checks that a has one column, reporting argument 2, and then calls sg.
    /// </summary>
    internal static Mcd.MatVal se(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return Module1.sg(a, b);
    }

    /// <summary>
    /// Runs the same three checks in the same order as rj, then calls sh.
    /// </summary>
    internal static Mcd.MatVal sf(Mcd.MatVal a, Mcd.MatVal b)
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
        return Module1.sh(a, b);
    }

    /// <summary>
    /// Follows the same pattern as rk, with si as the HasPtrs path. Only the helpers differ: sa for
    /// real a and real b (shared with rk), sj for real a and complex b, and sk for complex a.
    /// </summary>
    internal static Mcd.MatVal sg(Mcd.MatVal a, Mcd.NumVal b)
    {
        if (a.HasPtrs)
        {
            return Module1.si(a, b);
        }
        Mcd.MatVal result;
        Mcd.Dim resultDim;
        Mcd.Dim bDim = b.m_dim;
        Mcd.Dim aDim = a.m_dim;
        if (aDim != Mcd.Dim.identity)
        {
            Mcd.Dim.Id(aDim, 1u);
        }
        if (bDim == Mcd.Dim.identity)
        {
            resultDim = bDim;
        }
        else
        {
            resultDim = Mcd.Dim.Id(bDim, 2u);
        }
        if (a.m_iarr == null)
        {
            Mcd.MatVal realResult;
            if (b.Data.ip == 0d)
            {
                realResult = Module1.sa(a, ref b.Data);
            }
            else
            {
                realResult = Module1.sj(a, ref b.Data);
            }
            result = realResult;
        }
        else
        {
            result = Module1.sk(a, ref b.Data);
        }
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Dispatches matrix against matrix like rm, but the dimension comes from rn, so it follows a
    /// instead of b. The four real/complex cases go to sp, sm, sn and so. If either operand has
    /// HasPtrs set, sl handles the comparison element by element.
    /// </summary>
    internal static Mcd.MatVal sh(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Mcd.MatVal result;
            Mcd.Dim resultDim = Module1.rn(a.m_dim, b.m_dim);
            if (a.m_iarr == null)
            {
                Mcd.MatVal realResult;
                if (b.m_iarr == null)
                {
                    realResult = Module1.sp(a, b);
                }
                else
                {
                    realResult = Module1.sm(a, b);
                }
                result = realResult;
            }
            else
            {
                Mcd.MatVal complexResult;
                if (b.m_iarr == null)
                {
                    complexResult = Module1.sn(a, b);
                }
                else
                {
                    complexResult = Module1.so(a, b);
                }
                result = complexResult;
            }
            result.m_dim = resultDim;
            return result;
        }
        return Module1.sl(a, b);
    }

    /// <summary>
    /// Follows the same pattern as ro, building a result shaped like a one element at a time.
    /// Scalar elements use sq, or ri when b is a matrix. Matrix elements use se when b is a scalar
    /// and sr when b is a matrix.
    /// </summary>
    internal static Mcd.MatVal si(Mcd.MatVal a, Mcd.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                Mcd.NumVal numElement = element as Mcd.NumVal;
                if (numElement != null)
                {
                    Mcd.NumVal numB = (object)b as Mcd.NumVal;
                    if (numB != null)
                    {
                        value = Module1.sq(numElement, numB);
                    }
                    else
                    {
                        Mcd.MatVal matB = (object)b as Mcd.MatVal;
                        if (matB == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = Module1.ri(matB, numElement);
                    }
                }
                else
                {
                    Mcd.MatVal matElement = element as Mcd.MatVal;
                    if (matElement == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Mcd.NumVal numB = (object)b as Mcd.NumVal;
                    if (numB != null)
                    {
                        value = Module1.se(matElement, numB);
                    }
                    else
                    {
                        Mcd.MatVal matB = (object)b as Mcd.MatVal;
                        if (matB == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = Module1.sr(matElement, matB);
                    }
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same pattern as rv, reading b at each of a's positions. The combinations use sd
    /// for scalar with scalar, se for scalar with matrix, ri for matrix with scalar, and sf for
    /// matrix with matrix.
    /// </summary>
    internal static Mcd.MatVal sl(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object other = b.get___nd4735e3a265e16eee03f5971(row, col);
                object element = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                Mcd.NumVal numElement = element as Mcd.NumVal;
                if (numElement != null)
                {
                    Mcd.NumVal numOther = other as Mcd.NumVal;
                    if (numOther != null)
                    {
                        value = Module1.sd(numElement, numOther);
                    }
                    else
                    {
                        Mcd.MatVal matOther = other as Mcd.MatVal;
                        if (matOther == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = Module1.se(matOther, numElement);
                    }
                }
                else
                {
                    Mcd.MatVal matElement = element as Mcd.MatVal;
                    if (matElement == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Mcd.NumVal numOther = other as Mcd.NumVal;
                    if (numOther != null)
                    {
                        value = Module1.ri(matElement, numOther);
                    }
                    else
                    {
                        Mcd.MatVal matOther = other as Mcd.MatVal;
                        if (matOther == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = Module1.sf(matElement, matOther);
                    }
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same dimension handling and the same argument order as rg: a's dimension goes to Id
    /// with 1u, the result's dimension follows b, and mcdelta receives a then b.
    /// </summary>
    internal static Mcd.NumVal sq(Mcd.NumVal a, Mcd.NumVal b)
    {
        Mcd.NumVal res = new Mcd.NumVal();
        Mcd.Dim resultDim;
        Mcd.Dim bDim = b.m_dim;
        Mcd.Dim aDim = a.m_dim;
        if (aDim != Mcd.Dim.identity)
        {
            Mcd.Dim.Id(aDim, 1u);
        }
        if (bDim == Mcd.Dim.identity)
        {
            resultDim = bDim;
        }
        else
        {
            resultDim = Mcd.Dim.Id(bDim, 2u);
        }
        res.m_dim = resultDim;
        Module1.mcdelta(ref res.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(res.Data.rp) || double.IsInfinity(res.Data.ip))
        {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return res;
    }

    /// <summary>
    /// Runs the same three checks as rj and sf (column vector a, column vector b, equal row
    /// counts), then calls ss.
    /// </summary>
    internal static Mcd.MatVal sr(Mcd.MatVal a, Mcd.MatVal b)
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
        return Module1.ss(a, b);
    }

    /// <summary>
    /// Follows the same pattern as rm: the dimension follows b, and for two real operands it uses
    /// the same rz. The other real/complex cases go to su, sv and sw. If either operand has HasPtrs
    /// set, st handles the comparison element by element.
    /// </summary>
    internal static Mcd.MatVal ss(Mcd.MatVal a, Mcd.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Mcd.MatVal result;
            Mcd.Dim resultDim;
            Mcd.Dim bDim = b.m_dim;
            Mcd.Dim aDim = a.m_dim;
            if (aDim != Mcd.Dim.identity)
            {
                Mcd.Dim.Id(aDim, 1u);
            }
            if (bDim == Mcd.Dim.identity)
            {
                resultDim = bDim;
            }
            else
            {
                resultDim = Mcd.Dim.Id(bDim, 2u);
            }
            if (a.m_iarr == null)
            {
                Mcd.MatVal realResult;
                if (b.m_iarr == null)
                {
                    realResult = Module1.rz(a, b);
                }
                else
                {
                    realResult = Module1.su(a, b);
                }
                result = realResult;
            }
            else
            {
                Mcd.MatVal complexResult;
                if (b.m_iarr == null)
                {
                    complexResult = Module1.sv(a, b);
                }
                else
                {
                    complexResult = Module1.sw(a, b);
                }
                result = complexResult;
            }
            result.m_dim = resultDim;
            return result;
        }
        return Module1.st(a, b);
    }

    /// <summary>
    /// Compares two matrices one element at a time, reading b at each of a's positions. Scalar with
    /// scalar uses sq. Scalar with matrix checks that the matrix has one column and then calls rl.
    /// Matrix with scalar checks the element for one column and then calls sg. Matrix with matrix
    /// goes through sr.
    /// </summary>
    internal static Mcd.MatVal st(Mcd.MatVal a, Mcd.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object other = b.get___nd4735e3a265e16eee03f5971(row, col);
                object element = a.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                Mcd.NumVal numElement = element as Mcd.NumVal;
                if (numElement != null)
                {
                    Mcd.NumVal numOther = other as Mcd.NumVal;
                    if (numOther != null)
                    {
                        value = Module1.sq(numElement, numOther);
                    }
                    else
                    {
                        Mcd.MatVal matOther = other as Mcd.MatVal;
                        if (matOther == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        if (matOther.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = Module1.rl(matOther, numElement);
                    }
                }
                else
                {
                    Mcd.MatVal matElement = element as Mcd.MatVal;
                    if (matElement == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Mcd.NumVal numOther = other as Mcd.NumVal;
                    if (numOther != null)
                    {
                        if (matElement.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = Module1.sg(matElement, numOther);
                    }
                    else
                    {
                        Mcd.MatVal matOther = other as Mcd.MatVal;
                        if (matOther == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = Module1.sr(matElement, matOther);
                    }
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Writes a/b for complex a and b into res. The cases are chosen by whether b is real, purely
    /// imaginary, or has both parts nonzero.
    /// </summary>
    internal static void mcdiv(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b)
    {
        if (b.ip == 0d)
        {
            // A zero numerator over a real divisor gives 0 without dividing, so 0/0 yields 0
            // instead of NaN. A nonzero numerator over b = 0 follows IEEE rules and gives
            // infinities or NaN.
            if (a.rp == 0d && a.ip == 0d)
            {
                res.rp = 0d;
                res.ip = 0d;
            }
            else
            {
                res.rp = a.rp / b.rp;
                res.ip = a.ip / b.rp;
            }
        }
        else if (b.rp == 0d)
        {
            // Dividing by i·b.ip swaps the two parts and negates the new imaginary part. For
            // example, (1+2i)/(2i) gives 2/2 = 1 for the real part and -(1/2) = -0.5 for the
            // imaginary part.
            res.rp = a.ip / b.ip;
            res.ip = -(a.rp / b.ip);
        }
        else
        {
            double d, ratio, denom;
            // Both branches produce (ar·br + ai·bi)/|b|² for the real part and (ai·br -
            // ar·bi)/|b|² for the imaginary part, where a = ar+ai·i and b = br+bi·i. The branch is
            // chosen by which part of b has the larger magnitude.
            if (System.Math.Abs(b.rp) < System.Math.Abs(b.ip))
            {
                // Traced for a = 1+2i and b = 3+4i: ratio = 4/3, denom = 4·4/3 + 3 = 25/3, real
                // part = (2·4/3 + 1)/(25/3) = 11/25 and imaginary part = (2 - 4/3)/(25/3) = 2/25.
                // This matches (1+2i)(3-4i)/25.
                ratio = b.ip / b.rp;
                denom = b.ip * ratio + b.rp;
                res.rp = (a.ip * ratio + a.rp) / denom;
                res.ip = (a.ip - a.rp * ratio) / denom;
            }
            else
            {
                // Here |b.rp| ≥ |b.ip|, and b.ip is nonzero because the earlier branches handled
                // b.ip == 0. So denom = (b.rp² + b.ip²)/b.ip, and the division is well defined.
                d = b.rp / b.ip;
                denom = b.rp * d + b.ip;
                res.rp = (a.rp * d + a.ip) / denom;
                res.ip = (a.ip * d - a.rp) / denom;
            }
        }
    }
}
