/*
 * Declares an empty public class in the Engine namespace, with no members.
 */
namespace Engine
{
    public class Logging
    {
    }
}
