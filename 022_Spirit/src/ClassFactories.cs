/*
 * Two COM class factories hand out application automation objects to out-of-process clients. Each
 * CreateInstance refuses aggregation and checks the requested id against a fixed list. On a match
 * it wraps a fresh CMathcadPrimeApplication in Application or ApplicationObsolete and returns its
 * IMathcadPrimeApplication interface pointer; any other id raises E_NOINTERFACE. The two factories
 * differ only in the ids they accept and in the wrapper type and constructor argument they use.
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// Class factory creating application automation objects for COM clients.
    /// </summary>
    internal class MathcadPrimeClassFactory : IClassFactory
    {
        public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            // C# requires the out parameter to be assigned, and the compiler cannot tell that
            // ThrowExceptionForHR never returns for a failure code.
            ppvObject = IntPtr.Zero;

            if (pUnkOuter != IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(ComInteropEnums.CLASS_E_NOAGGREGATION);
            }

            // IDispatch and IUnknown are accepted too, but every match returns the same
            // IMathcadPrimeApplication pointer, never one made for the exact id asked for.
            if (riid == new Guid("A027C8B4-F77A-4b1e-BE41-8B76FC865F25") // IID_IMathcadPrimeApplication
             || riid == new Guid("A297208B-C701-4a2a-85B9-FCEC8115F0C6") // IID_IMathcadPrimeApplication2
             || riid == new Guid("A010504B-2FE6-402E-AD27-E24A8DE5C467") // IID_IMathcadPrimeApplication3
             || riid == new Guid("A00E8B95-D415-433F-A04E-D298A54A7BB7")  // CLSID_CommApplication
             || riid == new Guid("00020400-0000-0000-C000-000000000046") // IDispatch
             || riid == new Guid("00000000-0000-0000-C000-000000000046")) // IUnknown
            {
                ppvObject = Marshal.GetComInterfaceForObject(new Application(new CMathcadPrimeApplication()), typeof(IMathcadPrimeApplication));
            }
            else
            {
                // ThrowExceptionForHR raises an exception for this failure code, which COM interop
                // reports back to the client as an HRESULT.
                Marshal.ThrowExceptionForHR(ComInteropEnums.E_NOINTERFACE);
            }

            return 0;
        }

        /// <summary>
        /// It reports success without counting locks, so fLock has no effect on the server's
        /// lifetime here.
        /// </summary>
        public int LockServer(bool fLock)
        {
            return 0;
        }
    }

    /// <summary>
    /// Class factory creating obsolete application automation objects for COM clients.
    /// </summary>
    internal class MathcadPrimeClassFactoryObsolete : IClassFactory
    {
        public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;

            if (pUnkOuter != IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(ComInteropEnums.CLASS_E_NOAGGREGATION);
            }

            if (riid == new Guid("A027C8B4-F77A-4b1e-BE41-8B76FC865F25") // IID_IMathcadPrimeApplication
             || riid == new Guid("A297208B-C701-4a2a-85B9-FCEC8115F0C6") // IID_IMathcadPrimeApplication2
             || riid == new Guid("A3E4E622-5CFF-4973-96EB-1E3EAB5151C8") // CLSID_PCAD_PRIME_APPLICATION_OBSOLETE
             || riid == new Guid("00020400-0000-0000-C000-000000000046") // IDispatch
             || riid == new Guid("00000000-0000-0000-C000-000000000046")) // IUnknown
            {
                // Unlike the current factory, this one builds ApplicationObsolete around
                // CMathcadPrimeApplication(false) and accepts no IMathcadPrimeApplication3 id.
                ppvObject = Marshal.GetComInterfaceForObject(new ApplicationObsolete(new CMathcadPrimeApplication(false)), typeof(IMathcadPrimeApplication));
            }
            else
            {
                Marshal.ThrowExceptionForHR(ComInteropEnums.E_NOINTERFACE);
            }

            return 0;
        }

        public int LockServer(bool fLock)
        {
            return 0;
        }
    }
}
