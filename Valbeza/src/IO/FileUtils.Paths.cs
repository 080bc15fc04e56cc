using System;
using System.IO;

namespace Valbeza.IO
{
    public static partial class FileUtils
    {
        /// <summary>The program's folder for all users (shared templates, settings for all users).</summary>
        public static string GetAppConfigFolderPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valbeza");
        }

        /// <summary>The program's folder of the current user on this machine (own templates, logs).</summary>
        public static string GetLocalApplicationDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Valbeza");
        }

        /// <summary>
        /// The path of <paramref name="path"/> relative to the folder <paramref name="baseFolder"/>;
        /// the path unchanged when there is no base folder or the two share no root.
        /// </summary>
        public static string EvaluateRelativePath(string baseFolder, string path)
        {
            if (string.IsNullOrEmpty(baseFolder) || string.IsNullOrEmpty(path) || !Path.IsPathRooted(path))
                return path;
            var full = Path.GetFullPath(path);
            var folder = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                         + Path.DirectorySeparatorChar;
            if (!string.Equals(Path.GetPathRoot(full), Path.GetPathRoot(folder), StringComparison.OrdinalIgnoreCase))
                return path;
            var relative = new Uri(folder).MakeRelativeUri(new Uri(full));
            return Uri.UnescapeDataString(relative.ToString()).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
