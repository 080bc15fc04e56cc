using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using Valbeza.Controls.Core;

namespace Spirit
{
    /// <summary>
    /// Builds tab titles, prefixing the name of template documents with a localized resource
    /// string.
    /// </summary>
    class DocNameToTabHeaderConverter : IValueConverter
    {
        #region IValueConverter members

        /// <summary>
        /// Converts a document name into a tab header.
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="targetType">The type that is expected to be returned</param>
        /// <param name="parameter">Conversion parameter set to the IEngineeringDocument</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>An string with appropriate file name for given data context.  Generally, it's "new worksheet" 
        /// for a new document, or a file name for an open document</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value as string;
            // The parameter must be an IEngineeringDocument. Any other type makes the cast throw,
            // and null fails on the FilePath read below.
            var engineeringDocument = (IEngineeringDocument) parameter;
            string prefix = null;
            // Without a file path there is no extension, so only IsDocumentATemplate can mark the
            // document as a template.
            string extension = (string.IsNullOrEmpty(engineeringDocument.FilePath)) ? null : Path.GetExtension(engineeringDocument.FilePath);
            // The extension test ignores case, so ".MCTX" also counts.
            if (engineeringDocument.IsDocumentATemplate || (extension != null && extension.Equals(".mctx", StringComparison.OrdinalIgnoreCase)))
            {
                prefix = Application.Current.TryFindResource("Application.TabPrefixForTemplateFile") as string;
            }
            // With prefix "Template" and name "Sheet1" the result is "Template | Sheet1". A
            // missing or empty resource leaves the name unchanged.
            if (!String.IsNullOrEmpty(prefix))
                return string.Join(" | ", new []{prefix, name});
            return name;
        }

        /// <summary>
        /// Converts an element back to its value type (unsupported)
        /// </summary>
        /// <param name="value">Value to convert back</param>
        /// <param name="targetType">The type that is expected to be returned</param>
        /// <param name="parameter">Conversion parameter</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>Always throws a NotSupportedException</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; binding back always throws.
            throw new NotSupportedException();
        }

        #endregion IValueConverter members
    }
}
