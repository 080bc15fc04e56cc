/*
 * Menu button carrying an arbitrary Value that DropDownSelector compares with its CurrentValue;
 * the Localizability attribute marks Value as neither readable nor modifiable for localization.
 */
namespace Spirit
{
using System.Windows;
using DevComponents.WpfRibbon;

    public partial class DropDownSelectorItem : ButtonEx
    {
        public DropDownSelectorItem()
        {
            this.InitializeComponent();
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(DropDownSelectorItem), null);

        [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable, Modifiability = Modifiability.Unmodifiable)]
        public object Value
        {
            get { return this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }
    }
}
