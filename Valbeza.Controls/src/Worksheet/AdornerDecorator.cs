namespace Valbeza.Controls.Worksheet
{
    /// <summary>Gives the document it holds the adorner layer that its selection and caret adorners are drawn in.</summary>
    public class AdornerDecorator : System.Windows.Documents.AdornerDecorator
    {
    }
}
