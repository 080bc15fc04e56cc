namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// An interface to support Mathcad 14 Plot 3D BackPlane objects.
    /// </summary>
    public interface IMathcad14Plot3DBackPlane
    {
        /// <summary>
        /// Which backplane type that this object is supposed to represent.
        /// This value determines what should be done with the other member
        /// variables when drawing the picture.
        /// </summary>
        Mathcad14Plot3DBackPlaneType BackPlaneType { get;  }

        /// <summary>
        /// A representation of the XML element subDivide="1" for the complete XML
        /// result fmt="1,2,3,4,5,6".  It determines whether to fill the backplane with
        /// the provided FillColor.
        /// </summary>
        bool FillBackPlane { get;  }

        /// <summary>
        /// A representation of the XML element bkPlnColor="0,40,137,15" for the 
        /// complete XML result fmt="1,2,3,4,5,6".
        /// </summary>
        Mathcad14RgbaColor FillColor { get;  }

        /// <summary>
        /// A representation of the XML element bkPlnBorder="1" for the complete 
        /// XML result fmt="1,2,3,4,5,6".  It represents whether there is a border or not.
        /// </summary>
        bool BackPlaneBorder { get;  }

        /// <summary>
        /// A representation of the XML element hGrid="1" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        IMathcad14Plot3DBackPlaneGrid HorizontalGrid { get; }

        /// <summary>
        /// A representation of the XML element vGrid="0" for the complete
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        IMathcad14Plot3DBackPlaneGrid VerticalGrid { get; }

        /// <summary>
        /// A representation of the XML element hsGrid="1" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        IMathcad14Plot3DBackPlaneGrid HorizontalSubGrid { get; }

        /// <summary>
        /// A representation of the XML element vsGrid="1" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        IMathcad14Plot3DBackPlaneGrid VerticalSubGrid { get; }
    }
}
