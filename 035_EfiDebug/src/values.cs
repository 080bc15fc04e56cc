/*
 * Static helpers cast loosely typed arguments to DimVal and forward them to matrix and function
 * routines: a right fold over a vector, one- and two-index updates, and a map. The static
 * constructor runs the empty Update.
 */
using System;
using Mpl.Run;
using Mcd;
using Any = System.Object;

namespace EfiDebug
{
  public class values
  {
    public static void Update()
    {
    }

    public static Any mc_foldr(Any a, Any b, Any c)
    {
      Any function = ((DimVal)a).asFunctionN(2, 1u);
      DimVal vector = ((DimVal)c);
      int size = vector.Isize;
      Any accumulator = b;

      // Walks from the last index downward, passing the accumulator as the second argument; when size is
      // zero, b is returned unchanged.
      for (int index = size - 1; index >= 0; index--)
      {
        // With subtraction, b = 0 and vector [1,2,3], this gives 3-0=3, 2-3=-1, then 1-(-1)=2.
        accumulator = ((Function)function).Call_2<Any, Any, Any>((Any)vector.iterator_get(index), accumulator);
      }

      return accumulator;
    }

    public static Any mc_update2(Any a, Any b, Any c, Any d)
    {
      // Both indices go through asDimlessInt before the set.
      return MatVal.mcd_setm_2(a, ((DimVal)b).asDimlessInt(), ((DimVal)c).asDimlessInt(), d);
    }

    public static Any mc_update1(Any a, Any b, Any c)
    {
      return ((DimVal)a).matrix_set_1(((DimVal)b).asDimlessInt(), c);
    }

    public static Any mc_mapvector(Any a, Any b)
    {
      return MatVal.map(((DimVal)a).asFunctionN(1, 1u), ((DimVal)b));
    }

    static values()
    {
      Update();
    }
  }

}
