using System.Windows;

namespace Valbeza.Controls
{
    /// <summary>A table of symbol descriptors keyed by canonical name; the ribbon's lists enumerate its entries.</summary>
    public class VisualDescriptorTableBase : ResourceDictionary
    {
        protected void Add(VisualSymbolDescriptor descriptor)
        {
            Add(descriptor.CanonicalName, descriptor);
        }
    }
}
