// The native structures that Module1 addresses by byte offset. g, h, j, k, q hold one handle or
// buffer address at offset 0 (GCHandles of the evaluator, the analyzer and a load-error message;
// double and int buffers). KnitroSolver: evaluator handle at 0, analyzer handle at 4, solver context
// at 8. LevmarSolver: evaluator handle at 0, is_minerr at 4, best sum of squares at 8, feasibility
// tolerance at 16, the working point at 24 and the best point at 28.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct g { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct h { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct j { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct k { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct q { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal partial struct KnitroSolver { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal partial struct LevmarSolver { }

// C runtime start-up glue types that Module1's unused parts name; nothing here runs.
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct LanguageSupport { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _GUID { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _RTL_CRITICAL_SECTION { }
internal struct _EXCEPTION_POINTERS { }
internal struct Mutex
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct Lock { }
}
namespace d { internal struct Progress { internal enum State { } } }
