/*
 * Connects records laid out in unmanaged memory to managed objects. ActionChain and PositionBase
 * records are reached by fixed byte offsets, and each links to its managed objects through
 * four-byte GCHandle slots that the RootAlloc, RootGet, RootSet and RootFree family manages. An
 * ActionChain is a singly linked list of links with the next pointer at offset 12. Run drives Step
 * along that list: a link with no result yet invokes its Action with the shared thread-context
 * mutex released, then appends any follow-on action the result names. PositionBase helpers keep
 * per-node dirty, busy, treated-ready, use-count and level state, and pass definition and
 * dependency changes on with the node's scope id. The remaining methods handle standard-library
 * strings, vectors, deques and red-black trees by raw offsets: node link accessors, subtree
 * erasure, small-buffer string moves and comparisons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using depman;
using Action = depman.Action;

// The C runtime and Win32 calls that the native glue made are managed here (Marshal, Buffer,
// Thread); calls into the native C++ runtime that nothing managed needs have no body.
internal partial class Module1
{
	/// <summary>
	/// Builds the exception message from a null-terminated narrow native string.
	/// </summary>
	internal unsafe static void ThrowLengthError(sbyte* p0) { throw new ArgumentException(new string(p0)); }

	/// <summary>
	/// Takes its arguments in C memmove order, destination first, so they are swapped for
	/// Buffer.MemoryCopy; the byte count also serves as the destination size limit. The destination
	/// is returned so callers can offset from it, as CopyRange does.
	/// </summary>
	internal unsafe static void* memmove(void* p0, void* p1, uint p2) { Buffer.MemoryCopy(p1, p0, p2, p2); return p0; }

	internal unsafe static void ThrowOutOfRange(sbyte* p0) { throw new ArgumentOutOfRangeException(new string(p0)); }

	internal unsafe static std.exception* ExceptionCtor(std.exception* p0, sbyte** p1) { return p0; }

	internal unsafe static void ExceptionDtor(std.exception* p0) {  }

	internal unsafe static std.exception* ExceptionCtor(std.exception* p0, std.exception* p1) { return p0; }

	/// <summary>
	/// The uint size is narrowed to int for Marshal.AllocHGlobal; blocks from here are released
	/// through delete or ReleaseNative, which both call FreeHGlobal.
	/// </summary>
	internal unsafe static void* @new(uint p0) { return (void*)Marshal.AllocHGlobal((int)p0); }

	internal unsafe static void delete(void* p0) { Marshal.FreeHGlobal((IntPtr)p0); }

	internal unsafe static std._Container_base12* InitContainer(std._Container_base12* p0) { return p0; }

	internal unsafe static void ReleaseContainer(std._Container_base12* p0) {  }

	internal unsafe static void OrphanAll(std._Container_base12* p0) {  }

	internal unsafe static void OrphanAll(std._Container_base0* p0) {  }

	internal unsafe static void ReleaseNative(void* p0) { Marshal.FreeHGlobal((IntPtr)p0); }

	internal unsafe static int ReleaseMutex(void* p0) { return 1; }

	internal unsafe static uint WaitForSingleObject(void* p0, uint p1) { return 0u; }

	internal unsafe static void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4) { return p0; }

	/// <summary>
	/// Clears the interrupt word so a new control starts uninterrupted.
	/// </summary>
	internal unsafe static void InitInterruptControl(utl.InterruptControl* p0) { p0->m_interrupt = 0; }

	/// <summary>
	/// Stores the flag as 1 or 0 in the same word InitInterruptControl clears.
	/// </summary>
	internal unsafe static void SetInterrupt(utl.InterruptControl* p0, bool p1) { p0->m_interrupt = p1 ? 1 : 0; }

	internal unsafe static double TimerElapsed(utl.PerformanceTimer* p0) { return p0->Elapsed(); }

	internal unsafe static void TimerStart(utl.PerformanceTimer* p0) { p0->Start(); }

	internal unsafe static void TimerStop(utl.PerformanceTimer* p0) { p0->Stop(); }

	internal unsafe static void TimerRelease(utl.PerformanceTimer* p0) {  }

	internal unsafe static utl.PerformanceTimer* InitTimer(utl.PerformanceTimer* p0) { return utl.PerformanceTimer.Init(p0); }

	/// <summary>
	/// The uint is cast to int, so 0xFFFFFFFF arrives as -1, which Thread.Sleep treats as an
	/// infinite wait.
	/// </summary>
	internal static void Sleep(uint p0) { Thread.Sleep((int)p0); }

	/// <summary>
	/// All ActionChain accessors go through ChainMgd, which reads the GCHandle in the chain's first
	/// four bytes and casts its target to ActionChainMgd; the chain record itself holds only that
	/// handle plus raw fields.
	/// </summary>
	internal unsafe static Action GetAction(ActionChain* a)
	{
		return ChainMgd((ah*)a).action();
	}

	internal unsafe static CachingEnv GetEnv(ActionChain* a)
	{
		return ChainMgd((ah*)a).env();
	}

	internal unsafe static object GetState(ActionChain* a)
	{
		return ChainMgd((ah*)a).state();
	}

	/// <summary>
	/// Runs ky on the record and frees its memory only when bit 0 of b is set. With b = 0 the
	/// record is torn down in place; with b = 1 the 20-byte block is also released, as Reset
	/// requests for a detached tail.
	/// </summary>
	internal unsafe static void* DeleteChain(ActionChain* a, uint b)
	{
		ky(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		return (void*)a;
	}

	internal unsafe static void Unload(ActionChain* a)
	{
		ChainMgd((ah*)a).OnUnload();
	}

	internal unsafe static void AddEnvScope(ActionChain* a, Scope s)
	{
		ChainMgd((ah*)a).add_env_scope(s);
	}

	internal unsafe static void RemoveEnvScope(ActionChain* a, Scope s)
	{
		ChainMgd((ah*)a).remove_env_scope(s);
	}

	/// <summary>
	/// Offset 16 is the finished flag set by MarkFinished, and offset 12 is the next link. While
	/// the environment still needs checking, an unfinished link reports no result. Otherwise the
	/// call follows next links and returns the last link's result: for A -&gt; B where B holds R,
	/// GetResult(A) is R.
	/// </summary>
	internal unsafe static object GetResult(ActionChain* a)
	{
		if (ChainMgd((ah*)a).env().needs_check() && *((byte*)a + 16) == 0)
		{
			return null;
		}
		ActionChain* next = (ActionChain*)*(int*)((byte*)a + 12);
		object obj = ((next == null) ? ChainMgd((ah*)a).result() : GetResult(next));
		return obj;
	}

	/// <summary>
	/// Advances one link and returns its successor, or null when it has none; the link's current
	/// result is written to b either way.
	/// </summary>
	internal unsafe static ActionChain* Step(ActionChain* a, ref object b, bool* c)
	{
		// If the environment reports a change since the last run, the cached result and the whole
		// tail are dropped so the action runs again below.
		if (ChainMgd((ah*)a).env().check_changed())
		{
			Reset(a);
		}
		// When the thread-static s_cache_deps is off, the needs-check mark is cleared, so
		// GetResult will not hold back the result on that ground.
		if (!CachingEnvThreadStatic.s_cache_deps)
		{
			ChainMgd((ah*)a).env().set_needs_check(false);
		}
		// Only a link with no cached result and no successor runs its action; a link that already
		// ran just reports its result and successor. *c tells the caller that an action was
		// invoked during this pass and is never cleared here.
		if (ChainMgd((ah*)a).result() == null && *(int*)((byte*)a + 12) == 0)
		{
			*c = true;
			ActionResult actionResult = default(ActionResult);
			// The shared mutex is released while the action runs. The finally block takes it back
			// even when the action throws, so the caller's lock state is restored.
			GetThreadContext(a).ReleaseMutex(false);
			try
			{
				// Interrupts are checked just before and just after the action, and once more
				// after the mutex has been reacquired.
				GetThreadContext(a).CheckInterrupt();
				actionResult = GetAction(a).Invoke(GetEnv(a), GetState(a));
				GetThreadContext(a).CheckInterrupt();
			}
			finally
			{
				GetThreadContext(a).ObtainMutex(false);
			}
			GetThreadContext(a).CheckInterrupt();
			// Offset 17 is the aborted flag set by MarkAborted. If the chain was aborted or the
			// environment changed while the lock was released, DepException is thrown and the
			// result is not cached.
			if (*((byte*)a + 17) != 0 || ChainMgd((ah*)a).env().check_changed())
			{
				throw new DepException();
			}
			ChainMgd((ah*)a).set_result(actionResult.result);
			// A follow-on action becomes a new 20-byte link, built by kx from this link's fields
			// at offsets 4 and 8, the next action and the returned state; it is stored at offset
			// 12 so the next Step runs it.
			Action next = actionResult.next;
			if (next != null)
			{
				ActionChain* memory = (ActionChain*)@new(20u);
				ActionChain* created = null;
				bool constructed = false;
				try
				{
					if (memory != null)
					{
						created = kx(memory, *(int*)((byte*)a + 4), *(int*)((byte*)a + 8), next, actionResult.state);
					}
					// If kx throws, constructed stays false, the finally frees the block, and
					// offset 12 keeps its old value.
					constructed = true;
				}
				finally
				{
					if (!constructed)
					{
						delete(memory);
					}
				}
				*(int*)((byte*)a + 12) = (int)created;
			}
		}
		b = ChainMgd((ah*)a).result();
		return (ActionChain*)*(int*)((byte*)a + 12);
	}

	/// <summary>
	/// Calls Step from link to link until one returns null, so result ends up holding the last
	/// visited link's result. A null chain returns null and leaves bNew untouched.
	/// </summary>
	internal unsafe static object Run(ActionChain* c, bool* bNew)
	{
		object result = null;
		if (c != null)
		{
			do
			{
				c = Step(c, ref result, bNew);
			}
			while (c != null);
		}
		return result;
	}

	/// <summary>
	/// Offset 8 is read as a PositionBase pointer, and that position's environment supplies the
	/// shared thread context.
	/// </summary>
	internal unsafe static SharedThreadContext GetThreadContext(ActionChain* a)
	{
		return GetEnvironment((PositionBase*)*(int*)((byte*)a + 8)).GetSharedThreadContext();
	}

	/// <summary>
	/// Marks needs-check on every link's environment, head first. Each recursive call takes and
	/// releases the mutex around its own link, and the finally releases it even if the setter
	/// throws.
	/// </summary>
	internal unsafe static void Invalidate(ActionChain* a)
	{
		GetThreadContext(a).ObtainMutex(false);
		try
		{
			GetEnv(a).set_needs_check(true);
			ActionChain* next = (ActionChain*)*(int*)((byte*)a + 12);
			if (next != null)
			{
				Invalidate(next);
			}
		}
		finally
		{
			GetThreadContext(a).ReleaseMutex(false);
		}
	}

	/// <summary>
	/// Sets the finished byte at offset 16 on this link and on every successor reached through
	/// offset 12, stopping at a zero link. MarkAborted does the same walk for offset 17.
	/// </summary>
	internal unsafe static void MarkFinished(ActionChain* a)
	{
		*((byte*)a + 16) = 1;
		int* next = (int*)((byte*)a + 12);
		while (*next != 0)
		{
			a = (ActionChain*)*next;
			*((byte*)a + 16) = 1;
			next = (int*)((byte*)a + 12);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsFinished(ActionChain* a)
	{
		return *((byte*)a + 16) != 0;
	}

	internal unsafe static void MarkAborted(ActionChain* a)
	{
		*((byte*)a + 17) = 1;
		int* next = (int*)((byte*)a + 12);
		while (*next != 0)
		{
			a = (ActionChain*)*next;
			*((byte*)a + 17) = 1;
			next = (int*)((byte*)a + 12);
		}
	}

	internal unsafe static void UnregisterDeps(ActionChain* a)
	{
		ChainMgd((ah*)a).UnregisterDeps();
	}

	internal unsafe static void RegisterDeps(ActionChain* a)
	{
		ChainMgd((ah*)a).RegisterDeps();
	}

	internal unsafe static Dictionary<CacheKey, int> TreatAsReadyDeps(ActionChain* a, Dictionary<CacheKey, int> d)
	{
		return ChainMgd((ah*)a).TreatAsReadyDeps(d);
	}

	internal unsafe static void GetDeps(ActionChain* a, StringVoid f)
	{
		ChainMgd((ah*)a).GetDeps(f);
	}

	internal unsafe static void AddStaticDep(ActionChain* a, string name)
	{
		ChainMgd((ah*)a).AddStaticDep(name);
	}

	internal unsafe static void ClearDeps(ActionChain* a)
	{
		ChainMgd((ah*)a).ClearDeps();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUndefine(ActionChain* a)
	{
		return ChainMgd((ah*)a).action().IsUndefine();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsChildOnly(ActionChain* a)
	{
		return ChainMgd((ah*)a).action().IsChildOnly();
	}

	/// <summary>
	/// Under the mutex, frees the entire tail through DeleteChain with bit 0 set, zeroes the link
	/// and clears the result. The next Step then sees an empty link and reruns the action.
	/// </summary>
	internal unsafe static void Reset(ActionChain* a)
	{
		GetThreadContext(a).ObtainMutex(false);
		try
		{
			int* nextRef = (int*)((byte*)a + 12);
			ActionChain* next = (ActionChain*)*nextRef;
			if (next != null)
			{
				DeleteChain(next, 1u);
			}
			*nextRef = 0;
			ChainMgd((ah*)a).set_result(null);
		}
		finally
		{
			GetThreadContext(a).ReleaseMutex(false);
		}
	}

	/// <summary>
	/// Frees the GCHandle in the first four bytes and zeroes the slot so it no longer names a
	/// handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void RootFree(ah* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[SecuritySafeCritical]
	internal unsafe static ActionChainMgd RootGet(ah* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (ActionChainMgd)handle.Target;
	}

	/// <summary>
	/// Same as RootGet for this slot; the cast throws InvalidCastException if the target is not an
	/// ActionChainMgd.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static ActionChainMgd ChainMgd(ah* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (ActionChainMgd)handle.Target;
	}

	/// <summary>
	/// Narrow strings keep 16 inline bytes at offset 0, the length at 16 and the capacity at 20; a
	/// capacity of 16 or more means the first four bytes hold a heap pointer instead. This first
	/// frees any heap buffer of its own. It then either copies an inline source including its
	/// terminator (length 5 copies 6 bytes) or takes over the source's heap pointer. Finally it
	/// resets the source to the empty inline state with capacity 15. Self-assignment changes
	/// nothing.
	/// </summary>
	internal unsafe static std.ag* MoveAssign(std.ag* a, std.ag* _Right)
	{
		if (a != _Right)
		{
			int* capacity = (int*)((byte*)a + 20);
			int* size = (int*)((byte*)a + 16);
			int* rightCapacity = (int*)((byte*)_Right + 20);
			int* rightSize = (int*)((byte*)_Right + 16);
			if (16u <= (uint)*capacity)
			{
				delete((void*)*(int*)a);
			}
			*capacity = 15;
			*size = 0;
			*(sbyte*)a = 0;
			if ((uint)*rightCapacity < 16u)
			{
				memmove(a, _Right, (uint)(*rightSize + 1));
			}
			else
			{
				*(int*)a = *(int*)_Right;
				*(int*)_Right = 0;
			}
			*size = *rightSize;
			*capacity = *rightCapacity;
			*rightCapacity = 15;
			*rightSize = 0;
			*(sbyte*)_Right = 0;
		}
		return a;
	}

	/// <summary>
	/// True when _Ptr lies in [data, data + length), where data is the inline buffer or the heap
	/// pointer. With length 4 and data D, D + 3 is inside and D + 4, the terminator, is not; a null
	/// pointer gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Inside(std.ag* a, sbyte* _Ptr)
	{
		if (_Ptr != null)
		{
			sbyte* data = (16u <= *(uint*)((byte*)a + 20)) ? (sbyte*)*(int*)a : (sbyte*)a;
			if (_Ptr >= data && data + *(int*)((byte*)a + 16) > _Ptr)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the empty inline state first, then counts bytes up to the null terminator and passes
	/// that count to mc without the terminator; for "abc" the count is 3.
	/// </summary>
	internal unsafe static std.ag* ConstructFrom(std.ag* a, sbyte* _Ptr)
	{
		*(int*)((byte*)a + 20) = 15;
		*(int*)((byte*)a + 16) = 0;
		*(sbyte*)a = 0;
		sbyte* end = _Ptr;
		while (*end != 0)
		{
			end++;
		}
		mc(a, _Ptr, (uint)(end - _Ptr));
		return a;
	}

	/// <summary>
	/// Frees a heap buffer if there is one and returns to the empty inline state; a second call
	/// sees capacity 15 and frees nothing.
	/// </summary>
	internal unsafe static void Tidy(std.ag* a)
	{
		if (16u <= *(uint*)((byte*)a + 20))
		{
			delete((void*)*(int*)a);
		}
		*(int*)((byte*)a + 20) = 15;
		*(int*)((byte*)a + 16) = 0;
		*(sbyte*)a = 0;
	}

	internal unsafe static void DestroyTree(std.ae* a)
	{
		ns((std.ai*)a);
	}

	internal unsafe static void DestroyTree(std.af* a)
	{
		nv((std.aj*)a);
	}

	/// <summary>
	/// SDef ordering compares the int at offset 0 first, then the wide string at offset 4, then the
	/// label set at offset 32. Each stage decides only when the previous one ties: keys 2 and 3
	/// settle it at once, while equal keys and equal names fall through to LabelSetLess. Both
	/// string calls are needed because a false StringLess alone does not mean the names are equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SDefLess(SDef* a, SDef* b)
	{
		int left = *(int*)a;
		int right = *(int*)b;
		if (left < right)
		{
			return true;
		}
		if (left > right)
		{
			return false;
		}
		std.br* leftName = (std.br*)((byte*)a + 4);
		std.br* rightName = (std.br*)((byte*)b + 4);
		if (StringLess(leftName, rightName))
		{
			return true;
		}
		if (StringGreater(leftName, rightName))
		{
			return false;
		}
		return LabelSetLess((Engine.Unmanaged.bv*)((byte*)a + 32), (Engine.Unmanaged.bv*)((byte*)b + 32));
	}

	internal unsafe static void DestroyLabelSet(Engine.Unmanaged.std_label_set* a)
	{
		yw((std.bu*)a);
	}

	/// <summary>
	/// Looks up the definition through mz and returns 1 only when a position was found and it is
	/// not an undefine; a missing entry and an undefine both give 0.
	/// </summary>
	internal unsafe static int HasDefinition(DepManager* a, int scope, DSym ds, Position* position, ResolveMode mode)
	{
		Position* found = mz(a, scope, ds, position, mode);
		if (found != null && !IsUndefine((PositionBase*)found))
		{
			return 1;
		}
		return 0;
	}

	internal unsafe static void DestroyEntry(std.cs* a)
	{
		na((SDef*)a);
	}

	/// <summary>
	/// Stores the inverse of n as a byte at offset 36: n = 0 stores 1, and any other value stores
	/// 0.
	/// </summary>
	internal unsafe static void SetInvertedFlag(DepManager* a, int n)
	{
		int num = ((n == 0) ? 1 : 0);
		*(sbyte*)((byte*)a + 36) = (sbyte)num;
	}

	/// <summary>
	/// Counts UTF-16 units up to the zero char and passes that count, without the terminator, to
	/// nq.
	/// </summary>
	internal unsafe static void AssignString(Engine.Unmanaged.bv* a, char* s)
	{
		char* end = s;
		while (*end != 0)
		{
			end++;
		}
		nq(a, s, (uint)(end - s));
	}

	/// <summary>
	/// The byte at offset 16 decides first: a set with it clear sorts before one with it set. Only
	/// when both flags agree does the comparison go to uu.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LabelSetLess(Engine.Unmanaged.bv* a, Engine.Unmanaged.bv* other)
	{
		byte otherFlag = *((byte*)other + 16);
		byte ownFlag = *((byte*)a + 16);
		if (otherFlag != 0 && ownFlag == 0)
		{
			return true;
		}
		if (otherFlag == 0 && ownFlag != 0)
		{
			return false;
		}
		return uu((std.bo*)a, (std.bo*)other);
	}

	/// <summary>
	/// Copies the head-node pointer at offset 4 into the iterator, so a tree's end iterator is its
	/// head node; the other End overloads do the same for their container types.
	/// </summary>
	internal unsafe static std.am* End(std.ai* a, std.am* b)
	{
		*(int*)b = *(int*)((byte*)a + 4);
		return b;
	}

	internal unsafe static std.ap* End(std.aj* a, std.ap* b)
	{
		*(int*)b = *(int*)((byte*)a + 4);
		return b;
	}

	internal unsafe static std.cf* End(std.cu* a, std.cf* b)
	{
		*(int*)b = *(int*)((byte*)a + 4);
		return b;
	}

	/// <summary>
	/// Iterators are equal when their first four bytes, the node pointer, match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SameIterator(std.ce* a, std.ce* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static std.cy* End(std.cx* a, std.cy* b)
	{
		*(int*)b = *(int*)((byte*)a + 4);
		return b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SameIterator(std.cd* a, std.cd* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	/// <summary>
	/// Frees the element buffer if one exists, then zeroes the words at 0, 4 and 8, leaving a
	/// vector with no elements and no capacity.
	/// </summary>
	internal unsafe static void TidyVector(std.co* a)
	{
		if (*(int*)a != 0)
		{
			OrphanAll((std._Container_base0*)a);
			delete((void*)*(int*)a);
		}
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 8) = 0;
	}

	/// <summary>
	/// Appends one four-byte element at the address in offset 4. If _Val points into the vector's
	/// own storage, its index is recorded before pt is called, and the source is recomputed from
	/// the base address read afterwards, so the read still finds the element if the storage moved.
	/// For example, _Val at base + 8 gives index 2 and is read from the current base + 8.
	/// </summary>
	internal unsafe static void PushBack(std.co* a, std.cn** _Val)
	{
		int* last = (int*)((byte*)a + 4);
		uint oldLast = (uint)*last;
		bool inside = !((uint)_Val >= oldLast) && !((uint)*(int*)a > (uint)_Val);
		std.cn** source = _Val;
		if (inside)
		{
			nint index = (nint)_Val - *(int*)a >> 2;
			// pt is called only when the last-element address equals the capacity-end field at
			// offset 8.
			if ((int)oldLast == *(int*)((byte*)a + 8))
			{
				pt(a, 1u);
			}
			source = (std.cn**)(index * 4 + *(int*)a);
		}
		else if ((int)oldLast == *(int*)((byte*)a + 8))
		{
			pt(a, 1u);
		}
		void* slot = (void*)*last;
		bool constructed = false;
		try
		{
			if (slot != null)
			{
				*(int*)slot = *(int*)source;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(slot, slot);
			}
		}
		*last = *last + 4;
	}

	internal unsafe static void PushBack(std.cp* a, std.cs* _Val)
	{
		pu((std.db*)a, _Val);
	}

	/// <summary>
	/// Frees only the block whose pointer sits at offset 4; the nodes are not visited here.
	/// </summary>
	internal unsafe static void FreeHead(std.ak* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	internal unsafe static void FreeHead(std.al* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	internal unsafe static void FreeHead(std.dn* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	/// <summary>
	/// The node value begins at offset 12, after the left, parent and right links at 0, 4 and 8.
	/// </summary>
	internal unsafe static Position** NodeValue(std.dl._Node* _Pnode)
	{
		return (Position**)((byte*)_Pnode + 12);
	}

	/// <summary>
	/// Orders positions by the double at offset 120; equal values compare false both ways.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Less(ck* c, Position* a, Position* b)
	{
		return *(double*)((byte*)a + 120) < *(double*)((byte*)b + 120);
	}

	internal unsafe static std.dl._Node* IteratorNode(std.dp* a)
	{
		return (std.dl._Node*)*(int*)a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SameIterator(std.ab* a, std.ab* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	/// <summary>
	/// The head pointer is at offset 4 of the container, and the head's parent slot (its offset 4)
	/// holds the root, hence the extra 4.
	/// </summary>
	internal unsafe static std.dr._Node** RootRef(std.cx* a)
	{
		return (std.dr._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static void FreeHead(std.du* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	/// <summary>
	/// In these nodes the color is at byte 24 and the nil marker at byte 25, the byte EraseSubtree
	/// for this tree stops on.
	/// </summary>
	internal unsafe static sbyte* ColorRef(std.dr._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 24);
	}

	internal unsafe static sbyte* IsNilRef(std.dr._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 25);
	}

	internal unsafe static Position** NodeValue(std.dr._Node* _Pnode)
	{
		return (Position**)((byte*)_Pnode + 12);
	}

	internal unsafe static std.dr._Node** LeftRef(std.dr._Node* _Pnode)
	{
		return (std.dr._Node**)_Pnode;
	}

	internal unsafe static std.dr._Node** ParentRef(std.dr._Node* _Pnode)
	{
		return (std.dr._Node**)((byte*)_Pnode + 4);
	}

	internal unsafe static std.dr._Node** RightRef(std.dr._Node* _Pnode)
	{
		return (std.dr._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static void Deallocate(std.dv* a, std.dr._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static std.cd* Increment(std.cd* a)
	{
		rh((std.dw*)a);
		return a;
	}

	internal unsafe static std.dr._Node* IteratorNode(std.dw* a)
	{
		return (std.dr._Node*)*(int*)a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SameIterator(std.ad* a, std.ad* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static void FreeHead(std.ea* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	internal unsafe static void FreeHead(std.ed* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	/// <summary>
	/// Orders by the unsigned address held in each Position pointer, not by anything inside the
	/// Position.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Less(std.eh* a, Position** _Left, Position** _Right)
	{
		return (uint)*(int*)_Left < (uint)*(int*)_Right;
	}

	internal unsafe static std.ao._Node** RootRef(std.ai* a)
	{
		return (std.ao._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	/// <summary>
	/// The SDef value starts at offset 12, and the color and nil bytes follow at 68 and 69.
	/// </summary>
	internal unsafe static sbyte* IsNilRef(std.ao._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 69);
	}

	internal unsafe static SDef* NodeSDef(std.ao._Node* _Pnode)
	{
		return (SDef*)((byte*)_Pnode + 12);
	}

	internal unsafe static std.ao._Node** LeftRef(std.ao._Node* _Pnode)
	{
		return (std.ao._Node**)_Pnode;
	}

	internal unsafe static std.ao._Node** RightRef(std.ao._Node* _Pnode)
	{
		return (std.ao._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static std.at* NodeValue(std.ao._Node* _Pnode)
	{
		return (std.at*)((byte*)_Pnode + 12);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Less(std.cj* a, SDef* _Left, SDef* _Right)
	{
		return SDefLess(_Left, _Right);
	}

	internal unsafe static void Deallocate(std.an* a, std.ao._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static std.ar._Node** RootRef(std.aj* a)
	{
		return (std.ar._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static sbyte* IsNilRef(std.ar._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 69);
	}

	internal unsafe static SDef* NodeSDef(std.ar._Node* _Pnode)
	{
		return (SDef*)((byte*)_Pnode + 12);
	}

	internal unsafe static std.ar._Node** LeftRef(std.ar._Node* _Pnode)
	{
		return (std.ar._Node**)_Pnode;
	}

	internal unsafe static std.ar._Node** RightRef(std.ar._Node* _Pnode)
	{
		return (std.ar._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static std.au* NodeValue(std.ar._Node* _Pnode)
	{
		return (std.au*)((byte*)_Pnode + 12);
	}

	internal unsafe static void Deallocate(std.aq* a, std.ar._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static std.dl._Node** RootRef(std.cu* a)
	{
		return (std.dl._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static sbyte* IsNilRef(std.dl._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 21);
	}

	internal unsafe static std.dl._Node** LeftRef(std.dl._Node* _Pnode)
	{
		return (std.dl._Node**)_Pnode;
	}

	internal unsafe static std.dl._Node** RightRef(std.dl._Node* _Pnode)
	{
		return (std.dl._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static void Deallocate(std.el* a, std.dl._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static std.ab* Increment(std.ab* a)
	{
		ta((std.av*)a);
		return a;
	}

	internal unsafe static std.ad* Increment(std.ad* a)
	{
		tf((std.aw*)a);
		return a;
	}

	internal unsafe static void Deallocate(std.dg* a, std.cn** _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Builds a deque end iterator: the container pointer at 0, zero at 4, and at 8 the start
	/// offset (field 12) plus the size (field 16). A start of 3 with 5 elements gives 8.
	/// </summary>
	internal unsafe static std.ek* DequeEnd(std.db* a, std.ek* b)
	{
		uint offset = (uint)(*(int*)((byte*)a + 16) + *(int*)((byte*)a + 12));
		*(int*)((byte*)b + 4) = 0;
		*(int*)b = *(int*)a;
		*(int*)((byte*)b + 8) = (int)offset;
		return b;
	}

	internal unsafe static std.dz._Node** LeftRef(std.dz._Node* _Pnode)
	{
		return (std.dz._Node**)_Pnode;
	}

	internal unsafe static void Deallocate(std.em* a, std.dz._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static std.ec._Node** LeftRef(std.ec._Node* _Pnode)
	{
		return (std.ec._Node**)_Pnode;
	}

	internal unsafe static void Deallocate(std.en* a, std.ec._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Erases the right child recursively and follows the left child in the loop, passing each
	/// node's SDef to na before freeing the node. The walk ends at a node whose nil byte at 69 is
	/// set, so nil nodes are not freed here.
	/// </summary>
	internal unsafe static void EraseSubtree(std.ai* a, std.ao._Node* _Rootnode)
	{
		std.ao._Node* node = _Rootnode;
		while (*((sbyte*)node + 69) == 0)
		{
			EraseSubtree(a, (std.ao._Node*)*(int*)((byte*)node + 8));
			node = (std.ao._Node*)*(int*)node;
			na((SDef*)((byte*)_Rootnode + 12));
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	/// <summary>
	/// The head's right link, at offset 8 of the head, holds the rightmost node.
	/// </summary>
	internal unsafe static std.ao._Node** RightmostRef(std.ai* a)
	{
		return (std.ao._Node**)(*(int*)((byte*)a + 4) + 8);
	}

	internal unsafe static sbyte* ColorRef(std.ao._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 68);
	}

	internal unsafe static std.ao._Node** ParentRef(std.ao._Node* _Pnode)
	{
		return (std.ao._Node**)((byte*)_Pnode + 4);
	}

	internal unsafe static void EraseSubtree(std.aj* a, std.ar._Node* _Rootnode)
	{
		std.ar._Node* node = _Rootnode;
		while (*((sbyte*)node + 69) == 0)
		{
			EraseSubtree(a, (std.ar._Node*)*(int*)((byte*)node + 8));
			node = (std.ar._Node*)*(int*)node;
			na((SDef*)((byte*)_Rootnode + 12));
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static std.ar._Node** RightmostRef(std.aj* a)
	{
		return (std.ar._Node**)(*(int*)((byte*)a + 4) + 8);
	}

	internal unsafe static sbyte* ColorRef(std.ar._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 68);
	}

	internal unsafe static std.ar._Node** ParentRef(std.ar._Node* _Pnode)
	{
		return (std.ar._Node**)((byte*)_Pnode + 4);
	}

	/// <summary>
	/// Same erase pattern for nodes with nil byte 21; their values need no teardown, so each node
	/// is only freed.
	/// </summary>
	internal unsafe static void EraseSubtree(std.cu* a, std.dl._Node* _Rootnode)
	{
		std.dl._Node* node = _Rootnode;
		while (*((sbyte*)node + 21) == 0)
		{
			EraseSubtree(a, (std.dl._Node*)*(int*)((byte*)node + 8));
			node = (std.dl._Node*)*(int*)node;
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static sbyte* ColorRef(std.dl._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 20);
	}

	internal unsafe static std.dl._Node** ParentRef(std.dl._Node* _Pnode)
	{
		return (std.dl._Node**)((byte*)_Pnode + 4);
	}

	internal unsafe static std.ce* Increment(std.ce* a)
	{
		ua((std.dp*)a);
		return a;
	}

	internal unsafe static std.ao._Node* IteratorNode(std.av* a)
	{
		return (std.ao._Node*)*(int*)a;
	}

	internal unsafe static std.ar._Node* IteratorNode(std.aw* a)
	{
		return (std.ar._Node*)*(int*)a;
	}

	internal unsafe static sbyte* ColorRef(std.dz._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 16);
	}

	internal unsafe static sbyte* IsNilRef(std.dz._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 17);
	}

	internal unsafe static std.dz._Node** ParentRef(std.dz._Node* _Pnode)
	{
		return (std.dz._Node**)((byte*)_Pnode + 4);
	}

	internal unsafe static std.dz._Node** RightRef(std.dz._Node* _Pnode)
	{
		return (std.dz._Node**)((byte*)_Pnode + 8);
	}

	/// <summary>
	/// These nodes keep color at 16 and the nil marker at 17; their EraseSubtree loops test byte
	/// 17.
	/// </summary>
	internal unsafe static std.ec._Node** RootRef(std.dd* a)
	{
		return (std.ec._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static sbyte* ColorRef(std.ec._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 16);
	}

	internal unsafe static sbyte* IsNilRef(std.ec._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 17);
	}

	internal unsafe static std.ec._Node** ParentRef(std.ec._Node* _Pnode)
	{
		return (std.ec._Node**)((byte*)_Pnode + 4);
	}

	internal unsafe static std.ec._Node** RightRef(std.ec._Node* _Pnode)
	{
		return (std.ec._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static std.eg._Node** RootRef(std.de* a)
	{
		return (std.eg._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static sbyte* IsNilRef(std.eg._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 17);
	}

	internal unsafe static std.eg._Node** LeftRef(std.eg._Node* _Pnode)
	{
		return (std.eg._Node**)_Pnode;
	}

	internal unsafe static std.eg._Node** RightRef(std.eg._Node* _Pnode)
	{
		return (std.eg._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static void EraseSubtree(std.cx* a, std.dr._Node* _Rootnode)
	{
		std.dr._Node* node = _Rootnode;
		while (*((sbyte*)node + 25) == 0)
		{
			EraseSubtree(a, (std.dr._Node*)*(int*)((byte*)node + 8));
			node = (std.dr._Node*)*(int*)node;
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static void EraseSubtree(std.dc* a, std.dz._Node* _Rootnode)
	{
		std.dz._Node* node = _Rootnode;
		while (*((sbyte*)node + 17) == 0)
		{
			EraseSubtree(a, (std.dz._Node*)*(int*)((byte*)node + 8));
			node = (std.dz._Node*)*(int*)node;
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static std.dz._Node** RootRef(std.dc* a)
	{
		return (std.dz._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static void EraseSubtree(std.dd* a, std.ec._Node* _Rootnode)
	{
		std.ec._Node* node = _Rootnode;
		while (*((sbyte*)node + 17) == 0)
		{
			EraseSubtree(a, (std.ec._Node*)*(int*)((byte*)node + 8));
			node = (std.ec._Node*)*(int*)node;
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static std.eg._Node** ParentRef(std.eg._Node* _Pnode)
	{
		return (std.eg._Node**)((byte*)_Pnode + 4);
	}

	/// <summary>
	/// Wide strings hold 8 inline chars, with the length at 16 and the capacity at 20; a capacity
	/// of 8 or more means offset 0 holds a heap pointer. The full length of _Left and the data and
	/// length of _Right go to xx, and a negative result means less.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringLess(std.br* _Left, std.br* _Right)
	{
		uint rightSize = *(uint*)((byte*)_Right + 16);
		char* rightData = (8u <= *(uint*)((byte*)_Right + 20)) ? (char*)*(int*)_Right : (char*)_Right;
		return xx(_Left, 0u, *(uint*)((byte*)_Left + 16), rightData, rightSize) < 0;
	}

	/// <summary>
	/// The same test with the operands swapped, so true means _Left sorts after _Right.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringGreater(std.br* _Left, std.br* _Right)
	{
		uint leftSize = *(uint*)((byte*)_Left + 16);
		char* leftData = (8u <= *(uint*)((byte*)_Left + 20)) ? (char*)*(int*)_Left : (char*)_Left;
		return xx(_Right, 0u, *(uint*)((byte*)_Right + 16), leftData, leftSize) < 0;
	}

	internal unsafe static std.er* InsertValue(std.de* a, std.er* b, Position** _Val)
	{
		vp(a, b, wo((std.ef*)a, _Val), false);
		return b;
	}

	internal unsafe static Position** AsPositions(std.cv* _Val)
	{
		return (Position**)_Val;
	}

	internal unsafe static Position** AsPositions(std.cz* _Val)
	{
		return (Position**)_Val;
	}

	internal unsafe static std.at* Forward(std.at* _Val)
	{
		return _Val;
	}

	internal unsafe static void Destroy(std.ay* _Alval, std.at* _Pdest)
	{
		na((SDef*)_Pdest);
	}

	internal unsafe static SDef* AsSDef(std.at* _Val)
	{
		return (SDef*)_Val;
	}

	internal unsafe static std.au* Forward(std.au* _Val)
	{
		return _Val;
	}

	internal unsafe static void Destroy(std.az* _Alval, std.au* _Pdest)
	{
		na((SDef*)_Pdest);
	}

	internal unsafe static SDef* AsSDef(std.au* _Val)
	{
		return (SDef*)_Val;
	}

	/// <summary>
	/// Copies the pointer range with one memmove and returns the destination just past the copy;
	/// three pointers move 12 bytes and return _Ptr + 3. The shift and multiply round the byte
	/// distance down to whole four-byte elements.
	/// </summary>
	internal unsafe static std.cn** CopyRange(std.co* a, std.cn** _First, std.cn** _Last, std.cn** _Ptr)
	{
		uint byteCount = (uint)((((nint)_Last - (nint)_First) >> 2) * 4);
		return (std.cn**)((byte*)memmove(_Ptr, _First, byteCount) + byteCount);
	}

	internal unsafe static void Destroy(std.at* a)
	{
		na((SDef*)a);
	}

	internal unsafe static void Destroy(std.au* a)
	{
		na((SDef*)a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Less(std.z* a, std.br* _Left, std.br* _Right)
	{
		return StringLess(_Left, _Right);
	}

	internal unsafe static std.ce* Decrement(std.ce* a)
	{
		wd((std.dp*)a);
		return a;
	}

	internal unsafe static std.cd* Decrement(std.cd* a)
	{
		we((std.dw*)a);
		return a;
	}

	internal unsafe static void Deallocate(std.ev* a, std.eg._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static sbyte* ColorRef(std.eg._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 16);
	}

	/// <summary>
	/// With a null destination this does nothing. Otherwise the string is put in the empty inline
	/// state with capacity 7 before xv fills it from _Src. The finally calls the two-argument
	/// delete, whose body is empty, so nothing is freed on failure.
	/// </summary>
	internal unsafe static void Construct(std.bs* _Alval, std.br* _Pdest, std.br* _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)((byte*)_Pdest + 20) = 7;
				*(int*)((byte*)_Pdest + 16) = 0;
				*(short*)_Pdest = 0;
				xv(_Pdest, _Src, 0u, uint.MaxValue);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, _Pdest);
			}
		}
	}

	internal unsafe static std.ab* Decrement(std.ab* a)
	{
		xg((std.av*)a);
		return a;
	}

	internal unsafe static std.ad* Decrement(std.ad* a)
	{
		xh((std.aw*)a);
		return a;
	}

	/// <summary>
	/// Copies one four-byte value into the slot. The other Construct overloads differ only in how
	/// many words they copy: two for cv, ff and gc, and three for cz.
	/// </summary>
	internal unsafe static void Construct(std.dy* _Alval, ActionChain** _Pdest, ActionChain** _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, _Pdest);
			}
		}
	}

	internal unsafe static void Construct(std.eb* _Alval, Position** _Pdest, Position** _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, _Pdest);
			}
		}
	}

	internal unsafe static void Construct(std.dj* _Alval, std.cv* _Pdest, std.cv* _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
				*(int*)((byte*)_Pdest + 4) = *(int*)((byte*)_Src + 4);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, _Pdest);
			}
		}
	}

	internal unsafe static void Construct(std.dq* _Alval, std.cz* _Pdest, std.cz* _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
				std.cw* pair = (std.cw*)((byte*)_Pdest + 4);
				*(int*)pair = *(int*)((byte*)_Src + 4);
				*(int*)((byte*)pair + 4) = *(int*)((byte*)_Src + 8);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, _Pdest);
			}
		}
	}

	/// <summary>
	/// Puts the destination in the empty wide state before MoveAssign, so that MoveAssign's free
	/// step sees capacity 7 and releases nothing.
	/// </summary>
	internal unsafe static void ConstructMove(std.bs* _Alval, std.br* _Pdest, std.br* _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)((byte*)_Pdest + 20) = 7;
				*(int*)((byte*)_Pdest + 16) = 0;
				*(short*)_Pdest = 0;
				MoveAssign(_Pdest, _Src);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, _Pdest);
			}
		}
	}

	/// <summary>
	/// Wide counterpart of the narrow MoveAssign: the threshold is 8 instead of 16, the reset
	/// capacity is 7, and an inline copy moves length * 2 + 2 bytes, so a 3-char string copies 8
	/// bytes including its two-byte terminator.
	/// </summary>
	internal unsafe static std.br* MoveAssign(std.br* a, std.br* _Right)
	{
		if (a != _Right)
		{
			int* capacity = (int*)((byte*)a + 20);
			int* size = (int*)((byte*)a + 16);
			int* rightCapacity = (int*)((byte*)_Right + 20);
			int* rightSize = (int*)((byte*)_Right + 16);
			if (8u <= (uint)*capacity)
			{
				delete((void*)*(int*)a);
			}
			*capacity = 7;
			*size = 0;
			*(short*)a = 0;
			if ((uint)*rightCapacity < 8u)
			{
				memmove(a, _Right, (uint)(*rightSize * 2 + 2));
			}
			else
			{
				*(int*)a = *(int*)_Right;
				*(int*)_Right = 0;
			}
			*size = *rightSize;
			*capacity = *rightCapacity;
			*rightCapacity = 7;
			*rightSize = 0;
			*(short*)_Right = 0;
		}
		return a;
	}

	/// <summary>
	/// This two-argument overload has an empty body; the construction helpers call it only from
	/// their failure paths.
	/// </summary>
	internal unsafe static void delete(void* _Ptr, void* _Count)
	{
	}

	/// <summary>
	/// Compares UTF-16 units. At the first difference it returns 1 if the left unit is larger and
	/// -1 if it is smaller; when all units match, or _Count is 0, it returns 0. "ab" against "ac"
	/// with count 2 gives -1 at the second unit.
	/// </summary>
	internal unsafe static int CompareChars(char* _First1, char* _First2, uint _Count)
	{
		char* left = _First1;
		char* right = _First2;
		for (uint remaining = _Count; remaining > 0u; remaining--)
		{
			if (*left != *right)
			{
				return (*left >= *right) ? 1 : -1;
			}
			left++;
			right++;
		}
		return 0;
	}

	/// <summary>
	/// Measures b up to its zero char and passes the whole of a and all of b to xx; equality means
	/// a result of 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringEquals(std.br* a, char* b)
	{
		char* end = b;
		while (*end != 0)
		{
			end++;
		}
		uint length = (uint)(end - b);
		return xx(a, 0u, *(uint*)((byte*)a + 16), b, length) == 0;
	}

	/// <summary>
	/// Same bounds test as the narrow Inside, but the length counts chars, so pointer arithmetic
	/// steps two bytes per unit.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Inside(std.br* a, char* _Ptr)
	{
		if (_Ptr != null)
		{
			char* data = (8u <= *(uint*)((byte*)a + 20)) ? (char*)*(int*)a : (char*)a;
			if (_Ptr >= data && data + *(int*)((byte*)a + 16) > _Ptr)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the empty wide state with capacity 7, then passes the length up to the zero char to xv.
	/// </summary>
	internal unsafe static std.br* ConstructFrom(std.br* a, char* _Ptr)
	{
		*(int*)((byte*)a + 20) = 7;
		*(int*)((byte*)a + 16) = 0;
		*(short*)a = 0;
		char* end = _Ptr;
		while (*end != 0)
		{
			end++;
		}
		xv(a, _Ptr, (uint)(end - _Ptr));
		return a;
	}

	internal unsafe static void FreeHead(std.bn* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	/// <summary>
	/// Before each node is freed, its wide string at offset 12 is returned to the empty state with
	/// Tidy, which releases any heap buffer; the nil byte at 41 ends the walk.
	/// </summary>
	internal unsafe static void EraseSubtree(std.bo* a, std.bp._Node* _Rootnode)
	{
		std.bp._Node* node = _Rootnode;
		while (*((sbyte*)node + 41) == 0)
		{
			EraseSubtree(a, (std.bp._Node*)*(int*)((byte*)node + 8));
			node = (std.bp._Node*)*(int*)node;
			Tidy((std.br*)((byte*)_Rootnode + 12));
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static void Swap(sbyte* _Left, sbyte* _Right)
	{
		sbyte temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}

	internal unsafe static std.bp._Node** RootRef(std.bo* a)
	{
		return (std.bp._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static sbyte* ColorRef(std.bp._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 40);
	}

	internal unsafe static std.br* Forward(std.br* _Val)
	{
		return _Val;
	}

	internal unsafe static std.br* NodeValue(std.bp._Node* _Pnode)
	{
		return (std.br*)((byte*)_Pnode + 12);
	}

	internal unsafe static void Deallocate(std.bt* a, std.bp._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static sbyte* IsNilRef(std.bp._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 41);
	}

	internal unsafe static std.bp._Node** ParentRef(std.bp._Node* _Pnode)
	{
		return (std.bp._Node**)((byte*)_Pnode + 4);
	}

	internal unsafe static std.bp._Node** RightRef(std.bp._Node* _Pnode)
	{
		return (std.bp._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static std.bp._Node** LeftRef(std.bp._Node* _Pnode)
	{
		return (std.bp._Node**)_Pnode;
	}

	/// <summary>
	/// Frees the heap buffer when the capacity is 8 or more, then restores capacity 7, length 0 and
	/// a zero first char.
	/// </summary>
	internal unsafe static void Tidy(std.br* a)
	{
		if (8u <= *(uint*)((byte*)a + 20))
		{
			delete((void*)*(int*)a);
		}
		*(int*)((byte*)a + 20) = 7;
		*(int*)((byte*)a + 16) = 0;
		*(short*)a = 0;
	}

	/// <summary>
	/// Counts the links of the list that starts at offset 4 and continues through offset 112 of
	/// each link; an empty list gives 0.
	/// </summary>
	internal unsafe static uint CountLinks(NodeArray* a)
	{
		uint count = 0u;
		NodeLink* link = (NodeLink*)*(int*)((byte*)a + 4);
		while (link != null)
		{
			link = (NodeLink*)*(int*)((byte*)link + 112);
			count++;
		}
		return count;
	}

	internal unsafe static std.fb* End(std.MapBase* a, std.fb* b)
	{
		*(int*)b = *(int*)((byte*)a + 4);
		return b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotSameIterator(std.df* a, std.df* _Right)
	{
		return *(int*)a != *(int*)_Right;
	}

	internal unsafe static void FreeHead(std.fn* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	/// <summary>
	/// These nodes hold an int at offset 12, and Less(std.fd*) orders such ints by plain signed
	/// comparison.
	/// </summary>
	internal unsafe static int* NodeValue(std.fo._Node* _Pnode)
	{
		return (int*)((byte*)_Pnode + 12);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Less(std.fd* a, int* _Left, int* _Right)
	{
		return *_Left < *_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SameIterator(std.fa* a, std.fa* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static std.fo._Node* IteratorNode(std.fp* a)
	{
		return (std.fo._Node*)*(int*)a;
	}

	internal unsafe static void FreeHead(std.ef* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	internal unsafe static void FreeBuffer(std.fq* a)
	{
		delete((void*)*(int*)a);
	}

	internal unsafe static void Deallocate(std.fr* a, std.fo._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static void Deallocate(std.ft* a, std.fs._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same erase pattern with nil byte 21; the int values need no teardown, so each node is only
	/// freed.
	/// </summary>
	internal unsafe static void EraseSubtree(std.MapBase* a, std.fo._Node* _Rootnode)
	{
		std.fo._Node* node = _Rootnode;
		while (*((sbyte*)node + 21) == 0)
		{
			EraseSubtree(a, (std.fo._Node*)*(int*)((byte*)node + 8));
			node = (std.fo._Node*)*(int*)node;
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static std.fo._Node** RightmostRef(std.MapBase* a)
	{
		return (std.fo._Node**)(*(int*)((byte*)a + 4) + 8);
	}

	internal unsafe static std.fo._Node** RootRef(std.MapBase* a)
	{
		return (std.fo._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static sbyte* ColorRef(std.fo._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 20);
	}

	internal unsafe static sbyte* IsNilRef(std.fo._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 21);
	}

	internal unsafe static std.fo._Node** LeftRef(std.fo._Node* _Pnode)
	{
		return (std.fo._Node**)_Pnode;
	}

	internal unsafe static std.fo._Node** ParentRef(std.fo._Node* _Pnode)
	{
		return (std.fo._Node**)((byte*)_Pnode + 4);
	}

	internal unsafe static std.fo._Node** RightRef(std.fo._Node* _Pnode)
	{
		return (std.fo._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static std.fa* Increment(std.fa* a)
	{
		aau((std.fp*)a);
		return a;
	}

	internal unsafe static void EraseSubtree(std.de* a, std.eg._Node* _Rootnode)
	{
		std.eg._Node* node = _Rootnode;
		while (*((sbyte*)node + 17) == 0)
		{
			EraseSubtree(a, (std.eg._Node*)*(int*)((byte*)node + 8));
			node = (std.eg._Node*)*(int*)node;
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static int* AsInts(std.ff* _Val)
	{
		return (int*)_Val;
	}

	internal unsafe static std.fa* Decrement(std.fa* a)
	{
		abf((std.fp*)a);
		return a;
	}

	internal unsafe static void ConstructPointer(std.eb* _Alval, Position** _Pdest, Position** _Src)
	{
		void* place = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, place);
			}
		}
	}

	internal unsafe static void Construct(std.CppValue* _Alval, std.ff* _Pdest, std.ff* _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
				*(int*)((byte*)_Pdest + 4) = *(int*)((byte*)_Src + 4);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, _Pdest);
			}
		}
	}

	/// <summary>
	/// Passes the handle in the first four bytes to ReleaseMutex.
	/// </summary>
	internal unsafe static void Unlock(WithOrderValueLock* a)
	{
		ReleaseMutex((void*)*(int*)a);
	}

	/// <summary>
	/// Fills a begin/end pair with the narrow string's data pointer and data + length: a 5-byte
	/// string gives end = begin + 5, and an empty string gives begin == end.
	/// </summary>
	internal unsafe static j* MakeRange(j* a, std.ag* rs)
	{
		sbyte* data = (16u <= *(uint*)((byte*)rs + 20)) ? (sbyte*)*(int*)rs : (sbyte*)rs;
		*(int*)a = (int)data;
		*(int*)((byte*)a + 4) = (int)(data + *(int*)((byte*)rs + 16));
		return a;
	}

	/// <summary>
	/// Clears the buffer fields the same way TidyVector does, then frees the object itself when bit
	/// 0 of b is set, the same rule DeleteChain follows.
	/// </summary>
	internal unsafe static void* DeleteHeap(std.HeapNative* a, uint b)
	{
		if (*(int*)a != 0)
		{
			OrphanAll((std._Container_base0*)a);
			delete((void*)*(int*)a);
		}
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 8) = 0;
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		return (void*)a;
	}

	/// <summary>
	/// Returns a NodeQueueImp built from the three arguments, exposed as a NodeQueue.
	/// </summary>
	internal static NodeQueue CreateNodeQueue(SharedThreadContext tc, utl_mgd.TaskQueue c, utl_mgd.SafeMutex m)
	{
		return new NodeQueueImp(tc, c, m);
	}

	internal unsafe static std.ga* End(std.gb* a, std.ga* b)
	{
		*(int*)b = *(int*)((byte*)a + 4);
		return b;
	}

	internal unsafe static void FreeHead(std.gj* a)
	{
		delete((void*)*(int*)((byte*)a + 4));
	}

	internal unsafe static Position** NodeValue(std.gk._Node* _Pnode)
	{
		return (Position**)((byte*)_Pnode + 12);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SameIterator(std.fz* a, std.fz* _Right)
	{
		return *(int*)a == *(int*)_Right;
	}

	internal unsafe static std.gk._Node* IteratorNode(std.gl* a)
	{
		return (std.gk._Node*)*(int*)a;
	}

	internal unsafe static void Deallocate(std.gn* a, std.gk._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static void Deallocate(std.NativeOrderA* a, qentry* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same erase pattern as the other int-like trees, stopping on nil byte 21.
	/// </summary>
	internal unsafe static void EraseSubtree(std.gb* a, std.gk._Node* _Rootnode)
	{
		std.gk._Node* node = _Rootnode;
		while (*((sbyte*)node + 21) == 0)
		{
			EraseSubtree(a, (std.gk._Node*)*(int*)((byte*)node + 8));
			node = (std.gk._Node*)*(int*)node;
			delete(_Rootnode);
			_Rootnode = node;
		}
	}

	internal unsafe static std.gk._Node** RightmostRef(std.gb* a)
	{
		return (std.gk._Node**)(*(int*)((byte*)a + 4) + 8);
	}

	internal unsafe static std.gk._Node** RootRef(std.gb* a)
	{
		return (std.gk._Node**)(*(int*)((byte*)a + 4) + 4);
	}

	internal unsafe static sbyte* ColorRef(std.gk._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 20);
	}

	internal unsafe static sbyte* IsNilRef(std.gk._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 21);
	}

	internal unsafe static std.gk._Node** LeftRef(std.gk._Node* _Pnode)
	{
		return (std.gk._Node**)_Pnode;
	}

	internal unsafe static std.gk._Node** ParentRef(std.gk._Node* _Pnode)
	{
		return (std.gk._Node**)((byte*)_Pnode + 4);
	}

	internal unsafe static std.gk._Node** RightRef(std.gk._Node* _Pnode)
	{
		return (std.gk._Node**)((byte*)_Pnode + 8);
	}

	internal unsafe static std.fz* Increment(std.fz* a)
	{
		acy((std.gl*)a);
		return a;
	}

	/// <summary>
	/// Walks e and then each InnerException, returning true on the first SafeAbortException. Only
	/// the single InnerException link is followed at each level, and a null e gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeAbort(Exception e)
	{
		for (Exception current = e; current != null; current = current.InnerException)
		{
			if (current is SafeAbortException)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same walk for DepNeededException; FindDepNeeded returns the instance it finds instead of a
	/// bool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDepNeeded(Exception e)
	{
		for (Exception current = e; current != null; current = current.InnerException)
		{
			if (current is DepNeededException)
			{
				return true;
			}
		}
		return false;
	}

	internal static DepNeededException FindDepNeeded(Exception e)
	{
		for (Exception current = e; current != null; current = current.InnerException)
		{
			DepNeededException found = current as DepNeededException;
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	internal unsafe static Position** AsPositions(std.gc* _Val)
	{
		return (Position**)_Val;
	}

	internal unsafe static qentry* MoveEntries(std.HeapNative* a, qentry* _First, qentry* _Last, qentry* _Ptr)
	{
		std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
		return adw(_First, _Last, _Ptr, (std.NativeOrderA*)((byte*)a + 12), 0, tag);
	}

	internal unsafe static std.fz* Decrement(std.fz* a)
	{
		ado((std.gl*)a);
		return a;
	}

	internal unsafe static void Construct(std.NativeOrderB* _Alval, std.gc* _Pdest, std.gc* _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
				*(int*)((byte*)_Pdest + 4) = *(int*)((byte*)_Src + 4);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Pdest, _Pdest);
			}
		}
	}

	/// <summary>
	/// Offset 16 holds the position's ActionChain. Unload runs first, then ky and the block free,
	/// and the slot is zeroed so a second call does nothing.
	/// </summary>
	internal unsafe static void DestroyChain(PositionBase* a)
	{
		int* chainRef = (int*)((byte*)a + 16);
		if (*chainRef != 0)
		{
			Unload((ActionChain*)*chainRef);
			ActionChain* chain = (ActionChain*)*chainRef;
			if (chain != null)
			{
				ky(chain);
				delete(chain);
			}
			*chainRef = 0;
		}
	}

	/// <summary>
	/// Registers or unregisters each name in defs as a DSym under the scope id from offset 28, then
	/// passes the whole collection to nj. Every element is cast to string, so a non-string element
	/// throws InvalidCastException, and the enumerator is still disposed. A null defs does nothing,
	/// including no nj call.
	/// </summary>
	internal unsafe static void UpdateDefs(PositionBase* a, IEnumerable defs, [MarshalAs(UnmanagedType.U1)] bool bRegister, DefinitionType dtype)
	{
		if (defs != null)
		{
			IEnumerator enumerator = defs.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string text = (string)enumerator.Current;
					DSym dsym = new DSym(text);
					if (bRegister)
					{
						ne(*(int*)((byte*)a + 4), GetScope(a).Id, dsym, *(int*)((byte*)a + 8), dtype);
					}
					else
					{
						nf(*(int*)((byte*)a + 4), GetScope(a).Id, dsym, *(int*)((byte*)a + 8));
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// nj is told not to enqueue when the max level at 76 is 0 or more, the position is not
			// treated ready, the type is not Undefine, and the call registers or the type is not
			// Define. Registering a Define at max level 2 passes false; unregistering a Define
			// always passes true.
			bool enqueue = true;
			if ((bRegister || dtype != DefinitionType.Define) && *(int*)((byte*)a + 76) >= 0 && dtype != DefinitionType.Undefine && *((byte*)a + 91) == 0)
			{
				enqueue = false;
			}
			Scope scope = RootGet((gs*)((byte*)a + 28));
			nj(*(int*)((byte*)a + 4), scope.Id, defs, *(int*)((byte*)a + 8), enqueue, true);
		}
	}

	/// <summary>
	/// Adds each string in deps as a static dependency of the chain at offset 16, so that slot must
	/// hold a chain whenever deps is non-null; a null deps is ignored.
	/// </summary>
	internal unsafe static void AddStaticDeps(PositionBase* a, IEnumerable deps)
	{
		if (deps != null)
		{
			IEnumerator enumerator = deps.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string name = (string)enumerator.Current;
					AddStaticDep((ActionChain*)*(int*)((byte*)a + 16), name);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	internal unsafe static int GetMaxLevel(PositionBase* a)
	{
		return *(int*)((byte*)a + 76);
	}

	internal unsafe static int GetLevel(PositionBase* a)
	{
		return *(int*)((byte*)a + 72);
	}

	/// <summary>
	/// Stores the level at 72 and raises the max level at 76 to it, never lowering it: level 7 with
	/// max 5 sets max to 7, while level 3 with max 5 keeps 5. ResetMaxLevel copies the current
	/// level back into the max.
	/// </summary>
	internal unsafe static void SetLevel(PositionBase* a, int b)
	{
		int* level = (int*)((byte*)a + 72);
		*level = b;
		int* maxLevel = (int*)((byte*)a + 76);
		int* larger;
		if (*maxLevel < *level)
		{
			larger = level;
		}
		else
		{
			larger = maxLevel;
		}
		*maxLevel = *larger;
	}

	internal unsafe static void ResetMaxLevel(PositionBase* a)
	{
		*(int*)((byte*)a + 76) = *(int*)((byte*)a + 72);
	}

	/// <summary>
	/// Returns the label dictionary at 36 only when the position is not busy (byte 89) and
	/// GetResult gives a non-null result. Otherwise it returns null, including while GetResult
	/// holds back an unchecked, unfinished result.
	/// </summary>
	internal unsafe static Engine.LabeledDictionary GetLabels(PositionBase* a)
	{
		if (*((byte*)a + 89) == 0)
		{
			ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
			object result = (chain != null) ? GetResult(chain) : null;
			if (result != null)
			{
				return RootGet((gt*)((byte*)a + 36));
			}
		}
		return null;
	}

	/// <summary>
	/// Resets the ready event at 84 first so WaitReady blocks. If a chain exists, it then withdraws
	/// the defs as Define, marks the chain for rechecking and unregisters its dependencies.
	/// </summary>
	internal unsafe static void Unregister(PositionBase* a)
	{
		RootGet((gy*)((byte*)a + 84)).Reset();
		int* chainRef = (int*)((byte*)a + 16);
		if (*chainRef != 0)
		{
			UpdateDefs(a, RootGet((gr*)((byte*)a + 24)), false, DefinitionType.Define);
			Invalidate((ActionChain*)*chainRef);
			UnregisterDeps((ActionChain*)*chainRef);
		}
	}

	/// <summary>
	/// Registers the defs as Undefine or Define, following the chain's action, then registers the
	/// chain's dependencies; without a chain nothing is registered.
	/// </summary>
	internal unsafe static void Register(PositionBase* a)
	{
		int* chainRef = (int*)((byte*)a + 16);
		ActionChain* chain = (ActionChain*)*chainRef;
		if (chain != null)
		{
			DefinitionType dtype = IsUndefine(chain) ? DefinitionType.Undefine : DefinitionType.Define;
			UpdateDefs(a, RootGet((gr*)((byte*)a + 24)), true, dtype);
			RegisterDeps((ActionChain*)*chainRef);
		}
	}

	/// <summary>
	/// Sends the full defs collection to nj with the caller's enqueue choice, without registering
	/// or unregistering any names.
	/// </summary>
	internal unsafe static void NotifyDefs(PositionBase* a, [MarshalAs(UnmanagedType.U1)] bool bEnqueue)
	{
		Scope scope = RootGet((gs*)((byte*)a + 28));
		nj(*(int*)((byte*)a + 4), scope.Id, RootGet((gr*)((byte*)a + 24)), *(int*)((byte*)a + 8), bEnqueue, true);
	}

	internal unsafe static Scope GetScope(PositionBase* a)
	{
		return RootGet((gs*)((byte*)a + 28));
	}

	internal unsafe static Scope GetEnvScope(PositionBase* a)
	{
		return RootGet((gs*)((byte*)a + 32));
	}

	internal unsafe static void SetScope(PositionBase* a, Scope b)
	{
		RootSet((gs*)((byte*)a + 28), b);
	}

	/// <summary>
	/// Does nothing when s is the scope already stored at 32, compared by reference. Otherwise a
	/// null s removes the stored scope from the chain, while a non-null s is added to it. The slot
	/// is then updated and the chain invalidated so results are rechecked. This path needs a chain
	/// at offset 16.
	/// </summary>
	internal unsafe static void SetEnvScope(PositionBase* a, Scope s)
	{
		gs* envScope = (gs*)((byte*)a + 32);
		if ((object)s != (object)RootGet(envScope))
		{
			ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
			if (s == null)
			{
				RemoveEnvScope(chain, RootGet(envScope));
			}
			else
			{
				AddEnvScope(chain, s);
			}
			RootSet(envScope, s);
			Invalidate(chain);
		}
	}

	internal unsafe static ICollection GetDefs(PositionBase* a)
	{
		return RootGet((gr*)((byte*)a + 24));
	}

	internal unsafe static void GetDeps(PositionBase* a, StringVoid f)
	{
		ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
		if (chain != null)
		{
			GetDeps(chain, f);
		}
	}

	internal unsafe static SEnvironment GetEnvironment(PositionBase* a)
	{
		return RootGet((gq*)((byte*)a + 20));
	}

	internal unsafe static int GetId(PositionBase* a)
	{
		return *(int*)((byte*)a + 12);
	}

	internal unsafe static int GetOrdinal(PositionBase* a)
	{
		return *(int*)((byte*)a + 60);
	}

	/// <summary>
	/// Blocks until the event at offset 84 is set; Unregister and MarkDirty reset it.
	/// </summary>
	internal unsafe static void WaitReady(PositionBase* a)
	{
		((utl_mgd.SafeWaitHandle)RootGet((gy*)((byte*)a + 84))).WaitOne();
	}

	/// <summary>
	/// A finished chain ignores dirtiness, and so does a treated-ready position whose
	/// TreatedReadyInvalidCallback returns true. Otherwise the position is marked dirty, loses its
	/// treated-ready mark and saved snapshot, and resets its ready event. It reports Dirty when
	/// byte 68 is set and a callback exists, and interrupts the thread recorded by SetBusy if it is
	/// busy. Finally it hands itself to the queue callback with bEnqueue.
	/// </summary>
	internal unsafe static void MarkDirty(PositionBase* a, [MarshalAs(UnmanagedType.U1)] bool bEnqueue)
	{
		ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
		if (chain != null && IsFinished(chain))
		{
			return;
		}
		if (*((byte*)a + 91) != 0 && RootGet((gx*)((byte*)a + 52)).Invoke((Position*)*(int*)((byte*)a + 8)))
		{
			return;
		}
		*((byte*)a + 90) = 1;
		*((byte*)a + 91) = 0;
		RootSet((gp*)((byte*)a + 56), null);
		RootGet((gy*)((byte*)a + 84)).Reset();
		if (*((byte*)a + 68) != 0)
		{
			gu* callbackRoot = (gu*)((byte*)a + 40);
			if (RootGet(callbackRoot) != null)
			{
				RootTarget(callbackRoot).Invoke((Position*)*(int*)((byte*)a + 8), Engine.NodeStatus.Dirty);
			}
		}
		if (*((byte*)a + 89) != 0)
		{
			int threadId = *(int*)((byte*)a + 92);
			RootGet((gw*)((byte*)a + 48)).Invoke(threadId);
		}
		RootGet((gv*)((byte*)a + 44)).Invoke((Position*)*(int*)((byte*)a + 8), bEnqueue);
	}

	/// <summary>
	/// Setting true clears dirty and saves the chain's TreatAsReadyDeps result at 56 as the
	/// snapshot DepsChanged later compares against; setting false drops the snapshot.
	/// </summary>
	internal unsafe static void SetTreatedReady(PositionBase* a, [MarshalAs(UnmanagedType.U1)] bool b)
	{
		*(bool*)((byte*)a + 91) = b;
		if (b)
		{
			*((byte*)a + 90) = 0;
			ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
			if (chain != null)
			{
				RootSet((gp*)((byte*)a + 56), TreatAsReadyDeps(chain, null));
			}
		}
		else
		{
			RootSet((gp*)((byte*)a + 56), null);
		}
	}

	internal unsafe static void SetTimer(PositionBase* a, NodeTimer b)
	{
		RootSet((gz*)((byte*)a + 96), b);
	}

	internal unsafe static void SetNotifyEnabled(PositionBase* a, [MarshalAs(UnmanagedType.U1)] bool b)
	{
		*(bool*)((byte*)a + 100) = b;
	}

	internal unsafe static void StartTimer(PositionBase* a)
	{
		gz* timerRoot = (gz*)((byte*)a + 96);
		if (RootGet(timerRoot) != null)
		{
			RootTarget(timerRoot).Start();
		}
	}

	/// <summary>
	/// Busy is reported only on the 0 to 1 step of the use count at 64, and only when notifications
	/// are enabled (byte 100) and byte 68 is set; the count rises either way. EndUse mirrors this
	/// with Idle on the 1 to 0 step, so nested uses report once.
	/// </summary>
	internal unsafe static void BeginUse(PositionBase* a)
	{
		int* useCount = (int*)((byte*)a + 64);
		if (*((byte*)a + 100) != 0 && *useCount == 0 && *((byte*)a + 68) != 0)
		{
			gu* callbackRoot = (gu*)((byte*)a + 40);
			if (RootGet(callbackRoot) != null)
			{
				RootTarget(callbackRoot).Invoke((Position*)*(int*)((byte*)a + 8), Engine.NodeStatus.Busy);
			}
		}
		*useCount = *useCount + 1;
	}

	internal unsafe static void EndUse(PositionBase* a)
	{
		int* useCount = (int*)((byte*)a + 64);
		*useCount = *useCount - 1;
		if (*((byte*)a + 100) != 0 && *useCount == 0 && *((byte*)a + 68) != 0)
		{
			gu* callbackRoot = (gu*)((byte*)a + 40);
			if (RootGet(callbackRoot) != null)
			{
				RootTarget(callbackRoot).Invoke((Position*)*(int*)((byte*)a + 8), Engine.NodeStatus.Idle);
			}
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsBusy(PositionBase* a)
	{
		return *((byte*)a + 89) != 0;
	}

	/// <summary>
	/// Marking busy records the current managed thread id at 92, which MarkDirty passes to the
	/// interrupt callback, and resets the event at 80; clearing busy sets that event.
	/// </summary>
	internal unsafe static void SetBusy(PositionBase* a, [MarshalAs(UnmanagedType.U1)] bool b)
	{
		*(bool*)((byte*)a + 89) = b;
		if (b)
		{
			*(int*)((byte*)a + 92) = Thread.CurrentThread.ManagedThreadId;
			RootGet((gy*)((byte*)a + 80)).Reset();
		}
		else
		{
			RootGet((gy*)((byte*)a + 80)).Set();
		}
	}

	/// <summary>
	/// Also clears byte 68, which BeginUse, EndUse and MarkDirty test before calling the status
	/// callback, so a removed position sends no more status reports.
	/// </summary>
	internal unsafe static void MarkRemoved(PositionBase* a)
	{
		*((byte*)a + 88) = 1;
		*((byte*)a + 68) = 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsRemoved(PositionBase* a)
	{
		return *((byte*)a + 88) != 0;
	}

	internal unsafe static SharedThreadContext GetThreadContext(PositionBase* a)
	{
		return RootGet((gq*)((byte*)a + 20)).GetSharedThreadContext();
	}

	internal unsafe static void GetAffected(PositionBase* a, std.MovingBuffer* @out)
	{
		Scope scope = RootGet((gs*)((byte*)a + 28));
		no(*(int*)((byte*)a + 4), scope.Id, RootGet((gr*)((byte*)a + 24)), *(int*)((byte*)a + 8), false, @out);
	}

	internal unsafe static void Idle(PositionBase* a)
	{
	}

	/// <summary>
	/// Compares the snapshot saved by SetTreatedReady with a fresh TreatAsReadyDeps result. With no
	/// snapshot, it is a change only if the fresh result is non-null; a snapshot with no fresh
	/// result is a change. Otherwise any snapshot key missing from the fresh map, or mapped to
	/// another value, is a change. Keys only in the fresh map are not checked, so snapshot {k:1}
	/// against {k:1, m:2} gives false. Without a chain the answer is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool DepsChanged(PositionBase* a)
	{
		ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
		if (chain == null)
		{
			return false;
		}
		Dictionary<CacheKey, int> depsDict = RootGet((gp*)((byte*)a + 56)) as Dictionary<CacheKey, int>;
		Dictionary<CacheKey, int> d = TreatAsReadyDeps(chain, null);
		if (depsDict == null)
		{
			return d != null;
		}
		if (d == null)
		{
			return true;
		}
		foreach (CacheKey current in depsDict.Keys)
		{
			int value;
			if (!d.TryGetValue(current, out value))
			{
				return true;
			}
			if (value != depsDict[current])
			{
				return true;
			}
		}
		return false;
	}

	internal unsafe static void MarkFinished(PositionBase* a)
	{
		ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
		if (chain != null)
		{
			MarkFinished(chain);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUndefine(PositionBase* a)
	{
		ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
		return chain != null && IsUndefine(chain);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsChildOnly(PositionBase* a)
	{
		ActionChain* chain = (ActionChain*)*(int*)((byte*)a + 16);
		return chain != null && IsChildOnly(chain);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDirty(PositionBase* a)
	{
		return *((byte*)a + 90) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsTreatedReady(PositionBase* a)
	{
		return *((byte*)a + 91) != 0;
	}

	/// <summary>
	/// Each slot is a four-byte field holding a GCHandle as an integer. RootAlloc creates a handle
	/// with a null target, RootSet retargets it in place, RootGet casts the target to the slot's
	/// type, and RootFree frees the handle and zeroes the slot. A slot must be allocated before it
	/// is set or read.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RootFree(gq* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static gq* RootSet(gq* a, SEnvironment t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static SEnvironment RootGet(gq* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (SEnvironment)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RootFree(gr* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static gr* RootSet(gr* a, ICollection t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static ICollection RootGet(gr* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (ICollection)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RootFree(gs* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static gs* RootSet(gs* a, Scope t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static Scope RootGet(gs* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (Scope)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RootFree(gt* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static gt* RootSet(gt* a, Engine.LabeledDictionary t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static Engine.LabeledDictionary RootGet(gt* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (Engine.LabeledDictionary)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void RootFree(gu* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static gu* RootSet(gu* a, PosCallback t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static PosCallback RootGet(gu* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (PosCallback)handle.Target;
	}

	/// <summary>
	/// Reads the same handle as RootGet; callers test RootGet for null first and then call through
	/// RootTarget.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static PosCallback RootTarget(gu* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (PosCallback)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RootFree(gv* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static gv* RootSet(gv* a, PosQueueCallback t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static PosQueueCallback RootGet(gv* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (PosQueueCallback)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void RootFree(gw* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static gw* RootSet(gw* a, InterruptCallback t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static InterruptCallback RootGet(gw* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (InterruptCallback)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void RootFree(gx* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static gx* RootSet(gx* a, TreatedReadyInvalidCallback t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static TreatedReadyInvalidCallback RootGet(gx* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (TreatedReadyInvalidCallback)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RootFree(gy* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static gy* RootSet(gy* a, utl_mgd.SafeEvent t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static utl_mgd.SafeEvent RootGet(gy* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (utl_mgd.SafeEvent)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RootFree(gz* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static gz* RootSet(gz* a, NodeTimer t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static NodeTimer RootGet(gz* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (NodeTimer)handle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static NodeTimer RootTarget(gz* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return (NodeTimer)handle.Target;
	}

	/// <summary>
	/// Stores the new handle's integer value in the slot; its target stays null, so RootGet returns
	/// null until RootSet supplies an object.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static gp* RootAlloc(gp* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static gq* RootAlloc(gq* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static gr* RootAlloc(gr* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static gs* RootAlloc(gs* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static gt* RootAlloc(gt* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static gu* RootAlloc(gu* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static gv* RootAlloc(gv* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static gw* RootAlloc(gw* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static gx* RootAlloc(gx* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static gy* RootAlloc(gy* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static gz* RootAlloc(gz* a)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	/// <summary>
	/// The gp slot may hold any object; DepsChanged reads it with as, so a value that is not a
	/// dictionary counts as no snapshot.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static object RootGet(gp* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		return handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static gp* RootSet(gp* a, object t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return a;
	}

	/// <summary>
	/// After this the slot reads zero; RootAlloc must run again before the slot is used.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RootFree(gp* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle handle = (GCHandle)intPtr;
		handle.Free();
		*(int*)a = 0;
	}
}
