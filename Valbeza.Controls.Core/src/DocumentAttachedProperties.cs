using System.Windows;

namespace Valbeza.Controls.Core
{
    /// <summary>Properties that the main window sets on a document and its regions: whether its window is active, and which region shows its input/output designation.</summary>
    public static class DocumentAttachedProperties
    {
        public static readonly DependencyProperty DocumentIsActiveProperty = DependencyProperty.RegisterAttached(
            "DocumentIsActive", typeof(bool), typeof(DocumentAttachedProperties),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ShowInputOutputDesignationProperty = DependencyProperty.RegisterAttached(
            "ShowInputOutputDesignation", typeof(bool), typeof(DocumentAttachedProperties), new FrameworkPropertyMetadata(false));

        public static bool GetDocumentIsActive(DependencyObject element)
        {
            return (bool)element.GetValue(DocumentIsActiveProperty);
        }

        public static void SetDocumentIsActive(DependencyObject element, bool value)
        {
            element.SetValue(DocumentIsActiveProperty, value);
        }
    }
}
