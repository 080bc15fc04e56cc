/*
 * Pairs an XML expression element with a trace description, both read-only.
 */
namespace Valbeza.PersistentDataObjects
{
    using System.Xml;

    public interface IMathcad14AxisExpressionWithTrace
    {
        XmlElement Expression { get; }

        IMathcad14Plot2DTraces Trace { get; }
    }
}
