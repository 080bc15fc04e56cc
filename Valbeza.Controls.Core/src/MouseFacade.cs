/*
 * An empty implementation of IMouseFacade with no members of its own.
 */
namespace Valbeza.Controls.Core
{
    public class MouseFacade : IMouseFacade
    {
    }
}
