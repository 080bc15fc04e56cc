using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	public static partial class Graphics
	{
		/// <summary>
		/// Maps scattered points (x, y, z, each a matrix read element by element) onto a regular
		/// nx by ny grid over their bounding box, by inverse distance weighting (Shepard, power 2);
		/// a grid node on a data point takes its value. Returns the triple of grids X, Y, Z, where
		/// x runs down the rows and y along the columns, or NaN when the points span no area.
		/// </summary>
		public static object map2Dpoints(object x, object y, object z, object nx, object ny)
		{
			MatVal xm = Utl.as_rmatrix(x), ym = Utl.as_rmatrix(y), zm = Utl.as_rmatrix(z);
			int n = xm.Isize;
			if (ym.Isize != n || zm.Isize != n)
				AppException.Raise("plot3D inconsistent Create format", 3);
			int cols = (int)Utl.as_pint(nx, 4), rows = (int)Utl.as_pint(ny, 5);
			double x0 = double.MaxValue, x1 = double.MinValue, y0 = double.MaxValue, y1 = double.MinValue;
			for (int k = 0; k < n; k++)
			{
				x0 = Math.Min(x0, xm.get_real(k));
				x1 = Math.Max(x1, xm.get_real(k));
				y0 = Math.Min(y0, ym.get_real(k));
				y1 = Math.Max(y1, ym.get_real(k));
			}
			if (!(x0 < x1 && y0 < y1) || cols < 2 || rows < 2)
				return NumVal.NaN;

			MatVal X = new MatVal(cols, rows), Y = new MatVal(cols, rows), Z = new MatVal(cols, rows);
			for (int i = 0; i < cols; i++)
			{
				for (int j = 0; j < rows; j++)
				{
					double px = x0 + i * (x1 - x0) / (cols - 1), py = y0 + j * (y1 - y0) / (rows - 1);
					double sw = 0, swz = 0;
					for (int k = 0; k < n; k++)
					{
						double dx = xm.get_real(k) - px, dy = ym.get_real(k) - py, d2 = dx * dx + dy * dy;
						if (d2 == 0)
						{
							sw = 1;
							swz = zm.get_real(k);
							break;
						}
						sw += 1 / d2;
						swz += zm.get_real(k) / d2;
					}
					X.set_real(i, j, px);
					Y.set_real(i, j, py);
					Z.set_real(i, j, swz / sw);
				}
			}
			X.m_dim = xm.m_dim;
			Y.m_dim = ym.m_dim;
			Z.m_dim = zm.m_dim;
			return MatVal.Triple(X, Y, Z);
		}
	}
}
