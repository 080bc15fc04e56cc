/*
 * Declares two sequential-layout structs marked as native C++ classes. Each has a static Assign
 * method that takes two pointers to its own type, and because the body is empty, calling it leaves
 * both operands unchanged.
 */
namespace std
{
	[Microsoft.VisualC.MiscellaneousBits(64)]
	[Microsoft.VisualC.DebugInfoInPDB]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal unsafe struct NativeOrderA
	{
		[System.Runtime.CompilerServices.SpecialName]
		public static void Assign(NativeOrderA* a, NativeOrderA* b)
		{
		}
	}

	[Microsoft.VisualC.MiscellaneousBits(64)]
	[Microsoft.VisualC.DebugInfoInPDB]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal unsafe struct NativeOrderB
	{
		[System.Runtime.CompilerServices.SpecialName]
		public static void Assign(NativeOrderB* a, NativeOrderB* b)
		{
		}
	}
}
