namespace Valbeza.Controls.Core
{
    /// <summary>The mouse as a service of the program (registered at start).</summary>
    public interface IMouseFacade
    {
    }
}
