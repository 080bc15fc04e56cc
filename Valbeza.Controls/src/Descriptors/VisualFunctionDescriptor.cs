using System.Collections.Generic;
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
    }
}
