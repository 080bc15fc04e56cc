/*
 * Aggregates user functions over numeric ranges. Integrate checks the tolerance and hands off to
 * IntegMain, while prod_op and sum_op call a Function at each point of a range and fold the
 * results into a product or a sum. Scalar results are kept as real and imaginary parts with a
 * combined dimension, and the first matrix result switches the rest of the range to matrix
 * arithmetic.
 */
using System;

using Mcd;
using Mpl.Run;

namespace Elveno
{
    public partial struct Calculus
    {
        public static Object Integrate( Object tol, Function integrand,
            Object upper, Object lower, int algo)
        {
            double eps = 0;
            string emsg = "must be real";
            // The tolerance must be a non-null DimVal whose IsReal is nonzero; otherwise the error
            // is raised with code 1 and eps stays 0.
            if( (tol!=null) && ((DimVal)tol).IsReal!=0)
            {
                eps = ((DimVal)tol).asReal();
            }
            else
            {
                AppException.Raise( emsg,1);
            }
            return Calculus.IntegMain( eps, null, integrand,
                upper, lower, algo);
        }

        public static Object prod_op( Function f, DimVal x )
        {
            RngVal xrng = x.asRange(2);
            double rreal = 1.0;
            double rimag = 0.0;
            Dim rdim = Dim.identity;
            int nn = xrng.Rsize;
            // One NumVal is reused as the argument for every call, and for scalar results it is
            // also the returned value.
            NumVal arg = new NumVal( 0.0, 0.0, xrng.m_dim );
            F<Object, Object> func_0 = f.AsDelegate_1();
            for( int i=0; i<nn; i++ )
            {
                arg.Data.rp = xrng.get(i);
                Object y = func_0(arg);
                NumVal yy = y as NumVal;
                if( yy!=null )
                {
                    double yreal = yy.Data.rp;
                    double yimag = yy.Data.ip;
                    rdim = Dim.Mult( rdim, yy.m_dim );
                    // A real factor scales both parts, so with rreal 2, rimag 3 and a factor of 2
                    // the running product becomes 4+6i.
                    if( yimag==0.0 )
                    {
                        rreal *= yreal;
                        rimag *= yreal;
                    }
                    else
                    {
                        // Complex product: multiplying 2+3i by 0+1i gives temp = 0*2 - 1*3 = -3
                        // and rimag = 0*3 + 1*2 = 2, so the result is -3+2i.
                        double temp = yreal*rreal - yimag*rimag;
                        rimag = yreal*rimag + yimag*rreal;
                        rreal = temp;
                    }
                }
                else
                {
                    MatVal m = y as MatVal;
                    if( m!=null )
                    {
                        Object w;
                        int j;
                        // The matrix is the left factor and takes in the scalar product of the
                        // earlier points, and the later points are multiplied on the right in
                        // range order.
                        w = Matrix.mult(m, new NumVal(rreal,rimag,rdim));
                        for( j=i+1; j<nn; j++ )
                        {
                            arg.Data.rp = xrng.get(j);
                            Object mm = func_0(arg);
                            w = Matrix.mult(w,mm);
                        }
                        return w;
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a matrix",2);
                        break;
                    }
                }
            }
            // An empty range yields 1 with the identity dimension.
            arg.Data.rp = rreal;
            arg.Data.ip = rimag;
            arg.m_dim = rdim;
            return arg;
        }

        public static Object sum_op( Function f, DimVal x )
        {
            double rreal = 0.0;
            double rimag = 0.0;
            RngVal xrng = x.asRange(2);
            int nn = xrng.Rsize;
            NumVal arg = new NumVal(0.0, 0.0, xrng.m_dim );
            Dim rdim = null;
            F<Object, Object> func_0 = f.AsDelegate_1();
            for( int i = 0; i < nn; ++i)
            {
                arg.Data.rp = xrng.get(i);
                Object val = func_0(arg);
                NumVal nval = val as NumVal;
                if( nval!=null )
                {
                    rreal = nval.Data.rp + rreal;
                    rimag = nval.Data.ip + rimag;
                    // Dimensions are combined through Dim.Eq starting from null, so an empty range
                    // returns 0 with a null dimension.
                    rdim = Dim.Eq( rdim, nval.m_dim );
                    continue;
                }
                MatVal mval = val as MatVal;
                if( mval!=null )
                {
                    Object result;
                    // nn becomes the last index, so with three points and a matrix at index 0 the
                    // loop adds the values at indices 1 and 2.
                    nn = nn-1;
                    result = Core.add( mval, new NumVal(rreal,rimag,rdim));
                    if( i < nn )
                    {
                        do
                        {
                            arg.Data.rp = xrng.get(++i);
                            Object mm = func_0(arg);
                            result = Core.add(result, mm);
                        }
                        while ( i < nn );
                    }
                    return result;
                }
                AppException.Raise("must be a scalar or a matrix",1);
                break;
            }
            arg.Data.rp = rreal;
            arg.Data.ip = rimag;
            arg.m_dim = rdim;
            return arg;
        }
    }
}
