internal partial class Module1 {
    /// <summary>
    /// Dispatches on storage. A matrix with HasPtrs goes to amp, which walks its cells one by one.
    /// Otherwise ano takes the real-only case (m_iarr null) and amq the complex case. The unit is
    /// worked out first and assigned to the result afterwards, because ano and amq build their
    /// matrices without setting m_dim. A unit that is the very Dim.identity instance is kept as it
    /// is; any other unit goes through Dim.Id with 1u.
    /// </summary>
    internal static Mcd.MatVal amh(Mcd.MatVal matrix) {
        if (matrix.HasPtrs) {
            return amp(matrix);
        }
        Mcd.MatVal result;
        Mcd.Dim unit = matrix.m_dim;
        Mcd.Dim resultUnit;
        if (object.ReferenceEquals(unit, Mcd.Dim.identity)) {
            resultUnit = unit;
        } else {
            resultUnit = Mcd.Dim.Id(unit, 1u);
        }
        // ano truncates real values with ceil for negatives and Math.Floor otherwise and never
        // reads RuntimeOptions.strict_comparisons, while the complex path amq does read it.
        if (matrix.m_iarr == null) {
            result = ano(matrix);
        } else {
            result = amq(matrix);
        }
        result.m_dim = resultUnit;
        return result;
    }
    /// <summary>
    /// Follows the amh pattern for a matrix and a scalar step. Three plain paths exist: a real
    /// matrix with a real step (step.Data.ip exactly 0d) goes to anq, a real matrix with a complex
    /// step goes to ams, and a matrix with an imaginary array goes to amt whatever the step. The
    /// unit comes from Dim.Eq on the matrix and step units, skipped when both reference the same
    /// Dim instance. Matrices with HasPtrs go to amr before any unit work.
    /// </summary>
    internal static Mcd.MatVal ami(Mcd.MatVal matrix, Mcd.NumVal step) {
        if (matrix.HasPtrs) {
            return amr(matrix, step);
        }
        Mcd.MatVal result;
        Mcd.Dim stepUnit = step.m_dim;
        Mcd.Dim matrixUnit = matrix.m_dim;
        Mcd.Dim resultUnit;
        if (object.ReferenceEquals(matrixUnit, stepUnit)) {
            resultUnit = matrixUnit;
        } else {
            resultUnit = Mcd.Dim.Eq(matrixUnit, stepUnit);
        }
        if (matrix.m_iarr == null) {
            // An imaginary part of -0d also compares equal to 0d, so it takes the real-step path;
            // a NaN imaginary part does not.
            if (step.Data.ip == 0d) {
                result = anq(matrix, ref step.Data);
            } else {
                result = ams(matrix, ref step.Data);
            }
        } else {
            result = amt(matrix, ref step.Data);
        }
        result.m_dim = resultUnit;
        return result;
    }
    /// <summary>
    /// Mirrors ami with the value unit given to Dim.Eq first. A real matrix with a real value goes
    /// to anv, a real matrix with a complex value to amv, a complex matrix to amw, and HasPtrs
    /// matrices to amu. amx calls this with a column vector and the scalar from its left operand,
    /// so the scalar arrives second.
    /// </summary>
    internal static Mcd.MatVal amj(Mcd.MatVal matrix, Mcd.NumVal value) {
        if (matrix.HasPtrs) {
            return amu(matrix, value);
        }
        Mcd.MatVal result;
        Mcd.Dim valueUnit = value.m_dim;
        Mcd.Dim matrixUnit = matrix.m_dim;
        Mcd.Dim resultUnit;
        if (object.ReferenceEquals(valueUnit, matrixUnit)) {
            resultUnit = valueUnit;
        } else {
            resultUnit = Mcd.Dim.Eq(valueUnit, matrixUnit);
        }
        if (matrix.m_iarr == null) {
            if (value.Data.ip == 0d) {
                result = anv(matrix, ref value.Data);
            } else {
                result = amv(matrix, ref value.Data);
            }
        } else {
            result = amw(matrix, ref value.Data);
        }
        result.m_dim = resultUnit;
        return result;
    }
    /// <summary>
    /// Combines two matrices element-wise. Only when neither side has HasPtrs does it pick a plain
    /// routine by which sides carry an imaginary array: anp for real/real, amy for real left with
    /// complex right, amz for complex left with real right, and ana for both complex. If either
    /// side has HasPtrs, the whole pair goes to amx, which reads cells one by one. Shapes are not
    /// compared here.
    /// </summary>
    internal static Mcd.MatVal amk(Mcd.MatVal left, Mcd.MatVal right) {
        if (!left.HasPtrs && !right.HasPtrs) {
            Mcd.MatVal result;
            Mcd.Dim rightUnit = right.m_dim;
            Mcd.Dim leftUnit = left.m_dim;
            Mcd.Dim resultUnit;
            if (object.ReferenceEquals(leftUnit, rightUnit)) {
                resultUnit = leftUnit;
            } else {
                resultUnit = Mcd.Dim.Eq(leftUnit, rightUnit);
            }
            if (left.m_iarr == null) {
                if (right.m_iarr == null) {
                    result = anp(left, right);
                } else {
                    result = amy(left, right);
                }
            } else {
                if (right.m_iarr == null) {
                    result = amz(left, right);
                } else {
                    result = ana(left, right);
                }
            }
            result.m_dim = resultUnit;
            return result;
        }
        return amx(left, right);
    }
    /// <summary>
    /// Same shape as amh. The plain paths are anr for real data, which always uses mctruncFuzzy,
    /// and anc for complex data, which goes through alp. HasPtrs matrices go to anb.
    /// </summary>
    internal static Mcd.MatVal aml(Mcd.MatVal matrix) {
        if (matrix.HasPtrs) {
            return anb(matrix);
        }
        Mcd.MatVal result;
        Mcd.Dim unit = matrix.m_dim;
        Mcd.Dim resultUnit;
        if (object.ReferenceEquals(unit, Mcd.Dim.identity)) {
            resultUnit = unit;
        } else {
            resultUnit = Mcd.Dim.Id(unit, 1u);
        }
        if (matrix.m_iarr == null) {
            result = anr(matrix);
        } else {
            result = anc(matrix);
        }
        result.m_dim = resultUnit;
        return result;
    }
    /// <summary>
    /// Counterpart of ami with the same unit rule. anu, anf and ang handle real/real, real matrix
    /// with complex step, and complex matrix, and ane takes HasPtrs matrices.
    /// </summary>
    internal static Mcd.MatVal amm(Mcd.MatVal matrix, Mcd.NumVal step) {
        if (matrix.HasPtrs) {
            return ane(matrix, step);
        }
        Mcd.MatVal result;
        Mcd.Dim stepUnit = step.m_dim;
        Mcd.Dim matrixUnit = matrix.m_dim;
        Mcd.Dim resultUnit;
        if (object.ReferenceEquals(matrixUnit, stepUnit)) {
            resultUnit = matrixUnit;
        } else {
            resultUnit = Mcd.Dim.Eq(matrixUnit, stepUnit);
        }
        if (matrix.m_iarr == null) {
            if (step.Data.ip == 0d) {
                result = anu(matrix, ref step.Data);
            } else {
                result = anf(matrix, ref step.Data);
            }
        } else {
            result = ang(matrix, ref step.Data);
        }
        result.m_dim = resultUnit;
        return result;
    }
    /// <summary>
    /// Counterpart of amj, with the value unit first in Dim.Eq. anw handles real/real, ani a real
    /// matrix with a complex value, anj a complex matrix, and anh a matrix with HasPtrs set. ank
    /// reaches it with a column vector and the scalar from its left operand.
    /// </summary>
    internal static Mcd.MatVal amn(Mcd.MatVal matrix, Mcd.NumVal value) {
        if (matrix.HasPtrs) {
            return anh(matrix, value);
        }
        Mcd.MatVal result;
        Mcd.Dim valueUnit = value.m_dim;
        Mcd.Dim matrixUnit = matrix.m_dim;
        Mcd.Dim resultUnit;
        if (object.ReferenceEquals(valueUnit, matrixUnit)) {
            resultUnit = valueUnit;
        } else {
            resultUnit = Mcd.Dim.Eq(valueUnit, matrixUnit);
        }
        if (matrix.m_iarr == null) {
            if (value.Data.ip == 0d) {
                result = anw(matrix, ref value.Data);
            } else {
                result = ani(matrix, ref value.Data);
            }
        } else {
            result = anj(matrix, ref value.Data);
        }
        result.m_dim = resultUnit;
        return result;
    }
    /// <summary>
    /// Counterpart of amk. ant, anl, anm and ann cover real/real, real/complex, complex/real and
    /// complex/complex plain storage, and ank handles the pair when either side has HasPtrs.
    /// </summary>
    internal static Mcd.MatVal amo(Mcd.MatVal left, Mcd.MatVal right) {
        if (!left.HasPtrs && !right.HasPtrs) {
            Mcd.MatVal result;
            Mcd.Dim rightUnit = right.m_dim;
            Mcd.Dim leftUnit = left.m_dim;
            Mcd.Dim resultUnit;
            if (object.ReferenceEquals(leftUnit, rightUnit)) {
                resultUnit = leftUnit;
            } else {
                resultUnit = Mcd.Dim.Eq(leftUnit, rightUnit);
            }
            if (left.m_iarr == null) {
                if (right.m_iarr == null) {
                    result = ant(left, right);
                } else {
                    result = anl(left, right);
                }
            } else {
                if (right.m_iarr == null) {
                    result = anm(left, right);
                } else {
                    result = ann(left, right);
                }
            }
            result.m_dim = resultUnit;
            return result;
        }
        return ank(left, right);
    }
    /// <summary>
    /// Cell-by-cell path for matrices whose cells hold objects. The result has the same rows and
    /// columns, and cells are visited column by column with rows inner. A NumVal cell goes to alx.
    /// A nested MatVal must be one column and is handed back to amh, which recurses again if that
    /// vector also has HasPtrs. A null or other kind of cell raises. Each Raise is followed by
    /// returning result as filled so far.
    /// </summary>
    internal static Mcd.MatVal amp(Mcd.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (element is Mcd.NumVal number) {
                    value = alx(number);
                } else if (element is Mcd.MatVal nested) {
                    // Only column vectors pass: a 1×3 cell raises "must be vector" with 1u, while
                    // a 3×1 cell is truncated through amh.
                    if (nested.Data.m_cols != 1) {
                        Mpl.Run.AppException.Raise("must be vector", 1u);
                        return result;
                    }
                    value = amh(nested);
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                }
                // Writing at the same (row, col) keeps the output in the input's layout.
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Complex truncation over plain storage. The source may be a window into a larger array:
    /// reading starts at m_offset, takes rows consecutive entries for each column, and then jumps
    /// to the next column start, which lies m_anr entries after the previous one. Results are
    /// packed column after column into new arrays of rows × cols entries. No unit is set here; amh
    /// does that.
    /// </summary>
    internal static Mcd.MatVal amq(Mcd.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int count = matrix.Data.m_cols * rows;
        double[] realParts = new double[count];
        double[] imagParts = null;
        // With no rows or no columns the loop is skipped, giving a zero-length real array and a
        // null imaginary array; this guard also keeps the loop from reading sourceReal[m_offset]
        // when there is nothing to read.
        if (count != 0) {
            double[] sourceReal = matrix.m_rarr;
            double[] sourceImag = matrix.m_iarr;
            int target = 0;
            // columnEnd is the target index at which the current column ends: rows, then 2 × rows,
            // and so on.
            int columnEnd = rows;
            int source = matrix.m_offset;
            Mcd.num_val element = default(Mcd.num_val);
            Mcd.num_val truncated = default(Mcd.num_val);
            while (true) {
                element.rp = sourceReal[source];
                element.ip = sourceImag[source];
                source = source + 1;
                // strict_comparisons is read for every element, not once per call. In strict mode
                // each part is truncated separately, negatives through ceil and the rest through
                // Math.Floor, so 2.7 becomes 2, and -0d goes to Math.Floor because -0d < 0d is
                // false.
                if (Mcd.RuntimeOptions.strict_comparisons) {
                    double real = element.rp;
                    if (real < 0d) {
                        truncated.rp = ceil(real);
                    } else {
                        truncated.rp = System.Math.Floor(real);
                    }
                    double imag = element.ip;
                    if (imag < 0d) {
                        truncated.ip = ceil(imag);
                    } else {
                        truncated.ip = System.Math.Floor(imag);
                    }
                } else {
                    // Otherwise both parts go through mctruncFuzzy, the same routine anr applies
                    // to real matrices.
                    truncated.rp = mctruncFuzzy(element.rp);
                    truncated.ip = mctruncFuzzy(element.ip);
                }
                // An infinite real or imaginary part raises "floating point error". NaN is not
                // caught, because double.IsInfinity is false for NaN. The non-short-circuit |
                // evaluates both tests.
                if (double.IsInfinity(truncated.rp) | double.IsInfinity(truncated.ip)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                realParts[target] = truncated.rp;
                // The imaginary array is created only at the first nonzero truncated imaginary
                // part. In strict mode an input of 0.3i throughout floors to 0 and leaves it null.
                // A fresh double array holds zeros, so earlier entries are already correct when it
                // is created late.
                if (truncated.ip != 0d) {
                    if (imagParts == null) {
                        imagParts = new double[count];
                    }
                    imagParts[target] = truncated.ip;
                }
                target = target + 1;
                // Stride example with rows 2, m_anr 5 and m_offset 3. Column 0 reads indices 3 and
                // 4, leaving source at 5. source then becomes 5 - 2 + 5 = 8, so column 1 reads 8
                // and 9. When m_anr equals rows, the jump is zero and the data is read straight
                // through.
                if (target >= columnEnd) {
                    // The loop ends only when target reaches count, after the last column, so no
                    // jump is made past that column.
                    if (target >= count) {
                        break;
                    }
                    columnEnd = rows + columnEnd;
                    source = matrix.Data.m_anr - rows + source;
                }
            }
        }
        // The packed arrays go to the constructor with the input's row and column counts, so
        // m_offset and m_anr play no part in the result.
        return new Mcd.MatVal(realParts, imagParts, rows, matrix.Data.m_cols);
    }
    /// <summary>
    /// Cell-by-cell path of ami for matrices with HasPtrs. The step is held as an object and each
    /// cell is matched as a pair: a number with a scalar step goes to aly, a number with a vector
    /// step to ama with the vector first, a nested matrix with a scalar step to alz, and a nested
    /// matrix with a vector step to amb. A null step raises with 2u, and a null or unknown cell
    /// raises with 1u. Nested cells are not checked for a single column here.
    /// </summary>
    internal static Mcd.MatVal amr(Mcd.MatVal matrix, Mcd.NumVal step) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        object stepValue = step;
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (element is Mcd.NumVal number) {
                    if (stepValue is Mcd.NumVal scalarStep) {
                        value = aly(number, scalarStep);
                    } else if (stepValue is Mcd.MatVal vectorStep) {
                        value = ama(vectorStep, number);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else if (element is Mcd.MatVal nested) {
                    if (stepValue is Mcd.NumVal scalarStep) {
                        value = alz(nested, scalarStep);
                    } else if (stepValue is Mcd.MatVal vectorStep) {
                        value = amb(nested, vectorStep);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Cell-by-cell path of amj. Two numbers go to anz, which does the scalar truncation itself. A
    /// number paired with a matrix value requires that matrix to be one column and calls aof with
    /// the matrix first. A nested matrix goes to ama with a scalar and to aob with a matrix, and
    /// aob checks that both are columns of equal length. Here an unknown value raises with 1u and
    /// an unknown cell with 2u.
    /// </summary>
    internal static Mcd.MatVal amu(Mcd.MatVal matrix, Mcd.NumVal value) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        object otherValue = value;
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.get___nd4735e3a265e16eee03f5971(row, col);
                object item;
                if (element is Mcd.NumVal number) {
                    if (otherValue is Mcd.NumVal scalarValue) {
                        item = anz(number, scalarValue);
                    } else if (otherValue is Mcd.MatVal vectorValue) {
                        if (vectorValue.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        item = aof(vectorValue, number);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                } else if (element is Mcd.MatVal nested) {
                    if (otherValue is Mcd.NumVal scalarValue) {
                        item = ama(nested, scalarValue);
                    } else if (otherValue is Mcd.MatVal vectorValue) {
                        item = aob(nested, vectorValue);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, item);
            }
        }
        return result;
    }
    /// <summary>
    /// Cell-by-cell fallback of amk. The result and the loops use the left operand's rows and
    /// columns, and right is read at the same (row, col). Two numbers go to aly. A number with a
    /// column vector goes to amj, and a column vector with a number goes to ami, with the vector
    /// passed first in both. Two matrices go to amb. A failing left-side check raises with 1u and a
    /// failing right-side check with 2u.
    /// </summary>
    internal static Mcd.MatVal amx(Mcd.MatVal left, Mcd.MatVal right) {
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object rightElement = right.get___nd4735e3a265e16eee03f5971(row, col);
                object leftElement = left.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (leftElement is Mcd.NumVal leftNumber) {
                    if (rightElement is Mcd.NumVal rightNumber) {
                        value = aly(leftNumber, rightNumber);
                    } else if (rightElement is Mcd.MatVal rightVector) {
                        // Example: a left cell of 4 and a right 3×1 vector give amj(vector, 4),
                        // which falls through to amu if that vector has HasPtrs.
                        if (rightVector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = amj(rightVector, leftNumber);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else if (leftElement is Mcd.MatVal leftVector) {
                    if (rightElement is Mcd.NumVal rightNumber) {
                        if (leftVector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1u);
                            return result;
                        }
                        value = ami(leftVector, rightNumber);
                    } else if (rightElement is Mcd.MatVal rightVector) {
                        // No column check is made before amb in the vector–vector case.
                        value = amb(leftVector, rightVector);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Cell-by-cell path of aml, walked the same way as amp. NumVal cells go to amc, column-vector
    /// cells go back to aml, and anything else raises with 1u.
    /// </summary>
    internal static Mcd.MatVal anb(Mcd.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (element is Mcd.NumVal number) {
                    value = amc(number);
                } else if (element is Mcd.MatVal nested) {
                    if (nested.Data.m_cols != 1) {
                        Mpl.Run.AppException.Raise("must be vector", 1u);
                        return result;
                    }
                    value = aml(nested);
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Complex counterpart of anr, with the same strided read and packed column-by-column write as
    /// amq. Each element is copied into element, and alp writes its result into truncated by ref.
    /// No strict_comparisons test appears here. The imaginary array is again created only at the
    /// first nonzero imaginary result.
    /// </summary>
    internal static Mcd.MatVal anc(Mcd.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int count = matrix.Data.m_cols * rows;
        double[] realParts = new double[count];
        double[] imagParts = null;
        if (count != 0) {
            double[] sourceReal = matrix.m_rarr;
            double[] sourceImag = matrix.m_iarr;
            int target = 0;
            int columnEnd = rows;
            int source = matrix.m_offset;
            Mcd.num_val element = default(Mcd.num_val);
            Mcd.num_val truncated = default(Mcd.num_val);
            while (true) {
                element.rp = sourceReal[source];
                element.ip = sourceImag[source];
                source = source + 1;
                // Arguments go in the order (output, input); the same two num_val locals are
                // reused for every element instead of being allocated each time.
                alp(ref truncated, ref element);
                if (double.IsInfinity(truncated.rp) | double.IsInfinity(truncated.ip)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                realParts[target] = truncated.rp;
                if (truncated.ip != 0d) {
                    if (imagParts == null) {
                        imagParts = new double[count];
                    }
                    imagParts[target] = truncated.ip;
                }
                target = target + 1;
                if (target >= columnEnd) {
                    if (target >= count) {
                        break;
                    }
                    columnEnd = rows + columnEnd;
                    source = matrix.Data.m_anr - rows + source;
                }
            }
        }
        return new Mcd.MatVal(realParts, imagParts, rows, matrix.Data.m_cols);
    }
    /// <summary>
    /// Cell-by-cell path of amm, built like amr. A number with a scalar step goes to amd, a number
    /// with a vector step to amf with the vector first, a nested matrix with a scalar step to ame,
    /// and a nested matrix with a vector step to amg. A null or unknown step raises with 2u, and a
    /// null or unknown cell with 1u.
    /// </summary>
    internal static Mcd.MatVal ane(Mcd.MatVal matrix, Mcd.NumVal step) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        object stepValue = step;
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (element is Mcd.NumVal number) {
                    if (stepValue is Mcd.NumVal scalarStep) {
                        value = amd(number, scalarStep);
                    } else if (stepValue is Mcd.MatVal vectorStep) {
                        value = amf(vectorStep, number);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else if (element is Mcd.MatVal nested) {
                    if (stepValue is Mcd.NumVal scalarStep) {
                        value = ame(nested, scalarStep);
                    } else if (stepValue is Mcd.MatVal vectorStep) {
                        value = amg(nested, vectorStep);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Cell-by-cell path of amn, built like amu. Two numbers go to aoc, which always uses
    /// mcTruncFuzzy. A number with a matrix value requires one column and calls aoh with the matrix
    /// first. A nested matrix goes to amf with a scalar and to aoe with a matrix; aoe checks both
    /// columns and their lengths.
    /// </summary>
    internal static Mcd.MatVal anh(Mcd.MatVal matrix, Mcd.NumVal value) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        object otherValue = value;
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.get___nd4735e3a265e16eee03f5971(row, col);
                object item;
                if (element is Mcd.NumVal number) {
                    if (otherValue is Mcd.NumVal scalarValue) {
                        item = aoc(number, scalarValue);
                    } else if (otherValue is Mcd.MatVal vectorValue) {
                        if (vectorValue.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        item = aoh(vectorValue, number);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                } else if (element is Mcd.MatVal nested) {
                    if (otherValue is Mcd.NumVal scalarValue) {
                        item = amf(nested, scalarValue);
                    } else if (otherValue is Mcd.MatVal vectorValue) {
                        item = aoe(nested, vectorValue);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, item);
            }
        }
        return result;
    }
    /// <summary>
    /// Cell-by-cell fallback of amo, with the same walk and left-shape rule as amx. Number/number
    /// goes to amd, number with column vector to amn, column vector with number to amm, and two
    /// matrices to amg.
    /// </summary>
    internal static Mcd.MatVal ank(Mcd.MatVal left, Mcd.MatVal right) {
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object rightElement = right.get___nd4735e3a265e16eee03f5971(row, col);
                object leftElement = left.get___nd4735e3a265e16eee03f5971(row, col);
                object value;
                if (leftElement is Mcd.NumVal leftNumber) {
                    if (rightElement is Mcd.NumVal rightNumber) {
                        value = amd(leftNumber, rightNumber);
                    } else if (rightElement is Mcd.MatVal rightVector) {
                        if (rightVector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = amn(rightVector, leftNumber);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else if (leftElement is Mcd.MatVal leftVector) {
                    if (rightElement is Mcd.NumVal rightNumber) {
                        if (leftVector.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1u);
                            return result;
                        }
                        value = amm(leftVector, rightNumber);
                    } else if (rightElement is Mcd.MatVal rightVector) {
                        value = amg(leftVector, rightVector);
                    } else {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                } else {
                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                    return result;
                }
                result.set___nd4735e3a265e16eee03f5971(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Real-only truncation with the same strided read and packed write as amq, using a single
    /// array and no strict_comparisons test. Every element goes through ceil when negative and
    /// Math.Floor otherwise, so 5.9 becomes 5. The constructor receives null for the imaginary
    /// array.
    /// </summary>
    internal static Mcd.MatVal ano(Mcd.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int count = matrix.Data.m_cols * rows;
        double[] values = new double[count];
        if (count != 0) {
            double[] sourceReal = matrix.m_rarr;
            int target = 0;
            int columnEnd = rows;
            int source = matrix.m_offset;
            while (true) {
                double element = sourceReal[source];
                double truncated;
                if (element < 0d) {
                    truncated = ceil(element);
                } else {
                    truncated = System.Math.Floor(element);
                }
                // source advances after the read, so at a column's end it already points one past
                // that column's last entry, which the jump below relies on.
                source = source + 1;
                if (double.IsInfinity(truncated)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[target] = truncated;
                target = target + 1;
                if (target >= columnEnd) {
                    if (target >= count) {
                        break;
                    }
                    columnEnd = rows + columnEnd;
                    source = matrix.Data.m_anr - rows + source;
                }
            }
        }
        return new Mcd.MatVal(values, (double[])null, rows, matrix.Data.m_cols);
    }
    /// <summary>
    /// Same as ano except that each element goes through mctruncFuzzy whatever strict_comparisons
    /// holds; aml reaches it for real matrices.
    /// </summary>
    internal static Mcd.MatVal anr(Mcd.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int count = matrix.Data.m_cols * rows;
        double[] values = new double[count];
        if (count != 0) {
            double[] sourceReal = matrix.m_rarr;
            int target = 0;
            int columnEnd = rows;
            int source = matrix.m_offset;
            while (true) {
                double element = sourceReal[source];
                double truncated = mctruncFuzzy(element);
                source = source + 1;
                if (double.IsInfinity(truncated)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                values[target] = truncated;
                target = target + 1;
                if (target >= columnEnd) {
                    if (target >= count) {
                        break;
                    }
                    columnEnd = rows + columnEnd;
                    source = matrix.Data.m_anr - rows + source;
                }
            }
        }
        return new Mcd.MatVal(values, (double[])null, rows, matrix.Data.m_cols);
    }
    /// <summary>
    /// Calls mcFloor with the arguments swapped (y, then x) and keeps that first argument
    /// nonnegative. For y = -3.5 it returns -mcFloor(3.5, x), and for y = 3.5 it returns
    /// mcFloor(3.5, x). A y of -0d or NaN fails the &lt; 0d test and reaches mcFloor unchanged.
    /// </summary>
    internal static double anx(double x, double y) {
        double result;
        if (y < 0d) {
            result = -mcFloor(-y, x);
        } else {
            result = mcFloor(y, x);
        }
        return result;
    }
    /// <summary>
    /// Fuzzy twin of anx with the same sign mirroring around mcFloorFuzzy; for example, y = -2
    /// gives -mcFloorFuzzy(2, x).
    /// </summary>
    internal static double any(double x, double y) {
        double result;
        if (y < 0d) {
            result = -mcFloorFuzzy(-y, x);
        } else {
            result = mcFloorFuzzy(y, x);
        }
        return result;
    }
    /// <summary>
    /// Truncates a scalar value by a scalar step. The unit comes from Dim.Eq with the step's unit
    /// first, skipped when both share one Dim instance. Then mcTruncStrict or mcTruncFuzzy, chosen
    /// by strict_comparisons, fills result.Data from step.Data and value.Data in (output, step,
    /// value) order. amu calls it as anz(cell, value).
    /// </summary>
    internal static Mcd.NumVal anz(Mcd.NumVal value, Mcd.NumVal step) {
        Mcd.NumVal result = new Mcd.NumVal();
        Mcd.Dim stepUnit = step.m_dim;
        Mcd.Dim resultUnit;
        Mcd.Dim valueUnit = value.m_dim;
        if (object.ReferenceEquals(stepUnit, valueUnit)) {
            resultUnit = stepUnit;
        } else {
            resultUnit = Mcd.Dim.Eq(stepUnit, valueUnit);
        }
        result.m_dim = resultUnit;
        if (Mcd.RuntimeOptions.strict_comparisons) {
            mcTruncStrict(ref result.Data, ref step.Data, ref value.Data);
        } else {
            mcTruncFuzzy(ref result.Data, ref step.Data, ref value.Data);
        }
        // The result is checked after the call, so an infinite real or imaginary part raises
        // "floating point error".
        if (double.IsInfinity(result.Data.rp) | double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Requires a single column, raising "must be vector" with 2u otherwise, before forwarding both
    /// arguments unchanged to aof.
    /// </summary>
    internal static Mcd.MatVal aoa(Mcd.MatVal vector, Mcd.NumVal value) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return aof(vector, value);
    }
    /// <summary>
    /// Checks that both operands are single columns (1u for left, 2u for right) and have equal row
    /// counts before aog does the work. The length mismatch is raised with uint.MaxValue rather
    /// than either operand's number. For example, a 3×1 and a 4×1 pass both column checks but fail
    /// the length check.
    /// </summary>
    internal static Mcd.MatVal aob(Mcd.MatVal left, Mcd.MatVal right) {
        if (left.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return aog(left, right);
    }
    /// <summary>
    /// Same as anz except that mcTruncFuzzy is always used, with no strict_comparisons test; anh
    /// calls it for two numeric cells.
    /// </summary>
    internal static Mcd.NumVal aoc(Mcd.NumVal value, Mcd.NumVal step) {
        Mcd.NumVal result = new Mcd.NumVal();
        Mcd.Dim stepUnit = step.m_dim;
        Mcd.Dim resultUnit;
        Mcd.Dim valueUnit = value.m_dim;
        if (object.ReferenceEquals(stepUnit, valueUnit)) {
            resultUnit = stepUnit;
        } else {
            resultUnit = Mcd.Dim.Eq(stepUnit, valueUnit);
        }
        result.m_dim = resultUnit;
        mcTruncFuzzy(ref result.Data, ref step.Data, ref value.Data);
        if (double.IsInfinity(result.Data.rp) | double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }
    /// <summary>
    /// Same single-column check as aoa, forwarding to aoh.
    /// </summary>
    internal static Mcd.MatVal aod(Mcd.MatVal vector, Mcd.NumVal value) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return aoh(vector, value);
    }
    /// <summary>
    /// Same column and length checks as aob, forwarding to aoi.
    /// </summary>
    internal static Mcd.MatVal aoe(Mcd.MatVal left, Mcd.MatVal right) {
        if (left.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return aoi(left, right);
    }
    /// <summary>
    /// Matrix-and-scalar dispatcher in the pattern of ami. HasPtrs matrices go to aoj. Otherwise a
    /// real matrix with a real value goes to anq, the same routine ami uses for that case; a real
    /// matrix with a complex value goes to aok, and a complex matrix to aol. The unit comes from
    /// Dim.Eq with the matrix unit first and is assigned after the call.
    /// </summary>
    internal static Mcd.MatVal aof(Mcd.MatVal matrix, Mcd.NumVal value) {
        if (matrix.HasPtrs) {
            return aoj(matrix, value);
        }
        Mcd.MatVal result;
        Mcd.Dim valueUnit = value.m_dim;
        Mcd.Dim matrixUnit = matrix.m_dim;
        Mcd.Dim resultUnit;
        if (object.ReferenceEquals(matrixUnit, valueUnit)) {
            resultUnit = matrixUnit;
        } else {
            resultUnit = Mcd.Dim.Eq(matrixUnit, valueUnit);
        }
        if (matrix.m_iarr == null) {
            if (value.Data.ip == 0d) {
                result = anq(matrix, ref value.Data);
            } else {
                result = aok(matrix, ref value.Data);
            }
        } else {
            result = aol(matrix, ref value.Data);
        }
        result.m_dim = resultUnit;
        return result;
    }
}
