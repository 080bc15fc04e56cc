namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// An interface to support Mathcad 14 Plot 3D light objects.
    /// </summary>
    public interface IMathcad14Plot3DLight
    {
        /// <summary>
        /// A representation of the XML element ltIndex="0" for the complete XML
        /// result fmt="1,2,3,4,5,6". It is supposed to be a value from 0 to 8
        /// in any order.  This value tells Mathcad you'e specifying a light ID for
        /// this light model.
        /// </summary>
        short LightIndex { get; }

        /// <summary>
        /// This is a representation of the XML element ltEnable="1" the complete
        /// XML result fmt="1,2,3,4,5,6".  If this value is true, then the light
        /// should be turned on, otherwiese the light is to be turned off.
        /// </summary> 
        bool EnableLight { get; }

        /// <summary>
        /// A representation of the XML element diffuseColor="255,255,255,255" for the 
        /// complete XML result fmt="1,2,3,4,5,6".  Determines the color of the light falling on the object.
        /// </summary>
        Mathcad14RgbaColor DiffuseColor { get; }

        /// <summary>
        /// A representation of the XML element specularColor="255,255,255,255" for the complete 
        /// XML result fmt="1,2,3,4,5,6".  Determines the color and intensity of the light that is reflected off of an object in an amorphis fashion.
        /// </summary>
        Mathcad14RgbaColor SpecularColor { get; }

        /// <summary>
        /// A representation of the XML element dx="-1.3735877728462219" for the complete XML
        /// result fmt="1,2,3,4,5,6".  On an x-y-z coordinate system, it specifies where the light is 
        /// coming from as opposed to going to.
        /// </summary>
        float DirectionX { get; }

        /// <summary>
        /// A representation of the XML element dx="-1.3735877728462219" for the complete XML
        /// result fmt="1,2,3,4,5,6".  On an x-y-z coordinate system, it specifies where the light is 
        /// coming from as opposed to going to.
        /// </summary>
        float DirectionY { get; }

        /// <summary>
        /// A representation of the XML element dx="-1.3735877728462219" for the complete XML
        /// result fmt="1,2,3,4,5,6".  On an x-y-z coordinate system, it specifies where the light is 
        /// coming from as opposed to going to.
        /// </summary>
        float DirectionZ { get; }

        /// <summary>
        /// A representation of the XML element infiniteSource="1" for the complete XML
        /// result fmt="1,2,3,4,5,6".  It indicates wheter the light source is infinitely far away from
        /// the object.  This value must be tru for light sources 0 through 7, and must be falls
        /// for light source 8.
        /// </summary>
        bool InfiniteSource { get; }
    }
}
