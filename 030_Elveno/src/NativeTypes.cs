// The native structures that Module1's 32-bit glue (eigenvec, MakeMatrix, FindIndices, the lock and
// MKL buffer holders) addresses by byte offset. Only FindIndices runs here, over indicesList, whose
// buffer is a managed list behind an int handle (Module1.Native.cs); the others are opaque.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 128)] internal struct ImcAllocator { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct array_val { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct aMatrix { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _RTL_CRITICAL_SECTION { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct mkl_auto_rel { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ae { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct af { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ag { }

// Call context, count, buffer handle and capacity, at offsets 0, 4, 8 and 12.
[StructLayout(LayoutKind.Sequential)]
internal struct indicesList
{
	internal int cc, count, buffer, capacity;
}

internal struct Mutex
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Lock { }
}

namespace Elveno.gc
{
	internal struct Array { }
	internal struct Value { }
}
