namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Plot2D settings that the viewer reads to draw a 2D plot.
    /// </summary>
    public interface IMathcad14Plot2D
    {
        /// <summary>
        /// The picture size of the Plot2D resource.
        /// This must not be null.
        /// </summary>
        /// <remarks>
        /// This member was placed here instead of within the resource because it was %90 of
        /// the Plot 3D resource.
        /// </remarks>
        Size PlotSize { get; }

        /// <summary>
        /// Indicates if the expressions are to be shown 
        /// on the picture.
        /// </summary>
        bool ShowExpressions { get; }

        /// <summary>
        /// Indicates whether to show the graph's legend.
        /// </summary>
        Mathcad14ShowLegend ShowLegend { get; }

        /// <summary>
        /// Indicates whether to display the Y2 axis.
        /// </summary>
        bool ShowY2 { get; }

        /// <summary>
        /// An indication as to whether or not to draw the Plot2D
        /// resource in polar or cartesian mode.
        /// </summary>
        bool IsPolar { get; }

        /// <summary>
        /// Indicates whether the Title of the 
        /// Mathcad14Plot2DResource is to be displayed.
        /// </summary>
        Mathcad14ShowTitle ShowTitle { get; }

        /// <summary>
        /// The title of the Mathcad14Plot2DResource.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// The style of axes that the Mathcad14Plot2DResource
        /// is to draw in.
        /// </summary>
        Mathcad14AxesStyles AxesStyle { get; }

        /// <summary>
        /// A Boolean that indicates the graph's aspect.  If it is true, 
        /// the graph's x and y axes will be of equal size and is often 
        /// referred to as having a 1:1 aspect.  If it is false,
        /// the x and y axes will depend on the graph's size.
        /// </summary>
        bool SquareAxes { get; }

        /// <summary>
        /// The axes to draw on the Engineering 2D Component.
        /// This collection must have a 1>= = X
        /// </summary>
        IList<IMathcad14Plot2DAxis> Axes { get; }

        /// <summary>
        /// The number format for the Plot2D resource.
        /// NOTE:
        /// The XML result tag is still named digits.
        /// </summary>
        IMathcad14ResultFormat NumberFormat { get; }
    }
}
