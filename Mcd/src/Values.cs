/*
 * The math values: a dimensioned base DimVal and its complex-scalar, string, function and range
 * kinds. DimVal supplies the conversions that built-ins call on their arguments, such as asReal,
 * asInt, asMatrix and asFunction. Each kind overrides only the conversions that fit it, and the
 * rest raise an AppException naming the argument's 1-based position (uint.MaxValue for none).
 * Ranges keep only start, step and count, and compute elements on demand or fill a matrix when
 * asked for one.
 */
using System;
using Mpl.Run;

namespace Mcd
{
    /// <summary>
    /// A complex number: real part rp, imaginary part ip.
    /// </summary>
    [Serializable]
    public struct num_val
    {
        public double rp;
        public double ip;

        public num_val(double r)
        {
            rp = r;
            // A struct constructor must assign every field, so ip is set to zero explicitly.
            ip = 0.0;
        }

        public num_val(double r, double i)
        {
            rp = r;
            ip = i;
        }
    }

    /// <summary>
    /// Base of the math values: a value with a physical dimension m_dim. Values are functions of
    /// no arguments unless they hold a function (FunVal), so a function value can be handed
    /// round as a DimVal.
    /// </summary>
    [Serializable]
    public abstract class DimVal : Function
    {
        /// <summary>
        /// Every value starts dimensionless; constructors that take a Dim, and StrVal, overwrite
        /// this.
        /// </summary>
        public Dim m_dim = Dim.identity;

        /// <summary>
        /// A purity of 0 marks a function of no arguments, so a plain value never takes arguments.
        /// </summary>
        public override int Purity { get { return 0; } }

        public override object Apply(object[] args)
        {
            // Calling a value as a function always fails here; FunVal overrides Apply to forward
            // the call.
            return AppException.Raise("must be a function");
        }

        /// <summary>
        /// A copy of this value with dimension d.
        /// </summary>
        public DimVal dv(Dim d)
        {
            // MemberwiseClone is a shallow copy, so any reference fields are shared with the
            // original and only m_dim differs.
            DimVal r = (DimVal)MemberwiseClone();
            r.m_dim = d;
            return r;
        }

        public Dim PhysicalDimension { get { return m_dim; } }

        /// <summary>
        /// The unit of this value: 1 with its dimension.
        /// </summary>
        public NumVal PhysicalUnit { get { return NumVal.NumDv(1.0, m_dim); } }

        public virtual Dim UniformDimension { get { return m_dim; } }

        public virtual string IsString { get { return null; } }

        public virtual int IsReal { get { return 0; } }

        public virtual Function IsFunction { get { return null; } }

        /// <summary>
        /// The number of elements: 1 for a scalar.
        /// </summary>
        public virtual int Isize { get { return 1; } }

        public virtual object iterator_get(int i)
        {
            // A scalar iterates as a one-element sequence: index 0 yields the value itself, and
            // any other index raises.
            if (i != 0) {
                AppException.Raise("index out of range");
            }
            return this;
        }

        public static Dim DimOf(object v)
        {
            DimVal d = v as DimVal;
            // Objects that are not math values count as dimensionless.
            return d == null ? Dim.identity : d.m_dim;
        }

        public double asReal() { return asReal(uint.MaxValue); }

        public virtual double asReal(uint arg)
        {
            // Only NumVal converts; every other kind reports "must be real" at position arg.
            return (double)AppException.Raise("must be real", arg);
        }

        public int asInt(uint arg)
        {
            double v = asReal(arg);
            // Non-integral, infinite and over-large values raise, and so does NaN, because NaN
            // never equals its own floor. For example 3.0 gives 3 and 2.5 raises.
            if (v != Math.Floor(v) || Math.Abs(v) > int.MaxValue) {
                AppException.Raise("must be an integer", arg);
            }
            return (int)v;
        }

        public int asDimlessInt()
        {
            // The dimension goes through Dim.Id before the value, and neither check reports an
            // argument position.
            Dim.Id(m_dim, uint.MaxValue);
            return asInt(uint.MaxValue);
        }

        public Function asFunction(uint arg)
        {
            Function f = IsFunction;
            if (f == null) {
                AppException.Raise("must be a function", arg);
            }
            return f;
        }

        public Function asFunctionN(int n, uint arg)
        {
            Function f = asFunction(arg);
            // Purity is compared with the required argument count, so a two-argument function
            // fails asFunctionN(3, ...).
            if (f.Purity != n) {
                AppException.Raise("must be a function of " + n + " arguments", arg);
            }
            return f;
        }

        public MatVal asMatrix() { return asMatrix(uint.MaxValue); }

        public virtual MatVal asMatrix(uint arg)
        {
            // A scalar becomes the matrix built by MatVal.Singleton; RngVal overrides this to list
            // its elements.
            return MatVal.Singleton(this);
        }

        public MatVal asVector()
        {
            MatVal m = asMatrix();
            // A vector here means a one-column matrix, so a scalar's 1 x 1 matrix passes.
            if (m.Cols != 1) {
                AppException.Raise("must be a vector");
            }
            return m;
        }

        public virtual RngVal asRange(uint arg)
        {
            return (RngVal)AppException.Raise("must be a range", arg);
        }

        /// <summary>
        /// A copy of this value as a vector whose element i is v; the vector grows to hold i.
        /// </summary>
        public object matrix_set_1(int i, object v)
        {
            // The element goes in column 0, so the result is a column vector.
            return MatVal.mcd_setm_2(this, i, 0, v);
        }
    }

    /// <summary>
    /// A complex scalar with a dimension.
    /// </summary>
    [Serializable]
    public class NumVal : DimVal
    {
        public num_val Data;

        /// <summary>
        /// Each getter builds a new instance, so a caller that changes its copy affects no other.
        /// </summary>
        public static NumVal mcNaN { get { return new NumVal(double.NaN); } }
        public static NumVal NaN { get { return new NumVal(double.NaN); } }
        public static NumVal Zero { get { return new NumVal(0.0); } }
        public static NumVal ZeroId { get { return new NumVal(0.0); } }
        public static NumVal One { get { return new NumVal(1.0); } }

        public NumVal()
        {
        }

        public NumVal(double r)
        {
            // The imaginary part stays 0 and the dimension stays the dimensionless default.
            Data.rp = r;
        }

        public NumVal(NumVal v)
        {
            Data = v.Data;
            m_dim = v.m_dim;
        }

        public NumVal(double r, double i)
        {
            Data.rp = r;
            Data.ip = i;
        }

        public NumVal(double r, double i, Dim d)
        {
            Data.rp = r;
            Data.ip = i;
            m_dim = d;
        }

        public NumVal(num_val v, Dim d)
        {
            Data = v;
            m_dim = d;
        }

        public static NumVal RealDv(double r) { return new NumVal(r); }

        public static NumVal NumDv(double r, Dim d) { return new NumVal(r, 0.0, d); }

        public static NumVal NumDv(double r, double i) { return new NumVal(r, i); }

        public new NumVal dv(Dim d) { return (NumVal)base.dv(d); }

        public double Real { get { return Data.rp; } }

        public double Imag { get { return Data.ip; } }

        public override int IsReal { get { return Data.ip == 0.0 ? 1 : 0; } }

        /// <summary>
        /// A NaN real part gives 0, since NaN differs from its floor.
        /// </summary>
        public int IsInt { get { return Data.ip == 0.0 && Data.rp == Math.Floor(Data.rp) ? 1 : 0; } }

        public override double asReal(uint arg)
        {
            if (Data.ip != 0.0) {
                AppException.Raise("must be real", arg);
            }
            return Data.rp;
        }

        public static bool operator ==(NumVal a, NumVal b)
        {
            // The casts to object stop this operator from calling itself. Two nulls are equal, and
            // a single null is unequal.
            if ((object)a == null || (object)b == null) {
                return (object)a == (object)b;
            }
            return a.Data.rp == b.Data.rp && a.Data.ip == b.Data.ip && a.m_dim == b.m_dim;
        }

        public static bool operator !=(NumVal a, NumVal b) { return !(a == b); }

        public override bool Equals(object o)
        {
            NumVal n = o as NumVal;
            return (object)n != null && this == n;
        }

        /// <summary>
        /// The hash leaves out the dimension. Values equal under == have equal parts, so they still
        /// hash alike.
        /// </summary>
        public override int GetHashCode() { return Data.rp.GetHashCode() ^ Data.ip.GetHashCode(); }

        public override string ToString()
        {
            // The sign before the imaginary part comes from ip when it is negative: (3, -2) prints
            // "3-2i" and (3, 2) prints "3+2i". "R" keeps enough digits to read the number back.
            string s = Data.ip == 0.0 ? Data.rp.ToString("R") : Data.rp.ToString("R") + (Data.ip < 0 ? "" : "+") + Data.ip.ToString("R") + "i";
            // The reference test appends the dimension after a space for any Dim object other than
            // Dim.identity itself.
            return (object)m_dim == (object)Dim.identity ? s : s + " " + m_dim;
        }
    }

    /// <summary>
    /// A string value.
    /// </summary>
    [Serializable]
    public class StrVal : DimVal
    {
        public string m_string;

        public StrVal(string s)
        {
            m_string = s;
            // Strings carry Dim.string_dim rather than the dimensionless default.
            m_dim = Dim.string_dim;
        }

        public override string IsString { get { return m_string; } }

        public override string ToString() { return m_string; }
    }

    /// <summary>
    /// A function value: a built-in or user function that math values can hold.
    /// </summary>
    [Serializable]
    public class FunVal : DimVal
    {
        private readonly Function m_f;

        public FunVal(Function f)
        {
            m_f = f;
        }

        public Function Inner { get { return m_f; } }

        public override int Purity { get { return m_f.Purity; } }

        public override object Apply(object[] args) { return m_f.Apply(args); }

        /// <summary>
        /// A function value answers IsFunction with itself, so asFunction and asFunctionN accept
        /// it.
        /// </summary>
        public override Function IsFunction { get { return this; } }

        public override string ToString() { return m_f.ToString(); }
    }

    /// <summary>
    /// A range: Rsize values from start in steps of step.
    /// </summary>
    [Serializable]
    public class RngVal : DimVal
    {
        private readonly double m_start;
        private readonly double m_step;
        private readonly int m_size;

        public RngVal(double start, double step, int size, Dim d)
        {
            m_start = start;
            m_step = step;
            m_size = size;
            m_dim = d;
        }

        public int Rsize { get { return m_size; } }

        public override int Isize { get { return m_size; } }

        public double get(int i)
        {
            if (i < 0 || i >= m_size) {
                AppException.Raise("index out of range");
            }
            // Element i is start + i * step; for start 1 and step 0.5, get(2) is 2.
            return m_start + i * m_step;
        }

        public object range_get(int i) { return new NumVal(get(i), 0.0, m_dim); }

        public override object iterator_get(int i) { return range_get(i); }

        public override RngVal asRange(uint arg) { return this; }

        public override MatVal asMatrix(uint arg)
        {
            // The elements are written straight into the real array m_rarr, each computed by get,
            // and the matrix then takes the range's dimension.
            MatVal m = new MatVal(m_size);
            for (int i = 0; i < m_size; i++) {
                m.m_rarr[i] = get(i);
            }
            m.m_dim = m_dim;
            return m;
        }

        /// <summary>
        /// lo, lo + step, ... up to hi (inclusive, with a little slack for rounding).
        /// </summary>
        public static RngVal IncrRange(double lo, double step, double hi, Dim d)
        {
            // A zero or NaN step would give no finite count, so it raises.
            if (step == 0.0 || double.IsNaN(step)) {
                AppException.Raise("range step must not be zero");
            }
            // The relative and absolute slack keep hi in the range when rounding leaves the
            // quotient just under a whole number. For lo 1, step 2, hi 6: 5 / 2 = 2.5, floored to
            // 2, giving 3 values (1, 3, 5). For lo 5, step 1, hi 1 the quotient is -4, and the
            // range is empty.
            double n = Math.Floor((hi - lo) / step * (1 + 1e-12) + 1e-9);
            return new RngVal(lo, step, n < 0 ? 0 : (int)n + 1, d);
        }

        /// <summary>
        /// a..b, in steps of 1 or -1.
        /// </summary>
        public static RngVal mkRange2(DimVal a, DimVal b)
        {
            // The bounds report positions 1 and 2, and b's dimension is checked against a's. The
            // step follows the direction, so 3..1 gives 3, 2, 1.
            double lo = a.asReal(1), hi = b.asReal(2);
            Dim.Eq(a.m_dim, b.m_dim, 2);
            return IncrRange(lo, hi >= lo ? 1.0 : -1.0, hi, a.m_dim);
        }

        /// <summary>
        /// a, b..c: the step is b - a.
        /// </summary>
        public static RngVal mkRange3(DimVal a, DimVal b, DimVal c)
        {
            double lo = a.asReal(1), next = b.asReal(2), hi = c.asReal(3);
            Dim.Eq(a.m_dim, b.m_dim, 2);
            Dim.Eq(a.m_dim, c.m_dim, 3);
            // For 1, 1.5..3 the step is 0.5 and there are 5 values. Equal a and b give step 0,
            // which IncrRange rejects.
            return IncrRange(lo, next - lo, hi, a.m_dim);
        }
    }

    public static class Iterator
    {
        public static RngVal forRange(DimVal a, DimVal b, DimVal c)
        {
            return RngVal.mkRange3(a, b, c);
        }
    }
}
