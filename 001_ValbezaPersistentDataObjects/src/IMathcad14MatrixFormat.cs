namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// This is a representation of the XML element 
    /// wide the key given by k.
    /// </summary>
    public interface IMathcad14MatrixFormat
    {
        /// <summary>
        /// This is a representation of the XML element style="min."  It is used to
        /// define a style for the <m:mfenced> expression given by the XML element
        /// mfenced-etype.
        /// </summary>
        string DisplayStyle { get; }

        /// <summary>
        /// This is a representation of the XML element vectorAsSubscriptScale="1.5" 
        /// for the <m:mfenced> expression given by the XML element 
        /// mfenced-etype.
        /// </summary>
        bool IsExpandedNestedArrays { get; }
    }
}
