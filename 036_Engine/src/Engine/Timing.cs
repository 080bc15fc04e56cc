/*
 * Lazily builds one native PerformanceTimer, caches its pointer in Module1.bt and marks bit 1 of
 * Module1.ca; the four public methods pass that shared pointer to Module1 routines.
 */
using Microsoft.VisualC;
using utl;

namespace Engine
{
    public class Timing
    {
        private unsafe static PerformanceTimer* GetTimer()
	{
	    if ((1u & Module1.ca) == 0u) {
		Module1.ca |= 1u;
		try {
		    PerformanceTimer* array_1 = (PerformanceTimer*) Module1.@new(80), array = array_1;
		    try {
			PerformanceTimer* result = array_1 != null ? Module1.hf(array_1) : null;
			// Clearing array hands ownership to Module1.bt, so the finally block releases the
			// allocation only when construction threw.
			array = null;
			Module1.bt = result;
		    } finally {
			if (array != null) {
			    Module1.delete(array);
			}
		    }
		} catch {
		    // Clearing the bit lets a later call try construction again.
		    Module1.ca &= (~1u);
		    throw;
		}
	    }
	    return Module1.bt;
	}
        public static unsafe void Start()
	{
	    Module1.hh(Engine.Timing.GetTimer());
	}
        public static unsafe void Stop()
	{
	    Module1.hi(Engine.Timing.GetTimer());
	}
        public static unsafe void Reset()
	{
	    Module1.hj(Engine.Timing.GetTimer());
	}
        public static unsafe double GetElapsed()
	{
	    return Module1.hg(Engine.Timing.GetTimer());
	}
    }
}
