/*
 * Builds a regular grid of 3D points from sampled heights or from a function of two variables,
 * then traces contour lines through it and packs them for plotting. Either constructor fills the
 * shared mesh, bounding rectangle, grid size and unit fields, and getContours must be called
 * afterwards because it reads all of them. getContours chooses or computes the levels and hands
 * the mesh to pltContour. sortContours then orders the resulting polylines by the area they
 * enclose, and storeContours2 returns one matrix per contour followed by the levels, gradients and
 * x/y limits. Every constructor stores grid points with x varying fastest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mcd;
using Mpl.Run;

namespace Elveno
{
    public class ContourMain
    {
        /// <summary>
        /// Function being contoured; null when the contour comes from data. getContours passes it
        /// to ContourGradient either way.
        /// </summary>
        private Function m_F;
        /// <summary>
        /// Contour heights for data input, after clipping, inverse scaling and canonicalisation;
        /// set to null by the function constructor.
        /// </summary>
        private MatVal m_mdata;
        /// <summary>
        /// Unit of the contoured heights after inverse scaling; storeContours2 compares it with
        /// m_Ldim to choose the unit of the returned levels.
        /// </summary>
        private Dim m_Fdim = Dim.identity;
        /// <summary>
        /// Unit of explicitly supplied levels; stays the identity when levels are generated
        /// automatically.
        /// </summary>
        private Dim m_Ldim = Dim.identity;
        /// <summary>
        /// Grid of points that pltContour traces and ContourGradient receives.
        /// </summary>
        private glMesh m_mesh;
        /// <summary>
        /// Bounding box of the grid points; its x/y part is returned as the plot limits and its z
        /// part bounds automatic levels.
        /// </summary>
        private LRect3 m_rect;
        /// <summary>
        /// Grid points along y. For matrix data this is the matrix column count and m_cols the row
        /// count, because matrix rows run along x.
        /// </summary>
        private int m_rows;
        private int m_cols;

        /// <summary>
        /// Turns the four limits (x from, x to, y from, y to, counted from origin, NaN meaning
        /// open) into zero-based row and column bounds, widened by one entry on each side so
        /// contours reach the limit. Example: with origin 0 and x limits 2.5 and 5.2, imin = 2 - 0
        /// - 1 = 1 and imax = 6 - 0 + 1 = 7. The clamped indices overwrite the caller's limits
        /// vector, and the constructor reads them back to place the grid.
        /// </summary>
        private MatVal clipMatrixData(int origin, MatVal limits, MatVal data)
        {
            int imin = 0;
            int imax = data.Rows - 1;
            int jmin = 0;
            int jmax = data.Cols - 1;

            double x = limits.get_real(0);
            if (!Double.IsNaN(x))
            {
                imin = (int)x - origin - 1;
            }
            x = limits.get_real(1);
            if (!Double.IsNaN(x))
            {
                imax = (int)(Math.Ceiling(x) + 0.001) - origin + 1;
            }
            x = limits.get_real(2);
            if (!Double.IsNaN(x))
            {
                jmin = (int)x - origin - 1;
            }
            x = limits.get_real(3);
            if (!Double.IsNaN(x))
            {
                jmax = (int)(Math.Ceiling(x) + 0.001) - origin + 1;
            }

            // check whether there is anything left or whether too much has been excluded
            if (imin > data.Rows - 1 || imax < 0)
            {
                AppException.Raise("out of range clipping limits", 3);
            }
            if (jmin > data.Cols - 1 || jmax < 0)
            {
                AppException.Raise("out of range clipping limits", 3);
            }

            // Partial overlap is kept: bounds beyond the matrix are pulled back to its edges.
            if (imin < 0) 
                imin = 0;
            if (jmin < 0)
                jmin = 0;
            if (imax > data.Rows - 1)
                imax = data.Rows - 1;
            if (jmax > data.Cols - 1)
                jmax = data.Cols - 1;
            // A single remaining row or column cannot hold a contour cell, so this case raises as
            // well.
            if (imax <= imin || jmax <= jmin)
            {
                AppException.Raise("out of range clipping limits", 3);
            }

            // there is data to clip, so adjust the limits
            // appropriately.
            limits[0] = imin;
            limits[1] = imax;
            limits[2] = jmin;
            limits[3] = jmax;
            
            // we need an actual data cut
            if (imin > 0 || imax < data.Rows - 1 || jmin > 0 || jmax < data.Cols - 1)
            {
                // Passes imax + 1 and jmax + 1 as the upper positions. When the bounds span the
                // whole matrix, the original object is returned uncut.
                return data.SubMatrix((uint)imin, (uint)(imax + 1), (uint)jmin, (uint)(jmax + 1));
            }
            else
            {
                return data;
            }
        }

        /// <summary>
        /// Accepts three data shapes. The first is a 3-element column holding x, y and z matrices
        /// of equal shape. The second is a three-column list of scattered x, y, z points. The third
        /// is a plain matrix of heights indexed from origin. The first two shapes are resampled
        /// onto a regular grid when needed and clipped by limits given in data coordinates. The
        /// plain matrix is clipped by clipMatrixData and uses row and column numbers as x and y
        /// with spacing 1. When scaleFactor is given, the heights are divided through
        /// Plot.OpScaleInverse.
        /// </summary>
        public ContourMain(Object data_, Int32 origin, MatVal limits, Object scaleFactor)
        {
            m_F = null;

            MatVal data = Utl.as_matrix(data_, 1);
            int count = 0;

            // maxima/minima of x, y, z data
            double dataxmin = Double.MaxValue;
            double dataxmax = Double.MinValue;
            double dataymin = Double.MaxValue;
            double dataymax = Double.MinValue;
            double datazmin = Double.MaxValue;
            double datazmax = Double.MinValue;

            shpPoint3D[] pnts 
                = null;

            // scatter data handling
            if (data.Cols == 1 || data.Cols == 3)
            {
                // x and y sample matrices; both are replaced by the resampled grid if the input
                // turns out to be scattered.
                MatVal xmat = null;
                MatVal ymat = null;
                bool scatterdata = false;
                if (data.Cols == 1)
                {
                    if (data.Rows != 3)
                    {
                        AppException.Raise("invalid argument", 1);
                    }

                    // Element 2 holds the heights; elements 0 and 1 hold x and y matrices that
                    // must match its shape.
                    m_mdata = Utl.as_matrix(data[2]);

                    if (!m_mdata.IsUniform)
                    {
                        AppException.Raise("inconsistent units", 1);
                    }

                    // Matrix rows run along x, so the matrix row count becomes m_cols.
                    m_rows = m_mdata.Cols;
                    m_cols = m_mdata.Rows;
                    xmat = Utl.as_rmatrix(data[0]);
                    ymat = Utl.as_rmatrix(data[1]);

                    if (xmat.Cols != m_mdata.Cols || xmat.Rows != m_mdata.Rows ||
                        ymat.Cols != m_mdata.Cols || ymat.Rows != m_mdata.Rows)
                    {
                        AppException.Raise("invalid argument", 1);
                    }

                    // The grid counts as regular only if x is constant along each matrix row and y
                    // is constant along each column, within 1e-12. Any other layout is treated as
                    // scattered points and resampled. The break leaves only the inner loop, so
                    // scanning continues over the remaining rows.
                    for (int i = 0; i < xmat.Rows; i++)
                    {
                        double expected_x_data_row = xmat.get_real(i, 0);

                        for (int j = 1; j < xmat.Cols; j++)
                        {
                            double real_x_data = xmat.get_real(i, j);

                            if (Math.Abs(real_x_data - expected_x_data_row) > 1E-12)
                            {
                                scatterdata = true;
                                break;
                            }
                        }
                    }

                    for (int j = 0; j < ymat.Cols; j++)
                    {
                        double expected_y_data_row = ymat.get_real(0, j);

                        for (int i = 1; i < ymat.Rows; i++)
                        {
                            double real_y_data = ymat.get_real(i, j);

                            if (Math.Abs(real_y_data - expected_y_data_row) > 1E-12)
                            {
                                scatterdata = true;
                                break;
                            }
                        }
                    }

                }
                else if (data.Cols == 3 && data.Rows > 2)
                {
                    // there are too few points so we cannot delaunay them
                    if (data.Rows < 2)
                    {
                        AppException.Raise("invalid argument", 1);
                    }

                    scatterdata = true;

                    xmat = data.Column(0);
                    ymat = data.Column(1);
                    // Scattered points carry no grid of their own, so they are resampled onto 41
                    // by 41 points.
                    m_rows = 41;
                    m_cols = 41;
                    m_mdata = data.Column(2);

                    if (!xmat.IsUniform)
                    {
                        AppException.Raise("inconsistent units", 1);
                    }
                    if (!ymat.IsUniform)
                    {
                        AppException.Raise("inconsistent units", 1);
                    }
                    if (!m_mdata.IsUniform)
                    {
                        AppException.Raise("inconsistent units", 1);
                    }
                }

                if (scaleFactor != null)
                {
                    // Heights are divided by the scale before their unit is read, so m_Fdim below
                    // holds the scaled unit.
                    m_mdata = (Plot.OpScaleInverse(m_mdata, scaleFactor)) as MatVal;
                }

                m_Fdim = m_mdata.get_Dim(0, 0);

                MatVal canonical = m_mdata.Canonicalize();

                if (scatterdata)
                {
                    // map the scatter data onto a regular grid
                    object o = Graphics.map2Dpoints(
                        xmat, ymat, canonical, 
                        new NumVal(m_cols), new NumVal(m_rows));

                    MatVal trip = o as MatVal;
                    if (trip == null)
                    {
                        AppException.Raise("no contours found", 1);
                    }
                    
                    xmat = Utl.as_rmatrix(trip[0]);
                    ymat = Utl.as_rmatrix(trip[1]);
                    canonical = Utl.as_rmatrix(trip[2]);
                }

                // The canonical or resampled values replace m_mdata but keep the unit of the
                // scaled heights.
                Dim d_temp = m_mdata.m_dim;
                m_mdata = canonical;
                m_mdata.m_dim = d_temp;

                double l0 = limits.get_real(0);
                double l1 = limits.get_real(1);
                double l2 = limits.get_real(2);
                double l3 = limits.get_real(3);

                // Grid steps come from the first two x rows and the first two y columns, so at
                // least two of each are needed. Each limit is pushed out by one step to keep the
                // grid line just beyond it. Example: x limits 0 to 5 with step 0.5 accept x from
                // -0.5 to 5.5.
                double xincr = Math.Abs(xmat.get_real(1, 0) - xmat.get_real(0, 0));
                double yincr = Math.Abs(ymat.get_real(0, 1) - ymat.get_real(0, 0));

                l0 -= xincr;
                l1 += xincr;
                l2 -= yincr;
                l3 += yincr;

                // Shifting a NaN keeps it NaN, so the checks below still see which limits were
                // left open. An open limit becomes an unbounded side, and y stays true only when
                // all four limits are open.
                bool y = true;

                if (Double.IsNaN(l0)) l0 = Double.MinValue; else y = false;
                if (Double.IsNaN(l1)) l1 = Double.MaxValue; else y = false;
                if (Double.IsNaN(l2)) l2 = Double.MinValue; else y = false;
                if (Double.IsNaN(l3)) l3 = Double.MaxValue; else y = false;

                // unless all data is to be used, drop the grid columns
                // and rows that lie outside the limits
                if (!y)
                {
                    // Shrinks the expected grid size by each x row and each y column that lies
                    // outside the limits; the fill loop below must produce exactly this many
                    // points.
                    for (int i = 0; i < xmat.Rows; i++)
                    {
                        double xi = xmat.get_real(i, 0);
                        if (xi < l0 || xi > l1)
                        {
                            m_cols--;
                        }
                    }

                    for (int i = 0; i < ymat.Cols; i++)
                    {
                        double yi = ymat.get_real(0, i);
                        if (yi < l2 || yi > l3)
                        {
                            m_rows--;
                        }
                    }

                }

                // check whether there is anything left or 
                // whether too much has been excluded
                if (m_rows == 0 || m_cols == 0)
                {
                    AppException.Raise("out of range clipping limits", 3);
                }

                pnts = new shpPoint3D[m_rows*m_cols];

                // Fills points with x varying fastest and skips any sample outside the limits. The
                // x, y and z extents are taken from the kept points only.
                for (int i = 0; i < ymat.Cols; ++i)
                {
                    for (int j = 0; j < xmat.Rows; ++j)
                    {
                        double yij = ymat.get_real(j, i);

                        if (yij < l2 || yij > l3)
                            continue;

                        double xij = xmat.get_real(j, i);

                        if (xij < l0 || xij > l1)
                            continue;
                        
                        dataymin = dataymin < yij ? dataymin : yij;
                        dataymax = dataymax > yij ? dataymax : yij;
                        dataxmin = dataxmin < xij ? dataxmin : xij;
                        dataxmax = dataxmax > xij ? dataxmax : xij;

                        double zij = m_mdata.get_real(j, i);
                        datazmin = datazmin < zij ? datazmin : zij;
                        datazmax = datazmax > zij ? datazmax : zij;

                        pnts[count] = new shpPoint3D(xij, yij, zij);

                        ++count;
                    }
                }

                // Raises when the number of kept samples differs from rows times columns as
                // counted above.
                if (count != m_rows * m_cols)
                {
                    AppException.Raise("plot3D inconsistent Create format", 1);
                }
            }

                // this is the rectanglar data case
            else 
            {
                // clipMatrixData overwrites limits with zero-based indices, which are read back
                // below to place the grid.
                m_mdata = clipMatrixData(origin, limits, data);

                if (scaleFactor != null)
                {
                    m_mdata = (Plot.OpScaleInverse(m_mdata, scaleFactor)) as MatVal;
                }

                // inconsistent units for a contour as a rectangular array
                // does not work
                if (!m_mdata.IsUniform)
                {
                    AppException.Raise("inconsistent units", 1);
                }

                m_rows = m_mdata.Cols;
                m_cols = m_mdata.Rows;
                
                // A contour needs at least a 2 by 2 grid.
                if (m_rows < 2 || m_cols < 2)
                {
                    AppException.Raise("invalid argument", 1);
                }

                // Adding origin back turns the clipped indices into the positions the user sees.
                // Example: with origin 1 and imin 1, x starts at 2, the second matrix row.
                dataxmin = limits.get_real(0) + origin;
                dataxmax = limits.get_real(1) + origin;
                dataymin = limits.get_real(2) + origin;
                dataymax = limits.get_real(3) + origin;

                datazmin = Double.MaxValue;
                datazmax = Double.MinValue;

                // Matrix data has unit spacing: x follows the row number and y the column number.
                double dx = 1;
                double dy = 1;

                double y = dataymin;

                pnts = new shpPoint3D[m_rows * m_cols];
                
                // Columns form the outer loop, so x varies fastest, matching the point order of
                // the other branch.
                for (int j = 0; j < m_mdata.Cols; ++j)
                {
                    double x = dataxmin;

                    for (int i = 0; i < m_mdata.Rows; ++i)
                    {
                        double z = m_mdata.get_real_mixed(i, j);

                        datazmin = datazmin < z ? datazmin : z;
                        datazmax = datazmax > z ? datazmax : z;

                        pnts[count] = new shpPoint3D(x, y, z);
                        x += dx;
                        count++;
                    }

                    y += dy;
                }
            }

            m_rect = new LRect3(dataxmin, dataxmax, dataymin, dataymax,
                                datazmin, datazmax);

            // The mesh is built from the filled points, their bounding box and the grid size.
            m_mesh = new glMesh(m_rect, m_rows, m_cols, pnts);
        }


        /// <summary>
        /// Samples F on a grid of grid[0] x values by grid[1] y values over limits, where each NaN
        /// limit defaults to -10 or 10. F is called with plain numbers, and every result must be a
        /// number with the same unit. If a call throws an ApplicationException inside the try
        /// block, the grid grows by one in each direction and sampling restarts. The error is
        /// passed on after three such retries.
        /// </summary>
        public ContourMain(Object F_, Object grid_, MatVal limits, Object scaleFactor)
        {
            m_mdata = null;

            Function F = F_ as Function;
            m_F = F;

            MatVal grid = Utl.as_ivector(grid_);

            // grid[0] counts points along x and grid[1] counts points along y.
            m_cols = (int)grid.get_real(0);
            m_rows = (int)grid.get_real(1);

            double xmin = limits.get_real(0);
            double xmax = limits.get_real(1);
            double ymin = limits.get_real(2);
            double ymax = limits.get_real(3);

            if (Double.IsNaN(xmin))
                xmin = -10;

            if (Double.IsNaN(xmax))
                xmax = 10;

            if (Double.IsNaN(ymin))
                ymin = -10;

            if (Double.IsNaN(ymax))
                ymax = 10;

            // Equal bounds are rejected too, because the step would then be zero.
            if (xmin >= xmax || ymin >= ymax)
            {
                AppException.Raise("plot3D invalid limits vector", 3);
            }

            int numTries = 0;

            shpPoint3D[] pnts;
            double zmin;
            double zmax;
            bool retry;

            // Each pass rebuilds the whole point array, so a retried pass discards everything from
            // the failed one.
            do
            {
                retry = false;
                pnts = new shpPoint3D[m_rows * m_cols];

                // Example: x from -10 to 10 with 21 columns gives dx = 1; after one retry, 22
                // columns give dx = 20/21.
                double dx = (xmax - xmin) / (m_cols - 1);
                double dy = (ymax - ymin) / (m_rows - 1);

                zmin = Double.MaxValue;
                zmax = Double.MinValue;

                double exampleX = xmin;
                double exampleY = ymin;

                NumVal x = new NumVal(exampleX, 0, Dim.identity);
                NumVal y = new NumVal(exampleY, 0, Dim.identity);

                // One call at the corner (xmin, ymin) fixes the unit that every later result is
                // checked against. After scaling, the same call gives m_Fdim.
                Value exampleZ = F.Call(x, y);

                if (!(exampleZ is NumVal))
                {
                    AppException.Raise("invalid argument", 1);
                }

                Dim examplePreScale = Utl.as_scalar(exampleZ).m_dim;

                if (scaleFactor != null)
                {
                    exampleZ = (Plot.OpScaleInverse(exampleZ, scaleFactor)) as NumVal;
                }

                m_Fdim = Utl.as_scalar(exampleZ).m_dim;

                // Heights are divided by s only when both the raw result and the scale are
                // dimensionless; otherwise s stays 1. A zero scale is also treated as 1.
                double s = 1.0;
                if (!Dim.IsDimensioned(examplePreScale) && scaleFactor != null && !Dim.IsDimensioned(Utl.as_scalar(scaleFactor).m_dim))
                {
                    s = Utl.as_scalar(scaleFactor).Real;
                    if (s == 0)
                        s = 1.0;
                }

                int index = 0;

                for (int i = 0; i < m_rows && !retry; i++)
                {
                    // reset x to xmin
                    double xj = xmin;

                    for (int j = 0; j < m_cols; j++)
                    {
                        // The same two NumVal objects are updated in place for each call rather
                        // than new arguments being allocated.
                        x.Data.rp = xj;
                        y.Data.rp = exampleY;

                        NumVal z;

                        try
                        {
                            z = Utl.as_scalar(F.Call(x, y));

                            if (z == null)
                            {
                                AppException.Raise("plot3D function must return "
                                    + "scalar or 3 element vector", 1);
                            }

                        }

                        catch (ApplicationException)
                        {
                            // Growing the grid moves every sample point, which can step past an
                            // argument where F fails. The fourth failure rethrows. Setting retry
                            // also stops the outer row loop.
                            numTries++;

                            if (numTries > 3)
                                throw;

                            m_rows = m_rows + 1;
                            m_cols = m_cols + 1;

                            retry = true;
                            break;
                        }

                        // The unit check sits outside the try block, so a unit mismatch raises at
                        // once instead of triggering a retry.
                        if (!Dim.Eq_b(examplePreScale, z.m_dim))
                        {
                            AppException.Raise("inconsistent units", 1);
                        }

                        double zj = Utl.as_real(z) / s;

                        zmin = zmin < zj ? zmin : zj;
                        zmax = zmax > zj ? zmax : zj;

                        pnts[index] = new shpPoint3D(xj, exampleY, zj);

                        xj += dx;
                        index++;
                    }

                    exampleY += dy;
                }
            } while (retry);

            // The x/y box is the requested limits rather than the sampled extents; z spans the
            // divided heights.
            m_rect = new LRect3(xmin, xmax, ymin, ymax, zmin, zmax);
            m_mesh = new glMesh(m_rect, m_rows, m_cols, pnts);
        }

        // generates MatVal that contains plot data for contours and surface graph
        public MatVal getContours(Object levels_)
        {
            // Levels come from levels_. A vector is used as given and sets m_Ldim. A number asks
            // for that many automatic levels, at least 3, and null asks for 15. Automatic levels
            // span the z range of the grid after CalculateBetterTickmarks, which may adjust the
            // range and the count. Example: if it leaves 0 to 10 with 6 levels, dLevel is 2 and
            // the levels are 0, 2, ..., 10.
            double[] levels = null;
            int nLevels = 0;
                        
            if (levels_ is MatVal)
            {
                MatVal mlevels = Utl.as_rvector(levels_);
                levels = new double[mlevels.Rows];

                for (int i = 0; i < mlevels.Rows; i++)
                {
                    levels[i] = mlevels.get_real(i);
                }
                nLevels = levels.Length;
                m_Ldim = mlevels.m_dim;
            }
            else
            {
                if (levels_ is NumVal)
                {
                    nLevels = (int)Utl.as_pint(levels_, 4);

                    // minimum of 3 contours accepted
                    if (nLevels < 3)
                    {
                        nLevels = 3;
                    }
                }
                else if (levels_ == null)
                {
                    nLevels = 15;
                }

                LevelFormat lf = new LevelFormat();

                double datazMin = m_rect.zmin;
                double datazMax = m_rect.zmax;

                lf.CalculateBetterTickmarks(ref datazMin, ref datazMax, ref nLevels);
                levels = new double[nLevels];
                double dLevel = (datazMax - datazMin) / (nLevels - 1);

                for (int i = 0; i < nLevels; i++)
                {
                    levels[i] = datazMin + i * dLevel;
                }
            }

            // draw the contours
            pltContour contours = new pltContour(levels, nLevels, m_cols, m_rows, m_mesh);

            // pltContour collects its polylines in m_allcontours; a false result from drawConts
            // raises before any sorting.
            if (!contours.drawConts())
            {
                AppException.Raise("no contours found");
            }
            
            // Sorting writes each contour's area into its first point, and storeContours2 uses
            // that value to drop tiny contours.
            sortContours(contours.m_allcontours);

            return storeContours2(contours.m_allcontours);
        }

        /// <summary>
        /// Gives each contour a positive orientation and records the area it encloses in the z of
        /// its first point, leaving the level in the later points. Contours with fewer than two
        /// points are left untouched. MakeBLoop receives the bounding rectangle before the area is
        /// measured. The list then ends up in the reverse of CntrComparer's order.
        /// </summary>
        private void sortContours(List<List<shpPoint3D>> allcontours)
        {
            ContourUtil cu = new ContourUtil();

            foreach (List<shpPoint3D> contpnts in allcontours)
            {
                if (contpnts.Count < 2)
                    continue;

                cu.MakeBLoop(m_rect, contpnts);

                // keep the area with the z-value of the contour.
                double area = cu.polyArea(contpnts);

                // A negative signed area means the opposite winding; reversing the points flips
                // it, so every stored area is positive.
                if (area < 0) // reverse first and negate then
                {
                    contpnts.Reverse();
                    area *= -1;
                }

                contpnts[0].Z(area);
            }

            allcontours.Sort(new CntrComparer());
            allcontours.Reverse();
        }

        // stores the contours by packing the x-component together and the
        // y-component together. Note that the arrays we generate here
        // are rectangular with padding by inserting NaNs at the 
        // end of the contour
        private MatVal storeContours1(List<List<shpPoint3D>> allcontours)
        {
            // Packs all contours into an x array and a y array with one slot of length m per
            // contour, where m is the length of the longest contour, and pads shorter contours
            // with NaN. A separate vector holds the levels. Contours with fewer than three points
            // are skipped and reduce the column count, so trailing entries of the arrays stay
            // unfilled. Each level is read from the second point because sortContours overwrote
            // the first point's z with the area.
            int m = 0;
            
            // find out the longest list
            foreach (List<shpPoint3D> contpoints in allcontours)
            {
                int n = contpoints.Count;
                m = m > n ? m : n;
            }

            int cols = allcontours.Count;
            double[] x = new double[cols * m];
            double[] y = new double[cols * m];
            double[] z = new double[cols];

            int i = 0;
            int j = 0;

            foreach (List<shpPoint3D> contpoints in allcontours)
            {
                // 2 points
                if (contpoints.Count < 3)
                {
                    cols--;
                    continue;
                }

                z[j++] = contpoints[1].Z();

                foreach (shpPoint3D shpPt in contpoints)
                {
                    x[i] = shpPt.X();
                    y[i] = shpPt.Y();
                    ++i;
                }

                // pad the array rows if needed
                for (int k = 0; k < (m - contpoints.Count); ++k)
                {
                    x[i] = double.NaN;
                    y[i] = double.NaN;
                    ++i;
                }
            }

            MatVal xvals = new MatVal(x, null, m, cols, m);
            MatVal yvals = new MatVal(y, null, m, cols, m);
            MatVal zvals = new MatVal(z);

            MatVal result = new MatVal(3);

            result[0] = xvals;
            result[1] = yvals;
            result[2] = zvals;

            return result;
        }

        // stores the contours by keeping every contour separate
        // note there is no more padding by the NaNs
        private MatVal storeContours2(List<List<shpPoint3D>> allcontours)
        {
            // silent threshold on the z value so contours with 
            // values that are almost zero are not plotted
            const double threshold = 1e-9;

            // Counts the contours to keep first, so the result can be sized before it is filled. A
            // contour is kept only if it has at least three points and its recorded area, the
            // first point's z, reaches the threshold. The result holds one matrix per kept
            // contour, whose values are its x coordinates followed by its y coordinates. After
            // those come the levels, the gradients and the x/y limits of the grid, giving cols + 3
            // entries.
            int cols = allcontours.Count;

            foreach (List<shpPoint3D> contpoints in allcontours)
            {
                // 2 points
                if (contpoints.Count < 3 || contpoints[0].Z() < threshold)
                {
                    cols--;
                    continue;
                }
            }

            // Raises when every contour was filtered out.
            if (cols <= 0)
            {
                AppException.Raise("no contours found", 1);
            }

            MatVal result = new MatVal(cols + 3);
            MatVal zs = new MatVal(cols);
            MatVal gs = new MatVal(cols);

            ContourUtil cu = new ContourUtil();

            int j = 0;

            foreach (List<shpPoint3D> contpoints in allcontours)
            {
                // this check is necessary and is not truly redundant,
                // as it was in the code above where 
                // we just decremented a counter
                if (contpoints.Count < 3 || contpoints[0].Z() < threshold)
                {
                    continue;
                }

                double[] values = new double[2 * contpoints.Count];
                int i = 0;

                foreach (shpPoint3D shpPt in contpoints)
                {
                    values[i] = shpPt.X();
                    values[i + contpoints.Count] = shpPt.Y();
                    ++i;
                }

                MatVal cnt = new MatVal(values, null, contpoints.Count, 2, contpoints.Count);
                result[j] = cnt;
                // The level comes from the second point, because the first point's z now holds the
                // area.
                zs[j] = contpoints[1].Z();
                // m_F is passed even when it is null, as it is for data input.
                gs[j] = (double)cu.ContourGradient(contpoints, m_mesh, m_F);
                
                ++j;
            }

            // Levels take the height unit when it matches the level unit; otherwise they take the
            // quotient of the two. Automatic levels, for example, have an identity m_Ldim.
            if (Dim.Eq_b(m_Fdim, m_Ldim))
            {
                zs.m_dim = m_Fdim;
            }
            else
            {
                zs.m_dim = Dim.Div(m_Fdim, m_Ldim);
            }

            result[j++] = zs;
            result[j++] = gs;
            
            MatVal limits = new MatVal(4);

            limits[0] = m_rect.xmin;
            limits[1] = m_rect.xmax;
            limits[2] = m_rect.ymin;
            limits[3] = m_rect.ymax;
            result[j++] = limits;

            return result;
        }

        /// <summary>
        /// Inserts a rectangle covering the whole grid as a background contour at the front of the
        /// list, using a boundary point found by BGpoint. That point's imaginary part names the
        /// side (1 to 4) and its real part gives the coordinate along it; a NaN real part means no
        /// point was found. The rectangle's first point carries the area Dx*Dy as z, and the other
        /// three carry the height at the boundary point, matching the area-first layout
        /// sortContours gives every contour.
        /// </summary>
        private void AddBGpoint(List<List<shpPoint3D>> allcontours, List<int> bCntrIdx, LRect3 rect)
        {
            ContourUtil cu = new ContourUtil();
            NumVal k = cu.BGpoint(allcontours, bCntrIdx, rect);

            if (Double.IsNaN(k.Data.rp))
                return;

            // The small offset keeps a side number stored a hair below 2 from truncating to 1.
            int ki = (int)(k.Data.ip + 0.0000001);
            double x = k.Data.rp;
            double y = x;


            // For sides 1 and 2 the real part is kept as x and y is replaced by rect.xmin or
            // rect.ymax. For sides 3 and 4 it is kept as y and x is replaced by the right or left
            // edge.
            if (ki == 1)
            {
                y = rect.xmin;
            }
            else if (ki == 2)
            {
                y = rect.ymax;
            }
            else if (ki == 3)
            {
                x = rect.xmax;
            }
            else if (ki == 4)
            {
                x = rect.xmin;
            }
            
            double z = 0;

            // call function to compute z
            if (m_F != null)
            {
                // With a function, the height is evaluated directly at the boundary point.
                z = Utl.as_real(m_F.Call(new NumVal(x), new NumVal(y)));
            }
            else
            {
                int i;
                int j;
                double dz;
                double z1;

                // With data, the height starts from two neighbouring stored values on the matching
                // edge. The index along the edge is the point's fraction of the width or height
                // times the grid count. The height is then adjusted by the point's offset from
                // that mesh vertex's coordinate.
                if (ki == 1)
                {
                    i = 0;
                    j = (int)(((x - rect.xmin) / rect.Dx) * m_cols);
                    z = m_mdata.get_real(m_rows - 1, j);
                    double z2 = m_mdata.get_real(m_rows - 1, j + 1);
                    double x1 = m_mesh.Vertex(i, j).X();
                    z = z + (x - x1) * (z2 - z);

                }
                else if (ki == 2)
                {
                    i = m_rows - 1;
                    j = (int)(((x - rect.xmin) / rect.Dx) * m_cols);
                    z = m_mdata.get_real(0, j);
                    z1 = m_mdata.get_real(0, j + 1);
                    double y1 = m_mesh.Vertex(i, j).X();
                    z = z + (x - y1) * (z1 - z);

                }
                else if (ki == 3)
                {
                    i = (int)(((y - rect.ymin) / rect.Dy) * m_rows);
                    j = 0;
                    z = m_mdata.get_real(m_rows - 1 - i, j);
                    z1 = m_mdata.get_real(m_rows - i, j);
                    dz = z1 - z;
                    double y1 = m_mesh.Vertex(i, j).Y();
                    z = z + (y - y1) * dz;

                }
                else if (ki == 4)
                {
                    i = (int)(((y - rect.ymin) / rect.Dy) * m_rows);
                    j = m_cols - 1; 
                    z = m_mdata.get_real(m_rows - 1 - i, j);
                    z1 = m_mdata.get_real(m_rows - i, j);
                    dz = z1 - z;
                    double x1 = m_mesh.Vertex(i, j).Y();
                    z = z + (y - x1) * dz;
                }
            }

            // we found a solution, store it in the list
            List<shpPoint3D> point = new List<shpPoint3D>(4);
            point.Add(new shpPoint3D(rect.xmin, rect.ymin, rect.Dx * rect.Dy));
            point.Add(new shpPoint3D(rect.xmax, rect.ymin, z));
            point.Add(new shpPoint3D(rect.xmax, rect.ymax, z));
            point.Add(new shpPoint3D(rect.xmin, rect.ymax, z));
            allcontours.Insert(0, point);
        }
    }
}
