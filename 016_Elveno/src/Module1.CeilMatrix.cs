internal partial class Module1 {
	/// <summary>
	/// Combines two matrices. When neither operand HasPtrs, one of four helpers is chosen by which
	/// operands carry an imaginary array, and the result gets the dim worked out here; otherwise mu
	/// walks the operands cell by cell.
	/// </summary>
	internal static Mcd.MatVal lz(Mcd.MatVal a, Mcd.MatVal b) {
		if (!a.HasPtrs && !b.HasPtrs) {
			Mcd.MatVal result;
			Mcd.Dim dim;
			Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
			Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
			// When both operands share one Dim instance, that instance is reused and Mcd.Dim.Eq is
			// not called; any other pair goes through Dim.Eq.
			if (object.ReferenceEquals(dimA, dimB)) {
				dim = dimA;
			} else {
				dim = Mcd.Dim.Eq(dimA, dimB);
			}
			// A null m_iarr marks a real-only operand, so the four branches cover real/real,
			// real/complex, complex/real and complex/complex.
			if (a.m_iarr == null) {
				if (b.m_iarr == null) {
					result = nd(a, b);
				} else {
					result = mv(a, b);
				}
			} else {
				if (b.m_iarr == null) {
					result = mw(a, b);
				} else {
					result = my(a, b);
				}
			}
			((Mcd.DimVal)result).m_dim = dim;
			return result;
		}
		// Reached when either operand HasPtrs; mu sets no dim itself, so the result keeps whatever
		// the per-cell helpers produce.
		return mu(a, b);
	}
	/// <summary>
	/// Builds a matrix of x's shape by walking x column by column. Each cell must be a scalar,
	/// handled by li, or a single-column MatVal, handled by ls; any other cell is reported through
	/// AppException.Raise.
	/// </summary>
	internal static Mcd.MatVal ma(Mcd.MatVal x) {
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		// The loops visit every row and column, so every position of the new matrix is set.
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cell = x.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal scalar = cell as Mcd.NumVal;
				if ((object)scalar != null) {
					item = li(scalar);
				} else {
					Mcd.MatVal vector = cell as Mcd.MatVal;
					if ((object)vector == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
					}
					// A MatVal cell with more than one column is refused before ls sees it: a 3x2
					// cell raises "must be vector", while a 3x1 cell passes.
					if (vector.Data.m_cols != 1) {
						Mpl.Run.AppException.Raise("must be vector", 1u);
					}
					item = ls(vector);
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Applies mcceil to every complex element of x and packs the results into a dense column-major
	/// matrix of the same shape. Both m_rarr and m_iarr are read for every element, so x must carry
	/// an imaginary array.
	/// </summary>
	internal static Mcd.MatVal mb(Mcd.MatVal x) {
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] realParts = new double[count];
		// Stays null until some result has a nonzero imaginary part, so an all-real outcome gives
		// a matrix with no imaginary array. The first nonzero part allocates a full-size
		// zero-filled array, so slots written earlier keep their zero.
		double[] imagParts = null;
		if (count != 0) {
			double[] sourceReal = x.m_rarr;
			double[] sourceImag = x.m_iarr;
			int target = 0;
			int columnEnd = rows;
			// source walks x's storage from m_offset, while target walks the dense output;
			// columnEnd is the target index at which the current column ends.
			int source = x.m_offset;
			Mcd.num_val value = default(Mcd.num_val);
			Mcd.num_val rounded = default(Mcd.num_val);
			while (true) {
				value.rp = sourceReal[source];
				value.ip = sourceImag[source];
				source = source + 1;
				mcceil(ref rounded, ref value);
				// An infinite real or imaginary part in any result is reported as a floating point
				// error.
				if (double.IsInfinity(rounded.rp) || double.IsInfinity(rounded.ip)) {
					Mpl.Run.AppException.Raise("floating point error");
				}
				realParts[target] = rounded.rp;
				if (rounded.ip != 0d) {
					if (imagParts == null) {
						imagParts = new double[count];
					}
					imagParts[target] = rounded.ip;
				}
				target = target + 1;
				// At a column end the source skips the stored rows beyond m_rows. With rows 2,
				// m_anr 5 and offset 0 it reads 0 and 1, then source becomes 2 + 5 - 2 = 5 and it
				// reads 5 and 6.
				if (target >= columnEnd) {
					// The loop exits only after the last element is written, so the count check
					// above is what stops an empty matrix from reading any element at all.
					if (target >= count) {
						break;
					}
					columnEnd = rows + columnEnd;
					source = x.Data.m_anr - rows + source;
				}
			}
		}
		// The column count is taken from m_cols, so an empty matrix, with zero rows or zero
		// columns, returns empty arrays.
		return new Mcd.MatVal(realParts, imagParts, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Pairs each cell of a with b, column by column, giving a matrix of a's shape. The helper
	/// depends on both kinds: scalar with scalar goes to lj, a scalar cell with vector b to ll, a
	/// vector cell with scalar b to lk, and vector with vector to lm.
	/// </summary>
	internal static Mcd.MatVal mc(Mcd.MatVal a, Mcd.NumVal b) {
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cell = a.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal cellScalar = cell as Mcd.NumVal;
				if ((object)cellScalar != null) {
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = lj(cellScalar, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						}
						// The vector goes first and the cell's scalar second, the reverse of the
						// operand order.
						item = ll(vectorB, cellScalar);
					}
				} else {
					Mcd.MatVal cellVector = cell as Mcd.MatVal;
					if ((object)cellVector == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
					}
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = lk(cellVector, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						}
						item = lm(cellVector, vectorB);
					}
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Same cell-by-cell pairing as mc with other helpers. Scalar pairs go to nh; vector b with a
	/// scalar cell goes to nn after a single-column check; a vector cell with scalar b goes to ll;
	/// and vector pairs go to nj, which checks shapes itself.
	/// </summary>
	internal static Mcd.MatVal mf(Mcd.MatVal a, Mcd.NumVal b) {
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cell = a.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal cellScalar = cell as Mcd.NumVal;
				if ((object)cellScalar != null) {
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = nh(cellScalar, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						}
						if (vectorB.Data.m_cols != 1) {
							Mpl.Run.AppException.Raise("must be vector", 2u);
						}
						// The order flips here: b's vector comes first and the cell's scalar
						// second, matching nn's matrix-then-scalar parameters.
						item = nn(vectorB, cellScalar);
					}
				} else {
					Mcd.MatVal cellVector = cell as Mcd.MatVal;
					if ((object)cellVector == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
					}
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = ll(cellVector, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						}
						item = nj(cellVector, vectorB);
					}
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Pairs the cells of a and b at the same row and column, so b is indexed at each of a's
	/// positions and the result has a's shape. Single-column checks apply only where a vector meets
	/// a scalar; vector pairs go to lm without them.
	/// </summary>
	internal static Mcd.MatVal mi(Mcd.MatVal a, Mcd.MatVal b) {
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cellB = b.get___nd4735e3a265e16eee03f5971(row, col);
				object cellA = a.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal scalarA = cellA as Mcd.NumVal;
				if ((object)scalarA != null) {
					Mcd.NumVal scalarB = cellB as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = lj(scalarA, scalarB);
					} else {
						Mcd.MatVal vectorB = cellB as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						}
						if (vectorB.Data.m_cols != 1) {
							Mpl.Run.AppException.Raise("must be vector", 2u);
						}
						// lu receives b's vector first and a's scalar second.
						item = lu(vectorB, scalarA);
					}
				} else {
					Mcd.MatVal vectorA = cellA as Mcd.MatVal;
					if ((object)vectorA == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
					}
					Mcd.NumVal scalarB = cellB as Mcd.NumVal;
					if ((object)scalarB != null) {
						if (vectorA.Data.m_cols != 1) {
							Mpl.Run.AppException.Raise("must be vector", 1u);
						}
						// lt receives a's vector and b's scalar in operand order, unlike the lu
						// branch above.
						item = lt(vectorA, scalarB);
					} else {
						Mcd.MatVal vectorB = cellB as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						}
						item = lm(vectorA, vectorB);
					}
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Same column-by-column walk as ma, but ln handles scalar cells and lw handles single-column
	/// vector cells.
	/// </summary>
	internal static Mcd.MatVal mm(Mcd.MatVal x) {
		int rows = x.Data.m_rows;
		int cols = x.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cell = x.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal scalar = cell as Mcd.NumVal;
				if ((object)scalar != null) {
					item = ln(scalar);
				} else {
					Mcd.MatVal vector = cell as Mcd.MatVal;
					if ((object)vector == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
					}
					if (vector.Data.m_cols != 1) {
						Mpl.Run.AppException.Raise("must be vector", 1u);
					}
					item = lw(vector);
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Same strided walk and lazily allocated imaginary array as mb, except that each element goes
	/// through lb instead of mcceil.
	/// </summary>
	internal static Mcd.MatVal mn(Mcd.MatVal x) {
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] realParts = new double[count];
		double[] imagParts = null;
		if (count != 0) {
			double[] sourceReal = x.m_rarr;
			double[] sourceImag = x.m_iarr;
			int target = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			Mcd.num_val value = default(Mcd.num_val);
			Mcd.num_val rounded = default(Mcd.num_val);
			while (true) {
				value.rp = sourceReal[source];
				value.ip = sourceImag[source];
				source = source + 1;
				lb(ref rounded, ref value);
				if (double.IsInfinity(rounded.rp) || double.IsInfinity(rounded.ip)) {
					Mpl.Run.AppException.Raise("floating point error");
				}
				realParts[target] = rounded.rp;
				if (rounded.ip != 0d) {
					if (imagParts == null) {
						imagParts = new double[count];
					}
					imagParts[target] = rounded.ip;
				}
				target = target + 1;
				if (target >= columnEnd) {
					if (target >= count) {
						break;
					}
					columnEnd = rows + columnEnd;
					// m_anr is the storage distance between column starts; subtracting rows skips
					// the unused tail of each stored column.
					source = x.Data.m_anr - rows + source;
				}
			}
		}
		return new Mcd.MatVal(realParts, imagParts, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Cell-by-cell pairing like mc. Scalar pairs go to lo, a scalar cell with vector b to lq, a
	/// vector cell with scalar b to lp, and vector pairs to lr.
	/// </summary>
	internal static Mcd.MatVal mo(Mcd.MatVal a, Mcd.NumVal b) {
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cell = a.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal cellScalar = cell as Mcd.NumVal;
				if ((object)cellScalar != null) {
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = lo(cellScalar, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						}
						item = lq(vectorB, cellScalar);
					}
				} else {
					Mcd.MatVal cellVector = cell as Mcd.MatVal;
					if ((object)cellVector == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
					}
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = lp(cellVector, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						}
						item = lr(cellVector, vectorB);
					}
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Like mf, but scalar pairs go to nk, which always uses the fuzzy routine, and the vector
	/// cases go to np, lq and nm.
	/// </summary>
	internal static Mcd.MatVal mr(Mcd.MatVal a, Mcd.NumVal b) {
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cell = a.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal cellScalar = cell as Mcd.NumVal;
				if ((object)cellScalar != null) {
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = nk(cellScalar, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						}
						if (vectorB.Data.m_cols != 1) {
							Mpl.Run.AppException.Raise("must be vector", 2u);
						}
						item = np(vectorB, cellScalar);
					}
				} else {
					Mcd.MatVal cellVector = cell as Mcd.MatVal;
					if ((object)cellVector == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
					}
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						// lq is the same helper mo uses for a scalar cell with vector b, here
						// called with a vector cell and scalar b.
						item = lq(cellVector, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						}
						item = nm(cellVector, vectorB);
					}
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Fallback for lz when an operand HasPtrs. It reads both matrices at a's indices and pairs
	/// cells through lo, ly, lx or lr, checking for a single column only where a vector meets a
	/// scalar.
	/// </summary>
	internal static Mcd.MatVal mu(Mcd.MatVal a, Mcd.MatVal b) {
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cellB = b.get___nd4735e3a265e16eee03f5971(row, col);
				object cellA = a.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal scalarA = cellA as Mcd.NumVal;
				if ((object)scalarA != null) {
					Mcd.NumVal scalarB = cellB as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = lo(scalarA, scalarB);
					} else {
						Mcd.MatVal vectorB = cellB as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						}
						if (vectorB.Data.m_cols != 1) {
							Mpl.Run.AppException.Raise("must be vector", 2u);
						}
						item = ly(vectorB, scalarA);
					}
				} else {
					Mcd.MatVal vectorA = cellA as Mcd.MatVal;
					if ((object)vectorA == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
					}
					Mcd.NumVal scalarB = cellB as Mcd.NumVal;
					if ((object)scalarB != null) {
						if (vectorA.Data.m_cols != 1) {
							Mpl.Run.AppException.Raise("must be vector", 1u);
						}
						item = lx(vectorA, scalarB);
					} else {
						Mcd.MatVal vectorB = cellB as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
						}
						item = lr(vectorA, vectorB);
					}
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Real-only strided walk: applies ceil to each element of m_rarr and returns a matrix with no
	/// imaginary array, whatever x's m_iarr holds.
	/// </summary>
	internal static Mcd.MatVal mz(Mcd.MatVal x) {
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] values = new double[count];
		if (count != 0) {
			double[] sourceValues = x.m_rarr;
			int target = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			while (true) {
				double rounded = ceil(sourceValues[source]);
				source = source + 1;
				if (double.IsInfinity(rounded)) {
					Mpl.Run.AppException.Raise("floating point error");
				}
				values[target] = rounded;
				target = target + 1;
				if (target >= columnEnd) {
					if (target >= count) {
						break;
					}
					columnEnd = rows + columnEnd;
					// The column jump is the same as in mb: the source moves on by m_anr minus
					// rows.
					source = x.Data.m_anr - rows + source;
				}
			}
		}
		return new Mcd.MatVal(values, (double[])null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Real-only walk like mz that moves each ceil result by one when the neighbouring integer lies
	/// within a tolerance scaled by the input's magnitude.
	/// </summary>
	internal static Mcd.MatVal nc(Mcd.MatVal x) {
		int rows = x.Data.m_rows;
		int count = x.Data.m_cols * rows;
		double[] values = new double[count];
		if (count != 0) {
			double[] sourceValues = x.m_rarr;
			int target = 0;
			int columnEnd = rows;
			int source = x.m_offset;
			while (true) {
				double original = sourceValues[source];
				double rounded = ceil(original);
				double above = rounded + 1d;
				// The tolerance grows with abs(original), so near zero it is almost nothing. For
				// original 3.0000000000000004, ceil gives 4; above is 5 and misses; below is 3, at
				// about 4.4e-16, which is under the tolerance of about 6.7e-16, so the result
				// becomes 3.
				double tolerance = System.Math.Abs(original) * 2.220446049250313e-16;
				if (System.Math.Abs(above - original) < tolerance) {
					rounded = above;
				} else {
					double below = rounded - 1d;
					if (System.Math.Abs(below - original) < tolerance) {
						rounded = below;
					}
				}
				double value;
				// The comparison is also true for negative zero, so a result of -0.0 is stored as
				// positive zero.
				if (rounded == 0d) {
					value = 0d;
				} else {
					value = rounded;
				}
				source = source + 1;
				if (double.IsInfinity(value)) {
					Mpl.Run.AppException.Raise("floating point error");
				}
				values[target] = value;
				target = target + 1;
				if (target >= columnEnd) {
					if (target >= count) {
						break;
					}
					columnEnd = rows + columnEnd;
					source = x.Data.m_anr - rows + source;
				}
			}
		}
		return new Mcd.MatVal(values, (double[])null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Scalar operation whose result takes the dim worked out from b and a. The runtime option
	/// strict_comparisons is read on each call and picks mcCeilStrict or mcCeilFuzzy; b's data is
	/// passed before a's. An infinite part in the result raises a floating point error.
	/// </summary>
	internal static Mcd.NumVal nh(Mcd.NumVal a, Mcd.NumVal b) {
		Mcd.NumVal result = new Mcd.NumVal();
		Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
		Mcd.Dim dim;
		Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
		if (object.ReferenceEquals(dimB, dimA)) {
			dim = dimB;
		} else {
			dim = Mcd.Dim.Eq(dimB, dimA);
		}
		((Mcd.DimVal)result).m_dim = dim;
		if (Mcd.RuntimeOptions.strict_comparisons) {
			mcCeilStrict(ref result.Data, ref b.Data, ref a.Data);
		} else {
			mcCeilFuzzy(ref result.Data, ref b.Data, ref a.Data);
		}
		if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Requires a single-column a, then hands off to nn.
	/// </summary>
	internal static Mcd.MatVal ni(Mcd.MatVal a, Mcd.NumVal b) {
		if (a.Data.m_cols != 1) {
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return nn(a, b);
	}
	/// <summary>
	/// Both operands must be single columns with equal row counts before no runs. Different lengths
	/// raise "array size mismatch" with uint.MaxValue, not 1 or 2, as the second argument.
	/// </summary>
	internal static Mcd.MatVal nj(Mcd.MatVal a, Mcd.MatVal b) {
		if (a.Data.m_cols != 1) {
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1) {
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows) {
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return no(a, b);
	}
	/// <summary>
	/// Like nh, but always calls mcCeilFuzzy, whatever strict_comparisons holds.
	/// </summary>
	internal static Mcd.NumVal nk(Mcd.NumVal a, Mcd.NumVal b) {
		Mcd.NumVal result = new Mcd.NumVal();
		Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
		Mcd.Dim dim;
		Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
		if (object.ReferenceEquals(dimB, dimA)) {
			dim = dimB;
		} else {
			dim = Mcd.Dim.Eq(dimB, dimA);
		}
		((Mcd.DimVal)result).m_dim = dim;
		mcCeilFuzzy(ref result.Data, ref b.Data, ref a.Data);
		if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
			Mpl.Run.AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Requires a single-column a, then hands off to np.
	/// </summary>
	internal static Mcd.MatVal nl(Mcd.MatVal a, Mcd.NumVal b) {
		if (a.Data.m_cols != 1) {
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		return np(a, b);
	}
	/// <summary>
	/// Same shape checks as nj; only then does nq run.
	/// </summary>
	internal static Mcd.MatVal nm(Mcd.MatVal a, Mcd.MatVal b) {
		if (a.Data.m_cols != 1) {
			Mpl.Run.AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1) {
			Mpl.Run.AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows) {
			Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return nq(a, b);
	}
	/// <summary>
	/// Matrix-with-scalar path. An a that HasPtrs goes cell by cell to nr. Otherwise a real a with
	/// b's imaginary part exactly zero goes to nb, a real a with complex b to ns, and an a with an
	/// imaginary array to nt, whatever b is. The dim is set on the result afterwards.
	/// </summary>
	internal static Mcd.MatVal nn(Mcd.MatVal a, Mcd.NumVal b) {
		if (a.HasPtrs) {
			return nr(a, b);
		}
		Mcd.MatVal result;
		Mcd.Dim dim;
		Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
		Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
		if (object.ReferenceEquals(dimA, dimB)) {
			dim = dimA;
		} else {
			dim = Mcd.Dim.Eq(dimA, dimB);
		}
		if (a.m_iarr == null) {
			// Only an imaginary part of exactly 0d counts as real; any nonzero value, however
			// small, takes the complex path.
			if (b.Data.ip == 0d) {
				result = nb(a, ref b.Data);
			} else {
				result = ns(a, ref b.Data);
			}
		} else {
			result = nt(a, ref b.Data);
		}
		((Mcd.DimVal)result).m_dim = dim;
		return result;
	}
	/// <summary>
	/// Same dispatch shape as lz, using of, nv, nw and nx, and falling back to nu when either
	/// operand HasPtrs.
	/// </summary>
	internal static Mcd.MatVal no(Mcd.MatVal a, Mcd.MatVal b) {
		if (!a.HasPtrs && !b.HasPtrs) {
			Mcd.MatVal result;
			Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
			Mcd.Dim dim;
			Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
			if (object.ReferenceEquals(dimB, dimA)) {
				dim = dimB;
			} else {
				dim = Mcd.Dim.Eq(dimB, dimA);
			}
			if (a.m_iarr == null) {
				if (b.m_iarr == null) {
					result = of(a, b);
				} else {
					result = nv(a, b);
				}
			} else {
				if (b.m_iarr == null) {
					result = nw(a, b);
				} else {
					result = nx(a, b);
				}
			}
			((Mcd.DimVal)result).m_dim = dim;
			return result;
		}
		return nu(a, b);
	}
	/// <summary>
	/// Same dispatch as nn, using ne, nz and oa, with ny for an a that HasPtrs.
	/// </summary>
	internal static Mcd.MatVal np(Mcd.MatVal a, Mcd.NumVal b) {
		if (a.HasPtrs) {
			return ny(a, b);
		}
		Mcd.MatVal result;
		Mcd.Dim dim;
		Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
		Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
		if (object.ReferenceEquals(dimA, dimB)) {
			dim = dimA;
		} else {
			dim = Mcd.Dim.Eq(dimA, dimB);
		}
		if (a.m_iarr == null) {
			if (b.Data.ip == 0d) {
				result = ne(a, ref b.Data);
			} else {
				result = nz(a, ref b.Data);
			}
		} else {
			result = oa(a, ref b.Data);
		}
		((Mcd.DimVal)result).m_dim = dim;
		return result;
	}
	/// <summary>
	/// Same dispatch as lz, using og, oc, od and oe, and falling back to ob.
	/// </summary>
	internal static Mcd.MatVal nq(Mcd.MatVal a, Mcd.MatVal b) {
		if (!a.HasPtrs && !b.HasPtrs) {
			Mcd.MatVal result;
			Mcd.Dim dimB = ((Mcd.DimVal)b).m_dim;
			Mcd.Dim dim;
			Mcd.Dim dimA = ((Mcd.DimVal)a).m_dim;
			if (object.ReferenceEquals(dimB, dimA)) {
				dim = dimB;
			} else {
				dim = Mcd.Dim.Eq(dimB, dimA);
			}
			if (a.m_iarr == null) {
				if (b.m_iarr == null) {
					result = og(a, b);
				} else {
					result = oc(a, b);
				}
			} else {
				if (b.m_iarr == null) {
					result = od(a, b);
				} else {
					result = oe(a, b);
				}
			}
			((Mcd.DimVal)result).m_dim = dim;
			return result;
		}
		return ob(a, b);
	}
	/// <summary>
	/// Cell walk that nn uses when a HasPtrs. Scalar cells pair with b through oh; vector cells go
	/// through ni, which checks for a single column and calls nn again, so nested cells follow the
	/// same path.
	/// </summary>
	internal static Mcd.MatVal nr(Mcd.MatVal a, Mcd.NumVal b) {
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cell = a.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal cellScalar = cell as Mcd.NumVal;
				if ((object)cellScalar != null) {
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = oh(cellScalar, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						}
						item = ll(vectorB, cellScalar);
					}
				} else {
					Mcd.MatVal cellVector = cell as Mcd.MatVal;
					if ((object)cellVector == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
					}
					Mcd.NumVal scalarB = (object)b as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = ni(cellVector, scalarB);
					} else {
						Mcd.MatVal vectorB = (object)b as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						}
						item = oi(cellVector, vectorB);
					}
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
	/// <summary>
	/// Cell walk that no uses when an operand HasPtrs. Scalar pairs go to nh; a scalar cell with a
	/// vector goes to ni with the vector first; a vector with a scalar goes to ll; and vector pairs
	/// go to nj, which requires matching single-column shapes.
	/// </summary>
	internal static Mcd.MatVal nu(Mcd.MatVal a, Mcd.MatVal b) {
		int rows = a.Data.m_rows;
		int cols = a.Data.m_cols;
		Mcd.MatVal result = new Mcd.MatVal(rows, cols);
		for (int col = 0; col < cols; col++) {
			for (int row = 0; row < rows; row++) {
				object cellB = b.get___nd4735e3a265e16eee03f5971(row, col);
				object cellA = a.get___nd4735e3a265e16eee03f5971(row, col);
				object item;
				Mcd.NumVal scalarA = cellA as Mcd.NumVal;
				if ((object)scalarA != null) {
					Mcd.NumVal scalarB = cellB as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = nh(scalarA, scalarB);
					} else {
						Mcd.MatVal vectorB = cellB as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						}
						item = ni(vectorB, scalarA);
					}
				} else {
					Mcd.MatVal vectorA = cellA as Mcd.MatVal;
					if ((object)vectorA == null) {
						Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
					}
					Mcd.NumVal scalarB = cellB as Mcd.NumVal;
					if ((object)scalarB != null) {
						item = ll(vectorA, scalarB);
					} else {
						Mcd.MatVal vectorB = cellB as Mcd.MatVal;
						if ((object)vectorB == null) {
							Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
						}
						item = nj(vectorA, vectorB);
					}
				}
				result.set___nd4735e3a265e16eee03f5971(row, col, item);
			}
		}
		return result;
	}
}
