using DevComponents.WpfRibbon;
using static Valbeza.DebugTools;
using System.Windows;

namespace Spirit
{
    public partial class ApplicationMenuControl
    {
        public ApplicationMenuControl()
        {
            InitializeComponent();

            // One handler on the menu catches PopupOpened bubbling up from every nested drop-down
            // button.
            AddHandler(ButtonDropDown.PopupOpenedEvent, new RoutedEventHandler(KeepTooltipOnTopWhenButtonPopupOpened));
        }

        void KeepTooltipOnTopWhenButtonPopupOpened(object sender, RoutedEventArgs args)
        {
            // `sender` is the object handling the event, so in this case always this object so `Source` property should be used to get the popup parent

            var buttonSource = args.Source as ButtonDropDown;
            if (AssertNotNull(buttonSource).Failed)
            {
                return;
            }
            // The menu is itself a ButtonDropDown and raises the same event, so it is skipped
            // here.
            if (buttonSource == this)
            {
                // The menu itself isn't supposed to have a tooltip, so there should be null checks in the code below if `buttonSource == this` weren't excluded...
                return;
            }
            var tooltip = buttonSource.ToolTip as System.Windows.Controls.ToolTip;
            if (AssertNotNull(tooltip).Failed)
            {
                return;
            }

            var popup = buttonSource.Popup;
            if (AssertNotNull(popup).Failed)
            {
                return;
            }

            // Popup isn't open yet, catch the final step of the popup opening to open the tooltip once more
            // It will be put on top by itself then

            System.EventHandler openedHandler = null;
            // Closing and reopening an open tooltip puts it back on top of the newly opened popup;
            // a tooltip that is closed is left alone.
            openedHandler = (param0, param1) =>
            {                
                if (tooltip.IsOpen)
                {
                    tooltip.IsOpen = false;
                    tooltip.IsOpen = true;
                }

                // The handler removes itself so each popup opening adds at most one live handler.
                popup.Opened -= openedHandler;
            };

            DevAssert(popup.IsOpen == false);

            popup.Opened += openedHandler;
        }
    }
}
