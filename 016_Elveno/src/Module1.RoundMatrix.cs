/*
 * Combines matrices with matrices or scalars, working from the runtime's DimVal, NumVal and MatVal
 * types. When neither operand holds nested values (HasPtrs false), a method picks a helper by
 * whether m_iarr is null on each side, or, for a scalar, whether its Data.ip is zero. It then
 * stamps a Dim on the result, computed either through Dim.Id on one side or through Dim.Eq on
 * both. When an operand holds nested values, a cell-walking method pairs cells and sends each pair
 * on to a scalar routine, to a column-vector check, or back into one of the dispatchers here, so
 * nesting is handled by recursion. Type and shape errors go through AppException.Raise.
 */
using Mcd;
using Mpl.Run;

internal partial class Module1
{
    /// <summary>
    /// Combines two matrices through a flat helper when both are flat, with the result's Dim taken
    /// from b; otherwise it hands the pair to adr, which goes cell by cell.
    /// </summary>
    internal static MatVal adg(MatVal a, MatVal b)
    {
        // Both operands must be flat for the direct path. If either holds nested values, the whole
        // pair goes to adr.
        if (!a.HasPtrs && !b.HasPtrs) {
            MatVal result;
            Dim rightDim = ((DimVal)b).m_dim;
            Dim resultDim;
            Dim leftDim = ((DimVal)a).m_dim;
            // The object casts force a reference comparison, so only the Dim.identity instance
            // itself skips Dim.Id. The value Dim.Id returns here is not stored, so this call
            // matters only for what it does itself.
            if ((object)leftDim != (object)Dim.identity) {
                Dim.Id(leftDim, 1u);
            }
            // The result follows b's Dim. Identity is kept as is, and any other Dim goes through
            // Dim.Id with 2u.
            if ((object)rightDim == (object)Dim.identity) {
                resultDim = rightDim;
            }
            else {
                resultDim = Dim.Id(rightDim, 2u);
            }
            // Four helpers cover the null-or-set combinations of m_iarr on the two sides. For
            // example, a with a null m_iarr and b with one set goes to ads.
            if (a.m_iarr == null) {
                if (b.m_iarr == null) {
                    result = aef(a, b);
                }
                else {
                    result = ads(a, b);
                }
            }
            else {
                if (b.m_iarr == null) {
                    result = adt(a, b);
                }
                else {
                    result = adu(a, b);
                }
            }
            ((DimVal)result).m_dim = resultDim;
            // resultDim was written into the result after the helper ran, so the caller sees that
            // Dim whatever the helper produced.
            return result;
        }
        return adr(a, b);
    }

    /// <summary>
    /// Combines a matrix with a scalar. Flat matrices go to a helper and the result gets a Dim
    /// built by Dim.Eq from both sides; nested matrices go to adv.
    /// </summary>
    internal static MatVal adh(MatVal a, NumVal b)
    {
        if (a.HasPtrs) {
            return adv(a, b);
        }
        MatVal result;
        Dim leftDim;
        Dim resultDim;
        Dim rightDim = ((DimVal)b).m_dim;
        leftDim = ((DimVal)a).m_dim;
        // When both sides hold the very same Dim instance it is reused as is; otherwise Dim.Eq
        // builds the result from the left and right Dims, in that order.
        if ((object)leftDim == (object)rightDim) {
            resultDim = leftDim;
        }
        else {
            resultDim = Dim.Eq(leftDim, rightDim);
        }
        // A flat matrix with a null m_iarr picks a helper by the scalar's ip part: exactly 0d goes
        // to aei, anything else to adw. With m_iarr set, adx is used whatever ip is. b.Data is
        // passed by reference, so the helper works on b's own field and not on a copy.
        if (a.m_iarr == null) {
            if (b.Data.ip == 0d) {
                result = aei(a, ref b.Data);
            }
            else {
                result = adw(a, ref b.Data);
            }
        }
        else {
            result = adx(a, ref b.Data);
        }
        ((DimVal)result).m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Mirrors adh with the scalar's Dim put first in Dim.Eq and with its own helpers (aek, adz,
    /// aea), falling back to ady for nested matrices. aeb calls it with the matrix from one cell
    /// and the number from the other.
    /// </summary>
    internal static MatVal adi(MatVal a, NumVal b)
    {
        if (a.HasPtrs) {
            return ady(a, b);
        }
        MatVal result;
        Dim rightDim = ((DimVal)b).m_dim;
        Dim resultDim;
        Dim leftDim = ((DimVal)a).m_dim;
        // Same instance check as in adh, but Dim.Eq receives b's Dim first and a's second.
        if ((object)rightDim == (object)leftDim) {
            resultDim = rightDim;
        }
        else {
            resultDim = Dim.Eq(rightDim, leftDim);
        }
        // As in adh, the zero test on b.Data.ip only matters when a's m_iarr is null. aea covers
        // both zero and nonzero ip.
        if (a.m_iarr == null) {
            if (b.Data.ip == 0d) {
                result = aek(a, ref b.Data);
            }
            else {
                result = adz(a, ref b.Data);
            }
        }
        else {
            result = aea(a, ref b.Data);
        }
        ((DimVal)result).m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Combines two matrices with a Dim.Eq result when both are flat, choosing among aeh, aec, aed
    /// and aee. Otherwise it hands the pair to aeb.
    /// </summary>
    internal static MatVal adj(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs) {
            MatVal result;
            Dim leftDim;
            Dim resultDim;
            Dim rightDim = ((DimVal)b).m_dim;
            leftDim = ((DimVal)a).m_dim;
            // When both operands share one Dim instance, Dim.Eq is skipped.
            if ((object)leftDim == (object)rightDim) {
                resultDim = leftDim;
            }
            else {
                resultDim = Dim.Eq(leftDim, rightDim);
            }
            // The helper is chosen by m_iarr on each side. For example, both null gives aeh, and
            // both set gives aee.
            if (a.m_iarr == null) {
                if (b.m_iarr == null) {
                    result = aeh(a, b);
                }
                else {
                    result = aec(a, b);
                }
            }
            else {
                if (b.m_iarr == null) {
                    result = aed(a, b);
                }
                else {
                    result = aee(a, b);
                }
            }
            ((DimVal)result).m_dim = resultDim;
            return result;
        }
        return aeb(a, b);
    }

    /// <summary>
    /// Computes the Dim used by aes, with the roles of adg's operands swapped. b goes through
    /// Dim.Id with 1u unless it is the identity instance, and that result is not kept. The returned
    /// Dim comes from a, so if a is Dim.identity, identity is returned whatever b holds.
    /// </summary>
    internal static Dim adk(Dim a, Dim b)
    {
        if ((object)b != (object)Dim.identity) {
            Dim.Id(b, 1u);
        }
        if ((object)a == (object)Dim.identity) {
            return a;
        }
        // Any non-identity a is returned as the Dim that Dim.Id yields for it with 2u.
        return Dim.Id(a, 2u);
    }

    /// <summary>
    /// Builds a new matrix shaped like a by visiting every cell, columns outer and rows inner. Each
    /// cell is paired with b and sent to acv, acx, acw or acy according to whether the cell and b
    /// are numbers or matrices.
    /// </summary>
    internal static MatVal adl(MatVal a, NumVal b)
    {
        int row;
        int col;
        object item;
        object element;
        NumVal number;
        MatVal matrix;
        NumVal scalarArg;
        MatVal matrixArg;
        // The result takes a's row and column counts. Cells are filled in place and never resized.
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        // The do-while loops run only after this count check, so a matrix with zero rows or
        // columns comes back as an empty result and no helper is called.
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        // A cell is read as object and must be a NumVal or a MatVal. Any other
                        // type ends in a Raise.
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            // b is tried as NumVal first, and the MatVal branch is reached only
                            // when that cast yields null.
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                item = acv(number, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    // Should Raise return instead of throwing, the partly filled
                                    // result goes back to the caller with the cells not yet
                                    // visited left as the constructor made them.
                                    AppException.Raise("must be a scalar or a vector", 2u);
                                    return result;
                                }
                                // Note the order: the MatVal form of b goes first and the number
                                // cell second.
                                item = acx(matrixArg, number);
                            }
                        }
                        else {
                            // A cell that is not a NumVal must be a MatVal, or the walk stops
                            // here.
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 1u);
                                return result;
                            }
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                item = acw(matrix, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 2u);
                                    return result;
                                }
                                item = acy(matrix, matrixArg);
                            }
                        }
                        // Each combined value is stored at the same row and column it was read
                        // from.
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Walks a cell by cell like adl, but uses ael for number pairs, aer for a number paired with a
    /// matrix, acx for a matrix cell with a scalar b, and aen for a matrix cell with a matrix b.
    /// </summary>
    internal static MatVal ado(MatVal a, NumVal b)
    {
        int row;
        int col;
        object item;
        object element;
        NumVal number;
        MatVal matrix;
        NumVal scalarArg;
        MatVal matrixArg;
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        // A number cell paired with a matrix form of b needs that matrix to be a
                        // single column before aer is called.
                        if ((object)number != null) {
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                item = ael(number, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                // m_cols must be exactly 1. A 1x3 matrix fails here even though it
                                // has three values.
                                if (matrixArg.Data.m_cols != 1) {
                                    AppException.Raise("must be vector", 2u);
                                    return result;
                                }
                                item = aer(matrixArg, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 2u);
                                return result;
                            }
                            // A matrix cell paired with a matrix b goes to aen, which checks both
                            // column counts and the row counts itself.
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                item = acx(matrix, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                item = aen(matrix, matrixArg);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// The nested fallback for adg. It pairs the cell of a with the cell of b at the same row and
    /// column, and sends number-number pairs to acv, number-matrix pairs to adf, matrix-number
    /// pairs to ade and matrix-matrix pairs to acy.
    /// </summary>
    internal static MatVal adr(MatVal a, MatVal b)
    {
        int row;
        int col;
        object item;
        object element;
        object other;
        NumVal number;
        MatVal matrix;
        NumVal otherNumber;
        MatVal otherMatrix;
        // Only a's counts drive both loops, and b is read at the same indexes. A 2x3 a therefore
        // reads b at six positions from (0,0) to (1,2).
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        // b's cell is read before a's on each step.
                        other = b.get___nd4735e3a265e16eee03f5971(row, col);
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            otherNumber = other as NumVal;
                            if ((object)otherNumber != null) {
                                item = acv(number, otherNumber);
                            }
                            else {
                                otherMatrix = other as MatVal;
                                if ((object)otherMatrix == null) {
                                    AppException.Raise("must be a scalar or a vector", 2u);
                                    return result;
                                }
                                // A matrix cell from b paired with a number from a must have
                                // exactly one column before adf runs.
                                if (otherMatrix.Data.m_cols != 1) {
                                    AppException.Raise("must be vector", 2u);
                                    return result;
                                }
                                item = adf(otherMatrix, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 1u);
                                return result;
                            }
                            otherNumber = other as NumVal;
                            if ((object)otherNumber != null) {
                                // In the opposite pairing, the matrix cell from a must likewise be
                                // a single column before ade runs.
                                if (matrix.Data.m_cols != 1) {
                                    AppException.Raise("must be vector", 1u);
                                    return result;
                                }
                                item = ade(matrix, otherNumber);
                            }
                            else {
                                otherMatrix = other as MatVal;
                                if ((object)otherMatrix == null) {
                                    AppException.Raise("must be a scalar or a vector", 2u);
                                    return result;
                                }
                                // Two matrix cells go straight to acy without a column check here.
                                item = acy(matrix, otherMatrix);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// The nested fallback for adh. It walks a's cells with the same scalar b and uses acz, adb
    /// (matrix first, number second), ada or adc by cell and argument type.
    /// </summary>
    internal static MatVal adv(MatVal a, NumVal b)
    {
        int row;
        int col;
        object item;
        object element;
        NumVal number;
        MatVal matrix;
        NumVal scalarArg;
        MatVal matrixArg;
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                item = acz(number, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 2u);
                                    return result;
                                }
                                // The MatVal form of b and the number cell go to adb in
                                // matrix-then-number order.
                                item = adb(matrixArg, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 1u);
                                return result;
                            }
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                // A matrix cell with a scalar b goes to ada with no column check
                                // at this level.
                                item = ada(matrix, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 2u);
                                    return result;
                                }
                                item = adc(matrix, matrixArg);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// The nested fallback for adi. Number cells go through aeo, or through aet after a column
    /// check when b is a matrix. Matrix cells go to adb with a scalar b, or to aeq with a matrix b.
    /// </summary>
    internal static MatVal ady(MatVal a, NumVal b)
    {
        int row;
        int col;
        object item;
        object element;
        NumVal number;
        MatVal matrix;
        NumVal scalarArg;
        MatVal matrixArg;
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                item = aeo(number, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                // The MatVal form of b must be a single column before aet combines
                                // it with the number cell.
                                if (matrixArg.Data.m_cols != 1) {
                                    AppException.Raise("must be vector", 2u);
                                    return result;
                                }
                                item = aet(matrixArg, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 2u);
                                return result;
                            }
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                // adb gets the matrix cell and the scalar b. It is the same helper
                                // adv and afc use for their mixed pairs.
                                item = adb(matrix, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                // aeq checks that both matrices are single columns with equal row
                                // counts before aeu combines them.
                                item = aeq(matrix, matrixArg);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// The nested fallback for adj. It pairs the cells of a and b at each position and sends mixed
    /// pairs back into adi and adh, so a nested cell is handled by the same dispatch as a top-level
    /// operand.
    /// </summary>
    internal static MatVal aeb(MatVal a, MatVal b)
    {
        int row;
        int col;
        object item;
        object element;
        object other;
        NumVal number;
        MatVal matrix;
        NumVal otherNumber;
        MatVal otherMatrix;
        // As in adr, a's shape sets the loops and b is indexed with the same row and column.
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        other = b.get___nd4735e3a265e16eee03f5971(row, col);
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            otherNumber = other as NumVal;
                            if ((object)otherNumber != null) {
                                // Two number cells go to acz, the routine adv also uses for number
                                // pairs.
                                item = acz(number, otherNumber);
                            }
                            else {
                                otherMatrix = other as MatVal;
                                if ((object)otherMatrix == null) {
                                    AppException.Raise("must be a scalar or a vector", 2u);
                                    return result;
                                }
                                // A matrix cell from b paired with a number from a must be one
                                // column wide.
                                if (otherMatrix.Data.m_cols != 1) {
                                    AppException.Raise("must be vector", 2u);
                                    return result;
                                }
                                // The single-column matrix from b is passed first and the number
                                // from a second. adi may in turn reach ady if that matrix is
                                // itself nested.
                                item = adi(otherMatrix, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 1u);
                                return result;
                            }
                            otherNumber = other as NumVal;
                            if ((object)otherNumber != null) {
                                // A matrix cell from a paired with a number from b needs one
                                // column before adh handles it, and adh may recurse into adv.
                                if (matrix.Data.m_cols != 1) {
                                    AppException.Raise("must be vector", 1u);
                                    return result;
                                }
                                item = adh(matrix, otherNumber);
                            }
                            else {
                                otherMatrix = other as MatVal;
                                if ((object)otherMatrix == null) {
                                    AppException.Raise("must be a scalar or a vector", 2u);
                                    return result;
                                }
                                // Two matrix cells go to adc with no shape check at this level.
                                item = adc(matrix, otherMatrix);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// Combines two scalars. The result's Dim comes from a, as in adk: b goes through Dim.Id with
    /// 1u unless it is identity, and a non-identity a goes through Dim.Id with 2u. The values go to
    /// mcround, and a result with an infinite part is rejected.
    /// </summary>
    internal static NumVal ael(NumVal a, NumVal b)
    {
        NumVal result = new NumVal();
        Dim leftDim;
        Dim resultDim;
        Dim rightDim = ((DimVal)b).m_dim;
        leftDim = ((DimVal)a).m_dim;
        // This Dim.Id call on b's Dim is made only for what it does itself. Its return value is
        // not used for the result.
        if ((object)rightDim != (object)Dim.identity) {
            Dim.Id(rightDim, 1u);
        }
        if ((object)leftDim == (object)Dim.identity) {
            resultDim = leftDim;
        }
        else {
            resultDim = Dim.Id(leftDim, 2u);
        }
        ((DimVal)result).m_dim = resultDim;
        // Arguments go in the order result, b, a, each by reference, so mcround reads the
        // operands' own Data fields.
        mcround(ref result.Data, ref b.Data, ref a.Data);
        // Either part being positive or negative infinity raises. A NaN part is not caught by this
        // test and is returned as is.
        if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp)) {
            AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// Requires a single-column matrix and then passes it with the scalar to aer. If Raise returns,
    /// aer still runs.
    /// </summary>
    internal static MatVal aem(MatVal a, NumVal b)
    {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2u);
        }
        return aer(a, b);
    }

    /// <summary>
    /// Requires two single-column matrices with the same row count before aes combines them. For
    /// example, 3x1 and 2x1 fail the row check and raise with uint.MaxValue.
    /// </summary>
    internal static MatVal aen(MatVal a, MatVal b)
    {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2u);
        }
        // The row check comes after both column checks, so a 3x2 a is reported for its columns
        // before any size mismatch.
        if (a.Data.m_rows != b.Data.m_rows) {
            AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return aes(a, b);
    }

    /// <summary>
    /// Combines two scalars with a Dim built by Dim.Eq from b's Dim then a's Dim, reusing the Dim
    /// when both sides hold the same instance. The values go to mcRound, which is a different
    /// identifier from ael's mcround because C# names are case-sensitive.
    /// </summary>
    internal static NumVal aeo(NumVal a, NumVal b)
    {
        NumVal result = new NumVal();
        Dim rightDim = ((DimVal)b).m_dim;
        Dim resultDim;
        Dim leftDim = ((DimVal)a).m_dim;
        if ((object)rightDim == (object)leftDim) {
            resultDim = rightDim;
        }
        else {
            resultDim = Dim.Eq(rightDim, leftDim);
        }
        ((DimVal)result).m_dim = resultDim;
        // Argument order is result, b, a, matching ael, and the same infinity test follows.
        mcRound(ref result.Data, ref b.Data, ref a.Data);
        if (double.IsInfinity(result.Data.ip) || double.IsInfinity(result.Data.rp)) {
            AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// Requires a single-column matrix before aet combines it with the scalar. aff and afc reach it
    /// for mixed matrix-number pairs.
    /// </summary>
    internal static MatVal aep(MatVal a, NumVal b)
    {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2u);
        }
        return aet(a, b);
    }

    /// <summary>
    /// Requires two single-column matrices of equal length, then hands them to aeu.
    /// </summary>
    internal static MatVal aeq(MatVal a, MatVal b)
    {
        if (a.Data.m_cols != 1) {
            AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return aeu(a, b);
    }

    /// <summary>
    /// Combines a matrix with a scalar using adg's Dim rule: the result follows the scalar's Dim,
    /// and a's Dim is only passed through Dim.Id with 1u. Nested matrices go to aev.
    /// </summary>
    internal static MatVal aer(MatVal a, NumVal b)
    {
        if (a.HasPtrs) {
            return aev(a, b);
        }
        MatVal result;
        Dim rightDim = ((DimVal)b).m_dim;
        Dim resultDim;
        Dim leftDim = ((DimVal)a).m_dim;
        if ((object)leftDim != (object)Dim.identity) {
            Dim.Id(leftDim, 1u);
        }
        // If b's Dim is the identity instance it is kept. Otherwise the result gets the Dim that
        // Dim.Id returns for it with 2u.
        if ((object)rightDim == (object)Dim.identity) {
            resultDim = rightDim;
        }
        else {
            resultDim = Dim.Id(rightDim, 2u);
        }
        // As in adh, a flat a with a null m_iarr picks between aeg and aew by whether b's ip part
        // is exactly zero, and a set m_iarr goes to aex.
        if (a.m_iarr == null) {
            if (b.Data.ip == 0d) {
                result = aeg(a, ref b.Data);
            }
            else {
                result = aew(a, ref b.Data);
            }
        }
        else {
            result = aex(a, ref b.Data);
        }
        ((DimVal)result).m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Combines two matrices, getting the result Dim from adk with a's Dim first, so the result
    /// follows a's Dim. Flat pairs go to afj, aez, afa or afb by m_iarr; nested pairs go to aey.
    /// </summary>
    internal static MatVal aes(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs) {
            MatVal result;
            Dim resultDim = adk(((DimVal)a).m_dim, ((DimVal)b).m_dim);
            if (a.m_iarr == null) {
                if (b.m_iarr == null) {
                    result = afj(a, b);
                }
                else {
                    result = aez(a, b);
                }
            }
            else {
                if (b.m_iarr == null) {
                    result = afa(a, b);
                }
                else {
                    result = afb(a, b);
                }
            }
            ((DimVal)result).m_dim = resultDim;
            return result;
        }
        return aey(a, b);
    }

    /// <summary>
    /// Combines a matrix with a scalar using Dim.Eq in left-then-right order, as adh does. The
    /// zero-ip case even shares aei with adh. Nested matrices go to afc.
    /// </summary>
    internal static MatVal aet(MatVal a, NumVal b)
    {
        if (a.HasPtrs) {
            return afc(a, b);
        }
        MatVal result;
        Dim leftDim;
        Dim resultDim;
        Dim rightDim = ((DimVal)b).m_dim;
        leftDim = ((DimVal)a).m_dim;
        if ((object)leftDim == (object)rightDim) {
            resultDim = leftDim;
        }
        else {
            resultDim = Dim.Eq(leftDim, rightDim);
        }
        // Only a matrix with a null m_iarr has a zero-ip shortcut. afe takes every scalar when
        // m_iarr is set.
        if (a.m_iarr == null) {
            if (b.Data.ip == 0d) {
                result = aei(a, ref b.Data);
            }
            else {
                result = afd(a, ref b.Data);
            }
        }
        else {
            result = afe(a, ref b.Data);
        }
        ((DimVal)result).m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// Combines two matrices with a Dim.Eq result, passing b's Dim first, and picks afk, afg, afh
    /// or afi by m_iarr on each side. Nested pairs go to aff.
    /// </summary>
    internal static MatVal aeu(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs) {
            MatVal result;
            Dim rightDim = ((DimVal)b).m_dim;
            Dim resultDim;
            Dim leftDim = ((DimVal)a).m_dim;
            if ((object)rightDim == (object)leftDim) {
                resultDim = rightDim;
            }
            else {
                resultDim = Dim.Eq(rightDim, leftDim);
            }
            // For example, a with m_iarr set and b without it goes to afh.
            if (a.m_iarr == null) {
                if (b.m_iarr == null) {
                    result = afk(a, b);
                }
                else {
                    result = afg(a, b);
                }
            }
            else {
                if (b.m_iarr == null) {
                    result = afh(a, b);
                }
                else {
                    result = afi(a, b);
                }
            }
            ((DimVal)result).m_dim = resultDim;
            return result;
        }
        return aff(a, b);
    }

    /// <summary>
    /// The nested fallback for aer. It walks a with the scalar b, sending number cells to afl and
    /// matrix cells to aem (column check, then aer again), or to afm when b is a matrix.
    /// </summary>
    internal static MatVal aev(MatVal a, NumVal b)
    {
        int row;
        int col;
        object item;
        object element;
        NumVal number;
        MatVal matrix;
        NumVal scalarArg;
        MatVal matrixArg;
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                item = afl(number, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                // A number cell paired with a matrix form of b goes to acx with
                                // the matrix first.
                                item = acx(matrixArg, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 2u);
                                return result;
                            }
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                // Going through aem means a nested single-column cell re-enters
                                // aer, which may come back here if that cell is nested too.
                                item = aem(matrix, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                item = afm(matrix, matrixArg);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// The nested fallback for aes. It pairs cells at each position and uses ael for two numbers,
    /// aem when b's cell is a matrix, acx when a's cell is a matrix, and aen for two matrices.
    /// </summary>
    internal static MatVal aey(MatVal a, MatVal b)
    {
        int row;
        int col;
        object item;
        object element;
        object other;
        NumVal number;
        MatVal matrix;
        NumVal otherNumber;
        MatVal otherMatrix;
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        other = b.get___nd4735e3a265e16eee03f5971(row, col);
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            otherNumber = other as NumVal;
                            if ((object)otherNumber != null) {
                                item = ael(number, otherNumber);
                            }
                            else {
                                otherMatrix = other as MatVal;
                                if ((object)otherMatrix == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                // Here b's matrix cell is passed first, so aem checks its column
                                // count and aer then combines it with a's number.
                                item = aem(otherMatrix, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 2u);
                                return result;
                            }
                            otherNumber = other as NumVal;
                            if ((object)otherNumber != null) {
                                // A matrix cell from a with a number from b goes to acx without a
                                // column check here.
                                item = acx(matrix, otherNumber);
                            }
                            else {
                                otherMatrix = other as MatVal;
                                if ((object)otherMatrix == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                // Two matrix cells must both be single columns of equal length,
                                // which aen checks before aes runs on them.
                                item = aen(matrix, otherMatrix);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// The nested fallback for aet. Number cells go to afn with a scalar b or to adb with a matrix
    /// b; matrix cells go to aep (column check, then aet) or to afo.
    /// </summary>
    internal static MatVal afc(MatVal a, NumVal b)
    {
        int row;
        int col;
        object item;
        object element;
        NumVal number;
        MatVal matrix;
        NumVal scalarArg;
        MatVal matrixArg;
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                item = afn(number, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                item = adb(matrixArg, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 2u);
                                return result;
                            }
                            scalarArg = (object)b as NumVal;
                            if ((object)scalarArg != null) {
                                // aep may call aet again on the cell, which comes back here if
                                // that cell is nested as well.
                                item = aep(matrix, scalarArg);
                            }
                            else {
                                matrixArg = (object)b as MatVal;
                                if ((object)matrixArg == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                item = afo(matrix, matrixArg);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }

    /// <summary>
    /// The nested fallback for aeu. It pairs cells of a and b at each position: two numbers go to
    /// aeo, mixed pairs to aep or adb, and two matrices to aeq.
    /// </summary>
    internal static MatVal aff(MatVal a, MatVal b)
    {
        int row;
        int col;
        object item;
        object element;
        object other;
        NumVal number;
        MatVal matrix;
        NumVal otherNumber;
        MatVal otherMatrix;
        // a's row and column counts set the walk, and b is read at the same indexes.
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        col = 0;
        if (0 < cols) {
            do {
                row = 0;
                if (0 < rows) {
                    do {
                        other = b.get___nd4735e3a265e16eee03f5971(row, col);
                        element = a.get___nd4735e3a265e16eee03f5971(row, col);
                        number = element as NumVal;
                        if ((object)number != null) {
                            otherNumber = other as NumVal;
                            if ((object)otherNumber != null) {
                                item = aeo(number, otherNumber);
                            }
                            else {
                                otherMatrix = other as MatVal;
                                if ((object)otherMatrix == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                // A matrix cell from b with a number from a goes to aep with the
                                // matrix first, so aet gets it after the column check.
                                item = aep(otherMatrix, number);
                            }
                        }
                        else {
                            matrix = element as MatVal;
                            if ((object)matrix == null) {
                                AppException.Raise("must be a scalar or a vector", 2u);
                                return result;
                            }
                            otherNumber = other as NumVal;
                            if ((object)otherNumber != null) {
                                // A matrix cell from a with a number from b goes to adb without a
                                // column check at this level.
                                item = adb(matrix, otherNumber);
                            }
                            else {
                                otherMatrix = other as MatVal;
                                if ((object)otherMatrix == null) {
                                    AppException.Raise("must be a scalar or a vector", 1u);
                                    return result;
                                }
                                // Two matrix cells must pass aeq's column and row checks before
                                // aeu combines them, and aeu may recurse back here for nested
                                // cells.
                                item = aeq(matrix, otherMatrix);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = row + 1;
                    } while (row < rows);
                }
                col = col + 1;
            } while (col < cols);
        }
        return result;
    }
}
