/*
 * Font combo box that pushes SelectedValue to its binding source only at commit points: loss of
 * keyboard focus, the Return key, or a selection made while the drop-down is open. When nothing is
 * selected at such a point, the text reverts to the font family remembered on focus or at the last
 * commit, or to empty. Every handler is attached in EndInit.
 */
namespace Spirit
{
    using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

    public class FontFamilyComboBox : ComboBox
    {
        /// <summary>
        /// Static, so it is shared by every instance: an open drop-down on any one box turns
        /// selection commits on for all of them until one closes.
        /// </summary>
        private static bool _handleSelection;
        /// <summary>
        /// Restored by casting to FontFamily, so the selected values must be FontFamily instances.
        /// </summary>
        private object _lastValidFontFamily;

        static FontFamilyComboBox()
        {
        }

        public override void EndInit()
        {
            base.EndInit();

            this.PreviewGotKeyboardFocus += this.FontFamilyPreviewGotKeyboardFocus;
            this.PreviewLostKeyboardFocus += this.FontFamilyPreviewLostKeyboardFocus;
            this.PreviewKeyDown += this.FontFamilyPreviewKeyDown;
            this.SelectionChanged += this.FontFamilyComboBoxSelectionChanged;
            this.DropDownOpened += FontFamilyComboBoxDropDownOpened;
            this.DropDownClosed += FontFamilyComboBoxDropDownClosed;
        }

        private void FontFamilyPreviewGotKeyboardFocus(object sender,
            KeyboardFocusChangedEventArgs e)
        {
            FontFamilyComboBox fontFamilyComboBox = sender as FontFamilyComboBox;
            if (fontFamilyComboBox != null)
            {
                this._lastValidFontFamily = fontFamilyComboBox.SelectedValue;
            }
        }

        private void FontFamilyPreviewLostKeyboardFocus(object sender,
            KeyboardFocusChangedEventArgs e)
        {
            FontFamilyComboBox fontFamilyComboBox = sender as FontFamilyComboBox;
            if (fontFamilyComboBox != null)
            {
                this.UpdateFontFamilyDataSource(fontFamilyComboBox);
            }
        }

        private void FontFamilyPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var fontFamilyComboBox = sender as FontFamilyComboBox;
            if (fontFamilyComboBox != null && e != null)
            {
                // Return commits, clears keyboard focus and marks the key handled, so later key
                // handlers, the combo box's own included, do not act on it.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    this.UpdateFontFamilyDataSource(fontFamilyComboBox);
                    Keyboard.Focus(null);
                    e.Handled = true;
                }
            }
        }

        private void FontFamilyComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var fontFamilyComboBox = sender as FontFamilyComboBox;
            // Selections made while the drop-down is closed, such as with arrow keys, wait for
            // Return or focus loss.
            if (fontFamilyComboBox != null && e != null && _handleSelection &&
                e.AddedItems != null && e.AddedItems.Count > 0)
            {
                this.UpdateFontFamilyDataSource(fontFamilyComboBox);
            }
        }

        private static void FontFamilyComboBoxDropDownOpened(object sender, System.EventArgs e)
        {
            _handleSelection = true; // Selection changed event handling
        }

        private static void FontFamilyComboBoxDropDownClosed(object sender, System.EventArgs e)
        {
            _handleSelection = false; // Selection changed event handling
            // When focus was inside this box, clearing it raises the lost-focus preview, which
            // commits again.
            Keyboard.Focus(null);
        }

        /// <summary>
        /// A non-null SelectedValue is written to the source and remembered. A null one, as when
        /// the text matches no item, leaves the source alone and resets Text to the remembered
        /// family's string, or to empty when none was remembered.
        /// </summary>
        private void UpdateFontFamilyDataSource(FontFamilyComboBox fontFamilyComboBox)
        {
            if (fontFamilyComboBox.SelectedValue != null)
            {
                BindingExpression bindingExpression =
                    fontFamilyComboBox.GetBindingExpression(Selector.SelectedValueProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }

                _lastValidFontFamily = fontFamilyComboBox.SelectedValue;
                return;
            }
            fontFamilyComboBox.Text = this._lastValidFontFamily != null ?
                ((FontFamily)this._lastValidFontFamily).ToString() : string.Empty;
        }
    }
}
