/*
 * Code-behind for the styles-and-labels ribbon bar: one handler reapplies the font color picker's
 * last used color, and another drops keyboard focus when the label drop-down closes.
 */
using Valbeza.Controls;
using Spirit.Controls;

namespace Spirit
{
    #region

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion

    /// <summary>
    /// Interaction logic for StylesAndLabelsFormatRibbonBar.
    /// </summary>
    public partial class StylesAndLabelsFormatRibbonBar
    {
        #region Constructor

        public StylesAndLabelsFormatRibbonBar()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Event Handlers

        private void ApplyLastUsedFontColor(object sender, RoutedEventArgs e)
        {
            LabelFontColorPicker.SelectedColor = LabelFontColorPicker.LastUsed;
        }

        private void OnDropDownClosedLabelSelection(object sender, System.EventArgs e)
        {
            // Focusing null clears keyboard focus, so typed keys no longer go to the closed
            // drop-down.
            Keyboard.Focus(null);
        }

        #endregion
    }
}
