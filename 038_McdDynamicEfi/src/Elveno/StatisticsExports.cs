using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
    /// <summary>
    /// The distributions of montecarlo: each takes its parameters as a vector and gives the
    /// function that draws n values of it.
    /// </summary>
    public static class StatisticsExports
    {
        private static object[] Params(object v, int count)
        {
            MatVal m = ((DimVal)v).asMatrix(1);
            if (m.Isize != count) AppException.Raise("must have " + count + " elements", 1);
            object[] r = new object[count];
            for (int i = 0; i < count; i++) r[i] = m.get(i);
            return r;
        }

        private static object Sampler(Func<object, object> draw)
        {
            return new FunVal(DelegateFunction.make(new F<object, object>(draw), 1));
        }

        /// <summary>Normal([μ, σ]).</summary>
        public static object Normal(object v)
        {
            object[] p = Params(v, 2);
            return Sampler(n => Statistics.rnorm(n, p[0], p[1]));
        }

        /// <summary>Uniform([a, b]).</summary>
        public static object Uniform(object v)
        {
            object[] p = Params(v, 2);
            return Sampler(n => Statistics.runif(n, p[0], p[1]));
        }

        /// <summary>LogNormal([μ, σ]).</summary>
        public static object LogNormal(object v)
        {
            object[] p = Params(v, 2);
            return Sampler(n => Statistics.rlnorm(n, p[0], p[1]));
        }

        /// <summary>Weibull([s]): shape s.</summary>
        public static object Weibull(object v)
        {
            object[] p = Params(v, 1);
            return Sampler(n => Statistics.rweibull(n, p[0]));
        }
    }
}
