using System.Collections.Generic;
using Mpl.Run;

namespace EfiSymbolicsLabels
{
    /// <summary>
    /// The labels of a name (VARIABLE, FUNCTION, UNIT...) as the symbolic bridge keeps them.
    /// </summary>
    public class values
    {
        /// <summary>
        /// When non-null, a labeled name is kept whole in symbolic trees; when null, only its
        /// VARIABLE label is kept, through the engine's variable naming.
        /// </summary>
        public static object keep_labels;

        /// <summary>
        /// The interned label set of the list of label names, with its wildcard flag (non-null for
        /// wild).
        /// </summary>
        public static object intern_labels(object labels, object wild)
        {
            List<string> names = new List<string>();
            for (Cons c = (Cons)labels; c != null; c = (Cons)c.Field2) {
                names.Add((string)c.Field1);
            }
            return utl_mgd.LabelTrie.InternLabels(names.ToArray(), wild != null);
        }

        public static object labels_in_symbolics(object unit)
        {
            return keep_labels;
        }

        /// <summary>
        /// True when the label set holds label, else null.
        /// </summary>
        public static object has_label(object label, object labels)
        {
            return utl_mgd.LabelTrie.InternLabels(new[] { (string)label }, true).Unifies((utl_mgd.LabelSet)labels)
                ? True.singleton : null;
        }
    }
}
