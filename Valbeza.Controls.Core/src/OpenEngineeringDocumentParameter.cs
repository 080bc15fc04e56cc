namespace Valbeza.Controls.Core
{
    /// <summary>The parameter of the open-document command when more than the path is given.</summary>
    public class OpenEngineeringDocumentParameter
    {
        public string FilePath { get; set; }
        public DocumentReadonlyOptions ReadonlyOptions { get; set; }
    }
}
