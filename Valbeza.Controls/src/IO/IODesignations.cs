using System;
using System.Collections.Generic;
using System.Xml;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// The designations as the package's worksheet part keeps them: the element of a designated
    /// region has io="input" or io="output" and its alias.
    /// </summary>
    public static class IODesignations
    {
        /// <summary>The alias a new designation takes: the name the region defines or evaluates, e.g. x of (define x 3).</summary>
        public static string AliasOf(string expression)
        {
            string[] tokens = expression.Split(new[] { '(', ')', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return tokens.Length > 1 ? tokens[1] : expression;
        }

        /// <summary>Writes the designation's attributes on the region element being written; nothing for a region not designated.</summary>
        public static void Write(XmlWriter writer, string alias, bool? isInput)
        {
            if (isInput == null)
                return;
            writer.WriteAttributeString("io", isInput.Value ? "input" : "output");
            writer.WriteAttributeString("alias", alias);
        }

        /// <summary>The designations of the worksheet part's math regions, in order: the region's position among them, alias and whether it is an input.</summary>
        public static IEnumerable<Tuple<int, string, bool>> Read(XmlDocument document, XmlNamespaceManager ns)
        {
            int position = 0;
            foreach (XmlElement region in document.SelectNodes("//ws:regions/ws:region[ws:math]", ns))
            {
                string io = region.GetAttribute("io");
                if (io.Length > 0)
                    yield return Tuple.Create(position, region.GetAttribute("alias"), io == "input");
                position++;
            }
        }
    }
}
