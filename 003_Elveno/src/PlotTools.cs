/*
 * Reduces and refines sampled plot curves and picks rounded axis tick ranges. The two point
 * reducers get an x-ascending index order from HeapSort, flag points by sorted position, and
 * return a three-element MatVal of new xs, new ys and the new row count, with points in x order.
 * The refinement drivers repeat up to four passes: each pass takes distance thresholds from
 * dmin_dmax, finds segments that bend or are too long, and inserts midpoints evaluated through ev,
 * which turns a failed call into NaN. The parametric path also keeps a parameter array in step
 * with xs and ys. LevelFormat is independent and adjusts a start, end and level count in place.
 */
using System;
using System.Linq;
using New = Mpl.Run;
using Mcd;
using Mpl;
using Mpl.Run;

namespace Elveno
{
    public class PlotTools
    {
        /// <summary>
        /// Keeps, in x order, only points that are not within dmax of the current anchor point in
        /// both x and y. Example: xs=[0,0.1,0.5], ys=[0,0.05,1], dmax=0.2 drops the second point
        /// and returns new_rows 2.
        /// </summary>
        public MatVal EliminateNearPoints(ref MatVal xs, ref MatVal ys, double dmax)
        {
            int[] ary = HeapSort(xs);
            // Indexed by sorted position, not original row. A value of -1 marks a point to drop.
            short[] flags = new short[xs.Rows];
            int i = 0;
            int j = 0;
            int remove_count = 0;
            do
            {
                double start = xs.get_real_mixed(ary[i]);
                double ystart = ys.get_real_mixed(ary[i]);
                flags[i] = 1;
                i++;
                // A negative j means no point outside the y window has been seen yet. It is also
                // negative on the first pass, where i is at least 1.
                j = -i;
                double x = xs.get_real_mixed(ary[i]);

                // Scans forward while x stays within dmax of the anchor. Points already flagged
                // are skipped, and those far in y are kept for later.
                while (x - start < dmax)
                {
                    if (flags[i] != -1)
                    {
                        double y = ys.get_real_mixed(ary[i]);
                        if (Math.Abs(ystart - y) < dmax) // within epsilon
                        {
                            flags[i] = -1;
                            remove_count++;
                        }
                        else if (j < 0) // record first pt outside of eps dist
                        {
                            j = i;
                        }
                    }
                    if (++i == xs.Rows) break;
                    x = xs.get_real_mixed(ary[i]);
                }
                // Restarts at the first point that was close in x but far in y, so it becomes the
                // next anchor. Otherwise scanning resumes at the first point beyond the x window.
                if (j > 0) i = j;
            } while (i < xs.Rows - 1);	// hit the end, if < end

            int new_rows = xs.Rows - remove_count;

            MatVal new_xs = MatVal.reserve(new_rows);
            MatVal new_ys = MatVal.reserve(new_rows);

            // The output follows the sorted order, so rows come back reordered by ascending x even
            // where nothing was removed.
            for (int k = 0; k < xs.Rows; k++)
            {
                if (flags[k] != -1)
                {
                    new_xs.PushRaw(xs.get_vec(ary[k]));
                    new_ys.PushRaw(ys.get_vec(ary[k]));
                }
            }
            new_xs.m_dim = xs.m_dim;
            new_ys.m_dim = ys.m_dim;
            // Result layout shared with EliminateCollinearPoints: element 0 holds xs, element 1
            // holds ys, and element 2 holds the count. Callers unpack it by index.
            MatVal mv = MatVal.reserve(3);
            mv.PushRaw(new_xs);
            mv.PushRaw(new_ys);
            mv.PushRaw(new_rows);
            return mv;
        }

        /// <summary>
        /// Runs the collinear pass once, then ncycles-1 more times on the previous result. An
        /// ncycles of 0 or 1 gives a single pass. Repeating lets points that were triple endpoints
        /// in one pass become middles in the next only if their sorted positions shift.
        /// </summary>
        public MatVal EliminateCollinearPoints(ref MatVal xs, ref MatVal ys, double Max_Angle, uint ncycles)
        {
            MatVal retMV = EliminateCollinearPoints(ref xs, ref ys, Max_Angle);
            for (int i = 1; i < ncycles; i++)
            {
                MatVal xs_1 = retMV.get_vec(0) as MatVal;
                MatVal ys_1 = retMV.get_vec(1) as MatVal;
                retMV = EliminateCollinearPoints(ref xs_1, ref ys_1, Max_Angle);
            }
            return retMV;
        }

        /// <summary>
        /// Walks sorted points in triples that share their end points, (0,1,2), (2,3,4) and so on.
        /// It drops a triple's middle point when the two segment directions differ by less than
        /// Max_Angle. Example: (0,0),(1,1),(2,2) gives two angles of π/4 and a difference of 0, so
        /// (1,1) is removed.
        /// </summary>
        private MatVal EliminateCollinearPoints(ref MatVal xs, ref MatVal ys, double Max_Angle)
        {
            if (Max_Angle <= 0.0)
                Max_Angle = 0.01 * Math.PI / 180.0; // 1/100 degree

            int[] ary = HeapSort(xs);

            short[] flags = new short[xs.Rows];

            int nm1 = xs.Rows - 1;
            int remove_count = 0;
            int j = 0;

            // nm1/2 triples fit. With 4 rows, nm1=3 gives one triple, and sorted point 3 is never
            // a middle.
            for (int i = 0; i < nm1 / 2; i++)
            {
                double x0 = xs.get_real_mixed(ary[2 * i]);
                double x1 = xs.get_real_mixed(ary[2 * i + 1]);
                double x2 = xs.get_real_mixed(ary[2 * i + 2]);
                double y0 = ys.get_real_mixed(ary[2 * i]);
                double y1 = ys.get_real_mixed(ary[2 * i + 1]);
                double y2 = ys.get_real_mixed(ary[2 * i + 2]);
                // Atan2 gives each segment's direction in radians in the range -π to π.
                double a1 = Math.Atan2(y1 - y0, x1 - x0);
                double a2 = Math.Atan2(y2 - y1, x2 - x1);
                double d = Math.Abs(a1 - a2);
                if (d < Max_Angle)
                {
                    // j is always 2*i, so the flag lands on sorted position 2*i+1, the middle
                    // point of the triple.
                    flags[j + 1] = -1;
                    remove_count++;
                }
                j += 2;
            }

            int new_rows = xs.Rows - remove_count;

            MatVal new_xs = MatVal.reserve(new_rows);
            MatVal new_ys = MatVal.reserve(new_rows);

            for (int k = 0; k < xs.Rows; k++)
            {
                if (flags[k] != -1)
                {
                    new_xs.PushRaw(xs.get_vec(ary[k]));
                    new_ys.PushRaw(ys.get_vec(ary[k]));
                }
            }
            MatVal mv = MatVal.reserve(3);
            new_xs.m_dim = xs.m_dim;
            new_ys.m_dim = ys.m_dim;
            mv.PushRaw(new_xs);
            mv.PushRaw(new_ys);
            mv.PushRaw(new_rows);
            return mv;
        }

        /// <summary>
        /// Indirect heap sort. It returns a permutation where A.m_rarr[result[k]] is ascending, and
        /// leaves the data itself unmoved. Example: values [3,1,2] give [1,2,0].
        /// </summary>
        private int[] HeapSort(MatVal A)
        {
            int n = A.Rows;
            int[] ary = new int[n];
            double[] arr = A.m_rarr;

            for (int J = 0; J < n; J++)
            {
                ary[J] = J;
            }

            // l counts down through the build phase, which sifts each parent below n/2 into place.
            // ir is the last index still inside the heap.
            int l = n / 2;
            int ir = n - 1;
            int irra = 0;
            double rra = 0.0;
            for (; ; )
            {
                if (l > 0)
                {
                    rra = arr[irra = ary[--l]];
                }
                else
                {
                    // Extraction phase: the heap top (largest) goes to slot ir and the heap
                    // shrinks. The element taken from ir is then sifted down from the root.
                    rra = arr[irra = ary[ir]];
                    ary[ir] = ary[0];
                    if (--ir == 0) { ary[0] = irra; break; }
                }

                int i = l;
                // j is the left child of i in the zero-based heap layout.
                int j = l + l + 1;

                while (j <= ir)
                {
                    // Picks the larger of the two children. Ties go to the right child.
                    if (j < ir && arr[ary[j]] <= arr[ary[j + 1]]) j++;
                    if (rra <= arr[ary[j]])
                    {
                        ary[i] = ary[j];
                        j += (i = j) + 1;
                    }
                    else
                    {
                        // Forces the loop to end once the held value outranks both children.
                        j = ir + 1;
                    }
                }
                // Drops the held index into the hole left by the sift.
                ary[i] = irra;
            }
            return ary;
        }

        /// <summary>
        /// Evaluates f at p. Any exception becomes NaN, so a point where the function fails shows
        /// as a gap rather than aborting the pass.
        /// </summary>
        private Object ev(Function f, DimVal p)
        {
            try
            {
                return f.DynCall(p);
            }
            catch (Exception)
            {
                return NumVal.mcNaN;
            }
        }

        /// <summary>
        /// One refinement pass. It copies the points and, after a segment, inserts a midpoint with
        /// NaN y when the triple bends more than 1 degree or the segment is longer than dmax,
        /// provided it is longer than dmin. It then evaluates those y values with F. It replaces xs
        /// and ys, and returns the new point count.
        /// </summary>
        private int adaptiveSmoothing(Function F, ref MatVal ys, ref MatVal xs,
            double dmin, double dmax, int istart)
        {
            double max_angle = 1.0 * Math.PI / 180.0; // 1 degree
            double epsilon_dist = dmax;
            double start_dist = dmin;
            MatVal new_xs = MatVal.reserve(xs.Rows);
            MatVal new_ys = MatVal.reserve(ys.Rows);

            int newprm = xs.Rows - 1;
            int j = 0;
            double angA = 0.0;
            double angC = 0.0;
            double angD = 0.0;
            double xip1 = 0.0;
            double yip1 = 0.0;

            // An odd istart with more than three points shifts the triples by one. Pass boundaries
            // then become triple middles, and the first point is copied as is.
            if (istart % 2 > 0 && newprm > 2)
            {
                new_xs.mcd_set_1(j, new NumVal(xs.get_real_mixed(0)));
                new_ys.mcd_set_1(j++, new NumVal(ys.get_real_mixed(0)));
                istart = 1;
            }
            else
            {
                istart = 0;
            }

            bool IsOdd = newprm % 2 > 0;
            bool IsEven = newprm % 2 == 0;
            int nm2 = newprm / 2;
            // With a shift and an even last index, one triple fewer fits. Example: last index 6
            // with a shift allows triples (1,2,3) and (3,4,5), and the tail handles (5,6).
            if (IsEven && istart == 1) nm2--;
            for (int i = 0; i < nm2; i++)
            {
                double xim1 = xs.get_real_mixed(2 * i + istart);
                double xi_ = xs.get_real_mixed(2 * i + 1 + istart);
                xip1 = xs.get_real_mixed(2 * i + 2 + istart);
                double yim1 = ys.get_real_mixed(2 * i + istart);
                double yi = ys.get_real_mixed(2 * i + 1 + istart);
                yip1 = ys.get_real_mixed(2 * i + 2 + istart);
                angA = Math.Atan2(yi - yim1, xi_ - xim1);
                angC = Math.Atan2(yip1 - yi, xip1 - xi_);
                angD = Math.Abs(angA - angC);
                double distA = Math.Sqrt((xi_ - xim1) * (xi_ - xim1) + (yi - yim1) * (yi - yim1));
                double distB = Math.Sqrt((xip1 - xi_) * (xip1 - xi_) + (yip1 - yi) * (yip1 - yi));
                new_xs.mcd_set_1(j, new NumVal(xim1));
                new_ys.mcd_set_1(j++, new NumVal(yim1));
                // Only a triple's first and middle points are written here. Its last point is
                // written as the next triple's first point, or by the tail code, so no point is
                // written twice.
                if (angD > max_angle || distA > epsilon_dist)
                {
                    if (distA > start_dist)
                    {
                        new_xs.mcd_set_1(j, new NumVal((xim1 + xi_) / 2.0));
                        // NaN marks the inserted point for evaluation in the loop at the end.
                        new_ys.mcd_set_1(j++, new NumVal(NumVal.mcNaN));
                    }
                }
                new_xs.mcd_set_1(j, new NumVal(xi_));
                new_ys.mcd_set_1(j++, new NumVal(yi));
                if (angD > max_angle || distB > epsilon_dist)
                {
                    if (distB > start_dist)
                    {
                        new_xs.mcd_set_1(j, new NumVal((xi_ + xip1) / 2.0));
                        new_ys.mcd_set_1(j++, new NumVal(NumVal.mcNaN));
                    }
                }
            }

            double xn = xs.get_real_mixed(newprm);
            double yn = ys.get_real_mixed(newprm);

            // Runs when the last triple stopped one short of the last point, which happens with an
            // odd last index unshifted or an even one shifted. It writes that triple's end point
            // and tests the final segment against the last triple's second angle.
            if (!IsOdd || istart != 1)
            {
                if (!IsEven || istart != 0)
                {
                    new_xs.mcd_set_1(j, new NumVal(xip1));
                    new_ys.mcd_set_1(j++, new NumVal(yip1));
                    double distE = Math.Sqrt((xn - xip1) * (xn - xip1) + (yn - yip1) * (yn - yip1));
                    angA = Math.Atan2(yn - yip1, xn - xip1);
                    angD = Math.Abs(angA - angC);
                    if (angD > max_angle || distE > epsilon_dist)
                    {
                        if (distE > start_dist)
                        {
                            new_xs.mcd_set_1(j, new NumVal((xip1 + xn) / 2.0));
                            new_ys.mcd_set_1(j++, new NumVal(NumVal.mcNaN));
                        }
                    }
                }
            }

            new_xs.mcd_set_1(j, new NumVal(xn));
            new_ys.mcd_set_1(j++, new NumVal(yn));

            // Any NaN y is evaluated, including one from an earlier pass where F failed.
            for (int i = 0; i < new_xs.Rows; i++)
            {
                // evaluate new points where lines were split
                if (Double.IsNaN(new_ys.get_real_mixed(i)))
                {
                    new_ys.set_vec(i, ev(F, new_xs.get_vec(i) as NumVal));
                }
            }
            xs = new_xs;
            ys = new_ys;
            return j;
        }

        /// <summary>
        /// Derives thresholds from the spread of the y values only: dmax is 20% and dmin is 0.5%.
        /// Example: ys from -1 to 3 gives dmax 0.8 and dmin 0.02. NaN values fail both comparisons
        /// and are ignored.
        /// </summary>
        private void dmin_dmax(MatVal ys, out double dmin, out double dmax)
        {
            double mx = Double.PositiveInfinity;
            double mxx = Double.NegativeInfinity;
            for (int i = 0; i < ys.Rows; i++)
            {
                double x = ys.get_real_mixed(i);
                if (x > mxx) mxx = x;
                if (x < mx) mx = x;
            }
            dmax = (mxx - mx) * 0.2;
            dmin = (mxx - mx) * 0.005;
        }

        // new style adaptive smoothing
        private void adaptiveSmoothing(Function F, ref MatVal ys, ref MatVal xs)
        {
            double dmin = 0.0;
            double dmax = 0.0;
            int old_pts = ys.Rows;

            // Fewer than three points cannot form a triple, so the data is left unchanged.
            if (old_pts < 3) return;

            int new_pts = 0;
            // Passing i as istart alternates the triple alignment 0,1,0,1. Thresholds are
            // recomputed from the refined ys each time. Passes stop early once the count reaches
            // twice the original.
            for (int i = 0; i < 4; i++)
            {
                dmin_dmax(ys, out dmin, out dmax);
                new_pts = adaptiveSmoothing(F, ref ys, ref xs, dmin, dmax, i);
                if (new_pts >= 2 * old_pts) break;
            }
        }

        /// <summary>
        /// Same triple test as the refinement pass with a 2-degree limit. It returns the start
        /// index of each segment needing a midpoint, rather than inserting points. Example: if only
        /// segment (2,3) qualifies, the result is [2].
        /// </summary>
        private MatVal adaptiveParametricSmoothing(MatVal ys, MatVal xs, double dmin, double dmax)
        {
            double max_angle = 2.0 * Math.PI / 180.0; // 2 degrees
            double epsilon_dist = dmax;
            double start_dist = dmin;
            MatVal new_prm = MatVal.reserve(xs.Rows);

            int newprm = xs.Rows - 1;
            int j = 0;

            for (int i = 0; i < newprm / 2; i++)
            {
                double xi_1 = xs.get_real_mixed(2 * i);
                double xi = xs.get_real_mixed(2 * i + 1);
                double xi_2 = xs.get_real_mixed(2 * i + 2);
                double yi_1 = ys.get_real_mixed(2 * i);
                double yi = ys.get_real_mixed(2 * i + 1);
                double yi_2 = ys.get_real_mixed(2 * i + 2);
                double angA = Math.Atan2(yi - yi_1, xi - xi_1);
                double angC = Math.Atan2(yi_2 - yi, xi_2 - xi);
                double angD = Math.Abs(angA - angC);

                double distA = Math.Sqrt((xi - xi_1) * (xi - xi_1) + (yi - yi_1) * (yi - yi_1));
                double distB = Math.Sqrt((xi_2 - xi) * (xi_2 - xi) + (yi_2 - yi) * (yi_2 - yi));

                if (angD > max_angle || distA > epsilon_dist)
                {
                    if (distA > start_dist)
                    {
                        new_prm.PushRaw(j);
                    }
                }
                j++;
                if (angD > max_angle || distB > epsilon_dist)
                {
                    if (distB > start_dist)
                    {
                        new_prm.PushRaw(j);
                    }
                }
                j++; // include old point
                // When the last index is odd, the final segment (newprm-1, newprm) lies outside
                // every triple. It reuses the last triple's angle difference and tests only its
                // own length.
                if (i == newprm / 2 - 1 && newprm % 2 > 0) // last pt is being left out
                {
                    double xn = xs.get_real_mixed(newprm);
                    double yn = ys.get_real_mixed(newprm);
                    double distC = Math.Sqrt((xn - xi_2) * (xn - xi_2) + (yn - yi_2) * (yn - yi_2));
                    if (angD > max_angle || distC > epsilon_dist)
                    {
                        if (distC > start_dist)
                        {
                            new_prm.PushRaw(j);
                        }
                    }
                }
            }
            return new_prm;
        }

        /// <summary>
        /// Shift-aware version used by the parametric driver. Indices stay aligned with the
        /// original rows because j starts at 1 when shifted. The indices come out ascending, which
        /// fill_center_pts relies on.
        /// </summary>
        private MatVal adaptiveParametricSmoothing(MatVal ys, MatVal xs, double dmin, double dmax, int istart)
        {
            double max_angle = 1.0 * Math.PI / 180.0; // 1 degree
            double epsilon_dist = dmax;
            double start_dist = dmin;
            MatVal new_prm = MatVal.reserve(xs.Rows);

            int newprm = xs.Rows - 1;
            int j = 0;

            double angA = 0.0;
            double angC = 0.0;
            double angD = 0.0;
            double xi_2 = 0.0;
            double yi_2 = 0.0;
            if (istart % 2 > 0 && newprm > 2)
            {
                j++;
                istart = 1;
            }
            else
            {
                istart = 0;
            }

            bool IsOdd = newprm % 2 > 0;
            bool IsEven = newprm % 2 == 0;
            int nm2 = newprm / 2;
            if (IsEven && istart == 1) nm2--;

            for (int i = 0; i < nm2; i++)
            {
                double xi_1 = xs.get_real_mixed(2 * i + istart);
                double xi = xs.get_real_mixed(2 * i + 1 + istart);
                xi_2 = xs.get_real_mixed(2 * i + 2 + istart);
                double yi_1 = ys.get_real_mixed(2 * i + istart);
                double yi = ys.get_real_mixed(2 * i + 1 + istart);
                yi_2 = ys.get_real_mixed(2 * i + 2 + istart);
                angA = Math.Atan2(yi - yi_1, xi - xi_1);
                angC = Math.Atan2(yi_2 - yi, xi_2 - xi);
                angD = Math.Abs(angA - angC);
                double distA = Math.Sqrt((xi - xi_1) * (xi - xi_1) + (yi - yi_1) * (yi - yi_1));
                double distB = Math.Sqrt((xi_2 - xi) * (xi_2 - xi) + (yi_2 - yi) * (yi_2 - yi));
                if (angD > max_angle || distA > epsilon_dist)
                {
                    if (distA > start_dist)
                    {
                        new_prm.PushRaw(j);
                    }
                }
                j++;
                if (angD > max_angle || distB > epsilon_dist)
                {
                    if (distB > start_dist)
                    {
                        new_prm.PushRaw(j);
                    }
                }
                j++; // include old point
            }

            // In these two cases the last triple ended on the last point, so no segment remains.
            if ((IsOdd && istart == 1) || (IsEven && istart == 0)) return new_prm;

            {
                double xn = xs.get_real_mixed(newprm);
                double yn = ys.get_real_mixed(newprm);
                double distC = Math.Sqrt((xn - xi_2) * (xn - xi_2) + (yn - yi_2) * (yn - yi_2));
                angA = Math.Atan2(yn - yi_2, xn - xi_2);
                angD = Math.Abs(angA - angC);
                if (angD > max_angle || distC > epsilon_dist)
                {
                    if (distC > start_dist)
                    {
                        new_prm.PushRaw(j);
                    }
                }
            }

            return new_prm;
        }

        /// <summary>
        /// Rebuilds the three arrays and inserts after each listed index k a point at the parameter
        /// midpoint between prm[k] and prm[k+1]. Its x comes from Fx and its y from Fy. Example:
        /// prm=[0,1,2] with xci=[0] gives prm [0,0.5,1,2]. xci must be ascending.
        /// </summary>
        private void fill_center_pts(Function Fy, Function Fx, MatVal xci, ref MatVal prm, ref MatVal ys, ref MatVal xs)
        {
            MatVal new_xs = MatVal.reserve(xs.Rows + xci.Rows);
            MatVal new_ys = MatVal.reserve(xs.Rows + xci.Rows);
            MatVal new_prm = MatVal.reserve(xs.Rows + xci.Rows);
            int j = 0;
            for (int i = 0; i < xci.Rows; i++)
            {
                // Copies every original point up to and including k before inserting after it.
                int k = (int)xci.get_real_mixed(i);

                for (; j <= k; j++)
                {
                    new_xs.PushRaw(xs.get_real_mixed(j));
                    new_ys.PushRaw(ys.get_real_mixed(j));
                    new_prm.PushRaw(prm.get_real_mixed(j));
                }

                // insert the point in the middle
                double p1 = prm.get_real_mixed(k);
                // k+1 must be a valid row, which holds because each listed index starts a segment.
                double p2 = prm.get_real_mixed(k + 1);
                double prm_c = (p1 + p2) / 2;
                new_xs.PushRaw(ev(Fx, new NumVal(prm_c)));
                new_ys.PushRaw(ev(Fy, new NumVal(prm_c)));
                new_prm.PushRaw(prm_c);
                j = k + 1;
            }
            for (int i = j; i < xs.Rows; i++)
            {
                new_xs.PushRaw(xs.get_real_mixed(i));
                new_ys.PushRaw(ys.get_real_mixed(i));
                new_prm.PushRaw(prm.get_real_mixed(i));
            }
            xs = new_xs;
            prm = new_prm;
            ys = new_ys;
        }

        /// <summary>
        /// Refines a parametric curve. The parameter values come from rng and must line up row for
        /// row with xs and ys. Midpoints are placed in parameter space, so they follow the curve
        /// rather than the x axis.
        /// </summary>
        private void adaptiveParametricSmoothing(Function Fy, Function Fx, RngVal rng,
            ref MatVal ys, ref MatVal xs)
        {
            double dmin = 0.0;
            double dmax = 0.0;
            int initial_pts = ys.Rows;
            MatVal prm = MatVal.reserve(rng.Rsize);
            for (int i = 0; i < rng.Rsize; i++) prm.PushRaw(rng.get(i));

            int k = 0;
            for (int j = 0; j < 4; j++)
            {
                dmin_dmax(ys, out dmin, out dmax);
                MatVal xci = adaptiveParametricSmoothing(ys, xs, dmin, dmax, k);
                fill_center_pts(Fy, Fx, xci, ref prm, ref ys, ref xs);
                // Stops after four passes, or once the point count has at least doubled. k
                // alternates the triple alignment between passes.
                if (j >= 3 || xs.Rows >= 2 * initial_pts) break;
                k++;
            }
        }
    }

    internal class LevelFormat
    {
        public LevelFormat()
        {
        }

        /// <summary>
        /// Works in intervals, one fewer than levels, and writes back rounded start, end and level
        /// count. Zero strictly inside the range takes the branch that puts a tick on zero.
        /// </summary>
        internal void CalculateBetterTickmarks(ref double start, ref double end, ref int num_levels)
        {
            int num_intervals = num_levels - 1;
            if (start < 0 && end > 0)
            {
                CalculateBetterTickmarksWithZeroInRange(ref start, ref end, ref num_intervals);
            }
            else
            {
                CalculateBetterTickmarksWhenZeroIsNotInRange(ref start, ref end, ref num_intervals);
            }
            num_levels = num_intervals + 1;
        }
        private static void CalculateBetterTickmarksWhenZeroIsNotInRange(ref double start, ref double end, ref int n)
        {
            // Example: start 1, end 9.3, n 4 gives step 2.075 and order 1. Rounding to 0.5 gives
            // step 2, start 1 and end 9.5. Then n becomes ceil(8.5/2)=5 and end 11, so the ticks
            // are 1,3,…,11.
            double step = (end - start) / n;
            double order_of_step = OrderFunction(step);

            // The step becomes a multiple of half its power of ten. Math.Round sends exact halves
            // to the even neighbour.
            step = RoundWithOrder(step, 0.5 * order_of_step);
            if (step == 0) step = 0.5 * order_of_step;

            start = FloorWithOrder(start, 0.5 * order_of_step);
            end = CeilingWithOrder(end, 0.5 * order_of_step);
            // The interval count is recomputed so the rounded step spans the rounded range. End is
            // then moved to lie exactly on a tick.
            n = (int)CeilingWithOrder((end - start) / step, 1);
            end = start + n * step;

        }
        /// <summary>
        /// Splits the n intervals between the negative part (b) and the positive part (c) in
        /// proportion to their lengths, with each side getting at least one. The larger rounded
        /// step is used so both sides fit. Example: -3..7 with n 4 gives b 1 and c 3, with steps 3
        /// and 2.5, so step is 3. That yields ticks -3,0,3,6,9, with n 4.
        /// </summary>
        private static void CalculateBetterTickmarksWithZeroInRange(ref double start, ref double end, ref int n)
        {
            double PositiveToNegativeRatio = (-start) / end;
            int b = (int)Math.Round(n * PositiveToNegativeRatio / (1 + PositiveToNegativeRatio));
            b = Math.Max(b, 1);
            b = Math.Min(b, n - 1);
            int c = n - b;
            double order_from_negative_to_zero = OrderFunction(-start / b);
            double order_from_zero_to_positive = OrderFunction(end / c);
            double order = Math.Min(order_from_negative_to_zero, order_from_zero_to_positive);

            double negative_step = RoundWithOrder(-start / b, 0.5 * order_from_negative_to_zero);
            double positive_step = RoundWithOrder(end / c, 0.5 * order_from_zero_to_positive);

            double step = Math.Max(negative_step, positive_step);
            if (step == 0) step = 0.5 * order;

            start = FloorWithOrder(start, 0.5 * order);
            end = CeilingWithOrder(end, 0.5 * order);
            // Counts are recomputed from the final step, so b and c may differ from the initial
            // split. start and end become exact multiples of step, and zero stays on a tick.
            b = (int)CeilingWithOrder(-start / step, 1);
            c = (int)CeilingWithOrder(end / step, 1);
            n = b + c;
            start = -b * step;
            end = c * step;
          
        }
        /// <summary>
        /// Largest power of ten not above step: 0.37 gives 0.1, and 250 gives 100.
        /// </summary>
        private static double OrderFunction(double step)
        {
            return Math.Pow(10, Math.Floor(Math.Log10(step)));
        }
        /// <summary>
        /// These three helpers round, ceil or floor exp to a multiple of order.
        /// </summary>
        private static double RoundWithOrder(double exp, double order)
        {
            return Math.Round(exp / order) * order;
        }
        private static double CeilingWithOrder(double exp, double order)
        {
            return Math.Ceiling(exp / order) * order;
        }
        private static double FloorWithOrder(double exp, double order)
        {
            return Math.Floor(exp / order) * order;
        }
    }
}
