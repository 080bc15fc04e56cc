using System.IO;
using System.Reflection;

namespace Valbeza.IO
{
    public static partial class FileUtils
    {
        /// <summary>
        /// The folder that the assembly was loaded from, where the files shipped beside it are.
        /// </summary>
        public static string GetAssemblyFolder(Assembly assembly)
        {
            return Path.GetDirectoryName(Path.GetFullPath(assembly.Location));
        }
    }
}
