namespace Valbeza.Controls.IO
{
    /// <summary>A warning or error about the worksheet as a whole, reported while its inputs and outputs are synchronised.</summary>
    public class GeneralIssue
    {
        public GeneralIssue(string message, bool isError)
        {
            Message = message;
            IsError = isError;
        }

        public string Message { get; private set; }
        public bool IsError { get; private set; }
    }

    /// <summary>A warning or error about one input or output, named by its alias.</summary>
    public class ItemIssue : GeneralIssue
    {
        public ItemIssue(string alias, string message, bool isError) : base(message, isError)
        {
            Alias = alias;
        }

        public string Alias { get; private set; }
    }
}
