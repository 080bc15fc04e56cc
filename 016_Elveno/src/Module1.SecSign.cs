/*
 * Computes element-wise secant, hyperbolic secant, sign and two-argument signum over NumVal
 * scalars and MatVal matrices, plus two-operand helpers that pair scalars, vectors or nested cells
 * and pass each pair to mcround or mcRound. Each operation has a core routine on num_val (mcsec,
 * mcsech, mcsign, mcsignum), and a NumVal wrapper around it sets the result's Dim and raises on an
 * infinite result. Matrix entry points first require single-column input, then branch on HasPtrs.
 * Matrices of boxed cells go to a per-cell loop that recurses back into the scalar or vector
 * forms. The others go to a real or complex kernel, chosen by whether the imaginary array m_iarr
 * exists. The kernels read the source column by column from m_offset, with columns m_anr apart,
 * and write a packed column-major result.
 */
using Mcd;
using Mpl.Run;
using System;
using System.Runtime.CompilerServices;
partial class Module1
{
    /// <summary>
    /// Combines two scalars through mcround into a new NumVal. The result's Dim depends on b alone:
    /// identity when b is identity, otherwise Dim.Id of b's Dim with 2. For a non-identity a,
    /// Dim.Id is also called on a's Dim with 1, but its return value is not stored.
    /// </summary>
    internal static NumVal afl(NumVal a,NumVal b)
       {
          NumVal r = new NumVal();
          Dim v1;
          Dim v2;
          v2 = b.m_dim;                           
          v1 = a.m_dim;                           
          if ((v1!=Dim.identity))
          {
             Dim.Id(v1,1);
          }
          if ((v2==Dim.identity))
          {
             v1 = v2;
          }
          else               
          {
             v1 = Dim.Id(v2,2);
          }
          r.m_dim = v1;                           
          // a, b and r are separate NumVal objects here, so mcround reads a.Data and b.Data by
          // reference and writes only into r.Data.
          mcround(ref r.Data,ref a.Data,ref b.Data);                           
          // An infinite real or imaginary part in the result raises a floating point error before
          // r is returned.
          if (((((bool)System.Double.IsInfinity(r.Data.ip)) || ((bool)System.Double.IsInfinity(r.Data.rp)))))
          {
             AppException.Raise("floating point error");
          }
          return r;
       }


    /// <summary>
    /// Entry for two vectors. Both must have one column and the same row count. For example, 3x1
    /// with 3x1 passes; 3x1 with 4x1 raises array size mismatch; a 3x2 operand raises must be
    /// vector with code 1 for a or 2 for b. A passing pair goes on to afp.
    /// </summary>
    internal static MatVal afm(MatVal a,MatVal b)
       {
       
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",1);
          }
       
          if ((b.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",2);
          }
       
          if ((a.Data.m_rows!= b.Data.m_rows))
          {
             AppException.Raise("array size mismatch",uint.MaxValue);
          }
          return afp(a,b);
       }


    /// <summary>
    /// Scalar counterpart of afl built on mcRound. When the two Dims are equal that Dim is reused
    /// directly; otherwise Dim.Eq of both Dims becomes the result's Dim.
    /// </summary>
    internal static NumVal afn(NumVal a,NumVal b)
       {
          NumVal r = new NumVal();
          Dim v_d1;
          Dim v_d2;
          v_d2 = b.m_dim;
          v_d1 = a.m_dim;
          if ((v_d1==v_d2))
          {
             r.m_dim = v_d1;
          }
          else               
          {
             r.m_dim = Dim.Eq(v_d1,v_d2);
          }
          mcRound(ref r.Data,ref a.Data,ref b.Data);                           
          if (((((bool)System.Double.IsInfinity(r.Data.ip)) || ((bool)System.Double.IsInfinity(r.Data.rp)))))
          {
             AppException.Raise("floating point error");
          }
          return r;
       }


    /// <summary>
    /// Same single-column and equal-row checks as afm, but the checked pair goes to afq.
    /// </summary>
    internal static MatVal afo(MatVal a,MatVal b)
       {
       
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",1);
          }
       
          if ((b.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",2);
          }
       
          if ((a.Data.m_rows!= b.Data.m_rows))
          {
             AppException.Raise("array size mismatch",uint.MaxValue);
          }
          return afq(a,b);
       }


    /// <summary>
    /// Matrix form of afl. If either operand holds boxed cells (HasPtrs), the pair goes to the
    /// per-cell loop afr. Otherwise the Dim comes from b as in afl, and one of four kernels is
    /// picked by which operands carry an imaginary array: aef for real with real, afs for real a
    /// with complex b, aft for complex a with real b, afu for complex with complex.
    /// </summary>
    internal static MatVal afp(MatVal a,MatVal b)
       {
          if ((!((bool)a.HasPtrs) && !((bool)b.HasPtrs)))
          {
             MatVal res;
             Dim v_d1;
             Dim v_d2;
             v_d2 = b.m_dim;
             v_d1 = a.m_dim;
             if ((v_d1!=Dim.identity))
             {
                Dim.Id(v_d1,1);
             }
             if ((v_d2==Dim.identity))
             {
                v_d1 = v_d2;
             }
             else               
             {
                v_d1 = Dim.Id(v_d2,2);
             }
             if ((a.m_iarr==null))
             {
                if ((b.m_iarr==null))
                {
                   res = aef(a,b);
                }
                else                  
                {
                   res = afs(a,b);
                }
             }
             else                     
             {
                if ((b.m_iarr==null))
                {
                   res = aft(a,b);
                }
                else                     
                {
                   res = afu(a,b);
                }
             }
             // The Dim is set on the kernel's result here, after the kernel has built it.
             res.m_dim = v_d1;                           
             return res;
          }
          else                  
          {
             return afr(a,b);
          }
       }


    /// <summary>
    /// Matrix form of afn. Boxed operands go to afv. Otherwise a and b Dims that differ are merged
    /// through Dim.Eq, and the same four-way real/complex choice picks aeh, afw, afx or afy.
    /// </summary>
    internal static MatVal afq(MatVal a,MatVal b)
       {
          if ((!((bool)a.HasPtrs) && !((bool)b.HasPtrs)))
          {
             MatVal res;
             Dim v_d1;
             Dim v_d2;
             v_d2 = b.m_dim;
             v_d1 = a.m_dim;
             if ((v_d1!=v_d2))
             {
                v_d1 = Dim.Eq(v_d1,v_d2);
             }
             if ((a.m_iarr==null))
             {
                if ((b.m_iarr==null))
                {
                   res = aeh(a,b);
                }
                else                  
                {
                   res = afw(a,b);
                }
             }
             else                     
             {
                if ((b.m_iarr==null))
                {
                   res = afx(a,b);
                }
                else                     
                {
                   res = afy(a,b);
                }
             }
             res.m_dim = v_d1;                           
             return res;
          }
          else                  
          {
             return afv(a,b);
          }
       }


    /// <summary>
    /// Per-cell form of afp for boxed matrices. The result has a's shape and is filled column by
    /// column, reading b at the same (i, j) as a. Two NumVal cells go to afl. A scalar and a vector
    /// go to adf or aer with the matrix passed first. Two MatVal cells go to afm, which calls afp
    /// again, so nested vectors recurse to any depth. A cell of any other type, or a matrix cell
    /// with more than one column, raises an error.
    /// </summary>
    internal static MatVal afr(MatVal a,MatVal b)
       {
          object x;
          int i;
          int j;
          int l;
          int n;
          object itemB;
          object itemA;
          MatVal matA;
          MatVal matB;
          NumVal numB;
          NumVal numA;
       
          l = a.Data.m_rows;
          MatVal r = new MatVal(l,(n = a.Data.m_cols));
       
          for (j = 0;((j < n));j++)
          {
             for (i = 0;((i < l));i++)
             {
                itemB = b.get___nd4735e3a265e16eee03f5971(i,j);
                itemA = a.get___nd4735e3a265e16eee03f5971(i,j);
                // An as cast yields null for a cell of another type, so each test both checks the
                // cell's type and binds the typed variable.
                if (((numA = itemA as NumVal)!= ((NumVal)null)))
                {
                   if (((numB = itemB as NumVal)!= ((NumVal)null)))
                   {
                      x = Module1.afl(numA,numB);
                   }
                   else                     
                   {
                      if (((matB = itemB as MatVal)!= ((MatVal)null)))
                      {
                         if ((matB.Data.m_cols!= 1))
                         {
                            AppException.Raise("must be vector",2);
                            return r;
                         }
                         // adf receives the matrix from b first and the scalar from a second, so
                         // its operand order is the reverse of the cell order.
                         x = Module1.adf(matB,numA);
                      }
                      else                        
                      {
                         // a's cell is a scalar but b's cell is neither NumVal nor MatVal. The
                         // return after the raise leaves with r filled only up to the previous
                         // cell.
                         AppException.Raise("must be a scalar or a vector",1);
                         return r;
                      }
                   }
                }
                else                  
                {
                   if (((matA = itemA as MatVal)!= ((MatVal)null)))
                   {
                      if (((numB = itemB as NumVal)!= ((NumVal)null)))
                      {
                         if ((matA.Data.m_cols!= 1))
                         {
                            AppException.Raise("must be vector",2);
                            return r;
                         }
                         // The mirror case: a vector from a and a scalar from b go to aer, in that
                         // order.
                         x = Module1.aer(matA,numB);
                      }
                      else                        
                      {
                         if (((matB = itemB as MatVal)!= ((MatVal)null)))
                         {
                            x = Module1.afm(matA,matB);
                         }
                         else                           
                         {
                            AppException.Raise("must be a scalar or a vector",1);
                            return r;
                         }
                      }
                   }
                   else                     
                   {
                      AppException.Raise("must be a scalar or a vector",2);
                      return r;
                   }
                }
                // x is assigned on every path that reaches this line, because every other branch
                // returns first.
                r.set___nd4735e3a265e16eee03f5971(i,j,x);
             }
          }
          return r;
       }


    /// <summary>
    /// Per-cell form of afq, with the same type dispatch as afr: afn for two scalars, adi or aet
    /// for a scalar paired with a vector (matrix first), and afo for two vectors, which leads back
    /// into afq.
    /// </summary>
    internal static MatVal afv(MatVal a,MatVal b)
       {
          object x;
          int i;
          int j;
          int l;
          int n;
          object itemB;
          object itemA;
          MatVal matA;
          MatVal matB;
          NumVal numB;
          NumVal numA;
       
          l = a.Data.m_rows;
          MatVal r = new MatVal(l,(n = a.Data.m_cols));
       
          for (j = 0;((j < n));j++)
          {
             for (i = 0;((i < l));i++)
             {
                itemB = b.get___nd4735e3a265e16eee03f5971(i,j);
                itemA = a.get___nd4735e3a265e16eee03f5971(i,j);
                if (((numA = itemA as NumVal)!= ((NumVal)null)))
                {
                   if (((numB = itemB as NumVal)!= ((NumVal)null)))
                   {
                      x = Module1.afn(numA,numB);
                   }
                   else                     
                   {
                      if (((matB = itemB as MatVal)!= ((MatVal)null)))
                      {
                         if ((matB.Data.m_cols!= 1))
                         {
                            AppException.Raise("must be vector",2);
                            return r;
                         }
                         x = Module1.adi(matB,numA);
                      }
                      else                        
                      {
                         AppException.Raise("must be a scalar or a vector",1);
                         return r;
                      }
                   }
                }
                else                  
                {
                   if (((matA = itemA as MatVal)!= ((MatVal)null)))
                   {
                      if (((numB = itemB as NumVal)!= ((NumVal)null)))
                      {
                         if ((matA.Data.m_cols!= 1))
                         {
                            AppException.Raise("must be vector",2);
                            return r;
                         }
                         x = Module1.aet(matA,numB);
                      }
                      else                        
                      {
                         if (((matB = itemB as MatVal)!= ((MatVal)null)))
                         {
                            x = Module1.afo(matA,matB);
                         }
                         else                           
                         {
                            AppException.Raise("must be a scalar or a vector",1);
                            return r;
                         }
                      }
                   }
                   else                     
                   {
                      AppException.Raise("must be a scalar or a vector",2);
                      return r;
                   }
                }
                r.set___nd4735e3a265e16eee03f5971(i,j,x);
             }
          }
          return r;
       }


    /// <summary>
    /// Complex secant, 1/cos(z), written into r. Checks run in a fixed order: a large imaginary
    /// part returns zero at once; then a real part beyond ±1e12 raises significance lost; only then
    /// is the value computed. For z = x + iy the code evaluates (cos x cosh y + i sin x sinh y) /
    /// (cos²x + sinh²y).
    /// </summary>
    internal static void mcsec(ref num_val r,ref num_val a)
       {
          if ((a.ip!= 0))
          {
             double imag;
             imag = a.ip;
             // When the imaginary part is beyond ±706, both result parts are zero and sinh and
             // cosh are never evaluated. Because this test comes first, an input such as 1e13 +
             // 800i returns 0 instead of raising on its real part.
             if (((imag > 706) || (imag < -706)))
             {
                r.rp = ((double)(0));
                r.ip = ((double)(0));
                return;
             }
          }
       
          {
             double real;
             real = a.rp;
             // The bound is exclusive, so a real part of exactly 1e12 still gets evaluated.
             if (((real > 1000000000000) || (real < -1000000000000)))
             {
                AppException.Raise("significance lost",uint.MaxValue);
             }
          }
          if ((a.ip!= 0))
          {
             double re;
             double im;
             double sh;
             double den;
             // re starts as cos x and is reused. den must be computed from it before re is
             // overwritten with cosh y times cos x, or den would use the wrong value.
             re = System.Math.Cos(a.rp);
             sh = sinh(a.ip);
             // den is |cos z|². For z = 0 + 1i: sh = sinh 1 ≈ 1.1752 and re = 1, so den ≈ 2.3811.
             // Then re = cosh 1 ≈ 1.5431 and im = sin 0 × sh = 0, giving about 0.6481 + 0i, which
             // equals 1/cosh 1.
             den = sh * sh + re * re;
             re = cosh(a.ip) * re;
             im = System.Math.Sin(a.rp) * sh;
             if ((den == ((double)(0))))
             {
                AppException.Raise("overflow",uint.MaxValue);
             }
             r.rp = (re / den);
             r.ip = (im / den);
          }
          else               
          {
             double temp;
             // Purely real input: sec x = 1/cos x, with a zero imaginary part. Only an exactly
             // zero cosine raises singularity. In doubles, cos(π/2) is about 6.1e-17, so near a
             // pole a very large finite value comes back instead.
             temp = System.Math.Cos(a.rp);
             if ((temp == ((double)(0))))
             {
                AppException.Raise("singularity",uint.MaxValue);
             }
             r.rp = (1 / temp);
             r.ip = ((double)(0));
          }
       }


    /// <summary>
    /// Requires a single-column matrix, then computes its secant through agb.
    /// </summary>
    internal static MatVal afz(MatVal a)
       {
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",1);
          }
          return agb(a);
       }


    /// <summary>
    /// NumVal secant. mcsec fills r.Data. The result's Dim is Dim.Id of a's Dim with 1 when a's Dim
    /// is not identity, and identity otherwise. An infinite part raises a floating point error.
    /// </summary>
    internal static NumVal aga(NumVal a)
       {
          NumVal r = new NumVal();
          Dim v;
          v = a.m_dim;                           
          if ((v!=Dim.identity))
          {
             v = Dim.Id(v,1);
          }
          r.m_dim = v;                           
          mcsec(ref r.Data,ref a.Data);                           
          if (((((bool)System.Double.IsInfinity(r.Data.ip)) || ((bool)System.Double.IsInfinity(r.Data.rp)))))
          {
             AppException.Raise("floating point error");
          }
          return r;
       }


    /// <summary>
    /// Matrix secant entry. Boxed matrices go to agc. Otherwise age handles a purely real matrix
    /// (no m_iarr) and agd a complex one, and the Dim, derived from mx as in aga, is set on
    /// whatever the kernel returns.
    /// </summary>
    internal static MatVal agb(MatVal mx)
       {
          if (((bool)mx.HasPtrs))
          {
             return agc(mx);
          }
          MatVal m;
          Dim v1;
          Dim v2;
          v2 = mx.m_dim;                           
          // v1 and v2 both start as mx's Dim; v2 is replaced only when that Dim is not identity.
          v1 = v2;                           
          if ((v1!=Dim.identity))
          {
             v2 = Dim.Id(v1,1);
          }
          if ((mx.m_iarr==null))
          {
             m = age(mx);
          }
          else               
          {
             m = agd(mx);
          }
          m.m_dim = v2;                           
          return m;
       }


    /// <summary>
    /// Per-cell secant over a boxed matrix. The result keeps x's shape and is filled column by
    /// column. Scalar cells go through aga. Single-column matrix cells go through agb, which
    /// recurses again if they hold boxed cells. Any other cell raises and returns r as filled so
    /// far.
    /// </summary>
    internal static MatVal agc(MatVal x)
       {
          int i;
          int k;
          object y;
          int l;
          int j;
          object item;
          MatVal m;
          NumVal s;
       
          l = x.Data.m_rows;
          MatVal r = new MatVal(l,(j = x.Data.m_cols));
       
          for (k = 0;((k < j));k++)
          {
             for (i = 0;((i < l));i++)
             {
                item = x.get___nd4735e3a265e16eee03f5971(i,k);
                if (((s = item as NumVal)!= ((NumVal)null)))
                {
                   y = Module1.aga(s);
                }
                else                  
                {
                   if (((m = item as MatVal)!= ((MatVal)null)))
                   {
                      if ((m.Data.m_cols!= 1))
                      {
                         AppException.Raise("must be vector",1);
                         return r;
                      }
                      y = Module1.agb(m);
                   }
                   else                     
                   {
                      AppException.Raise("must be a scalar or a vector",1);
                      return r;
                   }
                }
                r.set___nd4735e3a265e16eee03f5971(i,k,y);
             }
          }
          return r;
       }


    /// <summary>
    /// Complex secant kernel. It reads paired parts from m_rarr and m_iarr starting at m_offset,
    /// and writes a packed column-major result of m_rows × m_cols. n is the row count, z the
    /// element count, l the output index, i the source index, and j the output index at which the
    /// current column ends.
    /// </summary>
    internal static MatVal agd(MatVal x)
       {
          int i;
          int l;
          int n = x.Data.m_rows;
          int z = x.Data.m_cols * n;
          double[] im_r;
          double[] rp_xv;
          double[] im_xv;
          int j;
          double[] rp_r = new double[z];
       
          im_r = ((double[])null);
          // An empty matrix skips the loop, because the first read would otherwise index outside
          // the data.
          if ((z != 0))
          {
             num_val arg = new num_val();
             num_val ans = new num_val();
             rp_xv = x.m_rarr;                    
             im_xv = x.m_iarr;                    
             l = 0;
             j = n;
             i = x.m_offset;
             // Stride example: with 2 rows, 3 columns, m_offset 5 and m_anr 4, the source indices
             // read are 5, 6, then 9, 10, then 13, 14, while l runs from 0 to 5. So column starts
             // lie m_anr apart in the source.
             for (;;)
             {
                arg.rp = rp_xv[i];
                arg.ip = im_xv[i];
                i = i + 1;                    
                mcsec(ref ans,ref arg);
                if ((System.Double.IsInfinity(ans.ip) || System.Double.IsInfinity(ans.rp)))
                {
                   AppException.Raise("floating point error");
                }
                rp_r[l] = ans.rp;
                // The imaginary array is created only when the first nonzero imaginary result
                // appears. Slots before it keep the zero a new double array starts with. If every
                // result is real, im_r stays null and a real matrix is returned.
                if ((ans.ip != ((double)(0))))
                {
                   if ((im_r == null))
                   {
                      im_r = new double[z];
                   }
                   im_r[l] = ans.ip;
                }
                l = l + 1;                    
                // At a column end, reaching z stops the loop. Otherwise j advances to the next
                // column end, and i skips the m_anr - n storage slots between the end of this
                // column and the start of the next.
                if ((l >= j))
                {
                   if ((l >= z))
                   {
                      break;
                   }
                   j = n + j;                          
                   i = x.Data.m_anr - n + i;                          
                }
             }
          }
          return new MatVal(rp_r,im_r,n,x.Data.m_cols);
       }


    /// <summary>
    /// Real secant kernel, with the same strided walk as agd. arg.ip is set to zero once, before
    /// the loop, so every mcsec call takes its real path. No imaginary values are stored, and the
    /// matrix is built with a null imaginary array.
    /// </summary>
    internal static MatVal age(MatVal x)
       {
          double[] rp_x;
          int l;
          int m = x.Data.m_rows;
          int w;
          int j = x.Data.m_cols * m;
          int v;
          double[] rp_r = new double[j];
       
          if ((j != 0))
          {
             num_val arg = new num_val();
             num_val ans = new num_val();
             arg.ip = ((double)(0));
             rp_x = x.m_rarr;                 
             l = 0;
             v = m;
             w = x.m_offset;
             for (;;)
             {
                arg.rp = rp_x[w];
                w = w + 1;                 
                mcsec(ref ans,ref arg);
                // Only the real part is tested, because mcsec's real path sets the imaginary part
                // to zero.
                if ((System.Double.IsInfinity(ans.rp) != false))
                {
                   AppException.Raise("floating point error");
                }
                rp_r[l] = ans.rp;
                l = l + 1;                 
                if ((l >= v))
                {
                   if ((l >= j))
                   {
                      break;
                   }
                   v = m + v;                       
                   w = x.Data.m_anr - m + w;                       
                }
             }
          }
          return new MatVal(rp_r,((double[])null),m,x.Data.m_cols);
       }


    /// <summary>
    /// Complex hyperbolic secant, 1/cosh(z), written into res. The cases are tested in order: large
    /// real part, purely real input, purely imaginary input, and the general complex formula.
    /// </summary>
    internal static void mcsech(ref num_val res,ref num_val a)
       {
          double re;
          double im;
          double cosv;
          double sinv;
          double sinh_re;
          double cosh_re;
          double den;
          // Unlike mcsec, this cutoff applies to the real part. For |x| > 706 both parts are zero,
          // whatever the imaginary part is.
          if (((a.rp > 706) || (a.rp < -706)))
          {
             re = ((double)(0));
             im = ((double)(0));
          }
          else               
          {
             if ((a.ip == ((double)(0))))
             {
                // Real input: sech x = 1/cosh x. cosh x is never below 1, so no singularity can
                // occur here; for example x = 0 gives exactly 1.
                re = ((double)(1) / cosh(a.rp));
                im = ((double)(0));
             }
             else                  
             {
                // Purely imaginary input: sech(iy) = 1/cos y. Here an exactly zero cosine raises
                // singularity, as in mcsec's real path.
                if ((a.rp == ((double)(0))))
                {
                   cosv = System.Math.Cos(a.ip);
                   if ((cosv == ((double)(0))))
                   {
                      AppException.Raise("singularity",uint.MaxValue);
                   }
                   re = ((double)(1) / cosv);
                   im = ((double)(0));
                }
                else                     
                {
                   cosv = System.Math.Cos(a.ip);
                   cosh_re = cosh(a.rp);
                   sinv = System.Math.Sin(a.ip);
                   sinh_re = sinh(a.rp);
                   // For z = x + iy, cosh z = cosh x cos y + i sinh x sin y. den is its squared
                   // modulus, and the result is its conjugate divided by den. Example: z = 1 + πi
                   // gives cos y = -1, sin y ≈ 0 and den ≈ cosh²1 ≈ 2.3811, so the result is about
                   // -0.6481 with a near-zero imaginary part.
                   den = sinv * sinv * sinh_re * sinh_re + cosv * cosv * cosh_re * cosh_re;
                   re = cosv * cosh_re / den;
                   im = -(sinh_re * sinv) / den;
                }
             }
          }
          // res is written only after every read of a, so the result is right even if both refer
          // to the same num_val.
          res.rp = re;
          res.ip = im;
       }


    /// <summary>
    /// Requires a single-column matrix, then computes its hyperbolic secant through agh.
    /// </summary>
    internal static MatVal agf(MatVal a)
       {
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",1);
          }
          return agh(a);
       }


    /// <summary>
    /// NumVal hyperbolic secant. The Dim rule matches aga: Dim.Id of a's Dim with 1 when it is not
    /// identity. Infinite parts raise a floating point error.
    /// </summary>
    internal static NumVal agg(NumVal a)
       {
          NumVal r = new NumVal();
          Dim v;
          v = a.m_dim;                           
          if ((v!=Dim.identity))
          {
             v = Dim.Id(v,1);
          }
          r.m_dim = v;                           
          mcsech(ref r.Data,ref a.Data);                           
          if (((((bool)System.Double.IsInfinity(r.Data.ip)) || ((bool)System.Double.IsInfinity(r.Data.rp)))))
          {
             AppException.Raise("floating point error");
          }
          return r;
       }


    /// <summary>
    /// Matrix hyperbolic secant entry. Boxed matrices go to agi, real ones to agk and complex ones
    /// to agj. The Dim is derived as in agg and set on the kernel's result.
    /// </summary>
    internal static MatVal agh(MatVal mx)
       {
          if (((bool)mx.HasPtrs))
          {
             return agi(mx);
          }
          MatVal m;
          Dim v1;
          Dim v2;
          v2 = mx.m_dim;                           
          v1 = v2;                           
          if ((v1!=Dim.identity))
          {
             v2 = Dim.Id(v1,1);
          }
          if ((mx.m_iarr==null))
          {
             m = agk(mx);
          }
          else               
          {
             m = agj(mx);
          }
          m.m_dim = v2;                           
          return m;
       }


    /// <summary>
    /// Per-cell hyperbolic secant. Scalar cells go through agg. Single-column matrix cells recurse
    /// through agh. Any other cell raises and returns the partly filled r.
    /// </summary>
    internal static MatVal agi(MatVal x)
       {
          int i;
          int k;
          object y;
          int l;
          int j;
          object item;
          MatVal m;
          NumVal s;
       
          l = x.Data.m_rows;
          MatVal r = new MatVal(l,(j = x.Data.m_cols));
       
          for (k = 0;((k < j));k++)
          {
             for (i = 0;((i < l));i++)
             {
                item = x.get___nd4735e3a265e16eee03f5971(i,k);
                if (((s = item as NumVal)!= ((NumVal)null)))
                {
                   y = Module1.agg(s);
                }
                else                  
                {
                   if (((m = item as MatVal)!= ((MatVal)null)))
                   {
                      if ((m.Data.m_cols!= 1))
                      {
                         AppException.Raise("must be vector",1);
                         return r;
                      }
                      y = Module1.agh(m);
                   }
                   else                     
                   {
                      AppException.Raise("must be a scalar or a vector",1);
                      return r;
                   }
                }
                r.set___nd4735e3a265e16eee03f5971(i,k,y);
             }
          }
          return r;
       }


    /// <summary>
    /// Complex hyperbolic secant kernel, walking storage exactly as agd does. The imaginary result
    /// array appears only once some element has a nonzero imaginary part.
    /// </summary>
    internal static MatVal agj(MatVal x)
       {
          int i;
          int l;
          int n = x.Data.m_rows;
          int z = x.Data.m_cols * n;
          double[] im_r;
          double[] rp_xv;
          double[] im_xv;
          int j;
          double[] rp_r = new double[z];
       
          im_r = ((double[])null);
          if ((z != 0))
          {
             num_val arg = new num_val();
             num_val ans = new num_val();
             rp_xv = x.m_rarr;                    
             im_xv = x.m_iarr;                    
             l = 0;
             j = n;
             i = x.m_offset;
             for (;;)
             {
                arg.rp = rp_xv[i];
                arg.ip = im_xv[i];
                i = i + 1;                    
                mcsech(ref ans,ref arg);
                if ((System.Double.IsInfinity(ans.ip) || System.Double.IsInfinity(ans.rp)))
                {
                   AppException.Raise("floating point error");
                }
                rp_r[l] = ans.rp;
                if ((ans.ip != ((double)(0))))
                {
                   if ((im_r == null))
                   {
                      im_r = new double[z];
                   }
                   im_r[l] = ans.ip;
                }
                l = l + 1;                    
                if ((l >= j))
                {
                   if ((l >= z))
                   {
                      break;
                   }
                   j = n + j;                          
                   i = x.Data.m_anr - n + i;                          
                }
             }
          }
          return new MatVal(rp_r,im_r,n,x.Data.m_cols);
       }


    /// <summary>
    /// Real hyperbolic secant kernel. With arg.ip fixed at zero, mcsech takes either its cutoff
    /// path or its 1/cosh path, so every stored value lies in [0, 1] and the result is real.
    /// </summary>
    internal static MatVal agk(MatVal x)
       {
          double[] rp_x;
          int l;
          int m = x.Data.m_rows;
          int w;
          int j = x.Data.m_cols * m;
          int v;
          double[] rp_r = new double[j];
       
          if ((j != 0))
          {
             num_val arg = new num_val();
             num_val ans = new num_val();
             arg.ip = ((double)(0));
             rp_x = x.m_rarr;                 
             l = 0;
             v = m;
             w = x.m_offset;
             for (;;)
             {
                arg.rp = rp_x[w];
                w = w + 1;                 
                mcsech(ref ans,ref arg);
                if ((System.Double.IsInfinity(ans.rp) != false))
                {
                   AppException.Raise("floating point error");
                }
                rp_r[l] = ans.rp;
                l = l + 1;                 
                if ((l >= v))
                {
                   if ((l >= j))
                   {
                      break;
                   }
                   v = m + v;                       
                   w = x.Data.m_anr - m + w;                       
                }
             }
          }
          return new MatVal(rp_r,((double[])null),m,x.Data.m_cols);
       }


    /// <summary>
    /// Real sign into r. A nonzero imaginary part raises must be real. Otherwise the result is -1,
    /// 0 or 1 with a zero imaginary part. -0.0 compares equal to zero and gives 0; a NaN real part
    /// fails both comparisons and gives -1.
    /// </summary>
    internal static void mcsign(ref num_val r,ref num_val a)
       {
          if ((a.ip != 0))
          {
             AppException.Raise("must be real",1);
          }
          r.ip = ((double)(0));
          if ((a.rp == ((double)(0))))
          {
             r.rp = ((double)(0));
          }
          else               
          {
             if ((a.rp > 0))
             {
                r.rp = 1;
             }
             else               
             {
                r.rp = -1;
             }
          }
       }


    /// <summary>
    /// Requires a single-column matrix, then takes its element-wise sign through agn.
    /// </summary>
    internal static MatVal agl(MatVal a)
       {
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",1);
          }
          return agn(a);
       }


    /// <summary>
    /// NumVal sign. The result's Dim is set to identity whatever a's Dim is, and r.Data comes from
    /// mcsign.
    /// </summary>
    internal static NumVal agm(NumVal a)
       {
          NumVal r = new NumVal();
          {
             Dim identity;
             identity = Dim.identity;
             r.m_dim = identity;                           
          }
          mcsign(ref r.Data,ref a.Data);                           
          if (((((bool)System.Double.IsInfinity(r.Data.ip)) || ((bool)System.Double.IsInfinity(r.Data.rp)))))
          {
             AppException.Raise("floating point error");
          }
          return r;
       }


    /// <summary>
    /// Matrix sign entry. Boxed matrices go to ago. Otherwise the Dim is identity, agq handles a
    /// real matrix and agp a complex one.
    /// </summary>
    internal static MatVal agn(MatVal mx)
       {
          if (((bool)mx.HasPtrs))
          {
             return ago(mx);
          }
          MatVal m;
          Dim v1;
          {
             v1 = Dim.identity;
          }
          if ((mx.m_iarr==null))
          {
             m = agq(mx);
          }
          else               
          {
             m = agp(mx);
          }
          m.m_dim = v1;                           
          return m;
       }


    /// <summary>
    /// Per-cell sign. Scalar cells go through agm. Single-column matrix cells recurse through agn.
    /// Any other cell raises and returns the partly filled r.
    /// </summary>
    internal static MatVal ago(MatVal x)
       {
          int i;
          int k;
          object y;
          int l;
          int j;
          object item;
          MatVal m;
          NumVal s;
       
          l = x.Data.m_rows;
          MatVal r = new MatVal(l,(j = x.Data.m_cols));
       
          for (k = 0;((k < j));k++)
          {
             for (i = 0;((i < l));i++)
             {
                item = x.get___nd4735e3a265e16eee03f5971(i,k);
                if (((s = item as NumVal)!= ((NumVal)null)))
                {
                   y = Module1.agm(s);
                }
                else                  
                {
                   if (((m = item as MatVal)!= ((MatVal)null)))
                   {
                      if ((m.Data.m_cols!= 1))
                      {
                         AppException.Raise("must be vector",1);
                         return r;
                      }
                      y = Module1.agn(m);
                   }
                   else                     
                   {
                      AppException.Raise("must be a scalar or a vector",1);
                      return r;
                   }
                }
                r.set___nd4735e3a265e16eee03f5971(i,k,y);
             }
          }
          return r;
       }


    /// <summary>
    /// Complex-storage sign kernel, walking storage as agd does. Each element goes through mcsign,
    /// which raises for any element with a nonzero imaginary part. Every imaginary result mcsign
    /// writes is zero, so im_r is never allocated for an element that completes.
    /// </summary>
    internal static MatVal agp(MatVal x)
       {
          int i;
          int l;
          int n = x.Data.m_rows;
          int z = x.Data.m_cols * n;
          double[] im_r;
          double[] rp_xv;
          double[] im_xv;
          int j;
          double[] rp_r = new double[z];
       
          im_r = ((double[])null);
          if ((z != 0))
          {
             num_val arg = new num_val();
             num_val ans = new num_val();
             rp_xv = x.m_rarr;                    
             im_xv = x.m_iarr;                    
             l = 0;
             j = n;
             i = x.m_offset;
             for (;;)
             {
                arg.rp = rp_xv[i];
                arg.ip = im_xv[i];
                i = i + 1;                    
                mcsign(ref ans,ref arg);
                if ((System.Double.IsInfinity(ans.ip) || System.Double.IsInfinity(ans.rp)))
                {
                   AppException.Raise("floating point error");
                }
                rp_r[l] = ans.rp;
                if ((ans.ip != ((double)(0))))
                {
                   if ((im_r == null))
                   {
                      im_r = new double[z];
                   }
                   im_r[l] = ans.ip;
                }
                l = l + 1;                    
                if ((l >= j))
                {
                   if ((l >= z))
                   {
                      break;
                   }
                   j = n + j;                          
                   i = x.Data.m_anr - n + i;                          
                }
             }
          }
          return new MatVal(rp_r,im_r,n,x.Data.m_cols);
       }


    /// <summary>
    /// Real sign kernel, computed inline without mcsign. j is the row count, m the element count, w
    /// the output index of the current column end, and z the source index. Example: the column [-2,
    /// 0, 3.5] gives [-1, 0, 1]. A NaN element fails both comparisons and gives 0.
    /// </summary>
    internal static MatVal agq(MatVal x)
       {
          int l;
          double ans;
          double[] rp_x;
          int j = x.Data.m_rows;
          int z;
          int m = x.Data.m_cols * j;
          int w;
          double[] rp_r = new double[m];
       
          if ((m != 0))
          {
             rp_x = x.m_rarr;                 
             l = 0;
             w = j;
             z = x.m_offset;
             for (;;)
             {
                double v;
                v = rp_x[z];
                if ((v > ((double)(0))))
                {
                   ans = 1;
                }
                else                  
                {
                   if ((v < ((double)(0))))
                   {
                      ans = -1;
                   }
                   else                     
                   {
                      ans = ((double)(0));
                   }
                }
                z = z + 1;                 
                // ans is only ever -1, 0 or 1 here, so this infinity test never raises.
                if ((System.Double.IsInfinity(ans) != false))
                {
                   AppException.Raise("floating point error");
                }
                rp_r[l] = ans;
                l = l + 1;                 
                if ((l >= w))
                {
                   if ((l >= m))
                   {
                      break;
                   }
                   w = j + w;                       
                   z = x.Data.m_anr - j + z;                       
                }
             }
          }
          return new MatVal(rp_r,((double[])null),j,x.Data.m_cols);
       }


    /// <summary>
    /// Two-argument signum into r. For real a the result is the sign of a, with b used only when a
    /// is exactly zero. For complex a the result is a divided by a real scale from mcabs.
    /// </summary>
    internal static void mcsignum(ref num_val r,ref num_val a,ref num_val b)
       {
          // Real a gives 1 or -1 by its sign. An exact zero, including -0.0, copies b into r. For
          // example, signum(0, 5) gives 5 and signum(-3, 5) gives -1.
          if ((a.ip == ((double)(0))))
          {
             if ((a.rp > ((double)(0))))
             {
                r.rp = ((double)(1));
                r.ip = ((double)(0));
             }
             else               
             {
                if ((a.rp < ((double)(0))))
                {
                   r.rp = ((double)(-1));
                   r.ip = ((double)(0));
                }
                else                  
                {
                   r.rp = b.rp;
                   r.ip = b.ip;
                }
             }
          }
          else               
          {
             num_val lap;
             lap = new num_val();
             // Both parts of a are divided by lap.rp, the real part mcabs writes into lap; b plays
             // no part in this branch.
             mcabs(ref lap,ref a);
             r.rp = (a.rp / lap.rp);
             r.ip = (a.ip / lap.rp);
          }
       }


    /// <summary>
    /// Vector a with scalar b: requires a single-column a, then passes both to agx in the same
    /// order.
    /// </summary>
    internal static MatVal agr(MatVal a,NumVal b)
       {
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",1);
          }
          return agx(a,b);
       }


    /// <summary>
    /// Scalar-first form: b must be a single column. The pair goes to agy with the matrix first, so
    /// agy receives (b, a).
    /// </summary>
    internal static MatVal ags(NumVal a,MatVal b)
       {
          if ((b.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",2);
          }
          return agy(b,a);
       }


    /// <summary>
    /// NumVal signum. The Dim comes from b as in afl, the value from mcsignum, and an infinite part
    /// raises a floating point error.
    /// </summary>
    internal static NumVal agt(NumVal a,NumVal b)
       {
          NumVal r = new NumVal();
          Dim v1;
          Dim v2;
          v2 = b.m_dim;                           
          v1 = a.m_dim;                           
          if ((v1!=Dim.identity))
          {
             Dim.Id(v1,1);
          }
          if ((v2==Dim.identity))
          {
             v1 = v2;
          }
          else               
          {
             v1 = Dim.Id(v2,2);
          }
          r.m_dim = v1;                           
          mcsignum(ref r.Data,ref a.Data,ref b.Data);                           
          if (((((bool)System.Double.IsInfinity(r.Data.ip)) || ((bool)System.Double.IsInfinity(r.Data.rp)))))
          {
             AppException.Raise("floating point error");
          }
          return r;
       }


    /// <summary>
    /// Requires a single-column a, reporting failure with code 1, then passes a and b to agx.
    /// </summary>
    internal static MatVal agu(MatVal a,NumVal b)
       {
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",1);
          }
          return agx(a,b);
       }


    /// <summary>
    /// Requires a single-column a, reporting failure with code 2, then passes a and b to agy in the
    /// given order.
    /// </summary>
    internal static MatVal agv(MatVal a,NumVal b)
       {
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",2);
          }
          return agy(a,b);
       }


    /// <summary>
    /// Two vectors: both must be single-column with equal row counts, as in afm, before the pair
    /// goes to agz.
    /// </summary>
    internal static MatVal agw(MatVal a,MatVal b)
       {
          if ((a.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",1);
          }
       
          if ((b.Data.m_cols!= 1))
          {
             AppException.Raise("must be vector",2);
          }
       
          if ((a.Data.m_rows!= b.Data.m_rows))
          {
             AppException.Raise("array size mismatch",uint.MaxValue);
          }
          return agz(a,b);
       }


    /// <summary>
    /// Matrix-with-scalar dispatch. A boxed a goes to ahb. Otherwise the Dim comes from b as in
    /// afl, and the kernel is picked by which operands are complex: ahm for real a with real b, ahc
    /// for real a with complex b, and ahd for complex a whatever b is. b.Data is passed by
    /// reference.
    /// </summary>
    internal static MatVal agx(MatVal a,NumVal b)
       {
          if (((bool)a.HasPtrs))
          {
             return ahb(a,b);
          }
          MatVal r;
          Dim v1;
          Dim v2;
          v2 = b.m_dim;                           
          v1 = a.m_dim;                           
          if ((v1!=Dim.identity))
          {
             Dim.Id(v1,1);
          }
          if ((v2==Dim.identity))
          {
             v1 = v2;
          }
          else               
          {
             v1 = Dim.Id(v2,2);
          }
          if ((a.m_iarr==null))
          {
             if ((b.Data.ip == ((double)(0))))
             {
                r = ahm(a,ref b.Data);
             }
             else               
             {
                r = ahc(a,ref b.Data);
             }
          }
          else               
          {
             r = ahd(a,ref b.Data);
          }
          // The Dim is applied to the kernel's result only after the kernel returns.
          r.m_dim = v1;                           
          return r;
       }
}
