// The allocator, lock and random-number calls of Module1's native glue, in managed form. The
// solver structures keep buffer addresses in 32-bit slots (LevmarSolver at 24 and 28, the j/k
// holders), so on 64-bit Linux gc takes its blocks from the low 2 GB (mmap MAP_32BIT); a 32-bit
// process uses the process heap as before.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    [DllImport("libc", EntryPoint = "mmap")] static extern IntPtr mmap_(IntPtr addr, UIntPtr len, int prot, int flags, int fd, IntPtr off);
    [DllImport("libc", EntryPoint = "munmap")] static extern int munmap_(IntPtr addr, UIntPtr len);

    static readonly Dictionary<long, uint> s_low = new Dictionary<long, uint>();
    static bool LowMap { get { return IntPtr.Size == 8 && Environment.OSVersion.Platform == PlatformID.Unix; } }

    // operator new: null when the block cannot be had.
    internal static unsafe void* gc(uint size)
    {
        if (!LowMap) return Marshal.AllocHGlobal(new IntPtr(size)).ToPointer();
        // PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT
        IntPtr p = mmap_(IntPtr.Zero, new UIntPtr(Math.Max(size, 1u)), 3, 0x02 | 0x20 | 0x40, -1, IntPtr.Zero);
        if (p == new IntPtr(-1)) return null;
        lock (s_low) s_low[(long)p] = Math.Max(size, 1u);
        return p.ToPointer();
    }

    // operator delete; null is ignored.
    internal static unsafe void gb(void* p)
    {
        if (p == null) return;
        if (!LowMap) { Marshal.FreeHGlobal((IntPtr)p); return; }
        uint size;
        lock (s_low) { if (!s_low.TryGetValue((long)p, out size)) return; s_low.Remove((long)p); }
        munmap_((IntPtr)p, new UIntPtr(size));
    }

    static Exception NativeLayout() { return new PlatformNotSupportedException("native critical section"); }
    internal static unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* cs) { throw NativeLayout(); }

    // The C runtime's rand() behind its state ci: 15-bit values, 0..32767, from seed 1.
    internal static readonly Random ci = new Random(1);
    internal static int randno(Random state) { return state.Next(32768); }
}
