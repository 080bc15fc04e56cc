using System;
using System.Collections.Generic;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	public static partial class Graphics
	{
		// The polyhedra known by number (from 1): name, dual and Wythoff symbol.
		private static readonly string[,] s_polyhedra =
		{
			{ "tetrahedron", "tetrahedron", "3|2 3" },
			{ "octahedron", "hexahedron", "4|2 3" },
			{ "hexahedron", "octahedron", "3|2 4" },
			{ "icosahedron", "dodecahedron", "5|2 3" },
			{ "dodecahedron", "icosahedron", "3|2 5" },
		};

		/// <summary>
		/// PolyLookup(n): the vector of name, dual name and Wythoff symbol of polyhedron n.
		/// </summary>
		public static object LookupPolyhedron(object n)
		{
			int k = PolyhedronIndex(n);
			return new MatVal(new object[] { new StrVal(s_polyhedra[k, 0]), new StrVal(s_polyhedra[k, 1]), new StrVal(s_polyhedra[k, 2]) });
		}

		/// <summary>
		/// The table row of a polyhedron given by number, name or Wythoff symbol.
		/// </summary>
		public static int PolyhedronIndex(object s)
		{
			string name = (s as DimVal)?.IsString;
			if (name == null)
			{
				int n = ((DimVal)s).asInt(1);
				if (n < 1 || n > s_polyhedra.GetLength(0))
					AppException.Raise("no polyhedron of that number", 1);
				return n - 1;
			}
			for (int k = 0; k < s_polyhedra.GetLength(0); k++)
				if (string.Equals(s_polyhedra[k, 0], name, StringComparison.OrdinalIgnoreCase) || s_polyhedra[k, 2].Replace(" ", "") == name.Replace(" ", ""))
					return k;
			return (int)AppException.Raise("unknown polyhedron", 1);
		}

		/// <summary>
		/// The vertices of polyhedron k on the unit sphere.
		/// </summary>
		public static List<double[]> PolyhedronVertices(int k)
		{
			double p = (1 + Math.Sqrt(5)) / 2;
			List<double[]> v = new List<double[]>();
			Action<double, double, double> cyc = (a, b, c) => { v.Add(new[] { a, b, c }); v.Add(new[] { c, a, b }); v.Add(new[] { b, c, a }); };
			switch (k)
			{
				case 0:
					v.Add(new[] { 1.0, 1, 1 }); v.Add(new[] { 1.0, -1, -1 }); v.Add(new[] { -1.0, 1, -1 }); v.Add(new[] { -1.0, -1, 1 });
					break;
				case 1:
					foreach (double s in new[] { 1.0, -1 }) cyc(s, 0, 0);
					break;
				case 2:
					foreach (double a in new[] { 1.0, -1 }) foreach (double b in new[] { 1.0, -1 }) foreach (double c in new[] { 1.0, -1 }) v.Add(new[] { a, b, c });
					break;
				case 3:
					foreach (double a in new[] { 1.0, -1 }) foreach (double b in new[] { p, -p }) cyc(0, a, b);
					break;
				default:
					foreach (double a in new[] { 1.0, -1 }) foreach (double b in new[] { 1.0, -1 }) foreach (double c in new[] { 1.0, -1 }) v.Add(new[] { a, b, c });
					foreach (double a in new[] { 1 / p, -1 / p }) foreach (double b in new[] { p, -p }) cyc(0, a, b);
					break;
			}
			foreach (double[] x in v)
			{
				double r = Math.Sqrt(x[0] * x[0] + x[1] * x[1] + x[2] * x[2]);
				for (int i = 0; i < 3; i++) x[i] /= r;
			}
			return v;
		}
	}
}
