/*
 * Copies a named manifest resource of an assembly, byte for byte, into a file at the destination
 * path.
 */
using System.IO;
using System.Reflection;

namespace Valbeza.IO
{
    /// <summary>Writes a resource embedded in an assembly out to a file.</summary>
    public static class EmbeddedResourceCopier
    {
        public static void Copy(Assembly assembly, string resourceName, string destination)
        {
            using (var source = assembly.GetManifestResourceStream(resourceName))
            {
                // A name the assembly does not hold gives a null stream, and it is reported here
                // before any file is created.
                if (source == null)
                {
                    throw new FileNotFoundException(string.Format("{0} holds no resource {1}.", assembly.GetName().Name, resourceName));
                }
                // File.Create replaces an existing file at the destination.
                using (var target = File.Create(destination))
                {
                    source.CopyTo(target);
                }
            }
        }
    }
}
