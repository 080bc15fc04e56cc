namespace Valbeza.PersistentDataObjects
{
    using System.Xml;

    /// <summary>
    /// File output adds the expression that is exported.
    /// </summary>
    public interface IMathcad14FileOutput : IMathcad14FileInputOutputBase
    {
        /// <summary>
        /// InputExpression is the <m:math> expression that the user supplied to be exported.
        /// This mat not be present.
        /// </summary>
        XmlElement InputExpression { get; }
    }
}
