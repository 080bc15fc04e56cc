namespace Valbeza.Controls.Worksheet
{
    /// <summary>A page-number field of a header or footer; TemplateKey names its format.</summary>
    public interface IPageNumberControl
    {
        string TemplateKey { get; }
    }
}
