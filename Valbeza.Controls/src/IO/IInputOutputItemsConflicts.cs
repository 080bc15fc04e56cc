namespace Valbeza.Controls.IO
{
    /// <summary>The warnings and errors that listeners report about a document's inputs and outputs while it is saved.</summary>
    public interface IInputOutputItemsConflicts
    {
        void AddGeneralWarning(string message);
        void AddGeneralError(string message);
        void AddItemWarning(string alias, string message);
        void AddItemError(string alias, string message);
    }
}
