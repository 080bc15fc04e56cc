/*
 * Converts between Cartesian, polar, cylindrical and spherical coordinates, and turns a
 * polyhedron's vertices into an edge path for plotting. Each converter reads its inputs with R,
 * passing along the position of each argument. It returns a MatVal vector in which lengths carry a
 * Dim taken from the inputs and angles carry none. mc_Polyhedron gets its vertices from
 * Elveno.Graphics, keeps the vertex pairs at the shortest distance as edges, and writes them out
 * as three column vectors.
 */
using System;
using System.Collections.Generic;
using Mcd;
using Mpl.Run;

namespace EfiGraphics
{
    /// <summary>
    /// Coordinate transforms (θ the angle in the xy-plane, φ the angle from the z-axis) and the
    /// polyhedron plot data of the graphing built-ins.
    /// </summary>
    public class values
    {
        /// <summary>
        /// Reads o as a real number through DimVal.asReal; arg is the 1-based position of that
        /// argument.
        /// </summary>
        private static double R(object o, uint arg) { return ((DimVal)o).asReal(arg); }

        /// <summary>
        /// Hands the dimensions of a and b to Dim.Eq; the converters use the returned Dim for every
        /// length they output.
        /// </summary>
        private static Dim Same(object a, object b, uint arg) { return Dim.Eq(DimVal.DimOf(a), DimVal.DimOf(b), arg); }

        private static MatVal Vec(params NumVal[] v) { return new MatVal(v); }

        public static object mc_xy2pol(object x, object y)
        {
            // r = sqrt(x² + y²) takes the shared dimension and θ = atan2(y, x) is dimensionless;
            // e.g. (0, -2) gives r = 2, θ = -π/2.
            Dim d = Same(x, y, 2);
            return Vec(new NumVal(Math.Sqrt(R(x, 1) * R(x, 1) + R(y, 2) * R(y, 2)), 0, d), new NumVal(Math.Atan2(R(y, 2), R(x, 1))));
        }

        public static object mc_pol2xy(object r, object θ)
        {
            // θ's dimension goes to Dim.Id and the result is not kept; both outputs take r's
            // dimension.
            Dim.Id(DimVal.DimOf(θ), 2);
            Dim d = DimVal.DimOf(r);
            return Vec(new NumVal(R(r, 1) * Math.Cos(R(θ, 2)), 0, d), new NumVal(R(r, 1) * Math.Sin(R(θ, 2)), 0, d));
        }

        public static object mc_xyz2cyl(object x, object y, object z)
        {
            Dim d = Same(x, y, 2);
            // The result of this call is dropped; d, taken from x and y, is used for z as well.
            Same(x, z, 3);
            return Vec(new NumVal(Math.Sqrt(R(x, 1) * R(x, 1) + R(y, 2) * R(y, 2)), 0, d), new NumVal(Math.Atan2(R(y, 2), R(x, 1))), new NumVal(R(z, 3), 0, d));
        }

        public static object mc_cyl2xyz(object r, object θ, object z)
        {
            Dim d = Same(r, z, 3);
            Dim.Id(DimVal.DimOf(θ), 2);
            return Vec(new NumVal(R(r, 1) * Math.Cos(R(θ, 2)), 0, d), new NumVal(R(r, 1) * Math.Sin(R(θ, 2)), 0, d), new NumVal(R(z, 3), 0, d));
        }

        public static object mc_xyz2sph(object x, object y, object z)
        {
            Dim d = Same(x, y, 2);
            Same(x, z, 3);
            double a = R(x, 1), b = R(y, 2), c = R(z, 3), r = Math.Sqrt(a * a + b * b + c * c);
            // The r == 0 test sets φ to 0 at the origin instead of computing acos(0/0); e.g. (1,
            // 0, 0) gives r = 1, θ = 0, φ = π/2, and (0, 0, 2) gives φ = 0.
            return Vec(new NumVal(r, 0, d), new NumVal(Math.Atan2(b, a)), new NumVal(r == 0 ? 0 : Math.Acos(c / r)));
        }

        public static object mc_sph2xyz(object r, object θ, object φ)
        {
            Dim d = DimVal.DimOf(r);
            Dim.Id(DimVal.DimOf(θ), 2);
            Dim.Id(DimVal.DimOf(φ), 3);
            double a = R(r, 1), t = R(θ, 2), p = R(φ, 3);
            return Vec(new NumVal(a * Math.Sin(p) * Math.Cos(t), 0, d), new NumVal(a * Math.Sin(p) * Math.Sin(t), 0, d), new NumVal(a * Math.Cos(p), 0, d));
        }

        /// <summary>
        /// Polyhedron(S): the edges of the polyhedron S (its number, name or Wythoff symbol, as
        /// PolyLookup knows them) on the unit sphere, as the vectors x, y, z of a path that draws
        /// each edge and breaks (NaN) between edges.
        /// </summary>
        public static object mc_Polyhedron(object s)
        {
            int n = Elveno.Graphics.PolyhedronIndex(s);
            List<double[]> v = Elveno.Graphics.PolyhedronVertices(n);
            // The first pass finds the shortest distance between any two vertices; with fewer than
            // two vertices it stays double.MaxValue and no edges come out.
            double min = double.MaxValue;
            for (int i = 0; i < v.Count; i++)
                for (int j = i + 1; j < v.Count; j++) min = Math.Min(min, Dist(v[i], v[j]));
            List<double[]> path = new List<double[]>();
            for (int i = 0; i < v.Count; i++)
                for (int j = i + 1; j < v.Count; j++)
                    if (Dist(v[i], v[j]) < min * (1 + 1e-9))
                    {
                        // Each edge adds three rows: its two ends and a NaN row that breaks the
                        // line. The 1e-9 relative slack lets equal edges that differ only by
                        // rounding all pass. For eight vertices placed like a cube, 12 of the 28
                        // pairs pass and the path has 36 rows.
                        path.Add(v[i]); path.Add(v[j]); path.Add(new[] { double.NaN, double.NaN, double.NaN });
                    }
            MatVal x = new MatVal(path.Count), y = new MatVal(path.Count), z = new MatVal(path.Count);
            for (int k = 0; k < path.Count; k++)
            {
                x.set_real_1(k, path[k][0]); y.set_real_1(k, path[k][1]); z.set_real_1(k, path[k][2]);
            }
            // The result is a vector holding the three column vectors, each with one entry per
            // path row.
            return new MatVal(new object[] { x, y, z });
        }

        private static double Dist(double[] a, double[] b)
        {
            return Math.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1]) + (a[2] - b[2]) * (a[2] - b[2]));
        }
    }
}
