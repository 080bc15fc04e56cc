using System.Collections.Generic;

namespace Engine.Test
{
    /// <summary>
    /// A footnote of the HTML overview: Ref is the superscript mark that points to it, Def the
    /// marked definition. Each name gets the next number when first made; an invisible footnote
    /// has an empty Ref.
    /// </summary>
    public class Footnote
    {
        static Dictionary<string, Footnote> s_Footnotes = new Dictionary<string, Footnote>();

        readonly string m_Name;
        readonly int m_Number;
        readonly string m_Text;
        public readonly bool Visible;

        public Footnote(string name, string text) : this(name, true, text) { }

        public Footnote(string name, bool visible, string text)
        {
            m_Name = name;
            m_Text = text;
            Visible = visible;
            Footnote old;
            m_Number = s_Footnotes.TryGetValue(name, out old) ? old.m_Number : s_Footnotes.Count + 1;
            s_Footnotes[name] = this;
        }

        public static Footnote LookupFootnote(string name)
        {
            return s_Footnotes[name];
        }

        public string Ref
        {
            get { return Visible ? string.Format("<sup><a href=\"#fn_{0}\">{1}</a></sup>", m_Name, m_Number) : ""; }
        }

        public string Def
        {
            get { return string.Format("<a name=\"fn_{0}\"><sup>{1}</sup></a> {2}", m_Name, m_Number, m_Text); }
        }
    }
}
