using System.Collections;
using System.Linq;
using System.Windows.Data;

namespace Valbeza.Controls
{
    /// <summary>Filters of the ribbon's symbol lists, whose items are the entries (DictionaryEntry) of descriptor tables.</summary>
    public static class SymbolDescriptorFilter
    {
        /// <summary>Accepts the descriptors of the category.</summary>
        public static void FilterByCategoryKey(FilterEventArgs e, string categoryKey)
        {
            var descriptor = Descriptor(e.Item);
            e.Accepted = descriptor != null && descriptor.CategoryKeys.Contains(categoryKey);
        }

        /// <summary>Accepts the descriptors outside the category.</summary>
        public static void FilterExcludingCategoryKey(FilterEventArgs e, string categoryKey)
        {
            var descriptor = Descriptor(e.Item);
            e.Accepted = descriptor != null && !descriptor.CategoryKeys.Contains(categoryKey);
        }

        /// <summary>Accepts the given descriptors only.</summary>
        public static void FilterByCanonicalName(FilterEventArgs e, object[] descriptors)
        {
            var descriptor = Descriptor(e.Item);
            e.Accepted = descriptor != null && descriptors.Contains(descriptor);
        }

        private static VisualSymbolDescriptor Descriptor(object item)
        {
            return item is DictionaryEntry ? ((DictionaryEntry)item).Value as VisualSymbolDescriptor : item as VisualSymbolDescriptor;
        }
    }
}
