/*
 * Implements the error function, the complementary error function, exponential, factorial and
 * floor routines for the runtime's scalar and matrix values. The scalar kernels work on a real
 * double or on a num_val pair of rp and ip parts. erf and erfc use a continued fraction for large
 * arguments and a power series for small ones. For erf, erfc, exp and factorial, a chain of
 * methods lifts the kernel to matrices: a single-column check, then a dispatcher that picks a
 * nested-element walker, a real-only loop or a complex loop, and then sets m_dim on the new result
 * from the input's m_dim. Floor comes in strict and fuzzy forms; the fuzzy forms snap values that
 * lie within a relative machine epsilon of an integer or a multiple. Errors go through
 * AppException.Raise with a message and a numeric code.
 */
using System;
using Mpl;
using Mpl.Run;

internal partial class Module1
{
  /// <summary>
  /// Complex erfc with the result split between *unit and res. Purely real input goes to the double
  /// overload. Otherwise z is reflected into the right half-plane, and one of three methods is
  /// chosen by Re z and |z|^2: a continued fraction when Re z &gt; 1 and |z|^2 &gt; 1.5, a Taylor
  /// series for erf when |z|^2 &lt;= 36, and an asymptotic series in all other cases.
  /// </summary>
  internal static unsafe void mcerfc(ref Mcd.num_val res, double* unit, ref Mcd.num_val y)
  {
    *unit = 0.0;
    // With a zero imaginary part, the real kernel gives the whole value and *unit stays 0.
    if (y.ip == 0.0)
    {
      res.rp = Module1.mcerfc(y.rp);
      res.ip = 0.0;
    }
    else
    {
      bool b2;
      Mcd.num_val num_val = default(Mcd.num_val);
      // Reflect so that Re z >= 0. b2 records this so that the final step can apply erfc(-z) = 2 -
      // erfc(z).
      if (y.rp < 0.0)
      {
        num_val.rp = -y.rp;
        num_val.ip = -y.ip;
        b2 = true;
      }
      else
      {
        num_val.rp = y.rp;
        num_val.ip = y.ip;
        b2 = false;
      }
      Mcd.num_val num_val2 = default(Mcd.num_val);
      Mcd.num_val num_val3 = default(Mcd.num_val);
      // num_val3 holds z squared, which serves as the series ratio and, once negated, as the
      // exponent in exp(-z^2). num2 is |z|^2.
      Module1.mcmult(ref num_val3, ref num_val, ref num_val);
      double rp = num_val.rp;
      double ip = num_val.ip;
      double num2 = ip * ip + rp * rp;
      Mcd.num_val num_val4 = default(Mcd.num_val);
      if (num_val.rp > 1.0 && num2 > 1.5)
      {
        num_val2.rp = 1.0;
        num_val2.ip = 0.0;
        num_val4.rp = default(double);
        num_val4.ip = 0.0;
        // The fraction is evaluated bottom-up from depth 120. Each pass sets the tail to n / (2(z
        // + tail)), so after n = 1 the tail is the whole fraction beneath z. The depth is fixed
        // and there is no convergence test.
        int num3 = 120;
        do
        {
          num_val4.rp = (double)num3;
          Mcd.num_val num_val6 = default(Mcd.num_val);
          Module1.mcadd(ref num_val6, ref num_val, ref num_val2);
          num_val6.rp = num_val6.rp * 2.0;
          num_val6.ip = num_val6.ip * 2.0;
          Module1.mcdiv(ref num_val2, ref num_val4, ref num_val6);
          num3--;
        }
        while (num3 > 0);
        Mcd.num_val num_val7 = default(Mcd.num_val);
        // Closing step: num_val2 = 1/(z + tail), which is the full fraction.
        Module1.mcadd(ref num_val7, ref num_val, ref num_val2);
        num_val4.rp = 1.0;
        Module1.mcdiv(ref num_val2, ref num_val4, ref num_val7);
        Mcd.num_val num_val8 = default(Mcd.num_val);
        // Negate z^2 in place; num_val3 is not read again after this.
        num_val3.rp = num_val3.rp * -1.0;
        num_val3.ip = num_val3.ip * -1.0;
        Module1.mcexp(ref num_val8, ref num_val3);
        // 0.56418958354775628 is 1/sqrt(pi), so res = exp(-z^2)/sqrt(pi) times the fraction, and
        // *unit is still 0.
        num_val8.rp = num_val8.rp * 0.56418958354775628;
        num_val8.ip = num_val8.ip * 0.56418958354775628;
        Module1.mcmult(ref res, ref num_val8, ref num_val2);
      }
      else if (num2 <= 36.0)
      {
        Mcd.num_val num_val9 = default(Mcd.num_val);
        double rp2 = num_val.rp;
        num_val2.rp = rp2;
        num_val9.rp = rp2;
        double ip2 = num_val.ip;
        num_val2.ip = ip2;
        num_val9.ip = ip2;
        // Term k is term k-1 times -z^2(2k-1)/(k(2k+1)), where num4 is k and num5 is 2k+1.
        // Example: for k = 1 the factor is -1/3, so the second term is -z^3/3; for k = 2 it is
        // -3/10, giving z^5/10. This matches erf's series z - z^3/3 + z^5/10.
        int num4 = 1;
        int num5 = 3;
        int num6;
        while (true)
        {
          double num7 = -((double)(num5 - 2) / (double)(num5 * num4));
          num_val9.rp = num_val9.rp * num7;
          num_val9.ip = num_val9.ip * num7;
          Module1.mcmult(ref num_val9, ref num_val9, ref num_val3);
          // The loop stops once the new term is at most 1e-16 of the running sum in both parts.
          // The term that passes this test is not added.
          if (System.Math.Abs(num_val9.rp) <= System.Math.Abs(num_val2.rp) * 1E-16 && System.Math.Abs(num_val9.ip) <= System.Math.Abs(num_val2.ip) * 1E-16)
            break;
          Module1.mcadd(ref num_val2, ref num_val2, ref num_val9);
          num6 = num4 + 1;
          num4 = num6;
          int num8 = num5 + 2;
          num5 = num8;
        }
        // 1.1283791670955126 is 2/sqrt(pi), which gives erf(z). The next steps store erfc as *unit
        // = 1 with res = -erf(z).
        res.rp = num_val2.rp * 1.1283791670955126;
        res.ip = num_val2.ip * 1.1283791670955126;
        *unit = 1.0 - *unit;
        res.rp = -res.rp;
        res.ip = -res.ip;
      }
      else
      {
        // Asymptotic series, reached when |z|^2 > 36 and Re z <= 1. num_val10 is 2z^2, and both
        // the term and the sum start at 1.
        Mcd.num_val num_val10 = default(Mcd.num_val);
        num_val10.rp = num_val3.rp * 2.0;
        num_val10.ip = num_val3.ip * 2.0;
        Mcd.num_val num_val11 = default(Mcd.num_val);
        num_val11.rp = 1.0;
        num_val11.ip = 0.0;
        num_val2.rp = 1.0;
        num_val2.ip = 0.0;
        int num9 = 1;
        double num10 = num2 * 2.0;
        double num11;
        // Term k is term k-1 times -(2k-1)/(2z^2), with num12 = -(2k-1). num9 runs over the odd
        // numbers, and the loop also ends once num9 reaches 2|z|^2, which bounds how many terms of
        // this divergent series are summed.
        if (1.0 < num10)
        {
          int num12 = -1;
          int num13;
          do
          {
            num11 = (double)num12;
            num_val11.rp = num_val11.rp * num11;
            num_val11.ip = num_val11.ip * num11;
            Module1.mcdiv(ref num_val11, ref num_val11, ref num_val10);
            if (System.Math.Abs(num_val11.rp) <= System.Math.Abs(num_val2.rp) * 1E-16 && System.Math.Abs(num_val11.ip) <= System.Math.Abs(num_val2.ip) * 1E-16)
              break;
            Module1.mcadd(ref num_val2, ref num_val2, ref num_val11);
            num13 = num9 + 2;
            num9 = num13;
            num13 = num12 - 2;
            num12 = num13;
          }
          while ((double)num9 < num10);
        }
        Mcd.num_val num_val12 = default(Mcd.num_val);
        Mcd.num_val num_val13 = default(Mcd.num_val);
        // 1.7724538509055159 is sqrt(pi). The sum is divided by z sqrt(pi) and then multiplied by
        // exp(-z^2).
        num_val12.rp = num_val.rp * 1.7724538509055159;
        num_val12.ip = num_val.ip * 1.7724538509055159;
        Module1.mcdiv(ref num_val13, ref num_val2, ref num_val12);
        if (num2 < 1E-16)
        {
          res.rp = num_val13.rp;
          res.ip = num_val13.ip;
        }
        else
        {
          Mcd.num_val num_val14 = default(Mcd.num_val);
          num_val3.rp = num_val3.rp * -1.0;
          num_val3.ip = num_val3.ip * -1.0;
          Module1.mcexp(ref num_val14, ref num_val3);
          Module1.mcmult(ref res, ref num_val14, ref num_val13);
        }
        *unit = *unit + 1.0;
      }
      // Undo the reflection: *unit becomes 2 - *unit and res is negated, which applies erfc(-z) =
      // 2 - erfc(z) to the split pair.
      if (b2)
      {
        *unit = 2.0 - *unit;
        res.rp = -res.rp;
        res.ip = -res.ip;
      }
    }
  }

  /// <summary>
  /// Real erfc, computed on |x| and reflected at the end. Example: x = -1 is evaluated as erfc(1)
  /// by the series branch and returned as 2 - erfc(1).
  /// </summary>
  internal static double mcerfc(double x)
  {
    double num1 = System.Math.Abs(x);
    double num2 = num1 * num1;
    double num3;
    double result;
    double num4;
    if (num1 > 1.5)
    {
      num3 = 1.0;
      // The continued fraction is evaluated bottom-up and unrolled five levels per pass, covering
      // levels num5+3 down to num5-1. With num5 = 112, 107, ..., 2 this covers levels 115 down to
      // 1, and the loop ends at num5 = -3.
      int num5 = 112;
      do
      {
        num3 = (double)(num5 - 1) / ((double)(num5 / (((num5 + 1) / (((num5 + 2) / (((num5 + 3) / ((num3 + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0);
        num5 -= 5;
      }
      while (num5 + 3 > 0);
      // exp(-x^2)/sqrt(pi) divided by (x + fraction) gives erfc(|x|).
      num4 = System.Math.Exp(-num2) * 0.56418958354775628 * (1.0 / (num3 + num1));
    }
    else
    {
      // Series: erf(x) = (2/sqrt(pi)) exp(-x^2) times a sum whose terms are each the previous term
      // times 2x^2/(2k+1). For k = 1 that is x times 2x^2/3. Terms are added until the double sum
      // stops changing.
      num4 = num1;
      double num6 = num1;
      int num7 = 1;
      // At x = 0 the loop is skipped, the sum is 0 and the value is 1.
      if (0.0 != num1)
      {
        double num5;
        do
        {
          num5 = num4;
          num6 = num6 * 2.0 * num2 / (num7 * 2.0 + 1.0);
          num4 = num6 + num4;
          num7++;
        }
        while (num5 != num4);
      }
      num4 = 1.0 - System.Math.Exp(-num2) * 1.1283791670955126 * num4;
    }
    // Negative x and zero take 2 - value; at zero this still gives 2 - 1 = 1.
    if (x > 0.0)
      result = num4;
    else
      result = 2.0 - num4;
    return result;
  }

  /// <summary>
  /// Real erf on |x|, made odd at the end. It uses the same two methods as the double erfc
  /// overload, taking 1 - erfc in the large branch.
  /// </summary>
  internal static double mcerf(double x)
  {
    double num1 = System.Math.Abs(x);
    double num2 = num1 * num1;
    double num3;
    double result;
    double num4;
    if (num1 > 1.5)
    {
      num3 = 1.0;
      // Unrolled ten levels per pass: num5 = 112, 102, ..., 2 covers levels 120 down to 1, and the
      // loop ends at num5 = -8.
      int num5 = 112;
      do
      {
        num3 = (double)(num5 - 1) / ((double)(num5 / (((num5 + 1) / (((num5 + 2) / (((num5 + 3) / (((num5 + 4) / (((num5 + 5) / (((num5 + 6) / (((num5 + 7) / (((num5 + 8) / ((num3 + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0) + num1) * 2.0);
        num5 -= 10;
      }
      while (num5 + 8 > 0);
      num4 = 1.0 - System.Math.Exp(-num2) * 0.56418958354775628 * (1.0 / (num3 + num1));
    }
    else
    {
      num4 = num1;
      double num6 = num1;
      int num7 = 1;
      if (0.0 != num1)
      {
        double num5;
        do
        {
          num5 = num4;
          num6 = num6 * 2.0 * num2 / (num7 * 2.0 + 1.0);
          num4 = num6 + num4;
          num7++;
        }
        while (num5 != num4);
      }
      num4 = System.Math.Exp(-num2) * 1.1283791670955126 * num4;
    }
    // erf is odd, so negative x gets -value. Zero gives -0.0 because the series branch leaves 0.
    if (x > 0.0)
      result = num4;
    else
      result = -num4;
    return result;
  }

  /// <summary>
  /// Entry point for erf on a matrix. Only a single-column value is accepted, and the error code is
  /// 1U for the first argument.
  /// </summary>
  internal static Mcd.MatVal sy(Mcd.MatVal a)
  {
    if (a.Data.m_cols != 1)
      AppException.Raise("must be vector", 1U);
    return Module1.tc(a);
  }

  /// <summary>
  /// Same as sy but for erfc, forwarding to td.
  /// </summary>
  internal static Mcd.MatVal sz(Mcd.MatVal a)
  {
    if (a.Data.m_cols != 1)
      AppException.Raise("must be vector", 1U);
    return Module1.td(a);
  }

  /// <summary>
  /// Scalar erf that carries a dimension. m_dim is kept as is when it is the shared identity object
  /// and otherwise passed through Mcd.Dim.Id with 1U. An infinite part in the result raises a
  /// floating point error.
  /// </summary>
  internal static Mcd.NumVal ta(Mcd.NumVal a)
  {
    Mcd.NumVal numVal = new Mcd.NumVal();
    Mcd.NumVal num1 = numVal;
    Mcd.Dim dim1 = ((Mcd.DimVal) a).m_dim;
    Mcd.Dim dim2;
    if ((object) dim1 != (object) Mcd.Dim.identity)
      dim2 = Mcd.Dim.Id(dim1, 1U);
    else
      dim2 = dim1;
    ((Mcd.DimVal) num1).m_dim = dim2;
    Module1.mcerf(ref numVal.Data, ref a.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Dispatcher. Matrices with nested elements (HasPtrs) go to te and are returned without this
  /// method setting m_dim. Otherwise, a null imaginary array selects the real loop ti and any other
  /// array selects the complex loop tf. m_dim is then set on the freshly built result.
  /// </summary>
  internal static Mcd.MatVal tc(Mcd.MatVal mx)
  {
    if (mx.HasPtrs)
      return Module1.te(mx);
    Mcd.MatVal matVal1;
    Mcd.Dim dim1 = ((Mcd.DimVal) mx).m_dim;
    Mcd.Dim dim2;
    if ((object) dim1 != (object) Mcd.Dim.identity)
      dim2 = Mcd.Dim.Id(dim1, 1U);
    else
      dim2 = dim1;
    if (mx.m_iarr == null)
      matVal1 = Module1.ti(mx);
    else
      matVal1 = Module1.tf(mx);
    ((Mcd.DimVal) matVal1).m_dim = dim2;
    return matVal1;
  }

  /// <summary>
  /// erfc counterpart of tc: nested elements go to tg, real storage to tj and complex storage to
  /// th.
  /// </summary>
  internal static Mcd.MatVal td(Mcd.MatVal mx)
  {
    if (mx.HasPtrs)
      return Module1.tg(mx);
    Mcd.MatVal matVal1;
    Mcd.Dim dim1 = ((Mcd.DimVal) mx).m_dim;
    Mcd.Dim dim2;
    if ((object) dim1 != (object) Mcd.Dim.identity)
      dim2 = Mcd.Dim.Id(dim1, 1U);
    else
      dim2 = dim1;
    if (mx.m_iarr == null)
      matVal1 = Module1.tj(mx);
    else
      matVal1 = Module1.th(mx);
    ((Mcd.DimVal) matVal1).m_dim = dim2;
    return matVal1;
  }

  /// <summary>
  /// Walks a matrix of nested elements column by column. Scalars go to ta, single-column elements
  /// recurse through tc, and anything else raises.
  /// </summary>
  internal static Mcd.MatVal te(Mcd.MatVal x)
  {
    int rows = x.Data.m_rows;
    int num1 = x.Data.m_cols;
    Mcd.MatVal matVal = new Mcd.MatVal(rows, num1);
    int num2;
    for (int index1 = 0; index1 < num1; index1 = num2)
    {
      int num3;
      for (int index2 = 0; index2 < rows; index2 = num3)
      {
        object o = x.get___nd4735e3a265e16eee03f5971(index2, index1);
        if (o is Mcd.NumVal)
        {
          matVal.set___nd4735e3a265e16eee03f5971(index2, index1, (object) Module1.ta((Mcd.NumVal) o));
        }
        else
        {
          Mcd.MatVal mx = o as Mcd.MatVal;
          if (mx == null)
            AppException.Raise("must be a scalar or a vector", 1U);
          if (mx.Data.m_cols != 1)
            AppException.Raise("must be vector", 1U);
          matVal.set___nd4735e3a265e16eee03f5971(index2, index1, (object) Module1.tc(mx));
        }
        num3 = index2 + 1;
      }
      num2 = index1 + 1;
    }
    return matVal;
  }

  /// <summary>
  /// Complex elementwise erf over strided storage, writing to new packed arrays.
  /// </summary>
  internal static Mcd.MatVal tf(Mcd.MatVal x)
  {
    int rows1 = x.Data.m_rows;
    int num1 = x.Data.m_cols * rows1;
    double[] numArray1 = new double[num1];
    double[] numArray2 = (double[]) null;
    // num3 counts output elements, num4 is the output index where the current column ends, and
    // num5 is the storage index, which starts at m_offset.
    if (num1 != 0)
    {
      double[] numArray3 = x.m_rarr;
      double[] numArray4 = x.m_iarr;
      int num3 = 0;
      int num4 = rows1;
      int num5 = x.m_offset;
      Mcd.num_val numVal1 = new Mcd.num_val();
      Mcd.num_val numVal2 = new Mcd.num_val();
      while (true)
      {
        numVal1.rp = numArray3[num5];
        numVal1.ip = numArray4[num5];
        int num7 = num5 + 1;
        Module1.mcerf(ref numVal2, ref numVal1);
        if (double.IsInfinity(numVal2.ip) || double.IsInfinity(numVal2.rp))
          AppException.Raise("floating point error");
        numArray1[num3] = numVal2.rp;
        // The imaginary array is created only when a nonzero imaginary result appears, so a result
        // with every imaginary part zero is returned with a null imaginary array.
        if (numVal2.ip != 0.0)
        {
          if (numArray2 == null)
            numArray2 = new double[num1];
          numArray2[num3] = numVal2.ip;
        }
        num3 = num3 + 1;
        // At the end of a column, num5 jumps to the next column of storage whose leading dimension
        // is m_anr. Example: rows1 = 2, m_anr = 5 and m_offset = 0 read indices 0 and 1, then 5 -
        // 2 + 2 = 5 and 6, then 10 and 11.
        if (num3 >= num4)
        {
          if (num3 >= num1)
            break;
          num4 = rows1 + num4;
          num5 = x.Data.m_anr - rows1 + num7;
        }
        else
          num5 = num7;
      }
    }
    // Output is packed column-major with leading dimension rows1. Empty input gives empty arrays.
    return new Mcd.MatVal(numArray1, numArray2, rows1, x.Data.m_cols);
  }

  /// <summary>
  /// Same walk as te but for erfc: scalars go to tb and single-column elements recurse through td.
  /// </summary>
  internal static Mcd.MatVal tg(Mcd.MatVal x)
  {
    int rows = x.Data.m_rows;
    int num1 = x.Data.m_cols;
    Mcd.MatVal matVal = new Mcd.MatVal(rows, num1);
    int num2;
    for (int index1 = 0; index1 < num1; index1 = num2)
    {
      int num3;
      for (int index2 = 0; index2 < rows; index2 = num3)
      {
        object o = x.get___nd4735e3a265e16eee03f5971(index2, index1);
        if (o is Mcd.NumVal)
        {
          matVal.set___nd4735e3a265e16eee03f5971(index2, index1, (object) Module1.tb((Mcd.NumVal) o));
        }
        else
        {
          Mcd.MatVal mx = o as Mcd.MatVal;
          if (mx == null)
            AppException.Raise("must be a scalar or a vector", 1U);
          if (mx.Data.m_cols != 1)
            AppException.Raise("must be vector", 1U);
          matVal.set___nd4735e3a265e16eee03f5971(index2, index1, (object) Module1.td(mx));
        }
        num3 = index2 + 1;
      }
      num2 = index1 + 1;
    }
    return matVal;
  }

  /// <summary>
  /// Real-only erf loop with the same column stepping as tf and no imaginary output.
  /// </summary>
  internal static Mcd.MatVal ti(Mcd.MatVal x)
  {
    int rows1 = x.Data.m_rows;
    int num1 = x.Data.m_cols * rows1;
    double[] numArray = new double[num1];
    if (num1 != 0)
    {
      double[] rarr = x.m_rarr;
      int num3 = 0;
      int num4 = rows1;
      int num5 = x.m_offset;
      while (true)
      {
        double num6 = Module1.mcerf(rarr[num5]);
        int num7 = num5 + 1;
        if (double.IsInfinity(num6))
          AppException.Raise("floating point error");
        numArray[num3] = num6;
        num3 = num3 + 1;
        if (num3 >= num4)
        {
          if (num3 >= num1)
            break;
          num4 = rows1 + num4;
          num5 = x.Data.m_anr - rows1 + num7;
        }
        else
          num5 = num7;
      }
    }
    return new Mcd.MatVal(numArray, (double[]) null, rows1, x.Data.m_cols);
  }

  /// <summary>
  /// Real-only erfc loop with the same stepping as ti.
  /// </summary>
  internal static Mcd.MatVal tj(Mcd.MatVal x)
  {
    int rows1 = x.Data.m_rows;
    int num1 = x.Data.m_cols * rows1;
    double[] numArray = new double[num1];
    if (num1 != 0)
    {
      double[] rarr = x.m_rarr;
      int num3 = 0;
      int num4 = rows1;
      int num5 = x.m_offset;
      while (true)
      {
        double num6 = Module1.mcerfc(rarr[num5]);
        int num7 = num5 + 1;
        if (double.IsInfinity(num6))
          AppException.Raise("floating point error");
        numArray[num3] = num6;
        num3 = num3 + 1;
        if (num3 >= num4)
        {
          if (num3 >= num1)
            break;
          num4 = rows1 + num4;
          num5 = x.Data.m_anr - rows1 + num7;
        }
        else
          num5 = num7;
      }
    }
    return new Mcd.MatVal(numArray, (double[]) null, rows1, x.Data.m_cols);
  }

  /// <summary>
  /// 709.782712893384 is ln of the largest double, so a larger real part raises overflow before
  /// Math.Exp could return infinity. Complex input uses e^a(cos b + i sin b).
  /// </summary>
  internal static void mcexp(ref Mcd.num_val res, ref Mcd.num_val a)
  {
    if (a.rp > 709.782712893384)
      AppException.Raise("overflow", uint.MaxValue);
    if (a.ip == 0.0)
    {
      res.rp = System.Math.Exp(a.rp);
      res.ip = 0.0;
    }
    else
    {
      // An imaginary part larger than 1e12 in magnitude raises "significance lost" instead of
      // evaluating cos and sin.
      if (System.Math.Abs(a.ip) > 1000000000000.0)
        AppException.Raise("significance lost", uint.MaxValue);
      double num = System.Math.Exp(a.rp);
      res.rp = System.Math.Cos(a.ip) * num;
      res.ip = System.Math.Sin(a.ip) * num;
    }
  }

  /// <summary>
  /// Real exp with the same overflow guard as mcexp.
  /// </summary>
  internal static double tk(double y)
  {
    if (y > 709.782712893384)
      AppException.Raise("overflow", uint.MaxValue);
    return System.Math.Exp(y);
  }

  /// <summary>
  /// Entry point for exp on a matrix; only single-column values are accepted.
  /// </summary>
  internal static Mcd.MatVal tl(Mcd.MatVal a)
  {
    if (a.Data.m_cols != 1)
      AppException.Raise("must be vector", 1U);
    return Module1.tn(a);
  }

  /// <summary>
  /// Scalar exp, with m_dim handled as in ta.
  /// </summary>
  internal static Mcd.NumVal tm(Mcd.NumVal a)
  {
    Mcd.NumVal numVal = new Mcd.NumVal();
    Mcd.NumVal num1 = numVal;
    Mcd.Dim dim1 = ((Mcd.DimVal) a).m_dim;
    Mcd.Dim dim2;
    if ((object) dim1 != (object) Mcd.Dim.identity)
      dim2 = Mcd.Dim.Id(dim1, 1U);
    else
      dim2 = dim1;
    ((Mcd.DimVal) num1).m_dim = dim2;
    Module1.mcexp(ref numVal.Data, ref a.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Dispatcher for exp: nested elements go to to, real storage to tq and complex storage to tp,
  /// and then m_dim is set on the new result.
  /// </summary>
  internal static Mcd.MatVal tn(Mcd.MatVal mx)
  {
    if (mx.HasPtrs)
      return Module1.to(mx);
    Mcd.MatVal matVal1;
    Mcd.Dim dim1 = ((Mcd.DimVal) mx).m_dim;
    Mcd.Dim dim2;
    if ((object) dim1 != (object) Mcd.Dim.identity)
      dim2 = Mcd.Dim.Id(dim1, 1U);
    else
      dim2 = dim1;
    if (mx.m_iarr == null)
      matVal1 = Module1.tq(mx);
    else
      matVal1 = Module1.tp(mx);
    ((Mcd.DimVal) matVal1).m_dim = dim2;
    return matVal1;
  }

  /// <summary>
  /// Nested walk for exp: scalars go through tm and single-column elements recurse through tn.
  /// </summary>
  internal static Mcd.MatVal to(Mcd.MatVal x)
  {
    int rows = x.Data.m_rows;
    int num1 = x.Data.m_cols;
    Mcd.MatVal matVal = new Mcd.MatVal(rows, num1);
    int num2;
    for (int index1 = 0; index1 < num1; index1 = num2)
    {
      int num3;
      for (int index2 = 0; index2 < rows; index2 = num3)
      {
        object o = x.get___nd4735e3a265e16eee03f5971(index2, index1);
        if (o is Mcd.NumVal)
        {
          matVal.set___nd4735e3a265e16eee03f5971(index2, index1, (object) Module1.tm((Mcd.NumVal) o));
        }
        else
        {
          Mcd.MatVal mx = o as Mcd.MatVal;
          if (mx == null)
            AppException.Raise("must be a scalar or a vector", 1U);
          if (mx.Data.m_cols != 1)
            AppException.Raise("must be vector", 1U);
          matVal.set___nd4735e3a265e16eee03f5971(index2, index1, (object) Module1.tn(mx));
        }
        num3 = index2 + 1;
      }
      num2 = index1 + 1;
    }
    return matVal;
  }

  /// <summary>
  /// Complex elementwise exp through mcexp, with the lazy imaginary array and column stepping of
  /// tf.
  /// </summary>
  internal static Mcd.MatVal tp(Mcd.MatVal x)
  {
    int rows1 = x.Data.m_rows;
    int num1 = x.Data.m_cols * rows1;
    double[] numArray1 = new double[num1];
    double[] numArray2 = (double[]) null;
    if (num1 != 0)
    {
      double[] numArray3 = x.m_rarr;
      double[] numArray4 = x.m_iarr;
      int num3 = 0;
      int num4 = rows1;
      int num5 = x.m_offset;
      Mcd.num_val numVal1 = new Mcd.num_val();
      Mcd.num_val numVal2 = new Mcd.num_val();
      while (true)
      {
        numVal1.rp = numArray3[num5];
        numVal1.ip = numArray4[num5];
        int num7 = num5 + 1;
        Module1.mcexp(ref numVal2, ref numVal1);
        if (double.IsInfinity(numVal2.ip) || double.IsInfinity(numVal2.rp))
          AppException.Raise("floating point error");
        numArray1[num3] = numVal2.rp;
        if (numVal2.ip != 0.0)
        {
          if (numArray2 == null)
            numArray2 = new double[num1];
          numArray2[num3] = numVal2.ip;
        }
        num3 = num3 + 1;
        if (num3 >= num4)
        {
          if (num3 >= num1)
            break;
          num4 = rows1 + num4;
          num5 = x.Data.m_anr - rows1 + num7;
        }
        else
          num5 = num7;
      }
    }
    return new Mcd.MatVal(numArray1, numArray2, rows1, x.Data.m_cols);
  }

  /// <summary>
  /// Real elementwise exp through tk.
  /// </summary>
  internal static Mcd.MatVal tq(Mcd.MatVal x)
  {
    int rows1 = x.Data.m_rows;
    int num1 = x.Data.m_cols * rows1;
    double[] numArray = new double[num1];
    if (num1 != 0)
    {
      double[] rarr = x.m_rarr;
      int num3 = 0;
      int num4 = rows1;
      int num5 = x.m_offset;
      while (true)
      {
        double y = rarr[num5];
        double num6 = Module1.tk(y);
        int num7 = num5 + 1;
        if (double.IsInfinity(num6))
          AppException.Raise("floating point error");
        numArray[num3] = num6;
        num3 = num3 + 1;
        if (num3 >= num4)
        {
          if (num3 >= num1)
            break;
          num4 = rows1 + num4;
          num5 = x.Data.m_anr - rows1 + num7;
        }
        else
          num5 = num7;
      }
    }
    return new Mcd.MatVal(numArray, (double[]) null, rows1, x.Data.m_cols);
  }

  /// <summary>
  /// Factorial of a real near-integer. Complex input, negative values and values that ty marks as
  /// non-integer raise errors. Values above 170 raise overflow, since 171! exceeds the double
  /// range. Adding 1.5e-10 before Floor lets a near-integer just below n count as n, so
  /// 4.99999999999 becomes 5.
  /// </summary>
  internal static void mcfact(ref Mcd.num_val res, ref Mcd.num_val a)
  {
    double num1 = a.rp;
    if (a.ip != 0.0)
      AppException.Raise("must be real", 1U);
    if (num1 < 0.0 || Module1.ty(num1) == 1)
    {
      AppException.Raise("domain error", 1U);
    }
    else
    {
      if (num1 > 170.0)
        AppException.Raise("overflow", uint.MaxValue);
      res.rp = (double) Module1.arp((int) System.Math.Floor(num1 + 1.5E-10));
      res.ip = 0.0;
    }
  }

  /// <summary>
  /// Real factorial with the same domain checks as mcfact but without the 170 limit; its caller tx
  /// checks the result for infinity.
  /// </summary>
  internal static double tr(double y)
  {
    if (!(y < 0.0) && Module1.ty(y) != 1)
      return (double) Module1.arp((int) System.Math.Floor(y + 1.5E-10));
    AppException.Raise("domain error", 1U);
    return 0.0;
  }

  /// <summary>
  /// Entry point for factorial on a matrix; only single-column values are accepted.
  /// </summary>
  internal static Mcd.MatVal ts(Mcd.MatVal a)
  {
    if (a.Data.m_cols != 1)
      AppException.Raise("must be vector", 1U);
    return Module1.tu(a);
  }

  /// <summary>
  /// Scalar factorial, with m_dim handled as in ta.
  /// </summary>
  internal static Mcd.NumVal tt(Mcd.NumVal a)
  {
    Mcd.NumVal numVal = new Mcd.NumVal();
    Mcd.NumVal num1 = numVal;
    Mcd.Dim dim1 = ((Mcd.DimVal) a).m_dim;
    Mcd.Dim dim2;
    if ((object) dim1 != (object) Mcd.Dim.identity)
      dim2 = Mcd.Dim.Id(dim1, 1U);
    else
      dim2 = dim1;
    ((Mcd.DimVal) num1).m_dim = dim2;
    Module1.mcfact(ref numVal.Data, ref a.Data);
    if (double.IsInfinity(numVal.Data.ip) || double.IsInfinity(numVal.Data.rp))
      AppException.Raise("floating point error");
    return numVal;
  }

  /// <summary>
  /// Dispatcher for factorial: nested elements go to tv, real storage to tx and complex storage to
  /// tw.
  /// </summary>
  internal static Mcd.MatVal tu(Mcd.MatVal mx)
  {
    if (mx.HasPtrs)
      return Module1.tv(mx);
    Mcd.MatVal matVal1;
    Mcd.Dim dim1 = ((Mcd.DimVal) mx).m_dim;
    Mcd.Dim dim2;
    if ((object) dim1 != (object) Mcd.Dim.identity)
      dim2 = Mcd.Dim.Id(dim1, 1U);
    else
      dim2 = dim1;
    if (mx.m_iarr == null)
      matVal1 = Module1.tx(mx);
    else
      matVal1 = Module1.tw(mx);
    ((Mcd.DimVal) matVal1).m_dim = dim2;
    return matVal1;
  }

  /// <summary>
  /// Nested walk for factorial: scalars go through tt and single-column elements recurse through
  /// tu.
  /// </summary>
  internal static Mcd.MatVal tv(Mcd.MatVal x)
  {
    int rows = x.Data.m_rows;
    int num1 = x.Data.m_cols;
    Mcd.MatVal matVal = new Mcd.MatVal(rows, num1);
    int num2;
    for (int index1 = 0; index1 < num1; index1 = num2)
    {
      int num3;
      for (int index2 = 0; index2 < rows; index2 = num3)
      {
        object o = x.get___nd4735e3a265e16eee03f5971(index2, index1);
        if (o is Mcd.NumVal)
        {
          matVal.set___nd4735e3a265e16eee03f5971(index2, index1, (object) Module1.tt((Mcd.NumVal) o));
        }
        else
        {
          Mcd.MatVal mx = o as Mcd.MatVal;
          if (mx == null)
            AppException.Raise("must be a scalar or a vector", 1U);
          if (mx.Data.m_cols != 1)
            AppException.Raise("must be vector", 1U);
          matVal.set___nd4735e3a265e16eee03f5971(index2, index1, (object) Module1.tu(mx));
        }
        num3 = index2 + 1;
      }
      num2 = index1 + 1;
    }
    return matVal;
  }

  /// <summary>
  /// Complex-storage factorial. Each element goes through mcfact, so any element with a nonzero
  /// imaginary part raises "must be real".
  /// </summary>
  internal static Mcd.MatVal tw(Mcd.MatVal x)
  {
    int rows1 = x.Data.m_rows;
    int num1 = x.Data.m_cols * rows1;
    double[] numArray1 = new double[num1];
    double[] numArray2 = (double[]) null;
    if (num1 != 0)
    {
      double[] numArray3 = x.m_rarr;
      double[] numArray4 = x.m_iarr;
      int num3 = 0;
      int num4 = rows1;
      int num5 = x.m_offset;
      Mcd.num_val numVal1 = new Mcd.num_val();
      Mcd.num_val numVal2 = new Mcd.num_val();
      while (true)
      {
        numVal1.rp = numArray3[num5];
        numVal1.ip = numArray4[num5];
        int num7 = num5 + 1;
        Module1.mcfact(ref numVal2, ref numVal1);
        if (double.IsInfinity(numVal2.ip) || double.IsInfinity(numVal2.rp))
          AppException.Raise("floating point error");
        numArray1[num3] = numVal2.rp;
        if (numVal2.ip != 0.0)
        {
          if (numArray2 == null)
            numArray2 = new double[num1];
          numArray2[num3] = numVal2.ip;
        }
        num3 = num3 + 1;
        if (num3 >= num4)
        {
          if (num3 >= num1)
            break;
          num4 = rows1 + num4;
          num5 = x.Data.m_anr - rows1 + num7;
        }
        else
          num5 = num7;
      }
    }
    return new Mcd.MatVal(numArray1, numArray2, rows1, x.Data.m_cols);
  }

  /// <summary>
  /// Real elementwise factorial through tr.
  /// </summary>
  internal static Mcd.MatVal tx(Mcd.MatVal x)
  {
    int rows1 = x.Data.m_rows;
    int num1 = x.Data.m_cols * rows1;
    double[] numArray = new double[num1];
    if (num1 != 0)
    {
      double[] rarr = x.m_rarr;
      int num3 = 0;
      int num4 = rows1;
      int num5 = x.m_offset;
      while (true)
      {
        double y = rarr[num5];
        double num6 = Module1.tr(y);
        int num7 = num5 + 1;
        if (double.IsInfinity(num6))
          AppException.Raise("floating point error");
        numArray[num3] = num6;
        num3 = num3 + 1;
        if (num3 >= num4)
        {
          if (num3 >= num1)
            break;
          num4 = rows1 + num4;
          num5 = x.Data.m_anr - rows1 + num7;
        }
        else
          num5 = num7;
      }
    }
    return new Mcd.MatVal(numArray, (double[]) null, rows1, x.Data.m_cols);
  }

  /// <summary>
  /// Classifies a double: 2 above int.MaxValue, 3 below int.MinValue, 1 when not an integer, 0
  /// otherwise. A value within 1e-10 of an integer counts as an integer, except that any nonzero
  /// value with magnitude below 1 always gives 1.
  /// </summary>
  internal static int ty(double a)
  {
    if (a > 2147483647.0)
      return 2;
    if (a < -2147483648.0)
      return 3;
    // Math.Floor(a + 0.1) picks the integer just above a when a is slightly below it. Example:
    // 2.99999999999 floors to 3 at a distance of 1e-11, so it returns 0; 2.5 floors to 2 at a
    // distance of 0.5 and returns 1.
    if ((int) System.Math.Floor(System.Math.Abs(a)) == 0 && a != 0.0 || System.Math.Abs(a - System.Math.Floor(a + 0.1)) > 0.0000000001)
      return 1;
    else
      return 0;
  }

  /// <summary>
  /// Fuzzy floor applied to each part. If the value lies within |value| times machine epsilon
  /// (2.22e-16) of floor+1 it snaps up; otherwise, if it lies that close to floor-1, it snaps down.
  /// Example: 2.9999999999999996 has floor 2, a distance of 4.4e-16 to 3 and a tolerance of
  /// 6.7e-16, so it returns 3.
  /// </summary>
  internal static void mcfloorFuzzy(ref Mcd.num_val res, ref Mcd.num_val a)
  {
    double y = a.rp;
    double x1 = System.Math.Floor(y);
    double x2 = x1 + 1.0;
    double x3 = System.Math.Abs(y) * 2.220446049250313E-16;
    if (System.Math.Abs(x2 - y) < x3)
    {
      x1 = x2;
    }
    else
    {
      double x4 = x1 - 1.0;
      if (System.Math.Abs(x4 - y) < x3)
        x1 = x4;
    }
    res.rp = x1;
    double x5 = a.ip;
    double x6 = System.Math.Floor(x5);
    double x7 = x6 + 1.0;
    double x8 = System.Math.Abs(x5) * 2.220446049250313E-16;
    if (System.Math.Abs(x7 - x5) < x8)
    {
      x6 = x7;
    }
    else
    {
      double x4 = x6 - 1.0;
      if (System.Math.Abs(x4 - x5) < x8)
        x6 = x4;
    }
    res.ip = x6;
  }

  /// <summary>
  /// Uses plain Math.Floor on each part when RuntimeOptions.strict_comparisons is set, and the
  /// fuzzy floor otherwise.
  /// </summary>
  internal static void mcfloor(ref Mcd.num_val res, ref Mcd.num_val a)
  {
    if (Mcd.RuntimeOptions.strict_comparisons)
    {
      res.rp = System.Math.Floor(a.rp);
      res.ip = System.Math.Floor(a.ip);
    }
    else
      Module1.mcfloorFuzzy(ref res, ref a);
  }

  /// <summary>
  /// Strict floor to a multiple of |sig|; the sign of sig is ignored. For |sig| &lt; 1 it
  /// multiplies by the reciprocal rather than dividing by sig. Example: r = 0.37 with sig = 0.1
  /// gives Floor(3.7)/10 = 0.3; r = 7 with sig = -3 gives Floor(7/3)*3 = 6.
  /// </summary>
  internal static double mcFloor(double r, double sig)
  {
    if (sig == 0.0)
      AppException.Raise("must be nonzero", 2U);
    double num = System.Math.Abs(sig);
    double x1;
    if (num < 1.0)
    {
      double x2 = 1.0 / num;
      x1 = System.Math.Floor(x2 * r) / x2;
    }
    else
    {
      x1 = System.Math.Floor(r / num) * num;
    }
    return x1;
  }

  /// <summary>
  /// Fuzzy floor to a multiple of |sig|. r is first nudged up by a relative machine epsilon (times
  /// 1 - eps when negative, 1 + eps otherwise), so values a rounding error below a multiple land on
  /// it. C# % keeps the sign of the dividend, so a negative remainder is shifted into [0, center).
  /// Example: r = -7 with sig = 3 gives a remainder near -1, shifted to near 2, and the result is
  /// -9.
  /// </summary>
  internal static double mcFloorFuzzy(double r, double sig)
  {
    double center = System.Math.Abs(sig);
    double num = r < 0.0 ? 0.9999999999999998 : 1.0000000000000002;
    double x = num * r;
    double wrap = x % center;
    if (wrap < 0.0)
      wrap = wrap + center;
    return x - wrap;
  }

  /// <summary>
  /// Complex fuzzy floor. b must be real and nonzero (code 2U for the second argument); then each
  /// part of a is floored to a multiple of b.rp.
  /// </summary>
  internal static void mcFloorFuzzy(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b)
  {
    if (b.ip != 0.0)
      AppException.Raise("must be real", 2U);
    if (b.rp == 0.0)
      AppException.Raise("must be nonzero", 2U);
    res.rp = Module1.mcFloorFuzzy(a.rp, b.rp);
    res.ip = Module1.mcFloorFuzzy(a.ip, b.rp);
  }

  /// <summary>
  /// Strict counterpart that applies mcFloor to each part.
  /// </summary>
  internal static void mcFloorStrict(ref Mcd.num_val res, ref Mcd.num_val a, ref Mcd.num_val b)
  {
    if (b.ip != 0.0)
      AppException.Raise("must be real", 2U);
    if (b.rp == 0.0)
      AppException.Raise("must be nonzero", 2U);
    res.rp = Module1.mcFloor(a.rp, b.rp);
    res.ip = Module1.mcFloor(a.ip, b.rp);
  }

  /// <summary>
  /// Real version of one component of mcfloorFuzzy.
  /// </summary>
  internal static double tz(double y)
  {
    double x1 = System.Math.Floor(y);
    double x2 = x1 + 1.0;
    double x3 = System.Math.Abs(y) * 2.220446049250313E-16;
    if (System.Math.Abs(x2 - y) < x3)
    {
      x1 = x2;
    }
    else
    {
      double x4 = x1 - 1.0;
      if (System.Math.Abs(x4 - y) < x3)
        x1 = x4;
    }
    return x1;
  }

  /// <summary>
  /// Same computation as mcFloorFuzzy(double, double), with x as the value and y as the step.
  /// </summary>
  internal static double ua(double x, double y)
  {
    double num1 = System.Math.Abs(y);
    double num2 = x < 0.0 ? 0.9999999999999998 : 1.0000000000000002;
    double x1 = num2 * x;
    double wrap = x1 % num1;
    if (wrap < 0.0)
      wrap = wrap + num1;
    return x1 - wrap;
  }

  /// <summary>
  /// Checks that the argument has a single column and forwards it to ur.
  /// </summary>
  internal static Mcd.MatVal ub(Mcd.MatVal a)
  {
    if (a.Data.m_cols != 1)
      AppException.Raise("must be vector", 1U);
    return Module1.ur(a);
  }

  /// <summary>
  /// Checks that the matrix first argument has a single column and forwards both arguments to us in
  /// the same order.
  /// </summary>
  internal static Mcd.MatVal uc(Mcd.MatVal a, Mcd.NumVal b)
  {
    if (a.Data.m_cols != 1)
      AppException.Raise("must be vector", 1U);
    return Module1.us(a, b);
  }

  /// <summary>
  /// Here the matrix is the second argument, so the check reports code 2U, and ut receives the
  /// matrix first and the scalar second.
  /// </summary>
  internal static Mcd.MatVal ud(Mcd.NumVal a, Mcd.MatVal b)
  {
    if (b.Data.m_cols != 1)
      AppException.Raise("must be vector", 2U);
    return Module1.ut(b, a);
  }

  /// <summary>
  /// Checks that the argument has a single column and forwards it to uv.
  /// </summary>
  internal static Mcd.MatVal ue(Mcd.MatVal a)
  {
    if (a.Data.m_cols != 1)
      AppException.Raise("must be vector", 1U);
    return Module1.uv(a);
  }

  /// <summary>
  /// Checks that the matrix first argument has a single column and forwards both arguments to uw in
  /// the same order.
  /// </summary>
  internal static Mcd.MatVal uf(Mcd.MatVal a, Mcd.NumVal b)
  {
    if (a.Data.m_cols != 1)
      AppException.Raise("must be vector", 1U);
    return Module1.uw(a, b);
  }

  /// <summary>
  /// The matrix is the second argument, so the check uses 2U, and ux receives the matrix first and
  /// the scalar second.
  /// </summary>
  internal static Mcd.MatVal ug(Mcd.NumVal a, Mcd.MatVal b)
  {
    if (b.Data.m_cols != 1)
      AppException.Raise("must be vector", 2U);
    return Module1.ux(b, a);
  }
}
