namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// An interface to support Mathcad 14 Plot 3D axis objects.
    /// </summary>
    public interface IMathcad14Plot3DAxis
    {
        /// <summary>
        /// The axis type that is being represented.
        /// </summary>
        Mathcad14AxesTypes AxisType { get; }

        /// <summary>
        /// A representation of the XML element showLabel="0" 
        /// the key given by k.  It indicates if the label is to be shown.
        /// </summary>
        bool ShowLabel { get;  }

        /// <summary>
        /// A representation of the XML element label="xAxe" 
        /// the key given by k.
        /// </summary>
        string Label { get;  }

        /// <summary>
        /// A representation of the XML element autoGrid="1" for the complete XML
        /// result fmt="1,2,3,4,5,6".  It represents whether or not the number of
        /// grids is to be calculated by Mathcad or by the user.
        /// </summary>
        bool AutoGrid { get;  }

        /// <summary>
        /// A representation of the XML element numGrids="8" for the complete XML
        /// result fmt="1,2,3,4,5,6".
        /// </summary>
        short NumberGrids { get;  }

        /// <summary>
        /// A representation of the XML element gridsLineWt="2" for the complete XML
        /// result fmt="1,2,3,4,5,6".
        /// </summary>
        float GridsLineWeight { get;  }

        /// <summary>
        /// A representation of the XML element showNum="1" for the complete XML
        /// result fmt="1,2,3,4,5,6".
        /// </summary>
        bool ShowNumbers { get;  }

        /// <summary>
        /// A representation of the XML element axisColor="0,0,0,255" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        Mathcad14RgbaColor AxisColor { get;  }

        /// <summary>
        /// A representation of the XML element axisWt="2" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        float AxisWeight { get;  }

        /// <summary>
        /// A representation of the XML element autoScale="1" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        bool AutoScale { get;  }

        /// <summary>
        /// A representation of the XML element min="-8.3333333334047734E-2" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        double MinimumValue { get;  }

        /// <summary>
        /// A representation of the XML element max="12.499999999813735" for the complete 
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        double MaximumValue { get;  }
    }
}
