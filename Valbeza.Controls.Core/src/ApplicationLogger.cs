/*
 * An implementation of IApplicationLogger that adds no members of its own.
 */
namespace Valbeza.Controls.Core
{
    public class ApplicationLogger : IApplicationLogger
    {
    }
}
