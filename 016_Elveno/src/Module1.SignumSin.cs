/*
 * Computes two families of elementwise operations on the program's numeric values: a two-operand
 * operation built on mcsignum, and the one-operand sine and sinc. Each family has a scalar routine
 * on NumVal, entry points that require column vectors, and dispatchers that pick a real or complex
 * array kernel for flat matrices. Matrices whose cells hold nested values (HasPtrs) go instead to
 * cellwise walkers, which call back into the scalar or vector routines for each cell and so
 * recurse through any depth of nesting. Flat sine and sinc kernels read column-major storage
 * through m_offset and the stride m_anr and write a packed result. The dimension (m_dim) is worked
 * out separately through Dim.Id and attached to the result last.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using Mcd;
using Mpl;
using Mpl.Run;
internal partial class Module1
{
  /// <summary>
  /// Combines a matrix a with a scalar b. Nested matrices go to ahe. Otherwise b's dimension is
  /// passed to Dim.Id with 1, and the result dimension is a's own when it is identity, else
  /// Dim.Id(a's dimension, 2). A kernel is then chosen by whether a has an imaginary array and
  /// whether b's imaginary part is zero.
  /// </summary>
  static internal MatVal agy(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
    {
      return ahe(a, b);
    }
    MatVal result;
    Dim bDim, aDim, resultDim;
    bDim = b.m_dim;
    aDim = a.m_dim;
    if (bDim != Dim.identity)
    {
      // The value returned by Dim.Id here is discarded; only the call itself is made.
      Dim.Id(bDim, 1U);
    }
    if (aDim == Dim.identity)
    {
      resultDim = aDim;
    }
    else
    {
      resultDim = Dim.Id(aDim, 2U);
    }
    // A null m_iarr marks a purely real matrix. Only the scalar's imaginary part chooses between
    // ahn and ahf, and a complex a always goes to ahg, whatever b is.
    if (a.m_iarr == null)
    {
      MatVal realResult;
      if (b.Data.ip == 0.0)
      {
        realResult = ahn(a, ref b.Data);
      }
      else
      {
        realResult = ahf(a, ref b.Data);
      }
      result = realResult;
    }
    else
    {
      result = ahg(a, ref b.Data);
    }
    // The dimension is attached after the kernel returns, so the kernels deal only with the
    // numbers.
    result.m_dim = resultDim;
    return result;
  }
  /// <summary>
  /// Matrix-matrix form with the dimension roles reversed from agy: a's dimension is checked with
  /// 1, and b's supplies the result. The four flat kernels cover the real and complex combinations
  /// of a and b. If either operand holds nested values, the cellwise walker ahh is used instead.
  /// </summary>
  static internal MatVal agz(MatVal a, MatVal b)
  {
    if (!a.HasPtrs && !b.HasPtrs)
    {
      MatVal result;
      Dim bDim, aDim, resultDim;
      bDim = b.m_dim;
      aDim = a.m_dim;
      if (aDim != Dim.identity)
      {
        Dim.Id(aDim, 1U);
      }
      if (bDim == Dim.identity)
      {
        resultDim = bDim;
      }
      else
      {
        resultDim = Dim.Id(bDim, 2U);
      }
      if (a.m_iarr == null)
      {
        MatVal realResult;
        if (b.m_iarr == null)
        {
          realResult = ahl(a, b);
        }
        else
        {
          realResult = ahi(a, b);
        }
        result = realResult;
      }
      else
      {
        MatVal complexResult;
        if (b.m_iarr == null)
        {
          complexResult = ahj(a, b);
        }
        else
        {
          complexResult = ahk(a, b);
        }
        result = complexResult;
      }
      result.m_dim = resultDim;
      return result;
    }
    return ahh(a, b);
  }
  /// <summary>
  /// Dimension rule used by ahs. b is passed to Dim.Id with 1 unless it is identity. The result is
  /// a itself when a is identity, otherwise Dim.Id(a, 2). Example: two identity dimensions give
  /// identity with no Dim.Id call.
  /// </summary>
  static internal Dim aha(Dim a, Dim b)
  {
    if (b != Dim.identity)
    {
      Dim.Id(b, 1U);
    }
    Dim result;
    if (a == Dim.identity)
    {
      result = a;
    }
    else
    {
      result = Dim.Id(a, 2U);
    }
    return result;
  }
  /// <summary>
  /// Walks a nested matrix column by column, with rows as the inner loop. Scalar cells are combined
  /// with b by agt and matrix cells by agu, and each item is stored at the same position in a new
  /// matrix of a's shape. A cell that is neither NumVal nor MatVal raises "must be a scalar or a
  /// vector".
  /// </summary>
  static internal MatVal ahb(MatVal a, NumVal b)
  {
    int row, col;
    object item;
    object element;
    NumVal numElement, numB;
    MatVal matElement, matB;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    // With zero rows or zero columns the guards skip both loops, and an empty matrix of a's shape
    // is returned.
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            element = a.get___nd4735e3a265e16eee03f5971(row, col);
            numElement = element as NumVal;
            if (numElement != null)
            {
              numB = b as NumVal;
              if (numB != null)
              {
                item = agt(numElement, numB);
              }
              else
              {
                matB = (object)b as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 2U);
                  return result;
                }
                item = agv(matB, numElement);
              }
            }
            else
            {
              matElement = element as MatVal;
              if (matElement == null)
              {
                AppException.Raise("must be a scalar or a vector", 1U);
                return result;
              }
              numB = b as NumVal;
              if (numB != null)
              {
                item = agu(matElement, numB);
              }
              else
              {
                matB = (object)b as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 2U);
                  return result;
                }
                item = agw(matElement, matB);
              }
            }
            result.set___nd4735e3a265e16eee03f5971(row, col, item);
            row = row + 1;
          } while (row < rows);
        }
        col = col + 1;
      } while (col < cols);
    }
    return result;
  }
  /// <summary>
  /// Cellwise walker used by agy for nested matrices. Each scalar cell goes through aho with the
  /// same b, and each matrix cell through agv.
  /// </summary>
  static internal MatVal ahe(MatVal a, NumVal b)
  {
    int row, col;
    object item;
    object element;
    NumVal numElement, numB;
    MatVal matElement, matB;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            element = a.get___nd4735e3a265e16eee03f5971(row, col);
            numElement = element as NumVal;
            if (numElement != null)
            {
              numB = b as NumVal;
              if (numB != null)
              {
                item = aho(numElement, numB);
              }
              else
              {
                matB = (object)b as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 1U);
                  return result;
                }
                if (matB.Data.m_cols != 1)
                {
                  AppException.Raise("must be vector", 2U);
                  return result;
                }
                item = ahr(matB, numElement);
              }
            }
            else
            {
              matElement = element as MatVal;
              if (matElement == null)
              {
                AppException.Raise("must be a scalar or a vector", 2U);
                return result;
              }
              numB = b as NumVal;
              if (numB != null)
              {
                item = agv(matElement, numB);
              }
              else
              {
                matB = (object)b as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 1U);
                  return result;
                }
                item = ahq(matElement, matB);
              }
            }
            result.set___nd4735e3a265e16eee03f5971(row, col, item);
            row = row + 1;
          } while (row < rows);
        }
        col = col + 1;
      } while (col < cols);
    }
    return result;
  }
  /// <summary>
  /// Pairs a and b cell by cell at the same (row, col), looping over a's shape, so b must cover at
  /// least that shape. Two scalars use agt. A scalar with a matrix requires the matrix to be one
  /// column, then calls agy or agx with the matrix first. Two matrices go to agw.
  /// </summary>
  static internal MatVal ahh(MatVal a, MatVal b)
  {
    int row, col;
    object item;
    object aElement, bElement;
    NumVal numA, numB;
    MatVal matA, matB;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            bElement = b.get___nd4735e3a265e16eee03f5971(row, col);
            aElement = a.get___nd4735e3a265e16eee03f5971(row, col);
            numA = aElement as NumVal;
            if (numA != null)
            {
              numB = bElement as NumVal;
              if (numB != null)
              {
                item = agt(numA, numB);
              }
              else
              {
                matB = bElement as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 2U);
                  return result;
                }
                if (matB.Data.m_cols != 1)
                {
                  AppException.Raise("must be vector", 2U);
                  return result;
                }
                item = agy(matB, numA);
              }
            }
            else
            {
              matA = aElement as MatVal;
              if (matA == null)
              {
                AppException.Raise("must be a scalar or a vector", 1U);
                return result;
              }
              numB = bElement as NumVal;
              if (numB != null)
              {
                if (matA.Data.m_cols != 1)
                {
                  AppException.Raise("must be vector", 1U);
                  return result;
                }
                item = agx(matA, numB);
              }
              else
              {
                matB = bElement as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 2U);
                  return result;
                }
                item = agw(matA, matB);
              }
            }
            result.set___nd4735e3a265e16eee03f5971(row, col, item);
            row = row + 1;
          } while (row < rows);
        }
        col = col + 1;
      } while (col < cols);
    }
    return result;
  }
  /// <summary>
  /// Scalar form in which b's dimension is checked and a's becomes the result dimension, and
  /// mcsignum receives b before a. aib is the mirror, with both the dimension roles and the operand
  /// order swapped.
  /// </summary>
  static internal NumVal aho(NumVal a, NumVal b)
  {
    NumVal result = new NumVal();
    uint overflow;
    Dim bDim, aDim, resultDim;
    bDim = b.m_dim;
    aDim = a.m_dim;
    if (bDim != Dim.identity)
    {
      Dim.Id(bDim, 1U);
    }
    if (aDim == Dim.identity)
    {
      resultDim = aDim;
    }
    else
    {
      resultDim = Dim.Id(aDim, 2U);
    }
    result.m_dim = resultDim;
    // mcsignum writes its value into result.Data through the first ref argument.
    mcsignum(ref result.Data, ref b.Data, ref a.Data);
    // Convert.ToUInt32 turns each IsInfinity flag into 0 or 1 so that the two can be OR-ed. An
    // infinite real or imaginary part makes overflow nonzero and raises "floating point error".
    overflow = (uint)(System.Convert.ToUInt32(double.IsInfinity(result.Data.ip)))
            | (uint)(System.Convert.ToUInt32(double.IsInfinity(result.Data.rp)));
    if (overflow != 0)
    {
      AppException.Raise("floating point error");
    }
    return result;
  }
  /// <summary>
  /// Requires a to be a single column (m_cols 1), passing 2 to Raise, then defers to ahr.
  /// </summary>
  static internal MatVal ahp(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1)
    {
      AppException.Raise("must be vector", 2U);
    }
    return ahr(a, b);
  }
  /// <summary>
  /// Requires both operands to be columns with equal row counts before calling ahs. 1 goes with the
  /// check on a, 2 with the check on b, and uint.MaxValue with the shared size check. Example: a
  /// 3x1 and a 4x1 pass both column checks but fail the size check.
  /// </summary>
  static internal MatVal ahq(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
    {
      AppException.Raise("must be vector", 1U);
    }
    if (b.Data.m_cols != 1)
    {
      AppException.Raise("must be vector", 2U);
    }
    if (a.Data.m_rows != b.Data.m_rows)
    {
      AppException.Raise("array size mismatch", uint.MaxValue);
    }
    return ahs(a, b);
  }
  /// <summary>
  /// Mirror of agy: a's dimension is checked with 1 and b's supplies the result dimension. ahm
  /// handles a real a with a real b, ahu a real a with a complex b, and ahv a complex a. Nested a
  /// goes to aht.
  /// </summary>
  static internal MatVal ahr(MatVal a, NumVal b)
  {
    if (a.HasPtrs)
    {
      return aht(a, b);
    }
    MatVal result;
    Dim bDim, aDim, resultDim;
    bDim = b.m_dim;
    aDim = a.m_dim;
    if (aDim != Dim.identity)
    {
      Dim.Id(aDim, 1U);
    }
    if (bDim == Dim.identity)
    {
      resultDim = bDim;
    }
    else
    {
      resultDim = Dim.Id(bDim, 2U);
    }
    if (a.m_iarr == null)
    {
      MatVal realResult;
      if (b.Data.ip == 0.0)
      {
        realResult = ahm(a, ref b.Data);
      }
      else
      {
        realResult = ahu(a, ref b.Data);
      }
      result = realResult;
    }
    else
    {
      result = ahv(a, ref b.Data);
    }
    result.m_dim = resultDim;
    return result;
  }
  /// <summary>
  /// Flat matrix-matrix dispatcher reached after ahq's checks. The dimension comes from aha(a, b).
  /// aia, ahx, ahy or ahz is picked by which operands carry imaginary arrays, and ahw is used when
  /// either operand holds nested values.
  /// </summary>
  static internal MatVal ahs(MatVal a, MatVal b)
  {
    if (!a.HasPtrs && !b.HasPtrs)
    {
      MatVal result;
      Dim resultDim;
      resultDim = aha(a.m_dim, b.m_dim);
      if (a.m_iarr == null)
      {
        MatVal realResult;
        if (b.m_iarr == null)
        {
          realResult = aia(a, b);
        }
        else
        {
          realResult = ahx(a, b);
        }
        result = realResult;
      }
      else
      {
        MatVal complexResult;
        if (b.m_iarr == null)
        {
          complexResult = ahy(a, b);
        }
        else
        {
          complexResult = ahz(a, b);
        }
        result = complexResult;
      }
      result.m_dim = resultDim;
      return result;
    }
    return ahw(a, b);
  }
  /// <summary>
  /// Cellwise walker for ahr. Scalar cells are combined with b through aib, and matrix cells
  /// through ahp, which requires each nested matrix to be a column.
  /// </summary>
  static internal MatVal aht(MatVal a, NumVal b)
  {
    int row, col;
    object item;
    object element;
    NumVal numElement, numB;
    MatVal matElement, matB;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            element = a.get___nd4735e3a265e16eee03f5971(row, col);
            numElement = element as NumVal;
            if (numElement != null)
            {
              numB = b as NumVal;
              if (numB != null)
              {
                item = aib(numElement, numB);
              }
              else
              {
                matB = (object)b as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 1U);
                  return result;
                }
                item = agv(matB, numElement);
              }
            }
            else
            {
              matElement = element as MatVal;
              if (matElement == null)
              {
                AppException.Raise("must be a scalar or a vector", 2U);
                return result;
              }
              numB = b as NumVal;
              if (numB != null)
              {
                item = ahp(matElement, numB);
              }
              else
              {
                matB = (object)b as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 1U);
                  return result;
                }
                item = aic(matElement, matB);
              }
            }
            result.set___nd4735e3a265e16eee03f5971(row, col, item);
            row = row + 1;
          } while (row < rows);
        }
        col = col + 1;
      } while (col < cols);
    }
    return result;
  }
  /// <summary>
  /// Cellwise walker for ahs over a's shape. Two scalars use aho, a scalar in a with a matrix in b
  /// uses ahp(matB, numA), and the reverse uses agv. Two matrices go back through ahq, so column
  /// and size checks repeat at every level of nesting.
  /// </summary>
  static internal MatVal ahw(MatVal a, MatVal b)
  {
    int row, col;
    object item;
    object aElement, bElement;
    NumVal numA, numB;
    MatVal matA, matB;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            bElement = b.get___nd4735e3a265e16eee03f5971(row, col);
            aElement = a.get___nd4735e3a265e16eee03f5971(row, col);
            numA = aElement as NumVal;
            if (numA != null)
            {
              numB = bElement as NumVal;
              if (numB != null)
              {
                item = aho(numA, numB);
              }
              else
              {
                matB = bElement as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 1U);
                  return result;
                }
                item = ahp(matB, numA);
              }
            }
            else
            {
              matA = aElement as MatVal;
              if (matA == null)
              {
                AppException.Raise("must be a scalar or a vector", 2U);
                return result;
              }
              numB = bElement as NumVal;
              if (numB != null)
              {
                item = agv(matA, numB);
              }
              else
              {
                matB = bElement as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 1U);
                  return result;
                }
                item = ahq(matA, matB);
              }
            }
            result.set___nd4735e3a265e16eee03f5971(row, col, item);
            row = row + 1;
          } while (row < rows);
        }
        col = col + 1;
      } while (col < cols);
    }
    return result;
  }
  /// <summary>
  /// Scalar routine used by aht and aie. a's dimension is checked and b's becomes the result
  /// dimension, mcsignum receives a then b, and an infinite part raises "floating point error".
  /// </summary>
  static internal NumVal aib(NumVal a, NumVal b)
  {
    NumVal result = new NumVal();
    uint overflow;
    Dim bDim, aDim, resultDim;
    bDim = b.m_dim;
    aDim = a.m_dim;
    if (aDim != Dim.identity)
    {
      Dim.Id(aDim, 1U);
    }
    if (bDim == Dim.identity)
    {
      resultDim = bDim;
    }
    else
    {
      resultDim = Dim.Id(bDim, 2U);
    }
    result.m_dim = resultDim;
    mcsignum(ref result.Data, ref a.Data, ref b.Data);
    overflow = (uint)(System.Convert.ToUInt32(double.IsInfinity(result.Data.ip)))
            | (uint)(System.Convert.ToUInt32(double.IsInfinity(result.Data.rp)));
    if (overflow != 0)
    {
      AppException.Raise("floating point error");
    }
    return result;
  }
  /// <summary>
  /// Applies the same column and row-count checks as ahq, then calls aid.
  /// </summary>
  static internal MatVal aic(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
    {
      AppException.Raise("must be vector", 1U);
    }
    if (b.Data.m_cols != 1)
    {
      AppException.Raise("must be vector", 2U);
    }
    if (a.Data.m_rows != b.Data.m_rows)
    {
      AppException.Raise("array size mismatch", uint.MaxValue);
    }
    return aid(a, b);
  }
  /// <summary>
  /// Flat dispatcher for aic. a's dimension is checked and b's is used for the result. The
  /// real-real case shares ahl with agz, the other combinations use aif, aig or aih, and nested
  /// operands go to aie.
  /// </summary>
  static internal MatVal aid(MatVal a, MatVal b)
  {
    if (!a.HasPtrs && !b.HasPtrs)
    {
      MatVal result;
      Dim bDim, aDim, resultDim;
      bDim = b.m_dim;
      aDim = a.m_dim;
      if (aDim != Dim.identity)
      {
        Dim.Id(aDim, 1U);
      }
      if (bDim == Dim.identity)
      {
        resultDim = bDim;
      }
      else
      {
        resultDim = Dim.Id(bDim, 2U);
      }
      if (a.m_iarr == null)
      {
        MatVal realResult;
        if (b.m_iarr == null)
        {
          realResult = ahl(a, b);
        }
        else
        {
          realResult = aif(a, b);
        }
        result = realResult;
      }
      else
      {
        MatVal complexResult;
        if (b.m_iarr == null)
        {
          complexResult = aig(a, b);
        }
        else
        {
          complexResult = aih(a, b);
        }
        result = complexResult;
      }
      result.m_dim = resultDim;
      return result;
    }
    return aie(a, b);
  }
  /// <summary>
  /// Cellwise walker for aid. Scalars pair through aib. A scalar with a matrix requires the matrix
  /// to be a column, then calls agy or ahr with the matrix first. Two matrices recurse through aic.
  /// </summary>
  static internal MatVal aie(MatVal a, MatVal b)
  {
    int row, col;
    object item;
    object aElement, bElement;
    NumVal numA, numB;
    MatVal matA, matB;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            bElement = b.get___nd4735e3a265e16eee03f5971(row, col);
            aElement = a.get___nd4735e3a265e16eee03f5971(row, col);
            numA = aElement as NumVal;
            if (numA != null)
            {
              numB = bElement as NumVal;
              if (numB != null)
              {
                item = aib(numA, numB);
              }
              else
              {
                matB = bElement as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 1U);
                  return result;
                }
                if (matB.Data.m_cols != 1)
                {
                  AppException.Raise("must be vector", 2U);
                  return result;
                }
                item = agy(matB, numA);
              }
            }
            else
            {
              matA = aElement as MatVal;
              if (matA == null)
              {
                AppException.Raise("must be a scalar or a vector", 2U);
                return result;
              }
              numB = bElement as NumVal;
              if (numB != null)
              {
                if (matA.Data.m_cols != 1)
                {
                  AppException.Raise("must be vector", 2U);
                  return result;
                }
                item = ahr(matA, numB);
              }
              else
              {
                matB = bElement as MatVal;
                if (matB == null)
                {
                  AppException.Raise("must be a scalar or a vector", 1U);
                  return result;
                }
                item = aic(matA, matB);
              }
            }
            result.set___nd4735e3a265e16eee03f5971(row, col, item);
            row = row + 1;
          } while (row < rows);
        }
        col = col + 1;
      } while (col < cols);
    }
    return result;
  }
  /// <summary>
  /// Complex sine written into r. A real part above 1e12 in magnitude raises "significance lost"
  /// before any work; the imaginary part has no such bound.
  /// </summary>
  static internal void mcsin(ref num_val r, ref num_val a)
  {
    if (System.Math.Abs(a.rp) > 1E+12)
    {
      AppException.Raise("significance lost", uint.MaxValue);
    }
    // Real input uses Math.Sin and clears the imaginary part, e.g. 0.5 gives 0.4794 + 0i.
    if (a.ip == 0.0)
    {
      r.rp = System.Math.Sin(a.rp);
      r.ip = 0.0;
      return;
    }
    // Purely imaginary input uses sin(iy) = i·sinh(y), e.g. 0 + 1i gives 0 + 1.1752i.
    if (a.rp == 0.0)
    {
      r.ip = sinh(a.ip);
      r.rp = 0.0;
      return;
    }
    // General case from sin(x + iy) = sin x·cosh y + i·cos x·sinh y. Example: x = 1, y = 1 gives
    // 0.8415·1.5431 ≈ 1.2985 real and 1.1752·0.5403 ≈ 0.6350 imaginary.
    r.rp = cosh(a.ip) * System.Math.Sin(a.rp);
    r.ip = sinh(a.ip) * System.Math.Cos(a.rp);
  }
  /// <summary>
  /// Real-only sine with the same 1e12 bound as mcsin; aio calls it for each element.
  /// </summary>
  static internal double aii(double y)
  {
    if (System.Math.Abs(y) > 1E+12)
    {
      AppException.Raise("significance lost", uint.MaxValue);
    }
    return System.Math.Sin(y);
  }
  /// <summary>
  /// Entry for the sine of a matrix: a must be a single column before ail runs.
  /// </summary>
  static internal MatVal aij(MatVal a)
  {
    if (a.Data.m_cols != 1)
    {
      AppException.Raise("must be vector", 1U);
    }
    return ail(a);
  }
  /// <summary>
  /// Scalar sine. The result keeps an identity dimension, or otherwise gets Dim.Id(dimension, 1);
  /// mcsin then fills the value, and an infinite part raises "floating point error".
  /// </summary>
  static internal NumVal aik(NumVal a)
  {
    NumVal result = new NumVal();
    uint overflow;
    Dim aDim, resultDim;
    aDim = a.m_dim;
    if (aDim == Dim.identity)
    {
      resultDim = aDim;
    }
    else
    {
      resultDim = Dim.Id(aDim, 1U);
    }
    result.m_dim = resultDim;
    mcsin(ref result.Data, ref a.Data);
    overflow = (uint)(System.Convert.ToUInt32(double.IsInfinity(result.Data.ip)))
            | (uint)(System.Convert.ToUInt32(double.IsInfinity(result.Data.rp)));
    if (overflow != 0)
    {
      AppException.Raise("floating point error");
    }
    return result;
  }
  /// <summary>
  /// Chooses the sine path: nested cells go to aim, a real matrix to aio and a complex one to ain.
  /// The dimension, derived as in aik, is attached to the result afterwards.
  /// </summary>
  static internal MatVal ail(MatVal mx)
  {
    if (mx.HasPtrs)
    {
      return aim(mx);
    }
    MatVal result;
    Dim sourceDim, resultDim;
    sourceDim = mx.m_dim;
    if (sourceDim == Dim.identity)
    {
      resultDim = sourceDim;
    }
    else
    {
      resultDim = Dim.Id(sourceDim, 1U);
    }
    if (mx.m_iarr == null)
    {
      result = aio(mx);
    }
    else
    {
      result = ain(mx);
    }
    result.m_dim = resultDim;
    return result;
  }
  /// <summary>
  /// Cellwise sine over nested values. Scalar cells go through aik. Matrix cells must be columns
  /// and recurse through ail, which comes back here for deeper nesting.
  /// </summary>
  static internal MatVal aim(MatVal x)
  {
    int row, col;
    object item;
    MatVal matElement;
    NumVal numElement;
    object element;
    int rows, cols;
    rows = x.Data.m_rows;
    cols = x.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            element = x.get___nd4735e3a265e16eee03f5971(row, col);
            numElement = element as NumVal;
            if (numElement != null)
            {
              item = aik(numElement);
            }
            else
            {
              matElement = element as MatVal;
              if (matElement == null)
              {
                AppException.Raise("must be a scalar or a vector", 1U);
                return result;
              }
              if (matElement.Data.m_cols != 1)
              {
                AppException.Raise("must be vector", 1U);
                return result;
              }
              item = ail(matElement);
            }
            result.set___nd4735e3a265e16eee03f5971(row, col, item);
            row = row + 1;
          } while (row < rows);
        }
        col = col + 1;
      } while (col < cols);
    }
    return result;
  }
  /// <summary>
  /// Complex sine kernel. It reads column-major storage starting at m_offset with the column stride
  /// m_anr and writes a packed rows×cols result. The imaginary array is created only when some
  /// output has a nonzero imaginary part, so an all-real outcome returns with a null imaginary
  /// array, like a real matrix.
  /// </summary>
  static internal MatVal ain(MatVal x)
  {
    int target, columnEnd, source;
    double[] imagParts;
    double[] sourceReal, sourceImag;
    int rows, count;
    rows = x.Data.m_rows;
    count = x.Data.m_cols * rows;
    double[] realParts = new double[count];
    imagParts = null;
    // Zero rows or zero columns skip the loop and return an empty matrix with no imaginary array.
    if (count != 0)
    {
      uint overflow;
      sourceReal = x.m_rarr;
      sourceImag = x.m_iarr;
      target = 0;
      columnEnd = rows;
      source = x.m_offset;
      num_val sinValue = default(num_val);
      num_val value = default(num_val);
      do
      {
        value.rp = sourceReal[source];
        value.ip = sourceImag[source];
        // source advances before the call, so the column-end jump below starts from the element
        // after the last one read.
        source = source + 1;
        mcsin(ref sinValue, ref value);
        overflow = (uint)(System.Convert.ToUInt32(double.IsInfinity(sinValue.ip)))
                | (uint)(System.Convert.ToUInt32(double.IsInfinity(sinValue.rp)));
        if (overflow != 0)
        {
          AppException.Raise("floating point error");
        }
        realParts[target] = sinValue.rp;
        // imagParts is allocated at the first nonzero imaginary output. Earlier targets keep 0.0
        // in the new array, which matches their zero imaginary parts.
        if (sinValue.ip != 0.0)
        {
          if (imagParts == null)
          {
            imagParts = new double[count];
          }
          imagParts[target] = sinValue.ip;
        }
        target = target + 1;
        // At the end of each column the source jumps by m_anr − rows to the next column's first
        // element. Example: rows 2, cols 3, m_anr 5, offset 0 reads indices 0,1,5,6,10,11 into
        // targets 0–5.
        if (target >= columnEnd)
        {
          // count is rows×cols, so target reaches count exactly at a column end; this is the
          // loop's only exit.
          if (target >= count)
          {
            break;
          }
          columnEnd = rows + columnEnd;
          source = x.Data.m_anr - rows + source;
        }
      } while (true);
    }
    return new MatVal(realParts, imagParts, rows, x.Data.m_cols);
  }
  /// <summary>
  /// Real sine kernel using the same strided walk as ain. Each value goes through aii, and the
  /// result is built with a null imaginary array.
  /// </summary>
  static internal MatVal aio(MatVal x)
  {
    int rows = x.Data.m_rows;
    int source, target;
    int count = x.Data.m_cols * rows;
    int columnEnd;
    double sinValue;
    double[] values = new double[count];
    if (count != 0)
    {
      double value;
      double[] sourceReal;
      sourceReal = x.m_rarr;
      target = 0;
      columnEnd = rows;
      source = x.m_offset;
      do
      {
        value = sourceReal[source];
        sinValue = aii(value);
        source = source + 1;
        if (double.IsInfinity(sinValue))
        {
          AppException.Raise("floating point error");
        }
        values[target] = sinValue;
        target = target + 1;
        if (target >= columnEnd)
        {
          if (target >= count)
          {
            break;
          }
          columnEnd = rows + columnEnd;
          source = x.Data.m_anr - rows + source;
        }
      } while (true);
    }
    return new MatVal(values,(double[])null,rows,x.Data.m_cols);
  }
  /// <summary>
  /// Complex sinc. When both parts lie strictly inside ±1e-12 the result is exactly 1 + 0i, the
  /// limit at zero, so no near-zero a reaches mcdiv. Otherwise mcsin's result and a are passed to
  /// mcdiv, which writes into r, so mcsin's 1e12 bound still applies.
  /// </summary>
  static internal void mcsinc(ref num_val r, ref num_val a)
  {
    if (a.rp > -1E-12 && a.rp < 1E-12 && a.ip > -1E-12 && a.ip < 1E-12)
    {
      r.rp = 1;
      r.ip = 0.0;
      return;
    }
    num_val sinValue = default(num_val);
    mcsin(ref sinValue, ref a);
    mcdiv(ref r, ref sinValue, ref a);
  }
  /// <summary>
  /// Real sinc: applies the 1e12 bound, then returns 1 when |y| is below 1e-12 and sin(y)/y
  /// otherwise. Example: y = π/2 gives 1/(π/2) ≈ 0.6366.
  /// </summary>
  static internal double aip(double y)
  {
    if (System.Math.Abs(y) > 1E+12)
    {
      AppException.Raise("significance lost", uint.MaxValue);
    }
    double result;
    if (y > -1E-12 && y < 1E-12)
    {
      result = 1;
    }
    else
    {
      result = System.Math.Sin(y) / y;
    }
    return result;
  }
  /// <summary>
  /// Sinc entry: a must be a single column before ais runs.
  /// </summary>
  static internal MatVal aiq(MatVal a)
  {
    if (a.Data.m_cols != 1)
    {
      AppException.Raise("must be vector", 1U);
    }
    return ais(a);
  }
  /// <summary>
  /// Scalar sinc, with the same dimension rule and infinity check as aik.
  /// </summary>
  static internal NumVal air(NumVal a)
  {
    NumVal result = new NumVal();
    uint overflow;
    Dim aDim, resultDim;
    aDim = a.m_dim;
    if (aDim == Dim.identity)
    {
      resultDim = aDim;
    }
    else
    {
      resultDim = Dim.Id(aDim, 1U);
    }
    result.m_dim = resultDim;
    mcsinc(ref result.Data, ref a.Data);
    overflow = (uint)(System.Convert.ToUInt32(double.IsInfinity(result.Data.ip)))
            | (uint)(System.Convert.ToUInt32(double.IsInfinity(result.Data.rp)));
    if (overflow != 0)
    {
      AppException.Raise("floating point error");
    }
    return result;
  }
  /// <summary>
  /// Sinc dispatcher: nested cells go to ait, real matrices to aiv and complex ones to aiu, with
  /// the dimension derived as in ail.
  /// </summary>
  static internal MatVal ais(MatVal mx)
  {
    if (mx.HasPtrs)
    {
      return ait(mx);
    }
    MatVal result;
    Dim sourceDim, resultDim;
    sourceDim = mx.m_dim;
    if (sourceDim == Dim.identity)
    {
      resultDim = sourceDim;
    }
    else
    {
      resultDim = Dim.Id(sourceDim, 1U);
    }
    if (mx.m_iarr == null)
    {
      result = aiv(mx);
    }
    else
    {
      result = aiu(mx);
    }
    result.m_dim = resultDim;
    return result;
  }
  /// <summary>
  /// Cellwise sinc. Scalars go through air; matrix cells must be columns and recurse through ais.
  /// </summary>
  static internal MatVal ait(MatVal x)
  {
    int row, col;
    object item;
    MatVal matElement;
    NumVal numElement;
    object element;
    int rows, cols;
    rows = x.Data.m_rows;
    cols = x.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            element = x.get___nd4735e3a265e16eee03f5971(row, col);
            numElement = element as NumVal;
            if (numElement != null)
            {
              item = air(numElement);
            }
            else
            {
              matElement = element as MatVal;
              if (matElement == null)
              {
                AppException.Raise("must be a scalar or a vector", 1U);
                return result;
              }
              if (matElement.Data.m_cols != 1)
              {
                AppException.Raise("must be vector", 1U);
                return result;
              }
              item = ais(matElement);
            }
            result.set___nd4735e3a265e16eee03f5971(row, col, item);
            row = row + 1;
          } while (row < rows);
        }
        col = col + 1;
      } while (col < cols);
    }
    return result;
  }
  /// <summary>
  /// Complex sinc kernel, with the same strided walk and late-created imaginary array as ain but
  /// mcsinc for each element. A zero input yields 1 + 0i, so it never forces the imaginary array
  /// into existence.
  /// </summary>
  static internal MatVal aiu(MatVal x)
  {
    int target, columnEnd, source;
    double[] imagParts;
    double[] sourceReal, sourceImag;
    int rows, count;
    rows = x.Data.m_rows;
    count = x.Data.m_cols * rows;
    double[] realParts = new double[count];
    imagParts = null;
    if (count != 0)
    {
      uint overflow;
      sourceReal = x.m_rarr;
      sourceImag = x.m_iarr;
      target = 0;
      columnEnd = rows;
      source = x.m_offset;
      num_val sincValue = default(num_val);
      num_val value = default(num_val);
      do
      {
        value.rp = sourceReal[source];
        value.ip = sourceImag[source];
        source = source + 1;
        mcsinc(ref sincValue, ref value);
        overflow = (uint)(System.Convert.ToUInt32(double.IsInfinity(sincValue.ip)))
                | (uint)(System.Convert.ToUInt32(double.IsInfinity(sincValue.rp)));
        if (overflow != 0)
        {
          AppException.Raise("floating point error");
        }
        realParts[target] = sincValue.rp;
        if (sincValue.ip != 0.0)
        {
          if (imagParts == null)
          {
            imagParts = new double[count];
          }
          imagParts[target] = sincValue.ip;
        }
        target = target + 1;
        if (target >= columnEnd)
        {
          if (target >= count)
          {
            break;
          }
          columnEnd = rows + columnEnd;
          // Same column jump as in ain: m_anr − rows skips the storage between the end of one
          // column and the start of the next.
          source = x.Data.m_anr - rows + source;
        }
      } while (true);
    }
    return new MatVal(realParts, imagParts, rows, x.Data.m_cols);
  }
}
