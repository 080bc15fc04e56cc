/*
 * Shows an XML log file that belongs to a destination path and keeps the view current as that file
 * changes. Setting DestinationFilePath gets a log file path from LogUtilities, points the
 * "log.file" XmlDataProvider resource at it, and aims the file watcher at that single file. Each
 * watcher event then reloads the provider through Refresh. If the path is empty or its directory
 * does not exist, the provider source is cleared and the watcher is switched off.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ConverterShared;

namespace WorkSheetConverterControl.View
{
    /// <summary>
    /// Interaction logic for LogFileDisplay.xaml
    /// </summary>
    public partial class LogFileDisplay
    {
        /// <summary>
        /// The change callback re-targets both the provider and the watcher every time this value
        /// changes, including when it is set back to null.
        /// </summary>
        public static readonly DependencyProperty DestinationFilePathProperty =
            DependencyProperty.Register("DestinationFilePath",
                                        typeof(string),
                                        typeof(LogFileDisplay),
                                        new FrameworkPropertyMetadata(
                                            null,
                                            FrameworkPropertyMetadataOptions.AffectsParentArrange,
                                            OnDestinationFilePathChanged));

        /// <summary>
        /// One watcher for the life of the control; the change callback sets its directory and file
        /// filter and turns it on or off.
        /// </summary>
        private readonly FileSystemWatcher _fileSystemWatcher = new FileSystemWatcher();

        public LogFileDisplay()
        {
            InitializeComponent();

            // All four kinds of change do the same thing, reloading the whole file, and the event
            // arguments are ignored.
            _fileSystemWatcher.Changed += delegate { Refresh(); };
            _fileSystemWatcher.Created += delegate { Refresh(); };
            _fileSystemWatcher.Deleted += delegate { Refresh(); };
            _fileSystemWatcher.Renamed += delegate { Refresh(); };
            // Stays off until a destination path with an existing log directory is set.
            _fileSystemWatcher.EnableRaisingEvents = false;
        }

        private static void OnDestinationFilePathChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var logFileDisplay = o as LogFileDisplay;

            string fileName = null;
            if (!String.IsNullOrEmpty(logFileDisplay.DestinationFilePath))
            {
                fileName = logFileDisplay.LogFilePath;
            }

            string directory = null;
            if (!String.IsNullOrEmpty(fileName))
            {
                directory = Path.GetDirectoryName(fileName);
            }

            Uri newSource = null;
            // The directory has to exist because FileSystemWatcher.Path rejects a missing
            // directory; the log file itself may be absent, and its later creation raises Created
            // and triggers a reload.
            if (!String.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                // This Uri constructor needs an absolute path, so the log path must be a rooted
                // file path.
                newSource = new Uri(fileName);
            }

            var provider = logFileDisplay.Resources["log.file"] as XmlDataProvider;
            provider.Source = newSource;

            if (newSource != null)
            {
                // The filter is the bare file name, so only events for that one file in the
                // directory cause a refresh.
                logFileDisplay._fileSystemWatcher.Path = directory;
                logFileDisplay._fileSystemWatcher.Filter = Path.GetFileName(fileName);
                logFileDisplay._fileSystemWatcher.EnableRaisingEvents = true;
            }
            else
            {
                logFileDisplay._fileSystemWatcher.EnableRaisingEvents = false;
            }
        }

        string LogFilePath
        {
            get { return LogUtilities.GetLogFile(DestinationFilePath); }
        }

        public String DestinationFilePath
        {
            get
            {
                return (String) GetValue(DestinationFilePathProperty);
            }
            set
            {
                SetValue(DestinationFilePathProperty, value);
            }
        }

        /// <summary>
        /// Any exception raised while getting or reloading the provider is written to standard
        /// error and not passed on to the caller or the watcher.
        /// </summary>
        public void Refresh()
        {
            try
            {
                var xdp = Resources["log.file"] as XmlDataProvider;
                xdp.Refresh();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }
}
