using System;

namespace Spirit
{
    internal static class EnumHelper
    {
        /// <summary>The member of T with this value; false when T defines none.</summary>
        public static bool TryParse<T>(int value, out T result) where T : struct
        {
            result = (T)Enum.ToObject(typeof(T), value);
            return Enum.IsDefined(typeof(T), result);
        }
    }
}
