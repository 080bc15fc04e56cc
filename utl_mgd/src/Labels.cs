using System;
using System.Collections.Generic;
using System.Text;

namespace utl_mgd
{
    /// <summary>
    /// An interned, sorted set of labels with a wildcard flag. Equal sets are one object. Printed
    /// as "{a,b}", with a trailing "wild" entry when wild, and as "" when empty and not wild.
    /// </summary>
    public class LabelSet
    {
        private readonly string[] m_labels;
        private readonly bool m_wild;
        private readonly string m_text;

        internal LabelSet(string[] labels, bool wild)
        {
            m_labels = labels;
            m_wild = wild;
            if (labels.Length == 0 && !wild) {
                m_text = "";
            } else {
                StringBuilder sb = new StringBuilder("{").Append(string.Join(",", labels));
                if (wild) {
                    sb.Append(labels.Length > 0 ? ",wild" : "wild");
                }
                m_text = sb.Append('}').ToString();
            }
        }

        internal string[] Labels { get { return m_labels; } }

        public bool Wild()
        {
            return m_wild;
        }

        public bool Empty()
        {
            return m_labels.Length == 0;
        }

        /// <summary>
        /// A wild set unifies with every set holding all its labels; otherwise the label sets must
        /// be equal.
        /// </summary>
        public bool Unifies(LabelSet other)
        {
            if (!m_wild) {
                return m_labels.Length == other.m_labels.Length && Array.TrueForAll(m_labels, l => Array.BinarySearch(other.m_labels, l, StringComparer.Ordinal) >= 0);
            }
            return Array.TrueForAll(m_labels, l => Array.BinarySearch(other.m_labels, l, StringComparer.Ordinal) >= 0);
        }

        public override string ToString()
        {
            return m_text;
        }
    }

    public static class LabelTrie
    {
        private static readonly Dictionary<string, LabelSet> s_sets = new Dictionary<string, LabelSet>();

        public static LabelSet Empty()
        {
            return InternLabels(new string[0], false);
        }

        /// <summary>
        /// The labels between the first '{' and the next '}' of s, comma separated, e.g.
        /// "box{b,a}" or "{a,b}"; a trailing "wild" entry sets the wildcard flag. No '{' gives the
        /// empty set.
        /// </summary>
        public static LabelSet InternLabels(string s)
        {
            int open = s.IndexOf('{');
            if (open == -1) {
                return Empty();
            }
            int close = s.IndexOf('}', open);
            string inner = close == -1 ? s.Substring(open + 1) : s.Substring(open + 1, close - open - 1);
            List<string> labels = new List<string>(inner.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            bool wild = labels.Count > 0 && labels[labels.Count - 1] == "wild";
            if (wild) {
                labels.RemoveAt(labels.Count - 1);
            }
            return InternLabels(labels.ToArray(), wild);
        }

        public static LabelSet InternLabels(string[] labels, bool wild)
        {
            SortedSet<string> sorted = new SortedSet<string>(labels, StringComparer.Ordinal);
            string[] a = new string[sorted.Count];
            sorted.CopyTo(a);
            LabelSet set = new LabelSet(a, wild);
            lock (s_sets) {
                LabelSet old;
                if (s_sets.TryGetValue(set.ToString(), out old)) {
                    return old;
                }
                s_sets[set.ToString()] = set;
                return set;
            }
        }

        public static LabelSet WithWild(LabelSet set, bool wild)
        {
            return InternLabels(set.Labels, wild);
        }
    }
}
