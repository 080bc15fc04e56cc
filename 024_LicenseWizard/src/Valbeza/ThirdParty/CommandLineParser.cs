namespace Valbeza.ThirdParty
{
    /// <summary>
    /// Callback delegate type of the CommandLineParser class
    /// </summary>
    /// <param name="message">An error message that describes the error during parsing</param>
    public delegate void ErrorReporter(string message);
}
