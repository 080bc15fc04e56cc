// Stand-in for the commercial DevComponents WPF ribbon library (not served): the ribbon window,
// the ribbon with its application menu and quick access toolbar (Qat), tabs and bars, built on
// WPF's Window, ItemsControl and panels, with the members that the main program (022) calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevComponents.WpfRibbon
{
    /// <summary>A window that holds a Ribbon somewhere in its content.</summary>
    public class RibbonWindow : Window
    {
        private Ribbon _ribbon;

        /// <summary>The first Ribbon in the window's logical tree.</summary>
        public Ribbon RibbonControl
        {
            get { return _ribbon ?? (_ribbon = RibbonTree.Descendants(this).OfType<Ribbon>().FirstOrDefault()); }
        }
    }

    /// <summary>Arguments of Ribbon.BeforeAddToQat: the copy of a ribbon item about to go on the
    /// quick access toolbar.</summary>
    public class QatOperationAddEventArgs : EventArgs
    {
        public QatOperationAddEventArgs(object itemCopy)
        {
            ItemCopy = itemCopy;
        }

        public object ItemCopy { get; private set; }
    }

    /// <summary>The ribbon is a focus scope, as the real control is: a command its buttons raise
    /// that nothing on the way handles goes on to the element focused in the window (the document).</summary>
    public class Ribbon : ItemsControl
    {
        private ApplicationMenu _applicationMenu;

        static Ribbon()
        {
            FocusManager.IsFocusScopeProperty.OverrideMetadata(typeof(Ribbon), new FrameworkPropertyMetadata(true));
        }

        /// <summary>The menu shown first in the ribbon.</summary>
        public ApplicationMenu ApplicationMenu
        {
            get { return _applicationMenu; }
            set
            {
                if (_applicationMenu != null)
                    Items.Remove(_applicationMenu);
                _applicationMenu = value;
                if (value != null)
                    Items.Insert(0, value);
            }
        }

        public event EventHandler<QatOperationAddEventArgs> BeforeAddToQat;

        /// <summary>The quick access toolbar's items, as their names separated by ';'. Setting it
        /// rebuilds the toolbar in that order: items already on it stay, other names are copied
        /// from the ribbon items of that name in the window.</summary>
        public string QuickAccessToolbarLayout
        {
            get
            {
                var qat = FindQat();
                return qat == null ? string.Empty
                    : string.Join(";", qat.Items.OfType<FrameworkElement>().Select(item => item.Name));
            }
            set
            {
                var qat = FindQat();
                if (qat == null)
                    return;
                var root = (DependencyObject)Window.GetWindow(this) ?? this;
                var items = new List<object>();
                foreach (var name in (value ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var item = qat.Items.OfType<FrameworkElement>().FirstOrDefault(i => i.Name == name);
                    if (item == null)
                    {
                        var source = RibbonTree.Descendants(root).OfType<ButtonDropDown>()
                            .FirstOrDefault(b => b.Name == name && !(b.Parent is Qat));
                        item = source == null ? null : CopyForQat(source);
                    }
                    if (item != null)
                        items.Add(item);
                }
                qat.Items.Clear();
                foreach (var item in items)
                    qat.Items.Add(item);
            }
        }

        private ButtonDropDown CopyForQat(ButtonDropDown source)
        {
            var copy = new ButtonDropDown
            {
                Name = source.Name,
                Header = source.Header,
                ToolTip = source.ToolTip,
                Command = source.Command,
                CommandParameter = source.CommandParameter,
                CommandTarget = source.CommandTarget
            };
            BeforeAddToQat?.Invoke(this, new QatOperationAddEventArgs(copy));
            return copy;
        }

        private Qat FindQat()
        {
            return RibbonTree.Descendants(this).OfType<Qat>().FirstOrDefault();
        }
    }

    /// <summary>The ribbon's main menu: a drop-down of menu buttons.</summary>
    public class ApplicationMenu : ButtonDropDown
    {
    }

    /// <summary>The quick access toolbar.</summary>
    public class Qat : ItemsControl
    {
    }

    public class RibbonTab : HeaderedContentControl
    {
    }

    /// <summary>Lays out a tab's bars side by side.</summary>
    public class RibbonBarPanel : StackPanel
    {
        static RibbonBarPanel()
        {
            OrientationProperty.OverrideMetadata(typeof(RibbonBarPanel), new FrameworkPropertyMetadata(Orientation.Horizontal));
        }
    }

    /// <summary>A group of ribbon buttons, side by side.</summary>
    public class RibbonBar : ItemsControl
    {
        static RibbonBar()
        {
            var panel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            panel.Seal();
            ItemsPanelProperty.OverrideMetadata(typeof(RibbonBar), new FrameworkPropertyMetadata(panel));
        }
    }

    internal static class RibbonTree
    {
        public static IEnumerable<DependencyObject> Descendants(DependencyObject root)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }
    }
}
