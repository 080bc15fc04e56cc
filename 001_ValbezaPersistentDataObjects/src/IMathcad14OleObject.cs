namespace Valbeza.PersistentDataObjects
{
    using System.Windows;

    /// <summary>
    /// This interface represents the methods and data necissary
    /// to support the oleObject element.  This oleObject element
    /// can be contained inside of a m:region element.
    /// </summary>
    public interface IMathcad14OleObject
    {
        /// <summary>
        /// The clsId of the oleObject.
        /// </summary>
        string OleObjectClsid { get; }

        /// <summary>
        /// The storagePath of the oleObject.
        /// </summary>
        string StoragePath { get; }

        /// <summary>
        /// The drawAspect of the oleObject.
        /// </summary>
        Mathcad14DrawAspect DrawAspect { get; }
    }
}
