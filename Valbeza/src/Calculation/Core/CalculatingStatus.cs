namespace Valbeza.Calculation.Core
{
    /// <summary>Whether the engine is calculating a document.</summary>
    public enum CalculatingStatus
    {
        Idle,
        Calculating
    }
}
