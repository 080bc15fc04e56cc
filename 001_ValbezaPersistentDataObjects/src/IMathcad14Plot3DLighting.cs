namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;

    /// <summary>
    /// An interface to support Mathcad 14 Plot 3D lighting objects.
    /// </summary>
    public interface IMathcad14Plot3DLighting
    {
        /// <summary>
        /// A collection of 9 lightModels for the Plot3D.
        /// </summary>
        IList<IMathcad14Plot3DLight> LightModels { get; }

        /// <summary>
        /// A representation of the XML element doLighting="1" for the complete
        /// XML result fmt="1,2,3,4,5,6".  It represents whether to turn on the lighting model.
        /// </summary>
        bool EnableLighting { get; }

        /// <summary>
        /// A representation of the XML element ambientLightColor="255,32,0,105" for the complete
        /// XML result fmt="1,2,3,4,5,6".
        /// </summary>
        Mathcad14RgbaColor AmbientLightColor { get; }
    }
}
