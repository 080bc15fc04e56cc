using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Valbeza.FunctionalitiesLimitation;

namespace Valbeza.Controls
{
    /// <summary>A built-in function as the function browser lists it, with the licence keys of up to three of its categories.</summary>
    public class VisualFunctionDescriptor : VisualSymbolDescriptor
    {
        public VisualFunctionDescriptor()
        {
            Categories = new List<string>();
        }

        /// <summary>The categories' display names, searched by the browser's filter.</summary>
        public IList<string> Categories { get; private set; }

        public EnumFunctionalityKey CategoryFunctionalityKey { get; set; }
        public EnumFunctionalityKey Category2FunctionalityKey { get; set; }
        public EnumFunctionalityKey Category3FunctionalityKey { get; set; }

        /// <summary>The engine's built-in functions, by name, each with its categories: the browser's entries.</summary>
        public static SortedList FromBuiltins(IBuiltin builtins)
        {
            var list = new SortedList(StringComparer.Ordinal);
            foreach (string name in builtins.GetBuiltins())
            {
                var descriptor = new VisualFunctionDescriptor { CanonicalName = name, DisplayName = name, Description = string.Empty };
                foreach (object category in builtins.GetBuiltinCategories(name))
                    descriptor.Categories.Add(category.ToString());
                list[name] = descriptor;
            }
            return list;
        }

        /// <summary>
        /// Matching ignores case and looks at the name, the description and every category. An
        /// empty text accepts everything.
        /// </summary>
        public bool Matches(string text)
        {
            var match = text.ToLower();
            return DisplayName.ToLower().Contains(match) || Description.ToLower().Contains(match)
                || Categories.Any(category => category.ToLower().Contains(match));
        }
    }
}
