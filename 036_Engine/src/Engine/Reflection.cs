/*
 * Resolves a type name with Type.GetType first, then by asking each assembly loaded in the current
 * AppDomain in turn; returns null when none of them knows it.
 */
using System;
using System.Reflection;

namespace Engine
{
    public struct Reflection
    {
        public static Type FindType(string tname)
	{
	    Type type = Type.GetType(tname);
	    if (type != null) {
		return type;
	    }
	    Assembly[] array = AppDomain.CurrentDomain.GetAssemblies();
	    for (int i = 0; i < array.Length; i++) {
		type = array[i].GetType(tname);
		if (type != null) {
		    return type;
		}
	    }
	    return null;
	}
    }
}
