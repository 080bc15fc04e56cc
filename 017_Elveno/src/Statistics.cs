/*
 * Gives scripts an entry point for each statistical function, and each one either forwards its
 * object arguments to a helper in Module1 or computes the answer itself. The three- and
 * four-argument entry points pass their arguments on unchanged. The two-argument ones test each
 * argument for Mcd.NumVal or Mcd.MatVal, call one of four typed helpers, and otherwise raise an
 * application error that carries the argument's 1-based position. mean, hmean, gmean and kurt loop
 * over a variadic array of scalars and matrices, feed every argument's dimension through
 * Mcd.Dim.Eq, and build a new Mcd.NumVal. The struct keeps no state; kurt calls mean first and
 * relies on its type checks.
 */
using System; using System.Collections.Generic; using System.Text; using System.Windows.Forms; using System.Drawing; using System.ComponentModel; using Mcd;

namespace Elveno
{
  public partial struct Statistics
// structure ---------------------------------------
  {
    // function Dbeta -----------------------
    public static object Dbeta(object a, object b, object c)
    {
      // Passes all three arguments unchanged to Module1.iw and returns its result; nothing is
      // type-tested here, so any scalar-versus-matrix handling and any error raising happen inside
      // that helper.
      return Module1.iw(a,b,c);
    }
    // ========================================
    
    // function Dbinom ----------------------
    public static object Dbinom(object a, object b, object c)
    {
      // The same unchecked three-argument pass-through as Dbeta, this time to Module1.ix, keeping
      // the argument order a, b, c.
      return Module1.ix(a,b,c);
    }
    // ========================================
    
    // function Dcauchy ---------------------
    public static object Dcauchy(object a, object b, object c)
    {
      // Unchecked pass-through to Module1.iy; whatever that helper returns, including null, goes
      // straight back to the caller.
      return Module1.iy(a,b,c);
    }
    // ========================================
    
    // function Dchisq ----------------------
    public static object Dchisq(object a, object b)
    {
      // Chooses one of four helpers from the runtime types of a and b: qh for scalar with scalar,
      // kb for scalar with matrix, ka for matrix with scalar, qk for matrix with matrix. Only
      // Mcd.NumVal and Mcd.MatVal are accepted. An is test is false for null, so a null argument
      // ends at a Raise call like any other unsupported type.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.qh(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kb(a_Num0,b_Mat0);
        }
        // Reached when a is a scalar but b is neither type; the 2 is b's position, the same
        // 1-based convention mean builds with index+1.
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.ka(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.qk(a_Mat0,b_Mat0);
        }
        // Matrix a with an unsupported b; b is again reported as argument 2.
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      // Reached only when a matched neither type, so argument 1 is named.
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      // C# needs a value on every path; the caller gets null only if Raise returns instead of
      // throwing.
      return null;
    }
    // ========================================
    
    // function Dexp ------------------------
    public static object Dexp(object a, object b)
    {
      // The same four-way type dispatch as Dchisq, routed to ql, kd, kc and qo. Scalar-with-matrix
      // and matrix-with-scalar go to different helpers (kd versus kc), so swapping a and b changes
      // which code runs.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.ql(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kd(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.kc(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.qo(a_Mat0,b_Mat0);
        }
        // Matrix a with an unsupported b is reported against argument 2.
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function DF --------------------------
    public static object DF(object a, object b, object c)
    {
      // Forwards a, b and c unchanged to Module1.iz with no type checks of its own.
      return Module1.iz(a,b,c);
    }
    // ========================================
    
    // function Dgamma ----------------------
    public static object Dgamma(object a, object b)
    {
      // Dispatches on the types of a and b to qp (both scalar), kf (scalar, matrix), ke (matrix,
      // scalar) or qs (both matrix); any other type raises with the offending position.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.qp(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kf(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.ke(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.qs(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      // Neither scalar nor matrix for a; the error names argument 1.
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Dgeom -----------------------
    public static object Dgeom(object a, object b)
    {
      // Type dispatch to qt, kh, kg or qw for the four scalar/matrix pairings of a and b, with the
      // same position-numbered errors as the other two-argument functions.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.qt(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kh(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.kg(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.qw(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Dhypergeom ------------------
    public static object Dhypergeom(object a, object b, object c, object d)
    {
      // One of the three four-argument wrappers; passes a, b, c and d unchanged to Module1.ja and
      // leaves all checking to it.
      return Module1.ja(a,b,c,d);
    }
    // ========================================
    
    // function Dlnorm ----------------------
    public static object Dlnorm(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jb.
      return Module1.jb(a,b,c);
    }
    // ========================================
    
    // function Dlogis ----------------------
    public static object Dlogis(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jc.
      return Module1.jc(a,b,c);
    }
    // ========================================
    
    // function Dnbinom ---------------------
    public static object Dnbinom(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jd.
      return Module1.jd(a,b,c);
    }
    // ========================================
    
    // function Dnorm -----------------------
    public static object Dnorm(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.je; the argument order is kept exactly as
      // given.
      return Module1.je(a,b,c);
    }
    // ========================================
    
    // function Dpois -----------------------
    public static object Dpois(object a, object b)
    {
      // Routes to qx, kj, ki or ra depending on whether a and b are Mcd.NumVal or Mcd.MatVal; the
      // first failing argument, a before b, is the one named in the error.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.qx(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kj(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.ki(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.ra(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Dt --------------------------
    public static object Dt(object a, object b)
    {
      // Four-way type dispatch to rb, kl, kk or re; each branch casts only after a matching is
      // test, so the casts cannot fail.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.rb(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kl(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.kk(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.re(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      // Argument 1 was neither a scalar nor a matrix.
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Dunif -----------------------
    public static object Dunif(object a, object b, object c)
    {
      // Forwards a, b and c unchanged to Module1.jf.
      return Module1.jf(a,b,c);
    }
    // ========================================
    
    // function Dweibull --------------------
    public static object Dweibull(object a, object b)
    {
      // Dispatches scalar/matrix pairings of a and b to rf, kn, km or ri; unsupported types raise
      // with argument position 1 or 2.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.rf(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kn(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.km(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.ri(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Pbeta -----------------------
    public static object Pbeta(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jg.
      return Module1.jg(a,b,c);
    }
    // ========================================
    
    // function Pbinom ----------------------
    public static object Pbinom(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jh.
      return Module1.jh(a,b,c);
    }
    // ========================================
    
    // function Pcauchy ---------------------
    public static object Pcauchy(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.ji.
      return Module1.ji(a,b,c);
    }
    // ========================================
    
    // function Pchisq ----------------------
    public static object Pchisq(object a, object b)
    {
      // Four-way type dispatch to rj, kp, ko or rm, following the same branch order as Dchisq:
      // scalar a is tested first, then matrix a, then the error for argument 1.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.rj(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kp(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.ko(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.rm(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Pexp ------------------------
    public static object Pexp(object a, object b)
    {
      // Chooses rn, kr, kq or rr from the runtime types of a and b; mixed cases keep the scalar
      // and matrix in their original positions.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.rn(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kr(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.kq(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.rr(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      // Reported against argument 1 because a failed both type tests.
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function PF --------------------------
    public static object PF(object a, object b, object c)
    {
      // Forwards a, b and c unchanged to Module1.jj.
      return Module1.jj(a,b,c);
    }
    // ========================================
    
    // function Pgamma ----------------------
    public static object Pgamma(object a, object b)
    {
      // Type dispatch to rs, kt, ks or rw for the four combinations of scalar and matrix
      // arguments, with position-numbered errors for anything else.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.rs(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kt(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.ks(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.rw(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Pgeom -----------------------
    public static object Pgeom(object a, object b)
    {
      // Type dispatch to rx, kv, ku or sa; b is examined only after a has matched one of the two
      // accepted types.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.rx(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kv(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.ku(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.sa(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Phypergeom ------------------
    public static object Phypergeom(object a, object b, object c, object d)
    {
      // Four-argument pass-through to Module1.jk, like Dhypergeom and Qhypergeom.
      return Module1.jk(a,b,c,d);
    }
    // ========================================
    
    // function Plnorm ----------------------
    public static object Plnorm(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jl.
      return Module1.jl(a,b,c);
    }
    // ========================================
    
    // function Plogis ----------------------
    public static object Plogis(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jm.
      return Module1.jm(a,b,c);
    }
    // ========================================
    
    // function Pnbinom ---------------------
    public static object Pnbinom(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jn.
      return Module1.jn(a,b,c);
    }
    // ========================================
    
    // function Pnorm -----------------------
    public static object Pnorm(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jo.
      return Module1.jo(a,b,c);
    }
    // ========================================
    
    // function Ppois -----------------------
    public static object Ppois(object a, object b)
    {
      // Routes to sb, kx, kw or se by the scalar/matrix types of a and b; other types raise with
      // the failing argument's position.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.sb(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kx(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.kw(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.se(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Pt --------------------------
    public static object Pt(object a, object b)
    {
      // Four-way type dispatch to sf, kz, ky or si, laid out like every other two-argument
      // function here.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.sf(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.kz(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.ky(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.si(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Punif ----------------------
    public static object Punif(object a, object b, object c)
    {
      // Forwards a, b and c unchanged to Module1.jp.
      return Module1.jp(a,b,c);
    }
    // ========================================
    
    // function Pweibull --------------------
    public static object Pweibull(object a, object b)
    {
      // Dispatches to sj, lb, la or sm by argument types; mixed scalar/matrix calls in either
      // order are accepted.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.sj(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.lb(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.la(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.sm(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Qbeta -----------------------
    public static object Qbeta(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jq.
      return Module1.jq(a,b,c);
    }
    // ========================================
    
    // function Qbinom ----------------------
    public static object Qbinom(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jr.
      return Module1.jr(a,b,c);
    }
    // ========================================
    
    // function Qcauchy ---------------------
    public static object Qcauchy(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.js.
      return Module1.js(a,b,c);
    }
    // ========================================
    
    // function Qchisq ----------------------
    public static object Qchisq(object a, object b)
    {
      // Type dispatch to sn, ld, lc or sq for the scalar/matrix pairings of a and b, raising with
      // position 2 or 1 when a type is unsupported.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.sn(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.ld(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.lc(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.sq(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Qexp ------------------------
    public static object Qexp(object a, object b)
    {
      // Chooses sr, lf, le or su from the runtime types of a and b, as in the other two-argument
      // wrappers.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.sr(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.lf(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.le(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.su(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function QF --------------------------
    public static object QF(object a, object b, object c)
    {
      // Forwards a, b and c unchanged to Module1.jt.
      return Module1.jt(a,b,c);
    }
    // ========================================
    
    // function Qgamma ----------------------
    public static object Qgamma(object a, object b)
    {
      // Type dispatch to sv, lh, lg or sy; each branch returns at once, so at most one helper runs
      // per call.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.sv(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.lh(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.lg(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.sy(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Qgeom -----------------------
    public static object Qgeom(object a, object b)
    {
      // Type dispatch to sz, lj, li or tc, with errors naming argument 2 when only b is
      // unsupported.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.sz(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.lj(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.li(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.tc(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Qhypergeom ------------------
    public static object Qhypergeom(object a, object b, object c, object d)
    {
      // Four-argument pass-through to Module1.ju with no checks here.
      return Module1.ju(a,b,c,d);
    }
    // ========================================
    
    // function Qlnorm ----------------------
    public static object Qlnorm(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jv.
      return Module1.jv(a,b,c);
    }
    // ========================================
    
    // function Qlogis ----------------------
    public static object Qlogis(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jw.
      return Module1.jw(a,b,c);
    }
    // ========================================
    
    // function Qnbinom ---------------------
    public static object Qnbinom(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jx.
      return Module1.jx(a,b,c);
    }
    // ========================================
    
    // function Qnorm -----------------------
    public static object Qnorm(object a, object b, object c)
    {
      // Unchecked three-argument pass-through to Module1.jy.
      return Module1.jy(a,b,c);
    }
    // ========================================
    
    // function Qpois -----------------------
    public static object Qpois(object a, object b)
    {
      // Routes to td, ll, lk or tg according to whether a and b are scalars or matrices.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.td(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.ll(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.lk(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.tg(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Qt --------------------------
    public static object Qt(object a, object b)
    {
      // Four-way type dispatch to th, ln, lm or tk, with the usual position-numbered errors.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.th(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.ln(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.lm(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.tk(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function Qunif ----------------------
    public static object Qunif(object a, object b, object c)
    {
      // Forwards a, b and c unchanged to Module1.jz.
      return Module1.jz(a,b,c);
    }
    // ========================================
    
    // function Qweibull --------------------
    public static object Qweibull(object a, object b)
    {
      // Type dispatch to tl, lp, lo or to; anything other than Mcd.NumVal or Mcd.MatVal is refused
      // by position.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.tl(a_Num0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.lp(a_Num0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        if (b is Mcd.NumVal)
        {
          Mcd.NumVal b_Num0=(Mcd.NumVal)b;
          return Module1.lo(a_Mat0,b_Num0);
        }
        if (b is Mcd.MatVal)
        {
          Mcd.MatVal b_Mat0=(Mcd.MatVal)b;
          return Module1.to(a_Mat0,b_Mat0);
        }
        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      return null;
    }
    // ========================================
    
    // function rand ------------------------
    public static object rand(object a)
    {
      // The one-argument form of the dispatch: tp for a scalar, lq for a matrix, and an error
      // naming argument 1 for anything else.
      if (a is Mcd.NumVal)
      {
        Mcd.NumVal a_Num0=(Mcd.NumVal)a;
        return Module1.tp(a_Num0);
      }
      if (a is Mcd.MatVal)
      {
        Mcd.MatVal a_Mat0=(Mcd.MatVal)a;
        return Module1.lq(a_Mat0);
      }
      Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
      // Null reaches the caller only if Raise returns.
      return null;
    }
    // ========================================
    
    // function Var -------------------------
    public static object Var(object[] a)
    {
      // Passes the whole argument array to Module1.var_imp with SP.LIT; the lowercase var passes
      // SP.POP, so the two differ only in that flag.
      return Module1.var_imp(a,SP.LIT);
    }
    // ========================================
    
    // function var -------------------------
    public static object @var(object[] a)
    {
      // C# names are case-sensitive, so this is a separate method from Var; the @ marks var as a
      // plain identifier.
      return Module1.var_imp(a,SP.POP);
    }
    // ========================================
    
    // function mean ------------------------
    public static object mean(object[] a)
    {
      // Averages every element of every argument as one pooled sample, keeping real and imaginary
      // totals apart. For example, the 2x2 matrix [1 2; 3 4] together with the scalar 5 gives
      // count 5, sumRe 15 and a result of 3.
      int count=0;
      double sumRe=0;
      double sumIm=0;
      Mcd.Dim dim=null;
      for (int index=0; index<a.Length; ++index)
      {
        object item=a[index];
        Mcd.MatVal mat=item as Mcd.MatVal;
        if (mat!=null)
        {
          // Matrices that hold nested values (HasPtrs) are refused, naming the argument's 1-based
          // position.
          if (mat.HasPtrs)
            Mpl.Run.AppException.Raise("may not be nested",(uint)(index+1));
          // The running dimension starts as null, and each argument's m_dim goes through
          // Mcd.Dim.Eq with it. The returned Dim replaces the running one and ends up on the
          // result.
          dim=Mcd.Dim.Eq(dim,((Mcd.DimVal)mat).m_dim,(uint)(index+1));
          int rows=mat.Rows;
          int cols=mat.Cols;
          for (int row=0; row<rows; ++row)
          {
            // count grows by cols once for each row, so a rows x cols matrix adds rows*cols; an
            // empty matrix adds nothing to the count or to the sums.
            if (0<cols)
            {
              count=cols+count;
              for (int col=0; col<cols; ++col)
                sumRe=mat.get_real(row,col)+sumRe;
            }
          }
          // Imaginary parts are summed in a second pass only when the matrix has them; a purely
          // real matrix leaves sumIm unchanged.
          if (mat.HasImag)
            for (int row=0; row<rows; ++row)
              for (int col=0; col<cols; ++col)
                sumIm=mat.get_imag(row,col)+sumIm;
        }
        else
        {
          Mcd.NumVal num=item as Mcd.NumVal;
          // Any argument that is neither a matrix nor a scalar is refused by its position.
          if (num==null)
            Mpl.Run.AppException.Raise("must be a scalar or a matrix",(uint)(index+1));
          dim=Mcd.Dim.Eq(dim,((Mcd.DimVal)num).m_dim,(uint)(index+1));
          // A scalar adds both its parts and counts as one sample point.
          sumRe=num.Data.rp+sumRe;
          sumIm=num.Data.ip+sumIm;
          count=count+1;
        }
      }
      // With no arguments, or only empty matrices, count is 0 and both parts become 0/0, which is
      // NaN in double arithmetic.
      double total=count;
      return new Mcd.NumVal(sumRe/total,sumIm/total,dim);
    }
    // ========================================
    
    // function hmean -----------------------
    public static object hmean(object[] a)
    {
      // Harmonic mean: the element count divided by the sum of reciprocals, taken over all
      // elements of all arguments. For example, 1, 2 and 4 give a sum of 1 + 0.5 + 0.25 = 1.75 and
      // a result of 3/1.75 ≈ 1.714. The result's imaginary part is always 0.
      int count=0;
      double sum=0;
      Mcd.Dim dim=null;
      for (int index=0; index<a.Length; ++index)
      {
        object item=a[index];
        Mcd.MatVal mat=item as Mcd.MatVal;
        if (mat!=null)
        {
          // Called with the argument's position before any element of the matrix is read.
          mat.assertRealMatrix((uint)(index+1));
          Mcd.Dim matDim=((Mcd.DimVal)mat).m_dim;
          // The reference comparison skips Dim.Eq when the item carries the very same Dim object
          // as the running one. On the first argument dim is null, so Eq runs unless the item's
          // m_dim is also null.
          if ((object)dim!=(object)matDim)
            dim=Mcd.Dim.Eq(dim,matDim,(uint)(index+1));
          for (int col=0; col<mat.Cols; ++col)
          {
            for (int row=0; row<mat.Rows; ++row)
            {
              // Reads the backing array directly: element (row, col) sits at Anr*col + m_offset +
              // row, so columns lie Anr apart. For example, Anr 3 and offset 0 put (1, 2) at index
              // 7.
              int pos=mat.Anr*col+mat.m_offset+row;
              double value=mat.m_rarr[pos];
              // Zero and negative elements are rejected, which also keeps 1/value finite.
              if (value<=0)
                Mpl.Run.AppException.Raise("must be positive",(uint)(index+1));
              sum=1/value+sum;
              count=count+1;
            }
          }
        }
        else
        {
          Mcd.NumVal num=item as Mcd.NumVal;
          if (num==null)
            Mpl.Run.AppException.Raise("must be a scalar or a matrix",(uint)(index+1));
          Mcd.Dim numDim=((Mcd.DimVal)num).m_dim;
          if ((object)dim!=(object)numDim)
            dim=Mcd.Dim.Eq(dim,numDim,(uint)(index+1));
          // A scalar must have a zero imaginary part and a strictly positive real part before its
          // reciprocal is added.
          if (num.Data.ip!=0)
            Mpl.Run.AppException.Raise("must be real",(uint)(index+1));
          if (num.Data.rp<=0)
            Mpl.Run.AppException.Raise("must be positive",(uint)(index+1));
          sum=1/num.Data.rp+sum;
          count=count+1;
        }
      }
      // count is promoted to double for the division; with no arguments this is 0/0.0, giving NaN.
      return new Mcd.NumVal(count/sum,0,dim);
    }
    // ========================================
    
    // function gmean -----------------------
    public static object gmean(object[] a)
    {
      // Geometric mean, computed as exp of the average natural log. For example, 2 and 8 give ln 2
      // + ln 8 = ln 16; dividing by 2 gives ln 4, and exp gives 4. Summing logs avoids forming the
      // product itself.
      int count=0;
      double sum=0;
      Mcd.Dim dim=null;
      for (int index=0; index<a.Length; ++index)
      {
        object item=a[index];
        Mcd.MatVal mat=item as Mcd.MatVal;
        if (mat!=null)
        {
          mat.assertRealMatrix((uint)(index+1));
          Mcd.Dim matDim=((Mcd.DimVal)mat).m_dim;
          if ((object)dim!=(object)matDim)
            dim=Mcd.Dim.Eq(dim,matDim,(uint)(index+1));
          for (int col=0; col<mat.Cols; ++col)
          {
            for (int row=0; row<mat.Rows; ++row)
            {
              int pos=mat.Anr*col+mat.m_offset+row;
              double value=mat.m_rarr[pos];
              // Requiring value > 0 keeps Math.Log finite; Log(0) is negative infinity and the log
              // of a negative number is NaN.
              if (value<=0)
                Mpl.Run.AppException.Raise("must be positive",(uint)(index+1));
              sum=System.Math.Log(value)+sum;
              count=count+1;
            }
          }
        }
        else
        {
          Mcd.NumVal num=item as Mcd.NumVal;
          if (num==null)
            Mpl.Run.AppException.Raise("must be a scalar or a matrix",(uint)(index+1));
          Mcd.Dim numDim=((Mcd.DimVal)num).m_dim;
          if ((object)dim!=(object)numDim)
            dim=Mcd.Dim.Eq(dim,numDim,(uint)(index+1));
          // Scalars follow the same rules as matrix elements: real and strictly positive.
          if (num.Data.ip!=0)
            Mpl.Run.AppException.Raise("must be real",(uint)(index+1));
          if (num.Data.rp<=0)
            Mpl.Run.AppException.Raise("must be positive",(uint)(index+1));
          sum=System.Math.Log(num.Data.rp)+sum;
          count=count+1;
        }
      }
      // sum/count promotes count to double, so the average log is not truncated to an integer.
      return new Mcd.NumVal(System.Math.Exp(sum/count),0,dim);
    }
    // ========================================
    
    // function kurt ------------------------
    public static object kurt(object[] a)
    {
      // Sample excess kurtosis, computed in three steps. A first pass counts elements and checks
      // dimensions, with mean supplying the average. A second pass sums the deviations, their
      // squared magnitudes and their complex fourth powers. The bias-corrected formula is then
      // applied. Complex inputs yield a complex result.
      int count=0;
      Mcd.Dim dim=null;
      // mean walks the same arguments first and raises on values that are neither scalars nor
      // matrices. The later casts to Mcd.DimVal and Mcd.MatVal assume every item passed that
      // check.
      Mcd.NumVal average=mean(a) as Mcd.NumVal;
      double avgRe=average.Data.rp;
      double avgIm=average.Data.ip;
      for (int index=0; index<a.Length; ++index)
      {
        Mcd.MatVal mat=a[index] as Mcd.MatVal;
        if (mat!=null)
        {
          // Matrices must pass the IsUniform test, or the argument is reported as nested.
          if (!mat.IsUniform)
            Mpl.Run.AppException.Raise("may not be nested",(uint)(index+1));
          // A matrix contributes rows*cols points, the same total mean reaches by adding cols once
          // per row.
          count=mat.Rows*mat.Cols+count;
        }
        else
          count=count+1;
        // Dimensions are combined here as in hmean, by reference comparison followed by
        // Mcd.Dim.Eq.
        Mcd.Dim itemDim=((Mcd.DimVal)a[index]).m_dim;
        if ((object)dim!=(object)itemDim)
          dim=Mcd.Dim.Eq(dim,itemDim,(uint)(index+1));
      }
      // At least four points are needed because the formula below divides by count-1, count-2 and
      // count-3.
      if (count<4)
        Mpl.Run.AppException.Raise("not enough sample points",1);
      double sumRe=0;
      double sumIm=0;
      double sumSq=0;
      double sum4Re=0;
      double sum4Im=0;
      for (int index=0; index<a.Length; ++index)
      {
        object item=a[index];
        Mcd.NumVal num=item as Mcd.NumVal;
        if (num!=null)
        {
          // For deviation d = x - average, the loop accumulates Re d into sumRe, Im d into sumIm
          // and |d|² into sumSq.
          double devRe=num.Data.rp-avgRe;
          sumRe=devRe+sumRe;
          double sq=devRe*devRe;
          sumSq=sq+sumSq;
          if (num.Data.ip!=0)
          {
            double devIm=num.Data.ip-avgIm;
            sumIm=devIm+sumIm;
            double imSq=devIm*devIm;
            sumSq=imSq+sumSq;
            // sq becomes Re(d²) = re² - im² and cross is Im(d²) = 2·re·im. So d⁴ = (sq² - cross²)
            // + i·2·sq·cross, and its parts are spread over sum4Re and sum4Im here and in the next
            // line.
            sq=sq-imSq;
            double cross=devRe*2*devIm;
            sum4Re=sum4Re-cross*cross;
            sum4Im=sq*2*cross+sum4Im;
          }
          sum4Re=sq*sq+sum4Re;
        }
        else
        {
          Mcd.MatVal mat=item as Mcd.MatVal;
          // The imaginary terms are computed only when the matrix has an imaginary array.
          bool hasImag=mat.m_iarr!=null;
          int cols=mat.Cols;
          int rows=mat.Rows;
          for (int col=0; col<cols; ++col)
          {
            for (int row=0; row<rows; ++row)
            {
              // Same direct column-major indexing as hmean, reading both the real and imaginary
              // arrays at pos.
              int pos=mat.Anr*col+mat.m_offset+row;
              double devRe=mat.m_rarr[pos]-avgRe;
              sumRe=devRe+sumRe;
              double sq=devRe*devRe;
              sumSq=sq+sumSq;
              if (hasImag)
              {
                double devIm=mat.m_iarr[pos]-avgIm;
                sumIm=devIm+sumIm;
                double imSq=devIm*devIm;
                sumSq=imSq+sumSq;
                sq=sq-imSq;
                double cross=devRe*2*devIm;
                sum4Re=sum4Re-cross*cross;
                sum4Im=sq*2*cross+sum4Im;
              }
              sum4Re=sq*sq+sum4Re;
            }
          }
        }
      }
      double total=count;
      double less1=total-1;
      // Variance is (Σ|d|² - |Σd|²/n)/(n-1). Σd is zero in exact arithmetic, so the subtracted
      // term only removes the rounding left in the average.
      double variance=(sumSq-(sumIm*sumIm+sumRe*sumRe)/total)/less1;
      double less2=total-2;
      double less3=total-3;
      // The bias-correction factor n(n+1)/((n-1)(n-2)(n-3)); for n = 4 it is 20/6.
      double factor=(total+1)*total/(less2*less1*less3);
      double varianceSq=variance*variance;
      // Worked example for 1, 2, 3, 4. The deviations are ±0.5 and ±1.5, giving variance 5/3 and
      // Σd⁴ = 10.25. The first term is (10/3)·10.25·9/25 = 12.3, and subtracting 3·9/2 = 13.5
      // leaves -1.2.
      double resultRe=factor*sum4Re/varianceSq-less1*less1/(less3*less2)*3;
      double resultIm=factor*sum4Im/varianceSq;
      // The result carries Mcd.Dim.identity rather than the combined input dimension, since
      // kurtosis is a ratio in which the units cancel.
      return new Mcd.NumVal(resultRe,resultIm,Mcd.Dim.identity);
    }
    // ========================================
  }
// ---------------------------------------------------
}
