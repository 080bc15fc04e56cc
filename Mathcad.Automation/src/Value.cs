using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Mcd;

namespace MathcadAutomationPrivate
{
    /// <summary>What every automation value offers the engine's logger: its math XML.</summary>
    public interface IValuePrivate
    {
        string XML(bool simplify);
    }
}

namespace Mathcad.Automation
{
    /// <summary>A matrix of automation values.</summary>
    public interface IMatrixValue
    {
        int Rows { get; }
        int Cols { get; }
        Value GetElement(int row, int col);
    }

    public interface IScalarValueProxy
    {
        double RealPart { get; }
        double ImagPart { get; }
        UnitPower[] Units { get; }
        void WriteUnitsXml(XmlWriter writer);
    }

    public interface IValueProxy
    {
        /// <summary>Null unless the value is a number.</summary>
        IScalarValueProxy AsScalar { get; }
    }

    /// <summary>A base dimension raised to a power, as in m^2.</summary>
    public class UnitPower
    {
        public readonly string Unit;
        public readonly int Power;

        public UnitPower(string unit, int power)
        {
            Unit = unit;
            Power = power;
        }
    }

    /// <summary>
    /// A value the engine computed, as its automation clients see it: Core is the engine's own
    /// value (Mcd.NumVal, StrVal, MatVal, a UnitSystem...), XML its form in the math schema.
    /// </summary>
    public class Value : MathcadAutomationPrivate.IValuePrivate
    {
        public static string MathNamespaceUri = "http://schemas.selnozo.com/math30";

        /// <summary>The number at the end of the math namespace, as in math30.</summary>
        public static int MathNamespaceUriVersion
        {
            get
            {
                int i = MathNamespaceUri.Length;
                while (i > 0 && char.IsDigit(MathNamespaceUri[i - 1])) i--;
                int v;
                return int.TryParse(MathNamespaceUri.Substring(i), out v) ? v : 0;
            }
        }

        public readonly object Core;

        protected Value(object core) { Core = core; }

        /// <summary>The automation value of an engine value: matrices become MatrixValues.</summary>
        public static Value Create(object core)
        {
            return core is MatVal ? new MatrixValue((MatVal)core) : new Value(core);
        }

        /// <summary>
        /// Two numbers of the same units within a relative distance: |a-b| &lt;= precision times
        /// the larger magnitude (or absolutely, near zero).
        /// </summary>
        public static bool NearlyEqual(Value v1, Value v2, double precision)
        {
            NumVal a = v1.Core as NumVal, b = v2.Core as NumVal;
            if (a == null || b == null || a.PhysicalDimension != b.PhysicalDimension) return false;
            double d = Math.Sqrt((a.Real - b.Real) * (a.Real - b.Real) + (a.Imag - b.Imag) * (a.Imag - b.Imag));
            double m = Math.Max(Math.Sqrt(a.Real * a.Real + a.Imag * a.Imag), Math.Sqrt(b.Real * b.Real + b.Imag * b.Imag));
            return d <= precision * Math.Max(m, 1.0);
        }

        public IValueProxy GetProxy(bool simplified)
        {
            return new Proxy(Core as NumVal);
        }

        public string XML(bool simplify)
        {
            StringWriter buffer = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(buffer);
            w.WriteStartElement("ml", "result", MathNamespaceUri);
            WriteXml(w, simplify);
            w.WriteEndElement();
            w.Flush();
            string s = buffer.ToString();
            // Only the inner content: the wrapper element carried the namespace declaration.
            int b = s.IndexOf('>') + 1;
            return s.Substring(b, s.LastIndexOf('<') - b);
        }

        internal protected virtual void WriteXml(XmlWriter w, bool simplify)
        {
            NumVal n = Core as NumVal;
            if (n != null)
            {
                bool units = !n.PhysicalDimension.Equals(Dim.identity);
                if (units)
                {
                    w.WriteStartElement("ml", "apply", MathNamespaceUri);
                    w.WriteStartElement("ml", "mult", MathNamespaceUri);
                    w.WriteEndElement();
                }
                if (n.Imag == 0.0)
                    w.WriteElementString("ml", "real", MathNamespaceUri, Num(n.Real));
                else
                {
                    w.WriteStartElement("ml", "complex", MathNamespaceUri);
                    w.WriteElementString("ml", "real", MathNamespaceUri, Num(n.Real));
                    w.WriteElementString("ml", "imag", MathNamespaceUri, Num(n.Imag));
                    w.WriteEndElement();
                }
                if (units)
                {
                    new Proxy(n).WriteUnitsXml(w);
                    w.WriteEndElement();
                }
            }
            else if (Core is StrVal)
                w.WriteElementString("ml", "str", MathNamespaceUri, Core.ToString());
            else
                w.WriteElementString("ml", "id", MathNamespaceUri, Core == null ? "null" : Core.ToString());
        }

        static string Num(double d)
        {
            return d.ToString("R", NumberFormatInfo.InvariantInfo);
        }

        public override string ToString()
        {
            return Core == null ? "null" : Core.ToString();
        }

        class Proxy : IValueProxy, IScalarValueProxy
        {
            readonly NumVal m_Num;

            public Proxy(NumVal n) { m_Num = n; }

            public IScalarValueProxy AsScalar { get { return m_Num == null ? null : this; } }
            public double RealPart { get { return m_Num.Real; } }
            public double ImagPart { get { return m_Num.Imag; } }

            /// <summary>The base dimensions with nonzero powers; null for a pure number.</summary>
            public UnitPower[] Units
            {
                get
                {
                    System.Collections.Generic.List<UnitPower> l = new System.Collections.Generic.List<UnitPower>();
                    for (int i = 0; i < Dim.Names.Length; i++)
                    {
                        int p = m_Num.PhysicalDimension.Exponent(i);
                        if (p != 0) l.Add(new UnitPower(Dim.Names[i], p / Dim.Unit));
                    }
                    return l.Count == 0 ? null : l.ToArray();
                }
            }

            public void WriteUnitsXml(XmlWriter w)
            {
                UnitPower[] units = Units;
                if (units == null) return;
                w.WriteStartElement("ml", "apply", MathNamespaceUri);
                w.WriteStartElement("ml", "mult", MathNamespaceUri);
                w.WriteEndElement();
                foreach (UnitPower u in units)
                {
                    w.WriteStartElement("ml", "apply", MathNamespaceUri);
                    w.WriteStartElement("ml", "pow", MathNamespaceUri);
                    w.WriteEndElement();
                    w.WriteElementString("ml", "id", MathNamespaceUri, u.Unit);
                    w.WriteElementString("ml", "real", MathNamespaceUri, u.Power.ToString(CultureInfo.InvariantCulture));
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }
    }

    /// <summary>The keys of an engine result dictionary.</summary>
    public static class AbstractValue
    {
        public const string ResultKeyString = "%result";
    }

    /// <summary>The unit systems a document can use.</summary>
    public enum UnitSystem { SI, MKS, CGS, USCS, None }

    /// <summary>A number, with its units.</summary>
    public class NumericValue : Value
    {
        public NumericValue(NumVal n) : base(n) { }
        public NumericValue(double d) : base(new NumVal(d)) { }
    }

    /// <summary>A string.</summary>
    public class StringValue : Value
    {
        public StringValue(string s) : base(new StrVal(s)) { }
    }

    /// <summary>A matrix result; its elements are values in turn.</summary>
    public class MatrixValue : Value, IMatrixValue
    {
        public MatrixValue(MatVal m) : base(m) { }

        MatVal Matrix { get { return (MatVal)Core; } }
        public int Rows { get { return Matrix.Rows; } }
        public int Cols { get { return Matrix.Cols; } }

        public Value GetElement(int row, int col)
        {
            return Create(Matrix[row, col]);
        }

        internal protected override void WriteXml(XmlWriter w, bool simplify)
        {
            w.WriteStartElement("ml", "matrix", MathNamespaceUri);
            w.WriteAttributeString("rows", Rows.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("cols", Cols.ToString(CultureInfo.InvariantCulture));
            for (int j = 0; j < Cols; j++)
                for (int i = 0; i < Rows; i++)
                    GetElement(i, j).WriteXml(w, simplify);
            w.WriteEndElement();
        }

        /// <summary>The rows, as the string display shows a matrix: [a, b; c, d].</summary>
        public override string ToString()
        {
            string[] rows = new string[Rows];
            for (int i = 0; i < Rows; i++)
            {
                string[] row = new string[Cols];
                for (int j = 0; j < Cols; j++) row[j] = GetElement(i, j).ToString();
                rows[i] = string.Join(", ", row);
            }
            return "[" + string.Join("; ", rows) + "]";
        }
    }
}
