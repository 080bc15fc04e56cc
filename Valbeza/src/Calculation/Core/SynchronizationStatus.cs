namespace Valbeza.Calculation.Core
{
    /// <summary>Whether a document's results are in step with its regions.</summary>
    public enum SynchronizationStatus
    {
        Synchronized,
        NotSynchronized
    }
}
