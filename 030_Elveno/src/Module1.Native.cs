using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.InteropServices;
using Elveno;

/// <summary>
/// The MKL, allocator and Win32 calls that Module1's native glue makes, in managed form: the
/// allocator and lock calls only serve the 32-bit layout of eigenvec and MakeMatrix, which Matrix
/// does not take here. FindIndices' result list keeps its matches in a managed list behind an int
/// handle (kg, ke, TakeIndices), so it runs in a 64-bit process.
/// </summary>
internal partial class Module1
{
    static Exception NativeLayout() { return new PlatformNotSupportedException("native 32-bit matrix layout"); }

    internal unsafe static void* np(ImcAllocator* a, uint size) { return (void*)Marshal.AllocHGlobal((int)size); }
    internal unsafe static void no(ImcAllocator* a, uint size) { throw NativeLayout(); }
    internal unsafe static void nn(ImcAllocator* a) { throw NativeLayout(); }
    internal unsafe static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* cs) { throw NativeLayout(); }
    internal unsafe static void MKL_free(void* p) { Marshal.FreeHGlobal((IntPtr)p); }

    // The thread count that MKL gets: one per processor; MathNet's managed provider takes it.
    internal static int nq() { return Environment.ProcessorCount; }
    internal static void MKL_Set_Num_Threads(int n) { MathNet.Numerics.Control.MaxDegreeOfParallelism = n; }
    internal static void MKL_Set_Dynamic(int on) { if (on != 0) MathNet.Numerics.Control.UseMultiThreading(); }
    internal static void MKL_Free_Buffers() { MathNet.Numerics.Control.FreeResources(); }

    static readonly Dictionary<int, List<int>> s_indices = new Dictionary<int, List<int>>();
    static int s_nextIndices;

    // A new match list for res; the int that FindIndices keeps at offset 8 is its handle.
    internal unsafe static int kg(indicesList* res, int capacity)
    {
        lock (s_indices) {
            s_indices[++s_nextIndices] = new List<int>(2 * capacity);
            return s_nextIndices;
        }
    }

    internal unsafe static void ke(indicesList* res, int i, int j)
    {
        lock (s_indices) {
            List<int> l = s_indices[res->buffer];
            l.Add(i);
            l.Add(j);
        }
        res->count++;
    }

    // The (first, second) index pairs found, in order; frees the handle.
    internal unsafe static List<int> TakeIndices(indicesList* res)
    {
        lock (s_indices) {
            List<int> l;
            if (!s_indices.TryGetValue(res->buffer, out l)) return new List<int>();
            s_indices.Remove(res->buffer);
            return l;
        }
    }

    /// <summary>
    /// Inverse iteration for the eigenvector of the n x n matrix whose columns the row pointers
    /// give, at eigenvalue re + i im: 0 and the vector in vr, vi; 1 when singular; 2 when it does
    /// not converge.
    /// </summary>
    internal unsafe static int invit(EfiCallContext* cc, double** realRows, double** imagRows, double re, double im, int n, int stride, double* vr, double* vi)
    {
        Complex[,] a = new Complex[n, n];
        for (int i = 0; i < n; i++)
            for (int j = 0; j < n; j++)
                a[i, j] = new Complex(realRows == null ? 0.0 : realRows[j][i], imagRows == null ? 0.0 : imagRows[j][i]);
        Complex[] v;
        int status = Linalg.InverseIteration(a, new Complex(re, im), out v);
        for (int i = 0; status == 0 && i < n; i++) {
            vr[i] = v[i].Real;
            vi[i] = v[i].Imaginary;
        }
        return status;
    }
}
