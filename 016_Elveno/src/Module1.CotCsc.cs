/*
 * Element-wise cotangent, hyperbolic cotangent, cosecant, hyperbolic cosecant and a real sign are
 * computed over scalars and over matrices of real or complex doubles. For each function the pieces
 * stack the same way. A complex kernel writes into a ref num_val. A NumVal wrapper sets the
 * result's dimension and raises on an infinite part. A matrix dispatcher sends matrices that hold
 * pointers to a per-element walker, and everything else to a real-only loop or a complex loop. A
 * front entry first insists on a single column. The walkers call back into the dispatchers for
 * nested matrices. The loops read strided storage starting at m_offset and write packed
 * column-major result arrays, and all errors go through AppException.Raise.
 */
using System;

using System.Runtime.CompilerServices;
using System.Security;
using System.Runtime.Versioning;
using Mpl;
using Mpl.Run;
using Mcd;

internal partial class Module1 {
          /// <summary>
          /// Walks a matrix whose elements are objects, columns outer and rows inner. Each NumVal
          /// element goes to pr and each nested single-column MatVal goes to ps. Each result is
          /// stored at the same row and column of a new nr-by-ncols matrix. Any other element kind,
          /// or a nested MatVal with more than one column, raises, and the return after the raise
          /// hands back ret as filled so far.
          /// </summary>
          internal static MatVal pt(MatVal x) {
             int ri;
             int ci;
             MatVal ret;
             int ncols;
       int nr = (int)x.Data.m_rows;
       ncols = (int)x.Data.m_cols;
       object t;
       NumVal sv;
       object tmp;
       MatVal mv;
       ret = new MatVal(nr, ncols);
       for (ci = 0;(ci<ncols);ci++) {
          for (ri = 0;(ri<nr);ri++) {
             tmp = x.get___nd4735e3a265e16eee03f5971(ri, ci);
             sv = tmp as NumVal;
             if ((sv != null)) {
                t = pr(sv);
             }
             else {
                mv = tmp as MatVal;
                // Elements that are neither NumVal nor MatVal land here.
                if ((mv == null)) {
                   AppException.Raise(@"must be a scalar or a vector", 1U);
                   return ret;
                }
                if ((mv.Data.m_cols != 1)) {
                   AppException.Raise(@"must be vector", 1U);
                   return ret;
                }
                t = ps(mv);
             }
             ret.set___nd4735e3a265e16eee03f5971(ri, ci, t);
          }
       }
       return ret;
    }
        /// <summary>
        /// Applies mccosh to every element of a complex matrix and packs the results column-major
        /// into fresh arrays of rows*cols entries. The imaginary array is only created once some
        /// result has a non-zero imaginary part. When every result is real, the matrix comes back
        /// with a null imaginary array.
        /// </summary>
        internal static MatVal pu(MatVal x) {
           uint infinite;
           int j;
           int lim;
           double[] r;
           int pos;
           num_val arg = default(num_val);
           num_val val = default(num_val);
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] re = new double[n];
       r = null;
       // With no elements the loop must be skipped, because it reads xr[pos] before it tests for
       // the end.
       if ((n != 0)) {
          double[] xr = x.m_rarr;
          double[] xi = x.m_iarr;
          j = 0;
          lim = nr;
          // pos indexes the source storage, which can begin past index 0 at m_offset, while j
          // indexes the packed result.
          pos = ((int)x.m_offset);
          for (;;) {
             arg.rp = xr[pos];
             arg.ip = xi[pos];
             pos++;
             mccosh(ref val, ref arg);
             // Either part being infinite raises "floating point error"; a NaN part does not trip
             // this test.
             infinite = ((uint)(double.IsInfinity(val.ip)?1:0)|(uint)(double.IsInfinity(val.rp)?1:0));
             if ((infinite != 0)) {
                AppException.Raise(@"floating point error");
             }
             re[j] = val.rp;
             if ((val.ip != 0.0)) {
                // Allocated on the first non-zero imaginary part; earlier slots keep the array's
                // default zeros, which is correct for those elements.
                if ((r == null)) {
                   r = new double[n];
                }
                r[j] = val.ip;
             }
             j++;
             // lim marks the end of the current result column. With elements left, pos jumps to
             // the next source column, because source columns start m_anr entries apart. For
             // example nr = 2, m_anr = 5, m_offset = 0 reads positions 0, 1, 5, 6, 10, 11 in that
             // order.
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       // The column count is taken from m_cols, so an empty matrix, with zero rows or zero
       // columns, returns empty arrays.
       return new MatVal(re, r, ((int)nr), x.Data.m_cols);
    }
           /// <summary>
           /// Real-only counterpart of pu. It applies pp to each element of m_rarr with the same
           /// strided walk and raises on an infinite result. It returns a matrix with a null
           /// imaginary array.
           /// </summary>
           internal static MatVal pv(MatVal x) {
              int j;
              int lim;
              int pos;
              double xv;
              double v;
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] r = new double[n];
       if ((n != 0)) {
          double[] z = x.m_rarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             xv = z[pos];
             v = pp(xv);
             pos++;
             if (double.IsInfinity(v)) {
                AppException.Raise(@"floating point error");
             }
             r[j] = v;
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(r, (double[])null, ((int)nr), x.Data.m_cols);
    }
        /// <summary>
        /// Complex cotangent of a into res, using cot(x+iy) = (sin 2x - i sinh 2y) / (cosh 2y - cos
        /// 2x). When that denominator is under 0.25, subtracting two nearly equal numbers loses
        /// digits, so the denominator is then recomputed as a power series instead.
        /// </summary>
        internal static void mccot(ref num_val res, ref num_val a) {
           double ya;
           double x;
           double av;
           double sum;
           double xx;
           int k;
           double ysq;
           double zvi;
           double y2;
           double ctn;
           double q;
           double xn;
           double yy;
           double kd;
           int m;
           // Real parts beyond 1e12 in magnitude raise "significance lost" before any other case,
           // purely real input included.
           if ((Math.Abs(a.rp)>1e12)) {
              AppException.Raise(@"significance lost", uint.MaxValue);
           }
           // A purely real argument uses the real overload and sets an exact zero imaginary part.
           if ((a.ip == 0.0)) {
              res.rp = mccot(a.rp);
              res.ip = 0.0;
              return ;
           }
           y2 = ((a.ip)*(2.0));
           xx = ((a.rp)*(2.0));
           // zvi is the shared denominator; xn and ya are the real and imaginary numerators, and
           // these stay as computed even when the series path replaces zvi.
           zvi = cosh(y2)-Math.Cos(xx);
           xn = Math.Sin(xx);
           ya = 0.0-sinh(y2);
           if ((Math.Abs(zvi)<0.25)) {
              // m is a.rp divided by q's divisor, rounded half away from zero. For example a.rp =
              // 3.2 gives q ≈ 1.019 and m = 1, while a.rp = -3.2 gives m = -1.
              q = ((a.rp)/(3.141592653589793));
              if ((q>=0.0)) {
                 m = ((int)(q+0.5));
              }
              else {
                 m = ((int)(q-0.5));
              }
              ysq = ((a.ip)*(4.0))*(a.ip);
              av = ysq;
              kd = m;
              // Subtracts m times three constants, whose sum matches q's divisor to within
              // rounding, then doubles the result. Splitting the product into three terms keeps
              // the subtraction accurate, and cos 2x does not change under this shift. For a.rp =
              // 3.2 the reduced part r is about 0.0584.
              x = ((a.rp)-(kd)*3.141592651605606-(kd)*1.9841871479187034E-09-(kd)*1.1442377452219664E-17)*2.0;
              // x = -(2r)^2 is the factor that carries each power of 2r in the cosine series to
              // the next, alternating its sign.
              x = 0.0-(((x)*(x)));
              k = 2;
              ctn = 0.0-x;
              yy = 2.0;
              // The first term of cosh 2y - cos 2r is ((2r)^2 + (2y)^2) / 2!. It is zero only when
              // both parts reduce to zero, which is a pole of cot, and that raises "overflow".
              sum = (((ctn)+(ysq))*(0.5))+(0.0);
              if ((sum == 0.0)) {
                 AppException.Raise(@"overflow", uint.MaxValue);
              }
              else {
                 // Each pass adds the k-th term, ((2y)^k plus the signed (2r)^k) / k!, where yy
                 // holds k! and av and ctn hold the powers. It stops when adding a term leaves the
                 // sum unchanged, so zvi then equals the final sum.
                 do {
                    zvi = sum;
                    k += 2;
                    yy = (((k-(1)))*(k))*(yy);
                    av = ysq*av;
                    ctn *= x;
                    sum = (((ctn)+(av))/(yy))+(sum);
                 }
                 while ((sum!=zvi));
              }
           }
           // A zero denominator from the direct formula raises "overflow" too.
           if ((zvi==0.0)) {
              AppException.Raise(@"overflow", uint.MaxValue);
           }
           res.rp = (xn)/(zvi);
           res.ip = (ya)/(zvi);
    }
           /// <summary>
           /// Rejects any input with more than one column, then applies cot element-wise through
           /// py.
           /// </summary>
           internal static MatVal pw(MatVal a) {
              if ((a.Data.m_cols != 1)) {
                 AppException.Raise(@"must be vector", 1U);
              }
              return py(a);
    }
           /// <summary>
           /// Scalar cot. The result keeps Dim.identity unchanged and otherwise takes Dim.Id(dim,
           /// 1U). mccot writes straight into result.Data, and an infinite part in the result
           /// raises "floating point error".
           /// </summary>
           internal static NumVal px(NumVal a) {
              NumVal result = new NumVal();
              Dim dim = a.m_dim;
              Dim dx;
              if ((dim == Dim.identity)) {
                 dx = dim;
              }
              else {
                 dx = Dim.Id(dim, 1U);
              }
              ((DimVal)result).m_dim = dx;
              mccot(ref result.Data, ref a.Data);
              uint infinite;
              infinite = (uint)(double.IsInfinity(result.Data.ip)?1:0);
              if (((infinite|(uint)(double.IsInfinity(result.Data.rp)?1:0)) != 0)) {
                 AppException.Raise(@"floating point error");
              }
              return result;
    }
           /// <summary>
           /// Matrix cot dispatcher. Matrices holding pointers go to pz and return without the
           /// dimension step. Others go to qb when there is no imaginary array and to qa otherwise,
           /// and the result then gets the same dimension rule as px.
           /// </summary>
           internal static MatVal py(MatVal mx) {
              MatVal ret;
              Dim dim = mx.m_dim;
              Dim dx;
              if ((mx.HasPtrs)) {
                 return pz(mx);
              }
              if ((dim == Dim.identity)) {
                 dx = dim;
              }
              else {
                 dx = Dim.Id(dim, 1U);
              }
              if ((mx.m_iarr == null)) {
                 ret = qb(mx);
              }
              else {
                 ret = qa(mx);
              }
              ((DimVal)ret).m_dim = dx;
              return ret;
    }
        /// <summary>
        /// Same walk as pt but wired to cot. NumVal elements go to px, and single-column MatVal
        /// elements go back through py, so pointer matrices nested to any depth are handled by
        /// recursion.
        /// </summary>
        internal static MatVal pz(MatVal x) {
           int ri;
           int ci;
           int ncols;
       int nr = (int)x.Data.m_rows;
       ncols = (int)x.Data.m_cols;
       object t;
       NumVal sv;
       object tmp;
       MatVal mv;
       MatVal ret;
       ret = new MatVal(nr, ncols);
       for (ci = 0;(ci<ncols);ci++) {
          for (ri = 0;(ri<nr);ri++) {
             tmp = x.get___nd4735e3a265e16eee03f5971(ri, ci);
             sv = tmp as NumVal;
             if ((sv != null)) {
                t = px(sv);
             }
             else {
                mv = tmp as MatVal;
                if ((mv == null)) {
                   AppException.Raise(@"must be a scalar or a vector", 1U);
                   return ret;
                }
                if ((mv.Data.m_cols != 1)) {
                   AppException.Raise(@"must be vector", 1U);
                   return ret;
                }
                t = py(mv);
             }
             ret.set___nd4735e3a265e16eee03f5971(ri, ci, t);
          }
       }
       return ret;
    }
        /// <summary>
        /// Complex cot loop. It uses the same strided walk, infinity check and lazily created
        /// imaginary array as pu, calling mccot on each element.
        /// </summary>
        internal static MatVal qa(MatVal x) {
           uint infinite;
           int j;
           int lim;
           double[] r;
           int pos;
           num_val arg = default(num_val);
           num_val val = default(num_val);
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] re = new double[n];
       r = null;
       if ((n != 0)) {
          double[] xr = x.m_rarr;
          double[] xi = x.m_iarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             arg.rp = xr[pos];
             arg.ip = xi[pos];
             pos++;
             // arg and val are reused on every pass; mccot overwrites both parts of val each time.
             mccot(ref val, ref arg);
             infinite = ((uint)(double.IsInfinity(val.ip)?1:0)|(uint)(double.IsInfinity(val.rp)?1:0));
             if ((infinite != 0)) {
                AppException.Raise(@"floating point error");
             }
             re[j] = val.rp;
             if ((val.ip != 0.0)) {
                if ((r == null)) {
                   r = new double[n];
                }
                r[j] = val.ip;
             }
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(re, r, ((int)nr), x.Data.m_cols);
    }
           /// <summary>
           /// Real cot loop over m_rarr using the real overload of mccot. An infinite result
           /// raises, and the returned matrix has a null imaginary array.
           /// </summary>
           internal static MatVal qb(MatVal x) {
              int j;
              int lim;
              int pos;
              double xv;
              double v;
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] r = new double[n];
       if ((n != 0)) {
          double[] z = x.m_rarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             xv = z[pos];
             v = mccot(xv);
             pos++;
             if (double.IsInfinity(v)) {
                AppException.Raise(@"floating point error");
             }
             r[j] = v;
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(r, (double[])null, ((int)nr), x.Data.m_cols);
    }
             /// <summary>
             /// Complex hyperbolic cotangent, using coth(x+iy) = (sinh x cosh x - i sin y cos y) /
             /// (sinh^2 x cos^2 y + cosh^2 x sin^2 y). Each axis is handled as a special case
             /// first.
             /// </summary>
             internal static void mccoth(ref num_val res, ref num_val a) {
                double i;
                double r;
                double t;
                double si;
                double ci;
                double c;
                double sr;
                r = a.rp;
                i = a.ip;
                if ((r!=0.0)) {
                   // Real argument: 1/tanh x, with an exact zero imaginary part.
                   if ((i==0.0)) {
                      res.rp = 1.0/tanh(r);
                      res.ip = 0.0;
                      return ;
                   }
                   ci = Math.Cos(i);
                   sr = sinh(r);
                   si = Math.Sin(i);
                   c = cosh(r);
                   // t is |sinh z|^2. For z = 1 + i, t ≈ 0.7081*2.3811 + 0.2919*1.3811 ≈ 2.089,
                   // giving res ≈ 0.8680 - 0.2176i.
                   t = si*si*c*c+ci*ci*sr*sr;
                   res.rp = c*sr/t;
                   res.ip = 0.0-((si)*(ci))/t;
                   return ;
                }
                // Pure imaginary argument: coth(iy) = -i cot y, computed as -cos y / sin y.
                if ((i!=0.0)) {
                   res.rp = 0.0;
                   res.ip = 0.0-((Math.Cos(i))/(Math.Sin(i)));
                   return ;
                }
                // Only a zero argument reaches this point.
                AppException.Raise("singularity", uint.MaxValue);
    }
           /// <summary>
           /// Rejects any input with more than one column, then applies coth element-wise through
           /// qe.
           /// </summary>
           internal static MatVal qc(MatVal a) {
              if ((a.Data.m_cols != 1)) {
                 AppException.Raise(@"must be vector", 1U);
              }
              return qe(a);
    }
           /// <summary>
           /// Scalar coth with the same dimension rule and infinity check as px, using mccoth.
           /// </summary>
           internal static NumVal qd(NumVal a) {
              NumVal result = new NumVal();
              Dim dim = a.m_dim;
              Dim dx;
              if ((dim == Dim.identity)) {
                 dx = dim;
              }
              else {
                 dx = Dim.Id(dim, 1U);
              }
              ((DimVal)result).m_dim = dx;
              mccoth(ref result.Data, ref a.Data);
              uint infinite;
              infinite = (uint)(double.IsInfinity(result.Data.ip)?1:0);
              if (((infinite|(uint)(double.IsInfinity(result.Data.rp)?1:0)) != 0)) {
                 AppException.Raise(@"floating point error");
              }
              return result;
    }
           /// <summary>
           /// Matrix coth dispatcher. Pointer matrices go to qf; otherwise qh handles real-only
           /// storage and qg complex storage, and the result is then given the dimension.
           /// </summary>
           internal static MatVal qe(MatVal mx) {
              MatVal ret;
              Dim dim = mx.m_dim;
              Dim dx;
              if ((mx.HasPtrs)) {
                 return qf(mx);
              }
              if ((dim == Dim.identity)) {
                 dx = dim;
              }
              else {
                 dx = Dim.Id(dim, 1U);
              }
              if ((mx.m_iarr == null)) {
                 ret = qh(mx);
              }
              else {
                 ret = qg(mx);
              }
              ((DimVal)ret).m_dim = dx;
              return ret;
    }
        /// <summary>
        /// Per-element coth walker. NumVal elements go to qd and single-column MatVal elements
        /// recurse through qe.
        /// </summary>
        internal static MatVal qf(MatVal x) {
           int ri;
           int ci;
           int ncols;
       int nr = (int)x.Data.m_rows;
       ncols = (int)x.Data.m_cols;
       object t;
       NumVal sv;
       object tmp;
       MatVal mv;
       MatVal ret;
       ret = new MatVal(nr, ncols);
       for (ci = 0;(ci<ncols);ci++) {
          for (ri = 0;(ri<nr);ri++) {
             tmp = x.get___nd4735e3a265e16eee03f5971(ri, ci);
             sv = tmp as NumVal;
             if ((sv != null)) {
                t = qd(sv);
             }
             else {
                mv = tmp as MatVal;
                if ((mv == null)) {
                   AppException.Raise(@"must be a scalar or a vector", 1U);
                   return ret;
                }
                if ((mv.Data.m_cols != 1)) {
                   AppException.Raise(@"must be vector", 1U);
                   return ret;
                }
                t = qe(mv);
             }
             ret.set___nd4735e3a265e16eee03f5971(ri, ci, t);
          }
       }
       return ret;
    }
        /// <summary>
        /// Complex coth loop. It uses the strided walk and lazily created imaginary array shared
        /// with qa, calling mccoth on each element.
        /// </summary>
        internal static MatVal qg(MatVal x) {
           uint infinite;
           int j;
           int lim;
           double[] r;
           int pos;
           num_val arg = default(num_val);
           num_val val = default(num_val);
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] re = new double[n];
       r = null;
       if ((n != 0)) {
          double[] xr = x.m_rarr;
          double[] xi = x.m_iarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             arg.rp = xr[pos];
             arg.ip = xi[pos];
             pos++;
             mccoth(ref val, ref arg);
             infinite = ((uint)(double.IsInfinity(val.ip)?1:0)|(uint)(double.IsInfinity(val.rp)?1:0));
             if ((infinite != 0)) {
                AppException.Raise(@"floating point error");
             }
             re[j] = val.rp;
             if ((val.ip != 0.0)) {
                if ((r == null)) {
                   r = new double[n];
                }
                r[j] = val.ip;
             }
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(re, r, ((int)nr), x.Data.m_cols);
    }
           /// <summary>
           /// Real coth loop that computes 1/tanh inline. A zero element gives an infinite value,
           /// so it raises "floating point error" rather than the "singularity" that mccoth raises.
           /// </summary>
           internal static MatVal qh(MatVal x) {
              int j;
              int lim;
              int pos;
              double v;
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] r = new double[n];
       if ((n != 0)) {
          double[] z = x.m_rarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             v = 1.0/tanh(z[pos]);
             pos++;
             if (double.IsInfinity(v)) {
                AppException.Raise(@"floating point error");
             }
             r[j] = v;
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(r, (double[])null, ((int)nr), x.Data.m_cols);
    }
       /// <summary>
       /// Complex cosecant, using csc(x+iy) = (sin x cosh y - i cos x sinh y) / (sin^2 x cosh^2 y +
       /// cos^2 x sinh^2 y).
       /// </summary>
       internal static void mccsc(ref num_val res, ref num_val a) {
          double ii;
          double tai;
          double xi;
          double x_re;
          double x_im;
          double aii;
          double d;
          num_val absa;
          // Imaginary parts beyond 706 in magnitude return 0 + 0i without evaluating cosh or sinh
          // at that size; the magnitude of csc shrinks as |y| grows.
          if (((a.ip != 0.0)&&(Math.Abs(a.ip)>706.0))) {
             res.rp = 0.0;
             res.ip = 0.0;
             return ;
          }
          // This check comes after the large-imaginary case, so an argument with both parts huge
          // returns zero instead of raising.
          if (((a.rp!=0.0)&&(Math.Abs(a.rp)>1e12))) {
             AppException.Raise(@"significance lost", uint.MaxValue);
          }
          absa = default(num_val);
          // Raises "singularity" when the value mcabs writes to absa.rp is zero.
          mcabs(ref absa, ref a);
          if ((absa.rp == 0.0)) {
             AppException.Raise("singularity", uint.MaxValue);
          }
          if ((a.ip != 0.0)) {
             aii = a.rp;
             xi = a.ip;
             x_re = Math.Sin(aii);
             tai = cosh(xi);
             x_im = Math.Cos(aii);
             ii = sinh(xi);
             // d is |sin z|^2. For z = 1 + i, d ≈ 0.2919*1.3811 + 0.7081*2.3811 ≈ 2.089, giving
             // res ≈ 0.6215 - 0.3039i.
             d = x_im*x_im*ii*ii+x_re*x_re*tai*tai;
             res.rp = tai*x_re/d;
             res.ip = 0.0-((ii)*(x_im))/d;
             return ;
          }
          // Real argument: 1/sin x, with an exact zero imaginary part.
          res.rp = 1.0/Math.Sin(a.rp);
          res.ip = 0.0;
    }
    /// <summary>
    /// Real cosecant. A |y| above 1e12 raises "significance lost" and an exact zero raises
    /// "singularity"; only then is 1/sin y taken.
    /// </summary>
    internal static double qi(double y) {
       if ((Math.Abs(y)>1e12)) {
   AppException.Raise(@"significance lost", uint.MaxValue);
}
if ((y == 0.0)) {
   AppException.Raise("singularity", uint.MaxValue);
}
return 1.0/Math.Sin(y);
    }
      /// <summary>
      /// Rejects any input with more than one column, then applies csc element-wise through ql.
      /// </summary>
      internal static MatVal qj(MatVal a) {
         if ((a.Data.m_cols != 1)) {
            AppException.Raise(@"must be vector", 1U);
         }
         return ql(a);
    }
      /// <summary>
      /// Scalar csc with the same dimension rule and infinity check as px, using mccsc.
      /// </summary>
      internal static NumVal qk(NumVal a) {
         NumVal result = new NumVal();
         Dim dim = a.m_dim;
         Dim dx;
         if ((dim == Dim.identity)) {
            dx = dim;
         }
         else {
            dx = Dim.Id(dim, 1U);
         }
         ((DimVal)result).m_dim = dx;
         mccsc(ref result.Data, ref a.Data);
         uint infinite;
         infinite = (uint)(double.IsInfinity(result.Data.ip)?1:0);
         if (((infinite|(uint)(double.IsInfinity(result.Data.rp)?1:0)) != 0)) {
            AppException.Raise(@"floating point error");
         }
         return result;
    }
      /// <summary>
      /// Matrix csc dispatcher. Pointer matrices go to qm; otherwise qo handles real-only storage
      /// and qn complex storage, and the result is then given the dimension.
      /// </summary>
      internal static MatVal ql(MatVal mx) {
         MatVal ret;
         Dim dim = mx.m_dim;
         Dim dx;
         if ((mx.HasPtrs)) {
            return qm(mx);
         }
         if ((dim == Dim.identity)) {
            dx = dim;
         }
         else {
            dx = Dim.Id(dim, 1U);
         }
         if ((mx.m_iarr == null)) {
            ret = qo(mx);
         }
         else {
            ret = qn(mx);
         }
         ((DimVal)ret).m_dim = dx;
         return ret;
    }
        /// <summary>
        /// Per-element csc walker. NumVal elements go to qk and single-column MatVal elements
        /// recurse through ql.
        /// </summary>
        internal static MatVal qm(MatVal x) {
           int ri;
           int ci;
           int ncols;
       int nr = (int)x.Data.m_rows;
       ncols = (int)x.Data.m_cols;
       object t;
       NumVal sv;
       object tmp;
       MatVal mv;
       MatVal ret;
       ret = new MatVal(nr, ncols);
       for (ci = 0;(ci<ncols);ci++) {
          for (ri = 0;(ri<nr);ri++) {
             tmp = x.get___nd4735e3a265e16eee03f5971(ri, ci);
             sv = tmp as NumVal;
             if ((sv != null)) {
                t = qk(sv);
             }
             else {
                mv = tmp as MatVal;
                if ((mv == null)) {
                   AppException.Raise(@"must be a scalar or a vector", 1U);
                   return ret;
                }
                if ((mv.Data.m_cols != 1)) {
                   AppException.Raise(@"must be vector", 1U);
                   return ret;
                }
                t = ql(mv);
             }
             ret.set___nd4735e3a265e16eee03f5971(ri, ci, t);
          }
       }
       return ret;
    }
        /// <summary>
        /// Complex csc loop over the strided storage, calling mccsc on each element and creating
        /// the imaginary array only when it is needed.
        /// </summary>
        internal static MatVal qn(MatVal x) {
           uint infinite;
           int j;
           int lim;
           double[] r;
           int pos;
           num_val arg = default(num_val);
           num_val val = default(num_val);
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] re = new double[n];
       r = null;
       if ((n != 0)) {
          double[] xr = x.m_rarr;
          double[] xi = x.m_iarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             arg.rp = xr[pos];
             arg.ip = xi[pos];
             pos++;
             mccsc(ref val, ref arg);
             infinite = ((uint)(double.IsInfinity(val.ip)?1:0)|(uint)(double.IsInfinity(val.rp)?1:0));
             if ((infinite != 0)) {
                AppException.Raise(@"floating point error");
             }
             re[j] = val.rp;
             if ((val.ip != 0.0)) {
                if ((r == null)) {
                   r = new double[n];
                }
                r[j] = val.ip;
             }
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(re, r, ((int)nr), x.Data.m_cols);
    }
           /// <summary>
           /// Real csc loop that calls qi, so out-of-range and zero elements raise inside qi before
           /// the infinity check here.
           /// </summary>
           internal static MatVal qo(MatVal x) {
              int j;
              int lim;
              int pos;
              double xv;
              double v;
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] r = new double[n];
       if ((n != 0)) {
          double[] z = x.m_rarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             xv = z[pos];
             v = qi(xv);
             pos++;
             if (double.IsInfinity(v)) {
                AppException.Raise(@"floating point error");
             }
             r[j] = v;
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(r, (double[])null, ((int)nr), x.Data.m_cols);
    }
        /// <summary>
        /// Complex hyperbolic cosecant, using csch(x+iy) = (sinh x cos y - i cosh x sin y) /
        /// (sinh^2 x cos^2 y + cosh^2 x sin^2 y). Large real parts and each axis are handled as
        /// shortcuts first.
        /// </summary>
        internal static void mccsch(ref num_val res, ref num_val a) {
           double ari;
           int large;
           double tai;
           double ii;
           double ars;
           double c;
           double ctn;
           double ibr;
           double isr;
           double ccs;
           ari = a.rp;
           // Real parts beyond 706 in magnitude return 0 + 0i, real input included, without
           // evaluating sinh or cosh at that size.
           if ((ari>706.0||ari<-706.0)) {
              large = 1;
           }
           else {
              large = 0;
           }
           if ((large != 0)) {
              res.rp = 0.0;
              res.ip = 0.0;
              return ;
           }
           // Real axis: zero raises "singularity"; otherwise the result is 1/sinh x with an exact
           // zero imaginary part.
           if ((a.ip == 0.0)) {
              if ((a.rp == 0.0)) {
                 AppException.Raise("singularity", uint.MaxValue);
              }
              res.rp = 1.0/sinh(a.rp);
              res.ip = 0.0;
              return ;
           }
           // Pure imaginary argument: csch(iy) = -i / sin y, and a zero sine raises "singularity".
           if ((ari == 0.0)) {
              tai = ((a.ip));
              c = System.Math.Sin(tai);
              if ((c == 0.0)) {
                 AppException.Raise("singularity", uint.MaxValue);
              }
              res.rp = 0.0;
              res.ip = 0.0-((1.0)/(c));
              return ;
           }
           ctn = ((a.ip));
           ii = ari;
           ibr = Math.Cos(ctn);
           ars = sinh(ii);
           c = Math.Sin(ctn);
           isr = cosh(ii);
           // ccs is |sinh z|^2. For z = 1 + i, ccs ≈ 2.089, giving res ≈ 0.3039 - 0.6215i.
           ccs = c*c*isr*isr+ibr*ibr*ars*ars;
           res.rp = ibr*ars/ccs;
           res.ip = 0.0-((isr)*(c))/ccs;
    }
    /// <summary>
    /// Real hyperbolic cosecant. Zero raises "singularity". No size bound is applied: for large
    /// |y|, sinh becomes infinite or huge, so the reciprocal is zero or tiny and stays finite.
    /// </summary>
    internal static double qp(double y) {
       if ((y == 0.0)) {
   AppException.Raise("singularity", uint.MaxValue);
}
return 1.0/sinh(y);
    }
      /// <summary>
      /// Rejects any input with more than one column, then applies csch element-wise through qs.
      /// </summary>
      internal static MatVal qq(MatVal a) {
         if ((a.Data.m_cols != 1)) {
            AppException.Raise(@"must be vector", 1U);
         }
         return qs(a);
    }
      /// <summary>
      /// Scalar csch with the same dimension rule and infinity check as px, using mccsch.
      /// </summary>
      internal static NumVal qr(NumVal a) {
         NumVal result = new NumVal();
         Dim dim = a.m_dim;
         Dim dx;
         if ((dim == Dim.identity)) {
            dx = dim;
         }
         else {
            dx = Dim.Id(dim, 1U);
         }
         ((DimVal)result).m_dim = dx;
         mccsch(ref result.Data, ref a.Data);
         uint infinite;
         infinite = (uint)(double.IsInfinity(result.Data.ip)?1:0);
         if (((infinite|(uint)(double.IsInfinity(result.Data.rp)?1:0)) != 0)) {
            AppException.Raise(@"floating point error");
         }
         return result;
    }
      /// <summary>
      /// Matrix csch dispatcher. Pointer matrices go to qt; otherwise qv handles real-only storage
      /// and qu complex storage, and the result is then given the dimension.
      /// </summary>
      internal static MatVal qs(MatVal mx) {
         MatVal ret;
         Dim dim = mx.m_dim;
         Dim dx;
         if ((mx.HasPtrs)) {
            return qt(mx);
         }
         if ((dim == Dim.identity)) {
            dx = dim;
         }
         else {
            dx = Dim.Id(dim, 1U);
         }
         if ((mx.m_iarr == null)) {
            ret = qv(mx);
         }
         else {
            ret = qu(mx);
         }
         ((DimVal)ret).m_dim = dx;
         return ret;
    }
        /// <summary>
        /// Per-element csch walker. NumVal elements go to qr and single-column MatVal elements
        /// recurse through qs.
        /// </summary>
        internal static MatVal qt(MatVal x) {
           int ri;
           int ci;
           int ncols;
       int nr = (int)x.Data.m_rows;
       ncols = (int)x.Data.m_cols;
       object t;
       NumVal sv;
       object tmp;
       MatVal mv;
       MatVal ret;
       ret = new MatVal(nr, ncols);
       for (ci = 0;(ci<ncols);ci++) {
          for (ri = 0;(ri<nr);ri++) {
             tmp = x.get___nd4735e3a265e16eee03f5971(ri, ci);
             sv = tmp as NumVal;
             if ((sv != null)) {
                t = qr(sv);
             }
             else {
                mv = tmp as MatVal;
                if ((mv == null)) {
                   AppException.Raise(@"must be a scalar or a vector", 1U);
                   return ret;
                }
                if ((mv.Data.m_cols != 1)) {
                   AppException.Raise(@"must be vector", 1U);
                   return ret;
                }
                t = qs(mv);
             }
             ret.set___nd4735e3a265e16eee03f5971(ri, ci, t);
          }
       }
       return ret;
    }
        /// <summary>
        /// Complex csch loop over the strided storage, calling mccsch on each element and creating
        /// the imaginary array only when it is needed.
        /// </summary>
        internal static MatVal qu(MatVal x) {
           uint infinite;
           int j;
           int lim;
           double[] r;
           int pos;
           num_val arg = default(num_val);
           num_val val = default(num_val);
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] re = new double[n];
       r = null;
       if ((n != 0)) {
          double[] xr = x.m_rarr;
          double[] xi = x.m_iarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             arg.rp = xr[pos];
             arg.ip = xi[pos];
             pos++;
             mccsch(ref val, ref arg);
             infinite = ((uint)(double.IsInfinity(val.ip)?1:0)|(uint)(double.IsInfinity(val.rp)?1:0));
             if ((infinite != 0)) {
                AppException.Raise(@"floating point error");
             }
             re[j] = val.rp;
             if ((val.ip != 0.0)) {
                if ((r == null)) {
                   r = new double[n];
                }
                r[j] = val.ip;
             }
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(re, r, ((int)nr), x.Data.m_cols);
    }
           /// <summary>
           /// Real csch loop that calls qp, which raises on zero; the check here catches any
           /// infinite result.
           /// </summary>
           internal static MatVal qv(MatVal x) {
              int j;
              int lim;
              int pos;
              double xv;
              double v;
       int nr = (int)x.Data.m_rows;
       int n = (int)(((int)x.Data.m_cols) * nr);
       double[] r = new double[n];
       if ((n != 0)) {
          double[] z = x.m_rarr;
          j = 0;
          lim = nr;
          pos = ((int)x.m_offset);
          for (;;) {
             xv = z[pos];
             v = qp(xv);
             pos++;
             if (double.IsInfinity(v)) {
                AppException.Raise(@"floating point error");
             }
             r[j] = v;
             j++;
             if ((j>=lim)) {
                if ((j>=n)) {
                   break;
                }
                lim += nr;
                pos += (((int)x.Data.m_anr)-(nr));
             }
          }
       }
       return new MatVal(r, (double[])null, ((int)nr), x.Data.m_cols);
    }
       /// <summary>
       /// Real sign of a complex value. It takes the sign of the real part, or of the imaginary
       /// part when the real part is zero, and zero gives 0. The result is always real: (2, -5)
       /// gives 1, (0, -3) gives -1, and (-0.0, 0) gives 0 because -0.0 compares equal to 0.0.
       /// </summary>
       internal static void mccsign(ref num_val res, ref num_val a) {
          res.ip = 0.0;
          if ((a.rp == 0.0&&a.ip == 0.0)) {
             res.rp = 0.0;
          }
          else {
             if (((a.rp>0.0)||(a.rp == 0.0&&a.ip>0.0))) {
                res.rp = 1.0;
             }
             else {
                res.rp = (0.0-(1.0));
             }
          }
    }
      /// <summary>
      /// Rejects any input with more than one column, then applies the sign element-wise through
      /// qy.
      /// </summary>
      internal static MatVal qw(MatVal a) {
         if ((a.Data.m_cols != 1)) {
            AppException.Raise(@"must be vector", 1U);
         }
         return qy(a);
    }
      /// <summary>
      /// Scalar sign. Unlike the other scalar wrappers, the result is marked Dim.identity whatever
      /// a's dimension is.
      /// </summary>
      internal static NumVal qx(NumVal a) {
         NumVal result = new NumVal();
         Dim dx;
         uint infinite;
         dx = Dim.identity;
         ((DimVal)result).m_dim = dx;
         mccsign(ref result.Data, ref a.Data);
         infinite = (uint)(double.IsInfinity(result.Data.ip)?1:0);
         if (((infinite|(uint)(double.IsInfinity(result.Data.rp)?1:0)) != 0)) {
            AppException.Raise(@"floating point error");
         }
         return result;
    }
      /// <summary>
      /// Sign dispatcher. Pointer matrices go to qz; otherwise rb handles real-only storage and ra
      /// complex storage, and the result is always marked Dim.identity.
      /// </summary>
      internal static MatVal qy(MatVal mx) {
         MatVal ret;
         Dim dx;
         if ((mx.HasPtrs)) {
            return qz(mx);
         }
         dx = Dim.identity;
         if ((mx.m_iarr == null)) {
            ret = rb(mx);
         }
         else {
            ret = ra(mx);
         }
         ((DimVal)ret).m_dim = dx;
         return ret;
    }
      /// <summary>
      /// Per-element sign walker. NumVal elements go to qx and single-column MatVal elements
      /// recurse through qy, with the same shape errors as the other walkers.
      /// </summary>
      internal static MatVal qz(MatVal x) {
         int ri;
         int ci;
         int ncols;
         int nr = (int)x.Data.m_rows;
         ncols = (int)x.Data.m_cols;
         object t;
         NumVal sv;
         object tmp;
         MatVal mv;
         MatVal ret;
         ret = new MatVal(nr, ncols);
         for (ci = 0;(ci<ncols);ci++) {
            for (ri = 0;(ri<nr);ri++) {
               tmp = x.get___nd4735e3a265e16eee03f5971(ri, ci);
               sv = tmp as NumVal;
               if ((sv != null)) {
                  t = qx(sv);
               }
               else {
                  mv = tmp as MatVal;
                  if ((mv == null)) {
                     AppException.Raise(@"must be a scalar or a vector", 1U);
                     return ret;
                  }
                  if ((mv.Data.m_cols != 1)) {
                     AppException.Raise(@"must be vector", 1U);
                     return ret;
                  }
                  t = qy(mv);
               }
               ret.set___nd4735e3a265e16eee03f5971(ri, ci, t);
            }
         }
         return ret;
      }
}
