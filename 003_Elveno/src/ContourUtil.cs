using System;
using System.Collections.Generic;

namespace Elveno {

/// <summary>
/// Geometry helpers for contours in world coordinates: side of a contour, an edge sample point,
/// closing edge loops and area.
/// </summary>
public class ContourUtil
{
    //-------------------------------------------------
    //Check to see the direction the contour curve is heading
    //in order to figure out the inner/outer area return
    // -1 : inner; 1: outer; -2: error
    public int ContourGradient(List<shpPoint3D> cntr, glMesh grid,Mpl.Run.Function F)
    {
        // Each window of three consecutive points is checked until one turns left strictly. Fewer
        // than three points gives -2.
        for (int i = 0; i < cntr.Count-2; ++i)
        {
            shpPoint3D p1 = cntr[i];
            shpPoint3D p2 = cntr[i+1];
            shpPoint3D p3 = cntr[i+2];
            double v21_x = p2.X() - p1.X();
            double v21_y = p2.Y() - p1.Y();
            // Zero-length segments have no direction and would give a false zero cross product.
            if (Math.Abs(v21_x) < 1.0E-7 && Math.Abs(v21_y) < 1.0E-7)
                continue;

            double v32_x = p3.X() - p2.X();
            double v32_y = p3.Y() - p2.Y();
            if (Math.Abs(v32_x) < 1.0E-7 && Math.Abs(v32_y) < 1.0E-7)
                continue;

            //cross product
            double c = v21_x*v32_y-v21_y*v32_x;

            //for c 1: outer; -1: inner
            if (c > 1.0E-5)
            {
                double r_x, r_y;
                this.get_bisectorX(p1, p2, p3, out r_x, out r_y);

                // The sample point lies 10% of the way from p2 toward the bisector foot, on the
                // inner side of the turn.
                double p_xx = p2.X() + 1.0E-1*(r_x - p2.X());
                double p_yy = p2.Y() + 1.0E-1*(r_y - p2.Y());

                //get sample p_x p_y's four vertices (a line one grid ahead and another behind) 
                //(this is to ensure the selected four vertices form a cell together)
                int inx = i - 1;
                // Neighbour indices wrap around, so the contour is treated as closed.
                if(inx < 0)
                    inx = inx + cntr.Count;

                shpPoint3D q1 = cntr[inx];

                inx = i + 3;
                if (inx > cntr.Count - 1)
                    inx = inx - cntr.Count;

                shpPoint3D q2 = cntr[inx];

                double ip_val = this.get_nearest_in_vertex_value(q1, p1, p2, p3, q2, new shpPoint3D(p_xx,p_yy,0), grid);

                if (double.IsNaN(ip_val))
                {
                    return -2;
                }

                double cross_z = p2.Z();

                // If the contour level is above the nearby grid value, the turn side is lower and
                // the result is -1. Equal values move on to the next window.
                if (cross_z > ip_val)
                    return -1;
                else if (cross_z < ip_val)
                    return 1;

            }
        }

        // No usable left turn, or every sample was tied.
        return -2;
    }

    private void get_bisectorX(shpPoint3D p1, shpPoint3D p2, shpPoint3D p3, out double x, out double y)
    {
        //(x',y') is the bisector's X. P1P2P3 is with direction in a anti-clockwise,
        //X is on P2 which P1P2 and P2P3 meets at
        double d12 = Math.Sqrt((p2.X()-p1.X())*(p2.X()-p1.X())+(p2.Y()-p1.Y())*(p2.Y()-p1.Y()));
        double d23 = Math.Sqrt((p3.X()-p2.X())*(p3.X()-p2.X())+(p3.Y()-p2.Y())*(p3.Y()-p2.Y()));
        double d13 = Math.Sqrt((p3.X()-p1.X())*(p3.X()-p1.X())+(p3.Y()-p1.Y())*(p3.Y()-p1.Y()));

        // Angle bisector theorem: the foot divides P1P3 in the ratio d12:d23. For example d12 1,
        // d23 3 and d13 4 give u11 3 and u12 1, so the foot lies a quarter of the way from P1.
        // Coincident points make this divide by zero.
        double u11 = d13/(1+d12/d23);  //x' = x1+t*(x3-x1)
        double u12 = d13 - u11;        //t = u11 / d13;

        x = (p3.X()-p1.X())*u12/d13 + p1.X();
        y = (p3.Y()-p1.Y())*u12/d13 + p1.Y();
    }

    //Code from function 'field_fittings' to estimate the grid data
    private double interpGridData(double x, double y, glMesh grid)
    {
        double dx = grid.Rect().Dx / (grid.m_cols - 1);
        double dy = grid.Rect().Dy / (grid.m_rows - 1);

        // Cell index from position. A point exactly on the max edge is pulled into the last cell
        // so that i+1 and j+1 stay in range.
        int i = (int)((x - grid.Rect().xmin) / dx);
        int j = (int)((y - grid.Rect().ymin) / dy);

        if (j == (grid.m_rows-1))
            j = j - 1;

        if(i == (grid.m_cols-1))
            i = i - 1;

        double[] a = new double[4];

        //cell 'A'
        a[0] = grid.Vertex(j,i).Z();
        a[1] = grid.Vertex(j,i+1).Z();
        a[2] = grid.Vertex(j+1,i+1).Z();
        a[3] = grid.Vertex(j+1,i).Z();

        //scale in single cell
        double xi_x = grid.Vertex(j,i).X();
        double xi_y = grid.Vertex(j,i).Y();

        // Local coordinates in -1..1 across the cell for bilinear shape functions.
        double s = -1.0 + 2.0*(x - xi_x)/dx;
        double t = -1.0 + 2.0*(y - xi_y)/dy;

        double sum_b = 0.0;
        for(j=0;j<4;++j)
            sum_b += a[j]*this.shape_Qd(s,t,j);

        return sum_b;

    }

    /// <summary>
    /// Bilinear Q4 shape functions. Node order is (-1,-1), (1,-1), (1,1), (-1,1), the same order as
    /// a[] above.
    /// </summary>
    private double shape_Qd(double s, double t, int node)
    {
        //DQ4: (+-1,+-1)
        if(node == 0)
        {
            return (1-s)*(1-t)/4;
        }
        else if(node == 1)
        {
            return (1+s)*(1-t)/4;
        }
        else if (node == 2)
        {
            return (1+s)*(1+t)/4;
        }
        else
        {
            return (1-s)*(1+t)/4;
        }
    }

    //--------------------------------------------
    //Calculation Method 2: average out the four vertices
    //of the cell where the intersection is in and return
    //the average value for the whole cell
    //The method is to simplify the sampling by not
    //considering i,j's sub cell change, instead
    //will consider current cell and 8 other 
    //connected cells, find out which one add
    //the most part to the cross section
    //update 12/4/2013 new rule:
    //          1. Obtain quadrilateral surrounding the intersected cell
    //          2. if any sub-cell were excluded in the intersection, look to see if any of its four vertices is within the quadrilateral. if yes, it is this one (will have only one sub-cell if eligible)
    //          3. if all four sub-cells were involved in the intersection, find the average value as the representative
    private double get_nearest_in_vertex_value(shpPoint3D p0, shpPoint3D p1, shpPoint3D p2,
                                               shpPoint3D p3, shpPoint3D p4, shpPoint3D pi, glMesh grid)
    {
        double dx = grid.Rect().Dx / (grid.m_cols - 1);
        double dy = grid.Rect().Dy / (grid.m_rows - 1);

        // Same index clamp as interpGridData, so that j+1 and i+1 are valid.
        int i = (int)((pi.X()-grid.Rect().xmin)/dx);
        int j = (int)((pi.Y()-grid.Rect().ymin)/dy);

        if(j == (grid.m_rows-1))
            j--;
        if(i == (grid.m_cols-1))
            i--;

        double a, b, c, d;

        shpPoint3D p_x = new shpPoint3D(grid.Vertex(j,i).X() + dx/2.0, grid.Vertex(j,i).Y() + dy/2.0, 0);

        // If the segment from the cell centre to the sample crosses none of the four contour
        // pieces, the whole cell lies on the sample's side and its average is used.
        if (this.segXseg(p_x, pi, p0, p1, out a, out b, out c, out d) == 0 &&
            this.segXseg(p_x, pi, p1, p2, out a, out b, out c, out d) == 0 &&
            this.segXseg(p_x, pi, p2, p3, out a, out b, out c, out d) == 0 &&
            this.segXseg(p_x, pi, p3, p4, out a, out b, out c, out d) == 0)
            return (grid.Vertex(j, i).Z() + grid.Vertex(j, i + 1).Z() + grid.Vertex(j + 1, i + 1).Z() + grid.Vertex(j + 1, i).Z()) / 4;

        double sl = double.NaN;
        double len = grid.Rect().Dx + grid.Rect().Dy;

        // a is the length of the vertex-to-sample segment. The corner that is reachable without
        // crossing and is closest wins. The start len is larger than any in-cell distance.
        if (this.segXseg(grid.Vertex(j, i), pi, p0, p1, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j, i), pi, p1, p2, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j, i), pi, p2, p3, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j, i), pi, p3, p4, out a, out b, out c, out d) == 0)
        {
            sl = grid.Vertex(j,i).Z();
            len = a;
        }

        if (this.segXseg(grid.Vertex(j, i+1), pi, p0, p1, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j, i+1), pi, p1, p2, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j, i+1), pi, p2, p3, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j, i+1), pi, p3, p4, out a, out b, out c, out d) == 0 && a < len)
        {
            len = a;
            sl = grid.Vertex(j, i + 1).Z();
        }

        if (this.segXseg(grid.Vertex(j + 1, i+1), pi, p0, p1, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j + 1, i+1), pi, p1, p2, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j + 1, i+1), pi, p2, p3, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j + 1, i+1), pi, p3, p4, out a, out b, out c, out d) == 0 && a < len)
        {
            len = a;
            sl = grid.Vertex(j + 1, i + 1).Z();
        }

        if (this.segXseg(grid.Vertex(j + 1, i), pi, p0, p1, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j + 1, i), pi, p1, p2, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j + 1, i), pi, p2, p3, out a, out b, out c, out d) == 0 &&
            this.segXseg(grid.Vertex(j + 1, i), pi, p3, p4, out a, out b, out c, out d) == 0 && a < len)
        {
            len = a;
            sl = grid.Vertex(j + 1, i).Z();
        }

        if (double.IsNaN(sl))
        {
            // No corner was reachable. Probe points one hundredth of a cell inside each corner are
            // tried next, in the same order.
            p_x = new shpPoint3D(grid.Vertex(j, i).X() + dx/100, grid.Vertex(j, i).Y() + dy/100, 0);

            if (this.segXseg(p_x, pi, p0, p1, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p1, p2, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p2, p3, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p3, p4, out a, out b, out c, out d) == 0)
                return grid.Vertex(j, i).Z();

            p_x = new shpPoint3D(grid.Vertex(j, i + 1).X() - dx/100, grid.Vertex(j, i + 1).Y() + dy/100, 0);

            if (this.segXseg(p_x, pi, p0, p1, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p1, p2, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p2, p3, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p3, p4, out a, out b, out c, out d) == 0)
                return grid.Vertex(j, i + 1).Z();

            p_x = new shpPoint3D(grid.Vertex(j + 1, i + 1).X() - dx / 100, grid.Vertex(j + 1, i + 1).Y() - dy / 100, 0);

            if (this.segXseg(p_x, pi, p0, p1, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p1, p2, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p2, p3, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p3, p4, out a, out b, out c, out d) == 0)
                return grid.Vertex(j + 1, i + 1).Z();

            p_x = new shpPoint3D(grid.Vertex(j + 1, i).X() + dx / 100, grid.Vertex(j + 1, i).Y() - dy / 100, 0);

            if (this.segXseg(p_x, pi, p0, p1, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p1, p2, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p2, p3, out a, out b, out c, out d) == 0 &&
                this.segXseg(p_x, pi, p3, p4, out a, out b, out c, out d) == 0)
                return grid.Vertex(j + 1, i).Z();

            // NaN makes ContourGradient return -2.
            return double.NaN;
         }

        return sl;
    }

    //Segment cross segment - get their intersect
    private int segXseg(shpPoint3D p11, shpPoint3D p12, shpPoint3D p21, shpPoint3D p22, out double h1, out double h2, out double xs, out double ys)
    {
        //Get line section 1's parameters
        double x12 = p12.X() - p11.X();      //A1
        double y12 = p12.Y() - p11.Y();      //B1

        //Get line section 2's parameters
        double x34 = p22.X() - p21.X();    //A2
        double y34 = p22.Y() - p21.Y();    //B2

        //Get connection parameters
        double x31 = p21.X() - p11.X();    //C1
        double y31 = p21.Y() - p11.Y();    //C2

        //Determinant
        double e = x34*y12 - y34*x12;

        h1 = Math.Sqrt(x12*x12+y12*y12);
        h2 = Math.Sqrt(x34*x34+y34*y34);

        xs = double.NaN;
        ys = double.NaN;

        // Parallel or degenerate segments count as not crossing. h1 and h2 are set before this
        // return.
        if (Math.Abs(e) == 0)
            return 0;

        double k = 1/e;

        // k1 and k2 are the parameters along each segment, and both must lie in 0..1 for a
        // crossing. For example, for (0,0)-(2,0) against (1,-1)-(1,1) both are 0.5, giving (1,0).
        double k1 = (x34*y31-y34*x31)*k;
        double k2 = (x12*y31-y12*x31)*k;

        if (k1 < 0 || k1 > 1 || k2 < 0 || k2 > 1)
            return 0;

        xs = p11.X() + k1*x12;
        ys = p11.Y() + k1*y12;

        return 1;
    }

    //--------------------------------------------
    //Debug function to get one sample point for BFDL (shape one) inside -1
    //Method: 1. Identify the largest connected contours that form a loop
    //        2. Find out the intersects on the boundary edges
    //        3. Find two connected boundary contours to identify a rectangle: 
    //              3.1: Choose either another contour or a grid cell edge to form the final rectangle
    //        example: Boundary contour | Other based on rectangle's boundary | Used corner node
    //                            y                                  x                  dmin
    //        if there is only one contour
    //                          xmin/ymin    |      ymin/xmin
    //        if there are more than one contour
    //                  index 0               |  index max
    //     
    public Mcd.NumVal BGpoint(List<List<shpPoint3D>> allcontours, List<int> bCntrIdx, LRect3 rect)
    {
        //Return low x value if no boundary contours
        if (bCntrIdx.Count==0)
            return new Mcd.NumVal(rect.xmin,1);

        double eps = 0.0001;

        List<double[]> ss = new List<double[]>();

        //Check all four edges
        int j = 1;   //1 - y(xmin), 2 - y(xmax), 3 - x(ymin), 4 - x(ymax)
        double s = rect.ymin;
        while (true)
        {
            if (j == 2) s = rect.ymax;
            else if (j == 3) s = rect.xmin;
            else if (j == 4) s = rect.xmax;

            ss.Clear();

            foreach (int i in bCntrIdx)
            {
                List<shpPoint3D> strip = allcontours[i];
                double m, n, k, e;
                if (j < 3)
                {
                    m = strip[0].X();
                    n = strip[strip.Count - 1].X();

                    k = strip[0].Y();
                    e = strip[strip.Count - 1].Y();
                }
                else
                {
                    m = strip[0].Y();
                    n = strip[strip.Count - 1].Y();

                    k = strip[0].X();
                    e = strip[strip.Count - 1].X();
                }
                // Only contours with an end point on this edge count. Their span along the edge is
                // stored as a -1 open and +1 close pair.
                if (Math.Abs(k - s) < eps || Math.Abs(e - s) < eps)
                {
                    if (m < n)
                    {
                        ss.Add (new double[]{m,-1});
                        ss.Add (new double[]{n,1});
                    }
                    else
                    {
                        ss.Add(new double[] { n, -1 });
                        ss.Add(new double[] { m, 1 });
                    }
                }
            }

            // Empty edges are skipped. When all four are empty, the lower check falls back to
            // xmin.
            if (ss.Count == 0)
            {
                ++j;
                if (j <= 4) continue;
            }

            if (ss.Count == 0) 
                return new Mcd.NumVal(rect.xmin, 1);

            ss.Sort(new BCntrComparer());

            double u = 0;
            bool f = false;

            //find the first x/y where it meets double one
            for (int i = 0; i < ss.Count - 1; ++i)
            {
                double[] k1 = ss[i];
                double[] k2 = ss[i + 1];
                // A close followed by an open marks a gap between two contours, and the midpoint
                // of that gap is the sample.
                if (k1[1] > 0 && k2[1] < 0)
                {
                    f = true;
                    u = (k1[0] + k2[0]) / 2;
                    break;
                }
            }

            if (!f)
            {
                f = true;
                double[] k1 = ss[0];
                double[] k2 = ss[ss.Count-1];

                // Without an interior gap, the sample is taken halfway between the edge start and
                // the first span, or between the last span and the edge end.
                if (j < 3 && k1[0] > rect.xmin)
                {
                    u = (k1[0] + rect.xmin) / 2;
                }
                else if (j > 2 && k1[0] > rect.ymin)
                {
                    u = (k1[0] + rect.ymin) / 2;
                }
                else if (j < 3 && k2[0] < rect.xmax)
                {
                    u = (k2[0] + rect.xmax) / 2;
                }
                else if (j > 2 && k2[0] < rect.ymax)
                {
                    u = (k2[0] + rect.ymax) / 2;
                }
                else { f = false; }
            }

            //a point was found on the edge
            if (f)
                return new Mcd.NumVal(u, j);

            if(++j > 4) break;
        }

        return new Mcd.NumVal(double.NaN);
    }

    //Get the area of the polygon
    public double polyArea(List<shpPoint3D> strip)
    {
        int n = strip.Count;
        double[] x = new double[n + 1];
        double[] y = new double[n + 1];

        int i = 0;
        foreach (shpPoint3D s in strip)
        {
            x[i] = s.X();
            y[i] = s.Y();
            ++i;
        }

        // The point is repeated so the last edge closes the polygon.
        x[n] = x[0];
        y[n] = y[0];

        double sumA = 0;

        //For each sub area s
        for (i = 0; i < n; i++)
        {
            // Trapezoid (shoelace) form. The result is signed, positive for anticlockwise order.
            // For example the unit square (0,0), (1,0), (1,1), (0,1) gives 1.
            sumA += (x[i + 1] + x[i]) * (y[i + 1] - y[i]);
        }

        sumA *= 0.5;

        return sumA;
    }

    //Check if it is a boundary loop
    public void MakeBLoop(LRect3 rect, List<shpPoint3D> strip)
    {
        double v = 0.0000001;
        // The diagonal corner cases use a far tighter tolerance than the side cases.
        double v_ap = 1.0E-15;

        shpPoint3D p1 = strip[0];
        shpPoint3D p2 = strip[strip.Count - 1];

        double z = p2.Z();

        //Left side
        bool eql = Math.Abs(p1.X() - rect.xmin) < v && Math.Abs(p1.Y() - rect.ymin) < v && Math.Abs(p2.X() - rect.xmin) < v && Math.Abs(p2.Y() - rect.ymax) < v;

        // This end pair is left unchanged.
        if (eql)
            return;

        //P1 perspective - Left/bottom - P2 perspective - right/bottom - right/top
        bool eql1 = Math.Abs(p1.Y() - rect.ymin) < v_ap && Math.Abs(p1.X() - rect.xmax) < v_ap && Math.Abs(p2.Y() - rect.ymax) < v_ap && Math.Abs(p2.X() - rect.xmin) < v_ap;

        if (eql1)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmin, rect.ymin, z);
            strip.Add(p3);
            return;
        }

        //P2 perspective - left/bottom - P1 perspective - right/bottom - right/top
        bool eql2 = Math.Abs(p2.Y() - rect.ymin) < v_ap && Math.Abs(p2.X() - rect.xmax) < v_ap && Math.Abs(p1.Y() - rect.ymax) < v_ap && Math.Abs(p1.X() - rect.xmin) < v_ap;

        if (eql2)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmax, rect.ymax, z);
            strip.Add(p3);
            return;
        }

        //P1 perspective - left/bottom - P2 perspective - right/top - right/bottom
        bool eql3 = Math.Abs(p1.Y() - rect.ymin) < v_ap && Math.Abs(p1.X() - rect.xmin) < v_ap && Math.Abs(p2.Y() - rect.ymax) < v_ap && Math.Abs(p2.X() - rect.xmax) < v_ap;

        if (eql3)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmin, rect.ymax, z);
            strip.Add(p3);
            return;
        }

        //P1 perspective - right/bottom - P2 perspective - left/bottom - left/top
        bool eql4 = Math.Abs(p2.Y() - rect.ymin) < v_ap && Math.Abs(p2.X() - rect.xmin) < v_ap && Math.Abs(p1.Y() - rect.ymax) < v_ap && Math.Abs(p1.X() - rect.xmax) < v_ap;

        if (eql4)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmax, rect.ymin, z);
            strip.Add(p3);
            return;
        }

        //Top side
        bool eqt1 = Math.Abs(p1.Y() - rect.ymin) < v && Math.Abs(p2.X() - rect.xmax) < v || Math.Abs(p2.Y() - rect.ymin) < v && Math.Abs(p1.X() - rect.xmax) < v;

        if (eqt1)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmax, rect.ymin, z);
            strip.Add(p3);
            return;
        }

        bool eqt2 = Math.Abs(p1.X() - rect.xmax) < v && Math.Abs(p2.Y() - rect.ymax) < v || Math.Abs(p2.X() - rect.xmax) < v && Math.Abs(p1.Y() - rect.ymax) < v;

        if (eqt2)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmax, rect.ymax, z);
            strip.Add(p3);
            return;
        }
            
        bool eqt3 = Math.Abs(p1.X() - rect.xmin) < v && Math.Abs(p2.Y() - rect.ymax) < v || Math.Abs(p2.X() - rect.xmin) < v && Math.Abs(p1.Y() - rect.ymax) < v;

        if (eqt3)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmin, rect.ymax, z);
            strip.Add(p3);
            return;
        }

        bool eqt4 = Math.Abs(p1.X() - rect.xmin) < v && Math.Abs(p2.Y() - rect.ymin) < v || Math.Abs(p2.X() - rect.xmin) < v && Math.Abs(p1.Y() - rect.ymin) < v;

        if (eqt4)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmin, rect.ymin, z);
            strip.Add(p3);
            return;
        }
        
        //Parallel
        bool eqp1 = Math.Abs(p1.Y() - rect.ymin) < v && Math.Abs(p2.Y() - rect.ymax) < v;

        if (eqp1)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmin, rect.ymax, z);
            strip.Add(p3);

            shpPoint3D p4 = new shpPoint3D(rect.xmin, rect.ymin, z);
            strip.Add(p4);
            return;
        }

        bool eqp2 = Math.Abs(p2.Y() - rect.ymin) < v && Math.Abs(p1.Y() - rect.ymax) < v;

        if (eqp2)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmax, rect.ymin, z);
            strip.Add(p3);

            shpPoint3D p4 = new shpPoint3D(rect.xmax, rect.ymax, z);
            strip.Add(p4);
            return;
        }

        bool eqp3 = Math.Abs(p1.X() - rect.xmin) < v && Math.Abs(p2.X() - rect.xmax) < v;

        if (eqp3)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmax, rect.ymax, z);
            strip.Add(p3);

            shpPoint3D p4 = new shpPoint3D(rect.xmin, rect.ymax, z);
            strip.Add(p4);
            return;
        }

        bool eqp4 = Math.Abs(p2.X() - rect.xmin) < v && Math.Abs(p1.X() - rect.xmax) < v;


        if (eqp4)
        {
            shpPoint3D p3 = new shpPoint3D(rect.xmin, rect.ymin, z);
            strip.Add(p3);

            shpPoint3D p4 = new shpPoint3D(rect.xmax, rect.ymin, z);
            strip.Add(p4);
        }   
    }
}

/// <summary>
/// Orders contours by the Z of their first point, which is their level.
/// </summary>
public class CntrComparer : IComparer<List<shpPoint3D>>
{
    public int Compare(List<shpPoint3D> c1, List<shpPoint3D> c2)
    {
        if (c1[0].Z() > c2[0].Z())
            return 1;
        else if (c1[0].Z() == c2[0].Z())
            return 0;
        else
            return -1;
    }
}

/// <summary>
/// Sorts edge spans by position. Ties keep no set order, because List.Sort is not stable.
/// </summary>
public class BCntrComparer : IComparer<double[]>
{
    public int Compare(double[] c1, double[] c2)
    {
        if (c1[0] > c2[0])
            return 1;
        else if (c1[0] == c2[0])
            return 0;
        else
            return -1;
    }
}

}
