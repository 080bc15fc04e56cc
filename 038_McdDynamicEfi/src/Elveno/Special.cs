using System;
using Mcd;
using Mpl.Run;
using SF = MathNet.Numerics.SpecialFunctions;

namespace Elveno
{
    /// <summary>
    /// Special functions of real, dimensionless arguments: gamma family, incomplete beta,
    /// hypergeometric series, Kelvin functions and the classical orthogonal polynomials.
    /// </summary>
    public static class Special
    {
        private static double D(object o, uint arg)
        {
            DimVal v = (DimVal)o;
            Dim.Id(v.m_dim, arg);
            return v.asReal(arg);
        }

        private static int Order(object o, uint arg)
        {
            DimVal v = (DimVal)o;
            Dim.Id(v.m_dim, arg);
            int n = v.asInt(arg);
            if (n < 0) AppException.Raise("must be a non-negative integer", arg);
            return n;
        }

        private static NumVal N(double v) { return new NumVal(v); }

        /// <summary>Gamma(z): Γ(z); Gamma(a, x): the upper incomplete gamma function Γ(a, x).</summary>
        public static object Gamma(object a, object x)
        {
            double s = D(a, 1);
            if (x == null) return N(SF.Gamma(s));
            double t = D(x, 2);
            if (t < 0) AppException.Raise("must be non-negative", 2);
            return N(SF.GammaUpperIncomplete(s, t));
        }

        public static object LnGamma(object x)
        {
            double t = D(x, 1);
            if (t <= 0) AppException.Raise("must be positive", 1);
            return N(SF.GammaLn(t));
        }

        /// <summary>Psi(x): the digamma function; Psi(n, x): its n-th derivative.</summary>
        public static object Psi(object a, object b)
        {
            if (b == null) return N(SF.DiGamma(D(a, 1)));
            int n = Order(a, 1);
            double x = D(b, 2);
            if (n == 0) return N(SF.DiGamma(x));
            if (x <= 0 && x == Math.Floor(x)) AppException.Raise("must not be a non-positive integer", 2);
            double sum = 0, sign = n % 2 == 1 ? 1 : -1, fact = SF.Factorial(n);
            while (x < 30) { sum += sign * fact / Math.Pow(x, n + 1); x++; }
            double[] bern = { 1.0 / 6, -1.0 / 30, 1.0 / 42, -1.0 / 30, 5.0 / 66, -691.0 / 2730 };
            double asym = SF.Factorial(n - 1) / Math.Pow(x, n) + fact / (2 * Math.Pow(x, n + 1));
            for (int k = 1; k <= bern.Length; k++)
                asym += bern[k - 1] * Math.Exp(SF.FactorialLn(2 * k + n - 1) - SF.FactorialLn(2 * k)) / Math.Pow(x, 2 * k + n);
            return N(sum + sign * asym);
        }

        /// <summary>ibeta(a, x, y): the incomplete beta function of x and y at a (0..1), regularised.</summary>
        public static object Ibeta(object a, object x, object y)
        {
            double t = D(a, 1), p = D(x, 2), q = D(y, 3);
            if (t < 0 || t > 1) AppException.Raise("must be between 0 and 1", 1);
            if (p <= 0 || q <= 0) AppException.Raise("must be positive", p <= 0 ? 2u : 3u);
            return N(SF.BetaRegularized(p, q, t));
        }

        /// <summary>fhyper(a, b, c, x): the Gauss hypergeometric function 2F1, |x| below 1.</summary>
        public static object Fhyper(object a, object b, object c, object x)
        {
            double p = D(a, 1), q = D(b, 2), r = D(c, 3), z = D(x, 4);
            if (z <= -1 || z >= 1) AppException.Raise("must be between -1 and 1", 4);
            if (z < -0.5) return N(Math.Pow(1 - z, -p) * F21(p, r - q, r, z / (z - 1)));
            return N(F21(p, q, r, z));
        }

        private static double F21(double a, double b, double c, double z)
        {
            double term = 1, sum = 1;
            for (int k = 0; k < 100000 && Math.Abs(term) > 1e-16 * Math.Abs(sum); k++)
            {
                term *= (a + k) * (b + k) / ((c + k) * (k + 1)) * z;
                sum += term;
                if (term == 0) break;
            }
            return sum;
        }

        /// <summary>mhyper(a, b, x): the confluent hypergeometric function 1F1.</summary>
        public static object Mhyper(object a, object b, object x)
        {
            double p = D(a, 1), q = D(b, 2), z = D(x, 3);
            if (z < 0) return N(Math.Exp(z) * M11(q - p, q, -z));
            return N(M11(p, q, z));
        }

        private static double M11(double a, double b, double z)
        {
            double term = 1, sum = 1;
            for (int k = 0; k < 100000 && Math.Abs(term) > 1e-16 * Math.Abs(sum); k++)
            {
                term *= (a + k) / ((b + k) * (k + 1)) * z;
                sum += term;
                if (term == 0) break;
            }
            return sum;
        }

        private static double Kelvin(int n, double x, bool imag)
        {
            double sum = 0, h = x / 2;
            for (int k = 0; k < 400; k++)
            {
                double ang = (0.75 * n + 0.5 * k) * Math.PI;
                double t = Math.Exp((2 * k + n) * Math.Log(Math.Abs(h)) - SF.FactorialLn(k) - SF.GammaLn(n + k + 1));
                if (h < 0 && (2 * k + n) % 2 == 1) t = -t;
                if (h == 0) t = 2 * k + n == 0 ? 1 : 0;
                sum += (imag ? Math.Sin(ang) : Math.Cos(ang)) * t;
                if (k > x && Math.Abs(t) < 1e-17 * Math.Max(1, Math.Abs(sum))) break;
            }
            return sum;
        }

        /// <summary>ber(n, x): the Kelvin function, the real part of J_n(x e^(3πi/4)).</summary>
        public static object Ber(object n, object x) { return N(Kelvin(Order(n, 1), D(x, 2), false)); }

        /// <summary>bei(n, x): the imaginary part of J_n(x e^(3πi/4)).</summary>
        public static object Bei(object n, object x) { return N(Kelvin(Order(n, 1), D(x, 2), true)); }

        // Three-term recurrence p_{k+1} = f(k, p_k, p_{k-1}) from p_0 and p_1.
        private static object Poly(object n, object x, Func<double, double> p1, Func<int, double, double, double, double> next)
        {
            int m = Order(n, 1);
            double t = D(x, 2), a = 1, b = p1(t);
            if (m == 0) return N(a);
            for (int k = 1; k < m; k++) { double c = next(k, t, b, a); a = b; b = c; }
            return N(b);
        }

        /// <summary>Her(n, x): the Hermite polynomial (physicists').</summary>
        public static object Her(object n, object x) { return Poly(n, x, t => 2 * t, (k, t, b, a) => 2 * t * b - 2 * k * a); }

        /// <summary>Lag(n, x): the Laguerre polynomial.</summary>
        public static object Lag(object n, object x) { return Poly(n, x, t => 1 - t, (k, t, b, a) => ((2 * k + 1 - t) * b - k * a) / (k + 1)); }

        /// <summary>Leg(n, x): the Legendre polynomial.</summary>
        public static object Leg(object n, object x) { return Poly(n, x, t => t, (k, t, b, a) => ((2 * k + 1) * t * b - k * a) / (k + 1)); }

        /// <summary>Tcheb(n, x): the Chebyshev polynomial of the first kind.</summary>
        public static object Tcheb(object n, object x) { return Poly(n, x, t => t, (k, t, b, a) => 2 * t * b - a); }

        /// <summary>Ucheb(n, x): the Chebyshev polynomial of the second kind.</summary>
        public static object Ucheb(object n, object x) { return Poly(n, x, t => 2 * t, (k, t, b, a) => 2 * t * b - a); }

        /// <summary>Jac(n, a, b, x): the Jacobi polynomial P_n^(a,b)(x), a and b above -1.</summary>
        public static object Jac(object n, object a, object b, object x)
        {
            int m = Order(n, 1);
            double al = D(a, 2), be = D(b, 3), t = D(x, 4);
            if (al <= -1 || be <= -1) AppException.Raise("must be greater than -1", al <= -1 ? 2u : 3u);
            double p0 = 1, p1 = (al - be) / 2 + (al + be + 2) * t / 2;
            if (m == 0) return N(p0);
            for (int k = 2; k <= m; k++)
            {
                double s = 2 * k + al + be;
                double c1 = 2 * k * (k + al + be) * (s - 2);
                double c2 = (s - 1) * (s * (s - 2) * t + al * al - be * be);
                double c3 = 2 * (k + al - 1) * (k + be - 1) * s;
                double p2 = (c2 * p1 - c3 * p0) / c1;
                p0 = p1; p1 = p2;
            }
            return N(p1);
        }
    }
}
