/*
 * Implements element-wise numeric operations on the runtime's scalar (NumVal) and matrix (MatVal)
 * values: complex subtraction, tangent, hyperbolic tangent and truncation. Matrix paths split two
 * ways. Matrices with HasPtrs set hold nested scalars or matrices and are walked element by
 * element, dispatching on each element's kind. Flat matrices go to per-storage kernels chosen by
 * whether the imaginary array m_iarr is null. Results carry a Dim built from the inputs through
 * Dim.Eq or Dim.Id, infinite parts raise 'floating point error', and truncation switches between
 * exact and tolerant rules through the shared flag RuntimeOptions.strict_comparisons.
 */
using System;
using System.Security.Permissions;
using Mpl;
using Mpl.Run;

using Mcd;
  internal partial class Module1 {
    /// <summary>
    /// Applies scalar b to every element of a, which may hold nested values. Each NumVal element
    /// goes through akv as element minus b, and each MatVal element is handed with b to akk. The
    /// result has a's shape and is filled in column-major order. If Raise returns on an element of
    /// another kind, the partly filled result is returned.
    /// </summary>
    static internal Mcd.MatVal akm(Mcd.MatVal a, Mcd.NumVal b) {
      int i;
      int j;
      object u;
      Mcd.MatVal m;
      Mcd.NumVal n;
      int cols;
      int rows = a.Data.m_rows;
      cols = a.Data.m_cols;
      Mcd.MatVal retMat = new Mcd.MatVal(rows, cols);
      object other = b;
      for (j = 0; j < cols; j++) {
        for (i = 0; i < rows; i++) {
          object elem = a.get___nd4735e3a265e16eee03f5971(i, j);
          if ((n = elem as Mcd.NumVal) != null) {
            Mcd.NumVal otherNum; Mcd.MatVal otherMat;
            if ((otherNum = other as Mcd.NumVal) != null) {
              u = akv(n, otherNum);
            }
            else if ((otherMat = other as Mcd.MatVal) != null) {
              u = ajs(otherMat, n);
            }
            else {
              Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
              return retMat;
            }
          }
          else if ((m = elem as Mcd.MatVal) != null) {
            Mcd.NumVal otherNum; Mcd.MatVal otherMat;
            if ((otherNum = other as Mcd.NumVal) != null) {
              u = akk(m, otherNum);
            }
            else if ((otherMat = other as Mcd.MatVal) != null) {
              u = akw(m, otherMat);
            }
            else {
              Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
              return retMat;
            }
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
            return retMat;
          }
          retMat.set___nd4735e3a265e16eee03f5971(i, j, u);
        }
      }
      return retMat;
    }
    /// <summary>
    /// Pairs two matrices for the operation whose scalar case is akj. A flat pair gets a combined
    /// Dim and goes to one of four kernels: aku when both are real, akr when only b is complex, aks
    /// when only a is complex, akt when both are complex. Any nested operand sends the whole pair
    /// to akq. No size check is made here.
    /// </summary>
    static internal Mcd.MatVal akp(Mcd.MatVal a, Mcd.MatVal b) {
      if (!(a.HasPtrs || b.HasPtrs)) {
        Mcd.MatVal retVal;
        Mcd.Dim dim;
        Mcd.Dim bDim = b.m_dim;
        Mcd.Dim aDim = a.m_dim;
        // Identical Dim references are reused as they are; otherwise Dim.Eq combines them, with
        // b's Dim passed first.
        if (bDim == aDim)
          dim = bDim;
        else
          dim = Mcd.Dim.Eq(bDim, aDim);
        if (a.m_iarr == null) {
          if (b.m_iarr == null) {
            retVal = aku(a, b);
          }
          else {
            retVal = akr(a, b);
          }
        }
        else {
          if (b.m_iarr == null) {
            retVal = aks(a, b);
          }
          else {
            retVal = akt(a, b);
          }
        }
      // The Dim is computed before the kernel runs but is attached only to the kernel's result.
      retVal.m_dim = dim;
      return retVal;
      }
      else {
        return akq(a, b);
      }
    }
    /// <summary>
    /// Walks a and b together in column-major order, reading b at a's indices and sizing the result
    /// from a. Each pair is routed by kind: two scalars go to akj, a scalar with a matrix goes to
    /// akk with the matrix first, a matrix with a scalar goes to ajs, and two matrices go to akl.
    /// </summary>
    static internal Mcd.MatVal akq(Mcd.MatVal a, Mcd.MatVal b) {
      int i;
      int j;
      object u, r;
      Mcd.MatVal m;
      Mcd.NumVal n;
      int cols;
      int rows = a.Data.m_rows;
      cols = a.Data.m_cols;
      Mcd.MatVal retMat = new Mcd.MatVal(rows, cols);
      for (j = 0; j < cols; j++) {
        for (i = 0; i < rows; i++) {
          r = b.get___nd4735e3a265e16eee03f5971(i, j);
          object elem = a.get___nd4735e3a265e16eee03f5971(i, j);
          if ((n = elem as Mcd.NumVal) != null) {
            Mcd.NumVal rNum; Mcd.MatVal rMat;
            if ((rNum = r as Mcd.NumVal) != null) {
              u = akj(n, rNum);
            }
            else if ((rMat = r as Mcd.MatVal) != null) {
              u = akk(rMat, n);
            }
            else {
              Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
              return retMat;
            }
          }
          else if ((m = elem as Mcd.MatVal) != null) {
            Mcd.NumVal rNum; Mcd.MatVal rMat;
            if ((rNum = r as Mcd.NumVal) != null) {
              u = ajs(m, rNum);
            }
            else if ((rMat = r as Mcd.MatVal) != null) {
              u = akl(m, rMat);
            }
            else {
              Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
              return retMat;
            }
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
            return retMat;
          }
          retMat.set___nd4735e3a265e16eee03f5971(i, j, u);
        }
      }
      return retMat;
    }
    /// <summary>
    /// Subtracts scalar b from scalar a, part by part; for example (5+2i) minus (3+1i) gives 2+1i.
    /// The Dim is b's when both are the same reference, otherwise Dim.Eq of the two. An infinite
    /// part, as from 1e308 minus -1e308, raises 'floating point error'.
    /// </summary>
    static internal Mcd.NumVal akv(Mcd.NumVal a, Mcd.NumVal b) {
      Mcd.NumVal retVal = new Mcd.NumVal();
      Mcd.Dim dim;
      Mcd.Dim bDim = b.m_dim;
      Mcd.Dim aDim = a.m_dim;
      if (bDim == aDim)
        dim = bDim;
      else
        dim = Mcd.Dim.Eq(bDim, aDim);
      retVal.m_dim = dim;
      // unityTemp1 aliases b and unityTemp2 aliases a, so the lines below compute a minus b.
      ref readonly Mcd.num_val unityTemp1 = ref b.Data;
      ref readonly Mcd.num_val unityTemp2 = ref a.Data;
      double retIm;
      retVal.Data.rp = unityTemp2.rp - unityTemp1.rp;
      retVal.Data.ip = retIm = unityTemp2.ip - unityTemp1.ip;
      if (((System.Double.IsInfinity(retIm) || System.Double.IsInfinity(retVal.Data.rp)) ? 1 : 0) != 0) {
        Mpl.Run.AppException.Raise("floating point error");
      }
      return retVal;
    }
    /// <summary>
    /// Rows and columns must both match before akx runs; otherwise Raise reports 'array size
    /// mismatch', and the default return after it is reached only if Raise returns.
    /// </summary>
    static internal Mcd.MatVal akw(Mcd.MatVal a, Mcd.MatVal b) {
      if ((a.Data.m_rows == b.Data.m_rows) && (a.Data.m_cols == b.Data.m_cols)) {
        return akx(a, b);
      }
      else {
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
      }
      return default(Mcd.MatVal);
    }
    /// <summary>
    /// Same dispatch shape as akp. Flat pairs go to aki, akz, ala or alb according to which of a
    /// and b carry m_iarr, and any nested operand goes to aky, whose scalar case is the subtraction
    /// in akv.
    /// </summary>
    static internal Mcd.MatVal akx(Mcd.MatVal a, Mcd.MatVal b) {
      if (!(a.HasPtrs || b.HasPtrs)) {
        Mcd.MatVal retVal;
        Mcd.Dim dim;
        Mcd.Dim bDim = b.m_dim;
        Mcd.Dim aDim = a.m_dim;
        if (bDim == aDim)
          dim = bDim;
        else
          dim = Mcd.Dim.Eq(bDim, aDim);
        if (a.m_iarr == null) {
          if (b.m_iarr == null) {
            retVal = aki(a, b);
          }
          else {
            retVal = akz(a, b);
          }
        }
        else {
          if (b.m_iarr == null) {
            retVal = ala(a, b);
          }
          else {
            retVal = alb(a, b);
          }
        }
      retVal.m_dim = dim;
      return retVal;
      }
      else {
        return aky(a, b);
      }
    }
    /// <summary>
    /// Nested subtraction: for each (i,j), a's element minus b's element. Scalar pairs use akv, a
    /// scalar with a matrix calls ajs with the matrix first, and a matrix with a scalar calls akk.
    /// Two matrices go back through akw, so inner matrices must match in size at every level. Here
    /// u holds b's element and r the result, the reverse of akq's naming.
    /// </summary>
    static internal Mcd.MatVal aky(Mcd.MatVal a, Mcd.MatVal b) {
      int i;
      int j;
      object r, u;
      Mcd.MatVal m;
      Mcd.NumVal n;
      int cols;
      int rows = a.Data.m_rows;
      cols = a.Data.m_cols;
      Mcd.MatVal retMat = new Mcd.MatVal(rows, cols);
      for (j = 0; j < cols; j++) {
        for (i = 0; i < rows; i++) {
          u = b.get___nd4735e3a265e16eee03f5971(i, j);
          object elem = a.get___nd4735e3a265e16eee03f5971(i, j);
          if ((n = elem as Mcd.NumVal) != null) {
            Mcd.NumVal uNum; Mcd.MatVal uMat;
            if ((uNum = u as Mcd.NumVal) != null) {
              r = akv(n, uNum);
            }
            else if ((uMat = u as Mcd.MatVal) != null) {
              r = ajs(uMat, n);
            }
            else {
              Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
              return retMat;
            }
          }
          else if ((m = elem as Mcd.MatVal) != null) {
            Mcd.NumVal uNum; Mcd.MatVal uMat;
            if ((uNum = u as Mcd.NumVal) != null) {
              r = akk(m, uNum);
            }
            else if ((uMat = u as Mcd.MatVal) != null) {
              r = akw(m, uMat);
            }
            else {
              Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
              return retMat;
            }
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
            return retMat;
          }
          retMat.set___nd4735e3a265e16eee03f5971(i, j, r);
        }
      }
      return retMat;
    }
    /// <summary>
    /// Complex tangent of a, written into res. With a nonzero imaginary part it uses tan(x+iy) =
    /// (sin 2x + i sinh 2y) / (cos 2x + cosh 2y) through the cosh and sinh helpers, with shortcuts
    /// for large |y| and for x = 0. A purely real a goes to Math.Tan.
    /// </summary>
    static internal void mctan(ref Mcd.num_val res, ref Mcd.num_val a) {
      double real;
      double imag;
      // This test runs before any branch, so it also applies to complex inputs. The comparison is
      // strict: a real part of 2e12 raises, while exactly 1e12 passes.
      if ((a.rp != 0) && (Math.Abs(a.rp) > 1e12)) {
        Mpl.Run.AppException.Raise("significance lost", uint.MaxValue);
      }
      if ((imag = a.ip) != 0) {
        // Past |y| = 25 the result is set to exactly 0 ± i. tanh(25) already rounds to 1.0 in
        // double precision, and the real part, sin 2x over roughly cosh 50 ≈ 2.6e21, is
        // negligible.
        if (Math.Abs(imag) > 25.0e0) {
          res.rp = 0.0e0;
          if (imag > 0.0e0) {
            res.ip = 1.0e0;
          }
          else {
            res.ip = -1.0e0;
          }
        }
        else if ((real = a.rp) != 0) {
          double twor = 2 * real;
          double div = cosh(2 * imag) + Math.Cos(twor);
          res.rp = Math.Sin(twor) / div;
          res.ip = sinh(2 * imag) / div;
        }
        else {
          res.rp = 0.0e0;
          res.ip = tanh(imag);
        }
      }
      else {
        // The singularity test is an exact comparison with zero. Math.Cos(Math.PI / 2) is about
        // 6.1e-17, so that input passes, and Math.Tan returns about 1.6e16.
        if (Math.Cos(a.rp) == 0.0e0) {
          Mpl.Run.AppException.Raise("singularity", uint.MaxValue);
        }
        res.rp = Math.Tan(a.rp);
        res.ip = 0.0e0;
      }
      return;
    }
    /// <summary>
    /// Tangent of a column vector: more than one column raises 'must be vector', then ale does the
    /// work.
    /// </summary>
    static internal Mcd.MatVal alc(Mcd.MatVal a) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      return ale(a);
    }
    /// <summary>
    /// Scalar tangent. The result keeps a's Dim when it is Dim.identity and otherwise takes
    /// Dim.Id(a's Dim, 1u). mctan computes the value, and any infinite part raises 'floating point
    /// error'.
    /// </summary>
    static internal Mcd.NumVal ald(Mcd.NumVal a) {
      Mcd.NumVal retVal = new Mcd.NumVal();
      Mcd.Dim u = a.m_dim;
      Mcd.Dim dim;
      if (u == Mcd.Dim.identity)
        dim = u;
      else
        dim = Mcd.Dim.Id(u, 1u);
      retVal.m_dim = dim;
      mctan(ref retVal.Data, ref a.Data);
      if (((System.Double.IsInfinity(retVal.Data.ip) || System.Double.IsInfinity(retVal.Data.rp)) ? 1 : 0) != 0) {
        Mpl.Run.AppException.Raise("floating point error");
      }
      return retVal;
    }
    /// <summary>
    /// Tangent of a whole matrix. Nested matrices go element by element through alf. Flat ones get
    /// their Dim as in ald and use alh when there is no imaginary array or alg when there is, with
    /// the Dim set on the kernel's result.
    /// </summary>
    static internal Mcd.MatVal ale(Mcd.MatVal mx) {
      if (mx.HasPtrs) {
        return alf(mx);
      }
      else {
        Mcd.MatVal retVal;
        Mcd.Dim r = mx.m_dim;
        Mcd.Dim dim;
        if (r == Mcd.Dim.identity)
          dim = r;
        else
          dim = Mcd.Dim.Id(r, 1u);
        if (mx.m_iarr == null) {
          retVal = alh(mx);
        }
        else {
          retVal = alg(mx);
        }
        retVal.m_dim = dim;
        return retVal;
      }
    }
    /// <summary>
    /// Nested tangent: scalar elements go to ald, and matrix elements must each have one column
    /// before they recurse through ale. Anything else raises. The result has x's shape.
    /// </summary>
    static internal Mcd.MatVal alf(Mcd.MatVal x) {
      int k;
      int l;
      Mcd.MatVal m;
      int cols;
      int rows = x.Data.m_rows;
      cols = x.Data.m_cols;
      Mcd.MatVal retMat = new Mcd.MatVal(rows, cols);
      for (l = 0; l < cols; l++) {
        for (k = 0; k < rows; k++) {
          object u = x.get___nd4735e3a265e16eee03f5971(k, l);
          Mcd.NumVal n;
          object retTemp;
          if ((n = u as Mcd.NumVal) != null) {
            retTemp = ald(n);
          }
          else if ((m = u as Mcd.MatVal) != null) {
            if (m.Data.m_cols != 1) {
              Mpl.Run.AppException.Raise("must be vector", 1u);
              return retMat;
            }
            retTemp = ale(m);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return retMat;
          }
          retMat.set___nd4735e3a265e16eee03f5971(k, l, retTemp);
        }
      }
      return retMat;
    }
    /// <summary>
    /// Flat complex tangent. Storage is column-major in m_rarr and m_iarr starting at m_offset,
    /// with m_anr as the distance between column starts, so x may occupy part of a larger array;
    /// the output is packed rows by columns.
    /// </summary>
    static internal Mcd.MatVal alg(Mcd.MatVal x) {
      int ind1;
      int j;
      int c = x.Data.m_rows;
      int n = (x.Data.m_cols * c);
      int inner = c;
      double[] imgs;
      double[] realz = new double[n];
      imgs = null;
      // The loop body reads before it tests, so an empty matrix must skip the loop entirely.
      if (n != 0) {
        double[] reals;
        double[] imags;
        reals = x.m_rarr;
        imags = x.m_iarr;
        j = 0;
        inner = c;
        ind1 = x.m_offset;
        Mcd.num_val v1, v2;
        v2 = default(Mcd.num_val);
        v1 = default(Mcd.num_val);
        // j is the packed output index and inner marks the end of the current output column. When
        // a column ends, ind1 jumps over the m_anr - c entries that belong to other rows of the
        // backing array. For example, with 3 rows, 2 columns, m_anr 5 and offset 1, it reads 1, 2,
        // 3, moves ind1 from 4 to 6, then reads 6, 7, 8.
        for (;;) {
          v2.rp = reals[ind1];
          v2.ip = imags[ind1];
          ind1++;
          mctan(ref v1, ref v2);
          if (((System.Double.IsInfinity(v1.ip) || System.Double.IsInfinity(v1.rp)) ? 1 : 0) != 0) {
            Mpl.Run.AppException.Raise("floating point error");
          }
          realz[ j ] = v1.rp;
          // The imaginary array is created only when a result has a nonzero imaginary part, so
          // earlier entries stay 0. An all-real result leaves imgs null and yields a real-only
          // matrix.
          if (v1.ip != 0) {
            if (imgs == null) {
              imgs = new double[n];
            }
            imgs[ j ] = v1.ip;
          }
          ++j;
          if (j >= inner) {
            if (j >= n) {
              break;
            }
            inner += c;
            ind1 += (x.Data.m_anr - c);
          }
        }
      }
      // The column count is taken from m_cols, so a matrix with no rows gives an empty result.
      return new Mcd.MatVal(realz, imgs, c, x.Data.m_cols);
    }
    /// <summary>
    /// Flat real tangent, using the same column-major traversal as alg but reading only m_rarr.
    /// Each element goes straight to Math.Tan, so mctan's 'significance lost' and 'singularity'
    /// checks do not run on this path. The result has no imaginary array.
    /// </summary>
    static internal Mcd.MatVal alh(Mcd.MatVal x) {
      int ind1;
      int j;
      int c = x.Data.m_rows;
      int n = (x.Data.m_cols * c);
      int inner = c;
      double[] reals;
      double[] realz = new double[n];
      if (n != 0) {
        double rtemp;
        reals = x.m_rarr;
        j = 0;
        inner = c;
        ind1 = x.m_offset;
        for (;;) {
          rtemp = Math.Tan(reals[ind1]);
          ind1++;
          if (System.Double.IsInfinity(rtemp)) {
            Mpl.Run.AppException.Raise("floating point error");
          }
          realz[ j ] = rtemp;
          ++j;
          if (j >= inner) {
            if (j >= n) {
              break;
            }
            inner += c;
            ind1 += (x.Data.m_anr - c);
          }
        }
      }
      return new Mcd.MatVal(realz, (double[])null, c, x.Data.m_cols);
    }
    /// <summary>
    /// Complex hyperbolic tangent of a, written into r; it mirrors mctan with the real and
    /// imaginary roles swapped. For nonzero x and y it uses tanh(x+iy) = (sinh 2x + i sin 2y) /
    /// (cosh 2x + cos 2y).
    /// </summary>
    static internal void mctanh(ref Mcd.num_val r, ref Mcd.num_val a) {
      double real;
      double imag;
      double realz;
      double imaginary;
      real = a.rp;
      if (real != 0.0e0) {
        // Beyond |x| = 25 the result is exactly ±1 with no imaginary part, whatever y is.
        if ((real > 25.0e0) || (real < -25.0e0)) {
          if (real > 0.0e0) {
            realz = 1.0e0;
          }
          else {
            realz = -1.0e0;
          }
          imaginary = 0.0e0;
        }
        else if ((imag = a.ip) != 0.0e0) {
          double twoi = 2 * imag;
          double twor = 2 * real;
          double denom = Math.Cos(twoi) + cosh(twor);
          realz = sinh(twor) / denom;
          imaginary = Math.Sin(twoi) / denom;
        }
        else {
          realz = tanh(real);
          imaginary = 0.0e0;
        }
      }
      else {
        // When x = 0, tanh(iy) = i·tan(y), computed as sin y / cos y, and y = 0 yields 0 + 0i.
        // Unlike mctan, this branch has no singularity test.
        realz = 0.0e0;
        imaginary = Math.Sin((imag = a.ip)) / Math.Cos(imag);
      }
      r.rp = realz;
      r.ip = imaginary;
      return;
    }
    /// <summary>
    /// Hyperbolic tangent of a column vector; wider input raises 'must be vector' before alk runs.
    /// </summary>
    static internal Mcd.MatVal ali(Mcd.MatVal a) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      return alk(a);
    }
    /// <summary>
    /// Scalar hyperbolic tangent, using the same Dim rule and infinity check as ald but with
    /// mctanh.
    /// </summary>
    static internal Mcd.NumVal alj(Mcd.NumVal a) {
      Mcd.NumVal retVal = new Mcd.NumVal();
      Mcd.Dim u = a.m_dim;
      Mcd.Dim dim;
      if (u == Mcd.Dim.identity)
        dim = u;
      else
        dim = Mcd.Dim.Id(u, 1u);
      retVal.m_dim = dim;
      mctanh(ref retVal.Data, ref a.Data);
      if (((System.Double.IsInfinity(retVal.Data.ip) || System.Double.IsInfinity(retVal.Data.rp)) ? 1 : 0) != 0) {
        Mpl.Run.AppException.Raise("floating point error");
      }
      return retVal;
    }
    /// <summary>
    /// Same split as ale: nested input goes to all, and flat input goes to aln when real or alm
    /// when complex, with the Dim attached to the result.
    /// </summary>
    static internal Mcd.MatVal alk(Mcd.MatVal mx) {
      if (mx.HasPtrs) {
        return all(mx);
      }
      else {
        Mcd.MatVal retVal;
        Mcd.Dim r = mx.m_dim;
        Mcd.Dim dim;
        if (r == Mcd.Dim.identity)
          dim = r;
        else
          dim = Mcd.Dim.Id(r, 1u);
        if (mx.m_iarr == null) {
          retVal = aln(mx);
        }
        else {
          retVal = alm(mx);
        }
        retVal.m_dim = dim;
        return retVal;
      }
    }
    /// <summary>
    /// Nested hyperbolic tangent, mirroring alf with alj and alk.
    /// </summary>
    static internal Mcd.MatVal all(Mcd.MatVal x) {
      int k;
      int l;
      Mcd.MatVal m;
      int cols;
      int rows = x.Data.m_rows;
      cols = x.Data.m_cols;
      Mcd.MatVal retMat = new Mcd.MatVal(rows, cols);
      for (l = 0; l < cols; l++) {
        for (k = 0; k < rows; k++) {
          object u = x.get___nd4735e3a265e16eee03f5971(k, l);
          Mcd.NumVal n;
          object retTemp;
          if ((n = u as Mcd.NumVal) != null) {
            retTemp = alj(n);
          }
          else if ((m = u as Mcd.MatVal) != null) {
            if (m.Data.m_cols != 1) {
              Mpl.Run.AppException.Raise("must be vector", 1u);
              return retMat;
            }
            retTemp = alk(m);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
            return retMat;
          }
          retMat.set___nd4735e3a265e16eee03f5971(k, l, retTemp);
        }
      }
      return retMat;
    }
    /// <summary>
    /// Flat complex hyperbolic tangent; the traversal and the lazily created imaginary array work
    /// exactly as in alg.
    /// </summary>
    static internal Mcd.MatVal alm(Mcd.MatVal x) {
      int ind1;
      int j;
      int c = x.Data.m_rows;
      int n = (x.Data.m_cols * c);
      int inner = c;
      double[] imgs;
      double[] realz = new double[n];
      imgs = null;
      if (n != 0) {
        double[] reals;
        double[] imags;
        reals = x.m_rarr;
        imags = x.m_iarr;
        j = 0;
        inner = c;
        ind1 = x.m_offset;
        Mcd.num_val v1, v2;
        v2 = default(Mcd.num_val);
        v1 = default(Mcd.num_val);
        for (;;) {
          v2.rp = reals[ind1];
          v2.ip = imags[ind1];
          ind1++;
          mctanh(ref v1, ref v2);
          if (((System.Double.IsInfinity(v1.ip) || System.Double.IsInfinity(v1.rp)) ? 1 : 0) != 0) {
            Mpl.Run.AppException.Raise("floating point error");
          }
          realz[ j ] = v1.rp;
          if (v1.ip != 0) {
            if (imgs == null) {
              imgs = new double[n];
            }
            imgs[ j ] = v1.ip;
          }
          ++j;
          if (j >= inner) {
            if (j >= n) {
              break;
            }
            inner += c;
            ind1 += (x.Data.m_anr - c);
          }
        }
      }
      return new Mcd.MatVal(realz, imgs, c, x.Data.m_cols);
    }
    /// <summary>
    /// Flat real hyperbolic tangent through the tanh helper, traversed like alh.
    /// </summary>
    static internal Mcd.MatVal aln(Mcd.MatVal x) {
      int ind1;
      int j;
      int c = x.Data.m_rows;
      int n = (x.Data.m_cols * c);
      int inner = c;
      double[] reals;
      double[] realz = new double[n];
      if (n != 0) {
        double rtemp;
        reals = x.m_rarr;
        j = 0;
        inner = c;
        ind1 = x.m_offset;
        for (;;) {
          rtemp = tanh(reals[ind1]);
          ind1++;
          if (System.Double.IsInfinity(rtemp)) {
            Mpl.Run.AppException.Raise("floating point error");
          }
          realz[ j ] = rtemp;
          ++j;
          if (j >= inner) {
            if (j >= n) {
              break;
            }
            inner += c;
            ind1 += (x.Data.m_anr - c);
          }
        }
      }
      return new Mcd.MatVal(realz, (double[])null, c, x.Data.m_cols);
    }
    /// <summary>
    /// Truncates r toward zero, using ceil below zero and Math.Floor otherwise. It then snaps to
    /// the neighbouring integer when r lies within |r| times 2.2204460492503131e-16 (the gap
    /// between 1.0 and the next double) of it. For example, 2.9999999999999996 truncates to 2, but
    /// 3 is only about 4.4e-16 away, under the 6.7e-16 tolerance, so 3 is returned. For r = 0 the
    /// tolerance is 0 and no snapping happens.
    /// </summary>
    static internal double mctruncFuzzy(double r) {
      double fl;
      if (r < 0.0e0) {
        fl = ceil(r);
      }
      else {
        fl = Math.Floor(r);
      }
      double closest = fl;
      double incr = fl + 1.0e0;
      double epsilon = Math.Abs(r) * 2.2204460492503131e-16;
      // For positive r only fl + 1 can be this close, and for negative r only fl - 1, because r
      // already lies between fl and that neighbour.
      if (Math.Abs(incr - r) < epsilon) {
        closest = incr;
      }
      else {
        double decr = fl - 1.0e0;
        if (Math.Abs(decr - r) < epsilon) {
          closest = decr;
        }
      }
      return closest;
    }
    /// <summary>
    /// Exact truncation toward zero of each part, with no tolerance.
    /// </summary>
    static internal void mctruncStrict(ref Mcd.num_val r, ref Mcd.num_val a) {
      double real = a.rp;
      double imag;
      r.rp = (real < 0.0e0) ? ceil(real) : Math.Floor(real);
      imag = a.ip;
      r.ip = (imag < 0.0e0) ? ceil(imag) : Math.Floor(imag);
      return;
    }
    /// <summary>
    /// Chooses exact or tolerant truncation from the global RuntimeOptions.strict_comparisons flag,
    /// so 2.9999999999999996 gives 2 or 3 depending on that setting.
    /// </summary>
    static internal void mctrunc(ref Mcd.num_val r, ref Mcd.num_val a) {
      if (Mcd.RuntimeOptions.strict_comparisons) {
        mctruncStrict(ref r, ref a);
      }
      else {
        r.rp = mctruncFuzzy(a.rp);
        r.ip = mctruncFuzzy(a.ip);
      }
      return;
    }
    /// <summary>
    /// Truncates a with step b. b must be real and nonzero, otherwise Raise is called with 2u. Each
    /// part of a is handled by its magnitude: a negative part goes through mcFloor on its absolute
    /// value and is negated, so both signs are treated alike about zero. Both real and step hold
    /// b.rp.
    /// </summary>
    static internal void mcTruncStrict(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b) {
      double real;
      if (b.ip != 0) {
        Mpl.Run.AppException.Raise("must be real", 2u);
      }
      if ((real = b.rp) == 0) {
        Mpl.Run.AppException.Raise("must be nonzero", 2u);
      }
      {
        double re = a.rp;
        res.rp = (re < 0.0e0) ? -mcFloor(-re, real) : mcFloor(re, real);
      }
      {
        double im = a.ip;
        double step = b.rp;
        res.ip = (im < 0.0e0) ? -mcFloor(-im, step) : mcFloor(im, step);
      }
      return;
    }
    /// <summary>
    /// Same checks and sign handling as mcTruncStrict, but with mcFloorFuzzy as the step function.
    /// </summary>
    static internal void mcTruncFuzzy(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b) {
      double real;
      if (b.ip != 0) {
        Mpl.Run.AppException.Raise("must be real", 2u);
      }
      if ((real = b.rp) == 0) {
        Mpl.Run.AppException.Raise("must be nonzero", 2u);
      }
      {
        double re = a.rp;
        res.rp = (re < 0.0e0) ? -mcFloorFuzzy(-re, real) : mcFloorFuzzy(re, real);
      }
      {
        double im = a.ip;
        double step = b.rp;
        res.ip = (im < 0.0e0) ? -mcFloorFuzzy(-im, step) : mcFloorFuzzy(im, step);
      }
      return;
    }
    /// <summary>
    /// One-part form of mcTruncStrict's sign handling, without the checks on y.
    /// </summary>
    static internal double mcTruncStrictAux(double x, double y) {
      return ((x < 0.0e0) ? -mcFloor(-x, y) : mcFloor(x, y));
    }
    /// <summary>
    /// Always uses the tolerant rule for both parts, whatever strict_comparisons says.
    /// </summary>
    static internal void mcTruncFuzzyNum(ref Mcd.num_val r, ref Mcd.num_val a) {
      r.rp = mctruncFuzzy(a.rp);
      r.ip = mctruncFuzzy(a.ip);
      return;
    }
    /// <summary>
    /// One-part form of mcTruncFuzzy's sign handling, without the checks on y.
    /// </summary>
    static internal double mcTruncFuzzyAux(double x, double y) {
      return ((x < 0.0e0) ? -mcFloorFuzzy(-x, y) : mcFloorFuzzy(x, y));
    }
    /// <summary>
    /// Column-vector wrapper: it checks for width 1 and forwards to amh for the matrix work.
    /// </summary>
    static internal Mcd.MatVal alr(Mcd.MatVal a) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      return amh(a);
    }
    static internal Mcd.MatVal als(Mcd.MatVal a, Mcd.NumVal b) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      return ami(a, b);
    }
    /// <summary>
    /// The vector is the second argument here, so the check uses 2u and the operands are swapped
    /// when passed to amj.
    /// </summary>
    static internal Mcd.MatVal alt(Mcd.NumVal a, Mcd.MatVal b) {
      if (b.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 2u);
      }
      return amj(b, a);
    }
    /// <summary>
    /// Same pattern as alr, forwarding to aml.
    /// </summary>
    static internal Mcd.MatVal alu(Mcd.MatVal a) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      return aml(a);
    }
    static internal Mcd.MatVal alv(Mcd.MatVal a, Mcd.NumVal b) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      return amm(a, b);
    }
    /// <summary>
    /// Like alt, it checks b and calls amn with the vector first.
    /// </summary>
    static internal Mcd.MatVal alw(Mcd.NumVal a, Mcd.MatVal b) {
      if (b.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 2u);
      }
      return amn(b, a);
    }
    /// <summary>
    /// Scalar truncation with the Dim set as in ald; the value comes from mctrunc, so
    /// strict_comparisons decides which rule applies.
    /// </summary>
    static internal Mcd.NumVal alx(Mcd.NumVal a) {
      Mcd.NumVal retVal = new Mcd.NumVal();
      Mcd.Dim u = a.m_dim;
      Mcd.Dim dim;
      if (u == Mcd.Dim.identity)
        dim = u;
      else
        dim = Mcd.Dim.Id(u, 1u);
      retVal.m_dim = dim;
      mctrunc(ref retVal.Data, ref a.Data);
      if (((System.Double.IsInfinity(retVal.Data.ip) || System.Double.IsInfinity(retVal.Data.rp)) ? 1 : 0) != 0) {
        Mpl.Run.AppException.Raise("floating point error");
      }
      return retVal;
    }
    /// <summary>
    /// Two-argument scalar truncation. The Dim is set as in akv, then strict_comparisons selects
    /// strict or tolerant step truncation; both raise on a complex or zero step.
    /// </summary>
    static internal Mcd.NumVal aly(Mcd.NumVal a, Mcd.NumVal b) {
      Mcd.NumVal retVal = new Mcd.NumVal();
      Mcd.Dim dim;
      Mcd.Dim bDim = b.m_dim;
      Mcd.Dim aDim = a.m_dim;
      if (bDim == aDim)
        dim = bDim;
      else
        dim = Mcd.Dim.Eq(bDim, aDim);
      retVal.m_dim = dim;
      // unityTemp4 aliases b and unityTemp5 aliases a; they are passed in the order value, then
      // step.
      ref Mcd.num_val unityTemp4 = ref b.Data;
      ref Mcd.num_val unityTemp5 = ref a.Data;
      if (Mcd.RuntimeOptions.strict_comparisons) {
        mcTruncStrict(ref retVal.Data, ref unityTemp5, ref unityTemp4);
      }
      else {
        mcTruncFuzzy(ref retVal.Data, ref unityTemp5, ref unityTemp4);
      }
      if (((System.Double.IsInfinity(retVal.Data.ip) || System.Double.IsInfinity(retVal.Data.rp)) ? 1 : 0) != 0) {
        Mpl.Run.AppException.Raise("floating point error");
      }
      return retVal;
    }
    /// <summary>
    /// Same check and forward as als.
    /// </summary>
    static internal Mcd.MatVal alz(Mcd.MatVal a, Mcd.NumVal b) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      return ami(a, b);
    }
    /// <summary>
    /// Same target as alt, but the vector is already first; the check still reports 2u.
    /// </summary>
    static internal Mcd.MatVal ama(Mcd.MatVal a, Mcd.NumVal b) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 2u);
      }
      return amj(a, b);
    }
    /// <summary>
    /// Both arguments must be column vectors of equal length before amk pairs them.
    /// </summary>
    static internal Mcd.MatVal amb(Mcd.MatVal a, Mcd.MatVal b) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      if (b.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 2u);
      }
      if (a.Data.m_rows != b.Data.m_rows) {
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
      }
      return amk(a, b);
    }
    /// <summary>
    /// Scalar truncation that always uses the tolerant rule, unlike alx.
    /// </summary>
    static internal Mcd.NumVal amc(Mcd.NumVal a) {
      Mcd.NumVal retVal = new Mcd.NumVal();
      Mcd.Dim u = a.m_dim;
      Mcd.Dim dim;
      if (u == Mcd.Dim.identity)
        dim = u;
      else
        dim = Mcd.Dim.Id(u, 1u);
      retVal.m_dim = dim;
      ref readonly Mcd.num_val unityTemp1 = ref a.Data;
      retVal.Data.rp = mctruncFuzzy(unityTemp1.rp);
      double retIm;
      retVal.Data.ip = retIm = mctruncFuzzy(unityTemp1.ip);
      if (((System.Double.IsInfinity(retIm) || System.Double.IsInfinity(retVal.Data.rp)) ? 1 : 0) != 0) {
        Mpl.Run.AppException.Raise("floating point error");
      }
      return retVal;
    }
    /// <summary>
    /// Two-argument truncation that always uses mcTruncFuzzy, unlike aly.
    /// </summary>
    static internal Mcd.NumVal amd(Mcd.NumVal a, Mcd.NumVal b) {
      Mcd.NumVal retVal = new Mcd.NumVal();
      Mcd.Dim dim;
      Mcd.Dim bDim = b.m_dim;
      Mcd.Dim aDim = a.m_dim;
      if (bDim == aDim)
        dim = bDim;
      else
        dim = Mcd.Dim.Eq(bDim, aDim);
      retVal.m_dim = dim;
      mcTruncFuzzy(ref retVal.Data, ref a.Data, ref b.Data);
      if (((System.Double.IsInfinity(retVal.Data.ip) || System.Double.IsInfinity(retVal.Data.rp)) ? 1 : 0) != 0) {
        Mpl.Run.AppException.Raise("floating point error");
      }
      return retVal;
    }
    /// <summary>
    /// Same check and forward as alv.
    /// </summary>
    static internal Mcd.MatVal ame(Mcd.MatVal a, Mcd.NumVal b) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      return amm(a, b);
    }
    /// <summary>
    /// Same target as alw, with the vector already first and the check reporting 2u.
    /// </summary>
    static internal Mcd.MatVal amf(Mcd.MatVal a, Mcd.NumVal b) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 2u);
      }
      return amn(a, b);
    }
    /// <summary>
    /// Requires equal-length column vectors, as amb does, before amo runs.
    /// </summary>
    static internal Mcd.MatVal amg(Mcd.MatVal a, Mcd.MatVal b) {
      if (a.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 1u);
      }
      if (b.Data.m_cols != 1) {
        Mpl.Run.AppException.Raise("must be vector", 2u);
      }
      if (a.Data.m_rows != b.Data.m_rows) {
        Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
      }
      return amo(a, b);
    }
  }
