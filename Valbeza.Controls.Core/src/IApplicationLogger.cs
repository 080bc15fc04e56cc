namespace Valbeza.Controls.Core
{
    /// <summary>The program's log, as a service of the program (registered at start).</summary>
    public interface IApplicationLogger
    {
    }
}
