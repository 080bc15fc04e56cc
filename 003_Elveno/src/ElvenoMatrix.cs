using Mcd;
using Mpl.Run;

namespace ElvenoMatrix
{
	/// <summary>
	/// The matrix module's scaling: a value expressed in the units of a scale is the value divided
	/// by the scale (element by element for a matrix).
	/// </summary>
	public class values
	{
		public static object op_scale_inverse(object x, object scale)
		{
			return Elveno.Matrix.div(x, scale);
		}

		/// <summary>
		/// f, with each result divided by scale.
		/// </summary>
		public static object inverse_scale_function(Function f, object scale)
		{
			return new Scaled(f, scale);
		}

		private class Scaled : Function
		{
			private readonly Function m_f;
			private readonly object m_scale;

			public Scaled(Function f, object scale)
			{
				m_f = f;
				m_scale = scale;
			}

			public override int Purity { get { return m_f.Purity; } }

			public override object Apply(object[] args)
			{
				return op_scale_inverse(m_f.Apply(args), m_scale);
			}
		}
	}
}
