using System.Windows;

namespace Valbeza.Wpf
{
    public static class FrameworkElementExtensions
    {
        /// <summary>The nearest logical (else visual) ancestor that is a T; null when none is.</summary>
        public static T GetParent<T>(this FrameworkElement element) where T : class
        {
            return WpfUtils.FindLogicalAncestor<T>(element) ?? WpfUtils.TryFindVisualAncestor<T>(element);
        }
    }
}
