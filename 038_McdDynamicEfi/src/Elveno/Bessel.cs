using System;
using System.Numerics;
using Mpl.Run;
using Mcd;
using SF = MathNet.Numerics.SpecialFunctions;

namespace Elveno
{
/// <summary>
/// The Bessel functions the built-in table binds: J, Y, I, K and the Hankel functions of real order
/// and complex argument, the spherical j and y, the Airy functions and their derivatives, each also
/// scaled (E...: J, Y by exp(-|Im z|), I by exp(-|Re z|), K by exp(z), H1 by exp(-iz), H2 by exp(iz),
/// Ai by exp(2/3 z^(3/2)), Bi by exp(-|Re 2/3 z^(3/2)|)). Small arguments take the power series,
/// large ones the Hankel expansions, the rest the integral representations (DLMF 10.9.6-7, 10.32.4,
/// 10.32.9) by double-exponential quadrature; other half-planes and negative orders follow from the
/// continuation and reflection formulas.
/// </summary>
public partial struct Bessel
{
   /// <summary>
   /// Raises an error for anything that is not a single NumVal, passes its dimension to Dim.Id with
   /// the argument position, and keeps both the real and imaginary parts.
   /// </summary>
   static Complex Arg(object z, uint arg)
   {
      NumVal n = z as NumVal;
      if ((object)n == null) AppException.Raise("must be scalar", arg);
      Dim.Id(n.m_dim, arg);
      return new Complex(n.Data.rp, n.Data.ip);
   }

   /// <summary>
   /// Works like Arg, but reads the order as a real number only.
   /// </summary>
   static double Order(object m, uint arg)
   {
      NumVal n = m as NumVal;
      if ((object)n == null) AppException.Raise("must be scalar", arg);
      Dim.Id(n.m_dim, arg);
      return n.asReal(arg);
   }

   static object Val(Complex c) { return new NumVal(c.Real, c.Imaginary); }

   static readonly Complex I1 = Complex.ImaginaryOne;

   /// <summary>
   /// These are the scale factors of the E functions, returned as reals widened to Complex: ScJ
   /// serves J and Y, and ScI serves I.
   /// </summary>
   static Complex ScJ(Complex z) { return Math.Exp(-Math.Abs(z.Imaginary)); }
   static Complex ScI(Complex z) { return Math.Exp(-Math.Abs(z.Real)); }

   public static object ZJ0(object z) { return Val(J(0, Arg(z, 1))); }
   public static object ZJ1(object z) { return Val(J(1, Arg(z, 1))); }
   public static object ZJn(object m, object z) { return Val(J(Order(m, 1), Arg(z, 2))); }
   public static object ZY0(object z) { return Val(Y(0, Arg(z, 1))); }
   public static object ZY1(object z) { return Val(Y(1, Arg(z, 1))); }
   public static object ZYn(object m, object z) { return Val(Y(Order(m, 1), Arg(z, 2))); }
   public static object ZI0(object z) { return Val(I(0, Arg(z, 1))); }
   public static object ZI1(object z) { return Val(I(1, Arg(z, 1))); }
   public static object ZIn(object m, object z) { return Val(I(Order(m, 1), Arg(z, 2))); }
   public static object ZK0(object z) { return Val(K(0, Arg(z, 1))); }
   public static object ZK1(object z) { return Val(K(1, Arg(z, 1))); }
   public static object ZKn(object m, object z) { return Val(K(Order(m, 1), Arg(z, 2))); }
   public static object ZH1(object m, object z) { double v = Order(m, 1); Complex x = Arg(z, 2); return Val(J(v, x) + I1 * Y(v, x)); }
   public static object ZH2(object m, object z) { double v = Order(m, 1); Complex x = Arg(z, 2); return Val(J(v, x) - I1 * Y(v, x)); }

   public static object EZJ0(object z) { Complex x = Arg(z, 1); return Val(ScJ(x) * J(0, x)); }
   public static object EZJ1(object z) { Complex x = Arg(z, 1); return Val(ScJ(x) * J(1, x)); }
   public static object EZJn(object m, object z) { double v = Order(m, 1); Complex x = Arg(z, 2); return Val(ScJ(x) * J(v, x)); }
   public static object EZY0(object z) { Complex x = Arg(z, 1); return Val(ScJ(x) * Y(0, x)); }
   public static object EZY1(object z) { Complex x = Arg(z, 1); return Val(ScJ(x) * Y(1, x)); }
   public static object EZYn(object m, object z) { double v = Order(m, 1); Complex x = Arg(z, 2); return Val(ScJ(x) * Y(v, x)); }
   public static object EZI0(object z) { Complex x = Arg(z, 1); return Val(ScI(x) * I(0, x)); }
   public static object EZI1(object z) { Complex x = Arg(z, 1); return Val(ScI(x) * I(1, x)); }
   public static object EZIn(object m, object z) { double v = Order(m, 1); Complex x = Arg(z, 2); return Val(ScI(x) * I(v, x)); }
   public static object EZK0(object z) { Complex x = Arg(z, 1); return Val(Complex.Exp(x) * K(0, x)); }
   public static object EZK1(object z) { Complex x = Arg(z, 1); return Val(Complex.Exp(x) * K(1, x)); }
   public static object EZKn(object m, object z) { double v = Order(m, 1); Complex x = Arg(z, 2); return Val(Complex.Exp(x) * K(v, x)); }
   public static object EZH1(object m, object z) { double v = Order(m, 1); Complex x = Arg(z, 2); return Val(Complex.Exp(-I1 * x) * (J(v, x) + I1 * Y(v, x))); }
   public static object EZH2(object m, object z) { double v = Order(m, 1); Complex x = Arg(z, 2); return Val(Complex.Exp(I1 * x) * (J(v, x) - I1 * Y(v, x))); }

   /// <summary>
   /// The spherical Bessel functions of order n > -1/2... any real n: sqrt(pi/(2z)) J(n + 1/2, z).
   /// </summary>
   public static object Zjs(object n, object z)
   {
      double v = Order(n, 1);
      Complex x = Arg(z, 2);
      // The general formula would divide by zero at z = 0, so the limits are returned directly: 1
      // for order 0, 0 for positive order and NaN for negative order.
      if (x == Complex.Zero) return Val(v == 0 ? 1.0 : v > 0 ? 0.0 : double.NaN);
      return Val(Complex.Sqrt(Math.PI / (2 * x)) * J(v + 0.5, x));
   }

   public static object Zys(object n, object z)
   {
      double v = Order(n, 1);
      Complex x = Arg(z, 2);
      // Y has no finite value at zero, so zero is reported as an error against argument 2.
      if (x == Complex.Zero) AppException.Raise("argument must not be zero", 2);
      return Val(Complex.Sqrt(Math.PI / (2 * x)) * Y(v + 0.5, x));
   }

   public static object ZAi(object z) { return Val(Airy(Arg(z, 1), false, false)); }
   public static object ZBi(object z) { return Val(Airy(Arg(z, 1), true, false)); }
   public static object ZdAi(object z) { return Val(Airy(Arg(z, 1), false, true)); }
   public static object ZdBi(object z) { return Val(Airy(Arg(z, 1), true, true)); }
   public static object EZAi(object z) { Complex x = Arg(z, 1); return Val(Complex.Exp(Zeta(x)) * Airy(x, false, false)); }
   public static object EZBi(object z) { Complex x = Arg(z, 1); return Val(Math.Exp(-Math.Abs(Zeta(x).Real)) * Airy(x, true, false)); }
   public static object EZdAi(object z) { Complex x = Arg(z, 1); return Val(Complex.Exp(Zeta(x)) * Airy(x, false, true)); }
   public static object EZdBi(object z) { Complex x = Arg(z, 1); return Val(Math.Exp(-Math.Abs(Zeta(x).Real)) * Airy(x, true, true)); }

   /// <summary>
   /// Uses the principal branch of z^(3/2) through Complex.Pow, so ζ for a negative real z lies on
   /// the imaginary axis.
   /// </summary>
   static Complex Zeta(Complex z) { return 2.0 / 3.0 * Complex.Pow(z, 1.5); }

   // ---- the functions of any real order ----

   static bool IsInt(double v) { return v == Math.Floor(v); }
   /// <summary>
   /// These return exact zeros at integers (SinPi) and half-integers (CosPi), where Math.Sin(πv)
   /// would give a tiny nonzero number. The s == 0 tests and the reflections below rely on this;
   /// e.g. J(-0.5, z) becomes exactly -Y(0.5, z).
   /// </summary>
   static double SinPi(double v) { return IsInt(v) ? 0.0 : Math.Sin(Math.PI * v); }
   static double CosPi(double v) { return IsInt(v + 0.5) ? 0.0 : Math.Cos(Math.PI * v); }
   static Complex ExpPi(double v) { return new Complex(CosPi(v), SinPi(v)); }

   /// <summary>
   /// The order of the tests matters. Negative order is removed first, then z = 0, then the series
   /// is tried before any reflection. As a result, the rotation, Hankel and integral branches only
   /// see Re z ≥ 0.
   /// </summary>
   static Complex J(double v, Complex z)
   {
      // Negative integer order uses J(-n) = (-1)^n J(n), with the parity read from v/2: v = -3
      // gives v/2 = -1.5, so the sign is -1.
      if (v < 0) return IsInt(v) ? (IsInt(v / 2) ? 1 : -1) * J(-v, z) : CosPi(-v) * J(-v, z) - SinPi(-v) * Y(-v, z);
      if (z == Complex.Zero) return v == 0 ? 1.0 : 0.0;
      if (Small(v, z)) return Series(v, z, -1);
      // Reflects z into the right half-plane; the sign of Im z picks the branch, and the upper
      // side, including the negative real axis, gets e^(iπv).
      if (z.Real < 0) return ExpPi(z.Imaginary >= 0 ? v : -v) * J(v, -z);
      if (Steep(z)) return ExpPi(v / 2) * I(v, -I1 * z);
      if (Large(v, z)) { Complex h1, h2; Hankel(v, z, out h1, out h2); return (h1 + h2) / 2; }
      // The second integral is weighted by sin(πv), so it is skipped entirely when the order is an
      // integer.
      double s = SinPi(v);
      return Finite(t => Complex.Cos(v * t - z * Math.Sin(t))) / Math.PI
         - (s == 0 ? 0 : s / Math.PI * Infinite(t => Complex.Exp(-z * Math.Sinh(t) - v * t)));
   }

   static Complex Y(double v, Complex z)
   {
      // Uses the same parity rule as J for negative integers; otherwise Y(-v') = sin(πv') J(v') +
      // cos(πv') Y(v') with v' = -v.
      if (v < 0) return IsInt(v) ? (IsInt(v / 2) ? 1 : -1) * Y(-v, z) : SinPi(-v) * J(-v, z) + CosPi(-v) * Y(-v, z);
      if (z == Complex.Zero) return double.NegativeInfinity;
      if (z.Real < 0) {
         int m = z.Imaginary >= 0 ? 1 : -1;
         // Here m = ±1 by the sign of Im z, and the added J term is scaled through CosPi, so it
         // vanishes exactly at half-integer order.
         return ExpPi(-m * v) * Y(v, -z) + 2 * I1 * m * CosPi(v) * J(v, -z);
      }
      // Rotates into K and J; as in J, the rotated argument has positive real part and is not
      // steep, so K goes straight to its asymptotic or integral branch.
      if (Steep(z))
         return z.Imaginary > 0 ? -I1 * (-2 * I1 / Math.PI * ExpPi(-v / 2) * K(v, -I1 * z) - J(v, z))
            : I1 * (2 * I1 / Math.PI * ExpPi(v / 2) * K(v, I1 * z) - J(v, z));
      if (Large(v, z)) { Complex h1, h2; Hankel(v, z, out h1, out h2); return (h1 - h2) / (2 * I1); }
      // cos(πv) weights the second exponential; unlike in J, this integral is kept at integer
      // order.
      double c = CosPi(v);
      return Finite(t => Complex.Sin(z * Math.Sin(t) - v * t)) / Math.PI
         - Infinite(t => Complex.Exp(v * t - z * Math.Sinh(t)) + c * Complex.Exp(-v * t - z * Math.Sinh(t))) / Math.PI;
   }

   static Complex I(double v, Complex z)
   {
      // I(-n) = I(n) for integer n; otherwise the reflection adds a K term weighted by sin(πv')
      // with v' = -v.
      if (v < 0) return IsInt(v) ? I(-v, z) : I(-v, z) + 2 / Math.PI * SinPi(-v) * K(-v, z);
      if (z == Complex.Zero) return v == 0 ? 1.0 : 0.0;
      if (Small(v, z)) return Series(v, z, 1);
      if (z.Real < 0) return ExpPi(z.Imaginary >= 0 ? v : -v) * I(v, -z);
      if (Steep(z)) return ExpPi(-v / 2) * J(v, I1 * z);
      // For large |z|, combines the growing exp(z) and decaying exp(-z) expansions; m picks the
      // sign of the second term from the half-plane of z.
      if (Large(v, z)) {
         Complex sz = Complex.Sqrt(2 * Math.PI * z);
         int m = z.Imaginary >= 0 ? 1 : -1;
         return Complex.Exp(z) / sz * Asymptotic(v, -1 / z) + m * I1 * ExpPi(m * v) * Complex.Exp(-z) / sz * Asymptotic(v, 1 / z);
      }
      double s = SinPi(v);
      return Finite(t => Complex.Exp(z * Math.Cos(t)) * Math.Cos(v * t)) / Math.PI
         - (s == 0 ? 0 : s / Math.PI * Infinite(t => Complex.Exp(-z * Math.Cosh(t) - v * t)));
   }

   static Complex K(double v, Complex z)
   {
      // K is even in its order, so the sign is dropped and no negative-order branch is needed; K
      // has no series branch either.
      v = Math.Abs(v);
      if (z == Complex.Zero) return double.PositiveInfinity;
      if (z.Real < 0) {
         int m = z.Imaginary >= 0 ? 1 : -1;
         return ExpPi(-m * v) * K(v, -z) - m * Math.PI * I1 * I(v, -z);
      }
      // Writes K through the combinations J ∓ iY of the rotated argument.
      if (Steep(z))
         return z.Imaginary > 0 ? -0.5 * Math.PI * I1 * ExpPi(-v / 2) * (J(v, -I1 * z) - I1 * Y(v, -I1 * z))
            : 0.5 * Math.PI * I1 * ExpPi(v / 2) * (J(v, I1 * z) + I1 * Y(v, I1 * z));
      if (Large(v, z)) return Complex.Sqrt(Math.PI / (2 * z)) * Complex.Exp(-z) * Asymptotic(v, 1 / z);
      // The integrand is cosh(vt) exp(-z cosh t), written as two exponentials; the t > 700 cut
      // returns zero before Math.Cosh(t) can overflow.
      return Infinite(t => t > 700 ? Complex.Zero : (Complex.Exp(v * t - z * Math.Cosh(t)) + Complex.Exp(-v * t - z * Math.Cosh(t))) / 2);
   }

   /// <summary>
   /// The power series keeps its accuracy while (z/2)^2 stays within a few times the order.
   /// </summary>
   static bool Small(double v, Complex z) { return (z * z / 4).Magnitude <= 5 * (v + 1); }

   /// <summary>
   /// Near the imaginary axis the integrands oscillate and hardly fall: turn by a quarter.
   /// </summary>
   static bool Steep(Complex z) { return Math.Abs(z.Imaginary) > z.Real; }

   /// <summary>
   /// The Hankel expansions apply once |z| reaches 25 or v², whichever is larger; e.g. v = 10 needs
   /// |z| ≥ 100.
   /// </summary>
   static bool Large(double v, Complex z) { return z.Magnitude >= Math.Max(25.0, v * v); }

   /// <summary>
   /// (z/2)^v sum (s z^2/4)^k / (k! Gamma(v + k + 1)): J for s = -1, I for s = 1.
   /// </summary>
   static Complex Series(double v, Complex z, int s)
   {
      Complex q = s * z * z / 4, term = Complex.Exp(v * Complex.Log(z / 2) - SF.GammaLn(v + 1)), sum = term;
      for (int k = 1; k < 500; k++) {
         // Each term is the previous one times s z²/4 / (k (v + k)); the loop stops once a term
         // falls below 1e-17 of the sum, or at 500 terms.
         term *= q / (k * (v + k));
         sum += term;
         if (term.Magnitude <= 1e-17 * sum.Magnitude) break;
      }
      return sum;
   }

   /// <summary>
   /// sum a_k(v) w^k of the Hankel expansions, a_k = a_(k-1) (4v^2 - (2k-1)^2) / (8k), taken
   /// until its terms stop falling.
   /// </summary>
   static Complex Asymptotic(double v, Complex w)
   {
      Complex sum = 1, term = 1;
      double last = double.MaxValue;
      for (int k = 1; k < 200; k++) {
         // Gets a_k w^k from the previous term. The factor 4v² - (2k - 1)² is zero for
         // half-integer v, so the series ends exactly; e.g. v = 1/2 gives zero at k = 1 and the
         // sum is 1.
         Complex next = term * (4 * v * v - (2 * k - 1) * (2 * k - 1)) / (8.0 * k) * w;
         // The expansion diverges, so it is cut at its smallest term, once the next one is no
         // smaller.
         if (next.Magnitude >= last || next == Complex.Zero) break;
         last = next.Magnitude;
         term = next;
         sum += term;
         if (last <= 1e-17 * sum.Magnitude) break;
      }
      return sum;
   }

   static void Hankel(double v, Complex z, out Complex h1, out Complex h2)
   {
      // Uses the common factor sqrt(2/(πz)) and phase ω = z - vπ/2 - π/4; H1 takes exp(iω) with
      // the series in i/z, and H2 takes exp(-iω) with the series in -i/z.
      Complex f = Complex.Sqrt(2 / (Math.PI * z)), w = z - v * Math.PI / 2 - Math.PI / 4;
      h1 = f * Complex.Exp(I1 * w) * Asymptotic(v, I1 / z);
      h2 = f * Complex.Exp(-I1 * w) * Asymptotic(v, -I1 / z);
   }

   /// <summary>
   /// The integral over [0, pi] by the tanh-sinh rule, halving the step till the sum settles.
   /// </summary>
   static Complex Finite(Func<double, Complex> f)
   {
      return DoubleExponential(u => {
         // The tanh-sinh map x = π/2 (1 + tanh(π/2 sinh u)) runs from 0 to π as u runs over the
         // real line, and w is dx/du.
         double s = Math.PI / 2 * Math.Sinh(u), c = Math.Cosh(s);
         double x = Math.PI / 2 * (1 + Math.Tanh(s)), w = Math.PI / 2 * Math.PI / 2 * Math.Cosh(u) / (c * c);
         // Points that round onto an end, or whose weight underflows, add nothing, so f is never
         // called at 0 or π.
         return w == 0 || x <= 0 || x >= Math.PI ? Complex.Zero : w * f(x);
      }, 3.2);
   }

   /// <summary>
   /// The integral over [0, infinity) of a function that falls at least exponentially, by the
   /// exp-sinh rule.
   /// </summary>
   static Complex Infinite(Func<double, Complex> f)
   {
      return DoubleExponential(u => {
         // The exp-sinh map x = exp(π/2 sinh u) covers (0, ∞), with dx/du = x π/2 cosh u.
         double x = Math.Exp(Math.PI / 2 * Math.Sinh(u));
         // Beyond x = 700 the integrand counts as zero, and x == 0 means underflow on the far
         // negative side.
         if (x > 700 || x == 0) return Complex.Zero;
         Complex y = f(x);
         return y == Complex.Zero ? y : x * Math.PI / 2 * Math.Cosh(u) * y;
      }, 4.0);
   }

   static Complex DoubleExponential(Func<double, Complex> g, double span)
   {
      // Trapezoid sum of g over [-span, span], starting at step 1/16; Finite uses span 3.2 and
      // Infinite uses 4.0.
      double h = 1.0 / 16;
      Complex sum = g(0);
      for (int k = 1; k * h <= span; k++) sum += g(k * h) + g(-k * h);
      Complex total = h * sum;
      // Halves the step up to seven times, adding only the new odd-index points to the running sum
      // so that earlier evaluations are reused; the finest step is 1/2048.
      for (int level = 0; level < 7; level++) {
         h /= 2;
         Complex odd = 0;
         for (int k = 1; k * h <= span; k += 2) odd += g(k * h) + g(-k * h);
         sum += odd;
         Complex next = h * sum;
         // Converged means a relative change of at most 1e-15, but never before level 2 (step
         // 1/128); the 1e-300 floor keeps a zero integral from needing an exact zero change.
         bool done = (next - total).Magnitude <= 1e-15 * Math.Max(next.Magnitude, 1e-300) && level >= 2;
         total = next;
         if (done) break;
      }
      return total;
   }

   // ---- Airy ----

   const double C1 = 0.355028053887817239, C2 = 0.258819403792806798;

   /// <summary>
   /// Ai or Bi (bi), or their derivatives (d): the Maclaurin series near 0, the Bessel functions of
   /// order 1/3 and 2/3 of 2/3 |z|^(3/2) further out.
   /// </summary>
   static Complex Airy(Complex z, bool bi, bool d)
   {
      // Inside |z| ≤ 5 the Maclaurin series are summed. f starts at 1 and g at z, and each gains a
      // factor z³ per step; for derivatives they are replaced by f', starting at z²/2, and g',
      // starting at 1.
      if (z.Magnitude <= 5) {
         Complex f = 0, g = 0, tf, tg;
         Complex z3 = z * z * z;
         if (!d) {
            tf = 1; tg = z;
            for (int k = 0; k < 200; k++) {
               f += tf; g += tg;
               tf *= z3 / ((3 * k + 2) * (3 * k + 3));
               tg *= z3 / ((3 * k + 3) * (3 * k + 4));
               if (tf.Magnitude + tg.Magnitude <= 1e-18 * (f.Magnitude + g.Magnitude)) break;
            }
         } else {
            tf = z * z / 2; tg = 1;
            for (int k = 0; k < 200; k++) {
               f += tf; g += tg;
               tf *= z3 / ((3 * k + 5) * (3 * k + 3));
               tg *= z3 / ((3 * k + 3) * (3 * k + 1));
               if (tf.Magnitude + tg.Magnitude <= 1e-18 * (f.Magnitude + g.Magnitude)) break;
            }
         }
         // At z = 0, f = 1 and g = 0, so Ai(0) = C1 and Bi(0) = √3 C1; for the derivatives f = 0
         // and g = 1, giving Ai'(0) = -C2 and Bi'(0) = √3 C2.
         return bi ? Math.Sqrt(3) * (C1 * f + C2 * g) : C1 * f - C2 * g;
      }
      const double s3 = 1.7320508075688772;
      if (Math.Abs(z.Phase) <= 2 * Math.PI / 3) {
         Complex zeta = Zeta(z);
         if (!bi) return d ? -z / (Math.PI * s3) * K(2.0 / 3, zeta) : Complex.Sqrt(z / 3) / Math.PI * K(1.0 / 3, zeta);
         return d ? z / s3 * (I(-2.0 / 3, zeta) + I(2.0 / 3, zeta)) : Complex.Sqrt(z / 3) * (I(-1.0 / 3, zeta) + I(1.0 / 3, zeta));
      }
      Complex w = -z, zw = Zeta(w);
      if (!bi) return d ? w / 3 * (J(2.0 / 3, zw) - J(-2.0 / 3, zw)) : Complex.Sqrt(w) / 3 * (J(1.0 / 3, zw) + J(-1.0 / 3, zw));
      return d ? w / s3 * (J(-2.0 / 3, zw) + J(2.0 / 3, zw)) : Complex.Sqrt(w / 3) * (J(-1.0 / 3, zw) - J(1.0 / 3, zw));
   }
}
}
