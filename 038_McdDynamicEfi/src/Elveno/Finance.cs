/*
 * Computes time-value-of-money results: each public entry point turns its arguments into doubles
 * through D, Opt, Type or V, with a null optional argument taking its default, and passes them to
 * shared closed-form helpers. Fv and Pmt solve the annuity equation for one unknown, Ipmt builds
 * the interest share of a single payment from both, and Cumulative sums Ipmt over a range of
 * periods. rate and irr have no closed form, so they hand a function to Root, which runs Newton's
 * method with a numerical derivative. No state is kept between calls.
 */
using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
    /// <summary>
    /// The financial built-ins: annuities (payments at the end of each period, type 0, or at
    /// the start, type 1; money paid out negative), rates and cash-flow values.
    /// </summary>
    public static class Finance
    {
        private static double D(object o, uint arg) { return ((DimVal)o).asReal(arg); }

        private static double Opt(object o, uint arg, double dflt) { return o == null ? dflt : D(o, arg); }

        private static NumVal N(double v) { return new NumVal(v); }

        /// <summary>
        /// Reads the elements in the order get_real_mixed(i) gives them, so a matrix of any shape
        /// is accepted as a list of cash flows.
        /// </summary>
        private static double[] V(object o, uint arg)
        {
            MatVal m = ((DimVal)o).asMatrix(arg);
            double[] r = new double[m.Isize];
            for (int i = 0; i < r.Length; i++) r[i] = m.get_real_mixed(i);
            return r;
        }

        private static double Type(object o, uint arg)
        {
            double t = Opt(o, arg, 0);
            if (t != 0 && t != 1) AppException.Raise("must be 0 or 1", arg);
            return t;
        }

        /// <summary>
        /// Future value of pv and n payments of pmt, sign flipped; paying at period starts (t = 1)
        /// gives each payment one more period of growth via the factor 1 + r. Example: r = 0.1, n =
        /// 2, pmt = -100, pv = 0, t = 0 gives g = 1.21 and 100 * 0.21 / 0.1 = 210.
        /// </summary>
        private static double Fv(double r, double n, double pmt, double pv, double t)
        {
            // At r = 0 the general formula would divide by zero, so the flows are just added.
            if (r == 0) return -(pv + pmt * n);
            double g = Math.Pow(1 + r, n);
            return -(pv * g + pmt * (1 + r * t) * (g - 1) / r);
        }

        /// <summary>
        /// Solves the same equation as Fv for the payment, with fv as the target. Example: r = 0, n
        /// = 4, pv = 100 gives -25.
        /// </summary>
        private static double Pmt(double r, double n, double pv, double fv, double t)
        {
            if (r == 0) return -(pv + fv) / n;
            double g = Math.Pow(1 + r, n);
            return -r * (fv + pv * g) / ((1 + r * t) * (g - 1));
        }

        private static double Ipmt(double r, double per, double n, double pv, double fv, double t)
        {
            double p = Pmt(r, n, pv, fv, t);
            // With payments at period starts, the first payment comes before any interest has
            // accrued, so it carries none; later periods take the balance over per - 2 periods and
            // then take out the start-of-period payment p.
            if (t == 1) return per == 1 ? 0 : (Fv(r, per - 2, p, pv, 1) - p) * r;
            // Interest for period per is r times the sign-flipped balance left after per - 1
            // end-of-period payments.
            return Fv(r, per - 1, p, pv, 0) * r;
        }

        private static void Period(double per, double n, uint arg)
        {
            if (per < 1 || per > n) AppException.Raise("must be between 1 and the number of periods", arg);
        }

        public static object fv(object rate, object nper, object pmt, object pv, object type)
        {
            return N(Fv(D(rate, 1), D(nper, 2), D(pmt, 3), Opt(pv, 4, 0), Type(type, 5)));
        }

        public static object pmt(object rate, object nper, object pv, object fv, object type)
        {
            return N(Pmt(D(rate, 1), D(nper, 2), D(pv, 3), Opt(fv, 4, 0), Type(type, 5)));
        }

        public static object pv(object rate, object nper, object pmt, object fv, object type)
        {
            double r = D(rate, 1), n = D(nper, 2), p = D(pmt, 3), f = Opt(fv, 4, 0), t = Type(type, 5);
            if (r == 0) return N(-(f + p * n));
            double g = Math.Pow(1 + r, n);
            // The compounded payments are added to fv and the sum is discounted back n periods by
            // dividing by g.
            return N(-(f + p * (1 + r * t) * (g - 1) / r) / g);
        }

        public static object nper(object rate, object pmt, object pv, object fv, object type)
        {
            double r = D(rate, 1), p = D(pmt, 2), v = D(pv, 3), f = Opt(fv, 4, 0), t = Type(type, 5);
            if (r == 0)
            {
                if (p == 0) AppException.Raise("must not be zero", 2);
                return N(-(v + f) / p);
            }
            double q = p * (1 + r * t);
            // Sets Fv equal to fv and solves for g = (1 + r)^n, which gives g = (q - f r) / (q + v
            // r), then takes its logarithm in base 1 + r.
            return N(Math.Log((q - f * r) / (q + v * r)) / Math.Log(1 + r));
        }

        public static object ipmt(object rate, object per, object nper, object pv, object fv, object type)
        {
            double n = D(nper, 3), k = D(per, 2);
            Period(k, n, 2);
            return N(Ipmt(D(rate, 1), k, n, D(pv, 4), Opt(fv, 5, 0), Type(type, 6)));
        }

        public static object ppmt(object rate, object per, object nper, object pv, object fv, object type)
        {
            // The principal share is the whole payment less its interest share.
            double r = D(rate, 1), n = D(nper, 3), k = D(per, 2), v = D(pv, 4), f = Opt(fv, 5, 0), t = Type(type, 6);
            Period(k, n, 2);
            return N(Pmt(r, n, v, f, t) - Ipmt(r, k, n, v, f, t));
        }

        private static object Cumulative(object rate, object nper, object pv, object start, object end, object type, bool interest)
        {
            double r = D(rate, 1), n = D(nper, 2), v = D(pv, 3), t = Type(type, 6);
            int s = ((DimVal)start).asInt(4), e = ((DimVal)end).asInt(5);
            // start and end must be whole periods with 1 <= start <= end <= nper; the error is
            // reported on argument 4 when start is below 1 and on argument 5 otherwise.
            if (s < 1 || e < s || e > n) AppException.Raise("must be periods 1 <= start <= end <= nper", s < 1 ? 4u : 5u);
            // The payment does not depend on the period, so it is computed once; the future value
            // is fixed at zero.
            double p = Pmt(r, n, v, 0, t), sum = 0;
            for (int k = s; k <= e; k++)
            {
                double i = Ipmt(r, k, n, v, 0, t);
                sum += interest ? i : p - i;
            }
            return N(sum);
        }

        public static object cumint(object rate, object nper, object pv, object start, object end, object type)
        {
            return Cumulative(rate, nper, pv, start, end, type, true);
        }

        public static object cumprn(object rate, object nper, object pv, object start, object end, object type)
        {
            return Cumulative(rate, nper, pv, start, end, type, false);
        }

        /// <summary>The rate r with fv(r, nper, pmt, pv, type) = fv, by Newton's method from guess (0.1).</summary>
        public static object rate(object nper, object pmt, object pv, object fv, object type, object guess)
        {
            double n = D(nper, 1), p = D(pmt, 2), v = D(pv, 3), f = Opt(fv, 4, 0), t = Type(type, 5), r = Opt(guess, 6, 0.1);
            Func<double, double> g = x => Fv(x, n, p, v, t) - f;
            return N(Root(g, r, 6));
        }

        /// <summary>
        /// Newton iteration for up to 200 steps; when it stops without converging, the error is
        /// reported on argument arg.
        /// </summary>
        private static double Root(Func<double, double> g, double r, uint arg)
        {
            for (int it = 0; it < 200; it++)
            {
                // The derivative is a forward difference whose step grows with r, so the step
                // stays meaningful at large rates.
                double h = 1e-7 * Math.Max(1, Math.Abs(r)), y = g(r), d = (g(r + h) - y) / h;
                // A flat or NaN slope gives no Newton step, so the loop stops and the error is
                // raised.
                if (d == 0 || double.IsNaN(d)) break;
                double next = r - y / d;
                // A rate at or below -1 would make 1 + r zero or negative, where the powers have
                // no useful value, so the step goes halfway from r towards -1 instead.
                if (next <= -1) next = (r - 1) / 2;
                // Convergence is judged relative to r, with an absolute floor of 1e-12 when r is
                // smaller than 1.
                if (Math.Abs(next - r) < 1e-12 * Math.Max(1, Math.Abs(r))) return next;
                r = next;
            }
            return (double)AppException.Raise("did not converge", arg);
        }

        private static double Npv(double r, double[] v)
        {
            double s = 0;
            // The first flow is discounted one full period, for example r = 0.1 and v = {110} give
            // 100.
            for (int i = 0; i < v.Length; i++) s += v[i] / Math.Pow(1 + r, i + 1);
            return s;
        }

        /// <summary>npv(rate, v): the present value of the cash flows v at the ends of periods 1, 2, ....</summary>
        public static object npv(object rate, object v) { return N(Npv(D(rate, 1), V(v, 2))); }

        /// <summary>irr(v, [guess]): the rate at which the cash flows v have zero net present value.</summary>
        public static object irr(object v, object guess)
        {
            double[] c = V(v, 1);
            return N(Root(r => Npv(r, c), Opt(guess, 2, 0.1), 2));
        }

        /// <summary>mirr(v, fin_rate, rein_rate): the modified internal rate of return.</summary>
        public static object mirr(object v, object fin, object rein)
        {
            // Positive and negative flows are split into separate arrays that keep their periods,
            // with zeros elsewhere, so one Npv call can value each group.
            double[] c = V(v, 1), pos = new double[c.Length], neg = new double[c.Length];
            for (int i = 0; i < c.Length; i++) { if (c[i] > 0) pos[i] = c[i]; else neg[i] = c[i]; }
            double f = D(fin, 2), r = D(rein, 3), n = c.Length;
            // a is the negated value of the positive flows at the end of period n, compounded at
            // the reinvestment rate; b is the value of the negative flows at time zero, since
            // multiplying by 1 + f undoes one period of discounting. Both are negative when each
            // group is present.
            double a = -Npv(r, pos) * Math.Pow(1 + r, n), b = Npv(f, neg) * (1 + f);
            if (b == 0 || a == 0) AppException.Raise("must hold positive and negative cash flows", 1);
            // The growth ratio a / b is spread over n - 1 periods.
            return N(Math.Pow(a / b, 1 / (n - 1)) - 1);
        }

        /// <summary>fvadj(prin, v): prin compounded at the rates v in turn.</summary>
        public static object fvadj(object prin, object v)
        {
            double p = D(prin, 1);
            foreach (double r in V(v, 2)) p *= 1 + r;
            return N(p);
        }

        /// <summary>fvc(rate, v): the future value, at the last period, of the cash flows v.</summary>
        public static object fvc(object rate, object v)
        {
            double r = D(rate, 1), s = 0;
            double[] c = V(v, 2);
            // The last flow is not compounded and the first is compounded c.Length - 1 times.
            for (int i = 0; i < c.Length; i++) s += c[i] * Math.Pow(1 + r, c.Length - 1 - i);
            return N(s);
        }

        /// <summary>
        /// Effective annual rate from a nominal rate compounded n times; example: rate 0.12 and n =
        /// 12 give 1.01^12 - 1, about 0.1268.
        /// </summary>
        public static object eff(object rate, object nper) { double n = D(nper, 2); return N(Math.Pow(1 + D(rate, 1) / n, n) - 1); }

        /// <summary>
        /// Inverse of eff: the n-th root of 1 + rate, less 1, times n.
        /// </summary>
        public static object nom(object rate, object nper) { double n = D(nper, 2); return N(n * (Math.Pow(1 + D(rate, 1), 1 / n) - 1)); }

        /// <summary>cnper(rate, pv, fv): the periods a single sum pv takes to grow to fv.</summary>
        public static object cnper(object rate, object pv, object fv) { return N(Math.Log(D(fv, 3) / D(pv, 2)) / Math.Log(1 + D(rate, 1))); }

        /// <summary>crate(nper, pv, fv): the rate at which pv grows to fv in nper periods.</summary>
        public static object crate(object nper, object pv, object fv) { return N(Math.Pow(D(fv, 3) / D(pv, 2), 1 / D(nper, 1)) - 1); }

        /// <summary>time(z): the seconds since 1 January 1970 (UTC); z is not used.</summary>
        public static object time(object z) { return N((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds); }
    }
}
