/*
 * Calls expr and then always calls cleanup, even when expr throws, returning expr's result; both
 * calls get the shared one-element array holding null.
 */
using Mpl.Run;

namespace Engine
{
    public struct UnwindProtect
    {
        public static object[] s_args;
        public static object Evaluate(Function expr, Function cleanup)
	{
	    object result;
	    try {
		result = expr.Call((object) Engine.UnwindProtect.s_args);
	    } finally {
		cleanup.Call((object) Engine.UnwindProtect.s_args);
	    }
	    return result;
	}
        static UnwindProtect()
	{
	    s_args = new object[1];
	    s_args[0] = null;
	}
    }
}
