internal partial class Module1 {
    /// <summary>
    /// Combines two scalars into a new scalar whose Dim comes from both operands. It calls
    /// mcFloorStrict or mcFloorFuzzy depending on Mcd.RuntimeOptions.strict_comparisons, then
    /// raises "floating point error" if either part of the result is infinite. b is passed as the
    /// first operand and a as the second. wt uses it for scalar pairs.
    /// </summary>
    internal static Mcd.NumVal wg(Mcd.NumVal a, Mcd.NumVal b) {
        Mcd.NumVal result = new Mcd.NumVal();
        // Both NumVal and MatVal are read through a DimVal cast to reach m_dim, the Dim that
        // either kind of value carries.
        Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim dim; Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
        // When both operands share the same Dim object, the Dim.Eq call is skipped; otherwise
        // Dim.Eq(dimB, dimA) supplies the result's Dim.
        if ((object)dimB == (object)dimA){dim = dimB;}
        else {
            dim = Mcd.Dim.Eq(dimB, dimA);
        }
        ((Mcd.DimVal)result).m_dim = dim;
        // These ref locals alias the operands' own num_val storage, so the routines below read the
        // operands directly.
        ref Mcd.num_val valB = ref b.Data;
        ref Mcd.num_val valA = ref a.Data;
        // The option is read on every call, so a change at run time affects every later call.
        if (Mcd.RuntimeOptions.strict_comparisons) {
            mcFloorStrict(ref result.Data, ref valB, ref valA);
        }
        else {
            mcFloorFuzzy(ref result.Data, ref valB, ref valA);
        }
        // Only infinities are caught here; a NaN in either part is returned to the caller
        // unchanged.
        uint imagInf = (System.Double.IsInfinity(result.Data.ip)?((uint)1):0);
        if (((uint)(System.Double.IsInfinity(result.Data.rp)?(uint)1:(uint)0) | imagInf) != 0) {
            // The check runs after either routine has written result, so it covers infinities
            // produced by both the strict and the fuzzy path.
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (result);
    }
    
    /// <summary>
    /// Requires a to have exactly one column and raises "must be vector" tagged 2 if it does not;
    /// the work then goes to wm with the matrix first and the scalar second.
    /// </summary>
    internal static Mcd.MatVal wh(Mcd.MatVal a, Mcd.NumVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", (uint)2);
        }
        return (wm((a), (b)));
    }
    
    /// <summary>
    /// Both operands must be single-column (failures tagged 1 for a, 2 for b) and have equal row
    /// counts before wn runs, so wn and its helpers can rely on matching shapes. Example: 3×1 with
    /// 3×1 passes; 3×1 with 4×1 raises "array size mismatch"; 3×2 with 3×1 raises "must be vector"
    /// tagged 1.
    /// </summary>
    internal static Mcd.MatVal wi(Mcd.MatVal a, Mcd.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", (uint)2);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return (wn(a,b));
    }
    
    /// <summary>
    /// Same as wg, including the b-first operand order, except that it always calls mcFloorFuzzy
    /// and ignores strict_comparisons. xa uses it for scalar pairs.
    /// </summary>
    internal static Mcd.NumVal wj(Mcd.NumVal a, Mcd.NumVal b) {
        Mcd.NumVal result = new Mcd.NumVal();
        Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
        Mcd.Dim dim; Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
        if ((object)dimB == (object)dimA){dim = dimB;}
        else {
            dim = Mcd.Dim.Eq(dimB, dimA);
        }
        ((Mcd.DimVal)result).m_dim = dim;
        // There is no strict branch here, so the fuzzy routine runs even when strict_comparisons
        // is set.
        mcFloorFuzzy(ref result.Data, ref b.Data, ref a.Data);
        uint imagInf = (System.Double.IsInfinity(result.Data.ip)?((uint)1):0);
        if (((uint)(System.Double.IsInfinity(result.Data.rp)?(uint)1:(uint)0) | imagInf) != 0) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (result);
    }
    
    /// <summary>
    /// Same single-column check as wh, but it hands off to wo, the always-fuzzy family.
    /// </summary>
    internal static Mcd.MatVal wk(Mcd.MatVal a, Mcd.NumVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", (uint)2);
        }
        return (wo((a), (b)));
    }
    
    /// <summary>
    /// Same shape checks as wi (single column on both sides, equal rows), then hands off to wp.
    /// </summary>
    internal static Mcd.MatVal wl(Mcd.MatVal a, Mcd.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", (uint)2);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return (wp(a,b));
    }
    
    /// <summary>
    /// Dispatcher for a matrix with a scalar. Nested arrays (HasPtrs) go to wq, which works element
    /// by element. Flat arrays go to one of three helpers chosen by storage: vz for a real matrix
    /// with a real scalar, wr for a real matrix with a complex scalar, and ws for a complex matrix
    /// whatever the scalar. The combined Dim is written onto whatever matrix the helper returns.
    /// </summary>
    internal static Mcd.MatVal wm(Mcd.MatVal a, Mcd.NumVal b) {
        // The nested test comes first, so the flat-storage helpers never receive object elements.
        if ((a.HasPtrs)){
            return (wq(a, b));
        }
        Mcd.MatVal result;
        Mcd.Dim dimA; Mcd.Dim dim;
        Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
        dimA = ((Mcd.DimVal)a).m_dim;
        if ((object)dimA == (object)dimB){dim = dimA;}
        else {
            dim = Mcd.Dim.Eq(dimA, dimB);
        }
        // A null m_iarr marks a matrix with no imaginary array. b.Data.ip == 0 plays the same role
        // for the scalar.
        if ((a.m_iarr == null)){
            Mcd.MatVal realResult;
            if ((b.Data.ip == 0)){
                realResult = vz(a, ref b.Data);
            }
            else {
                realResult = wr(a, ref b.Data);
            }
            result = realResult;
        }
        else {
            result = ws(a, ref b.Data);
        }
        ((Mcd.DimVal)result).m_dim = dim;
        return (result);
    }
    
    /// <summary>
    /// Dispatcher for two matrices. If either side is nested, the whole pair goes to wt. Otherwise
    /// one of four helpers is chosen by whether each side has an imaginary array: xe for real/real,
    /// wu for real/complex, wv for complex/real, ww for complex/complex.
    /// </summary>
    internal static Mcd.MatVal wn(Mcd.MatVal a, Mcd.MatVal b) {
        if(!(a.HasPtrs) && !(b.HasPtrs)){
            Mcd.MatVal result;
            Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
            Mcd.Dim dim; Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
            if ((object)dimB == (object)dimA){dim = dimB;}
            else {
                dim = Mcd.Dim.Eq(dimB, dimA);
            }
            // Each of the four storage combinations maps to its own helper; the Dim is set only
            // after that helper returns.
            if ((a.m_iarr == null)){
                Mcd.MatVal realResult;
                if ((b.m_iarr == null)){
                    realResult = xe(a, b);
                }
                else {
                    realResult = wu(a, b);
                }
                result = realResult;
            }
            else {
                Mcd.MatVal complexResult;
                if ((b.m_iarr == null)){
                    complexResult = wv(a, b);
                }
                else {
                    complexResult = ww(a, b);
                }
                result = complexResult;
            }
            ((Mcd.DimVal)result).m_dim = dim;
            return (result);
        }
        // Reached whenever either operand is nested, even if the other is flat; wt then reads both
        // through the element getters.
        return (wt(a, b));
    }
    
    /// <summary>
    /// Mirror of wm for the always-fuzzy family. Nested arrays go to wx; flat ones go to wc, wy or
    /// wz by the same real/complex tests on the matrix and the scalar.
    /// </summary>
    internal static Mcd.MatVal wo(Mcd.MatVal a, Mcd.NumVal b) {
        if ((a.HasPtrs)){
            return (wx(a, b));
        }
        Mcd.MatVal result;
        Mcd.Dim dimA; Mcd.Dim dim;
        Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
        dimA = ((Mcd.DimVal)a).m_dim;
        if ((object)dimA == (object)dimB){dim = dimA;}
        else {
            dim = Mcd.Dim.Eq(dimA, dimB);
        }
        if ((a.m_iarr == null)){
            Mcd.MatVal realResult;
            if ((b.Data.ip == 0)){
                realResult = wc(a, ref b.Data);
            }
            else {
                realResult = wy(a, ref b.Data);
            }
            result = realResult;
        }
        else {
            result = wz(a, ref b.Data);
        }
        ((Mcd.DimVal)result).m_dim = dim;
        return (result);
    }
    
    /// <summary>
    /// Mirror of wn for the always-fuzzy family. Nested pairs go to xa; flat pairs go to xf, xb, xc
    /// or xd by which sides carry an imaginary array.
    /// </summary>
    internal static Mcd.MatVal wp(Mcd.MatVal a, Mcd.MatVal b) {
        if(!(a.HasPtrs) && !(b.HasPtrs)){
            Mcd.MatVal result;
            Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
            Mcd.Dim dim; Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
            if ((object)dimB == (object)dimA){dim = dimB;}
            else {
                dim = Mcd.Dim.Eq(dimB, dimA);
            }
            if ((a.m_iarr == null)){
                Mcd.MatVal realResult;
                if ((b.m_iarr == null)){
                    realResult = xf(a, b);
                }
                else {
                    realResult = xb(a, b);
                }
                result = realResult;
            }
            else {
                Mcd.MatVal complexResult;
                if ((b.m_iarr == null)){
                    complexResult = xc(a, b);
                }
                else {
                    complexResult = xd(a, b);
                }
                result = complexResult;
            }
            ((Mcd.DimVal)result).m_dim = dim;
            return (result);
        }
        return (xa(a, b));
    }
    
    /// <summary>
    /// Walks the nested matrix a, columns outer and rows inner, and combines each element with the
    /// scalar b into a result of a's shape. Scalar elements go through xg. Matrix elements go
    /// through wh, which checks the column count and can lead back here through wm, so nesting of
    /// any depth is handled. A zero-row or zero-column a skips both loops and returns an empty
    /// rows×cols result.
    /// </summary>
    internal static Mcd.MatVal wq(Mcd.MatVal a, Mcd.NumVal b) {
        int row; int col;
        object item;
        Mcd.MatVal elemMat;
        Mcd.NumVal elemNum; int cols; int rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        Mcd.MatVal otherMat;
        Mcd.NumVal otherNum;
        object elem;
        // The result is allocated at a's shape before the walk; any return after a raise hands
        // back this partly filled matrix.
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        col = 0;
        // Each do-while is guarded by a 0 < count test, so an empty dimension never enters the
        // loop body.
        if ((0 < cols)){
            do {
                row = 0;
                if ((0 < rows)){
                    do {
                        // The getter returns the element as object, and its runtime type decides
                        // which branch runs.
                        elem = a.get___nd4735e3a265e16eee03f5971(row, col);
                        elemNum = elem as Mcd.NumVal;
                        if (elemNum != null){
                            otherNum = (object)b as Mcd.NumVal;
                            if (otherNum != null){
                                item = xg(elemNum, otherNum);
                            }
                            else {
                                otherMat = (object)b as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                // uk receives the matrix operand first and the scalar element
                                // second.
                                item = uk(otherMat, elemNum);
                            }
                        }
                        else {
                            // An element that is neither NumVal nor MatVal raises "must be a
                            // scalar or a vector" tagged 2.
                            elemMat = elem as Mcd.MatVal;
                            if (elemMat == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", (uint)2);
                                return (result);
                            }
                            otherNum = (object)b as Mcd.NumVal;
                            if (otherNum != null){
                                // A matrix element with a scalar b goes through wh, which enforces
                                // the single-column rule before recursing into wm.
                                item = wh(elemMat, otherNum);
                            }
                            else {
                                otherMat = (object)b as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                // A matrix element with a matrix b goes through xh, which requires
                                // both to be single-column with equal row counts.
                                item = xh(elemMat, otherMat);
                            }
                        }
                        // Each item is stored at the same (row, col) it was read from, so the
                        // result keeps a's layout.
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = (row + 1);
                    } while ((row < rows));
                }
                col = (col + 1);
            } while ((col < cols));
        }
        return (result);
    }
    
    /// <summary>
    /// Pairs two matrices when at least one of them is nested. It reads the element at the same
    /// (row, col) from each side and dispatches on the pair: wg for scalar/scalar, wh for
    /// scalar/matrix with the matrix passed first, uk for matrix/scalar, and wi for matrix/matrix.
    /// The loop bounds come from a alone, and b is indexed at the same positions. When wt is
    /// reached from wi, both shapes have already been checked to agree.
    /// </summary>
    internal static Mcd.MatVal wt(Mcd.MatVal a, Mcd.MatVal b) {
        int row; int col;
        object item; object other;
        Mcd.MatVal elemMat;
        Mcd.NumVal elemNum; int cols; int rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        Mcd.MatVal otherMat;
        Mcd.NumVal otherNum;
        object elem;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        col = 0;
        if ((0 < cols)){
            do {
                row = 0;
                if ((0 < rows)){
                    do {
                        other = b.get___nd4735e3a265e16eee03f5971(row, col);
                        elem = a.get___nd4735e3a265e16eee03f5971(row, col);
                        elemNum = elem as Mcd.NumVal;
                        if (elemNum != null){
                            otherNum = other as Mcd.NumVal;
                            if (otherNum != null){
                                // Scalar pairs go through wg, so the strict/fuzzy option applies
                                // element by element.
                                item = wg(elemNum, otherNum);
                            }
                            else {
                                otherMat = other as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                // wh expects the matrix first, so a's scalar element is passed
                                // second here.
                                item = wh(otherMat, elemNum);
                            }
                        }
                        else {
                            elemMat = elem as Mcd.MatVal;
                            if (elemMat == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", (uint)2);
                                return (result);
                            }
                            otherNum = other as Mcd.NumVal;
                            if (otherNum != null){
                                item = uk(elemMat, otherNum);
                            }
                            else {
                                otherMat = other as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                // Matrix/matrix elements go through wi, which checks shapes and
                                // may recurse into wn and back into wt for deeper nesting.
                                item = wi(elemMat, otherMat);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = (row + 1);
                    } while ((row < rows));
                }
                col = (col + 1);
            } while ((col < cols));
        }
        return (result);
    }
    
    /// <summary>
    /// The same walk as wq, but for the always-fuzzy family. It uses xi for scalar elements, up
    /// when b is a matrix, wk for column elements with a scalar b, and xj for matrix/matrix.
    /// </summary>
    internal static Mcd.MatVal wx(Mcd.MatVal a, Mcd.NumVal b) {
        int row; int col;
        object item;
        Mcd.MatVal elemMat;
        Mcd.NumVal elemNum; int cols; int rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        Mcd.MatVal otherMat;
        Mcd.NumVal otherNum;
        object elem;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        col = 0;
        if ((0 < cols)){
            do {
                row = 0;
                if ((0 < rows)){
                    do {
                        elem = a.get___nd4735e3a265e16eee03f5971(row, col);
                        elemNum = elem as Mcd.NumVal;
                        if (elemNum != null){
                            otherNum = (object)b as Mcd.NumVal;
                            if (otherNum != null){
                                item = xi(elemNum, otherNum);
                            }
                            else {
                                otherMat = (object)b as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                item = up(otherMat, elemNum);
                            }
                        }
                        else {
                            elemMat = elem as Mcd.MatVal;
                            if (elemMat == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", (uint)2);
                                return (result);
                            }
                            otherNum = (object)b as Mcd.NumVal;
                            if (otherNum != null){
                                item = wk(elemMat, otherNum);
                            }
                            else {
                                otherMat = (object)b as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                item = xj(elemMat, otherMat);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = (row + 1);
                    } while ((row < rows));
                }
                col = (col + 1);
            } while ((col < cols));
        }
        return (result);
    }
    
    /// <summary>
    /// The same pairing as wt, but for the always-fuzzy family: wj for scalar pairs, wk for
    /// scalar/matrix (matrix first), up for matrix/scalar, and wl for matrix/matrix.
    /// </summary>
    internal static Mcd.MatVal xa(Mcd.MatVal a, Mcd.MatVal b) {
        int row; int col;
        object item; object other;
        Mcd.MatVal elemMat;
        Mcd.NumVal elemNum; int cols; int rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        Mcd.MatVal otherMat;
        Mcd.NumVal otherNum;
        object elem;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        col = 0;
        if ((0 < cols)){
            do {
                row = 0;
                if ((0 < rows)){
                    do {
                        other = b.get___nd4735e3a265e16eee03f5971(row, col);
                        elem = a.get___nd4735e3a265e16eee03f5971(row, col);
                        elemNum = elem as Mcd.NumVal;
                        if (elemNum != null){
                            otherNum = other as Mcd.NumVal;
                            if (otherNum != null){
                                // wj ignores strict_comparisons, so every scalar pair in this walk
                                // is fuzzy.
                                item = wj(elemNum, otherNum);
                            }
                            else {
                                otherMat = other as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                item = wk(otherMat, elemNum);
                            }
                        }
                        else {
                            elemMat = elem as Mcd.MatVal;
                            if (elemMat == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", (uint)2);
                                return (result);
                            }
                            otherNum = other as Mcd.NumVal;
                            if (otherNum != null){
                                item = up(elemMat, otherNum);
                            }
                            else {
                                otherMat = other as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                item = wl(elemMat, otherMat);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = (row + 1);
                    } while ((row < rows));
                }
                col = (col + 1);
            } while ((col < cols));
        }
        return (result);
    }
    
    /// <summary>
    /// Like wg, but it passes a as the first operand and b as the second; it still honours
    /// strict_comparisons. wq and xm use it for scalar pairs.
    /// </summary>
    internal static Mcd.NumVal xg(Mcd.NumVal a, Mcd.NumVal b) {
        Mcd.NumVal result = new Mcd.NumVal();
        Mcd.Dim dimA; Mcd.Dim dim;
        Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
        dimA = ((Mcd.DimVal)a).m_dim;
        if ((object)dimA == (object)dimB){dim = dimA;}
        else {
            dim = Mcd.Dim.Eq(dimA, dimB);
        }
        ((Mcd.DimVal)result).m_dim = dim;
        ref Mcd.num_val valA = ref a.Data;
        ref Mcd.num_val valB = ref b.Data;
        if (Mcd.RuntimeOptions.strict_comparisons) {
            mcFloorStrict(ref result.Data, ref valA, ref valB);
        }
        else {
            mcFloorFuzzy(ref result.Data, ref valA, ref valB);
        }
        uint imagInf = (System.Double.IsInfinity(result.Data.ip)?((uint)1):0);
        if (((uint)(System.Double.IsInfinity(result.Data.rp)?(uint)1:(uint)0) | imagInf) != 0) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (result);
    }
    
    /// <summary>
    /// Requires both operands to be single-column with equal row counts, with the same tags as wi,
    /// then hands off to xk.
    /// </summary>
    internal static Mcd.MatVal xh(Mcd.MatVal a, Mcd.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", (uint)2);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return (xk(a,b));
    }
    
    /// <summary>
    /// The always-fuzzy counterpart of xg, keeping the a-first operand order. xx and xq use it.
    /// </summary>
    internal static Mcd.NumVal xi(Mcd.NumVal a, Mcd.NumVal b) {
        Mcd.NumVal result = new Mcd.NumVal();
        Mcd.Dim dimA; Mcd.Dim dim;
        Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
        dimA = ((Mcd.DimVal)a).m_dim;
        if ((object)dimA == (object)dimB){dim = dimA;}
        else {
            dim = Mcd.Dim.Eq(dimA, dimB);
        }
        ((Mcd.DimVal)result).m_dim = dim;
        mcFloorFuzzy(ref result.Data, ref a.Data, ref b.Data);
        uint imagInf = (System.Double.IsInfinity(result.Data.ip)?((uint)1):0);
        if (((uint)(System.Double.IsInfinity(result.Data.rp)?(uint)1:(uint)0) | imagInf) != 0) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (result);
    }
    
    /// <summary>
    /// Same checks as xh, then hands off to xl.
    /// </summary>
    internal static Mcd.MatVal xj(Mcd.MatVal a, Mcd.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", (uint)2);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return (xl(a,b));
    }
    
    /// <summary>
    /// Dispatcher behind xh. Nested pairs go to xm; flat pairs go to vy (real/real), xn
    /// (real/complex), xo (complex/real) or xp (complex/complex).
    /// </summary>
    internal static Mcd.MatVal xk(Mcd.MatVal a, Mcd.MatVal b) {
        if(!(a.HasPtrs) && !(b.HasPtrs)){
            Mcd.MatVal result;
            Mcd.Dim dimA; Mcd.Dim dim;
            Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
            dimA = ((Mcd.DimVal)a).m_dim;
            if ((object)dimA == (object)dimB){dim = dimA;}
            else {
                dim = Mcd.Dim.Eq(dimA, dimB);
            }
            if ((a.m_iarr == null)){
                Mcd.MatVal realResult;
                if ((b.m_iarr == null)){
                    realResult = vy(a, b);
                }
                else {
                    realResult = xn(a, b);
                }
                result = realResult;
            }
            else {
                Mcd.MatVal complexResult;
                if ((b.m_iarr == null)){
                    complexResult = xo(a, b);
                }
                else {
                    complexResult = xp(a, b);
                }
                result = complexResult;
            }
            ((Mcd.DimVal)result).m_dim = dim;
            return (result);
        }
        return (xm(a, b));
    }
    
    /// <summary>
    /// Dispatcher behind xj. Nested pairs go to xq; flat pairs go to wb, xr, xs or xt by the same
    /// real/complex tests.
    /// </summary>
    internal static Mcd.MatVal xl(Mcd.MatVal a, Mcd.MatVal b) {
        if(!(a.HasPtrs) && !(b.HasPtrs)){
            Mcd.MatVal result;
            Mcd.Dim dimA; Mcd.Dim dim;
            Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
            dimA = ((Mcd.DimVal)a).m_dim;
            if ((object)dimA == (object)dimB){dim = dimA;}
            else {
                dim = Mcd.Dim.Eq(dimA, dimB);
            }
            if ((a.m_iarr == null)){
                Mcd.MatVal realResult;
                if ((b.m_iarr == null)){
                    realResult = wb(a, b);
                }
                else {
                    realResult = xr(a, b);
                }
                result = realResult;
            }
            else {
                Mcd.MatVal complexResult;
                if ((b.m_iarr == null)){
                    complexResult = xs(a, b);
                }
                else {
                    complexResult = xt(a, b);
                }
                result = complexResult;
            }
            ((Mcd.DimVal)result).m_dim = dim;
            return (result);
        }
        return (xq(a, b));
    }
    
    /// <summary>
    /// Nested pairing for the a-first, strict-aware family. Unlike wt, it tests the single-column
    /// shape itself and then calls ut or wm directly rather than through a checking wrapper.
    /// Matrix/matrix pairs still go through xh, which checks both shapes and the row counts.
    /// </summary>
    internal static Mcd.MatVal xm(Mcd.MatVal a, Mcd.MatVal b) {
        int row; int col;
        Mcd.MatVal elemMat;
        object item; object other;
        Mcd.MatVal otherMat;
        Mcd.NumVal elemNum; int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        
        Mcd.NumVal otherNum;
        object elem;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        col = 0;
        if ((0 < cols)){
            do {
                row = 0;
                if ((0 < rows)){
                    do {
                        // Elements are paired at equal positions, and the iteration range comes
                        // from a only.
                        other = b.get___nd4735e3a265e16eee03f5971(row, col);
                        elem = a.get___nd4735e3a265e16eee03f5971(row, col);
                        elemNum = elem as Mcd.NumVal;
                        if (elemNum != null){
                            otherNum = other as Mcd.NumVal;
                            if (otherNum != null){
                                item = xg(elemNum, otherNum);
                            }
                            else {
                                otherMat = other as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                // This test runs before ut, which receives the matrix first and
                                // the scalar element second.
                                if ((otherMat.Data.m_cols != 1)) {
                                    Mpl.Run.AppException.Raise("must be vector", (uint)2);
                                    return (result);
                                }
                                item = ut(otherMat, elemNum);
                            }
                        }
                        else {
                            elemMat = elem as Mcd.MatVal;
                            if (elemMat == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", (uint)2);
                                return (result);
                            }
                            otherNum = other as Mcd.NumVal;
                            if (otherNum != null){
                                // This check stands in for the one wh would make, because wm is
                                // called directly here.
                                if ((elemMat.Data.m_cols != 1)) {
                                    Mpl.Run.AppException.Raise("must be vector", (uint)2);
                                    return (result);
                                }
                                item = wm(elemMat, otherNum);
                            }
                            else {
                                otherMat = other as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                // xh checks both shapes and then may recurse through xk back into
                                // this walk for deeper nesting.
                                item = xh(elemMat, otherMat);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = (row + 1);
                    } while ((row < rows));
                }
                col = (col + 1);
            } while ((col < cols));
        }
        return (result);
    }
    
    /// <summary>
    /// The always-fuzzy counterpart of xm. It uses xi for scalar pairs, ux for scalar/matrix after
    /// its own column check, wo for matrix/scalar, and xj for matrix/matrix.
    /// </summary>
    internal static Mcd.MatVal xq(Mcd.MatVal a, Mcd.MatVal b) {
        int row; int col;
        Mcd.MatVal elemMat;
        object item; object other;
        Mcd.MatVal otherMat;
        Mcd.NumVal elemNum; int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        
        Mcd.NumVal otherNum;
        object elem;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        col = 0;
        if ((0 < cols)){
            do {
                row = 0;
                if ((0 < rows)){
                    do {
                        other = b.get___nd4735e3a265e16eee03f5971(row, col);
                        elem = a.get___nd4735e3a265e16eee03f5971(row, col);
                        elemNum = elem as Mcd.NumVal;
                        if (elemNum != null){
                            otherNum = other as Mcd.NumVal;
                            if (otherNum != null){
                                item = xi(elemNum, otherNum);
                            }
                            else {
                                otherMat = other as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                if ((otherMat.Data.m_cols != 1)) {
                                    Mpl.Run.AppException.Raise("must be vector", (uint)2);
                                    return (result);
                                }
                                item = ux(otherMat, elemNum);
                            }
                        }
                        else {
                            elemMat = elem as Mcd.MatVal;
                            if (elemMat == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", (uint)2);
                                return (result);
                            }
                            otherNum = other as Mcd.NumVal;
                            if (otherNum != null){
                                if ((elemMat.Data.m_cols != 1)) {
                                    Mpl.Run.AppException.Raise("must be vector", (uint)2);
                                    return (result);
                                }
                                item = wo(elemMat, otherNum);
                            }
                            else {
                                otherMat = other as Mcd.MatVal;
                                if (otherMat == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                    return (result);
                                }
                                item = xj(elemMat, otherMat);
                            }
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = (row + 1);
                    } while ((row < rows));
                }
                col = (col + 1);
            } while ((col < cols));
        }
        return (result);
    }
    
    /// <summary>
    /// A step function on one complex value. A nonzero imaginary part raises "must be real" tagged
    /// 1. Otherwise it writes 1 for a positive value, 0 for a negative one and 0.5 for zero, always
    /// with a zero imaginary part. Examples: 3 gives 1, -2 gives 0, and both 0 and -0.0 give 0.5. A
    /// NaN fails both comparisons and also lands on 0.5.
    /// </summary>
    internal static void mcheaviside(ref Mcd.num_val res, ref Mcd.num_val a) {
        // res is written only after the imaginary-part check, in one of the three branches below.
        double realPart = a.rp;
        if ((a.ip != 0)){
            Mpl.Run.AppException.Raise("must be real", 1);
        }
        if ((realPart > 0)){
            res.rp = 1;
            res.ip = 0;
        }
        else if ((realPart < 0)){
            res.rp = 0;
            res.ip = 0;
        }
        else {
            res.rp = 0.5;
            res.ip = 0;
        };
    }
    
    /// <summary>
    /// Vector entry point for the step function: a must have one column (tagged 1), then xw handles
    /// it.
    /// </summary>
    internal static Mcd.MatVal xu(Mcd.MatVal a) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        return (xw((a)));
    }
    
    /// <summary>
    /// The scalar step's result Dim is always Dim.identity, whatever Dim a carries, because the
    /// output is only ever 0, 0.5 or 1.
    /// </summary>
    internal static Mcd.NumVal xv(Mcd.NumVal a) {
        Mcd.NumVal result = new Mcd.NumVal();
        uint imagInf;
        Mcd.Dim dim = Mcd.Dim.identity;
        ((Mcd.DimVal)result).m_dim = dim;
        mcheaviside(ref result.Data, ref a.Data);
        imagInf = (System.Double.IsInfinity(result.Data.ip)?((uint)1):0);
        if (((uint)(System.Double.IsInfinity(result.Data.rp)?(uint)1:(uint)0) | imagInf) != 0) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return (result);
    }
    
    /// <summary>
    /// Dispatcher for the array step. Nested arrays go to xx, flat real storage to xz and flat
    /// complex storage to xy; the result's Dim is then set to identity.
    /// </summary>
    internal static Mcd.MatVal xw(Mcd.MatVal mx) {
        if ((mx.HasPtrs)){
            return (xx(mx));
        }
        Mcd.MatVal result;
        Mcd.Dim dim = Mcd.Dim.identity;
        // The choice depends only on storage; the single-column rule is enforced by the callers xu
        // and xx, not here.
        if ((mx.m_iarr == null)){
            result = xz(mx);
        }
        else {
            result = xy(mx);
        }
        ((Mcd.DimVal)result).m_dim = dim;
        return (result);
    }
    
    /// <summary>
    /// Applies the step to every element of a nested array. Scalar elements go through xv, and
    /// single-column matrix elements go back through xw, so nested columns of any depth are
    /// handled. Any other element type, or a matrix element with more than one column, raises
    /// tagged 1.
    /// </summary>
    internal static Mcd.MatVal xx(Mcd.MatVal x) {
        int row; int col;
        Mcd.MatVal elemMat;
        int cols; int rows = x.Data.m_rows;
        cols = x.Data.m_cols;
        object item;
        Mcd.NumVal elemNum;
        object elem;
        Mcd.MatVal result = new Mcd.MatVal(rows, cols);
        col = 0;
        if ((0 < cols)){
            do {
                row = 0;
                if ((0 < rows)){
                    do {
                        elem = x.get___nd4735e3a265e16eee03f5971(row, col);
                        elemNum = elem as Mcd.NumVal;
                        if (elemNum != null){
                            item = xv(elemNum);
                        }
                        else {
                            elemMat = elem as Mcd.MatVal;
                            
                            if (elemMat == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                                return (result);
                            }
                            if ((elemMat.Data.m_cols != 1)) {
                                Mpl.Run.AppException.Raise("must be vector", 1);
                                return (result);
                            }
                            // Recursing through xw lets a nested element that is itself nested
                            // reach xx again.
                            item = xw(elemMat);
                        }
                        result.set___nd4735e3a265e16eee03f5971(row, col, item);
                        row = (row + 1);
                    } while ((row < rows));
                }
                col = (col + 1);
            } while ((col < cols));
        }
        return (result);
    }
    
    /// <summary>
    /// The step over a flat matrix with complex storage. It walks the source column by column
    /// starting at m_offset and packs the results densely into new arrays. Each element goes
    /// through mcheaviside, so any element with a nonzero imaginary part raises "must be real".
    /// </summary>
    internal static Mcd.MatVal xy(Mcd.MatVal x) {
        int src; int dst;
        // count is the number of elements in the logical rows×cols view, not the length of the
        // backing arrays.
        int rows = x.Data.m_rows; int count = (x.Data.m_cols * rows); double[] imag;
        int columnEnd;
        double[] real = (new double[count]);
        imag = (null);
        if ((count != 0))
        {
            uint imagInf;
            double[] srcImag;
            double[] srcReal = x.m_rarr;
            srcImag = x.m_iarr;
            dst = 0;
            columnEnd = rows;
            // The source index starts at m_offset, while the destination is packed with no gaps
            // from 0.
            src = x.m_offset;
            Mcd.num_val outVal;
            Mcd.num_val inVal;
            // inVal and outVal are reused across iterations; mcheaviside overwrites both parts of
            // outVal on each call.
            inVal = ((Mcd.num_val)default(Mcd.num_val));
            outVal = ((Mcd.num_val)default(Mcd.num_val));
            do
            {
                inVal.rp = srcReal[src];
                inVal.ip = srcImag[src];
                src = (src + 1);
                mcheaviside(ref outVal, ref inVal);
                imagInf = (System.Double.IsInfinity(outVal.ip)?((uint)1):0);
                if (((uint)(System.Double.IsInfinity(outVal.rp)?(uint)1:(uint)0) | imagInf) != 0) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[dst] = outVal.rp;
                // imag is created only on the first nonzero imaginary output, so an all-real
                // result passes null as its imaginary array.
                if ((outVal.ip != 0))
                {
                    if ((imag == null)) {
                        imag = (new double[count]);
                    }
                    imag[dst] = outVal.ip;
                }
                dst = (dst + 1);
                // At a column boundary the loop stops if all count elements are written. Otherwise
                // columnEnd advances by rows and src skips m_anr - rows slots to the first element
                // of the next column. Example: rows 2, cols 3, m_anr 4 and m_offset 1 read src 1,
                // 2, 5, 6, 9, 10 into dst 0 to 5.
                if ((dst >= columnEnd))
                {
                    // The break comes before the stride jump, so src is never moved past the last
                    // column.
                    if ((dst >= count)) {
                        break;
                    }
                    columnEnd = (rows + columnEnd);
                    src = ((x.Data.m_anr - rows) + src);
                }
            } while ((true));
        }
        // The column count is taken from m_cols, so an empty input yields a 0×cols result with no
        // elements written.
        return (new Mcd.MatVal(real, imag, rows, x.Data.m_cols));
    }
    
    /// <summary>
    /// The real-storage version of the step walk. It uses the same column-stride traversal as xy
    /// but applies the 0 / 0.5 / 1 rule inline instead of calling mcheaviside, so there is no "must
    /// be real" check, and the result has no imaginary array.
    /// </summary>
    internal static Mcd.MatVal xz(Mcd.MatVal x) {
        int rows = x.Data.m_rows;
        int src; int dst; double step;
        int count = (x.Data.m_cols * rows); int columnEnd;
        double value;
        double[] real = (new double[count]);
        if ((count != 0))
        {
            double[] srcReal = x.m_rarr;
            dst = 0;
            columnEnd = rows;
            src = x.m_offset;
            do
            {
                value = srcReal[src];
                // Inline form of mcheaviside's rule: positive gives 1, negative gives 0, and zero
                // or NaN gives 0.5.
                if ((value > 0)){
                    step = 1;
                }
                else if ((value < 0)){
                    step = 0;
                }
                else {
                    step = 0.5;
                }
                src = (src + 1);
                if (System.Double.IsInfinity(step)) {
                    Mpl.Run.AppException.Raise("floating point error");
                }
                real[dst] = step;
                dst = (dst + 1);
                // Same boundary logic as xy: stop after count elements, otherwise move src on by
                // m_anr - rows.
                if ((dst >= columnEnd))
                {
                    if ((dst >= count)){
                        break;
                    }
                    columnEnd = (rows + columnEnd);
                    src = ((x.Data.m_anr - rows) + src);
                }
            } while ((true));
        };
        return (new Mcd.MatVal(real, (double[])null, rows, x.Data.m_cols));
    }
    
    /// <summary>
    /// The logarithm of a to base b, written into res. A zero a raises "domain error" tagged 1
    /// before the base is examined. The base must be real, greater than 0 and not 1, otherwise
    /// "Invalid base" is raised tagged 2. For a positive real a the result is log10(a) / log10(b);
    /// for example, a 8 with b 2 gives 3. Any other a takes mclog's complex result and divides both
    /// parts by ln(b).
    /// </summary>
    internal static void mclogb(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b) {
        Mcd.num_val baseVal;
        if (((a.ip == 0) && (a.rp == 0))) {
            Mpl.Run.AppException.Raise("domain error", 1);
        }
        baseVal = b;
        // A base with any nonzero imaginary part fails this test, whatever its real part.
        if ((((baseVal.ip == 0) && !(baseVal.rp <= 0)) && !(baseVal.rp == 1)))
        {
            if (((a.ip == 0) && (a.rp > 0)))
            {
                // A positive real a takes this direct real path, so the result stays purely real.
                res.rp = (System.Math.Log10(a.rp) / System.Math.Log10(b.rp));
                res.ip = 0;
            }
            else
            {
                // mclog fills res with ln|a| and hp's imaginary part; both parts are then scaled
                // by the same real divisor.
                mclog(ref res, ref a);
                // ln(b) is real here because the test above has already required b to be real and
                // positive.
                double logBase = System.Math.Log(b.rp);
                res.rp = (res.rp / logBase);
                res.ip = (res.ip / logBase);
            }
        }
        else {
            // Reached for a complex base, a base at or below zero, or a base of exactly 1, for
            // which ln(b) would be zero.
            Mpl.Run.AppException.Raise("Invalid base", (uint)2);
        }
    }
    
    /// <summary>
    /// Natural logarithm of a complex value. The real part is the log of the magnitude that mcabs
    /// produces; the imaginary part comes from hp applied to the imaginary part and then the real
    /// part. A zero magnitude raises "domain error" tagged 1.
    /// </summary>
    internal static void mclog(ref Mcd.num_val res, ref Mcd.num_val a) {
        Mcd.num_val magnitude;
        // magnitude is zeroed first, and only its real part is read after mcabs.
        magnitude = ((Mcd.num_val)default(Mcd.num_val));
        mcabs(ref magnitude, ref a);
        if ((magnitude.rp == 0)) {
            Mpl.Run.AppException.Raise("domain error", 1);
        }
        res.rp = System.Math.Log(magnitude.rp);
        res.ip = hp(a.ip, a.rp);
    }
    
    /// <summary>
    /// Like mclog, except that a zero input yields the fixed value -1E+307 with a zero imaginary
    /// part instead of raising. Every other input goes to mclog, which can still raise if mcabs
    /// yields zero.
    /// </summary>
    internal static void ya(ref Mcd.num_val r, ref Mcd.num_val a) {
        if (((a.ip == 0) && (a.rp == 0)))
        {
            r.rp = (0 - 1E+307);
            r.ip = 0;
        }
        else {
            mclog(ref r, ref a);
        }
    }
    
    /// <summary>
    /// Vector entry point: a must be single-column (tagged 1), then yl handles it.
    /// </summary>
    internal static Mcd.MatVal yb(Mcd.MatVal a) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        return (yl((a)));
    }
    
    /// <summary>
    /// Vector entry point: a must be single-column (tagged 1), then ym handles it.
    /// </summary>
    internal static Mcd.MatVal yc(Mcd.MatVal a) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        return (ym((a)));
    }
    
    /// <summary>
    /// Requires a to be single-column (tagged 1), then calls yn with the arguments in the same
    /// order.
    /// </summary>
    internal static Mcd.MatVal yd(Mcd.MatVal a, Mcd.NumVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1);
        }
        return (yn((a), (b)));
    }
    
    /// <summary>
    /// Scalar-first entry point: the vector is b, so a failed check is tagged 2, and yo receives
    /// the vector first and the scalar second.
    /// </summary>
    internal static Mcd.MatVal ye(Mcd.NumVal a, Mcd.MatVal b) {
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", (uint)2);
        }
        return (yo((b), (a)));
    }
}
