using System;
using System.Collections.Generic;
using utl_mgd;

namespace alnerex
{
    /// <summary>
    /// A named, interned symbol with a global value. An unbound symbol reads as null through
    /// get_value; is_bound tells the two apart. ToString gives the bare name.
    /// </summary>
    [Serializable]
    public class Symbol
    {
        string m_name;
        Package m_package;
        Object m_value;
        bool m_bound;

        public Symbol(string name, Package package)
        {
            m_name = name;
            m_package = package;
        }

        public string Name { get { return m_name; } }
        public Package Package { get { return m_package; } }

        public virtual Object get_value() { return m_value; }

        public virtual void set_value(Object v)
        {
            m_value = v;
            m_bound = true;
        }

        public virtual bool is_bound() { return m_bound; }

        /// <summary>The symbol without tag or labels.</summary>
        public virtual Symbol Base { get { return this; } }
        public virtual Symbol Tag { get { return null; } }
        public virtual bool Wild { get { return false; } }

        public override String ToString() { return m_name; }
    }

    /// <summary>
    /// A symbol read with labels and/or a tag (name{labels}:tag). Its value is its base symbol's,
    /// and it prints as it was read.
    /// </summary>
    [Serializable]
    public class TaggedSymbol : Symbol
    {
        Symbol m_base;
        Symbol m_tag;
        LabelSet m_labels;

        public TaggedSymbol(Symbol b, Symbol tag, LabelSet labels) : base(b.Name, b.Package)
        {
            m_base = b;
            m_tag = tag;
            m_labels = labels;
        }

        public override Object get_value() { return m_base.get_value(); }
        public override void set_value(Object v) { m_base.set_value(v); }
        public override bool is_bound() { return m_base.is_bound(); }
        public override Symbol Base { get { return m_base; } }
        public override Symbol Tag { get { return m_tag; } }
        public override bool Wild { get { return m_labels != null && m_labels.Wild(); } }
        public LabelSet Labels { get { return m_labels; } }

        public override String ToString()
        {
            return m_base.ToString() + (m_labels == null ? "" : m_labels.ToString()) + (m_tag == null ? "" : ":" + m_tag);
        }
    }

    /// <summary>
    /// A namespace of symbols; exported symbols are seen from packages that use this one.
    /// </summary>
    [Serializable]
    public class Package
    {
        string m_name;
        Dictionary<string, Symbol> m_symbols = new Dictionary<string, Symbol>();
        Dictionary<string, Symbol> m_exports = new Dictionary<string, Symbol>();

        public Package(string name)
        {
            m_name = name;
        }

        public string Name { get { return m_name; } }

        /// <summary>
        /// The package's own symbol of that name, else one exported from here, else a new one.
        /// </summary>
        public Symbol intern(string name)
        {
            lock (m_symbols)
            {
                Symbol s;
                if (m_symbols.TryGetValue(name, out s) || m_exports.TryGetValue(name, out s))
                    return s;
                s = new Symbol(name, this);
                m_symbols.Add(name, s);
                return s;
            }
        }

        public Symbol find_export(string name)
        {
            lock (m_symbols)
            {
                Symbol s;
                return m_exports.TryGetValue(name, out s) ? s : null;
            }
        }

        public Symbol _export(string name)
        {
            return _export(intern(name));
        }

        public Symbol _export(Symbol s)
        {
            lock (m_symbols)
                m_exports[s.Name] = s;
            return s;
        }

        public override String ToString() { return m_name; }
    }
}
