/*
 * Declares a class whose only state is a private static Hashtable, created when the type
 * initializes.
 */
using System.Collections;

namespace Engine
{
    public class Timing2
    {
        public Timing2()
	{
	}
        private static Hashtable m_table = new Hashtable();
    }
}
