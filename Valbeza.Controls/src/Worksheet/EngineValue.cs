using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Engine.Command;
using Mcd;
using Valbeza.Xml;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// What passes between the regions and the engine: a region's value (the engine's %result, a
    /// math value of Mcd, or its %errors) as text and as a plain value, an input's value as the
    /// form the engine reads, and a region's math XML as its request.
    /// </summary>
    public static class EngineValue
    {
        /// <summary>The first error of the value, null when it has none.</summary>
        public static Exception Error(IDictionary value)
        {
            IList errors = value == null ? null : value["%errors"] as IList;
            return errors == null || errors.Count == 0 ? null : errors[0] as Exception ?? new Exception(Convert.ToString(errors[0]));
        }

        /// <summary>The result as the screen shows it: a number, a quoted string, a matrix by rows, or the error.</summary>
        public static string Text(IDictionary value)
        {
            Exception error = Error(value);
            if (error != null)
                return "error: " + error.Message;
            return value == null ? null : Text(value["%result"]);
        }

        private static string Text(object v)
        {
            var m = v as MatVal;
            if (m != null)
                return "[" + string.Join("; ", Enumerable.Range(0, m.Rows).Select(r => string.Join(", ", Enumerable.Range(0, m.Cols).Select(c => Text(m.get(r, c)))))) + "]";
            return v is StrVal ? "\"" + v + "\"" : v == null ? null : v.ToString();
        }

        /// <summary>The result as a double, a string or a matrix's rows (double[][]); null for an error or another kind.</summary>
        public static object Plain(IDictionary value)
        {
            object v = Error(value) != null || value == null ? null : value["%result"];
            var m = v as MatVal;
            if (m != null)
                return Enumerable.Range(0, m.Rows).Select(r => Enumerable.Range(0, m.Cols).Select(c => ((DimVal)m.get(r, c)).asReal()).ToArray()).ToArray();
            if (v is StrVal)
                return v.ToString();
            return v is NumVal ? (object)((NumVal)v).Real : null;
        }

        /// <summary>The value spec of an input: a number, a string literal, or (op_matrix rows cols elements...) row by row.</summary>
        public static string Spec(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string Spec(string value)
        {
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        public static string Spec(double[][] rows)
        {
            return "(op_matrix " + rows.Length + " " + (rows.Length == 0 ? 0 : rows[0].Length) + string.Concat(rows.SelectMany(r => r).Select(v => " " + Spec(v))) + ")";
        }

        /// <summary>The request of a region set to the value spec, as the engine's set-value forms it: the definition of the name the region defines (defined: the engine's GetDefined), else the value.</summary>
        public static string Definition(IList defined, string valuespec)
        {
            return defined != null && defined.Count > 0 ? "(define " + defined[0] + " " + valuespec + ")" : valuespec;
        }

        /// <summary>
        /// The engine requests of the regions' ws:math elements, in order: the text of one that
        /// holds text (as the document saves it); for one that holds math XML (a converted
        /// worksheet's math50, or math30), the request that 008's transform (transform/xmcdtorl.xslt
        /// beside this library) writes for it, all in one pass.
        /// </summary>
        public static IList<string> Requests(IList<XmlElement> maths)
        {
            List<XmlElement> xml = maths.Where(m => m.ChildNodes.OfType<XmlElement>().Any()).ToList();
            var converted = new Queue<string>();
            if (xml.Count > 0)
            {
                string worksheet = "<worksheet xmlns='" + XmlWorksheetData.Worksheet30Namespace + "'><regions>"
                    + string.Concat(xml.Select(m => "<region><math>" + m.ChildNodes.OfType<XmlElement>().First().OuterXml.Replace(XmlWorksheetData.Math50Namespace, XmlWorksheetData.Math30Namespace) + "</math></region>"))
                    + "</regions></worksheet>";
                string folder = Path.GetDirectoryName(new Uri(typeof(EngineValue).Assembly.CodeBase).LocalPath);
                string script = new Reformatter { AssemblyPath = folder }.ApplyXsltToString(Path.Combine(folder, "transform", "xmcdtorl.xslt"), worksheet);
                foreach (string line in script.Split('\n').Where(l => l.StartsWith("insert ")))
                    converted.Enqueue(line.Substring("insert ".Length).TrimEnd('\r'));
            }
            return maths.Select(m => xml.Contains(m) ? converted.Dequeue() : m.InnerText).ToList();
        }
    }
}
