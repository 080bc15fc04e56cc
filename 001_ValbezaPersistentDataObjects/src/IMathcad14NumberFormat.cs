namespace Valbeza.PersistentDataObjects
{

    /// <summary>
    /// This is a representation of the complete XML element fmt=
    /// the key given by k.
    /// </summary>
    public interface IMathcad14NumberFormat
    {
        /// <summary>
        /// This is a representation of the XML element mode="0"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        Mathcad14NumberFormatNotation NumberFormatNotation { get; }

        /// <summary>
        /// This is a representation of the XML element showTrailingZeros=1
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        bool ShowTrailingZeros { get; }

        /// <summary>
        /// This is a representation of the XML element showEngineeringUnits="0"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        bool ShowExponentsInEngineeringFormat { get; }
        
        /// <summary>
        /// This is a representation of the XML element decTol="3"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        uint Precision { get; }

        /// <summary>
        /// This is a representation of the XML element negTol="3"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        uint ExponentialThreshold { get; }

        /// <summary>
        /// This is a representation of the XML element negToE="0"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        bool ShowExponentsAsE { get; }

        /// <summary>
        /// This is a representation of the XML element fracTol="4"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        uint FractionPrecision { get; }

        /// <summary>
        /// This is a representation of the XML element useMixedNum="0"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        bool UseMixedNumbers { get; }

        /// <summary>
        /// This is a representation of the XML element whichRadix="0"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        string Radix { get; }

        /// <summary>
        /// This is a representation of the XML element imaginary="i"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        string Imaginary { get; }

        /// <summary>
        /// This is a representation of the XML element whichNeg="0"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        uint ZeroThreshold { get; }

        /// <summary>
        /// This is a representation of the XML element whichComplex="0"
        /// for the complete XML result fmt="1&quot;,&quot;2&quot;,&quot;3&quot;,&quot;4&quot;,&quot;5&quot;,&quot;6&quot;,&quot;7&quot;,&quot;8&quot;,&quot;9&quot;,&quot;10&quot;,&quot;11"
        /// </summary>
        uint ComplexThreshold { get; }
    }
}
