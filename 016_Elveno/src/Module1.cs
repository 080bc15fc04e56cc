/*
 * Computes absolute value, inverse hyperbolic cosine, and two inverse trig functions (arccosine
 * built on mcasin, arccotangent built on mcatan) over scalars, column vectors and matrices of Mcd
 * values, alongside thin wrappers over System.Math and native entry points. Each function is
 * layered the same way: a vector entry checks for one column, a matrix dispatcher sends matrices
 * of nested values to a per-element walker and otherwise picks a real or complex kernel by whether
 * an imaginary array exists, and a scalar entry wraps a num_val kernel. Kernels read a strided
 * column-major source view and write a dense result, raising a floating point error when any part
 * turns infinite. Results take their dimension from the input through one shared
 * identity-or-derived rule.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using Mpl.Run;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these static fields at one fixed address for the whole
    /// run.
    /// </summary>
    [FixedAddressValueType]
    internal static int bh;
    [FixedAddressValueType]
    internal static e.Progress.State bk;
    [FixedAddressValueType]
    internal static bool bm;
    [FixedAddressValueType]
    internal static e.Progress.State bq;
    [FixedAddressValueType]
    internal static int bs;
    [FixedAddressValueType]
    internal static e.Progress.State bv;
    [FixedAddressValueType]
    internal static e.Progress.State bz;
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    [FixedAddressValueType]
    internal static unsafe void* co;
    [FixedAddressValueType]
    internal static int cp;
    /// <summary>
    /// Kernel32 entry that reverses a pointer previously encoded with EncodePointer.
    /// </summary>
    [DllImport("KERNEL32.dll", CharSet = CharSet.Unicode, PreserveSig = true, ExactSpelling = false, SetLastError = false), SuppressUnmanagedCodeSecurity, SecurityCritical]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
           public static extern unsafe void* DecodePointer(void * Ptr);
    
    [DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, PreserveSig = true, ExactSpelling = true, SetLastError = false), SecurityCritical, SuppressUnmanagedCodeSecurity]
           [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
       public static extern unsafe void* _encoded_null();
    
    /// <summary>
    /// Kernel32 entry that encodes a pointer with a per-process secret; DecodePointer undoes it.
    /// </summary>
    [DllImport("KERNEL32.dll", CharSet = CharSet.Unicode, PreserveSig = true, ExactSpelling = false, SetLastError = false), SecurityCritical, SuppressUnmanagedCodeSecurity]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
           public static extern unsafe void* EncodePointer(void * Ptr);
    
    [DllImport("<Unknown>", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void aro(sbyte* p0, uint p1);

    internal static double ceil(double p0) => Math.Ceiling(p0);
    
    internal static double sinh(double p0) => Math.Sinh(p0);
    
    internal static double cosh(double p0) => Math.Cosh(p0);
    
    /// <summary>
    /// Scales p0 by 2 to the power p1, e.g. ldexp(3, 2) = 3 * 4 = 12.
    /// </summary>
    internal static double ldexp(double p0, int p1) => p0 * Math.Pow(2.0, p1);
    
    internal static double tanh(double p0) => Math.Tanh(p0);
    
    /// <summary>
    /// Stores the integral part through p1 and returns the fractional part with p0's sign, e.g.
    /// -2.5 stores -2 and returns -0.5. For an infinite p0 the fraction is forced to 0, because
    /// infinity minus its own truncation would give NaN.
    /// </summary>
    internal static unsafe double modf(double p0, double* p1) { *p1 = Math.Truncate(p0); return double.IsInfinity(p0) ? 0.0 : p0 - *p1; }
    
    /// <summary>
    /// Multiplies 2..p0 in a loop, so any p0 of 1 or less, negatives included, returns 1, e.g.
    /// arp(4) = 2*3*4 = 24. Past 170 the product exceeds the double range and becomes infinity.
    /// </summary>
    internal static double arp(int p0) { double f = 1.0; for (int i = 2; i <= p0; i++) f *= i; return f; } // p0! (factorial)
    
    /// <summary>
    /// Returns an int flag rather than a bool: 1 for NaN, otherwise 0.
    /// </summary>
    internal static int _isnan(double p0) => double.IsNaN(p0) ? 1 : 0;
    
    [DllImport("<Unknown>"), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void *_getFiberPtrId();
    
    [DllImport("<Unknown>", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int p0);

    [DllImport("<Unknown>"), SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport("<Unknown>", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);
    
    [DllImport("<Unknown>", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();
    
    [DllImport("<Unknown>", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    
    // mcabs : abs (absolute value)
    internal static void mcabs(ref Mcd.num_val r, ref Mcd.num_val a)
    {
        // The modulus of a complex number is real, so the imaginary part of the result is always
        // zero.
        r.ip = 0.0;
        // A purely real or purely imaginary input needs only one Math.Abs. This also covers 0+0i,
        // which would otherwise divide zero by zero below.
        if (a.ip == 0.0)
            r.rp = Math.Abs(a.rp);
        else if (a.rp == 0.0)
            r.rp = Math.Abs(a.ip);
        else
        {
            // General case computes sqrt(re^2 + im^2) without squaring large values. It divides
            // the smaller magnitude by the larger, so the ratio is at most 1, and scales back
            // afterwards.
            double xabs;
            xabs = Math.Abs(a.rp);
            double yabs;
            yabs = Math.Abs(a.ip);
            // Example 3+4i: xabs 3 is not greater than yabs 4, so temp = 3/4 = 0.75, sqrt(0.5625 +
            // 1) = 1.25, and 1.25 * 4 = 5.
            if (xabs > yabs)
            {
                double temp;
                temp = a.ip / a.rp;
                r.rp = Math.Sqrt((temp * temp + 1.0)) * xabs;
            }
            else
            {
                double temp;
                temp = a.rp / a.ip;
                r.rp = Math.Sqrt((temp * temp + 1.0)) * yabs;
            }
        }
    }
    
    // abs for a vector argument
    internal static Mcd.MatVal cq(Mcd.MatVal a)
    {
        // Only single-column inputs are accepted here; the work itself goes to the element-wise
        // matrix dispatcher cs.
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        return cs(a);
    }
    
    // abs for a scalar
    internal static Mcd.NumVal cr(Mcd.NumVal a)
    {
        Mcd.NumVal abs;
        // The result's dimension is the input's dimension object when that is Mcd.Dim.identity,
        // otherwise the value returned by Mcd.Dim.Id for it with 1U.
        abs = new Mcd.NumVal();
        ((Mcd.DimVal)abs).m_dim = ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity) ? ((Mcd.DimVal)a).m_dim : Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 1U);
        Module1.mcabs(ref abs.Data, ref a.Data);
        // An infinite input, or a modulus that overflows the double range, leaves an infinite part
        // and raises a floating point error.
        if (double.IsInfinity(abs.Data.ip) || double.IsInfinity(abs.Data.rp))
        {
            AppException.Raise("floating point error");
        }
        return abs;
    }
 
    // element-wise abs for matrices
    internal static Mcd.MatVal cs(Mcd.MatVal mx)
    {
        // Matrices whose cells hold nested values go to the per-element walker ct, which does not
        // apply the dimension step below.
        if (mx.HasPtrs)
        {
            return ct(mx);
        }
        Mcd.MatVal v_res;
        Mcd.Dim Dim;
        // The dimension is read from the input before the kernel runs and is stamped onto the new
        // result afterwards.
        Dim = ((Mcd.DimVal)mx).m_dim;
        Mcd.Dim Dim1;
        Dim1 = ReferenceEquals(Dim, Mcd.Dim.identity) ? Dim : Mcd.Dim.Id(Dim, 1U);
        // A null imaginary array marks a purely real matrix, which takes the cheaper Math.Abs
        // kernel cv.
        if (mx.m_iarr == null)
        {
            v_res = cv(mx);
        }
        else
        {
            v_res = cu(mx);
        }
        ((Mcd.DimVal)v_res).m_dim = Dim1;
        return v_res;
    }

    // element-wise abs for matrices holding scalars or vectors
    internal static Mcd.MatVal ct(Mcd.MatVal x)
    {
        // Builds a result of the same shape, walking column by column. Each cell is replaced by
        // the scalar abs of a NumVal cell or the vector abs of a single-column MatVal cell.
        Mcd.MatVal v_r;
        int v_row;
        int v_col;

        int v_rows;
        v_rows = x.Data.m_rows;
        int v_cols;
        v_cols = x.Data.m_cols;
        v_r = new Mcd.MatVal(v_rows, v_cols);
        for (v_col = 0; v_col < v_cols; v_col++)
        {
            for (v_row = 0; v_row < v_rows; v_row++)
            {
                object v_r1;
                v_r1 = x.get___nd4735e3a265e16eee03f5971(v_row, v_col);
                Mcd.NumVal v_nxn;
                v_nxn = v_r1 as Mcd.NumVal;
                object v_res;
                if (v_nxn != null)
                {
                    v_res = cr(v_nxn);
                }
                else
                {
                    Mcd.MatVal v_mxn;
                    v_mxn = v_r1 as Mcd.MatVal;
                    if (v_mxn == null)
                    {
                        // Any other cell content, or a nested matrix with more than one column,
                        // raises an error, and the partly filled result is returned.
                        AppException.Raise("must be a scalar or a vector", 1);
                        return v_r;
                    }
                    if (v_mxn.Data.m_cols != 1)
                    {
                        AppException.Raise("must be vector", 1);
                        return v_r;
                    }
                    // Recursion through cs lets a nested vector itself hold nested values.
                    v_res = cs(v_mxn);
                }
                v_r.set___nd4735e3a265e16eee03f5971(v_row, v_col, v_res);
            }
        }
        return v_r;
    }

    // element-wise abs for complex matrices
    internal static Mcd.MatVal cu(Mcd.MatVal x)
    {
        // The source is a column-major view: element (row, col) sits at m_offset + col * m_anr +
        // row. The result is a dense rows*cols array.
        int v_rows;
        int v_n;
        double[] v_resr;
        double[] v_resi;

        v_rows = x.Data.m_rows;
        v_n = x.Data.m_cols * v_rows;
        v_resr = new double[v_n];
        v_resi = null;
        // Empty matrices skip the loop, because the loop body reads an element before it checks
        // for the end.
        if (v_n != 0)
        {
            double[] v_srcr = x.m_rarr;
            double[] v_srci = x.m_iarr;
            int v_i = 0;
            // v_colEnd is the output index where the current column ends. At that point v_pos
            // jumps over the m_anr - rows gap to the next source column.
            int v_colEnd = v_rows;
            int v_pos = x.m_offset;
            Mcd.num_val v_x = default(Mcd.num_val);
            Mcd.num_val v_res = default(Mcd.num_val);
            while (true)
            {
                v_x.rp = v_srcr[v_pos];
                v_x.ip = v_srci[v_pos];
                v_pos = v_pos + 1;
                Module1.mcabs(ref v_res, ref v_x);
                if (double.IsInfinity(v_res.ip) || double.IsInfinity(v_res.rp))
                {
                    AppException.Raise("floating point error");
                }
                v_resr[v_i] = v_res.rp;
                // The imaginary result array is allocated only when a nonzero imaginary part first
                // appears, and new arrays start at zero. mcabs always returns ip = 0, so this
                // result stays real.
                if (v_res.ip != 0d)
                {
                    if (v_resi == null)
                    {
                        v_resi = new double[v_n];
                    }
                    v_resi[v_i] = v_res.ip;
                }
                v_i = v_i + 1;
                if (v_i >= v_colEnd)
                {
                    if (v_i >= v_n)
                    {
                        break;
                    }
                    v_colEnd = v_rows + v_colEnd;
                    // Trace with rows 2, cols 3, m_anr 4, offset 1: the loop reads positions 1 and
                    // 2, then v_pos = 4 - 2 + 3 = 5, reads 5 and 6, then reads 9 and 10.
                    v_pos = x.Data.m_anr - v_rows + v_pos;
                }
            }
        }
        return new Mcd.MatVal(v_resr, v_resi, v_rows, x.Data.m_cols);
    }
 
    // element-wise abs for real matrices
    internal static Mcd.MatVal cv(Mcd.MatVal x)
    {
        // Real-only counterpart of cu using the same strided walk, with Math.Abs per element and
        // no imaginary array in the result.
        int v_rows;
        int v_n;
        double[] v_resr;

        v_rows = x.Data.m_rows;
        v_n = x.Data.m_cols * v_rows;
        v_resr = new double[v_n];
        if (v_n != 0)
        {
            double[] v_src = x.m_rarr;
            int v_i = 0;
            int v_colEnd = v_rows;
            int v_pos = x.m_offset;
            while (true)
            {
                double v_a = Math.Abs(v_src[v_pos]);
                v_pos = v_pos + 1;
                // Math.Abs of a finite double stays finite, so only an infinite source element
                // triggers this error.
                if (double.IsInfinity(v_a))
                {
                    AppException.Raise("floating point error");
                }
                v_resr[v_i] = v_a;
                v_i = v_i + 1;
                if (v_i >= v_colEnd)
                {
                    if (v_i >= v_n)
                    {
                        break;
                    }
                    v_colEnd = v_rows + v_colEnd;
                    v_pos = x.Data.m_anr - v_rows + v_pos;
                }
            }
        }
        return new Mcd.MatVal(v_resr, null, v_rows, x.Data.m_cols);
    }

    // mcacos : acos (arccos)
    internal static void mcacos(ref Mcd.num_val r, ref Mcd.num_val a)
    {
        // Uses the identity acos(z) = pi/2 - asin(z): pi/2 minus the real part from mcasin, with
        // the imaginary part negated.
        Module1.mcasin(ref r, ref a);
        r.rp = 1.5707963267948966D - r.rp;
        r.ip = -r.ip;
    }
    /// <summary>
    /// Same computation as mcacos; the db and dc kernels call this copy.
    /// </summary>
    internal static void cw(ref Mcd.num_val r, ref Mcd.num_val a)
    {
        Module1.mcasin(ref r, ref a);
        r.rp = 1.5707963267948966D - r.rp;
        r.ip = -r.ip;
    }
    
    // arccos for a vector argument
    internal static Mcd.MatVal cx(Mcd.MatVal a)
    {
        // Only single-column inputs are accepted; the work goes to the dispatcher cz.
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        return cz(a);
    }
    
    // acos for a scalar
    internal static Mcd.NumVal cy(Mcd.NumVal a)
    {
        Mcd.NumVal acos;
        acos = new Mcd.NumVal();
        double v_Double;
        ((Mcd.DimVal)acos).m_dim = ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity) ? ((Mcd.DimVal)a).m_dim : Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 1U);
        // Same pi/2-minus-mcasin step as mcacos, done in place on the result's data. The dimension
        // follows the rule used in cr.
        Module1.mcasin(ref acos.Data, ref a.Data);
        acos.Data.rp = 1.5707963267948966D - acos.Data.rp;
        v_Double = -acos.Data.ip;
        acos.Data.ip = v_Double;
        if (double.IsInfinity(v_Double) || double.IsInfinity(acos.Data.rp))
        {
            AppException.Raise("floating point error");
        }
        return acos;
    }
    
    // element-wise (vector or matrix) ARCCOS 
    internal static Mcd.MatVal cz(Mcd.MatVal mx)
    {
        // Same routing as cs: nested cells go to da, real matrices to dc, complex matrices to db.
        // The dimension is carried over in the same way.
        if (mx.HasPtrs)
        {
            return da(mx);
        }
        Mcd.MatVal v_res;
        Mcd.Dim Dim;
        Dim = ((Mcd.DimVal)mx).m_dim;
        Mcd.Dim Dim1;
        Dim1 = ReferenceEquals(Dim, Mcd.Dim.identity) ? Dim : Mcd.Dim.Id(Dim, 1U);
        if (mx.m_iarr == null)
        {
            v_res = dc(mx);
        }
        else
        {
            v_res = db(mx);
        }
        ((Mcd.DimVal)v_res).m_dim = Dim1;
        return v_res;
    }
    
    // element-wise acos for matrices holding scalars or vectors
    internal static Mcd.MatVal da(Mcd.MatVal x)
    {
        // Same column-by-column walk as ct, applying cy to scalar cells and cz to single-column
        // nested cells. Other cell content raises an error.
        Mcd.MatVal v_r;
        int v_row;
        int v_col;

        int v_rows;
        v_rows = x.Data.m_rows;
        int v_cols;
        v_cols = x.Data.m_cols;
        v_r = new Mcd.MatVal(v_rows, v_cols);
        for (v_col = 0; v_col < v_cols; v_col++)
        {
            for (v_row = 0; v_row < v_rows; v_row++)
            {
                object v_r1;
                v_r1 = x.get___nd4735e3a265e16eee03f5971(v_row, v_col);
                Mcd.NumVal v_nxn;
                v_nxn = v_r1 as Mcd.NumVal;
                object v_res;
                if (v_nxn != null)
                {
                    v_res = cy(v_nxn);
                }
                else
                {
                    Mcd.MatVal v_mxn;
                    v_mxn = v_r1 as Mcd.MatVal;
                    if (v_mxn == null)
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return v_r;
                    }
                    if (v_mxn.Data.m_cols != 1)
                    {
                        AppException.Raise("must be vector", 1);
                        return v_r;
                    }
                    v_res = cz(v_mxn);
                }
                v_r.set___nd4735e3a265e16eee03f5971(v_row, v_col, v_res);
            }
        }
        return v_r;
    }

    // element-wise acos for complex matrices
    internal static Mcd.MatVal db(Mcd.MatVal x)
    {
        // Complex arccosine kernel with the same strided walk and zero-length shortcut as cu.
        int v_rows;
        int v_n;
        double[] v_resr;
        double[] v_resi;

        v_rows = x.Data.m_rows;
        v_n = x.Data.m_cols * v_rows;
        v_resr = new double[v_n];
        v_resi = null;
        if (v_n != 0)
        {
            double[] v_srcr = x.m_rarr;
            double[] v_srci = x.m_iarr;
            int v_i = 0;
            int v_colEnd = v_rows;
            int v_pos = x.m_offset;
            Mcd.num_val v_x = default(Mcd.num_val);
            Mcd.num_val v_res = default(Mcd.num_val);
            while (true)
            {
                v_x.rp = v_srcr[v_pos];
                v_x.ip = v_srci[v_pos];
                v_pos = v_pos + 1;
                Module1.cw(ref v_res, ref v_x);
                if (double.IsInfinity(v_res.ip) || double.IsInfinity(v_res.rp))
                {
                    AppException.Raise("floating point error");
                }
                v_resr[v_i] = v_res.rp;
                // When cw returns a nonzero imaginary part, the result becomes complex for that
                // element. Elements already written keep 0 in the freshly zeroed imaginary array.
                if (v_res.ip != 0d)
                {
                    if (v_resi == null)
                    {
                        v_resi = new double[v_n];
                    }
                    v_resi[v_i] = v_res.ip;
                }
                v_i = v_i + 1;
                if (v_i >= v_colEnd)
                {
                    if (v_i >= v_n)
                    {
                        break;
                    }
                    v_colEnd = v_rows + v_colEnd;
                    v_pos = x.Data.m_anr - v_rows + v_pos;
                }
            }
        }
        return new Mcd.MatVal(v_resr, v_resi, v_rows, x.Data.m_cols);
    }

    // element-wise acos for real matrices
    internal static Mcd.MatVal dc(Mcd.MatVal x)
    {
        // Each real element is passed to cw as a complex value with imaginary part 0. This way any
        // complex outcome is kept through the lazily allocated imaginary array instead of being
        // lost.
        int v_rows;
        int v_n;
        double[] v_resr;
        double[] v_resi;

        v_rows = x.Data.m_rows;
        v_n = x.Data.m_cols * v_rows;
        v_resr = new double[v_n];
        v_resi = null;
        if (v_n != 0)
        {
            double[] v_src = x.m_rarr;
            int v_i = 0;
            int v_colEnd = v_rows;
            int v_pos = x.m_offset;
            Mcd.num_val v_xr = default(Mcd.num_val);
            Mcd.num_val v_res = default(Mcd.num_val);
            v_xr.ip = 0d;
            while (true)
            {
                v_xr.rp = v_src[v_pos];
                v_pos = v_pos + 1;
                Module1.cw(ref v_res, ref v_xr);
                if (double.IsInfinity(v_res.rp) || double.IsInfinity(v_res.ip))
                {
                    AppException.Raise("floating point error");
                }
                v_resr[v_i] = v_res.rp;
                if (v_res.ip != 0d)
                {
                    if (v_resi == null)
                    {
                        v_resi = new double[v_n];
                    }
                    v_resi[v_i] = v_res.ip;
                }
                v_i = v_i + 1;
                if (v_i >= v_colEnd)
                {
                    if (v_i >= v_n)
                    {
                        break;
                    }
                    v_colEnd = v_rows + v_colEnd;
                    v_pos = x.Data.m_anr - v_rows + v_pos;
                }
            }
        }
        return new Mcd.MatVal(v_resr, v_resi, v_rows, x.Data.m_cols);
    }

    // mcacosh : acosh (complex arccosh)
    internal static void mcacosh(ref Mcd.num_val res, ref Mcd.num_val a)
    {
        // Complex inverse hyperbolic cosine, handled in three regions: the real axis, the
        // imaginary axis, and the general plane. Magnitudes beyond 1e153 use ln(2|x|) = ln|x| + ln
        // 2 instead of squaring, so squares never overflow.
        double v_re;
        double v_im;
        v_re = a.rp;
        v_im = a.ip;
        double v_r;
        double v_i;
        if (v_im == 0d)
        {
            // Real x < -1: the real part is ln(sqrt(x^2-1) - x), i.e. acosh(|x|), and the
            // imaginary part is pi.
            if (v_re < -1d)
            {
                if (v_re > -1E+153d)
                {
                    v_r = Math.Log(Math.Sqrt(v_re * v_re - 1d) - v_re);
                }
                else
                {
                    v_r = Math.Log(-v_re) + 0.6931471805599453d;
                }
                v_i = 3.141592653589793d;
            }
            else if (v_re >= -1d && v_re < 1d)
            {
                v_r = 0d;
                // For -1 <= x < 1, 1 - x is positive, so dj returns 1 and the result is i*acos(x).
                // For example, x = 0 gives i*pi/2 and x = -1 gives i*pi, matching the branch
                // above.
                v_i = Module1.dj(1d - v_re, 0d) * Math.Acos(v_re);
            }
            else
            {
                // Real x >= 1 gives the real value ln(x + sqrt(x^2-1)), e.g. 0 at x = 1.
                if (v_re < 1E+153d)
                {
                    v_r = Math.Log(Math.Sqrt(v_re * v_re - 1d) + v_re);
                }
                else
                {
                    v_r = Math.Log(v_re) + 0.6931471805599453d;
                }
                v_i = 0d;
            }
        }
        else if (v_re == 0d)
        {
            if (v_im > 1E+153d)
            {
                v_r = Math.Log(v_im) + 0.6931471805599453d;
                v_i = 1.5707963267948966d;
            }
            else if (v_im < -1E+153d)
            {
                v_r = Math.Log(-v_im) + 0.6931471805599453d;
                v_i = -1.5707963267948966d;
            }
            else
            {
                double v_lp;
                double v_sign;
                // On the imaginary axis with moderate y, v_sign is the sign of y and dj(-y, 0) is
                // its opposite. Their product is -1, so the negation leaves the real part as
                // ln(sqrt(lp^2-1) + lp). Example y = 1: ln(1 + sqrt 2) is about 0.8814, imaginary
                // part pi/2.
                v_lp = Math.Sqrt(v_im * v_im + 1d);
                v_sign = dj(v_im, 1d);
                v_r = -(Math.Log(Math.Sqrt(v_lp * v_lp - 1d) + v_lp) * (dj(-v_im, 0d) * v_sign));
                v_i = v_sign * 1.5707963267948966d;
            }
        }
        else
        {
            double v_absre;
            double v_p;
            double v_m;
            double v_hp;
            double v_hm;
            v_absre = Math.Abs(v_re);
            if (!(v_absre > 1E+153d) && !(Math.Abs(v_im) > 1E+153d))
            {
                double v_rp;
                double v_rm;
                double v_im2;
                double v_y;
                // p = |z+1| and m = |z-1|. The real part is acosh((p+m)/2) and the imaginary part
                // is acos((p-m)/2) with the sign of the imaginary input.
                v_rp = v_re + 1d;
                v_im2 = v_im * v_im;
                v_p = Math.Sqrt(v_rp * v_rp + v_im2);
                v_rm = v_re - 1d;
                v_m = Math.Sqrt(v_rm * v_rm + v_im2);
                v_hm = v_m * 0.5d;
                v_hp = v_p * 0.5d;
                v_y = v_hp + v_hm;
                // Rounding can push (p+m)/2 slightly below 1, which would make sqrt(y^2-1) NaN, so
                // it is clamped.
                if (v_y < 1d)
                {
                    v_y = 1d;
                }
                // Since im is nonzero, the two dj factors are sign(im) and -sign(im), so after
                // negation the real part is always non-negative. Example z = 1+i: p about 2.236, m
                // = 1, y about 1.618, real part about 1.0613.
                v_r = -(Math.Log(Math.Sqrt(v_y * v_y - 1d) + v_y) * (dj(v_im, 1d - v_re) * dj(-v_im, v_re)));
            }
            else
            {
                double v_absim;
                v_absim = Math.Abs(v_im);
                // For large inputs, p and m are computed after dividing by the larger of |re| and
                // |im|, then scaled back. The real part uses ln(hp+hm) + ln 2, since sqrt(y^2-1)
                // is about y at that size.
                if (v_absre > v_absim)
                {
                    double v_qp = (v_re + 1d) / v_re;
                    double v_q = v_im / v_re;
                    double v_qm = (v_re - 1d) / v_re;
                    double v_q2 = v_q * v_q;
                    v_p = Math.Sqrt(v_qp * v_qp + v_q2) * v_absre;
                    v_m = Math.Sqrt(v_qm * v_qm + v_q2) * v_absre;
                }
                else
                {
                    double v_qp = (v_re + 1d) / v_im;
                    double v_qm = (v_re - 1d) / v_im;
                    v_p = Math.Sqrt(v_qp * v_qp + 1d) * v_absim;
                    v_m = Math.Sqrt(v_qm * v_qm + 1d) * v_absim;
                }
                v_hm = v_m * 0.5d;
                v_hp = v_p * 0.5d;
                v_r = -(dj(v_im, 1d - v_re) * dj(-v_im, v_re) * (Math.Log(v_hp + v_hm) + 0.6931471805599453d));
            }
            double v_cosarg;
            v_cosarg = v_hp - v_hm;
            // When (p-m)/2 cancels to exactly zero, it is recomputed as 2re/(p+m). This is equal
            // because p^2 - m^2 = 4re.
            if (v_cosarg == 0d)
            {
                v_cosarg = v_re * 2d / (v_m + v_p);
            }
            // Rounding can leave the cosine argument just outside [-1, 1], where Math.Acos returns
            // NaN, so it is clamped. For z = 1+i the argument is about 0.618, giving an imaginary
            // part of about 0.9046.
            if (v_cosarg > 1d)
            {
                v_cosarg = 1d;
            }
            else if (v_cosarg < -1d)
            {
                v_cosarg = -1d;
            }
            v_i = Math.Acos(v_cosarg) * (v_im >= 0d ? 1d : -1d);
        }
        res.rp = v_r;
        res.ip = v_i;
    }
    
    // acosh for a vector argument
    internal static Mcd.MatVal dd(Mcd.MatVal a)
    {
        // Only single-column inputs are accepted; the work goes to the dispatcher df.
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        return df(a);
    }
    
    // acosh for a scalar
    internal static Mcd.NumVal de(Mcd.NumVal a)
    {
        Mcd.NumVal acosh;
        acosh = new Mcd.NumVal();
        ((Mcd.DimVal)acosh).m_dim = ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity) ? ((Mcd.DimVal)a).m_dim : Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 1U);
        // The dimension follows the rule used in cr, and any infinite part of the acosh result
        // raises a floating point error.
        Module1.mcacosh(ref acosh.Data, ref a.Data);
        if (double.IsInfinity(acosh.Data.ip) || double.IsInfinity(acosh.Data.rp))
        {
            AppException.Raise("floating point error");
        }
        return acosh;
    }

    // element-wise acosh for matrices
    internal static Mcd.MatVal df(Mcd.MatVal mx)
    {
        // Same routing as cs: nested cells go to dg, real matrices to di, complex matrices to dh.
        if (mx.HasPtrs)
        {
            return dg(mx);
        }
        Mcd.MatVal v_res;
        Mcd.Dim Dim;
        Dim = ((Mcd.DimVal)mx).m_dim;
        Mcd.Dim Dim1;
        Dim1 = ReferenceEquals(Dim, Mcd.Dim.identity) ? Dim : Mcd.Dim.Id(Dim, 1U);
        if (mx.m_iarr == null)
        {
            v_res = di(mx);
        }
        else
        {
            v_res = dh(mx);
        }
        ((Mcd.DimVal)v_res).m_dim = Dim1;
        return v_res;
    }


    // element-wise acosh for matrices holding scalars or vectors
    internal static Mcd.MatVal dg(Mcd.MatVal x)
    {
        // Same column-by-column walk as ct, applying de to scalar cells and df to single-column
        // nested cells.
        Mcd.MatVal v_r;
        int v_row;
        int v_col;

        int v_rows;
        v_rows = x.Data.m_rows;
        int v_cols;
        v_cols = x.Data.m_cols;
        v_r = new Mcd.MatVal(v_rows, v_cols);
        for (v_col = 0; v_col < v_cols; v_col++)
        {
            for (v_row = 0; v_row < v_rows; v_row++)
            {
                object v_r1;
                v_r1 = x.get___nd4735e3a265e16eee03f5971(v_row, v_col);
                Mcd.NumVal v_nxn;
                v_nxn = v_r1 as Mcd.NumVal;
                object v_res;
                if (v_nxn != null)
                {
                    v_res = de(v_nxn);
                }
                else
                {
                    Mcd.MatVal v_mxn;
                    v_mxn = v_r1 as Mcd.MatVal;
                    if (v_mxn == null)
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return v_r;
                    }
                    if (v_mxn.Data.m_cols != 1)
                    {
                        AppException.Raise("must be vector", 1);
                        return v_r;
                    }
                    v_res = df(v_mxn);
                }
                v_r.set___nd4735e3a265e16eee03f5971(v_row, v_col, v_res);
            }
        }
        return v_r;
    }

    // element-wise acosh for complex matrices
    internal static Mcd.MatVal dh(Mcd.MatVal x)
    {
        // Complex acosh kernel with the same strided walk and lazily allocated imaginary result as
        // db.
        int v_rows;
        int v_n;
        double[] v_resr;
        double[] v_resi;

        v_rows = x.Data.m_rows;
        v_n = x.Data.m_cols * v_rows;
        v_resr = new double[v_n];
        v_resi = null;
        if (v_n != 0)
        {
            double[] v_srcr = x.m_rarr;
            double[] v_srci = x.m_iarr;
            int v_i = 0;
            int v_colEnd = v_rows;
            int v_pos = x.m_offset;
            Mcd.num_val v_x = default(Mcd.num_val);
            Mcd.num_val v_res = default(Mcd.num_val);
            while (true)
            {
                v_x.rp = v_srcr[v_pos];
                v_x.ip = v_srci[v_pos];
                v_pos = v_pos + 1;
                Module1.mcacosh(ref v_res, ref v_x);
                if (double.IsInfinity(v_res.ip) || double.IsInfinity(v_res.rp))
                {
                    AppException.Raise("floating point error");
                }
                v_resr[v_i] = v_res.rp;
                if (v_res.ip != 0d)
                {
                    if (v_resi == null)
                    {
                        v_resi = new double[v_n];
                    }
                    v_resi[v_i] = v_res.ip;
                }
                v_i = v_i + 1;
                if (v_i >= v_colEnd)
                {
                    if (v_i >= v_n)
                    {
                        break;
                    }
                    v_colEnd = v_rows + v_colEnd;
                    v_pos = x.Data.m_anr - v_rows + v_pos;
                }
            }
        }
        return new Mcd.MatVal(v_resr, v_resi, v_rows, x.Data.m_cols);
    }
    
    // element-wise acosh for real matrices
    internal static Mcd.MatVal di(Mcd.MatVal x)
    {
        int v_rows;
        int v_n;
        double[] v_resr;
        double[] v_resi;

        v_rows = x.Data.m_rows;
        v_n = x.Data.m_cols * v_rows;
        v_resr = new double[v_n];
        v_resi = null;
        if (v_n != 0)
        {
            // Real elements go to mcacosh with imaginary part 0. Values below 1 yield imaginary
            // results, e.g. x = 0 gives i*pi/2, which makes the whole result complex.
            double[] v_src = x.m_rarr;
            int v_i = 0;
            int v_colEnd = v_rows;
            int v_pos = x.m_offset;
            Mcd.num_val v_xr = default(Mcd.num_val);
            Mcd.num_val v_res = default(Mcd.num_val);
            v_xr.ip = 0d;
            while (true)
            {
                v_xr.rp = v_src[v_pos];
                v_pos = v_pos + 1;
                Module1.mcacosh(ref v_res, ref v_xr);
                if (double.IsInfinity(v_res.rp) || double.IsInfinity(v_res.ip))
                {
                    AppException.Raise("floating point error");
                }
                v_resr[v_i] = v_res.rp;
                if (v_res.ip != 0d)
                {
                    if (v_resi == null)
                    {
                        v_resi = new double[v_n];
                    }
                    v_resi[v_i] = v_res.ip;
                }
                v_i = v_i + 1;
                if (v_i >= v_colEnd)
                {
                    if (v_i >= v_n)
                    {
                        break;
                    }
                    v_colEnd = v_rows + v_colEnd;
                    v_pos = x.Data.m_anr - v_rows + v_pos;
                }
            }
        }
        return new Mcd.MatVal(v_resr, v_resi, v_rows, x.Data.m_cols);
    }
    
    /// <summary>
    /// Returns the sign of a as +1 or -1, falling back to the sign of b when a is zero; zero counts
    /// as positive. Negative zero equals 0.0, so dj(-0.0, -1) = -1 and dj(0, 0) = 1.
    /// </summary>
    internal static double dj(double a, double b)
    {
        if (a == 0.0)
            return b >= 0.0 ? 1.0 : -1.0;
        else
            return a >= 0.0 ? 1.0 : -1.0;
    }
    
    // acot (or arccot)
    internal static void dk(ref Mcd.num_val r, ref Mcd.num_val a)
    {
        // Uses acot(z) = pi/2 - atan(z): pi/2 minus the real part from mcatan, with the imaginary
        // part negated.
        Module1.mcatan(ref r, ref a);
        r.rp = 1.5707963267948966D - r.rp;
        r.ip = -r.ip;
    }
    
    // acot for a vector argument
    internal static Mcd.MatVal dl(Mcd.MatVal a)
    {
        // Only single-column inputs are accepted; the work goes to the dispatcher dn.
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        return dn(a);
    }
    
    // acot for a scalar
    internal static Mcd.NumVal dm(Mcd.NumVal a)
    {
        Mcd.NumVal acot;
        acot = new Mcd.NumVal();
        double v_Double;
        ((Mcd.DimVal)acot).m_dim = ReferenceEquals(((Mcd.DimVal)a).m_dim, Mcd.Dim.identity) ? ((Mcd.DimVal)a).m_dim : Mcd.Dim.Id(((Mcd.DimVal)a).m_dim, 1U);
        // Same pi/2-minus-mcatan step as dk, done in place on the result. The dimension and
        // infinity handling match cr.
        Module1.mcatan(ref acot.Data, ref a.Data);
        acot.Data.rp = 1.5707963267948966D - acot.Data.rp;
        v_Double = -acot.Data.ip;
        acot.Data.ip = v_Double;
        if (double.IsInfinity(v_Double) || double.IsInfinity(acot.Data.rp))
        {
            AppException.Raise("floating point error");
        }
        return acot;
    }
    
    // element-wise (vector or matrix) ARCCOT 
    internal static Mcd.MatVal dn(Mcd.MatVal mx)
    {
        // Same routing as cs: nested cells go to dp, real matrices to dr, complex matrices to dq.
        // The input's dimension is carried onto the result.
        if (mx.HasPtrs)
        {
            return dp(mx);
        }
        Mcd.MatVal v_res;
        Mcd.Dim Dim;
        Dim = ((Mcd.DimVal)mx).m_dim;
        Mcd.Dim Dim1;
        Dim1 = ReferenceEquals(Dim, Mcd.Dim.identity) ? Dim : Mcd.Dim.Id(Dim, 1U);
        if (mx.m_iarr == null)
        {
            v_res = dr(mx);
        }
        else
        {
            v_res = dq(mx);
        }
        ((Mcd.DimVal)v_res).m_dim = Dim1;
        return v_res;
    }
}
