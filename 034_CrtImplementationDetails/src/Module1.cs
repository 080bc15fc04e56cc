/*
 * Bridges native solver state and managed objects, and runs the C++ module's startup and shutdown.
 * A Knitro context is kept at byte offset 8 of a KnitroSolver. A least-squares feasibility search
 * reads a ModelEvaluator through a GCHandle stored in the first four bytes of a LevmarSolver,
 * backed by a scaled Euclidean norm, a triangular least-squares solve and an integer power. A
 * reference-counted lock object guards exit-callback lists that are stored as encoded pointers,
 * and unload events run the registered exit callbacks once. A load failure becomes a
 * ModuleLoadException carrying the message of the last stage that stored one. Every handle slot
 * must be allocated before its target is set or read, and freed last.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using d;
using System.Reflection;
using System.Resources;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security.Principal;
using System.Threading;
using CrtImplementationDetails;
using static Knitro;

internal partial class Module1
{
    /// <summary>
    /// Set to 1 by the first fc call that gets past its Interlocked.Exchange guard, so the unload
    /// cleanup runs only once until em resets it to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int ba;

    /// <summary>
    /// bd, bi, bn and bq are reset to state 0 by er, ep, eo and eq respectively.
    /// </summary>
    [FixedAddressValueType]
    internal static global::d.Progress.State bd;

    [FixedAddressValueType]
    internal static bool bf;

    [FixedAddressValueType]
    internal static global::d.Progress.State bi;

    /// <summary>
    /// fc does nothing while this is 0; el resets it to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int bk;

    [FixedAddressValueType]
    internal static global::d.Progress.State bn;

    [FixedAddressValueType]
    internal static global::d.Progress.State bq;

    /// <summary>
    /// Capacity of the app-domain exit list, counted in four-byte slots; _initatexit_app_domain
    /// sets it to 32 and _atexit_helper grows it.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Begin and end of the app-domain exit list are stored only in EncodePointer form;
    /// _atexit_helper decodes both before use and re-encodes them after appending.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value read by fl; null means no handle, and fm clears it before calling fn.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* cg;

    /// <summary>
    /// Reference count kept by fr and fs; when fs brings it back to 0 it calls fp.
    /// </summary>
    [FixedAddressValueType]
    internal static int ch;

    /// <summary>
    /// Reverses EncodePointer, so the real begin and end of an exit list can be recovered from the
    /// stored values.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [global::System.Security.SecurityCritical]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer(void* Ptr);

    [global::System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "_encoded_null", CallingConvention = CallingConvention.Cdecl)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Security.SecurityCritical]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern unsafe void* _encoded_null();

    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [global::System.Security.SecurityCritical]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern unsafe void* EncodePointer(void* Ptr);

    /// <summary>
    /// Passes the message and code unchanged to AppException.Raise.
    /// </summary>
    internal static void cj(string a, uint b)
    {
        Mpl.Run.AppException.Raise(a, b);
    }

    internal static unsafe void cm(KnitroSolver* a)
    {
        KTR_context* k;

        // _this is the address of the context field at byte offset 8 of the solver; every Knitro
        // call in this class reads the context from that field.
        var _this = (KnitroSolver*)((nint)a + 8);
        // Any previous context is released first, so re-initialising the same solver does not
        // leave two contexts alive.
        KTR_free((KTR_context**)_this);

        k = KTR_new();
        *(int*)_this = (int)k;
        // A null context means KTR_new could not start the library, and Raise is called with code
        // 0xffffffff.
        if (k == null)
        {
            Mpl.Run.AppException.Raise("Knitro: failed to start", 0xffffffffu);
        }
    }

    internal static unsafe void cp(KnitroSolver* a)
    {
        // Two-step exchange on double parameter 10005: the first call passes a fixed value, and
        // its return value, which must not be negative, feeds the second call.
        var num1 = KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 10005, 13557944.0);
        if (num1 < 0)
        {
            Mpl.Run.AppException.Raise("Knitro: Could not validate license", 0xffffffffu);
        }

        // The second value is derived from the first result; a return of 38 would give 38*38/19 =
        // 76. Anything but 0 from this call is treated as a failure.
        var num2 = KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 10005, (num1 * num1 / 19.0));
        if (num2 != 0)
        {
            Mpl.Run.AppException.Raise("Knitro: Could not validate license", 0xffffffffu);
        }
    }

    internal static unsafe void cq(KnitroSolver* a, int alg)
    {
        // Only values 0 to 3 are written to integer parameter 1003; the cast to uint sends
        // negative input to the default branch, which raises.
        switch ((uint)alg)
        {
            case 0u:
            case 1u:
            case 2u:
            case 3u:
                KTR_set_int_param((KTR_context*)*(int*)((nint)a + 8), 1003, alg);
                break;
            default:
                Mpl.Run.AppException.Raise("internal error: urecognized algo option", 0xffffffffu);
                break;
        }
    }

    /// <summary>
    /// feastol goes to parameters 1022 and 1027, feastolabs to 1023 and 1028, and pivot to 1030.
    /// These are the slots cs fills with defaults, so calling cr after cs overrides them.
    /// </summary>
    internal static unsafe void cr(KnitroSolver* a, double feastol, double feastolabs, double pivot)
    {
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1022, feastol);
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1023, feastolabs);
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1027, feastol);
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1028, feastolabs);
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1030, pivot);
    }

    /// <summary>
    /// Writes a fixed default set into the context: 1003 to 0, the four tolerance slots to 1e-10,
    /// 1030 to 1e-12, and integer parameters 1007, 1008, 1014, 1015 and 1042 to 3, 2, 5000, 0 and
    /// 1. cq and cr must be called after this for their values to take effect.
    /// </summary>
    internal static unsafe void cs(KnitroSolver* a)
    {
        KTR_set_int_param((KTR_context*)*(int*)((nint)a + 8), 1003, 0);

        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1022, 1e-10);
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1023, 1e-10);
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1027, 1e-10);
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1028, 1e-10);
        KTR_set_double_param((KTR_context*)*(int*)((nint)a + 8), 1030, 1e-12);

        KTR_set_int_param((KTR_context*)*(int*)((nint)a + 8), 1007, 3);

        KTR_set_int_param((KTR_context*)*(int*)((nint)a + 8), 1008, 2);

        KTR_set_int_param((KTR_context*)*(int*)((nint)a + 8), 1014, 5000);

        KTR_set_int_param((KTR_context*)*(int*)((nint)a + 8), 1015, 0);

        KTR_set_int_param((KTR_context*)*(int*)((nint)a + 8), 1042, 1);
    }

    /// <summary>
    /// Returns 1 for a usable status (0 or -100 through -103) and calls Raise for any other; 0 is
    /// returned only if Raise returns.
    /// </summary>
    internal static unsafe int cu(KnitroSolver* a, int status)
    {
        if (status <= -200)
        {
            // Statuses -200 to -202 take the else branch. Below -202 only -503 and -300 get their
            // own messages, and every other path out of this block reaches the final slvNoSoln
            // call; for example -250 gives slvNoSoln and -300 gives slvObjUnbounded.
            if (status < -202)
            {
                switch (status)
                {
                    case -503:
                        {
                            Mpl.Run.AppException.Raise("out of memory", 0xffffffffu);
                            break;
                        }

                    case -300:
                        {
                            Mpl.Run.AppException.Raise("slvObjUnbounded", 0xffffffffu);
                            break;
                        }
                }
            }
            else
            {
                Mpl.Run.AppException.Raise("slvNoSoln", 0xffffffffu);
            }
        }
        else if (status >= -103)
        {
            // Values from -103 upward that are not listed, such as -50 or any positive status,
            // fall through to slvNoSoln, as do -104 to -199.
            switch (status)
            {
                case -103:
                    {
                        return 1;
                    }

                case -102:
                    {
                        return 1;
                    }

                case -101:
                    {
                        return 1;
                    }

                case -100:
                    {
                        return 1;
                    }

                case 0:
                    {
                        return 1;
                    }
            }
        }
        Mpl.Run.AppException.Raise("slvNoSoln", 0xffffffffu);
        return 0;
    }

    internal static unsafe double cv(KnitroSolver* a)
    {
        // Reads the absolute optimality error from the context held at offset 8.
        return KTR_get_abs_opt_error((KTR_context*)*(int*)((nint)a + 8));
    }

    /// <summary>
    /// Allocates a GCHandle with no target and stores its value in the first four bytes of a. cy
    /// and cz depend on this slot, and cx must be the last call because it frees the handle.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe g* cw(g* a)
    {
        var num = (IntPtr)GCHandle.Alloc((object)null);
        *(int*)a = (int)num.ToPointer();
        return a;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void cx(g* a)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        // After freeing, the slot is zeroed to mark the handle as released.
        gCHandle.Free();
        *(int*)a = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe g* cy(g* a, ModelEvaluator t)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        // Only the target is replaced; the handle value in the slot is unchanged, so other holders
        // of the same g see the new evaluator.
        gCHandle.Target = t;
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe ModelEvaluator cz(g* a)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        // The cast throws InvalidCastException if something other than a ModelEvaluator was
        // stored.
        return (ModelEvaluator)gCHandle.Target;
    }

    /// <summary>
    /// Same allocate, set, get and free pattern as cw through cz, but the h slot holds a
    /// ModelAnalyzer.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe h* da(h* a)
    {
        var num = (IntPtr)GCHandle.Alloc((object)null);
        *(int*)a = (int)num.ToPointer();
        return a;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void db(h* a)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        gCHandle.Free();
        *(int*)a = 0;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe h* dc(h* a, ModelAnalyzer t)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        gCHandle.Target = t;
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe ModelAnalyzer dd(h* a)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        return (ModelAnalyzer)gCHandle.Target;
    }

    internal static unsafe j* de(j* a, uint n)
    {
        uint num;
        // Turns an element count into n*8 bytes for gc. Counts above 536870911 would overflow 32
        // bits, so they become uint.MaxValue instead of wrapping: n = 3 passes 24, while n =
        // 536870912 passes 4294967295 rather than 0.
        if (n <= 536870911)
        {
            num = n<<3;
        }
        else
        {
            num = uint.MaxValue;
        }
        *(int*)a = (int)gc(num);
        return a;
    }

    internal static unsafe void df(j* a)
    {
        // Hands the pointer stored in the first four bytes of a to gb.
        gb((void*)*(int*)a);
    }

    internal static unsafe k* dg(k* a, uint n)
    {
        uint num;
        // Four-byte variant of de: n*4 bytes, clamped to uint.MaxValue when n exceeds 1073741823,
        // which would otherwise wrap (1073741824*4 is 0 in 32 bits).
        if (n <= 1073741823)
        {
            num = n<<2;
        }
        else
        {
            num = uint.MaxValue;
        }
        *(int*)a = (int)gc(num);
        return a;
    }

    internal static unsafe void dh(k* a)
    {
        gb((void*)*(int*)a);
    }


    internal static double abs(double _X)
    {
        return Math.Abs(_X);
    }

    /// <summary>
    /// Computes the Euclidean norm of n values without overflow or underflow. Each entry falls into
    /// a small group (at most rdwarf), a mid group, or a large group (at least rgiant/n). Mid
    /// squares are summed directly, while the small and large groups each keep a running maximum
    /// and a sum of squares scaled by it.
    /// </summary>
    internal static unsafe double enorm_(int* n, double* x)
    {
        const double rdwarf = 3.834E-20;
        const double rgiant = 1.304E+19;

        // Shifting the pointer lets x[1]..x[n] address the caller's x[0]..x[n-1].
        x--;
        double value = 0.0;
        double largeSum = 0.0;
        double midSum = 0.0;
        double smallSum = 0.0;
        double largeMax = 0.0;
        double smallMax = 0.0;
        int count = *n;
        // The upper bound of the mid range shrinks with n, so adding n mid-range squares cannot
        // overflow. With n = 0 the division gives an infinite double and the loop is skipped, so
        // the result is 0.
        double agiant = rgiant / count;

        if (1 <= count)
        {
            for (int i = 1; i <= count; i++)
            {
                double xabs = Math.Abs(x[i]);
                double ratio;
                if (xabs > rdwarf && xabs < agiant)
                {
                    midSum = xabs * xabs + midSum;
                }
                else if (xabs <= rdwarf)
                {
                    // Zero entries are skipped. The first non-zero small value takes the else
                    // branch because smallMax starts at 0, which makes smallSum 1.
                    if (xabs <= smallMax)
                    {
                        if (xabs != 0.0)
                        {
                            ratio = xabs / smallMax;
                            smallSum = ratio * ratio + smallSum;
                        }
                    }
                    else
                    {
                        // A new maximum rescales the existing sum: with smallMax = 1e-21 and xabs
                        // = 2e-21, smallSum 1 becomes 0.25*1 + 1 = 1.25.
                        ratio = smallMax / xabs;
                        smallSum = ratio * ratio * smallSum + 1.0;
                        smallMax = xabs;
                    }
                }
                else if (xabs <= largeMax)
                {
                    ratio = xabs / largeMax;
                    largeSum = ratio * ratio + largeSum;
                }
                else
                {
                    ratio = largeMax / xabs;
                    largeSum = ratio * ratio * largeSum + 1.0;
                    largeMax = xabs;
                }
            }

            // Once any large entry exists, small entries are ignored and the mid sum is rescaled
            // by largeMax before the two are combined.
            if (largeSum != 0.0)
            {
                return Math.Sqrt(midSum / largeMax / largeMax + largeSum) * largeMax;
            }

            // With only mid and small entries the two scaled sums are mixed. For x = {3, 4},
            // midSum = 25 and smallMax = 0, so the first formula gives sqrt(25) = 5.
            if (midSum != 0.0)
            {
                if (midSum >= smallMax)
                {
                    value = Math.Sqrt((smallMax * smallSum * (smallMax / midSum) + 1.0) * midSum);
                }

                if (midSum < smallMax)
                {
                    value = Math.Sqrt((midSum / smallMax + smallMax * smallSum) * smallMax);
                }

                return value;
            }
        }

        // Reached when every entry is small or zero, or when n is below 1; an all-zero vector
        // gives 0.
        value = Math.Sqrt(smallSum) * smallMax;
        return value;
    }

    /// <summary>
    /// Takes an n by n column-major matrix r (leading dimension ldr) whose upper triangle holds a
    /// triangular factor, plus a column permutation ipvt, a diagonal diag and a vector qtb. It
    /// folds diag into the factor with Givens rotations and back-solves for x. The caller's upper
    /// triangle and diagonal of r are left intact. The strict lower triangle receives the new
    /// factor and sdiag its diagonal. wa is scratch of length n, and the return value is always 0.
    /// </summary>
    internal static unsafe int qrsolv_(int* n, double* r, int* ldr, int* ipvt, double* diag, double* qtb, double* x, double* sdiag, double* wa)
    {
        wa--;
        sdiag--;
        x--;
        qtb--;
        diag--;
        ipvt--;
        int ld = *ldr;
        // These offsets let r[i + j*ld] address element (i, j) with 1-based indices, matching the
        // other shifted arrays.
        r -= 1 + ld;

        int count = *n;
        for (int j = 1; j <= count; j++)
        {
            int rows = *n;
            // Row j of the upper triangle is copied into column j below the diagonal, so the
            // rotations work on this copy; the diagonal is saved in x and qtb is copied to wa.
            for (int i = j; i <= rows; i++)
            {
                r[i + j * ld] = r[j + i * ld];
            }

            x[j] = r[j + j * ld];
            wa[j] = qtb[j];
        }

        count = *n;
        for (int j = 1; j <= count; j++)
        {
            int l = ipvt[j];
            // When the diagonal entry for pivot column l is 0 there is nothing to eliminate, and
            // only the bookkeeping at the end of the loop runs.
            if (diag[l] != 0.0)
            {
                int last = *n;
                for (int k = j; k <= last; k++)
                {
                    sdiag[k] = 0.0;
                }

                sdiag[j] = diag[l];
                double qtbpj = 0.0;
                last = *n;
                for (int k = j; k <= last; k++)
                {
                    if (sdiag[k] == 0.0)
                    {
                        continue;
                    }

                    double sin;
                    double cos;
                    // The rotation is built from whichever of tangent or cotangent has magnitude
                    // at most 1; 0.5/sqrt(t*t/4 + 1/4) equals 1/sqrt(1 + t*t). For r = 3 and sdiag
                    // = 4 the cotangent branch gives cotan 0.75, sin 0.8 and cos 0.6, and the new
                    // diagonal is 4*0.8 + 0.6*3 = 5.
                    if (Math.Abs(r[k + k * ld]) >= Math.Abs(sdiag[k]))
                    {
                        double tan = sdiag[k] / r[k + k * ld];
                        cos = 0.5 / Math.Sqrt(tan * tan * 0.25 + 0.25);
                        sin = tan * cos;
                    }
                    else
                    {
                        double cotan = r[k + k * ld] / sdiag[k];
                        sin = 0.5 / Math.Sqrt(cotan * cotan * 0.25 + 0.25);
                        cos = sin * cotan;
                    }

                    r[k + k * ld] = sdiag[k] * sin + cos * r[k + k * ld];
                    // The same rotation is applied to the right-hand side, pairing wa[k] with the
                    // extra element qtbpj, which starts at 0 for each appended row.
                    double temp = sin * qtbpj + cos * wa[k];
                    qtbpj = cos * qtbpj - sin * wa[k];
                    wa[k] = temp;

                    int rows = *n;
                    // The rest of column k of the lower copy is rotated together with the
                    // remaining entries of the appended row.
                    for (int i = k + 1; i <= rows; i++)
                    {
                        temp = r[i + k * ld] * cos + sdiag[i] * sin;
                        sdiag[i] = sdiag[i] * cos - r[i + k * ld] * sin;
                        r[i + k * ld] = temp;
                    }
                }
            }

            // The transformed diagonal goes to sdiag, and the caller's diagonal of r is restored
            // from x.
            sdiag[j] = r[j + j * ld];
            r[j + j * ld] = x[j];
        }

        int nsing = *n;
        int total = nsing;
        for (int j = 1; j <= total; j++)
        {
            // From the first zero in sdiag onward the system is treated as singular. nsing becomes
            // the number of leading non-zero diagonals, and every later wa entry is set to 0; for
            // n = 3 and sdiag = {2, 0, 5}, nsing = 1 and wa[2] = wa[3] = 0.
            if (sdiag[j] == 0.0 && nsing == *n)
            {
                nsing = j - 1;
            }

            if (nsing < *n)
            {
                wa[j] = 0.0;
            }
        }

        if (nsing >= 1)
        {
            // Back-substitution over the leading nsing rows, reading the factor from the
            // lower-triangle copy.
            for (int j = nsing; j >= 1; j--)
            {
                double sum = 0.0;
                for (int i = j + 1; i <= nsing; i++)
                {
                    sum = wa[i] * r[i + j * ld] + sum;
                }

                wa[j] = (wa[j] - sum) / sdiag[j];
            }
        }

        count = *n;
        for (int j = 1; j <= count; j++)
        {
            // Undoes the permutation: the j-th solved component belongs to original column
            // ipvt[j].
            x[ipvt[j]] = wa[j];
        }

        return 0;
    }

    internal static unsafe void di(Mutex.Lock* a)
    {
        // Releases the critical section whose address is held in the lock's first four bytes;
        // under Win32 rules only the thread that entered it may leave it, once per entry.
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)*(int*)a);
    }

    /// <summary>
    /// Prepares a LevmarSolver run. The evaluator writes its initial guess into the buffer at
    /// offset 24, the byte at offset 4 records is_minerr, and the best sum at offset 8 is reset to
    /// 1e307 so that dp records the first evaluated point.
    /// </summary>
    internal static unsafe void dm(LevmarSolver* a, [MarshalAs(UnmanagedType.U1)] bool is_minerr)
    {
        bool b = true;
        cz((g*)a).get_iguess((double*)*(int*)((nint)a + 24));
        *(bool*)((nint)a + 4) = is_minerr;
        *(double*)((nint)a + 8) = 1e+307;
        if (is_minerr == b)
        {
            var num = cz((g*)a).m_nvars;
            // When tracking the minimum, the old buffer at offset 28 is passed to gb and a new one
            // of m_nvars doubles comes from gc. With zero variables the slot becomes null, and
            // counts outside 0 to 536870911 become -1, which gc receives as uint.MaxValue.
            gb((void*)*(int*)((nint)a + 28));
            double* num3;
            if (num != 0)
            {
                int num2;
                if ((uint)num <= 536870911)
                {
                    num2 = (int)((long)num << 3);
                }
                else
                {
                    num2 = -1;
                }

                num3 = (double*)gc((uint)num2);
            }
            else
            {
                num3 = null;
            }

            *(int*)((nint)a + 28) = (int)num3;
        }
    }

    /// <summary>
    /// Keeps the best point seen. When the sum of squares of cvals is strictly below the stored
    /// best, it becomes the new best and vars is copied to the buffer at offset 28; an equal sum
    /// keeps the earlier point.
    /// </summary>
    internal static unsafe void dp(LevmarSolver* a, double* cvals, double* vars)
    {
        var num = cz((g*)a).sum_squares(cvals, cz((g*)a).m_nconstr);
        if (num < *(double*)((nint)a + 8))
        {
            *(double*)((nint)a + 8) = num;
            var num2 = (double*)*(int*)((nint)a + 28);
            cz((g*)a).copy(vars, num2, cz((g*)a).m_nvars);
        }
    }

    /// <summary>
    /// Residual callback whose callerID is the LevmarSolver. It fills fvec with constraint values,
    /// turns one-sided constraints into penalties that are 0 when satisfied, pads with zeros up to
    /// m_nvars entries, optionally records the best point, and always returns 0.
    /// </summary>
    internal static unsafe int lmdif_fcn(int* m, int* n, double* x, double* fvec, int* iflag, void* callerID)
    {
        int num = cz((g*)callerID).m_nvars;
        var num2 = cz((g*)callerID).m_nconstr;
        var b1 = cz((g*)callerID).eval_constraints(x, fvec);
        // When evaluation fails, sense codes 69 and 76 get +1e30 and sense 71 gets -1e30; entries
        // with other sense codes keep whatever eval_constraints left.
        if (!b1)
        {
            var num3 = 0;
            if (0 < num2)
            {
                do
                {
                    var constraint_sense = cz((g*)callerID).get_constraint_sense(num3);
                    switch (constraint_sense)
                    {
                        case 69:
                            {
                                *(double*)(num3 * 8 + (nint)fvec) = 1.0E+30;
                                num3++;
                                continue;
                            }
                        case 71:
                            {
                                *(double*)(num3 * 8 + (nint)fvec) = -1.0E+30;
                                num3++;
                                continue;
                            }
                        case 76:
                            {
                                *(double*)(num3 * 8 + (nint)fvec) = 1.0E+30;
                                num3++;
                                continue;
                            }
                    }

                    num3++;
                } while (num3 < num2);
            }
        }

        var num4 = 0;
        if (0 < num2)
        {
            do
            {
                var constraint_sense2 = cz((g*)callerID).get_constraint_sense(num4);
                switch (constraint_sense2)
                {
                    // For sense 71 only negative values count as violations, so 0.3 becomes 0
                    // while -0.3 stays; sense 76 is the mirror case and clamps negative values.
                    // Penalties of ±1e30 set above survive this step.
                    case 71:
                        {
                            if (*(double*)(num4 * 8 + (nint)fvec) > 0.0)
                            {
                                *(double*)(num4 * 8 + (nint)fvec) = 0.0;
                            }
                            break;
                        }

                    case 76:
                        {
                            if (*(double*)(num4 * 8 + (nint)fvec) < 0.0)
                            {
                                *(double*)(num4 * 8 + (nint)fvec) = 0.0;
                            }
                            break;
                        }
                }

                num4++;
            } while (num4 < num2);
        }

        // With fewer constraints than variables, entries m_nconstr to m_nvars-1 are zeroed, so
        // fvec must hold at least the larger of the two counts.
        if (num2 < num)
        {
            var num5 = num2;
            do
            {
                *(double*)(num5 * 8 + (nint)fvec) = 0.0;
                num5++;
            } while (num5 < num);
        }

        // The byte at offset 4 is the is_minerr flag stored by dm; the best point is tracked only
        // when it is set.
        if (*(byte*)((nint)callerID + 4) == 1)
        {
            dp((LevmarSolver*)callerID, fvec, x);
        }

        return 0;
    }

    /// <summary>
    /// Checks the initial-guess buffer at offset 24 against every constraint, using the tolerance
    /// at offset 16, and returns false at the first failed evaluation or violation. With tolerance
    /// 1e-6, sense 71 at -2e-6 fails, sense 76 at 5e-7 passes, and sense 69 fails once |value|
    /// exceeds 1e-6. Other sense codes are not checked.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dq(LevmarSolver* a, double* cvals)
    {
        var b1 = cz((g*)a).eval_constraints((double*)*(int*)((nint)a + 24), cvals);
        if (!b1)
        {
            return false;
        }

        var num = 0;
        if (0 < cz((g*)a).m_nconstr)
        {
            do
            {
                var constraint_sense = cz((g*)a).get_constraint_sense(num);
                switch (constraint_sense)
                {
                    case 69:
                        {
                            if (Math.Abs(*(double*)(num * 8 + (nint)cvals)) > *(double*)((nint)a + 16))
                            {
                                return false;
                            }

                            break;
                        }

                    case 71:
                        {
                            if (*(double*)(num * 8 + (nint)cvals) < -*(double*)((nint)a + 16))
                            {
                                return false;
                            }

                            break;
                        }

                    case 76:
                        {
                            if (*(double*)(num * 8 + (nint)cvals) > *(double*)((nint)a + 16))
                            {
                                return false;
                            }

                            break;
                        }
                }

                num++;
            } while (num < cz((g*)a).m_nconstr);
        }

        return true;
    }

    /// <summary>
    /// Raises _X to an integer power by repeated squaring over the bits of |_Y|, then takes the
    /// reciprocal for negative _Y. dr(2, 5) walks bits 101 to get 2 and then 2*16 = 32; dr(2, -2)
    /// gives 0.25; _Y = 0 returns 1.
    /// </summary>
    internal static double dr(double _X, int _Y)
    {
        uint num;
        if (_Y >= 0)
        {
            num = (uint)_Y;
        }
        else
        {
            num = (uint)(-_Y);
        }

        var num2 = 1.0;
        while (true)
        {
            if ((num & 1) != 0)
            {
                num2 *= _X;
            }

            num >>= 1;
            if (num == 0)
            {
                break;
            }
            _X = _X * _X;
        }
        double result;
        if (_Y < 0)
        {
            result = 1 / num2;
        }
        else
        {
            result = num2;
        }

        return result;
    }

    /// <summary>
    /// An object[] of exactly n elements is returned as is, and one of any other length leads to
    /// Raise with slvBadIguess. Any non-array value, including null, is wrapped in a one-element
    /// array.
    /// </summary>
    internal static object[] dt(int n, object v)
    {
        var array = v as object[];
        if (array != null)
        {
            if (array.Length == n)
            {
                return array;
            }

            Mpl.Run.AppException.Raise("slvBadIguess", 0xffffffffu);
        }

        return new[]
        {
            v
        };
    }

    /// <summary>
    /// Same lookup as cz; dx below mirrors dd for the h slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe ModelEvaluator dw(g* a)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        return (ModelEvaluator)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe ModelAnalyzer dx(h* a)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        return (ModelAnalyzer)gCHandle.Target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool dy()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }

        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }

        return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }

    /// <summary>
    /// Used when cleanup after a load failure itself throws, so both the original and the cleanup
    /// exception are reported.
    /// </summary>
    internal static void dz(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException(
            "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n",
            innerException, nestedException);
    }

    /// <summary>
    /// Both ea overloads always throw; fg uses the two-argument form with the stored stage message
    /// and the caught exception.
    /// </summary>
    internal static void ea(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ea(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    internal static void eb(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Rebuilds a Guid from the native layout: a four-byte value at offset 0, two-byte values at 4
    /// and 6, then single bytes at 8 through 15.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Guid ec(_GUID* guid)
    {
        var guid2 = new Guid(*(int*)guid, *(short*)((nint)guid + 4), *(short*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9),
            *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14),
            *(byte*)((nint)guid + 15));
        return guid2;
    }

    [SecuritySafeCritical]
    internal static unsafe int ef(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ei()
    {
        return eg() && !bs ||
               eh() && !bu && __native_startup_state == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ej()
    {
        return bt;
    }

    /// <summary>
    /// el through er each reset one static to zero; em in particular rearms the once-only guard in
    /// fc.
    /// </summary>
    internal static void el()
    {
        bk = 0 ;
    }

    internal static void em()
    {
        ba = 0;
    }

    internal static void en()
    {
        bf = false;
    }

    internal static void eo()
    {
        bn = (global::d.Progress.State)0;
    }

    internal static void ep()
    {
        bi = (global::d.Progress.State)0;
    }

    internal static void eq()
    {
        bq = (global::d.Progress.State)0;
    }

    internal static void er()
    {
        bd = (global::d.Progress.State)0;
    }

    [SecurityCritical]
    internal static unsafe void et(LanguageSupport* a)
    {
        // Stores this stage's failure text before ek runs, so if ek throws, fg's catch reads this
        // message through fk.
        fj((q*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ek();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void ex(LanguageSupport* a)
    {
        // Updates the stage message, then attaches fc as the unload handler.
        fj((q*)a, "The C++ module failed to load during registration for the unload events.\n");
        eb(fc);
    }

    [SecurityCritical]
    internal static void ez()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears bs. _cexit runs only while bz is set, after which the startup
    /// state returns to 0 and bz is cleared, so a repeat call skips it. bu is cleared on every
    /// call.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int fa(void* cookie)
    {
        _exit_callback();
        bs = false;
        if (bz)
        {
            _cexit();
            __native_startup_state = (__enative_startup_state)0;
            bz = false;
        }

        bu = false ;
        return 0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [PrePrepareMethod]
    internal static void fc(object source, EventArgs arguments)
    {
        // Only when bk is non-zero, and only for the first caller that swaps ba from 0 to 1, are
        // bv decremented and ez run; fb follows only if the decrement reached 0.
        if (bk != 0 && Interlocked.Exchange(ref ba, 1) == 0)
        {
            var num = Interlocked.Decrement(ref bv) == 0;
            ez();
            if (num)
            {
                fb();
            }
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void fd(LanguageSupport* a, Exception innerException)
    {
        // Undoes the count taken in fg after a failed load, with the same steps as fc but without
        // its guard; if that cleanup throws, dz reports both exceptions.
        try
        {
            var flag = Interlocked.Decrement(ref bv) == 0;
            ez();
            if (flag)
            {
                fb();
            }
        }
        catch (Exception innerException2)
        {
            dz(innerException, innerException2);
        }
    }

    [SecurityCritical]
    internal static unsafe LanguageSupport* fe(LanguageSupport* a)
    {
        // Allocates the message handle inside LanguageSupport; ff frees it and must be called
        // last.
        fh((q*)a);
        return a;
    }

    [SecurityCritical]
    internal static unsafe void ff(LanguageSupport* a)
    {
        fi((q*)a);
    }

    /// <summary>
    /// Load sequence: store the generic failure message, increment bv, then call ey. On any
    /// exception the increment is undone through fd only if it happened, and ea throws
    /// ModuleLoadException with the message of the last stage that stored one.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void fg(LanguageSupport* a)
    {
        var flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            fj((q*)a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // An empty try with the increment in its finally, inside a constrained region, keeps a
            // thread abort from landing between the increment and setting flag, so fd decrements
            // exactly once.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref bv);
                flag = true;
            }
            ey(a);
        }
        catch (Exception ex)
        {
            if (flag)
            {
                fd(a, ex);
            }
            ea(fk((q*)a), ex);
        }
    }

    /// <summary>
    /// Same handle slot pattern as cw, here holding the stage message string.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe q* fh(q* a)
    {
        var num = (IntPtr)GCHandle.Alloc((object)null);
        *(int*)a = (int)num.ToPointer();
        return a;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void fi(q* a)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        gCHandle.Free();
        *(int*)a = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe q* fj(q* a, string t)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        gCHandle.Target = t;
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe string fk(q* a)
    {
        var num = new IntPtr(*(int*)a);
        var gCHandle = (GCHandle)num;
        // A handle whose target was never set yields null.
        return (string)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType fl()
    {
        // When cg is set, the handle is returned boxed as a GCHandle value; otherwise the result
        // is null.
        if (cg != null)
        {
            var num = new IntPtr(cg);
            return (ValueType)GCHandle.FromIntPtr(num);
        }

        return null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void fm(object value)
    {
        cg = null;
        fn(value);
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fq()
    {
        int num;
        // fq reports whether fo currently returns an object, and the lock helpers below rely on it
        // to tell whether the lock exists.
        if (fo() == null)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }

        return (byte)num != 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void fr()
    {
        // Takes a reference to the shared lock object: if none exists, one is created through fm
        // and the count restarts at 0, then the count is incremented. fs drops a reference and
        // calls fp at 0, so calls must pair.
        if (!fq())
        {
            fm(new object());
            ch = 0;
        }
        ch++;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void fs()
    {
        ch--;
        if (ch == 0)
        {
            fp();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ft()
    {
        // Must be matched by fu on the same thread.
        Monitor.Enter(fo());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void fu()
    {
        Monitor.Exit(fo());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fv()
    {
        var result = false;
        // Locks only if the lock object exists and reports whether it did, so the caller knows
        // whether to call fw afterwards.
        if (fq())
        {
            ft();
            result = true;
        }

        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fw()
    {
        var result = false;
        if (fq())
        {
            fu();
            result = true;
        }

        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fx()
    {
        // Takes a lock reference, then reports whether the lock object is now available.
        fr();
        return fq();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void fy()
    {
        fs();
    }

    /// <summary>
    /// Appends func to an exit list made of encoded begin and end pointers and a capacity in
    /// four-byte slots. Returns 0 when func was stored. Returns -1 for a null func, when no lock
    /// object exists, or when memory for growth could not be obtained.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size,
        delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        var flag = true;
        delegate*<void> registered = null;
        if (func == null)
        {
            return -1;
        }

        if (fv() == flag)
        {
            try
            {
                try
                {
                    var begin = (delegate*<void>*)DecodePointer((void*)*__ponexitbegin_e);
                    var end = (delegate*<void>*)DecodePointer((void*)*__ponexitend_e);
                    // Bytes in use between begin and end; divided by 4 this is the number of
                    // stored entries.
                    var used = (int)((nint)end - (nint)begin);
                    // The list is full once the entry count reaches the capacity: capacity 32 with
                    // 128 bytes used gives 31 < 32, so it grows.
                    if (*__pexit_list_size - 1u < (uint)used >> 2)
                    {
                        try
                        {
                            // The byte size grows by itself, capped at 2048 bytes, and the slot
                            // count by the matching amount. 32 slots (128 bytes) become 256 bytes
                            // and 64 slots; 1024 slots (4096 bytes) become 6144 bytes and 1536
                            // slots.
                            uint size = *__pexit_list_size * 4u;
                            uint grow = size < 2048u ? size : 2048u;
                            var block = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(size + grow)));
                            // end is recomputed from the byte offset because the reallocated block
                            // may have moved.
                            end = (delegate*<void>*)((nint)block.ToPointer() + used);
                            begin = (delegate*<void>*)block.ToPointer();
                            uint count = *__pexit_list_size;
                            uint extra = 512u < count ? 512u : count;
                            *__pexit_list_size = count + extra;
                        }
                        catch (OutOfMemoryException)
                        {
                            // If the large request fails, room for just two more entries is tried
                            // before giving up.
                            var block = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4u + 8u)));
                            end = (delegate*<void>*)((nint)block.ToPointer() - (nint)begin + (nint)end);
                            begin = (delegate*<void>*)block.ToPointer();
                            *__pexit_list_size += 2;
                        }
                    }

                    *end = func;
                    // end moves one four-byte slot forward, and registered marks success; both
                    // pointers are re-encoded before being written back.
                    end = (delegate*<void>*)((nint)end + 4);
                    registered = func;
                    *__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
                    *__ponexitend_e = (delegate*<void>*)EncodePointer(end);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                // The monitor taken by fv is released even if the append throws.
                fw();
            }

            // An OutOfMemoryException swallowed above leaves registered null, so the call reports
            // -1.
            if (registered != null)
            {
                return 0;
            }
        }

        return -1;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        var flag = true;
        var result = 0;
        if (fx()  == flag)
        {
            var intPtr = Marshal.AllocHGlobal(128);
            ce = (delegate*<void>*) EncodePointer(intPtr.ToPointer());
            cf = ce;
            cd = 32u;
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Same setup for the app-domain list, but it returns 1 even when the lock object is
    /// unavailable and nothing was set up.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        var flag = true;
        if (fx() == flag)
        {
            var intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*) EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }

        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle fz()
    {
        // Handle of the module that defines ThisModule; ga resolves tokens against it.
        var method = typeof (ThisModule).Module.ModuleHandle;
        return method;
    }

    /// <summary>
    /// Treats the value of methodToken as a metadata method token, resolves it in that module, and
    /// returns the method's native entry point as a function pointer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ga(delegate*<void*> methodToken)
    {
        var methodHandle = fz();
        var methodHandle2 = methodHandle.ResolveMethodHandle((int)methodToken);
        var functionPointer = methodHandle2.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
