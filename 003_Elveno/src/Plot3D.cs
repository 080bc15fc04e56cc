using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	/// <summary>
	/// The data of a 3-D plot, from a function or from data. limits holds xmin, xmax, ymin, ymax
	/// (NaN: open; open ends of a function's domain are -10 and 10) and gridn the number of
	/// x and y points at which a function is sampled. The surface comes back as
	/// (kind, (X, Y, Z)): x runs down the rows of the grids and y along the columns.
	/// </summary>
	public class Plot3D
	{
		protected const int FCN_Y_XZ = 0;   // z = f(x, y, params...)
		protected const int PARAMETRIC = 1; // a vector of three functions x, y, z of (u, v, params...)
		protected const int SAME = 2;       // z = f(x, y), used as given
		protected const int ZVEC_XY = 3;    // scattered points: columns x, y, z
		protected const int ZMAT_XY = 4;    // z over the row and column indices
		protected const int XYZ = 5;        // a vector of the three grids X, Y, Z

		protected int m_origin;
		protected object m_scale;
		protected MatVal m_limits;
		protected object m_gridn;
		protected int m_plotType;
		protected Function m_F;
		protected MatVal m_mdata;
		private readonly object[] m_param;

		public Plot3D(int origin, object exp, object scale, object limits, object gridn, object[] param)
		{
			m_origin = origin;
			m_scale = scale;
			m_gridn = gridn;
			m_param = param ?? new object[0];
			// A copy, since contouring matrix data rewrites the limits.
			m_limits = limits == null ? new MatVal(new double[] { double.NaN, double.NaN, double.NaN, double.NaN }) : new MatVal(Utl.as_rvector(limits));
			if (m_limits.Rows != 4)
				AppException.Raise("plot3D invalid limits vector", 4);

			m_F = AsFunction(exp);
			if (m_F != null)
			{
				m_plotType = m_param.Length > 0 ? FCN_Y_XZ : SAME;
				return;
			}
			m_mdata = Utl.as_matrix(exp, 2);
			if (m_mdata.Cols == 1 && m_mdata.Rows > 0 && AsFunction(m_mdata[0]) != null)
				m_plotType = PARAMETRIC;
			else if (m_mdata.Cols == 1 && m_mdata.Rows > 0 && m_mdata[0] is MatVal)
				m_plotType = XYZ;
			else
				m_plotType = m_mdata.Cols == 3 ? ZVEC_XY : ZMAT_XY;
		}

		private static Function AsFunction(object v)
		{
			DimVal d = v as DimVal;
			return (object)d != null ? d.IsFunction : v as Function;
		}

		public MatVal eval_3d_plot()
		{
			switch (m_plotType)
			{
				case FCN_Y_XZ:
				case SAME:
					return explicitSurface_rangized();
				case PARAMETRIC:
					return parametricSurface();
				case ZMAT_XY:
					// x and y are the row and column indices plus origin.
					double[] ij = { m_origin, m_origin + m_mdata.Rows - 1, m_origin, m_origin + m_mdata.Cols - 1 };
					return MatVal.Pair(new StrVal("matrix"), MatVal.Triple(
						Grid(m_mdata.Rows, m_mdata.Cols, ij, (u, v) => new NumVal(u)),
						Grid(m_mdata.Rows, m_mdata.Cols, ij, (u, v) => new NumVal(v)), Scaled(m_mdata)));
				case XYZ:
					if (m_mdata.Rows != 3)
						AppException.Raise("plot3D unsupported data format");
					return MatVal.Pair(new StrVal("grid"), MatVal.Triple(m_mdata[0], m_mdata[1], Scaled(Utl.as_matrix(m_mdata[2]))));
				default:
					MatVal points = m_mdata.Canonicalize();
					points.setcolumn(2, Scaled(m_mdata.Column(2)));
					return MatVal.Pair(new StrVal("points"), points);
			}
		}

		/// <summary>
		/// z = f(x, y, params...) on the grid over the limits.
		/// </summary>
		protected MatVal explicitSurface_rangized()
		{
			int nx, ny;
			double[] b = Domain(out nx, out ny);
			return MatVal.Pair(new StrVal("surface"), MatVal.Triple(
				Grid(nx, ny, b, (u, v) => new NumVal(u)),
				Grid(nx, ny, b, (u, v) => new NumVal(v)),
				Scaled(Grid(nx, ny, b, (u, v) => Call(m_F, u, v)))));
		}

		/// <summary>
		/// x(u, v), y(u, v) and z(u, v) on the grid of u and v over the limits.
		/// </summary>
		protected MatVal parametricSurface()
		{
			if (m_mdata.Rows != 3)
				AppException.Raise("plot3D unsupported data format");
			int nu, nv;
			double[] b = Domain(out nu, out nv);
			MatVal[] xyz = new MatVal[3];
			for (int k = 0; k < 3; k++)
			{
				Function f = AsFunction(m_mdata[k]);
				if (f == null)
					AppException.Raise("must be function", 2);
				xyz[k] = Grid(nu, nv, b, (u, v) => Call(f, u, v));
			}
			return MatVal.Pair(new StrVal("parametric"), MatVal.Triple(xyz[0], xyz[1], Scaled(xyz[2])));
		}

		private double[] Domain(out int nx, out int ny)
		{
			MatVal grid = Utl.as_ivector(m_gridn);
			nx = (int)grid.get_real(0);
			ny = (int)grid.get_real(1);
			if (nx < 2 || ny < 2)
				AppException.Raise("plot3D invalid grid", 5);
			double[] b = new double[4];
			for (int k = 0; k < 4; k++)
			{
				b[k] = m_limits.get_real(k);
				if (Double.IsNaN(b[k]))
					b[k] = k % 2 == 0 ? -10 : 10;
			}
			if (b[0] >= b[1] || b[2] >= b[3])
				AppException.Raise("plot3D invalid limits vector", 4);
			return b;
		}

		private object Call(Function f, double u, double v)
		{
			object[] args = new object[2 + m_param.Length];
			args[0] = new NumVal(u);
			args[1] = new NumVal(v);
			m_param.CopyTo(args, 2);
			return f.Invoke(args);
		}

		private MatVal Scaled(MatVal z)
		{
			return m_scale == null ? z : (MatVal)Plot.OpScaleInverse(z, m_scale);
		}

		/// <summary>
		/// g at the nu by nv points spread evenly over b (umin, umax, vmin, vmax); every value must
		/// be a real number of one dimension.
		/// </summary>
		private static MatVal Grid(int nu, int nv, double[] b, Func<double, double, object> g)
		{
			MatVal m = new MatVal(nu, nv);
			Dim dim = null;
			for (int i = 0; i < nu; i++)
			{
				for (int j = 0; j < nv; j++)
				{
					NumVal z = Utl.as_scalar(g(b[0] + (nu > 1 ? i * (b[1] - b[0]) / (nu - 1) : 0), b[2] + (nv > 1 ? j * (b[3] - b[2]) / (nv - 1) : 0)));
					if (z == null)
						AppException.Raise("plot3D function must return scalar or 3 element vector", 1);
					if (dim == null)
						dim = z.m_dim;
					else if (!Dim.Eq_b(dim, z.m_dim))
						AppException.Raise("inconsistent units", 1);
					m.set_real(i, j, z.asReal(1));
				}
			}
			m.m_dim = dim ?? Dim.identity;
			return m;
		}
	}
}
