/*
 * Traces one contour level through a grid of cells, one cell at a time, in a marching-squares
 * style. newCell reads the four corner heights of cell (col, row) from the mesh and classifies
 * them into a 4-bit index, which picks a path row from cellMap. getCell walks that path in the
 * direction given by the entry edge and appends transformed points to a shared trace list.
 * isInterior and nextCell move to the neighbour across the exit edge, setting its entry edge.
 * initTrace must run before getCell, and an entry edge must be set through startCell,
 * hasBoundContr or nextCell before the path is read.
 */
using System;
using System.Collections.Generic;

namespace Elveno
{
	class pltGridCell
	{
		/// <summary>
		/// Edge numbers 1–4 are the same values stored in cellMap rows and used by getPoint: 1
		/// gives v = 0, 2 gives u = 0, 3 gives v = 1 and 4 gives u = 1.
		/// </summary>
		public enum EdgeID
		{
			EDGE_NONE = 0, EDGE_BOTTOM = 1, EDGE_LEFT = 2, EDGE_TOP = 3, EDGE_RIGHT = 4
		};

		public pltGridCell(int nGridCols, int nGridRows, double zMin, double zMax, pltContour cont)
		{
			myNcols = nGridCols;
			myNrows = nGridRows;
			myZmin = zMin;
			myZmax = zMax;
			myContPlot = cont;
			myTraceCount = 0;
			myEntryEdge = EdgeID.EDGE_NONE;
			myExitEdge = EdgeID.EDGE_NONE;
			myStartEdge = EdgeID.EDGE_NONE;
			myStopEdge = EdgeID.EDGE_NONE;
			myStartCol = 0;
			myStartRow = 0;
			myCol = 0;
			myRow = 0;
			myLevel = double.MinValue;
			myLLz = double.MinValue;
			myLRz = double.MinValue;
			myULz = double.MinValue;
			myURz = double.MinValue;
			myZavg = double.MinValue;
			init();
		}

		/// <summary>
		/// In each row, the last element is a count n, and elements 0..n-1 are the path. The first
		/// and last path elements are edges, and the ones in between are getPoint numbers. For
		/// example {1,5,6,7,4,5} has n = 5 and runs from edge 1 through points 5, 6 and 7 to edge
		/// 4.
		/// </summary>
		void init()
		{
			cellMap = Array.CreateInstance(typeof(int[]), 15);
			cellMap.SetValue(new int[] { 1, 5, 6, 7, 4, 5 }, 0);
			cellMap.SetValue(new int[] { 2, 6, 7, 8, 1, 5 }, 1);
			cellMap.SetValue(new int[] { 2, 6, 7, 4, 0, 4 }, 2);
			cellMap.SetValue(new int[] { 2, 5, 8, 7, 3, 5 }, 3);
			cellMap.SetValue(new int[] { 2, 5, 1, 0, 0, 3 }, 4);
			cellMap.SetValue(new int[] { 3, 7, 8, 1, 0, 4 }, 5);
			cellMap.SetValue(new int[] { 3, 7, 4, 0, 0, 3 }, 6);
			cellMap.SetValue(new int[] { 3, 6, 5, 8, 4, 5 }, 7);
			cellMap.SetValue(new int[] { 3, 6, 5, 1, 0, 4 }, 8);
			cellMap.SetValue(new int[] { 1, 8, 4, 0, 0, 3 }, 9);
			cellMap.SetValue(new int[] { 2, 6, 3, 0, 0, 3 }, 10);
			cellMap.SetValue(new int[] { 2, 5, 8, 4, 0, 4 }, 11);
			cellMap.SetValue(new int[] { 2, 5, 1, 0, 0, 3 }, 12);
			cellMap.SetValue(new int[] { 1, 8, 4, 0, 0, 3 }, 13);
			cellMap.SetValue(new int[] { 9, 10, 11, 12, 0, 4 }, 14);
		}

		/// <summary>
		/// (col, row) is the upper-right corner of the cell, so col and row are 1-based relative to
		/// mesh vertices.
		/// </summary>
		public void newCell(int col, int row, double level,
			glMesh surfMat)
		{
			myCol = col;
			myRow = row;
			myLevel = level;
			myLLz = surfMat.NormalizedVertex(col - 1, row - 1).Z();
			myLRz = surfMat.NormalizedVertex(col, row - 1).Z();
			myULz = surfMat.NormalizedVertex(col - 1, row).Z();
			myURz = surfMat.NormalizedVertex(col, row).Z();
			myZavg = (myLLz + myLRz + myULz + myURz) / 4.0;
			computeMapIndex();
		}

		/// <summary>
		/// Follows the path forward when entering at its first edge and backward when entering at
		/// its last, adding the entry point only to an empty trace. A point is appended only when
		/// it differs from the previous one by at least 1e-9 in x or y after transform. Any other
		/// entry edge raises an error.
		/// </summary>
		public bool getCell()
		{
			int[] rowx = mapRow();

			int entry = rowx[0];

			int stop = rowx[rowx.Length - 1];
			if ((int)myEntryEdge == entry)
			{
				if (myTraceCount == 0)
				{
					shpPoint3D q = getPoint(rowx[0]);
					shpPoint3D p = myContPlot.transform(q);
					myTrace.Add(p);
					myTraceCount++;
				}
				myExitEdge = (EdgeID)rowx[stop - 1];
				for (int i = 1; i < stop; i++)
				{
					int row = rowx[i];
					shpPoint3D q = getPoint(row);
					shpPoint3D p = myContPlot.transform(q);
					shpPoint3D last = myTrace[myTrace.Count - 1];
					if (!(Math.Abs(last.X() - p.X()) < 1e-9) || !(Math.Abs(last.Y() - p.Y()) < 1e-9))
					{
						myTrace.Add(p);
						myTraceCount++;
					}
				}
			}
			else if ((int)myEntryEdge == rowx[stop - 1])
			{
				if (myTraceCount == 0)
				{
					shpPoint3D q = getPoint(rowx[stop - 1]);
					shpPoint3D p = myContPlot.transform(q);
					myTrace.Add(p);
					myTraceCount++;
				}

				myExitEdge = (EdgeID)rowx[0];
				for (int i = stop - 2; i > -1; i--)
				{
					int row = rowx[i];
					shpPoint3D q = getPoint(row);
					shpPoint3D p = myContPlot.transform(q);
					shpPoint3D last = myTrace[myTrace.Count - 1];
					if (!(Math.Abs(last.X() - p.X()) < 1e-9) || !(Math.Abs(last.Y() - p.Y()) < 1e-9))
					{
						myTrace.Add(p);
						myTraceCount++;
					}
				}
			}
			else
			{
				Mpl.Run.AppException.Raise("contour unknown error");
			}
			return true;
		}

		public void startEdge(EdgeID edge)
		{
			myStartEdge = edge;
		}

		EdgeID startEdge()
		{
			return myStartEdge;
		}

		/// <summary>
		/// Starts on the row's forward direction, with the path's first edge as entry and its last
		/// as exit.
		/// </summary>
		public void startCell(int startCol, int startRow)
		{
			myStartCol = startCol;
			myStartRow = startRow;
			int[] rowx = mapRow();
			int stop = rowx[rowx.Length - 1];
			int entry = rowx[0];
			myEntryEdge = (EdgeID)entry;
			myExitEdge = (EdgeID)rowx[stop - 1];
		}

		public bool isStartCell(int col, int row)
		{
			return col == myStartCol && row == myStartRow;
		}

		/// <summary>
		/// 0 and 15 are the indices for which mapRow returns null.
		/// </summary>
		public bool hasContour()
		{
			return myIndex > 0 && myIndex < 15;
		}

		/// <summary>
		/// 5 and 10 are the indices whose set bits are diagonally opposite corners; mapRow resolves
		/// them by entry edge.
		/// </summary>
		public bool isDouble()
		{
			return myIndex == 5 || myIndex == 10;
		}

		/// <summary>
		/// Records the current cell as the start and uses the start edge as entry before calling
		/// mapRow, which for indices 5 and 10 depends on it. Returns true only when the start edge
		/// is one end of the cell's path.
		/// </summary>
		public bool hasBoundContr()
		{
			if (hasContour())
			{
				myEntryEdge = myStartEdge;
				myStartCol = myCol;
				myStartRow = myRow;
				int[] rowx = mapRow();
				int stop = rowx[rowx.Length - 1];
				int entry = rowx[0];
				int exit = rowx[stop - 1];
				if (entry == (int)myStartEdge || exit == (int)myStartEdge)
				{
					myEntryEdge = myStartEdge;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Exit is whichever path end the cell was not entered at. A false result means that exit
		/// lies on the outer border of the grid (row 1, col 1, myNrows or myNcols), and it is kept
		/// as the stop edge.
		/// </summary>
		public bool isInterior(int col, int row)
		{
			int[] rowx = mapRow();
			int stop = rowx[rowx.Length - 1];
			int entry = rowx[0];
			int exit = (entry == (int)myEntryEdge ? rowx[stop - 1] : rowx[0]);
			myExitEdge = (EdgeID)exit;
			if (row == 1 && myExitEdge == EdgeID.EDGE_BOTTOM ||
				col == 1 && myExitEdge == EdgeID.EDGE_LEFT ||
				row == myNrows && myExitEdge == EdgeID.EDGE_TOP ||
				col == myNcols && myExitEdge == EdgeID.EDGE_RIGHT)
			{
				myStopEdge = myExitEdge;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the neighbour's entry to the edge facing back, so a saddle cell chooses its row
		/// from the side actually crossed.
		/// </summary>
		public void nextCell(out int col, out int row)
		{
			switch (myExitEdge)
			{
				case EdgeID.EDGE_BOTTOM:
					row = myRow - 1;
					col = myCol;
					myEntryEdge = EdgeID.EDGE_TOP;
					break;

				case EdgeID.EDGE_LEFT:
					col = myCol - 1;
					row = myRow;
					myEntryEdge = EdgeID.EDGE_RIGHT;
					break;

				case EdgeID.EDGE_TOP:
					row = myRow + 1;
					col = myCol;
					myEntryEdge = EdgeID.EDGE_BOTTOM;
					break;

				case EdgeID.EDGE_RIGHT:
					col = myCol + 1;
					row = myRow;
					myEntryEdge = EdgeID.EDGE_LEFT;
					break;

				default:
					col = 0;
					row = 0;
					Mpl.Run.AppException.Raise("contour unknown error");
					break;
			}
			myStopEdge = myExitEdge;
		}

		public void initTrace()
		{
			myTrace = new List<shpPoint3D>();
			myTraceCount = 0;
			myTrace.Clear();
		}

		public List<shpPoint3D> trace()
		{
			return myTrace;
		}

		public int traceCount()
		{
			return myTraceCount;
		}

		public EdgeID stopEdge()
		{
			return myExitEdge;
		}

		public int mapIndex()
		{
			return myIndex;
		}

		public void mapIndex(int newIndex)
		{
			myIndex = newIndex;
		}

		public void startCol(int col)
		{
			myStartCol = col;
		}

		public void startRow(int row)
		{
			myStartRow = row;
		}

		public int startCol()
		{
			return myStartCol;
		}

		public int startRow()
		{
			return myStartRow;
		}

		/// <summary>
		/// Returns null for 0 and 15, so callers that index the result must check hasContour first.
		/// </summary>
		int[] mapRow()
		{
			switch (myIndex)
			{
				case 0:
				case 15:
					return null;

				case 5:
					return (int[])(myEntryEdge == EdgeID.EDGE_BOTTOM || myEntryEdge == EdgeID.EDGE_LEFT ? cellMap.GetValue(4) : cellMap.GetValue(6));

				case 10:
					return (int[])(myEntryEdge == EdgeID.EDGE_BOTTOM || myEntryEdge == EdgeID.EDGE_RIGHT ? cellMap.GetValue(9) : cellMap.GetValue(10));

				default:
					return (int[])cellMap.GetValue(myIndex - 1);
			}
		}

		/// <summary>
		/// A set bit marks a corner on the same side of the level as the cell average. For example,
		/// LL = 0, LR = 1, UL = 0, UR = 1 at level 0.5 gives average 0.5 and index 1 | 8 = 9, which
		/// selects cellMap row 8, a path from edge 3 to edge 1.
		/// </summary>
		void computeMapIndex()
		{
			int below = 0;
			int above = 1;
			if (myZavg < myLevel)
			{
				below = 1;
				above = 0;
			}

			// Convert Z values to the appropriate flag
			int LR = (myLRz >= myLevel) ? above : below;

			int LL = (myLLz >= myLevel) ? above : below;

			int UL = (myULz >= myLevel) ? above : below;

			int UR = (myURz >= myLevel) ? above : below;

			// Convert to final based on cell topology
			myIndex = LR | (LL << 1) | (UL << 2) | (UR << 3);
		}

		/// <summary>
		/// Bilinear interpolation over the cell: (0,0) gives x0, (1,0) gives x1, (0,1) gives x2 and
		/// (1,1) gives x3.
		/// </summary>
		double X(double u, double v, double x0, double x1, double x2, double x3)
		{
			return x0 + (x1 - x0) * u + (x2 - x0 + (x0 - x1 - x2 + x3) * u) * v;
		}

		double Y(double u, double v, double y0, double y1, double y2, double y3)
		{
			return y0 + (y1 - y0) * u + (y2 - y0 + (y0 - y1 - y2 + y3) * u) * v;
		}

		/// <summary>
		/// Points 1–4 interpolate the level linearly along an edge, so LLz = 0, LRz = 1 and level
		/// 0.25 put point 1 at u = 0.25. Points 5–8 run along a diagonal from a corner toward the
		/// centre, using the average as the centre value. Points 9–12 are the corners. z maps
		/// [myZmin, myZmax] to [-1, 1]; for example 0..10 with level 5 gives 0.
		/// </summary>
		shpPoint3D getPoint(int ptNum)
		{
			double u,
				scale = 2.00 / (myZmax - myZmin),
				uu = 0.0,
				vv = 0.0;

			switch (ptNum)
			{
				case 1:
					uu = (myLevel - myLLz) / (myLRz - myLLz);
					vv = 0.0;
					break;

				case 2:
					uu = 0.0;
					vv = (myLevel - myLLz) / (myULz - myLLz);
					break;

				case 3:
					uu = (myLevel - myULz) / (myURz - myULz);
					vv = 1.0;
					break;

				case 4:
					uu = 1.0;
					vv = (myLevel - myLRz) / (myURz - myLRz);
					break;

				case 5:
					u = (myLevel - myLLz) / (myZavg - myLLz);
					uu = u / 2.0;
					vv = u / 2.0;
					break;

				case 6:
					u = (myLevel - myULz) / (myZavg - myULz);
					uu = u / 2.0;
					vv = 1.0 - u / 2.0;
					break;

				case 7:
					u = (myLevel - myURz) / (myZavg - myURz);
					uu = 1.0 - u / 2.0;
					vv = 1.0 - u / 2.0;
					break;

				case 8:
					u = (myLevel - myLRz) / (myZavg - myLRz);
					uu = 1.0 - u / 2.0;
					vv = u / 2.0;
					break;

				case 9:
					uu = 1.0;
					vv = 0.0;
					break;

				case 10:
					uu = 0.0;
					vv = 0.0;
					break;

				case 11:
					uu = 0.0;
					vv = 1.0;
					break;

				case 12:
					uu = 1.0;
					vv = 1.0;
					break;
			}

			shpPoint3D p0 = new shpPoint3D(myContPlot.Surf().NormalizedVertex(myCol - 1, myRow - 1));
			shpPoint3D p1 = new shpPoint3D(myContPlot.Surf().NormalizedVertex(myCol, myRow - 1));
			shpPoint3D p2 = new shpPoint3D(myContPlot.Surf().NormalizedVertex(myCol - 1, myRow));
			shpPoint3D p3 = new shpPoint3D(myContPlot.Surf().NormalizedVertex(myCol, myRow));

			return new shpPoint3D(
				X(uu, vv, p0.X(), p1.X(), p2.X(), p3.X()),
				Y(uu, vv, p0.Y(), p1.Y(), p2.Y(), p3.Y()),
				-1 + (myLevel - myZmin) * scale);
		}

		int myNcols;
		int myNrows;
		int myStartCol;
		int myStartRow;

		double myZmin;
		double myZmax;

		pltContour myContPlot;

		Array cellMap;

		List<shpPoint3D> myTrace;
		/// <summary>
		/// Counts the points appended to myTrace since initTrace.
		/// </summary>
		int myTraceCount;
		EdgeID myStartEdge;
		EdgeID myStopEdge;
		int myCol;
		int myRow;
		EdgeID myEntryEdge;
		EdgeID myExitEdge;
		double myLevel;
		double myLLz;
		double myLRz;
		double myULz;
		double myURz;
		int myIndex;
		double myZavg;
	};
}
