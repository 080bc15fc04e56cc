// Native functions that only Module1's 32-bit layout glue calls: C++ container internals (trees,
// vectors, strings), the native action-chain constructor/destructor and the native DepManager's
// definition calls, which take pointers truncated to int. The managed model (depman/DepGraph.cs,
// Module1.Depman.cs) does their work for the façade; here they only let Module1 compile and load.
using System;
using System.Collections;
using depman;
using Action = depman.Action;

internal partial class Module1
{
	/// <summary>
	/// Builds, without throwing, the PlatformNotSupportedException that each method below throws;
	/// every call makes a new instance, so each throw carries its own stack trace.
	/// </summary>
	private static Exception NativeLayout() { return new PlatformNotSupportedException("native 32-bit depman layout"); }

	/// <summary>
	/// Throws before touching a, so a null pointer and a valid one give the same
	/// PlatformNotSupportedException.
	/// </summary>
	internal unsafe static void aau(std.fp* a) { throw NativeLayout(); }
	internal unsafe static void abf(std.fp* a) { throw NativeLayout(); }
	internal unsafe static void acy(std.gl* a) { throw NativeLayout(); }
	internal unsafe static void ado(std.gl* a) { throw NativeLayout(); }
	/// <summary>
	/// Declared to return a qentry*, but no path returns one; the caller gets the exception
	/// instead, whatever the range or count passed.
	/// </summary>
	internal unsafe static qentry* adw(qentry* f, qentry* l, qentry* p, std.NativeOrderA* o, int n, std._Nonscalar_ptr_iterator_tag t) { throw NativeLayout(); }
	/// <summary>
	/// No block is set up at a, and neither next nor state is kept, because the exception comes
	/// first.
	/// </summary>
	internal unsafe static ActionChain* kx(ActionChain* a, int owner, int pos, Action next, object state) { throw NativeLayout(); }
	internal unsafe static void ky(ActionChain* a) { throw NativeLayout(); }
	internal unsafe static void mc(std.ag* a, sbyte* p, uint n) { throw NativeLayout(); }
	internal unsafe static void na(SDef* a) { throw NativeLayout(); }
	/// <summary>
	/// The int-typed dm and pos are never turned back into pointers, since the method throws before
	/// using any argument.
	/// </summary>
	internal unsafe static void ne(int dm, int scope, DSym s, int pos, DefinitionType t) { throw NativeLayout(); }
	internal unsafe static void nf(int dm, int scope, DSym s, int pos) { throw NativeLayout(); }
	internal unsafe static void nj(int dm, int scope, IEnumerable defs, int pos, bool bEnqueue, bool b) { throw NativeLayout(); }
	internal unsafe static void no(int dm, int scope, IEnumerable defs, int pos, bool b, std.MovingBuffer* @out) { throw NativeLayout(); }
	internal unsafe static void nq(Engine.Unmanaged.bv* a, char* s, uint n) { throw NativeLayout(); }
	internal unsafe static void ns(std.ai* a) { throw NativeLayout(); }
	internal unsafe static void nv(std.aj* a) { throw NativeLayout(); }
	internal unsafe static void pt(std.co* a, uint n) { throw NativeLayout(); }
	internal unsafe static void pu(std.db* a, std.cs* v) { throw NativeLayout(); }
	internal unsafe static void rh(std.dw* a) { throw NativeLayout(); }
	internal unsafe static void ta(std.av* a) { throw NativeLayout(); }
	internal unsafe static void tf(std.aw* a) { throw NativeLayout(); }
	internal unsafe static void ua(std.dp* a) { throw NativeLayout(); }
	/// <summary>
	/// Never yields true or false, so a caller that branches on the result reaches neither branch.
	/// </summary>
	internal unsafe static bool uu(std.bo* a, std.bo* b) { throw NativeLayout(); }
	internal unsafe static void vp(std.de* a, std.er* b, Position** v, bool f) { throw NativeLayout(); }
	internal unsafe static void wd(std.dp* a) { throw NativeLayout(); }
	internal unsafe static void we(std.dw* a) { throw NativeLayout(); }
	/// <summary>
	/// No Position** comes back, not even v itself.
	/// </summary>
	internal unsafe static Position** wo(std.ef* a, Position** v) { throw NativeLayout(); }
	internal unsafe static void xg(std.av* a) { throw NativeLayout(); }
	internal unsafe static void xh(std.aw* a) { throw NativeLayout(); }
	internal unsafe static void xv(std.br* a, std.br* b, uint p, uint n) { throw NativeLayout(); }
	/// <summary>
	/// Both xv overloads throw the same exception, so which one the caller picks makes no
	/// difference.
	/// </summary>
	internal unsafe static void xv(std.br* a, char* s, uint n) { throw NativeLayout(); }
	/// <summary>
	/// The int result is never produced, whatever p, n or m hold.
	/// </summary>
	internal unsafe static int xx(std.br* a, uint p, uint n, char* s, uint m) { throw NativeLayout(); }
	internal unsafe static void yw(std.bu* a) { throw NativeLayout(); }
}
