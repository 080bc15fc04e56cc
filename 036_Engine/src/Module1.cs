using System.Runtime.InteropServices;
using utl;

/// <summary>
/// Native glue of this part: the shared timer that Engine.Timing creates on first use, kept in
/// unmanaged memory and run by the managed utl.PerformanceTimer.
/// </summary>
internal partial class Module1
{
    // Bit 1 set: bt holds the timer.
    internal static uint ca;
    internal unsafe static PerformanceTimer* bt;

    internal unsafe static void* @new(int size)
    {
        return (void*)Marshal.AllocHGlobal(size);
    }

    internal unsafe static void delete(void* p)
    {
        Marshal.FreeHGlobal((System.IntPtr)p);
    }

    internal unsafe static PerformanceTimer* hf(PerformanceTimer* p)
    {
        return PerformanceTimer.Init(p);
    }

    internal unsafe static double hg(PerformanceTimer* p)
    {
        return p->Elapsed();
    }

    internal unsafe static void hh(PerformanceTimer* p)
    {
        p->Start();
    }

    internal unsafe static void hi(PerformanceTimer* p)
    {
        p->Stop();
    }

    internal unsafe static void hj(PerformanceTimer* p)
    {
        p->Reset();
    }
}
