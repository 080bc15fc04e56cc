using System;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    // The COM plumbing that the program's class factories and its server manager use to register
    // the application class object with the OLE service control manager (Windows ole32).

    [ComImport, Guid("00000001-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClassFactory
    {
        [PreserveSig]
        int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);

        [PreserveSig]
        int LockServer(bool fLock);
    }

    public static class ComInteropEnums
    {
        public const int E_NOINTERFACE = unchecked((int)0x80004002);
        public const int CLASS_E_NOAGGREGATION = unchecked((int)0x80040110);

        [Flags]
        public enum CLSCTX : uint
        {
            CLSCTX_LOCAL_SERVER = 0x4
        }

        [Flags]
        public enum REGCLS : uint
        {
            REGCLS_MULTIPLEUSE = 1
        }
    }

    public static class ComNativeExternalApi
    {
        [DllImport("ole32.dll")]
        public static extern int CoRegisterClassObject([In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid,
            [MarshalAs(UnmanagedType.Interface)] IClassFactory pUnk, ComInteropEnums.CLSCTX dwClsContext,
            ComInteropEnums.REGCLS flags, ref uint lpdwRegister);

        [DllImport("ole32.dll")]
        public static extern int CoRevokeClassObject(uint dwRegister);
    }

    public static class HRESULT
    {
        /// <summary>As the SUCCEEDED macro: the severity bit is clear.</summary>
        public static bool Succeeded(int hr)
        {
            return hr >= 0;
        }
    }
}
