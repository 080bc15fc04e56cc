/*
 * A ribbon drop-down whose header shows the checked label item, wrapped in parentheses when the
 * auto item is checked. The constructor subscribes to the Checked event of each ButtonEx item and
 * sets the drop-down's minimum width to the widest item. The header is rebuilt when an item is
 * checked or when CurrentLabel or CurrentDisplayLabel changes.
 */
using System.Windows;
using DevComponents.WpfRibbon;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for LabelDropDown.xaml
    /// </summary>
    public partial class LabelDropDown : ButtonDropDown
    {
        /// <summary>
        /// Both dependency properties share HandleCurrentValueChange, so changing either one
        /// rebuilds the header.
        /// </summary>
        public static readonly DependencyProperty CurrentDisplayLabelProperty = DependencyProperty.Register("CurrentDisplayLabel", typeof(object), typeof(LabelDropDown), new FrameworkPropertyMetadata(HandleCurrentValueChange));
        public object CurrentDisplayLabel
        {
            get { return GetValue(CurrentDisplayLabelProperty); }
            set { SetValue(CurrentDisplayLabelProperty, value); }
        }
        

        public static readonly DependencyProperty CurrentLabelProperty = DependencyProperty.Register("CurrentLabel", typeof(object), typeof(LabelDropDown), new FrameworkPropertyMetadata(HandleCurrentValueChange));
        public object CurrentLabel
        {
            get { return GetValue(CurrentLabelProperty); }
            set { SetValue(CurrentLabelProperty, value); }
        }

        public LabelDropDown()
        {
            InitializeComponent();

            double maxWidth = -1;
            var maxDesiredSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (object item in labelsDropDown.Items)
            {
                var buttonItem = item as ButtonEx;
                if (buttonItem != null)
                {
                    buttonItem.Checked += HandleButtonExChecked;

                    // Measuring with infinite space gives each item its natural width, and the
                    // largest of these becomes MinWidth.
                    buttonItem.Measure(maxDesiredSize);
                    var desiredWidth = buttonItem.DesiredSize.Width;
                    if (desiredWidth > maxWidth)
                        maxWidth = desiredWidth;
                }
                
            }
            labelsDropDown.MinWidth = maxWidth;

            UpdateDropdownHeader();
        }

        private void HandleButtonExChecked(object sender, RoutedEventArgs e)
        {
            UpdateDropdownHeader();
        }

        protected static void HandleCurrentValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var labelDropDown = d as LabelDropDown;
            if (labelDropDown != null)
            {
                labelDropDown.UpdateDropdownHeader();
            }
        }

        private void UpdateDropdownHeader()
        {
            var check = FindCheckedMenuItem();
            // With item X checked and CurrentDisplayLabel non-null the header is X, or "(X)" when
            // auto is checked. If nothing is checked or CurrentDisplayLabel is null, the header is
            // " - ", or "( - )" with auto.
            var header = (check != null && CurrentDisplayLabel != null) ? check.Header : " - ";
            if (autoMenuItem.IsChecked)
                header = string.Format("({0})", header);
            labelsDropDown.Header = header;
        }

        private ButtonEx FindCheckedMenuItem()
        {
            foreach (UIElement item in labelsDropDown.Items)
            {
                var button = item as ButtonEx;
                // The auto item is skipped by its Name, so it only controls the parentheses; the
                // first checked item in list order is returned.
                if (null != button && "autoMenuItem" != button.Name && button.IsChecked)
                    return button;
            }
            return null;
        }
    }
}
