/*
 * Provides the comparison predicates used to test individual values against a target, and the
 * static matrix built-ins of Matrix. A predicate is built from a target: a string, a number with
 * its dimension and an absolute tolerance, or a user function. Callers then pass each element and
 * its dimension to evalElem, which picks the string, number or user-function overload of eval that
 * each subclass overrides. The Matrix functions check their argument shapes and raise errors with
 * the 1-based position of the bad argument. They hand most arithmetic to Module1 helpers and
 * reattach physical dimensions through Dim and dv. The lookup wrappers fill in a default modifier
 * before forwarding to EfiLookup.
 */
using System;
using Mpl;
using Mpl.Run;
using Mcd;
namespace Elveno
{
/// <summary>
/// Base predicate whose eval overloads all return false. A subclass overrides only the overloads it
/// supports, so any element kind it does not handle never matches.
/// </summary>
internal class comparison_pred
{
   public object m_target; // strings or Mcd.Dim objects
   public Dim m_tdim; // if not NULL, the dimension to match
   public double m_real; // the value to match
   public double m_imag; // the value to match
   public string m_str; // if !NULL, the string to match
   /// <summary>
   /// Absolute tolerance, applied separately to the real and imaginary parts by the subclasses.
   /// Constructors that do not set it leave it at 0.0, so only exact equality passes.
   /// </summary>
   public double m_tol;
   public int m_eparam; // the index of the parameter for structure evals
   public Function m_usrfn; // the predicate function.

   /// <summary>
   /// If z passes the gk check, its text lands in m_str and the numeric fields stay zero. Otherwise
   /// z must be a NumVal, and its real part, imaginary part and dimension become the target.
   /// </summary>
   public comparison_pred(object z, double tol)
   {
      m_tol = tol;
      if (!Module1.gk(z, ref m_str))
      {
         NumVal zz = z as NumVal;
         if (zz == null) AppException.Raise("must be scalar", 1);
         double xm_real;
         xm_real = zz.Data.rp; // the value to match
         m_real = xm_real;
         m_imag = zz.Data.ip; // the value to match
         m_tdim = zz.m_dim; // if not NULL, the dimension to match
         // A numeric target whose real or imaginary part fails kh is rejected with the same "must
         // be scalar" error as a non-number.
         if (!Module1.kh(xm_real) || !Module1.kh(m_imag))
         {
            AppException.Raise("must be scalar", 1);
         }
      }
   }

   /// <summary>
   /// Builds a user-function predicate. m_usrfn being non-null makes evalElem skip all type checks
   /// and call eval(object) directly.
   /// </summary>
   public comparison_pred(Function usrfn, int eparam, object target)
   {
      m_target = target;
      m_eparam = eparam;
      m_usrfn = usrfn;
   }

   /// <summary>
   /// Numeric target with no dimension and no string. m_tdim stays null, so subclasses compare null
   /// against each element's dimension through Dim.Eq_b.
   /// </summary>
   public comparison_pred(double rp, double ip, double tol)
   {
      m_real = rp;
      m_imag = ip;
      m_tol = tol;
   }

   /// <summary>
   /// Purely real target carrying a dimension, used by eq_ignoreIp_pred and gt_pred.
   /// </summary>
   public comparison_pred(double rp, Dim dim, double tol)
   {
      m_tdim = dim;
      m_real = rp;
      m_imag = 0.0;
      m_tol = tol;
   }

   public comparison_pred()
   {
      m_real = 0.0;
      m_imag = 0.0;
   }

   public comparison_pred(double tol)
   {
      m_real = 0.0;
      m_imag = 0.0;
      m_tol = tol;
   }

   public virtual bool eval(string a) { return false; }
   public virtual bool eval(NumVal a) { return false; }
   public virtual bool eval(object a) { return false; }

   /// <summary>
   /// Routes one element to the matching eval overload. A numeric element is compared only when the
   /// target is not a string. A string element is compared only when the target is a string, so
   /// eval(string) in subclasses can rely on m_str being non-null. Anything else yields false.
   /// </summary>
   public bool evalElem(object elem, Dim edim)
   {
      string localstring = null;
      // A user function takes precedence over every other target.
      if (m_usrfn != null) return eval(elem);
      if (elem is NumVal)
      {
         NumVal elemNum = (NumVal) elem;
         if (m_str != null)
         {
            return false;
         }
         else
         {
            // The caller-supplied dimension is written into the element itself before comparing,
            // so the element's m_dim changes as a side effect.
            elemNum.m_dim = edim;
            return eval(elemNum);
         }
      }
      else if (Module1.gk(elem, ref localstring))
      {
         if (m_str == null)
            return false;
         else
            return eval(localstring);
      }
      else
         return false;
   }
}
/// <summary>
/// Equality within tolerance: the dimensions must agree, and both parts must lie within m_tol of
/// the target.
/// </summary>
internal class eq_pred : comparison_pred
{
   public eq_pred(object z, double tol) : base(z, tol) {}

   public override bool eval(NumVal theNum)
   {
      bool lCanonical;
      // Values whose dimensions differ never compare equal, whatever their magnitudes.
      lCanonical = Dim.Eq_b(theNum.m_dim,m_tdim);
      if (!lCanonical)
         return false;
      double tr;
      double ti;
      tr = theNum.Data.rp;
      ti = theNum.Data.ip;
      // Example: target 5+0i with tol 0.01 and an element 5.005+0i of the same dimension gives
      // |0.005| <= 0.01 on the real part and 0 <= 0.01 on the imaginary part, so the result is
      // true.
      if ( Module1.kh(tr) && Module1.kh(ti) && Math.Abs(tr-m_real) <= m_tol && Math.Abs(ti - m_imag) <= m_tol)
            return true;
      else
            return false;
   }

   public override bool eval(string theStr)
   {
      return (m_str.Equals(theStr));
   }
}
/// <summary>
/// Inequality predicate built on the same checks as eq_pred.
/// </summary>
internal class neq_pred : comparison_pred
{
   public neq_pred(object z, double tol) : base(z, tol) {}

   public override bool eval(NumVal theNum)
   {
      bool lCanonical;
      lCanonical = Dim.Eq_b(theNum.m_dim,m_tdim);
      if (!lCanonical)
         return false;
      double tr;
      double ti;
      tr = theNum.Data.rp;
      ti = theNum.Data.ip;
      // Returns false only when both parts pass kh and lie within tolerance. A part failing kh
      // makes the element count as not equal. A dimension mismatch has already returned false
      // above.
      if ( Module1.kh(tr) && Module1.kh(ti) && !(Math.Abs(tr - m_real) > m_tol) && !(Math.Abs(ti - m_imag) > m_tol))
            return false;
      else
            return true;
   }

   public override bool eval(string theStr)
   {
      return (! m_str.Equals(theStr));
   }
}
/// <summary>
/// Only the real part is compared and the imaginary part is ignored.
/// </summary>
internal class eq_ignoreIp_pred : comparison_pred
{
	/// <summary>
	/// Compares only the real part against the target, within m_tol.
	/// </summary>
	public eq_ignoreIp_pred(double rp, Dim dim, double tol) : base(rp, dim, tol) {}

	public override bool eval(NumVal theNum)
	{
		bool lCanonical;
		lCanonical = Dim.Eq_b(theNum.m_dim,m_tdim);
		if (!lCanonical)
			return false;

		double tr;
		tr = theNum.Data.rp;
		if ( Module1.kh(tr) && Math.Abs(tr - m_real) <= m_tol)
			return true;
		else
			return false;
	}
}

/// <summary>
/// Strict greater-than that must clear the tolerance, after the dimensions match.
/// </summary>
internal class gt_pred : comparison_pred
{
	public gt_pred(double rp, Dim dim, double tol) : base(rp, dim, tol) {}

	public override bool eval(NumVal theNum)
	{
		bool lCanonical;
		lCanonical = Dim.Eq_b(theNum.m_dim,m_tdim);
		if (!lCanonical)
			return false;

		double tr;
		tr = theNum.Data.rp;
		// Example: target 2 with tol 0.1 gives false for 2.05 because 0.05 is not greater than
		// 0.1, and true for 2.2 because 0.2 is greater than 0.1.
		if ( Module1.kh(tr) && tr - m_real > m_tol)
			return true;
		else
			return false;
	}
}
public partial struct Matrix
{
   /// <summary>
   /// Works in both directions. A one-column matrix becomes an n×n matrix with its entries on the
   /// diagonal. A square matrix yields a column vector of its diagonal. Because the column test
   /// comes first, a 1×1 matrix always takes the vector branch.
   /// </summary>
   public static object diag(object a)
   {
      if (a is MatVal && (((MatVal)a).Cols == 1))
      {
         MatVal m = (MatVal)a;
         MatVal result;
         result = new MatVal(m.Rows, m.Rows, m.HasImag);
         for (int i = 0; i != m.Rows; ++i)
         {
            result.set(i,i,m.get(i));
         }
         return result;
      }
      else if (a is MatVal)
      {
         MatVal m = (MatVal)a;
         if (m.Rows != m.Cols) AppException.Raise("must be square", 1);
         MatVal result;
         // This one-argument MatVal constructor is filled with single-index set calls, one per
         // row, so it is used here as the column vector of diagonal entries.
         result = new MatVal(m.Rows);
         for (int i = 0; i != m.Rows; ++i)
         {
            result.set(i,m.get(i,i));
         }
         return result;
      }
      else
      {
         AppException.Raise("must be a vector or a matrix", 1);
      }

      return null; // dead code
   }

   public static object inv(object a)
   {
      if (a is MatVal)
      {
         MatVal m = (MatVal)a;
         if (m.Rows != m.Cols)
            AppException.Raise("must be square", 1);
         else
            return Module1.Inv(m);
      }
      else
      {
         AppException.Raise("must be scalar matrix", 1);
      }

      return null; // dead code
   }

   /// <summary>
   /// Returns the index of the last element given the index origin a. Example: a vector of 5 rows
   /// gives 4 when a is 0 and 5 when a is 1.
   /// </summary>
   public static object last(int a, object b)
   {
      if (!(b is MatVal && (((MatVal)b).Cols == 1))) AppException.Raise("must be vector", 1);
      MatVal m = (MatVal)b;
      return new NumVal((double)(a + m.Rows - 1), 0.0, Dim.identity);
   }

   /// <summary>
   /// Any non-matrix argument, including a scalar, reports 0 rows. cols does the same for columns.
   /// </summary>
   public static object rows(object a)
   {
      int r = a is MatVal ? ((MatVal)a).Rows : 0;
      return new NumVal((double)r, 0.0, Dim.identity);
   }

   public static object cols(object a)
   {
      int r = a is MatVal ? ((MatVal)a).Cols : 0;
      return new NumVal((double)r, 0.0, Dim.identity);
   }

   public static object length(object a)
   {
      if (!(a is MatVal && (((MatVal)a).Cols == 1))) AppException.Raise("must be vector", 1);
      int r = a is MatVal ? ((MatVal)a).Rows : 0;
      return new NumVal((double)r, 0.0, Dim.identity);
   }

   public static object transpose(object a)
   {
      if (!(a is MatVal)) AppException.Raise("must be matrix", 1);
      return ((MatVal)a).Transpose();
   }

   /// <summary>
   /// Joins its arguments side by side in two passes. The first pass fixes the result shape, and
   /// the second copies each argument into it. Example: a 2×1 and a 2×3 matrix give a 2×4 result.
   /// </summary>
   public static object augment(object[] a)
   {
      int numRows = 0;
      int numCols = 0;
      int n = a.Length;
      for(int i = 0; i < n; i++)
      {
         object obj = a[i];
         if(obj is MatVal)
         {
            MatVal m = (MatVal)obj;
            // numRows of 0 means no matrix has been seen yet. The first matrix sets the row count,
            // and every later matrix must match it.
            if(numRows == 0)
               numRows = m.Rows;
            else if(numRows != m.Rows)
               AppException.Raise("array size mismatch",(uint)(i+1));
            numCols += m.Cols;
         }
         else if(obj is NumVal)
         {
            // A scalar or a string is one column of a single row. It is rejected once a matrix of
            // more than one row has been seen, and it forces numRows to 1 for later arguments.
            if(numRows > 1)
               AppException.Raise("argument dimension mismatch",(uint)(i+1));
            else
            {
               numRows = 1;
               ++numCols;
            }
         }
         else if(((DimVal)obj).IsString != null)
         {
            if(numRows > 1)
               AppException.Raise("argument dimension mismatch",(uint)(i+1));
            else
            {
               numRows = 1;
               ++numCols;
            }
         }
         else
            AppException.Raise("must be string scalar or array",(uint)(i+1));
      }

      MatVal result = new MatVal(numRows, numCols);

      // sr is the next free column. A matrix is copied as a block at row 0, and a scalar or string
      // fills one cell.
      int sr = 0;
      for(int i = 0; i < n; i++)
      {
         object obj = a[i];

         if(obj is MatVal)
         {
            MatVal m = (MatVal)obj;
            result.setblock(0,sr,m);
            sr += m.Cols;
         }
         else
         {
            result.set(0,sr,obj);
            ++sr;
         }
      }

      return result;
   }

   /// <summary>
   /// Vertical counterpart of augment with rows and columns swapped. Matrices must share a column
   /// count, and scalars or strings each add one row to a single-column result.
   /// </summary>
   public static object stack(object[] a)
   {
      int numRows = 0;
      int numCols = 0;
      int n = a.Length;
      for(int i = 0; i < n; i++)
      {
         object obj = a[i];
         if(obj is MatVal)
         {
            MatVal m = (MatVal)obj;
            if(numCols == 0)
               numCols = m.Cols;
            else if(numCols != m.Cols)
               AppException.Raise("array size mismatch",(uint)(i+1));
            numRows += m.Rows;
         }
         else if(obj is NumVal)
         {
            if(numCols > 1)
               AppException.Raise("argument dimension mismatch",(uint)(i+1));
            else
            {
               numCols = 1;
               ++numRows;
            }
         }
         else if(((DimVal)obj).IsString != null)
         {
            if(numCols > 1)
               AppException.Raise("argument dimension mismatch",(uint)(i+1));
            else
            {
               numCols = 1;
               ++numRows;
            }
         }
         else
            AppException.Raise("must be string scalar or array",(uint)(i+1));
      }

      MatVal result = new MatVal(numRows, numCols);

      int sr = 0;
      for(int i = 0; i < n; i++)
      {
         object obj = a[i];

         if(obj is MatVal)
         {
            MatVal m = (MatVal)obj;
            result.setblock(sr,0,m);
            sr += m.Rows;
         }
         else
         {
            // Scalars and strings fill the next row of the single column through the one-index
            // set.
            result.set(sr,obj);
            ++sr;
         }
      }

      return result;
   }

   /// <summary>
   /// Returns a new MatVal built from the argument by the MatVal copy constructor.
   /// </summary>
   public static object cpMatrix(object a)
   {
      if (!(a is MatVal)) AppException.Raise("must be matrix", 1);
      return new MatVal((MatVal)a);
   }

   public static object abs(object a)
   {
      if (a is NumVal) return Module1.abs_num((NumVal)a);
      if (a is MatVal) return Module1.abs_mat((MatVal)a);
      AppException.Raise("must be a scalar or a matrix", 1);

      return null; // dead code
   }

   public static object det(object a)
   {
      return abs(a);
   }

   public static object abs_f(object a)
   {
      if (!(a is NumVal)) AppException.Raise("must be scalar", 1);
      return Module1.abs_num((NumVal)a);
   }

   public static object det_f(object a)
   {
      if (!(a is MatVal)) AppException.Raise("must be matrix", 1);
      if (((MatVal)a).Rows != ((MatVal)a).Cols) AppException.Raise("must be square", 1);
      return Module1.Det((MatVal)a);
   }

   /// <summary>
   /// Takes a column vector whose elements all share one dimension. The norm comes from
   /// Module1.vector_norm and carries the vector's dimension.
   /// </summary>
   public static object norm_f(object a)
   {
      if (!(a is MatVal && (((MatVal)a).Cols == 1))) AppException.Raise("must be vector", 1);
      MatVal v = (MatVal)a;
      if (!v.IsUniformScalar)
         AppException.Raise("must be scalar matrix", 1);
      return new NumVal(
                        Module1.vector_norm(v)
                        ).dv(v.m_dim);
   }

   /// <summary>
   /// Dispatches on the two operand kinds. In the scalar-times-matrix case, ht receives the matrix
   /// first and the scalar second.
   /// </summary>
   public static object mult(object a, object b)
   {
      DimVal v = null;
      if (a is NumVal)
      {
         if (b is NumVal)
            return Module1.hr((NumVal)a,(NumVal)b);
         if (b is MatVal)
            return Module1.ht((MatVal)b,(NumVal) a);
         AppException.Raise("must be a scalar or a matrix", 2);
      }
      else if (a is MatVal)
      {
         if (b is NumVal)
         {
            v = (DimVal) Module1.hs((MatVal)a,(NumVal)b);
         }
         else if (b is MatVal)
         {
            MatVal v1 = (MatVal)a,  v2 = (MatVal)b;
            // When both matrices are uniform, gx works on the bare numbers, and the product of the
            // two dimensions is attached afterwards. Mixed matrices go to gy without that step.
            v = v1.IsUniformScalar && v2.IsUniformScalar
               ? ((DimVal)Module1.gx(v1,v2)).dv(Dim.Mult(v1.m_dim,v2.m_dim))
               : (DimVal)Module1.gy(v1,v2);
         }
         else
            AppException.Raise("must be a scalar or a matrix", 2);
         return v;
      }
      else
         AppException.Raise("must be a scalar or a matrix", 1);
      return null; // dead code
   }

   public static object pwr(object a, object b)
   {
      return Module1.he(a, b);
   }

   /// <summary>
   /// Squares a scalar directly and forwards a matrix to hf. The result's dimension is the input
   /// dimension raised to the power 2.
   /// </summary>
   public static object sqr(object a)
   {
      NumVal res;
      if (a is NumVal)
      {
         res = new NumVal();
         num_val val = ((NumVal)a).Data;
         if (val.ip == 0)
         {
            double b = val.rp;
            res.Data.rp = b * b;
            res.Data.ip = 0.0;
         }
         else
         {
            double b = val.rp, c = val.ip;
            // Complex square (b+ci)² = (b²−c²) + 2bc·i. Example: 3+2i gives 9−4 = 5 for the real
            // part and 12 for the imaginary part.
            res.Data.rp = (b * b) - (c * c);
            res.Data.ip = val.rp * 2.0 * val.ip;
         }
         Dim xdim;
         xdim = ((NumVal)a).m_dim;
         res.m_dim = Dim.Pwr(xdim, 2.0);
         // An overflow to infinity in either part raises an error instead of returning the value.
         if (double.IsInfinity(res.Data.rp) || double.IsInfinity(res.Data.ip))
         {
            AppException.Raise("floating point error");
         }
         return res;
      }
      else if (a is MatVal)
      {
         return Module1.hf((MatVal)a);
      }
      else
         AppException.Raise("must be a scalar or a vector", 1);

      return null; // dead code
   }

   public static object div(object a, object b)
   {
      // This test runs before any other. A square matrix divisor is inverted and then multiplied
      // through mult, whatever a is. Only non-square matrix divisors reach hw and hx below.
      if (b is MatVal && ((MatVal) b).Rows == ((MatVal) b).Cols)
      {
         return mult(a, Module1.Inv((MatVal)b));
      }
      if (a is NumVal)
      {
         if (b is NumVal)
            return Module1.hu((NumVal)a, (NumVal)b);
         if (b is MatVal)
            return Module1.hw((MatVal)b, (NumVal)a);
         AppException.Raise("must be a scalar or a matrix", 2);
      }
      else if (a is MatVal)
      {
         if (b is NumVal)
            return Module1.hv((MatVal)a, (NumVal)b);
         else if (b is MatVal)
            return Module1.hx((MatVal)a, (MatVal)b);
         AppException.Raise("must be a scalar or a matrix", 2);
      }
      else
         AppException.Raise("must be a scalar or a matrix", 1);
      return null; // dead code
   }

   /// <summary>
   /// Sample skewness of all the scalars and matrix elements passed, treated as complex numbers.
   /// The result is n/((n−1)(n−2)) · Σd³ / s³, where d is each element's deviation from the mean, s
   /// is the sample standard deviation, and the real and imaginary parts go to p and q. The result
   /// is dimensionless.
   /// </summary>
   public static object skew(object[] a)
   {
      double cr = 0.0;
      double ci = 0.0;
      double p = 0.0;
      double q = 0.0;
      // the following are used in computing higher order moments
      double mk;
      double mkk;
      double t;
      double v;
      object obj;
      Dim dim = null;
      // first, find the mean
      int total = 0;
      double mean_r = 0.0;
      double mean_i = 0.0;
      int len = a.Length;
      for (int i = 0; i < len; ++i)
      {
         obj = a[i];
         NumVal xnum = obj as NumVal;
         MatVal xmat = obj as MatVal;
         if (xmat == null && xnum == null)
            AppException.Raise("must be a scalar or a matrix", (uint)(i+1));
         else if (xmat != null)
         {
            if (!xmat.IsUniformScalar)
               AppException.Raise("must be uniform scalar matrix", (uint)(i+1));
            else
            {
               // dim starts null, and Dim.Eq is fed each argument's dimension in turn with that
               // argument's 1-based position.
               dim = Dim.Eq(dim, xmat.m_dim, (uint)(i+1));
               int r;
               for (r = 0; r < xmat.Data.m_rows; ++r)
               {
                  for (int c = 0; c < xmat.Data.m_cols; ++c)
                  {
                     NumVal curval = (NumVal) xmat.aref_2(r, c);
                     mean_r += curval.Data.rp;
                     mean_i += curval.Data.ip;
                     ++total;
                  }
               }
            }
         }
         else if (xnum != null)
         {
            dim = Dim.Eq(dim, xnum.m_dim, (uint)(i+1));
            mean_r += xnum.Data.rp;
            mean_i += xnum.Data.ip;
            ++total;
         }
      }
      // With fewer than three points, (total−2) and the degrees of freedom in the formula below
      // would be zero.
      if (total < 3) AppException.Raise("not enough sample points", uint.MaxValue);
      mean_r /= total;
      mean_i /= total;
      double var = 0.0;
      // For moderate means, one pass collects the deviation sums, the squared moduli and the cubed
      // deviations. The else branch handles means of magnitude 1e102 or more by scaling first.
      if (Math.Abs(mean_r) < 1e102 && Math.Abs(mean_i) < 1e102)
      {
         for (int i = 0; i < len; ++i)
         {
            obj = a[i];
            MatVal xmat = obj as MatVal;
            if ( xmat == null )
            {
               NumVal xnum = obj as NumVal;
               double t1 = xnum.Data.rp;
               // For d = t5 + t2·i, t holds Re(d²) and mk becomes Im(d²). p and q then accumulate
               // Re(d³) = t·t5 − mk·t2 and Im(d³) = t·t2 + mk·t5.
               double t5 = t1 - mean_r;
               cr += t5;
               mk = t5 * t5;
               double t2 = xnum.Data.ip - mean_i;
               ci += t2;
               t = t5 * t5 - t2 * t2;
               var += t2 * t2 + mk;
               mk = t5 * 2.0 * t2;
               q += t2 * t + mk * t5;
               p += t * t5 - mk * t2;
               continue;
            }
            bool imag = xmat.m_iarr != null;
            int cols = xmat.Cols;
            int rows = xmat.Rows;
            for (int c = 0; c < cols; ++c)
            {
               for (int r = 0; r < rows; ++r)
               {
                  // Elements are read straight from the backing arrays in column-major order:
                  // column stride Anr plus m_offset. A missing imaginary array counts as 0.
                  int i_pos = xmat.Anr * c + xmat.m_offset + r;
                  double t1 = xmat.m_rarr[i_pos];
                  double t5 = t1 - mean_r;
                  cr += t5;
                  mk = t5 * t5;
                  double t2 = (imag ? xmat.m_iarr[i_pos] : 0.0) - mean_i;
                  ci += t2;
                  t = t5 * t5 - t2 * t2;
                  var += t2 * t2 + mk;
                  mk = t5 * 2.0 * t2;
                  q += t2 * t + mk * t5;
                  p += t * t5 - mk * t2;
               }
            }
         }
         double df = total - 1;
         // The corrected two-pass variance is (Σ|d|² − |Σd|²/n)/(n−1). Example: for 1, 2, 6 the
         // mean is 3 and the deviations are −2, −1, 3, so var is 14/2 = 7.
         var = (var - ((ci * ci) + (cr * cr)) / total) / df;
         // v = n/((n−1)(n−2)·s³). Continuing the example: v = 3/(√7·2·7) ≈ 0.081, and Σd³ = 18, so
         // the skewness is about 1.458.
         v = total / (Math.Sqrt(var) * ((total - 2) * df * var));
         p *= v;
         q *= v;
      }
      else
      {
         // For a large mean, a first pass finds the standard deviation. A second pass cubes the
         // deviations only after dividing them by s, so the sums of cubes stay small.
         for (int i = 0; i < len; ++i)
         {
            obj = a[i];
            MatVal xmat = obj as MatVal;
            if ( xmat == null )
            {
               NumVal xnum = obj as NumVal;
               double t1 = xnum.Data.rp;
               double t5 = t1 - mean_r;
               cr += t5;
               double t2 = xnum.Data.ip - mean_i;
               var += (t5 * t5) + (t2 * t2);
               continue;
            }
            bool imag = xmat.m_iarr != null;
            int cols = xmat.Cols;
            int rows = xmat.Rows;
            for (int c = 0; c < cols; ++c)
            {
               for (int r = 0; r < rows; ++r)
               {
                  int i_pos = xmat.Anr * c + xmat.m_offset + r;
                  double t1 = xmat.m_rarr[i_pos];
                  double t5 = t1 - mean_r;
                  cr += t5;
                  double t2 = (imag ? xmat.m_iarr[i_pos] : 0.0) - mean_i;
                  var += (t5 * t5) + (t2 * t2);
               }
            }
         }

         double df = total - 1;
         double s_2 = Math.Sqrt(
                       (var - (cr * cr) / total) / df);
         
         // now that we have the variance we can compute the skewness
         for (int i = 0; i < len; ++i)
         {
            obj = a[i];
            MatVal xmat = obj as MatVal;
            if ( xmat == null )
            {
               NumVal xnum = obj as NumVal;
               // cr and ci are reused here as the standardized deviation of one element and no
               // longer hold running sums.
               cr = (xnum.Data.rp - mean_r) / s_2;
               ci = (xnum.Data.ip - mean_i) / s_2;
               mkk = (cr * cr) - (ci * ci);
               t = cr * 2.0 * ci;
               q += (ci * mkk) + (t * cr);
               p += (mkk * cr) - (ci * t);
               continue;
            }
            bool imag = xmat.m_iarr != null;
            int cols = xmat.Cols;
            int rows = xmat.Rows;
            for (int c = 0; c < cols; ++c)
            {
               for (int r = 0; r < rows; ++r)
               {
                  int i_pos = xmat.Anr * c + xmat.m_offset + r;
                  cr = (xmat.m_rarr[i_pos] - mean_r) / s_2;
                  double ti = imag ? xmat.m_iarr[i_pos] : 0.0;
                  ci = (ti - mean_i) / s_2;
                  mkk = (cr * cr) - (ci * ci);
                  t = cr * 2.0 * ci;
                  q += (ci * mkk) + (t * cr);
                  p += (mkk * cr) - (ci * t);
               }
            }
         }
         // Since the deviations are already divided by s, only the factor n/((n−2)(n−1)) remains
         // to apply.
         var = (total / ((total - 2) * df));
         p *= var;
         q *= var;
      }
      return new NumVal(p, q, Dim.identity);
   }

   /// <summary>
   /// Sorts a column vector. It must hold either numbers sharing one dimension or only strings. The
   /// vector's dimension is reattached to the sorted result.
   /// </summary>
   public static object sort(object a)
   {
      if (!(a is MatVal && (((MatVal)a).Cols == 1))) AppException.Raise("must be vector", 1);
      MatVal vec = (MatVal)a;
      // Canonicalize runs before the uniformity test, so IsUniformScalar is checked on the
      // canonical form.
      vec.Canonicalize();
      if (!vec.IsUniformScalar)
      {
         for (int i = 0; i < vec.Rows; ++i)
         {
            // In a non-uniform vector, the first element that is not a string raises the error.
            if (((DimVal)vec.get(i)).IsString == null)
            {
               AppException.Raise("vector must have uniform dimension or all strings", 1);
               break;
            }
         }
      }
      return ((DimVal) Module1.sortMat(vec, 0, 1)).dv(vec.m_dim);
   }

   /// <summary>
   /// Kronecker product. Both arguments first pass through gu, so each is handled as a MatVal. The
   /// result is (ma·mb)×(na·nb), and block (i,j) holds A[i,j] times all of B.
   /// </summary>
   public static object kronecker(object a, object b)
   {
      object aElem;
      object bElem;
      MatVal A = (MatVal) Module1.gu(a, 1);
      MatVal B = (MatVal) Module1.gu(b, 2);

      int ma = A.Rows;
      int na = A.Cols;
      int mb = B.Rows;
      int nb = B.Cols;

      // Example: A of size 2×2 and B of size 3×1 give a 6×2 result. The block for A[1,0] starts at
      // row 3, column 0.
      MatVal result = new MatVal(mb * ma, nb * na);
      int iresult = 0;
      int jresult;

      for (int i = 0; i < ma; i++)
      {
         jresult = 0;
         for (int j = 0; j < na; ++j)
         {
            aElem = A.get(i,j);
            for (int k = 0; k < mb; k++)
            {
               for (int l = 0; l < nb; l++)
               {
                  bElem = B.get(k,l);
                  // Each product goes through mult, so elements that are themselves matrices or
                  // carry dimensions follow the same rules as ordinary multiplication.
                  result.set(iresult + k, jresult + l, mult(aElem, bElem));
               }
            }
            jresult += nb;
         }
         iresult += mb;
      }

      return result;
   }
   /// <summary>
   /// When no modifier is given, the string "eq" is passed. All other arguments go unchanged to
   /// EfiLookup.Match.
   /// </summary>
   public static object Match(int o, double t, object z, object A, object mod)
   {
      object lmod;
      // set up defaults
      if (mod == null)
         lmod = new StrVal("eq");
      else
         lmod = mod;

      return EfiLookup.Match(o, t, z, A, lmod);
   }
   /// <summary>
   /// Defaults the modifier to "eq" and forwards the search value, the search array A and the
   /// result array B to EfiLookup.Lookup.
   /// </summary>
   public static object Lookup(int o, double t, object z, object A, object B, object mod)
   {
      object lmod;
      // set up defaults
      if (mod == null)
         lmod = new StrVal("eq");
      else
         lmod = mod;

      return EfiLookup.Lookup(o, t, z, A, B, lmod);
   }
   /// <summary>
   /// Defaults the modifier to "eq" and forwards to EfiLookup.Hlookup with the row argument
   /// unchanged.
   /// </summary>
   public static object Hlookup(int o, double t, object z, object A, object row, object mod)
   {
      object lmod;
      // set up defaults
      if (mod == null)
         lmod = new StrVal("eq");
      else
         lmod = mod;
      return EfiLookup.Hlookup(o, t, z, A, row, lmod);
   }
   /// <summary>
   /// Defaults the modifier to "eq" and forwards to EfiLookup.Vlookup with the col argument
   /// unchanged.
   /// </summary>
   public static object Vlookup(int o, double t, object z, object A, object col, object mod)
   {
      object lmod;
      // set up defaults
      if (mod == null)
         lmod = new StrVal("eq");
      else
         lmod = mod;
      return EfiLookup.Vlookup(o, t, z, A, col, lmod);
   }
   /// <summary>
   /// Takes two search values, z1 and z2, and forwards them to EfiLookup.VHlookup with the modifier
   /// defaulted to "eq".
   /// </summary>
   public static object VHlookup(int o, double t, object z1, object z2, object A, object mod)
   {
      object lmod;
      // set up defaults
      if (mod == null)
         lmod = new StrVal("eq");
      else
         lmod = mod;
      return EfiLookup.VHlookup(o, t, z1, z2, A, lmod);
   }
}
}
