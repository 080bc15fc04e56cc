using System.Windows;
using Valbeza.Controls.Worksheet;
using Valbeza.Wpf;

namespace Valbeza.Controls.IO
{
    /// <summary>Marks the regions designated as inputs or outputs; the designation sets it.</summary>
    public static class IOTag
    {
        public static readonly DependencyProperty IsInputProperty = DependencyProperty.RegisterAttached(
            "IsInput", typeof(bool?), typeof(IOTag), new FrameworkPropertyMetadata(null));

        public static void SetIsInput(DependencyObject region, bool? isInput)
        {
            region.SetValue(IsInputProperty, isInput);
        }

        /// <summary>True when the element is, or lies in, a region designated as an input.</summary>
        public static bool HasInputTag(DependencyObject element)
        {
            return Tag(element) == true;
        }

        /// <summary>True when the element is, or lies in, a region designated as an output.</summary>
        public static bool HasOutputTag(DependencyObject element)
        {
            return Tag(element) == false;
        }

        private static bool? Tag(DependencyObject element)
        {
            var region = WpfUtils.TryFindAncestorIncludingSelf<WorksheetRegion>(element);
            return region == null ? null : (bool?)region.GetValue(IsInputProperty);
        }
    }
}
