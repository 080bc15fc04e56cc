/*
 * Checks and unpacks script arguments, and implements unit-aware arithmetic on NumVal scalars,
 * MatVal matrices and Function values: powers, squares, products and quotients. Each operation
 * computes the numbers and, separately, the unit (a Dim or MatDim) of the result. Matrices whose
 * HasPtrs is set hold boxed entries and go through the *Nested methods, which dispatch each entry
 * back to the scalar or matrix routine that fits it, so nesting recurses; plain matrices go to
 * real or complex kernels chosen by whether m_iarr is null. Errors go through AppException.Raise
 * with an argument position or uint.MaxValue. The rest is pointer-level glue over a native matrix
 * record (MakeMatrix, eigenvec, FindIndices), index sorting and reversal helpers, matrix property
 * tests and MKL or lock release wrappers; Lcm relies on InitSignificanceLimit having set ay.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using Elveno;
using Mcd;
using Mpl.Run;

internal partial class Module1
{
    // The MKL, LAPACK and Win32 externs that nothing called are gone: the matrix work is managed
    // (Elveno/Matrix.*.cs over MathNet.Numerics); the few the native glue calls are in Module1.Native.cs.

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsStringArg(object v)
    {
        // A null argument is never a string. A .NET string counts directly; any other value is
        // cast to Mcd.DimVal and counts when its IsString yields a string, so callers pass only
        // strings or DimVal values, since the cast accepts nothing else.
        if (v == null)
        {
            return false;
        }
        else
        {
            string s = v as string;
            if (s == null)
            {
                s = ((Mcd.DimVal)v).IsString;
            }
            return s != null;
        }
    }

    /// <summary>
    /// Same string test as IsStringArg, but returns the text; on null or non-string input it
    /// reports msg for argument position param through AppException.Raise and returns null if that
    /// call comes back.
    /// </summary>
    internal static string GetStringArg(object v, uint param, string msg)
    {
        if (v != null)
        {
            string ret = v as string;
            if (ret == null)
            {
                ret = ((Mcd.DimVal)v).IsString;
            }
            if (ret != null)
            {
                return ret;
            }
        }
        AppException.Raise(msg, param);
        return null;
    }

    /// <summary>
    /// Like GetStringArg without raising: ret is written only when a string is found, so on false
    /// the caller's ret keeps whatever it held before.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetStringArg(object v, ref string ret)
    {
        if (v == null)
        {
            return false;
        }
        string s = v as string;
        if (s == null)
        {
            s = ((Mcd.DimVal)v).IsString;
        }
        if (s != null)
        {
            ret = s;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Forwarder that lets callers in this class report a message with an argument position without
    /// naming AppException.
    /// </summary>
    internal static void Raise(string a, uint b)
    {
        AppException.Raise(a, b);
    }

    /// <summary>
    /// Accepts only a DimVal whose IsReal is nonzero and returns asReal(). Afterwards any m_dim
    /// other than the shared Dim.identity instance is handed to Dim.Id with the same position; the
    /// identity test compares references, hence the casts to object.
    /// </summary>
    internal static double GetRealArg(object v, uint param)
    {
        double ret;
        string msg = "must be real";
        if (v != null && ((Mcd.DimVal)v).IsReal != 0)
        {
            ret = ((Mcd.DimVal)v).asReal();
        }
        else
        {
            AppException.Raise(msg, param);
            ret = 0.0;
        }
        Mcd.Dim m_dim = ((Mcd.DimVal)v).m_dim;
        if ((object)m_dim != (object)Mcd.Dim.identity)
        {
            Mcd.Dim.Id(m_dim, param);
        }
        return ret;
    }

    /// <summary>
    /// Computes 2^53 by binary exponentiation and stores it in ay, the bound Lcm checks against.
    /// Trace: 53 is binary 110101, and as baseval is squared each round the set bits multiply in 2,
    /// 2^4, 2^16 and 2^32, giving 2^53 = 9007199254740992.
    /// </summary>
    internal static void InitSignificanceLimit()
    {
        double baseval;
        uint exp;
        double limit;
        exp = 53U;
        limit = 1.0;
        baseval = 2.0;
        for (; ; )
        {
            // Multiply in the current power of two for each set bit, lowest bit first.
            if ((exp & 1U) != 0U)
            {
                limit = limit * baseval;
            }
            exp >>= 1;
            if (exp == 0U)
            {
                break;
            }
            // Squaring after the exit test skips one squaring once the last bit has been consumed.
            baseval = baseval * baseval;
        }
        ay = limit;
    }

    /// <summary>
    /// Euclid's algorithm on doubles using the % remainder. Example Gcd(12, 18): the pairs go (18,
    /// 12), (12, 6), (6, 0), so 6 is returned. With y zero the loop is skipped and |x| comes back;
    /// the sign is dropped only at the end, so negative inputs give a non-negative result.
    /// </summary>
    internal static double Gcd(double x, double y)
    {
        if (y != 0.0)
        {
            for (; ; )
            {
                double r = x;
                x = y;
                y = (r % y);
                if (!(y != 0.0))
                {
                    break;
                }
            }
        }
        return Math.Abs(x);
    }

    /// <summary>
    /// Orders the inputs so x &lt;= y, runs the same Euclid loop as Gcd to leave the gcd in
    /// divisor, then forms x / |gcd| * y; dividing before multiplying keeps the intermediate
    /// smaller. Example Lcm(4, 6): remainders go 4, 2, 0, the gcd is 2 and the result 4 / 2 * 6 =
    /// 12. A result above ay, set by InitSignificanceLimit, is reported as significance lost.
    /// </summary>
    internal static double Lcm(double x, double y)
    {
        if (x > y)
        {
            double t = x;
            x = y;
            y = t;
        }
        double divisor = x;
        double remainder = y;
        if (y != 0.0)
        {
            do
            {
                double previous = divisor;
                divisor = remainder;
                remainder = previous % remainder;
            } while (remainder != 0.0);
        }
        double result = x / Math.Abs(divisor) * y;
        if (result > ay)
        {
            AppException.Raise("significance lost", uint.MaxValue);
        }
        return result;
    }

    /// <summary>
    /// Anything that is not a NumVal, including null, is reported with msg at position param; the
    /// cast result is returned either way if the raise comes back.
    /// </summary>
    internal static NumVal GetScalarArg(object v, uint param, string msg)
    {
        NumVal numVal = v as NumVal;
        if (numVal == null)
        {
            AppException.Raise(msg, param);
        }
        return numVal;
    }

    /// <summary>
    /// A vector here is a MatVal with exactly one column; row vectors and wider matrices are
    /// reported with msg.
    /// </summary>
    internal static MatVal GetVectorArg(object v, uint param, string msg)
    {
        MatVal matVal = v as MatVal;
        if (matVal == null || matVal.Cols != 1)
        {
            AppException.Raise(msg, param);
        }
        return matVal;
    }

    /// <summary>
    /// Two checks in order, uniform scalar units first and squareness second, each with its own
    /// message at position a.
    /// </summary>
    internal static MatVal GetScalarSquareMatrixArg(object p, uint a)
    {
        string msg = "must be scalar matrix";
        MatVal matVal = p as MatVal;
        if (matVal == null || !matVal.IsUniformScalar)
        {
            AppException.Raise(msg, a);
        }
        if (matVal.Rows == matVal.Cols)
        {
            return matVal;
        }
        AppException.Raise("must be square", a);
        return null;
    }

    /// <summary>
    /// Passes the same address, reinterpreted as an ImcAllocator pointer, on to nn.
    /// </summary>
    unsafe internal static void DestroyAllocator(EfiCallContext* a)
    {
        nn((ImcAllocator*)a);
    }

    /// <summary>
    /// Inverse with units. A uniform-scalar matrix keeps one Dim, so matrix_inv's numeric inverse
    /// gets that Dim to the power -1. Otherwise the MatDim built from A is raised to -1 first; a
    /// null there means its units have no inverse layout and argument 1 is reported. The numeric
    /// work runs on the stripped copy and the inverted MatDim is applied afterwards.
    /// </summary>
    internal static MatVal Inv(MatVal A)
    {
        if (A.IsUniformScalar)
        {
            return matrix_inv(A).dv(Dim.Pwr(A.m_dim, -1.0));
        }

        MatDim inverseDim = MatDim.Pwr(MatDim.make(A), -1);
        if (inverseDim != null)
        {
            return matrix_inv(MatVal.StripDimension(A)).ApplyLinearDimension(inverseDim);
        }
        else
        {
            AppException.Raise("must be a linear algebra matrix", 1U);
            return null;
        }
    }

    /// <summary>
    /// Complex product r = a * b. Real times real sets ip to exactly 0, and a real a times complex
    /// b needs only two multiplies. Every read of a and b happens before the write that could
    /// overwrite it, so r may share storage with a or b. Example (1+2i)(3+4i): r2 = 3, i = 2*3 +
    /// 1*4 = 10, rp = 3 - 8 = -5, giving -5 + 10i.
    /// </summary>
    internal static void MultiplyComplex(ref num_val r, ref num_val a, ref num_val b)
    {
        double r2 = a.rp * b.rp;
        if (a.ip == 0.0)
        {
            if (b.ip == 0.0)
            {
                r.rp = r2;
                r.ip = 0.0;
            }
            else
            {
                r.ip = a.rp * b.ip;
                r.rp = r2;
            }
        }
        else
        {
            double i = a.ip * b.rp + a.rp * b.ip;
            r.rp = r2 - a.ip * b.ip;
            r.ip = i;
        }
    }

    /// <summary>
    /// Matrix product with units. Both operands must yield a MatDim (argument 1 or 2 otherwise) and
    /// the numbers are multiplied by gx on stripped copies. If gx returns a MatVal it gets
    /// MatDim.MMult of the two layouts; any other result is treated as a DimVal and gets the plain
    /// Dim from MatDim.DMult. A null from either combiner is reported as matrix unit mismatch.
    /// </summary>
    internal static DimVal MultiplyWithUnits(MatVal A, MatVal B)
    {
        MatDim matDim = MatDim.make(A, true);
        if (matDim == null)
        {
            AppException.Raise("must be a linear algebra matrix", 1U);
        }
        MatDim matDim2 = MatDim.make(B, true);
        if (matDim2 == null)
        {
            AppException.Raise("must be a linear algebra matrix", 2U);
        }
        // Units are removed before gx so only numbers reach it.
        object product = gx(MatVal.StripDimension(A), MatVal.StripDimension(B));
        MatVal matVal = product as MatVal;
        if (matVal != null)
        {
            MatDim matDim3 = MatDim.MMult(matDim, matDim2);
            if (matDim3 == null)
            {
                AppException.Raise("matrix unit mismatch", uint.MaxValue);
            }
            return matVal.ApplyLinearDimension(matDim3);
        }
        Dim dim = MatDim.DMult(matDim, matDim2);
        if (dim == null)
        {
            AppException.Raise("matrix unit mismatch", uint.MaxValue);
        }
        return ((DimVal)product).dv(dim);
    }

    /// <summary>
    /// n == 1 returns new MatVal(a) without calling gz. Uniform-scalar matrices raise their single
    /// Dim to n; others raise the MatDim, and a null there is reported for argument 1 as not self
    /// multiplicable.
    /// </summary>
    internal static DimVal MatrixPower(MatVal a, int n)
    {
        if (n == 1)
        {
            return new MatVal(a);
        }
        if (a.IsUniformScalar)
        {
            return gz(a, n).dv(Dim.Pwr(a.m_dim, (double)(n)));
        }

        MatDim powerDim = MatDim.Pwr(MatDim.make(a), n);
        if (powerDim != null)
        {
            return gz(MatVal.StripDimension(a), n).ApplyLinearDimension(powerDim);
        }
        AppException.Raise("must be self multiplicable", 1U);
        return null;
    }

    /// <summary>
    /// Dispatch by shape: a single column is powered elementwise, a square matrix gets a matrix
    /// power, anything else is reported as not square.
    /// </summary>
    internal static object PowerMatrixScalar(MatVal a, NumVal b)
    {
        if (a.Cols == 1)
        {
            if (a.IsUniformScalar)
            {
                // For a uniform-scalar vector the shared Dim is detached while ElementPower runs,
                // because ElementPower reports bad_dimensions for any non-identity unit. It is
                // restored before returning so a leaves as it came, and the result gets Dim.Pwr of
                // that Dim by the exponent's real part.
                Dim m_dim = a.m_dim;
                a.m_dim = Dim.identity;
                MatVal powered = ElementPower(a, b);
                a.m_dim = m_dim;
                return powered.dv(Dim.Pwr(m_dim, b.Data.rp));
            }
            return ElementPower(a, b);
        }
        if (a.Cols == a.Rows)
        {
            // An exponent whose real part is -1 goes to Inv, which handles the inverse's units.
            // Other exponents must be integral (IsInt nonzero) and are truncated to int for
            // MatrixPower.
            if (b.Data.rp == -1.0)
            {
                return Inv(a);
            }
            if (b.IsInt == 0)
            {
                AppException.Raise("must be integer", 2U);
            }
            return MatrixPower(a, (int)(b.Data.rp));
        }
        AppException.Raise("must be square", 1U);
        return null;
    }

    /// <summary>
    /// Raises the scalar a to each entry of column vector b through Power, so each entry may itself
    /// be a scalar or matrix and gets its own unit handling. The result is a new column of b.Rows
    /// entries; an empty b gives an empty column.
    /// </summary>
    internal static MatVal PowerScalarVector(NumVal a, MatVal b)
    {
        if (b.Cols != 1)
        {
            AppException.Raise("must be vector", 2U);
        }
        int i;
        int rows = b.Rows;
        MatVal matVal = new MatVal(rows);
        i = 0;
        if (0 < rows)
        {
            do
            {
                object val = b.get___n6b86b273ff34fce19d6b804e(i);
                matVal.set___n6b86b273ff34fce19d6b804e(i, Power(a, val));
                i++;
            } while (i < rows);
        }
        return matVal;
    }

    /// <summary>
    /// The only power defined on a Function is exactly -1 + 0i, which yields its InverseFunction;
    /// every other exponent is reported against argument 2.
    /// </summary>
    internal static Function PowerFunction(Function a, NumVal b)
    {
        if (b.Data.rp == -1.0 && b.Data.ip == 0.0)
        {
            return a.InverseFunction;
        }
        AppException.Raise("must be a scalar or a matrix", 2U);
        return null;
    }

    /// <summary>
    /// Power dispatch on the runtime types of x and y. The exponent's m_dim, when not the identity
    /// instance, is first handed to Dim.Id for position 2. Then scalar^scalar is computed by
    /// CoreExports.mcpwr, scalar^matrix elementwise over the exponent, matrix^scalar by
    /// PowerMatrixScalar and function^scalar by PowerFunction. Any other pairing is reported at the
    /// argument that does not fit.
    /// </summary>
    internal static object Power(object x, object y)
    {
        Dim m_dim = ((DimVal)y).m_dim;
        if ((object)m_dim != (object)Dim.identity)
        {
            Dim.Id(m_dim, 2U);
        }
        NumVal numVal = x as NumVal;
        if (numVal != null)
        {
            NumVal numVal2 = y as NumVal;
            if (numVal2 != null)
            {
                NumVal numVal3 = new NumVal();
                CoreExports.mcpwr(ref numVal3.Data, ref numVal.Data, ref numVal2.Data);
                // A dimensionless base keeps the identity unit; otherwise the base unit is raised
                // to the exponent's real part, so an imaginary part of the exponent has no effect
                // on units.
                Dim m_dim2 = numVal.m_dim;
                Dim resultDim;
                if ((object)m_dim2 == (object)Dim.identity)
                {
                    resultDim = m_dim2;
                }
                else
                {
                    resultDim = Dim.Pwr(m_dim2, numVal2.Data.rp);
                }
                numVal3.m_dim = resultDim;
                return numVal3;
            }

            MatVal matVal = y as MatVal;
            if (matVal != null)
            {
                return PowerScalarVector(numVal, matVal);
            }
            AppException.Raise("must be a scalar or a matrix", 2U);
        }

        MatVal matVal2 = x as MatVal;
        if (matVal2 != null)
        {
            NumVal numVal4 = y as NumVal;
            if (numVal4 != null)
            {
                return PowerMatrixScalar(matVal2, numVal4);
            }
            // A matrix exponent of a matrix gets the narrower message must be scalar; other
            // exponent types get the general one.
            if (y is MatVal)
            {
                AppException.Raise("must be scalar", 2U);
            }
            AppException.Raise("must be a scalar or a matrix", 2U);
        }

        Function function = x as Function;
        if (function != null)
        {
            NumVal numVal5 = y as NumVal;
            if (numVal5 != null)
            {
                return PowerFunction(function, numVal5);
            }
            AppException.Raise("must be a scalar or a matrix", 2U);
        }
        AppException.Raise("must be a scalar or a matrix", 1U);
        return null;
    }

    /// <summary>
    /// Single columns square elementwise; square matrices multiply by themselves, uniform-scalar
    /// units combining as Dim.Mult(d, d) and others going through MultiplyWithUnits. The vector
    /// test runs before the squareness test, so a single column is never reported as non-square.
    /// </summary>
    internal static MatVal Square(MatVal a)
    {
        if (a.Cols == 1)
        {
            return ElementSquare(a);
        }
        if (a.Cols != a.Rows)
        {
            AppException.Raise("must be square", 1U);
        }
        if (a.IsUniformScalar && a.IsUniformScalar)
        {
            Dim m_dim = a.m_dim;
            Dim same = m_dim;
            return (MatVal)((DimVal)gx(a, a)).dv(Dim.Mult(m_dim, same));
        }
        return (MatVal)MultiplyWithUnits(a, a);
    }

    /// <summary>
    /// n / d with a zero divisor reported at argument 2, except 0 / 0, which yields 0 when
    /// RuntimeOptions.zero_over_zero_is_zero is set.
    /// </summary>
    internal static double SafeDivide(double n, double d)
    {
        if (d == 0.0)
        {
            if (n == 0.0 && RuntimeOptions.zero_over_zero_is_zero)
            {
                return 0.0;
            }
            AppException.Raise("divide by zero", 2U);
        }
        return n / d;
    }

    /// <summary>
    /// Only matrices with uniform scalar units have a magnitude: vector_norm of the numbers, tagged
    /// with A's single Dim.
    /// </summary>
    internal static NumVal Magnitude(MatVal A)
    {
        if (A.IsUniformScalar)
        {
            return (NumVal)((DimVal)new NumVal(vector_norm(A))).dv(A.m_dim);
        }
        AppException.Raise("must be scalar matrix", 1U);
        return null;
    }

    /// <summary>
    /// Modulus of a complex scalar. Purely real or purely imaginary values use Math.Abs; otherwise
    /// the larger component is factored out as |z| = max * sqrt(1 + (min/max)^2), so the squared
    /// ratio stays at most 1. Example 3+4i: num2 = 4 is larger, ratio 0.75, sqrt(1.5625) = 1.25,
    /// times 4 gives 5.
    /// </summary>
    internal static NumVal abs_num(NumVal n)
    {
        NumVal numVal = new NumVal();
        num_val data = n.Data;
        ref num_val data2 = ref numVal.Data;
        data2.ip = 0.0;
        if (data.ip == 0.0)
        {
            data2.rp = Math.Abs(data.rp);
        }
        else if (data.rp == 0.0)
        {
            data2.rp = Math.Abs(data.ip);
        }
        else
        {
            double num = Math.Abs(data.rp);
            double num2 = Math.Abs(data.ip);
            if (num > num2)
            {
                double num3;
                num3 = data.ip / data.rp;
                data2.rp = Math.Sqrt(num3 * num3 + 1.0) * num;
            }
            else
            {
                double num3;
                num3 = data.rp / data.ip;
                data2.rp = Math.Sqrt(num3 * num3 + 1.0) * num2;
            }
        }
        ((DimVal)numVal).dv(n.m_dim);
        return numVal;
    }

    /// <summary>
    /// The absolute value of a matrix depends on shape: a single column gives its Magnitude, a
    /// square matrix its determinant through Det, and anything else is reported as not square.
    /// </summary>
    internal static NumVal abs_mat(MatVal m)
    {
        if (m.Cols == 1)
        {
            return Magnitude(m);
        }
        else if (m.Rows == m.Cols)
        {
            return Det(m);
        }
        else
        {
            AppException.Raise("must be square", 1U);
        }
        return null;
    }

    /// <summary>
    /// Elementwise power of a by scalar b. Boxed-entry matrices go to ElementPowerNested. For
    /// numeric matrices a non-identity, non-null m_dim goes to Dim.OnError with bad_dimensions at
    /// argument 1 and the result's Dim becomes null. Kernels by storage: real base with real
    /// exponent uses hy, real base with complex exponent hn, and a complex base ho.
    /// </summary>
    internal static MatVal ElementPower(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
        {
            return ElementPowerNested(a, b);
        }
        Dim m_dim = a.m_dim;
        MatVal matVal;
        Dim m_dim2;
        if ((object)m_dim == (object)Dim.identity)
        {
            m_dim2 = m_dim;
        }
        else
        {
            if ((object)m_dim != null)
            {
                Dim.OnError("bad_dimensions", m_dim, 1U);
            }
            m_dim2 = null;
        }
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
            {
                matVal = hy(a, ref b.Data);
            }
            else
            {
                matVal = hn(a, ref b.Data);
            }
        }
        else
        {
            matVal = ho(a, ref b.Data);
        }
        matVal.m_dim = m_dim2;
        return matVal;
    }

    /// <summary>
    /// Squares each entry. Unlike ElementPower any unit is allowed, the result getting Dim.Pwr(d,
    /// 2.0); the numbers go to ElementSquareReal or ElementSquareComplex depending on whether an
    /// imaginary array exists.
    /// </summary>
    internal static MatVal ElementSquare(MatVal mx)
    {
        if (mx.HasPtrs)
        {
            return ElementSquareNested(mx);
        }
        Dim m_dim = Dim.Pwr(mx.m_dim, 2.0);
        MatVal matVal;
        if (mx.m_iarr == null)
        {
            matVal = ElementSquareReal(mx);
        }
        else
        {
            matVal = ElementSquareComplex(mx);
        }
        matVal.m_dim = m_dim;
        return matVal;
    }

    /// <summary>
    /// Power applied entry by entry to a boxed-entry matrix, filling a new rows x cols MatVal with
    /// j over rows and i over columns. Each entry repeats Power's dispatch with b as exponent:
    /// scalar entries use CoreExports.mcpwr with the same unit rule, matrix entries
    /// PowerMatrixScalar, and a Function entry accepts only -1 + 0i. On a type fault the partly
    /// filled result is returned after the raise.
    /// </summary>
    internal static MatVal ElementPowerNested(MatVal a, NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                object val;
                object obj = a.get___nd4735e3a265e16eee03f5971(j, i);
                // The exponent's unit check is repeated for every entry even though it does not
                // depend on the entry, so each pass gives the same outcome.
                Dim exponentDim = b.m_dim;
                if ((object)exponentDim != (object)Dim.identity)
                {
                    Dim.Id(exponentDim, 2U);
                }
                NumVal numVal = obj as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = (object)b as NumVal;
                    if (numVal2 != null)
                    {
                        NumVal numVal3 = new NumVal();
                        CoreExports.mcpwr(ref numVal3.Data, ref numVal.Data, ref numVal2.Data);
                        Dim m_dim = numVal.m_dim;
                        Dim resultDim;
                        if ((object)m_dim == (object)Dim.identity)
                        {
                            resultDim = m_dim;
                        }
                        else
                        {
                            resultDim = Dim.Pwr(m_dim, numVal2.Data.rp);
                        }
                        numVal3.m_dim = resultDim;
                        val = numVal3;
                    }
                    else
                    {
                        MatVal matVal2 = (object)b as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        val = PowerScalarVector(numVal, matVal2);
                    }
                }
                else
                {
                    MatVal matVal3 = obj as MatVal;
                    if (matVal3 != null)
                    {
                        NumVal numVal4 = (object)b as NumVal;
                        if (numVal4 == null)
                        {
                            if ((object)b is MatVal)
                            {
                                AppException.Raise("must be scalar", 2U);
                            }
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        val = PowerMatrixScalar(matVal3, numVal4);
                    }
                    else
                    {
                        Function function = obj as Function;
                        if (function == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        NumVal numVal5 = (object)b as NumVal;
                        if (numVal5 == null || numVal5.Data.rp != -1.0 || numVal5.Data.ip != 0.0)
                        {
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        val = function.InverseFunction;
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(j, i, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Squares every boxed entry. Scalars use (a+bi)^2 = (a^2 - b^2) + 2ab i, e.g. (1+2i)^2 = -3 +
    /// 4i, with the unit squared and any infinite part reported as a floating point error. Matrix
    /// entries go back through Square, so a single column squares elementwise and a square entry by
    /// matrix product. Other entry types are reported at argument 1.
    /// </summary>
    internal static MatVal ElementSquareNested(MatVal x)
    {
        int rows = x.Data.m_rows;
        int cols = x.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int j = 0; j < cols; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                object val;
                object obj = x.get___nd4735e3a265e16eee03f5971(i, j);
                NumVal numVal2 = obj as NumVal;
                if (numVal2 != null)
                {
                    NumVal numVal = new NumVal();
                    num_val data = numVal2.Data;
                    double rp;
                    if (data.ip == 0.0)
                    {
                        rp = data.rp;
                        numVal.Data.rp = rp * rp;
                        numVal.Data.ip = 0.0;
                    }
                    else
                    {
                        rp = data.rp;
                        double ip = data.ip;
                        numVal.Data.rp = rp * rp - ip * ip;
                        numVal.Data.ip = data.rp * 2.0 * data.ip;
                    }
                    numVal.m_dim = Dim.Pwr(numVal2.m_dim, 2.0);
                    if (double.IsInfinity(numVal.Data.rp) || double.IsInfinity(numVal.Data.ip))
                    {
                        AppException.Raise("floating point error");
                    }
                    val = numVal;
                }
                else
                {
                    MatVal matVal2 = obj as MatVal;
                    if (matVal2 == null)
                    {
                        AppException.Raise("must be a scalar or a vector", 1U);
                        return matVal;
                    }
                    val = Square(matVal2);
                }
                matVal.set___nd4735e3a265e16eee03f5971(i, j, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Squares a complex strided matrix into new dense arrays. Reading starts at m_offset and runs
    /// down each column of r entries; after a column the index skips m_anr - r slots to the next
    /// column's start. Example r = 2, m_anr = 3, offset 0: slots 0, 1, then 3, 4. The imaginary
    /// output is allocated only when a square has a nonzero imaginary part, so if every square is
    /// real the result has a null imaginary array.
    /// </summary>
    internal static MatVal ElementSquareComplex(MatVal x)
    {
        int r = x.Data.m_rows;
        int num = r;
        int num2 = (x.Data.m_cols * num);
        double[] array = new double[num2];
        double[] array2 = null;
        if (num2 != 0)
        {
            double[] m_rarr = x.m_rarr;
            double[] m_iarr = x.m_iarr;
            int r2 = 0;
            int num3 = num;
            int i = x.m_offset;
            for (; ; )
            {
                num_val data = default(num_val);
                data.rp = m_rarr[i];
                data.ip = m_iarr[i];
                i++;
                num_val data2 = default(num_val);
                if (data.ip == 0.0)
                {
                    double rp = data.rp;
                    data2.rp = rp * rp;
                    data2.ip = 0.0;
                }
                else
                {
                    double rp = data.rp;
                    double ip = data.ip;
                    data2.rp = rp * rp - ip * ip;
                    data2.ip = data.rp * 2.0 * data.ip;
                }
                // An infinite part in the square is reported as a floating point error before the
                // value is stored.
                uint val = (uint)(double.IsInfinity(data2.ip) ? 1u : 0u);
                if ((byte)((uint)(double.IsInfinity(data2.rp) ? 1 : 0) | val) != 0)
                {
                    AppException.Raise("floating point error");
                }
                array[r2] = data2.rp;
                if (data2.ip != 0.0)
                {
                    if (array2 == null)
                    {
                        array2 = new double[num2];
                    }
                    array2[r2] = data2.ip;
                }
                r2++;
                // r2 counts output slots, num3 marks the end of the current column among them, and
                // reaching num2 means every column is done.
                if (r2 >= num3)
                {
                    if (r2 >= num2)
                    {
                        break;
                    }
                    num3 = num + num3;
                    i = x.Data.m_anr - num + i;
                }
            }
        }
        int num4 = (num2 / r);
        return new MatVal(array, array2, r, num4);
    }

    /// <summary>
    /// Scalar product a * b with unit Dim.Mult(a, b); an infinite real or imaginary part is
    /// reported as a floating point error. The unit is formed before the numbers, so any report
    /// from Dim.Mult comes first.
    /// </summary>
    internal static NumVal MultiplyScalars(NumVal a, NumVal b)
    {
        NumVal numVal = new NumVal();
        Dim m_dim = b.m_dim;
        Dim m_dim2 = a.m_dim;
        numVal.m_dim = Dim.Mult(m_dim2, m_dim);
        MultiplyComplex(ref (numVal.Data), ref (a.Data), ref (b.Data));
        uint val = (uint)(double.IsInfinity(numVal.Data.ip) ? 1u : 0u);
        if ((byte)((uint)(double.IsInfinity(numVal.Data.rp) ? 1 : 0) | val) != 0)
        {
            AppException.Raise("floating point error");
        }
        return numVal;
    }

    /// <summary>
    /// Matrix times scalar, matrix on the left, with unit Dim.Mult(a, b) in that order. Boxed-entry
    /// matrices recurse through MultiplyNestedMatrixByScalar; numeric ones use iq for real times
    /// real, ib for a real matrix times a complex scalar and ic for a complex matrix, then receive
    /// the combined Dim.
    /// </summary>
    internal static MatVal MultiplyMatrixByScalar(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
        {
            return MultiplyNestedMatrixByScalar(a, b);
        }
        MatVal matVal;
        Dim m_dim = b.m_dim;
        Dim val = Dim.Mult(a.m_dim, m_dim);
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
            {
                matVal = iq(a, ref (b.Data));
            }
            else
            {
                matVal = ib(a, ref (b.Data));
            }
        }
        else
        {
            matVal = ic(a, ref (b.Data));
        }
        matVal.m_dim = val;
        return matVal;
    }

    /// <summary>
    /// Mirror of MultiplyMatrixByScalar with the scalar as left factor: the unit is Dim.Mult(b, a)
    /// and the kernels are it, ie and ig for the same three storage cases.
    /// </summary>
    internal static MatVal MultiplyScalarByMatrix(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
        {
            return MultiplyNestedScalarByMatrix(a, b);
        }
        Dim m_dim = b.m_dim;
        MatVal matVal;
        Dim val = Dim.Mult(m_dim, a.m_dim);
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
            {
                matVal = it(a, ref (b.Data));
            }
            else
            {
                matVal = ie(a, ref (b.Data));
            }
        }
        else
        {
            matVal = ig(a, ref (b.Data));
        }
        matVal.m_dim = val;
        return matVal;
    }

    /// <summary>
    /// Scalar quotient a / b with unit Dim.Div(a, b). Real over real honours zero_over_zero_is_zero
    /// and reports any other zero divisor at argument 2. A real divisor divides each part of a
    /// complex dividend; a purely imaginary divisor d i uses (x + y i)/(d i) = y/d - (x/d) i, e.g.
    /// (2+4i)/(2i) = 2 - i. A general divisor c + d i is divided through by one component so only a
    /// ratio and a reduced denominator are formed.
    /// </summary>
    internal static NumVal DivideScalars(NumVal a, NumVal b)
    {
        NumVal numVal = new NumVal();
        Dim m_dim = b.m_dim;
        Dim m_dim2 = a.m_dim;
        numVal.m_dim = Dim.Div(m_dim2, m_dim);
        double rp;
        double num;
        double num2;
        double rp2;
        num_val data = b.Data;
        num_val data2 = a.Data;
        if (data.ip == 0.0)
        {
            if (data2.ip == 0.0)
            {
                double rp3 = data2.rp;
                double rp4 = data.rp;
                if (rp4 == 0.0 && rp3 == 0.0 && RuntimeOptions.zero_over_zero_is_zero)
                {
                    rp2 = 0.0;
                }
                else
                {
                    if (rp4 == 0.0)
                    {
                        AppException.Raise("divide by zero", 2U);
                    }
                    rp2 = rp3 / rp4;
                }
                numVal.Data.rp = rp2;
                numVal.Data.ip = 0.0;
            }
            else
            {
                numVal.Data.rp = data2.rp / data.rp;
                numVal.Data.ip = data2.ip / data.rp;
            }
        }
        else if (data.rp == 0.0)
        {
            numVal.Data.rp = data2.ip / data.ip;
            numVal.Data.ip = -(data2.rp / data.ip);
        }
        else if (Math.Abs(data.rp) < Math.Abs(data.ip))
        {
            // Here |c| < |d|: with ratio d/c the denominator d*ratio + c equals (c^2 + d^2)/c,
            // which yields the usual quotient without forming c^2 + d^2 directly.
            rp = data.ip / data.rp;
            rp2 = data.ip * rp + data.rp;
            numVal.Data.rp = (data2.ip * rp + data2.rp) / rp2;
            numVal.Data.ip = (data2.ip - data2.rp * rp) / rp2;
        }
        else
        {
            // Here |c| >= |d|, with ratio c/d. Example (1+2i)/(1+i): ratio 1, denominator 2, real
            // (1 + 2)/2 = 1.5, imaginary (2 - 1)/2 = 0.5, giving 1.5 + 0.5i.
            num = data.rp / data.ip;
            num2 = data.rp * num + data.ip;
            numVal.Data.rp = (data2.rp * num + data2.ip) / num2;
            numVal.Data.ip = (data2.ip * num - data2.rp) / num2;
        }
        uint val = (uint)(double.IsInfinity(numVal.Data.rp) ? 1u : 0u);
        if ((byte)((uint)(double.IsInfinity(numVal.Data.ip) ? 1 : 0) | val) != 0)
        {
            AppException.Raise("floating point error");
        }
        return numVal;
    }

    /// <summary>
    /// Each entry of a divided by scalar b, unit Dim.Div(a, b). Boxed entries go to
    /// DivideNestedMatrixByScalar; kernels are ir for real by real, ii for real by complex and ij
    /// for a complex matrix.
    /// </summary>
    internal static MatVal DivideMatrixByScalar(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
        {
            return DivideNestedMatrixByScalar(a, b);
        }
        MatVal matVal;
        Dim m_dim = b.m_dim;
        Dim val = Dim.Div(a.m_dim, m_dim);
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
            {
                matVal = ir(a, ref (b.Data));
            }
            else
            {
                matVal = ii(a, ref (b.Data));
            }
        }
        else
        {
            matVal = ij(a, ref (b.Data));
        }
        matVal.m_dim = val;
        return matVal;
    }

    /// <summary>
    /// The matrix comes first in the parameters, but the unit is Dim.Div(b, a), the scalar's unit
    /// over the matrix's. Boxed entries go to DivideNestedScalarByMatrix; numeric ones use iu, il
    /// or im by storage.
    /// </summary>
    internal static MatVal DivideScalarByMatrix(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
        {
            return DivideNestedScalarByMatrix(a, b);
        }
        Dim m_dim = b.m_dim;
        MatVal matVal;
        Dim val = Dim.Div(m_dim, a.m_dim);
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
            {
                matVal = iu(a, ref (b.Data));
            }
            else
            {
                matVal = il(a, ref (b.Data));
            }
        }
        else
        {
            matVal = im(a, ref (b.Data));
        }
        matVal.m_dim = val;
        return matVal;
    }

    /// <summary>
    /// Requires equal row and column counts, read from Data, before DivideElementwiseCore runs; a
    /// mismatch is reported with uint.MaxValue as position.
    /// </summary>
    internal static MatVal DivideElementwise(MatVal a, MatVal b)
    {
        if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols)
        {
            return DivideElementwiseCore(a, b);
        }
        AppException.Raise("array size mismatch", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Real counterpart of ElementSquareComplex: the same column walk over m_rarr with the m_anr
    /// skip, each value squared into a dense array, infinities reported, and a result built with a
    /// null imaginary array.
    /// </summary>
    internal static MatVal ElementSquareReal(MatVal x)
    {
        int r = x.Data.m_rows;
        int i;
        int num = r;
        int num2 = (x.Data.m_cols * num);
        double[] array = new double[num2];
        if (num2 != 0)
        {
            double[] m_rarr = x.m_rarr;
            i = 0;
            int num3 = num;
            int j = x.m_offset;
            for (; ; )
            {
                double rp = m_rarr[j];
                double num4 = rp * rp;
                j++;
                if (double.IsInfinity(num4))
                {
                    AppException.Raise("floating point error");
                }
                array[i] = num4;
                i++;
                if (i >= num3)
                {
                    if (i >= num2)
                    {
                        break;
                    }
                    num3 = num + num3;
                    j = x.Data.m_anr - num + j;
                }
            }
        }
        int num5 = (num2 / r);
        return new MatVal(array, (double[])null, r, num5);
    }

    /// <summary>
    /// Multiplies every boxed entry by b, entry on the left. Scalar entries use MultiplyScalars and
    /// matrix entries MultiplyMatrixByScalar; a matrix pair multiplies uniform-scalar operands by
    /// gx with Dim.Mult and others through MultiplyWithUnits. Entry faults are reported at argument
    /// 1 and faults in b at argument 2, returning the partly built result.
    /// </summary>
    internal static MatVal MultiplyNestedMatrixByScalar(MatVal a, NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                object val;
                object obj = a.get___nd4735e3a265e16eee03f5971(j, i);
                NumVal numVal = obj as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = (object)b as NumVal;
                    if (numVal2 != null)
                    {
                        val = MultiplyScalars(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = (object)b as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        val = MultiplyScalarByMatrix(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 1U);
                        return matVal;
                    }
                    NumVal numVal3 = (object)b as NumVal;
                    if (numVal3 != null)
                    {
                        val = MultiplyMatrixByScalar(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = (object)b as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        if (matVal3.IsUniformScalar && matVal4.IsUniformScalar)
                        {
                            Dim productDim = Dim.Mult(matVal3.m_dim, matVal4.m_dim);
                            val = ((DimVal)gx(matVal3, matVal4)).dv(productDim);
                        }
                        else
                        {
                            val = MultiplyWithUnits(matVal3, matVal4);
                        }
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(j, i, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Same walk as MultiplyNestedMatrixByScalar with b as left factor: scalar entries use
    /// MultiplyScalarsSwapped, which forms b * entry, and matrix entries MultiplyScalarByMatrix.
    /// Because b is the left operand, faults in b are reported at argument 1 and entry faults at
    /// argument 2.
    /// </summary>
    internal static MatVal MultiplyNestedScalarByMatrix(MatVal a, NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                object val;
                object obj = a.get___nd4735e3a265e16eee03f5971(j, i);
                NumVal numVal = obj as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = (object)b as NumVal;
                    if (numVal2 != null)
                    {
                        val = MultiplyScalarsSwapped(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = (object)b as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = MultiplyMatrixByScalarAlt(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 2U);
                        return matVal;
                    }
                    NumVal numVal3 = (object)b as NumVal;
                    if (numVal3 != null)
                    {
                        val = MultiplyScalarByMatrix(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = (object)b as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        if (matVal3.IsUniformScalar && matVal4.IsUniformScalar)
                        {
                            Dim productDim = Dim.Mult(matVal3.m_dim, matVal4.m_dim);
                            val = ((DimVal)gx(matVal3, matVal4)).dv(productDim);
                        }
                        else
                        {
                            val = MultiplyWithUnits(matVal3, matVal4);
                        }
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(j, i, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Divides every boxed entry by b: scalars through DivideScalars, matrices through
    /// DivideMatrixByScalar, and matrix pairs through DivideElementwise, which checks sizes first.
    /// Entry faults are argument 1, faults in b argument 2.
    /// </summary>
    internal static MatVal DivideNestedMatrixByScalar(MatVal a, NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                object val;
                object obj = a.get___nd4735e3a265e16eee03f5971(j, i);
                NumVal numVal = obj as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = (object)b as NumVal;
                    if (numVal2 != null)
                    {
                        val = DivideScalars(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = (object)b as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        val = DivideScalarByMatrix(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 1U);
                        return matVal;
                    }
                    NumVal numVal3 = (object)b as NumVal;
                    if (numVal3 != null)
                    {
                        val = DivideMatrixByScalar(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = (object)b as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        val = DivideElementwise(matVal3, matVal4);
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(j, i, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Scalar b divided by each boxed entry. Scalar entries use DivideScalarsReversed, which
    /// computes b / entry, and matrix entries DivideScalarByMatrix. Positions follow the
    /// scalar-first convention of MultiplyNestedScalarByMatrix, with b as argument 1.
    /// </summary>
    internal static MatVal DivideNestedScalarByMatrix(MatVal a, NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                object val;
                object obj = a.get___nd4735e3a265e16eee03f5971(j, i);
                NumVal numVal = obj as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = (object)b as NumVal;
                    if (numVal2 != null)
                    {
                        val = DivideScalarsReversed(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = (object)b as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = DivideMatrixByScalarAlt(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 2U);
                        return matVal;
                    }
                    NumVal numVal3 = (object)b as NumVal;
                    if (numVal3 != null)
                    {
                        val = DivideScalarByMatrix(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = (object)b as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = DivideElementwiseReversed(matVal3, matVal4);
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(j, i, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Elementwise a / b for same-sized matrices. With no boxed entries on either side, the unit is
    /// Dim.Div(a, b) and the kernel follows the real/complex pair: jc real/real, iz real/complex,
    /// ja complex/real, jb complex/complex. If either side has boxed entries,
    /// DivideElementwiseNested pairs the entries one by one.
    /// </summary>
    internal static MatVal DivideElementwiseCore(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Dim m_dim = b.m_dim;
            Dim quotientDim = Dim.Div(a.m_dim, m_dim);
            MatVal matVal;
            if (a.m_iarr == null)
            {
                if (b.m_iarr == null)
                {
                    matVal = jc(a, b);
                }
                else
                {
                    matVal = iz(a, b);
                }
            }
            else if (b.m_iarr == null)
            {
                matVal = ja(a, b);
            }
            else
            {
                matVal = jb(a, b);
            }
            matVal.m_dim = quotientDim;
            return matVal;
        }
        return DivideElementwiseNested(a, b);
    }

    /// <summary>
    /// Same rule as SafeDivide with operands swapped: returns y / x, so x is the divisor checked
    /// for zero and reported at argument 2.
    /// </summary>
    internal static double SafeDivideReversed(double x, double y)
    {
        double result;
        if (x == 0.0 && y == 0.0 && RuntimeOptions.zero_over_zero_is_zero)
        {
            result = 0.0;
        }
        else
        {
            if (x == 0.0)
            {
                AppException.Raise("divide by zero", 2U);
            }
            result = y / x;
        }
        return result;
    }

    /// <summary>
    /// Writes y / x into res, divisor first; the branches mirror DivideScalars with x as divisor.
    /// There is no infinity check here, so DivideScalarsReversed performs it after the call.
    /// </summary>
    internal static void DivideComplexReversed(ref num_val res, ref num_val x, ref num_val y)
    {
        double rp;
        double num;
        double num2;
        double num3;
        if (x.ip == 0.0)
        {
            if (y.ip == 0.0)
            {
                double rp2 = x.rp;
                if (rp2 == 0.0 && y.rp == 0.0 && RuntimeOptions.zero_over_zero_is_zero)
                {
                    rp = 0.0;
                }
                else
                {
                    if (rp2 == 0.0)
                    {
                        AppException.Raise("divide by zero", 2U);
                    }
                    rp = y.rp / rp2;
                }
                res.rp = rp;
                res.ip = 0.0;
            }
            else
            {
                res.rp = y.rp / x.rp;
                res.ip = y.ip / x.rp;
            }
        }
        else if (x.rp == 0.0)
        {
            res.rp = y.ip / x.ip;
            res.ip = -(y.rp / x.ip);
        }
        else if (Math.Abs(x.rp) < Math.Abs(x.ip))
        {
            num = x.ip / x.rp;
            num3 = x.ip * num + x.rp;
            res.rp = (y.ip * num + y.rp) / num3;
            res.ip = (y.ip - y.rp * num) / num3;
        }
        else
        {
            rp = x.rp / x.ip;
            num2 = x.rp * rp + x.ip;
            res.rp = (y.rp * rp + y.ip) / num2;
            res.ip = (y.ip * rp - y.rp) / num2;
        }
    }

    /// <summary>
    /// Walks both matrices at the same (i, j), dividing a's entry by b's with whichever scalar or
    /// matrix routine fits the pair. Only a's size drives the loops, so b must match, as
    /// DivideElementwise checks before reaching here.
    /// </summary>
    internal static MatVal DivideElementwiseNested(MatVal a, MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int j = 0; j < cols; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                object val;
                object obj = b.get___nd4735e3a265e16eee03f5971(i, j);
                object obj2 = a.get___nd4735e3a265e16eee03f5971(i, j);
                NumVal numVal = obj2 as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = obj as NumVal;
                    if (numVal2 != null)
                    {
                        val = DivideScalars(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = obj as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        val = DivideScalarByMatrix(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj2 as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 1U);
                        return matVal;
                    }
                    NumVal numVal3 = obj as NumVal;
                    if (numVal3 != null)
                    {
                        val = DivideMatrixByScalar(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = obj as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 2U);
                            return matVal;
                        }
                        val = DivideElementwise(matVal3, matVal4);
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(i, j, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Computes b * a with unit Dim.Mult(b, a); called as (entry, scalar) it puts the scalar first,
    /// and that order carries through to Dim.Mult.
    /// </summary>
    internal static NumVal MultiplyScalarsSwapped(NumVal a, NumVal b)
    {
        NumVal numVal = new NumVal();
        Dim m_dim = b.m_dim;
        Dim m_dim2 = a.m_dim;
        numVal.m_dim = Dim.Mult(m_dim, m_dim2);
        MultiplyComplex(ref (numVal.Data), ref (b.Data), ref (a.Data));
        uint val = (uint)(double.IsInfinity(numVal.Data.ip) ? 1u : 0u);
        if ((byte)((uint)(double.IsInfinity(numVal.Data.rp) ? 1 : 0) | val) != 0)
        {
            AppException.Raise("floating point error");
        }
        return numVal;
    }

    /// <summary>
    /// Variant of MultiplyMatrixByScalar with the same unit order; it shares iq for real by real
    /// but uses jj and jk for the complex cases and recurses through
    /// MultiplyNestedMatrixByScalarAlt.
    /// </summary>
    internal static MatVal MultiplyMatrixByScalarAlt(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
        {
            return MultiplyNestedMatrixByScalarAlt(a, b);
        }
        MatVal matVal;
        Dim m_dim = b.m_dim;
        Dim val = Dim.Mult(a.m_dim, m_dim);
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
            {
                matVal = iq(a, ref (b.Data));
            }
            else
            {
                matVal = jj(a, ref (b.Data));
            }
        }
        else
        {
            matVal = jk(a, ref (b.Data));
        }
        matVal.m_dim = val;
        return matVal;
    }

    /// <summary>
    /// Computes b / a, with unit Dim.Div(b, a), by passing a as divisor to DivideComplexReversed,
    /// then checks both parts for infinity. Example a = 2, b = 6 gives 3.
    /// </summary>
    internal static NumVal DivideScalarsReversed(NumVal a, NumVal b)
    {
        NumVal numVal = new NumVal();
        Dim m_dim = b.m_dim;
        Dim m_dim2 = a.m_dim;
        numVal.m_dim = Dim.Div(m_dim, m_dim2);
        DivideComplexReversed(ref (numVal.Data), ref (a.Data), ref (b.Data));
        uint val = (uint)(double.IsInfinity(numVal.Data.ip) ? 1u : 0u);
        if ((byte)((uint)(double.IsInfinity(numVal.Data.rp) ? 1 : 0) | val) != 0)
        {
            AppException.Raise("floating point error");
        }
        return numVal;
    }

    /// <summary>
    /// Variant of DivideMatrixByScalar with the same unit Dim.Div(a, b); it shares ir for real by
    /// real and uses jm and jn otherwise.
    /// </summary>
    internal static MatVal DivideMatrixByScalarAlt(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
        {
            return DivideNestedMatrixByScalarAlt(a, b);
        }
        MatVal matVal;
        Dim m_dim = b.m_dim;
        Dim val = Dim.Div(a.m_dim, m_dim);
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
            {
                matVal = ir(a, ref (b.Data));
            }
            else
            {
                matVal = jm(a, ref (b.Data));
            }
        }
        else
        {
            matVal = jn(a, ref (b.Data));
        }
        matVal.m_dim = val;
        return matVal;
    }

    /// <summary>
    /// Same size check as DivideElementwise, leading to the reversed core.
    /// </summary>
    internal static MatVal DivideElementwiseReversed(MatVal a, MatVal b)
    {
        if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols)
        {
            return DivideElementwiseReversedCore(a, b);
        }
        AppException.Raise("array size mismatch", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Entry-wise product built from the Alt routines: scalar entries via MultiplyScalarsAlt,
    /// matrix entries via MultiplyMatrixByScalarAlt. Positions follow the scalar-first convention,
    /// b being argument 1 and entries argument 2.
    /// </summary>
    internal static MatVal MultiplyNestedMatrixByScalarAlt(MatVal a, NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                object val;
                object obj = a.get___nd4735e3a265e16eee03f5971(j, i);
                NumVal numVal = obj as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = (object)b as NumVal;
                    if (numVal2 != null)
                    {
                        val = MultiplyScalarsAlt(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = (object)b as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = MultiplyScalarByMatrix(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 2U);
                        return matVal;
                    }
                    NumVal numVal3 = (object)b as NumVal;
                    if (numVal3 != null)
                    {
                        val = MultiplyMatrixByScalarAlt(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = (object)b as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        if (matVal3.IsUniformScalar && matVal4.IsUniformScalar)
                        {
                            Dim productDim = Dim.Mult(matVal3.m_dim, matVal4.m_dim);
                            val = ((DimVal)gx(matVal3, matVal4)).dv(productDim);
                        }
                        else
                        {
                            val = MultiplyWithUnits(matVal3, matVal4);
                        }
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(j, i, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Divides each boxed entry by b with the Alt routines (DivideScalarsAlt,
    /// DivideMatrixByScalarAlt, DivideElementwiseAlt), reporting b as argument 1 and entries as
    /// argument 2.
    /// </summary>
    internal static MatVal DivideNestedMatrixByScalarAlt(MatVal a, NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                object val;
                object obj = a.get___nd4735e3a265e16eee03f5971(j, i);
                NumVal numVal = obj as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = (object)b as NumVal;
                    if (numVal2 != null)
                    {
                        val = DivideScalarsAlt(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = (object)b as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = DivideScalarByMatrix(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 2U);
                        return matVal;
                    }
                    NumVal numVal3 = (object)b as NumVal;
                    if (numVal3 != null)
                    {
                        val = DivideMatrixByScalarAlt(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = (object)b as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = DivideElementwiseAlt(matVal3, matVal4);
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(j, i, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Reversed elementwise quotient: the unit is Dim.Div(b, a), b's unit over a's, with kernels
    /// jt, jq, jr and js for the real/complex pairs in the same order as DivideElementwiseCore.
    /// </summary>
    internal static MatVal DivideElementwiseReversedCore(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Dim m_dim = b.m_dim;
            Dim m_dim2 = a.m_dim;
            Dim quotientDim = Dim.Div(m_dim, m_dim2);
            MatVal matVal;
            if (a.m_iarr == null)
            {
                if (b.m_iarr == null)
                {
                    matVal = jt(a, b);
                }
                else
                {
                    matVal = jq(a, b);
                }
            }
            else if (b.m_iarr == null)
            {
                matVal = jr(a, b);
            }
            else
            {
                matVal = js(a, b);
            }
            matVal.m_dim = quotientDim;
            return matVal;
        }
        return DivideElementwiseReversedNested(a, b);
    }

    /// <summary>
    /// Entry-wise reversed division of matching positions: scalar pairs via DivideScalarsReversed,
    /// matrix pairs via DivideElementwiseReversed, with a's entries reported at argument 2 and b's
    /// at argument 1.
    /// </summary>
    internal static MatVal DivideElementwiseReversedNested(MatVal a, MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int j = 0; j < cols; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                object val;
                object obj = b.get___nd4735e3a265e16eee03f5971(i, j);
                object obj2 = a.get___nd4735e3a265e16eee03f5971(i, j);
                NumVal numVal = obj2 as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = obj as NumVal;
                    if (numVal2 != null)
                    {
                        val = DivideScalarsReversed(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = obj as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = DivideMatrixByScalarAlt(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj2 as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 2U);
                        return matVal;
                    }
                    NumVal numVal3 = obj as NumVal;
                    if (numVal3 != null)
                    {
                        val = DivideScalarByMatrix(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = obj as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = DivideElementwiseReversed(matVal3, matVal4);
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(i, j, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// Same computation as MultiplyScalars: a * b with unit Dim.Mult(a, b) and an infinity check.
    /// </summary>
    internal static NumVal MultiplyScalarsAlt(NumVal a, NumVal b)
    {
        NumVal numVal = new NumVal();
        Dim m_dim = b.m_dim;
        Dim m_dim2 = a.m_dim;
        numVal.m_dim = Dim.Mult(m_dim2, m_dim);
        MultiplyComplex(ref (numVal.Data), ref (a.Data), ref (b.Data));
        uint val = (uint)(double.IsInfinity(numVal.Data.ip) ? 1u : 0u);
        if ((byte)((uint)(double.IsInfinity(numVal.Data.rp) ? 1 : 0) | val) != 0)
        {
            AppException.Raise("floating point error");
        }
        return numVal;
    }

    /// <summary>
    /// Same quotient as DivideScalars, a / b with unit Dim.Div(a, b), repeating its branches and
    /// its zero and infinity checks.
    /// </summary>
    internal static NumVal DivideScalarsAlt(NumVal a, NumVal b)
    {
        NumVal numVal = new NumVal();
        Dim m_dim = b.m_dim;
        Dim m_dim2 = a.m_dim;
        numVal.m_dim = Dim.Div(m_dim2, m_dim);
        double rp;
        double num;
        double num2;
        double rp2;
        num_val data = b.Data;
        num_val data2 = a.Data;
        if (data.ip == 0.0)
        {
            if (data2.ip == 0.0)
            {
                double rp3 = data2.rp;
                double rp4 = data.rp;
                if (rp4 == 0.0 && rp3 == 0.0 && RuntimeOptions.zero_over_zero_is_zero)
                {
                    rp2 = 0.0;
                }
                else
                {
                    if (rp4 == 0.0)
                    {
                        AppException.Raise("divide by zero", 2U);
                    }
                    rp2 = rp3 / rp4;
                }
                numVal.Data.rp = rp2;
                numVal.Data.ip = 0.0;
            }
            else
            {
                numVal.Data.rp = data2.rp / data.rp;
                numVal.Data.ip = data2.ip / data.rp;
            }
        }
        else if (data.rp == 0.0)
        {
            numVal.Data.rp = data2.ip / data.ip;
            numVal.Data.ip = -(data2.rp / data.ip);
        }
        else if (Math.Abs(data.rp) < Math.Abs(data.ip))
        {
            rp = data.ip / data.rp;
            rp2 = data.ip * rp + data.rp;
            numVal.Data.rp = (data2.ip * rp + data2.rp) / rp2;
            numVal.Data.ip = (data2.ip - data2.rp * rp) / rp2;
        }
        else
        {
            num = data.rp / data.ip;
            num2 = data.rp * num + data.ip;
            numVal.Data.rp = (data2.rp * num + data2.ip) / num2;
            numVal.Data.ip = (data2.ip * num - data2.rp) / num2;
        }
        uint val = (uint)(double.IsInfinity(numVal.Data.rp) ? 1u : 0u);
        if ((byte)((uint)(double.IsInfinity(numVal.Data.ip) ? 1 : 0) | val) != 0)
        {
            AppException.Raise("floating point error");
        }
        return numVal;
    }

    /// <summary>
    /// Same size check as DivideElementwise before the Alt core.
    /// </summary>
    internal static MatVal DivideElementwiseAlt(MatVal a, MatVal b)
    {
        if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols)
        {
            return DivideElementwiseAltCore(a, b);
        }
        AppException.Raise("array size mismatch", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Unit Dim.Div(a, b) as in DivideElementwiseCore and the same jc kernel for real/real, but jz,
    /// ka and kb for the cases with an imaginary array.
    /// </summary>
    internal static MatVal DivideElementwiseAltCore(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Dim m_dim = b.m_dim;
            Dim m_dim2 = a.m_dim;
            Dim quotientDim = Dim.Div(m_dim2, m_dim);
            MatVal matVal;
            if (a.m_iarr == null)
            {
                if (b.m_iarr == null)
                {
                    matVal = jc(a, b);
                }
                else
                {
                    matVal = jz(a, b);
                }
            }
            else if (b.m_iarr == null)
            {
                matVal = ka(a, b);
            }
            else
            {
                matVal = kb(a, b);
            }
            matVal.m_dim = quotientDim;
            return matVal;
        }
        return DivideElementwiseAltNested(a, b);
    }

    /// <summary>
    /// Pairs entries at the same position like DivideElementwiseNested but through the Alt
    /// routines, reporting b's entries at argument 1 and a's at argument 2.
    /// </summary>
    internal static MatVal DivideElementwiseAltNested(MatVal a, MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        MatVal matVal = new MatVal(rows, cols);
        for (int j = 0; j < cols; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                object val;
                object obj = b.get___nd4735e3a265e16eee03f5971(i, j);
                object obj2 = a.get___nd4735e3a265e16eee03f5971(i, j);
                NumVal numVal = obj2 as NumVal;
                if (numVal != null)
                {
                    NumVal numVal2 = obj as NumVal;
                    if (numVal2 != null)
                    {
                        val = DivideScalarsAlt(numVal, numVal2);
                    }
                    else
                    {
                        MatVal matVal2 = obj as MatVal;
                        if (matVal2 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = DivideScalarByMatrix(matVal2, numVal);
                    }
                }
                else
                {
                    MatVal matVal3 = obj2 as MatVal;
                    if (matVal3 == null)
                    {
                        AppException.Raise("must be a scalar or a matrix", 2U);
                        return matVal;
                    }
                    NumVal numVal3 = obj as NumVal;
                    if (numVal3 != null)
                    {
                        val = DivideMatrixByScalarAlt(matVal3, numVal3);
                    }
                    else
                    {
                        MatVal matVal4 = obj as MatVal;
                        if (matVal4 == null)
                        {
                            AppException.Raise("must be a scalar or a matrix", 1U);
                            return matVal;
                        }
                        val = DivideElementwiseAlt(matVal3, matVal4);
                    }
                }
                matVal.set___nd4735e3a265e16eee03f5971(i, j, val);
            }
        }
        return matVal;
    }

    /// <summary>
    /// The tag only selects this overload; the size and allocator go straight to np.
    /// </summary>
    unsafe internal static void* @new(uint sz, ImcAllocator* pa, Elveno.gc.Array tag)
    {
        return np(pa, sz);
    }

    unsafe internal static void delete(void* p, ImcAllocator* pa, Elveno.gc.Value tag)
    {
    }

    /// <summary>
    /// Carves a 24-byte matrix header from the allocator and fills it in place. The header holds r
    /// at offsets 0 and 8, a constant at 4, c at 12 and the real and imaginary data pointers at 16
    /// and 20, all stored as 32-bit ints; eigenvec reads the same layout.
    /// </summary>
    unsafe internal static aMatrix* MakeMatrix(ImcAllocator* pa, uint r, uint c, double* rv, double* iv)
    {
        // The int at offset 96 of the allocator is moved down by 24; if it then falls below the
        // int at offset 100, compared unsigned, no(pa, 24U) runs before the header address is read
        // back from offset 96.
        int* top = (int*)((byte*)pa + 96);
        *top = *top - 24;
        if ((uint)(*top) < (uint)(*(int*)((byte*)pa + 100)))
        {
            no(pa, 24U);
        }
        array_val* ptr = (array_val*)(*top);
        // A zero address after that step means no header was placed, and null is returned.
        if (ptr == null)
        {
            return null;
        }
        *(int*)ptr = (int)r;
        *(int*)((byte*)ptr + 4) = 2146697216;
        *(int*)((byte*)ptr + 8) = (int)r;
        *(int*)((byte*)ptr + 12) = (int)c;
        *(int*)((byte*)ptr + 16) = (int)rv;
        *(int*)((byte*)ptr + 20) = (int)iv;
        return (aMatrix*)ptr;
    }

    /// <summary>
    /// Squared modulus a^2 + b^2 with no square root; e.g. (3, 4) gives 25.
    /// </summary>
    internal static double cpxnormsq(double a, double b)
    {
        return a * a + b * b;
    }

    /// <summary>
    /// Advances *seed through two steps of a linear congruential update and builds one double from
    /// both. Bits 16 to 30 of the first state fill the high half; bits 16 to 30 of the second,
    /// shifted to positions 1 to 15, fill the low half. The combined integer is scaled by the fixed
    /// factor. Only the second state is written back, so each call consumes two steps.
    /// </summary>
    unsafe internal static double get_rand(uint* seed)
    {
        uint first = *seed * 214013U + 2531011U;
        int high = (int)first >> 16 & 32767;
        uint second = first * 214013U + 2531011U;
        *seed = second;
        return (((int)second >> 15 & 65534) + high * 65536) * 4.656612873077393e-10;
    }

    /// <summary>
    /// Returns, as an n x 1 matrix, the vector invit computes for square matrix M and the complex
    /// value z, read as two doubles at offsets 0 and 8. Each present part of M is copied into a new
    /// n x n block with a table of n row pointers; an absent part passes null. Status 0 wraps the
    /// output buffers through MakeMatrix; 1, 2 and any other value are reported as singularity, not
    /// converging and out of memory.
    /// </summary>
    unsafe internal static aMatrix* eigenvec(EfiCallContext* cc, aMatrix* M, aComplex* z)
    {
        double real = *(double*)z;
        double imag = *(double*)((byte*)z + 8);
        double* realData = (double*)(*(int*)((byte*)M + 16));
        double* imagData = (double*)(*(int*)((byte*)M + 20));
        int cols = *(int*)((byte*)M + 12);
        uint n = (uint)cols;
        // The stride is the int at offset 0 of M, recovered as (cols * M0 * 8) / (n * 8) with n =
        // cols; e.g. cols 3 and M0 4 give 96 / 24 = 4 doubles per step.
        int stride = (int)((uint)(cols * *(int*)M << 3) / (n * 8U));
        if ((int)n != *(int*)((byte*)M + 8))
        {
            // Non-square input is reported before any allocation.
            Raise("must be square", 1U);
        }
        double** realRows;
        if (realData != null)
        {
            uint realCount = n * n;
            // Byte counts saturate to uint.MaxValue when the count exceeds 536870911, the largest
            // whose size in 8-byte doubles fits a uint; row tables are sized at 4 bytes per entry,
            // hence the 1073741823 limit.
            uint realBytes = realCount <= 536870911U ? realCount << 3 : uint.MaxValue;
            double* realBlock = (double*)@new(realBytes, (ImcAllocator*)(*(int*)((byte*)cc + 112)), default(Elveno.gc.Array));
            uint realRowBytes = n <= 1073741823U ? n << 2 : uint.MaxValue;
            realRows = (double**)@new(realRowBytes, (ImcAllocator*)(*(int*)((byte*)cc + 112)), default(Elveno.gc.Array));
            uint row = 0U;
            if (0U < n)
            {
                // Each step copies n doubles into the dense block and moves the source on by
                // stride, so padding between source rows is dropped.
                double* source = realData;
                double* target = realBlock;
                do
                {
                    realRows[row] = target;
                    for (uint k = 0U; k < n; k++)
                    {
                        target[k] = source[k];
                    }
                    row++;
                    target += n;
                    source += stride;
                } while (row < n);
            }
        }
        else
        {
            realRows = null;
        }
        double** imagRows;
        if (imagData != null)
        {
            uint imagCount = n * n;
            uint imagBytes = imagCount <= 536870911U ? imagCount << 3 : uint.MaxValue;
            double* imagBlock = (double*)@new(imagBytes, (ImcAllocator*)(*(int*)((byte*)cc + 112)), default(Elveno.gc.Array));
            uint imagRowBytes = n <= 1073741823U ? n << 2 : uint.MaxValue;
            imagRows = (double**)@new(imagRowBytes, (ImcAllocator*)(*(int*)((byte*)cc + 112)), default(Elveno.gc.Array));
            uint row = 0U;
            if (0U < n)
            {
                double* source = imagData;
                double* target = imagBlock;
                do
                {
                    imagRows[row] = target;
                    for (uint k = 0U; k < n; k++)
                    {
                        target[k] = source[k];
                    }
                    row++;
                    target += n;
                    source += stride;
                } while (row < n);
            }
        }
        else
        {
            imagRows = null;
        }
        uint vectorRealBytes = n <= 536870911U ? n * 8U : uint.MaxValue;
        // Output buffers for the two parts come straight from np, n doubles each.
        double* vectorReal = (double*)np((ImcAllocator*)(*(int*)((byte*)cc + 112)), vectorRealBytes);
        uint vectorImagBytes = n <= 536870911U ? n * 8U : uint.MaxValue;
        double* vectorImag = (double*)np((ImcAllocator*)(*(int*)((byte*)cc + 112)), vectorImagBytes);
        // The copies, not M's storage, go to invit along with n and the original stride.
        int status = invit(cc, realRows, imagRows, real, imag, (int)n, stride, vectorReal, vectorImag);
        if (status == 0)
        {
            return MakeMatrix((ImcAllocator*)(*(int*)((byte*)cc + 112)), n, 1U, vectorReal, vectorImag);
        }
        if (status == 1)
        {
            Raise("singularity", uint.MaxValue);
        }
        if (status == 2)
        {
            Raise("not converging", uint.MaxValue);
        }
        Raise("out of memory", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// Core scan behind the other overloads. It sets up the list header in res (cc at 0, 0 at 4, 12
    /// at 12, kg(res, 12) at 8), then visits num from r1 to r2 and c from c1 to c2, both inclusive,
    /// passing each value and its Dim, fetched at (c, num), to pred.evalElem. Matches go to ke with
    /// both indices shifted by adj. If the int at offset 4 is still 0 afterwards, no matching
    /// values found is reported.
    /// </summary>
    unsafe internal static indicesList* FindIndices(indicesList* res, EfiCallContext* cc, Mcd.MatVal mx, uint r1, uint r2, uint c1, uint c2, comparison_pred pred, int adj)
    {
        *(int*)res = (int)cc;
        *(int*)((byte*)res + 4) = 0;
        *(int*)((byte*)res + 12) = 12;
        *(int*)((byte*)res + 8) = (int)kg(res, 12);
        uint c;
        uint num = r1;
        if (r1 <= r2)
        {
            do
            {
                c = c1;
                if (c1 <= c2)
                {
                    do
                    {
                        if (pred.evalElem((object)mx.get___nd4735e3a265e16eee03f5971((int)c, (int)num), mx.get___n7c3641feda78af3684f0df82((int)c, (int)num)))
                        {
                            ke(res, (int)c + adj, (int)num + adj);
                        }
                        c = c + 1;
                    }
                    while (c <= c2);
                }
                num = num + 1;
            }
            while (num <= r2);
        }
        if (*(int*)((byte*)res + 4) == 0)
        {
            AppException.Raise("no matching values found", uint.MaxValue);
        }
        return res;
    }

    /// <summary>
    /// Nearest-value search. A first pass finds the smallest |rp - n| among scalar entries whose
    /// real part passes kh and whose Dim equals d; an exact hit ends that row's column loop early.
    /// A zero distance then scans with eq_ignoreIp_pred(n, d, tol); otherwise with range_pred built
    /// on n - dist and n + dist, catching ties on both sides. Example: n = 5 with entries 3, 7 and
    /// 9 gives distance 2, so the range is built on 3 and 7.
    /// </summary>
    unsafe internal static indicesList* FindIndices(indicesList* res, EfiCallContext* cc, double n, Mcd.Dim d, Mcd.MatVal mx, uint r1, uint r2, uint c1, uint c2, double tol, int adj)
    {
        bool dimMatch = true;
        uint c;
        uint num2 = r1;
        // Starts at double.MaxValue, so when no entry qualifies, or r1 > r2, the range passed on
        // spans n - MaxValue to n + MaxValue.
        double num4 = double.MaxValue;
        if (r1 <= r2)
        {
            do
            {
                c = c1;
                if (c1 <= c2)
                {
                    do
                    {
                        NumVal numVal = mx.get___nd4735e3a265e16eee03f5971((int)c, (int)num2) as NumVal;
                        if (numVal != null)
                        {
                            Mcd.Dim right_dim = mx.get___n7c3641feda78af3684f0df82((int)c, (int)num2);
                            double rp = numVal.Data.rp;
                            if (kh(rp) && Mcd.Dim.Eq_b(right_dim, d) == dimMatch)
                            {
                                double num3 = Math.Abs(rp - n);
                                if (num3 < num4)
                                {
                                    num4 = num3;
                                    if (num3 == 0.0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        c = c + 1;
                    }
                    while (c <= c2);
                }
                num2 = num2 + 1;
            }
            while (num2 <= r2);
            if (num4 == 0.0)
            {
                // An exact match switches to the equality predicate rather than a zero-width
                // range.
                FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new eq_ignoreIp_pred(n, d, tol), adj);
                return res;
            }
        }
        FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new range_pred(n - num4, n + num4, d, tol), adj);
        return res;
    }

    /// <summary>
    /// Turns a script-level modifier into a predicate and runs the core scan. Checks run in order:
    /// mx must be non-null (position mxchk), tol must pass kh and be non-negative (else illegal
    /// TOL), a Function modifier becomes a user_pred, and otherwise the modifier must be a string
    /// naming a mode.
    /// </summary>
    unsafe internal static indicesList* FindIndices(indicesList* res, EfiCallContext* cc, object val, Mcd.MatVal mx, uint r1, uint r2, uint c1, uint c2, object modifier, double tol, int adj, uint nchk, uint mxchk, uint modchk)
    {
        if ((object)mx == null)
        {
            AppException.Raise("must be matrix", mxchk);
        }
        if (kh(tol) && !(tol < 0.0))
        {
            string mode;
            double value;
            Dim dim;
            NumVal numVal;
            NumVal numVal2;
            MatVal matVal;
            NumVal numVal3;
            bool isRange;
            bool isEq;
            bool isNot;
            bool isLt;
            bool isGt;
            bool isLeq;
            // A function modifier is tried before any string parsing, so a user predicate never
            // needs a mode name. Every value is a Function here, so a value is asked whether it is one.
            Function function = modifier is DimVal ? ((DimVal)modifier).IsFunction : modifier as Function;
            if (function != null)
            {
                FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new user_pred(function, (int)modchk, val), adj);
                return res;
            }
            // Modes: range takes a two-row real vector of uniform units; lt, gt, leq, geq and near
            // take a real scalar; eq and not take a scalar or a string. Any other name is reported
            // as invalid modifier at modchk.
            mode = GetStringArg(modifier, modchk, "invalid modifier");
            isRange = mode.Equals("range");
            isEq = mode.Equals("eq");
            isNot = mode.Equals("not");
            isLt = mode.Equals("lt");
            isGt = mode.Equals("gt");
            isLeq = mode.Equals("leq");
            bool isGeq = mode.Equals("geq");
            bool isNear = mode.Equals("near");
            // Both bounds must have zero imaginary parts and pass kh; the unit comes from the
            // first bound, which the uniform-units check lets stand for both.
            if (isRange)
            {
                matVal = GetVectorArg(val, nchk, "must be vector");
                if (matVal.Rows != 2)
                {
                    AppException.Raise("invalid range", nchk);
                }
                numVal = matVal.get___n6b86b273ff34fce19d6b804e(0) as NumVal;
                numVal2 = matVal.get___n6b86b273ff34fce19d6b804e(1) as NumVal;
                if (!matVal.IsUniformScalar)
                {
                    AppException.Raise("must be of uniform units", nchk);
                }
                dim = numVal.m_dim;
                if ((object)numVal != null && (object)numVal2 != null && numVal.Data.ip == 0.0 && numVal2.Data.ip == 0.0 && kh(numVal.Data.rp) && kh(numVal2.Data.rp))
                {
                    FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new range_pred(numVal.Data.rp, numVal2.Data.rp, dim, tol), adj);
                    return res;
                }
                AppException.Raise("must be real vector", nchk);
            }
            // Ordered comparisons and near share the real scalar checks; near is the fall-through
            // case, handed to the nearest-value overload with the same tol.
            if (!isEq && !isNot)
            {
                if (!isLt && !isGt && !isLeq && !isGeq && !isNear)
                {
                    Raise("invalid modifier", modchk);
                }
                numVal3 = GetScalarArg(val, nchk, "must be scalar");
                dim = numVal3.m_dim;
                if (numVal3.Data.ip != 0.0)
                {
                    Raise("must be real", nchk);
                }
                value = numVal3.Data.rp;
                if (!kh(value))
                {
                    Raise("must be real", nchk);
                }
                if (isLt)
                {
                    FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new lt_pred(value, dim, tol), adj);
                    return res;
                }
                if (isGt)
                {
                    FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new gt_pred(value, dim, tol), adj);
                    return res;
                }
                if (isLeq)
                {
                    FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new le_pred(value, dim, tol), adj);
                    return res;
                }
                if (isGeq)
                {
                    FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new ge_pred(value, dim, tol), adj);
                    return res;
                }
                FindIndices(res, cc, value, dim, mx, r1, r2, c1, c2, tol, adj);
                return res;
            }
            // eq and not compare against the raw value, so strings are accepted here, unlike the
            // ordered modes.
            if (!(val is NumVal) && ((DimVal)val).IsString == null)
            {
                AppException.Raise("must be a string or a scalar", nchk);
            }
            if (isEq)
            {
                FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new eq_pred(val, tol), adj);
                return res;
            }
            FindIndices(res, cc, mx, r1, r2, c1, c2, (comparison_pred)new neq_pred(val, tol), adj);
            return res;
        }
        AppException.Raise("illegal TOL", uint.MaxValue);
        return null;
    }

    /// <summary>
    /// True when no argument is a string (IsString non-null) and no matrix holds boxed entries; an
    /// empty array gives true. Every argument is cast to DimVal, so all must be DimVal values.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool allNumbers(object[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            object obj = args[i];
            MatVal matVal = obj as MatVal;
            if (((DimVal)obj).IsString != null)
            {
                return false;
            }
            if (matVal != null && matVal.HasPtrs)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True unless some argument is a NumVal, a MatVal without boxed entries, or a MatVal whose
    /// m_parr.Count differs from m_rarr.Length. Other DimVal kinds pass, and an empty array gives
    /// true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool allStrings(object[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            object obj = args[i];
            MatVal matVal = obj as MatVal;
            NumVal numVal = obj as NumVal;
            _ = ((DimVal)obj).IsString;
            if (numVal != null)
            {
                return false;
            }
            if (matVal != null)
            {
                if (!matVal.HasPtrs)
                {
                    return false;
                }
                if (matVal.m_parr.Count != matVal.m_rarr.Length)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Finds the single Dim shared by all arguments. args[0] is read unconditionally, so at least
    /// one argument is required. A mixed-unit argument is reported at its position, and a string
    /// dimension may not meet a differing one; otherwise each next Dim is combined by Dim.Eq with
    /// its position.
    /// </summary>
    internal static Dim UniformArgumentDimension(object[] args)
    {
        int count = args.Length;
        object obj = args[0];
        int num = 1;
        Dim dim = ((DimVal)obj).UniformDimension;
        if ((object)dim == (object)Dim.mixed_matrix_dim)
        {
            AppException.Raise("vector must have uniform dimension or all strings", 1U);
        }
        while (num < count)
        {
            object obj2 = args[num];
            // num is advanced before use, so positions are 1-based: args[1] is reported as 2.
            num++;
            Dim dim2 = ((DimVal)obj2).UniformDimension;
            if ((object)dim2 == (object)Dim.mixed_matrix_dim)
            {
                AppException.Raise("vector must have uniform dimension or all strings", (uint)num);
                return dim;
            }
            // Two differing dimensions where one is the string dimension mean strings and numbers
            // are mixed.
            if (!Dim.Eq_b(dim, dim2) && ((object)dim == (object)Dim.string_dim || (object)dim2 == (object)Dim.string_dim))
            {
                AppException.Raise("cannot mix scalar and string for this function", uint.MaxValue);
                return dim;
            }
            dim = Dim.Eq(dim, dim2, (uint)num);
        }
        return dim;
    }

    /// <summary>
    /// Leaves the Win32 critical section whose pointer is the first field of the lock object.
    /// </summary>
    unsafe internal static void ReleaseLock(Mutex.Lock* lockObject)
    {
        LeaveCriticalSection(*(_RTL_CRITICAL_SECTION**)lockObject);
    }

    /// <summary>
    /// Frees MKL's internal buffers; releaser is not read.
    /// </summary>
    unsafe internal static void ReleaseMklBuffers(mkl_auto_rel* releaser)
    {
        MKL_Free_Buffers();
    }

    /// <summary>
    /// Sets MKL's thread count from nq() and turns off MKL's dynamic adjustment so that count is
    /// used as set.
    /// </summary>
    internal static void InitMklThreading()
    {
        MKL_Set_Num_Threads(nq());
        MKL_Set_Dynamic(0);
    }

    /// <summary>
    /// Returns the indices of vec ordered by descending value, using an in-place heapsort over an
    /// index array arranged as a min-heap. Counts below 2 return the identity order. Example: vec
    /// [1, 2] yields [1, 0]; vec [3, 1, 2] yields [0, 2, 1]. Equal values may come out in either
    /// order.
    /// </summary>
    internal static int[] sortVector(double[] vec)
    {
        int count = vec.Length;
        int[] array = new int[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = i;
        }
        if (count < 2)
        {
            return array;
        }
        // The build phase starts at parent count / 2 - 1 after the first decrement; firstChild is
        // kept at 2 * parent + 1 by stepping back 2 each time.
        int parent = count / 2;
        int last = count - 1;
        int firstChild = parent * 2 + 1;
        int index;
        for (; ; )
        {
            double value;
            if (parent > 0)
            {
                parent = parent - 1;
                firstChild = firstChild - 2;
                index = array[parent];
                value = vec[index];
            }
            else
            {
                // Extraction phase: parent is 0 and firstChild 1 from here on. The root, the
                // smallest remaining value, moves to the end slot and the old last index is sifted
                // down from the root, so the smallest values fill the array from the back.
                index = array[last];
                value = vec[index];
                array[last] = array[0];
                last = last - 1;
                if (last == 0)
                {
                    break;
                }
            }
            int hole = parent;
            int child = firstChild;
            if (firstChild <= last)
            {
                do
                {
                    // Take the smaller child; on equal values the right child is taken.
                    if (child < last && vec[array[child]] >= vec[array[child + 1]])
                    {
                        child = child + 1;
                    }
                    int candidate = array[child];
                    // The child moves up while the sifted value is at least as large, which keeps
                    // the smallest value at the root.
                    if (value >= vec[candidate])
                    {
                        array[hole] = candidate;
                        hole = child;
                        child = child * 2 + 1;
                    }
                    else
                    {
                        child = last + 1;
                    }
                }
                while (child <= last);
            }
            array[hole] = index;
        }
        // When last reaches 0 the loop exits before sifting, and the held index goes into slot 0.
        array[0] = index;
        return array;
    }

    /// <summary>
    /// True only for a square matrix without imaginary data whose mirrored off-diagonal entries are
    /// exactly equal. The test is a difference against zero, so a NaN in either entry of a pair
    /// makes it false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isSymRealMatrix(MatVal A)
    {
        if (A.HasImag)
        {
            return false;
        }
        if (A.Cols != A.Rows)
        {
            return false;
        }
        for (int i = 0; i < A.Rows; i++)
        {
            for (int j = i + 1; j < A.Rows; j++)
            {
                if (A.get_real(i, j) - A.get_real(j, i) != 0.0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Requires imaginary data, so a purely real matrix is never reported Hermitian here. Then it
    /// checks squareness, a zero imaginary diagonal, real parts equal across the diagonal and
    /// imaginary parts opposite, all compared exactly.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isHermitianMatrix(MatVal A)
    {
        if (!A.HasImag)
        {
            return false;
        }
        if (A.Cols != A.Rows)
        {
            return false;
        }
        for (int k = 0; k < A.Rows; k++)
        {
            if (A.get_imag(k, k) != 0.0)
            {
                return false;
            }
        }
        for (int i = 0; i < A.Rows; i++)
        {
            for (int j = i + 1; j < A.Rows; j++)
            {
                if (A.get_real(i, j) - A.get_real(j, i) != 0.0)
                {
                    return false;
                }
                if (A.get_imag(i, j) + A.get_imag(j, i) != 0.0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Frees with MKL_free the pointer stored at the start of the holder.
    /// </summary>
    unsafe internal static void FreeMklBuffer(ae* holder)
    {
        MKL_free(*(void**)holder);
    }

    /// <summary>
    /// Same release as FreeMklBuffer, for this holder type.
    /// </summary>
    unsafe internal static void FreeDftiWork(af* holder)
    {
        MKL_free(*(void**)holder);
    }

    /// <summary>
    /// Same release as FreeMklBuffer, for this holder type.
    /// </summary>
    unsafe internal static void FreeDssHandle(ag* holder)
    {
        MKL_free(*(void**)holder);
    }

    /// <summary>
    /// Returns the pointer whose pointee is smaller; on a tie the left pointer is returned.
    /// </summary>
    unsafe internal static int* MinOf(int* _Left, int* _Right)
    {
        int* result;
        if (*_Right < *_Left)
        {
            result = _Right;
        }
        else
        {
            result = _Left;
        }
        return result;
    }

    /// <summary>
    /// Copies a cols-column matrix with each column flipped top to bottom: target row k takes
    /// source row rows - 1 - k. Source columns are arows doubles apart and target columns rows
    /// apart, so a padded source packs into a dense target. Columns run from last to first, each
    /// pointer starting one column past the end and stepping back before the copy. Example rows 3:
    /// a target column reads s2, s1, s0.
    /// </summary>
    unsafe internal static void rowReverse(int rows, int arows, int cols, double* source, double* target)
    {
        if (cols > 0)
        {
            int num;
            double* ptr;
            double* sourceColumn;
            double* targetColumn;
            int sourceStep;
            int targetStep;
            targetStep = rows * -8;
            sourceStep = arows * -8;
            targetColumn = (double*)((long)target + (long)(rows * cols * 8));
            sourceColumn = (double*)((long)source + (long)(arows * cols * 8));
            do
            {
                cols = cols - 1;
                sourceColumn = (double*)((long)sourceColumn + (long)sourceStep);
                targetColumn = (double*)((long)targetColumn + (long)targetStep);
                num = 0;
                if (num < rows)
                {
                    // ptr starts at the last used row of the current source column and moves back
                    // one double per step.
                    ptr = (double*)((long)sourceColumn + (long)rows * 8L - 8L);
                    do
                    {
                        *(double*)((long)targetColumn + (long)num * 8L) = *(double*)ptr;
                        num = num + 1;
                        ptr = (double*)((byte*)ptr + -8);
                    }
                    while (num < rows);
                }
            }
            while (cols > 0);
        }
    }

    /// <summary>
    /// Maps a storage index of M to its position in the dense, column-flipped order rowReverse
    /// writes when given Rows and Anr. After removing m_offset it searches for the (row, column)
    /// with Anr * column + row equal to it and returns Rows * column + (Rows - 1 - row). Example
    /// Rows 3, Anr 4, offset 0, index 5: column 1, row 1, result 4. An index that matches no
    /// entry's slot is reported as unmatched key index.
    /// </summary>
    internal static int reverseIndex(Mcd.MatVal M, int indx)
    {
        indx = indx - M.m_offset;
        int num;
        int num2 = 0;
        if (0 < M.Cols)
        {
            do
            {
                num = 0;
                if (0 < M.Rows)
                {
                    do
                    {
                        if (M.Anr * num2 + num == indx)
                        {
                            return M.Rows * num2 - num + M.Rows - 1;
                        }
                        num = num + 1;
                    }
                    while (num < M.Rows);
                }
                num2 = num2 + 1;
            }
            while (num2 < M.Cols);
        }
        AppException.Raise("unmatched key index", uint.MaxValue);
        return 0;
    }

    /// <summary>
    /// Compares two string entries of A and returns true when the first does not sort after the
    /// second under string.CompareTo, which uses the current culture. With orient nonzero the
    /// entries are (i1, j) and (i2, j); otherwise (j, i1) and (j, i2). Each entry is cast to
    /// StrVal, so both must be string values.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool compareStringElements(MatVal A, int orient, int i1, int i2, int j)
    {
        string m_string;
        string m_string2;
        if (orient != 0)
        {
            m_string = ((StrVal)A.get___nd4735e3a265e16eee03f5971(i1, j)).m_string;
            m_string2 = ((StrVal)A.get___nd4735e3a265e16eee03f5971(i2, j)).m_string;
        }
        else
        {
            m_string = ((StrVal)A.get___nd4735e3a265e16eee03f5971(j, i1)).m_string;
            m_string2 = ((StrVal)A.get___nd4735e3a265e16eee03f5971(j, i2)).m_string;
        }
        int num;
        if (m_string.CompareTo(m_string2) > 0)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        return num != 0;
    }
}
