/*
 * Computes contour data for a 3D plot: plot_Contour picks a data source according to the plot type
 * inherited from Plot3D, checks its shape, wraps it in a ContourMain and returns getContours for
 * the levels stored at construction.
 */
using Mcd;
using Mpl.Run;


namespace Elveno
{
	public class Contour : Plot3D
	{
		/// <summary>
		/// Held untouched until plot_Contour passes it to getContours.
		/// </summary>
		private object m_levels;
		
		public Contour(int origin, object exp, object scale, object limits, object gridn, object levels, object[] param) :
		base(origin, exp, scale, limits, gridn, param)
		{
			m_levels = levels;
		}

		public MatVal plot_Contour()
		{
			MatVal F, ret;
			ContourMain main;
			
			switch (m_plotType)
			{
				case FCN_Y_XZ:
					F = explicitSurface_rangized();
					// The surface cases take get___n6b86b273ff34fce19d6b804e(1) of the generated
					// surface and pass a fixed NumVal of 1 with Dim.identity instead of m_scale.
					ret = F.get___n6b86b273ff34fce19d6b804e(1) as MatVal;
					
					main = new ContourMain(ret, m_origin, m_limits, new NumVal(1, 0, Dim.identity));
					return main.getContours(m_levels);
				case PARAMETRIC:
					F = this.parametricSurface();
					ret = F.get___n6b86b273ff34fce19d6b804e(1) as MatVal;
					
					main = new ContourMain(ret, m_origin, m_limits, new NumVal(1, 0, Dim.identity));
					return main.getContours(m_levels);

				case SAME:
					// Reuses m_F, with m_gridn taking the place of m_origin.
					main = new ContourMain(m_F, m_gridn, m_limits, m_scale);
					return main.getContours(m_levels);

				case ZVEC_XY:
				case ZMAT_XY:
					if (!m_mdata.IsUniformScalar)
						AppException.Raise("plot3D non uniform data");
					// A contour grid needs at least two rows and two columns.
					if (m_mdata.Rows < 2 || m_mdata.Cols < 2)
						AppException.Raise("plot3D unsupported data format");

					main = new ContourMain(m_mdata, m_origin, m_limits, m_scale);
					return main.getContours(m_levels);

				case XYZ:
					// XYZ data must hold exactly three parts of equal shape, each at least two
					// columns wide.
					if (m_mdata.Rows != 3)
					   	AppException.Raise("plot3D unsupported data format");
					MatVal column0 = m_mdata.get___n6b86b273ff34fce19d6b804e(0) as MatVal;
					MatVal column1 = m_mdata.get___n6b86b273ff34fce19d6b804e(1) as MatVal;
					MatVal column2 = m_mdata.get___n6b86b273ff34fce19d6b804e(2) as MatVal;
					if (column0.Cols != column1.Cols || column0.Rows != column1.Rows)
						AppException.Raise("plot3D inconsistent Create format");
					if (column0.Cols != column2.Cols || column0.Rows != column2.Rows)
						AppException.Raise("plot3D inconsistent Create format");
					if (column0.Cols < 2)
					   	AppException.Raise("plot3D unsupported data format");

					main = new ContourMain(m_mdata, m_origin, m_limits, m_scale);
					return main.getContours(m_levels);

				default:
					AppException.Raise("plot3D unsupported data format");
					break;
			}
			return null;
		}
	} // class Contour
} // namespace Elveno
