using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Valbeza.Controls.Worksheet;
using System.Windows.Media.Imaging;

namespace Spirit
{
    /// <summary>
    /// Converts value types into the appropriate UI elements for Operators.
    /// </summary>
    class OperatorMenuItemConverter : IValueConverter
    {
        /// <summary>
        /// The width of the image in Operator ribbon bar.
        /// </summary>
        public static readonly double OperatorImageWidth = 80;
        /// <summary>
        /// The height of the image in Operator ribbon bar.
        /// </summary>
        public static readonly double OperatorImageHeight = 24;

        #region IValueConverter Members

        /// <summary>
        /// Converts value to a displayable element.
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="targetType">The type that is expected to be returned</param>
        /// <param name="parameter">Conversion parameter</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>A displayable element</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values, including null, pass through unchanged and are used as content as
            // they are.
            var valueString = value as string;
            if (valueString == null)
            {
                return value;
            }

            // IMAGE# means the string is normally the image file name in our resource.
            if (valueString.StartsWith("IMAGE#"))
            {
                // Use Image for the operators which are related to other symbols, such as derivatives, vectors.
                Image image = new Image();
                // The image gets a fixed 80 by 24 box. Stretch.Uniform then fits the bitmap inside
                // it without changing its aspect ratio.
                image.Width = OperatorImageWidth;

                BitmapImage bitmap = new BitmapImage();
                // UriSource must be set between BeginInit and EndInit. The text after the first
                // '#' is the file name, e.g. "IMAGE#Derivative.png" gives "Derivative.png";
                // anything after a second '#' is dropped.
                bitmap.BeginInit();
                // The operators in the drop down operators menu list are stored under the images\operatos folder in our resource.
                // IMAGE#Derivative.png - the string here is "Derivative.png" so it's easy to directly use it in the bitmap source.
                bitmap.UriSource = new Uri(string.Format(@"pack://application:,,,/MathcadPrime;component/images/operators/{0}", valueString.Split(new [] { '#' })[1]));
                bitmap.EndInit();

                image.Source = bitmap;
                image.Height = OperatorImageHeight;
                /* How a source is stretched to fill the destination rectangle if the logical size of the graphic is different from that of the destination rectangle. 
                 * Stretch.Uniform: Preserves the original proportions of a source, but fits it inside a destination that has a different proportion.*/
                image.Stretch = Stretch.Uniform;

                // A new Image is built on every call, since a UI element can have only one parent
                // and so cannot be shared between menu items.
                return image;
            }
            else
            {
                // Use TextBlock for the operators such as Matrix Rows, Matrix Columns, Summation, 3 Point Derivative, nth Derivative
                return new TextBlock
                {
                    Text = valueString,
                    // The operator symbols in our font: Mathcad UniMath Prime are not very big to make things look beauty such as Matrix Rows columns, Derivative, etc.
                    // To find the operator in our font, we need to use the font name + coding such as: Matrix Rows:SymbolMtrRows, Derivative:Deriv.
                    LayoutTransform = new ScaleTransform(1.3, 1.3),
                    FontFamily = new FontFamily("Mathcad UniMath Prime")
                };
            }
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

        #endregion
    }
}
