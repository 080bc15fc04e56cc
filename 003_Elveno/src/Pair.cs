/*
 * Mutable value holder for two values of the same type.
 */
namespace Elveno
{
	internal struct Pair<T>
	{
		public T x;
		public T y;
		public Pair(T xx, T yy)
		{
			x = xx;
			y = yy;
		}
	}
}
