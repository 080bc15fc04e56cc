/*
 * Hosts an EngineeringDocument inside a ScrollViewer and tells its worksheet about scrolling and
 * page changes, so the worksheet can update its layout and its set of visible pages. Scroll
 * offsets and viewport sizes are converted from the scroll viewer's content coordinates into
 * worksheet coordinates before they are passed on. A rectangle filled with the worksheet
 * background brush sits above the scroll viewer without taking input. It is clipped so that it
 * only covers the area to the right of the document. UpdateEngineeringDocument swaps the hosted
 * document and moves the Pages subscription to the new worksheet, and StopUpdates detaches both
 * event handlers.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Valbeza.Controls;
using Valbeza.Controls.Worksheet;
using static Valbeza.DebugTools;

namespace Spirit.Controls
{
    /// <summary>
    /// Grid/content wrapper for WorksheetPaginationDisplay that receives notification when IWorksheetControl.Pages collection
    /// is modified, ScrollViewer.Content is modified, and/or ScrollViewer scroll-changed notification is received.
    /// </summary>
    public class ScrollViewerGrid : Grid
    {
        /// <summary>
        /// Added to Children before the rectangle, so both share the grid cell and the rectangle is
        /// drawn on top of it.
        /// </summary>
        private readonly ScrollViewer _scrollViewer;
        /// <summary>
        /// Because IsHitTestVisible is false, clicks and other input pass through to the document
        /// underneath; its Clip is recomputed in OnScrollChanged.
        /// </summary>
        private readonly Rectangle _clippingRectangle;

        /// <summary>
        /// The Worksheet property reads through this instance, so it must be set before any handler
        /// runs.
        /// </summary>
        public EngineeringDocument EngineeringDocumentInstance { get; private set; }
        private IWorksheetControl Worksheet { get { return EngineeringDocumentInstance.Worksheet; } }

        public ScrollViewerGrid(EngineeringDocument engineeringDocument)
        {
            // ScrollViewer initialization.
            _scrollViewer = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto };

            // Clipping Rectangle control created and initialized.   Specify Name as "ClippingRectangleControl for automation.
            _clippingRectangle = new Rectangle { Name = "ClippingRectangleControl", HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch, Fill =  TryFindResource("WorksheetBackgroundBrush") as LinearGradientBrush, IsHitTestVisible = false };

            // EngineeringDocumentInstance is still null here, so no old Pages handler is removed;
            // ScrollChanged is subscribed only after the content exists.
            UpdateEngineeringDocument(engineeringDocument);
            
            Children.Add(_scrollViewer);
            Children.Add(_clippingRectangle);

            // Hook up required event handlers.
            _scrollViewer.ScrollChanged += OnScrollChanged;
        }

        /// <summary>
        /// Removes the handler from the old worksheet, subscribes to the new worksheet's Pages,
        /// then wraps the document in a fresh AdornerDecorator as the scroll viewer's content.
        /// </summary>
        internal void UpdateEngineeringDocument(EngineeringDocument engineeringDocument)
        {
            DevAssert(engineeringDocument != null, "EngineeringDocument should not be null.");

            // This must come before the assignment, because Worksheet resolves through
            // EngineeringDocumentInstance; after the assignment it would refer to the new
            // worksheet.
            if (EngineeringDocumentInstance != null)
                Worksheet.PageManager.Pages.CollectionChanged -= OnPagesCollectionChanged;

            EngineeringDocumentInstance = engineeringDocument;
            Worksheet.PageManager.Pages.CollectionChanged += OnPagesCollectionChanged;
            AdornerDecorator adornerDecorator = new AdornerDecorator { Child = EngineeringDocumentInstance };
            _scrollViewer.Content = adornerDecorator;
        }

        /// <summary>
        /// Detaches both handlers but leaves the content in place; a later
        /// UpdateEngineeringDocument subscribes to Pages again, but not to ScrollChanged.
        /// </summary>
        public void StopUpdates()
        {
            _scrollViewer.ScrollChanged -= OnScrollChanged;
            Worksheet.PageManager.Pages.CollectionChanged -= OnPagesCollectionChanged;
        }

        /// <summary>
        /// Routine for ScrollChanged: it passes the vertical window to the worksheet and refits the
        /// background clip whenever any extent or viewport dimension changes.
        /// </summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            DevAssert(_scrollViewer != null && _scrollViewer == sender as ScrollViewer, "ScrollViewer should not be null and should not be changed in ScrollViewerGrid.");

            // Handle vertical scroll offset change, viewport height change and extent height change.  We do not handle dependent
            //	properties VerticalOffefset and ScrollableHeight because they are as part of the "Viewport" in Y-Direction.
            if (e.Source != _scrollViewer)
                return;

            // With no pages, the worksheet layout update is skipped, but the clip update below
            // still runs.
            if (Worksheet.PageCount > 0)
            {
                UIElement scorllViewerContent = _scrollViewer.Content as UIElement;
                UIElement worksheetUIElement = Worksheet as UIElement;
                DevAssert(scorllViewerContent != null && worksheetUIElement != null, "The ScrollViewer.Content and IWorksheetControl instances should be by type of UIElement(s).");
                // Each value is converted as a point from content to worksheet coordinates, which
                // subtracts the worksheet's offset inside the content. For example, if the
                // worksheet starts 20 units down and VerticalOffset is 500, the worksheet receives
                // 480.
                Worksheet.UpdateWorksheetLayoutOnScrollChanged((scorllViewerContent.TranslatePoint(new Point(0, e.VerticalOffset), worksheetUIElement)).Y, (scorllViewerContent.TranslatePoint(new Point(0, e.ViewportHeight), worksheetUIElement)).Y);
            }

            // Handle horizontal scroll change, viewport width change, extent width change.
            if (e.ExtentWidthChange != 0 || e.ViewportWidthChange != 0 || e.ViewportHeightChange != 0 || e.ExtentHeightChange != 0)
            {
                // Update the worksheet background clipping rectangle.
                _clippingRectangle.Width = _scrollViewer.ViewportWidth;
                // The clip starts where the document's right edge falls in the rectangle's
                // coordinates. For example, an edge at 700 on a 1000-wide rectangle leaves only
                // the strip from 700 to 1000 painted.
                var wsWidth = EngineeringDocumentInstance.ActualWidth;
                var wsX = EngineeringDocumentInstance.TranslatePoint(new Point(wsWidth, 0), _clippingRectangle).X;
                _clippingRectangle.Clip = new RectangleGeometry(new Rect(wsX, 0, _clippingRectangle.ActualWidth, _clippingRectangle.ActualHeight));
            }
        }

        /// <summary>
        /// Runs only when there is at least one visible page. An Add passes the new index plus the
        /// viewport top, the viewport bottom and the display height, converted the same way as in
        /// OnScrollChanged. A Remove passes only the old index, and every other action is ignored.
        /// </summary>
        private void OnPagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Worksheet.PageManager.VisiblePages.Count > 0)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        UIElement scorllViewerContent = _scrollViewer.Content as UIElement;
                        UIElement worksheetUIElement = Worksheet as UIElement;
                        DevAssert(scorllViewerContent != null && worksheetUIElement != null, "The ScrollViewer.Content and IWorksheetControl instances should be by type of UIElement(s).");
                        Worksheet.PageManager.UpdateVisiblePagesOnPageAddedIfNeeded(
                                        e.NewStartingIndex,
                                        scorllViewerContent.TranslatePoint(new Point(0, _scrollViewer.VerticalOffset), worksheetUIElement).Y,
                                        scorllViewerContent.TranslatePoint(new Point(0, _scrollViewer.ViewportHeight), worksheetUIElement).Y,
                                        Worksheet.WorksheetPageLayoutDisplayHeight
                                    );
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        Worksheet.PageManager.UpdateVisiblePagesOnPageRemovedIfNeeded(e.OldStartingIndex);
                        break;
                }
            }
        }
    }
}
