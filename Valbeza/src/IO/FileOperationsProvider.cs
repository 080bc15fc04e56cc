using System;
using System.IO;

namespace Valbeza.IO
{
    /// <summary>The file system as the program uses it, as a service, so that a test run can stand in for it.</summary>
    public interface IFileOperationsProvider
    {
        string CurrentDirectory { get; set; }
        bool FileExists(string path);
        bool DirectoryExists(string path);
        /// <summary>Creates the directory and its parents; the error, or null when it exists afterwards.</summary>
        Exception CreateDirectory(string path);
        string GetExtension(string path);
        string[] GetFiles(string directory, string searchPattern);
        TextReader GetFileReader(string path);
        TextWriter GetFileWriter(string path);
    }

    /// <summary>The real file system.</summary>
    public class FileOperationsProvider : IFileOperationsProvider
    {
        public string CurrentDirectory
        {
            get { return Directory.GetCurrentDirectory(); }
            set { Directory.SetCurrentDirectory(value); }
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public Exception CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return null;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return e;
            }
        }

        public string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        public string[] GetFiles(string directory, string searchPattern)
        {
            return Directory.GetFiles(directory, searchPattern);
        }

        public TextReader GetFileReader(string path)
        {
            return new StreamReader(path);
        }

        public TextWriter GetFileWriter(string path)
        {
            return new StreamWriter(path);
        }
    }
}
