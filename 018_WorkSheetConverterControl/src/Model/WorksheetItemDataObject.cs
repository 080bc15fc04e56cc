/*
 * Holds one row of the converter list: a fixed source path, a destination path derived from it, a
 * detected version, a status, a progress value and a retry counter. Each setter raises
 * PropertyChanged so bound views refresh. Only Status is locked, since the queue worker writes it
 * while the UI reads it. A separate comparer treats two items as equal when their source paths
 * match, which is how duplicates are detected.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace WorkSheetConverterControl.Model
{
    public class WorksheetItemDataObject : IWorksheetItemDataObject, INotifyPropertyChanged
    {
        private readonly string _sourceFile;
        private string _destinationFile;
        private string _version;
        private ConverterStatus _status;
        private double _progress;
        private int _retrialsLeft;

        /// <summary>
        /// The same strings the setters pass to OnPropertyChanged, for subscribers that filter by
        /// property name.
        /// </summary>
        public static class PropertyNames
        {
            public const string SourceFile = "SourceFile";
            public const string DestinationFile = "DestinationFile";
            public const string Version = "Version";
            public const string Status = "Status";
            public const string Progress = "Progress";
            public const string RetrialsLeft = "RetrialsLeft";
        }

        public WorksheetItemDataObject() : this(string.Empty, string.Empty){}

        public WorksheetItemDataObject(string sourceFile, string version, ConverterStatus status)
        {
            _sourceFile = sourceFile;
            _version = version;
            _status = status;
            // The destination sits beside the source with only the extension replaced: "plot.xmct"
            // becomes "plot.mctx" and "plot.xmcd" becomes "plot.mcdx". A null source gives a null
            // destination.
            _destinationFile = Path.ChangeExtension(_sourceFile, GetDestinationFileExtension(_sourceFile));
        }

        public WorksheetItemDataObject(string sourceFile) : this(sourceFile, string.Empty) { }

        public WorksheetItemDataObject(string sourceFile, string version) : this(sourceFile, version, ConverterStatus.None) { }

        /// <summary>
        /// Template extensions map to .mctx, and every other extension, including none, maps to
        /// .mcdx; the comparison ignores case.
        /// </summary>
        private static string GetDestinationFileExtension(string sourceFile)
        {
            if (sourceFile == null) return null;

            string fileExtension = Path.GetExtension(sourceFile).ToLower();
            switch (fileExtension)
            {
                case ".mct":
                case ".xmct":
                    return ".mctx"; // all source files that have an xmct extension are saved as mctx
                default:
                    return ".mcdx";
            }
        }

        public string SourceFile
        {
            get { return _sourceFile; }
        }

        public string DestinationFile
        {
            get { return _destinationFile; }
            set
            {
                _destinationFile = value;
                OnPropertyChanged("DestinationFile");
            }
        }
        public string Version
        {
            get { return _version; }
            set
            {
                _version = value;
                OnPropertyChanged("Version");
            }
        }
        public ConverterStatus Status
        {
            // The lock pairs with the setter's lock. The setter raises its event after releasing
            // the lock, on whichever thread set the value.
            get { lock (this) { return _status; } }
            set
            {
                lock (this) { _status = value; }
                OnPropertyChanged("Status");
            }
        }
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }
        public int RetrialsLeft
        {
            get { return _retrialsLeft; }
            set
            {
                _retrialsLeft = value;
                OnPropertyChanged("RetrialsLeft");
            }
        }

        /// <summary>
        /// Starts as an empty delegate, so raising the event needs no null check even when nothing
        /// subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class WorksheetItemDataComparer : System.Collections.Generic.IEqualityComparer<IWorksheetItemDataObject>
    {
        public bool Equals(IWorksheetItemDataObject x, IWorksheetItemDataObject y)
        {
            // Paths are compared ordinally and case-sensitively, so two spellings of the same file
            // count as different items.
            return x.SourceFile == y.SourceFile;
        }

        public int GetHashCode(IWorksheetItemDataObject obj)
        {
            // Null items and null paths hash to 0; otherwise the hash follows the same path
            // equality as Equals.
            return obj == null || obj.SourceFile == null ? 0 : obj.SourceFile.GetHashCode();
        }
    }
}
