namespace Valbeza.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The viewport of a 3D plot. While RenderingEnabled is false (e.g. while an image of the
    /// worksheet is taken) no viewport lays its scene out anew; setting it back to true redraws them all.
    /// </summary>
    public class PlotGraphViewport3D : Viewport3D
    {
        private static readonly List<WeakReference> Viewports = new List<WeakReference>();
        private static bool _renderingEnabled = true;

        public PlotGraphViewport3D()
        {
            lock (Viewports)
            {
                Viewports.RemoveAll(reference => !reference.IsAlive);
                Viewports.Add(new WeakReference(this));
            }
        }

        public static bool RenderingEnabled
        {
            get { return _renderingEnabled; }
            set
            {
                var wasEnabled = _renderingEnabled;
                _renderingEnabled = value;
                if (!value || wasEnabled)
                {
                    return;
                }

                lock (Viewports)
                {
                    foreach (var reference in Viewports)
                    {
                        var viewport = reference.Target as PlotGraphViewport3D;
                        if (viewport != null)
                        {
                            viewport.InvalidateArrange();
                            viewport.InvalidateVisual();
                        }
                    }
                }
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return _renderingEnabled ? base.ArrangeOverride(finalSize) : finalSize;
        }
    }
}
