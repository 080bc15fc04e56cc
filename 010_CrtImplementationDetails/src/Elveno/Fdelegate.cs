using Mcd;
using Mpl.Run;

namespace Elveno
{
	public delegate double delegate_dbl_to_dbl(double x);

	public delegate num_val delegate_dbl_to_cplx(double x);

	/// <summary>
	/// A script function of one number as a delegate over plain doubles.
	/// </summary>
	public struct Fdelegate
	{
		public static delegate_dbl_to_dbl dbl_to_dbl(Function f)
		{
			F<object, object> g = f.AsDelegate_1();
			return x => ((DimVal)g(new NumVal(x))).asReal(1u);
		}

		public static delegate_dbl_to_cplx dbl_to_cplx(Function f)
		{
			F<object, object> g = f.AsDelegate_1();
			return delegate(double x)
			{
				NumVal r = g(new NumVal(x)) as NumVal;
				if ((object)r == null)
				{
					AppException.Raise("must be scalar", 1u);
				}
				return r.Data;
			};
		}
	}
}
