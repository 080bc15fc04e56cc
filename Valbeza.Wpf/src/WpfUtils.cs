using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Valbeza.License;

namespace Valbeza.Wpf
{
    /// <summary>Helpers for WPF trees, dispatching and the application's name.</summary>
    public static class WpfUtils
    {
        /// <summary>The application's full name for the current licence (titles of the main window and its message boxes).</summary>
        public static string ApplicationFullName
        {
            get
            {
                var licenseType = Valbeza.License.LicenseManager.Instance != null ? Valbeza.License.LicenseManager.Instance.LicenseType : LicenseType.None;
                var resources = Application.Current != null ? Application.Current.MainWindow : null;
                return GetApplicationFullName(licenseType, resources);
            }
        }

        /// <summary>
        /// The resource "Application.FullName.&lt;licence type&gt;", else "Application.FullName", found from
        /// the element; without either, the entry program's product name.
        /// </summary>
        public static string GetApplicationFullName(LicenseType licenseType, FrameworkElement resourcesElement)
        {
            if (resourcesElement != null)
            {
                var name = resourcesElement.TryFindResource("Application.FullName." + licenseType) as string
                           ?? resourcesElement.TryFindResource("Application.FullName") as string;
                if (name != null)
                    return name;
            }
            var entry = Assembly.GetEntryAssembly();
            if (entry == null)
                return null;
            var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(entry, typeof(AssemblyProductAttribute));
            return product != null ? product.Product : entry.GetName().Name;
        }

        /// <summary>Runs the dispatcher's queued work down to background priority before going on.</summary>
        public static void DoEvents()
        {
            DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Background);
        }

        /// <summary>Runs the dispatcher's queued work down to the given priority before going on.</summary>
        public static void DoEvents(Dispatcher dispatcher, DispatcherPriority priority)
        {
            var frame = new DispatcherFrame();
            dispatcher.BeginInvoke(priority, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
        }

        /// <summary>The element itself or its nearest visual (else logical) ancestor that is a T; null when none is.</summary>
        public static T TryFindAncestorIncludingSelf<T>(DependencyObject element) where T : class
        {
            for (var current = element; current != null; current = GetParent(current))
            {
                var found = current as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>The nearest logical ancestor that is a T; null when none is.</summary>
        public static T FindLogicalAncestor<T>(DependencyObject element) where T : class
        {
            for (var current = element == null ? null : LogicalTreeHelper.GetParent(element); current != null; current = LogicalTreeHelper.GetParent(current))
            {
                var found = current as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>The nearest visual ancestor that is a T; null when none is.</summary>
        public static T TryFindVisualAncestor<T>(DependencyObject element) where T : class
        {
            for (var current = element == null ? null : VisualParent(element); current != null; current = VisualParent(current))
            {
                var found = current as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Typographic points (1/72 inch) in device-independent pixels (1/96 inch).</summary>
        public static double PointsToDips(double points)
        {
            return points * 96.0 / 72.0;
        }

        /// <summary>Sets the field and raises PropertyChanged for the name, when the value differs.</summary>
        public static bool SetPropertyAndNotify<T>(ref T field, T value, object sender, PropertyChangedEventHandler handler, string propertyName)
        {
            if (Equals(field, value))
                return false;
            field = value;
            if (handler != null)
                handler(sender, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>Lays the element out at size, so its visual tree exists.</summary>
        public static void ForceRendering(FrameworkElement element, Size size)
        {
            element.Measure(size);
            element.Arrange(new Rect(size));
            element.UpdateLayout();
        }

        private static DependencyObject VisualParent(DependencyObject element)
        {
            return element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return VisualParent(element) ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
