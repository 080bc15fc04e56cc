namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// An interface to support Mathcad 14 Plot 3D BackPlaneGrid objects.
    /// </summary>
    public interface IMathcad14Plot3DBackPlaneGrid
    {
        /// <summary>
        /// Used to specify whether this grid is an hGrid, vGrid, hsGrid, or an vsGrid.
        /// </summary>
        Mathcad14AxesTypes AxisType { get; }

        /// <summary>
        /// A representation of the XML element drawLns="1" for the complete XML
        /// result fmt="1,2,3,4,5,6".  It represents whether or not the lines are to 
        /// be drawn on the backplane.
        /// </summary>
        bool DrawLines { get; }

        /// <summary>
        /// A representation of the XML element drawTks="0" for the complete XML
        /// result fmt="1,2,3,4,5,6".  It represents whether or not the ticks are to
        /// be shown.
        /// </summary>
        bool DrawTicks { get; }

        /// <summary>
        /// A representation of the XML element lineColor="255,0,0,40" for the complete 
        /// XML result fmt="1,2,3,4,5,6".  It represents the color of the lines.
        /// </summary>
        Mathcad14RgbaColor LineColor { get; }

        /// <summary>
        /// A representation of the XML element lineWt="2" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        short LineWeight { get; }
    }
}
