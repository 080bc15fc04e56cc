/*
 * A ribbon drop-down button that uses a default style keyed to its own type. A handler copies the
 * header of a checked ButtonDropDown into this control's header.
 */
using DevComponents.WpfRibbon;
using System.Windows;

namespace Spirit
{
    public class ButtonDropDownSelection : ButtonDropDown
    {
        static ButtonDropDownSelection()
        {
            // Without this override, WPF would use the base ButtonDropDown style instead of one
            // keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonDropDownSelection) ,
                new FrameworkPropertyMetadata(typeof(ButtonDropDownSelection)));
        }

        public override void EndInit()
        {
            base.EndInit();
        }


        private void childButton_Checked(object sender, RoutedEventArgs e)
        {
            ButtonDropDown source = (ButtonDropDown)sender;
            if( source != null )
            {
                if( source.IsChecked )
                {
                    // Only the checked state triggers the copy; unchecking leaves the current
                    // header unchanged.
                    base.Header = source.Header;
                }
            }
        }
    }
}
