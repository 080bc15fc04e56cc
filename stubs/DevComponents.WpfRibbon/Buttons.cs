// Stand-in for the commercial DevComponents WPF ribbon library (not served): ButtonEx and
// ButtonDropDown, built on WPF's own Button and HeaderedItemsControl, with the members that the
// main program (022) calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DevComponents.WpfRibbon
{
    public enum eButtonRole
    {
        Normal
    }

    /// <summary>A ribbon button with a header and a checked state.</summary>
    public class ButtonEx : Button
    {
        public static readonly DependencyProperty HeaderProperty =
            HeaderedContentControl.HeaderProperty.AddOwner(typeof(ButtonEx));

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(ButtonEx),
                new FrameworkPropertyMetadata(false, OnIsCheckedChanged));

        public static readonly RoutedEvent CheckedEvent = ToggleButton.CheckedEvent.AddOwner(typeof(ButtonEx));
        public static readonly RoutedEvent UncheckedEvent = ToggleButton.UncheckedEvent.AddOwner(typeof(ButtonEx));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public event RoutedEventHandler Checked
        {
            add { AddHandler(CheckedEvent, value); }
            remove { RemoveHandler(CheckedEvent, value); }
        }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ButtonEx)d;
            button.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? CheckedEvent : UncheckedEvent, button));
        }
    }

    /// <summary>A ribbon button whose items drop down in a popup. A click runs the command, or opens
    /// the popup when there is no command; the arrow beside the header, shown when there are items,
    /// opens the popup (a split button when there is a command). Its items' containers are
    /// ButtonDropDowns.</summary>
    public class ButtonDropDown : HeaderedItemsControl, ICommandSource
    {
        public static readonly DependencyProperty CommandProperty =
            ButtonBase.CommandProperty.AddOwner(typeof(ButtonDropDown));
        public static readonly DependencyProperty CommandParameterProperty =
            ButtonBase.CommandParameterProperty.AddOwner(typeof(ButtonDropDown));
        public static readonly DependencyProperty CommandTargetProperty =
            ButtonBase.CommandTargetProperty.AddOwner(typeof(ButtonDropDown));
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(object), typeof(ButtonDropDown));
        public static readonly DependencyProperty ImageSmallProperty =
            DependencyProperty.Register("ImageSmall", typeof(object), typeof(ButtonDropDown));
        public static readonly DependencyProperty IsCheckedProperty =
            ButtonEx.IsCheckedProperty.AddOwner(typeof(ButtonDropDown), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty RoleProperty =
            DependencyProperty.Register("Role", typeof(eButtonRole), typeof(ButtonDropDown));

        public static readonly RoutedEvent ClickEvent = ButtonBase.ClickEvent.AddOwner(typeof(ButtonDropDown));
        public static readonly RoutedEvent PreviewOpenPopupEvent = EventManager.RegisterRoutedEvent(
            "PreviewOpenPopup", RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(ButtonDropDown));
        public static readonly RoutedEvent PopupOpenedEvent = EventManager.RegisterRoutedEvent(
            "PopupOpened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonDropDown));

        static ButtonDropDown()
        {
            // The default template, below any style's: header, the drop-down arrow when there are
            // items, then the items in a popup below it.
            var root = new FrameworkElementFactory(typeof(StackPanel));
            root.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            root.AppendChild(header);
            var arrow = new FrameworkElementFactory(typeof(Button), "PART_DropDownArrow");
            arrow.SetValue(ContentControl.ContentProperty, "\u25BE");
            arrow.SetBinding(VisibilityProperty, new Binding("HasItems")
                { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
            root.AppendChild(arrow);
            var popup = new FrameworkElementFactory(typeof(Popup), "PART_Popup");
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            root.AppendChild(popup);
            var template = new ControlTemplate(typeof(ButtonDropDown)) { VisualTree = root };
            template.Seal();
            TemplateProperty.OverrideMetadata(typeof(ButtonDropDown), new FrameworkPropertyMetadata(template));
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        public object Image
        {
            get { return GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public object ImageSmall
        {
            get { return GetValue(ImageSmallProperty); }
            set { SetValue(ImageSmallProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public eButtonRole Role
        {
            get { return (eButtonRole)GetValue(RoleProperty); }
            set { SetValue(RoleProperty, value); }
        }

        /// <summary>The popup that shows the items, once the template is applied.</summary>
        public Popup Popup { get; private set; }

        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        public event RoutedEventHandler PreviewOpenPopup
        {
            add { AddHandler(PreviewOpenPopupEvent, value); }
            remove { RemoveHandler(PreviewOpenPopupEvent, value); }
        }

        public event RoutedEventHandler PopupOpened
        {
            add { AddHandler(PopupOpenedEvent, value); }
            remove { RemoveHandler(PopupOpenedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Popup = GetTemplateChild("PART_Popup") as Popup;
            if (Popup != null)
            {
                Popup.PlacementTarget = this;
            }
            // The arrow's click opens the popup and is not this button's Click.
            var arrow = GetTemplateChild("PART_DropDownArrow") as ButtonBase;
            if (arrow != null)
                arrow.Click += (sender, e) => { e.Handled = true; OpenPopup(); };
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ButtonDropDown();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // A release on an item of the open popup belongs to that item.
            var source = e.OriginalSource as Visual;
            if (Popup != null && Popup.Child != null && source != null && Popup.Child.IsAncestorOf(source))
                return;
            e.Handled = true;
            OnClick();
        }

        protected virtual void OnClick()
        {
            RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            var command = Command;
            if (command != null)
            {
                var routed = command as RoutedCommand;
                if (routed != null)
                {
                    if (routed.CanExecute(CommandParameter, CommandTarget ?? this))
                        routed.Execute(CommandParameter, CommandTarget ?? this);
                }
                else if (command.CanExecute(CommandParameter))
                {
                    command.Execute(CommandParameter);
                }
            }
            else if (HasItems)
            {
                OpenPopup();
            }
        }

        private void OpenPopup()
        {
            RibbonCommandManager.Extend(this);
            var preview = new RoutedEventArgs(PreviewOpenPopupEvent, this);
            RaiseEvent(preview);
            if (preview.Handled || Popup == null)
                return;
            RaiseEvent(new RoutedEventArgs(PopupOpenedEvent, this));
            Popup.IsOpen = true;
        }
    }
}
