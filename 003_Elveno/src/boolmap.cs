/*
 * Fixed-size grid of flags over a BitArray, stored column by column: cell (col,row) lives at
 * col*nrows+row, so with 4 rows, cell (2,1) is bit 9.
 */
using Mpl.Run;


namespace Elveno
{
	class BoolMap {
		private int myNcols;
		private int myNrows;
		private System.Collections.BitArray myBoolMap;

		public BoolMap(int ncols, int nrows) {
			myNcols = ncols;
			myNrows = nrows;
			myBoolMap = new System.Collections.BitArray(ncols*nrows);
			this.zero();
		} // BoolMap

		public void zero() {
			myBoolMap.SetAll(false);
		} // zero

		public void setBit(int col, int row) {
			// Indices at or past the given sizes raise before the bit array is touched.
			if (col >= myNcols || row >= myNrows) {
				AppException.Raise("index out of bounds");
			}
			int indx = col*myNrows + row;
			myBoolMap.Set(indx, true);
		} // setBit

		public bool bitSet(int col, int row) {
			if (col >= myNcols || row >= myNrows) {
				AppException.Raise("index out of bounds");
			}
			int indx = col*myNrows + row;
			return myBoolMap.Get(indx);
		} // bitSet

	} // class BoolMap

} // Elveno
