/*
 * Runs the program with a culture given through a write-only property.
 */
using System.Globalization;

namespace Valbeza.FeLines
{
    public interface IFeLinesRunner
    {
        void Run();

        CultureInfo Culture { set; }
    }
}
