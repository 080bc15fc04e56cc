/*
 * Contract for objects that can produce a DocumentReadonlyOptions value from themselves.
 */
namespace Spirit
{
    internal interface IConvertableToDocumentReadonlyOptions
    {
        Valbeza.Controls.Core.DocumentReadonlyOptions ConvertToDocumentReadonlyOptions();
    }
}
