// The C runtime start-up and exit state that Module1's module-load glue (fg, fc, fa, _atexit_helper)
// reads: the fewest members that let it compile. Nothing in the solver runs this glue.
using System;
using System.Runtime.InteropServices;

internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }

internal sealed class ThisModule { }

internal partial class Module1
{
    internal static int bv;
    internal static bool bs, bt, bu, bz;
    internal static uint __native_dllmain_reason = uint.MaxValue, __native_vcclrit_reason = uint.MaxValue, cd;
    internal static __enative_startup_state __native_startup_state;
    internal static unsafe delegate*<void>* ce, cf;

    internal static bool eg() { return false; }
    internal static bool eh() { return false; }
    internal static void ek() { }
    internal static unsafe void ey(LanguageSupport* a) { }
    internal static void fb() { }
    internal static void _exit_callback() { }
    internal static void _app_exit_callback() { }
    internal static void _cexit() { }

    // The module lock object behind the GCHandle that cg holds (fl, fm, fq).
    internal static unsafe object fo() { return cg == null ? null : GCHandle.FromIntPtr((IntPtr)cg).Target; }
    internal static unsafe void fn(object v) { cg = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(v)); }
    internal static unsafe void fp() { if (cg != null) { GCHandle.FromIntPtr((IntPtr)cg).Free(); cg = null; } }
}
