using System.Windows;
using System.Windows.Controls;
using Valbeza.Wpf;
using Valbeza;
using DevComponents.WpfRibbon;
using System.Globalization;

namespace Spirit
{
	public partial class FontFormatRibbonBar : RibbonBar
	{
		public FontFormatRibbonBar()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Applies impl to the current size when the text parses with the invariant culture;
        /// unparsable text leaves the size unchanged.
        /// </summary>
        private void ChangeFontSize(DelegateFunction1<double, double> impl)
        {
            // parse the input to get a double
            double input;
            if (fontSizeDropDown.Text != null && FontSizeValidationRule.ValidateFontSizeStringInput(fontSizeDropDown.Text, CultureInfo.InvariantCulture, out input))
            {
                // do the thing policed for this handler (increment or decrement)
                double result = impl(input);

                // update the font size drop down box
                fontSizeDropDown.Tag = result.ToString(CultureInfo.InvariantCulture);
                // Goes through the same validation as typed input, so a step that leaves the
                // allowed range is rolled back.
                fontSizeDropDown.UpdateTagFontSizeDataSource();
            }
        }

        private void IncreaseFontSize(object sender, RoutedEventArgs e)
        {
            // add one to the input, return it
            this.ChangeFontSize((double input) => {
                // Steps by whole points, for example 10.5 becomes 11.5.
                return input += 1;
                });
        }

        private void DecreaseFontSize(object sender, RoutedEventArgs e)
        {
            this.ChangeFontSize((double input) => {
                return input -= 1;
                });
        }
    }
}
