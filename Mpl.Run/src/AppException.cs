using System;

namespace Mpl.Run
{
    /// <summary>
    /// Error raised by compiled math code. Argument is the 1-based position of the offending
    /// argument and Handle the region handle (region in the high 16 bits, tag in the low 16);
    /// uint.MaxValue in either means no location.
    /// </summary>
    [Serializable]
    public class AppException : Exception
    {
        private readonly uint m_argument = uint.MaxValue;
        private readonly uint m_handle = uint.MaxValue;

        public AppException(string msg) : base(msg)
        {
        }

        public AppException(string msg, Exception inner, uint argument, uint handle) : base(msg, inner)
        {
            m_argument = argument;
            m_handle = handle;
        }

        public uint Argument { get { return m_argument; } }
        public uint Handle { get { return m_handle; } }
        public uint Region { get { return m_handle == uint.MaxValue ? uint.MaxValue : m_handle >> 16; } }
        public uint Tag { get { return m_handle == uint.MaxValue ? uint.MaxValue : m_handle & 0xffff; } }

        /// <summary>
        /// Always throws; the object return lets callers write "return Raise(...)".
        /// </summary>
        public static object Raise(string msg)
        {
            throw new AppException(msg);
        }

        public static object Raise(Exception e)
        {
            throw e;
        }

        public static object Raise(string msg, uint argument)
        {
            throw new AppException(msg, null, argument, uint.MaxValue);
        }
    }
}
