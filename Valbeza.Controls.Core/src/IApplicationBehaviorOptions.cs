namespace Valbeza.Controls.Core
{
    /// <summary>Options of the program's behaviour that the documents read.</summary>
    public interface IApplicationBehaviorOptions
    {
        /// <summary>Milliseconds to wait for the input/output states when saving; -1 waits without end.</summary>
        int CollectInputOutputStatesTimeout { get; set; }
    }
}
