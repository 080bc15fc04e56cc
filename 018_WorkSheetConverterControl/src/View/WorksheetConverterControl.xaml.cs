/*
 * Code-behind for the WPF control that shows the worksheet list in a DataGrid backed by a
 * WorksheetConverterModel. Public methods act on the grid's current selection and forward to the
 * model: adding and removing rows, scanning for referenced worksheets, and queuing conversions
 * after an optional overwrite prompt. Selection changes are re-announced through PropertyChanged,
 * and Dispose hands off to the model, which shuts its worker down. A value converter at the end
 * maps item status to visibility.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;
using WorkSheetConverterControl.Model;
using ProductInfo;

namespace WorkSheetConverterControl.View
{
    /// <summary>
    /// Interaction logic for ConverterControl.xaml
    /// </summary>
    public partial class WorksheetConverterControl : INotifyPropertyChanged, IWorksheetConverterControl, IDisposable
    {
        private readonly WorksheetConverterModel _model = new WorksheetConverterModel();
        public WorksheetConverterControl()
        {
            InitializeComponent();
            // Bindings declared on the control resolve against the model rather than the control
            // itself.
            DataContext = _model;
        }

        #region Public interface
        public void AddSourceWorksheets(string[] worksheets)
        {
            // Only the last path's result decides selection; if that path was a duplicate its
            // entry is null and the selection stays as it was.
            var lastAdded = _model.AddWorksheets(worksheets).LastOrDefault();
            if (lastAdded != null)
            {
                DataGrid.SelectedItem = lastAdded;
            }
        }

        public void RemoveSourceWorksheet()
        {
            if (SelectedItem == null) return;
            int oldIndex = DataGrid.SelectedIndex;
            // Each Remove drops a selected row from the bound collection and so from the grid's
            // selection; the loop ends once no selected row remains.
            while (SelectedItem != null)
            {
                _model.ItemsCollection.Remove(SelectedItem);
            }
            // Reselects the old index, or the row before it when the old index is now past the
            // end: removing index 4 of 5 rows leaves 4, so index 3 is selected. An emptied list
            // ends at -1 and nothing is selected.
            if (oldIndex >= _model.ItemsCollection.Count)
            {
                --oldIndex;
            }
            if (oldIndex >= 0)
            {
                DataGrid.SelectedIndex = oldIndex;
            }
        }

        public void RemoveAllWorksheets()
        {
            _model.ItemsCollection.Clear();
        }

        public void AddReferencedWorksheets()
        {
            if (SelectedItem == null) return;

            // Each selected item gets its own queued scan, and the scans run one after another on
            // the model's worker.
            foreach (var selectedItem in SelectedItems)
            {
                _model.AddReferencedWorksheets(selectedItem);
            }
        }

        public bool ContainsWorksheet(string path)
        {
            return _model.ContainsWorksheet(path);
        }

        [Obsolete("the 'click to add file' item has been removed. This function should be renamed")]
        public IWorksheetItemDataObject[] CollectActualItems()
        {
            // Copies all items in list order; an empty list returns null rather than an empty
            // array.
            int actualItems = CountActualItems();
            if (actualItems == 0) return null;
            var rv = new IWorksheetItemDataObject[actualItems];
            for (int i = 0; i < actualItems; ++i)
                rv[i] = _model.ItemsCollection[i];
            return rv;
        }
        public IWorksheetItemDataObject SelectedItem
        {
            // The cast yields null when nothing is selected or the selection isn't a worksheet
            // item.
            get { return DataGrid == null ? null : DataGrid.SelectedItem as IWorksheetItemDataObject; }
        }
        public IList<IWorksheetItemDataObject> SelectedItems
        {
            // Builds a new snapshot list on each call, not a live view of the selection.
            get { return DataGrid.SelectedItems.Cast<IWorksheetItemDataObject>().ToList(); }
        }
        public IList<IWorksheetItemDataObject> Items
        {
            get { return DataGrid.Items.Cast<IWorksheetItemDataObject>().ToList();}
        }
        public bool IsPaused
        {
            get
            {
                return _model.IsPaused;
            }
            set
            {
                _model.IsPaused = value;
            }
        }
        public bool CanConversionProceed
        {
            get
            {
                return _model.CanConversionProceed;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        [Obsolete("the 'click to add file' item has been removed. This function should be renamed")]
        public int CountActualItems()
        {
            return _model.ItemsCollection == null ? 0 : _model.ItemsCollection.Count;
        }
        public void SelectWorksheet(int worksheetIndex)
        {
            DataGrid.SelectedIndex = worksheetIndex;
            DataGrid.ScrollIntoView(SelectedItem);
        }
        public int GetSelectedWorksheetIndex()
        {
            return DataGrid.SelectedIndex;
        }
        /// <summary>
        /// Does nothing when no row is selected. With overwriteFiles false, the user must confirm
        /// before items whose destination file exists are converted.
        /// </summary>
        public void StartConversion(bool overwriteFiles, int numOfRetrials)
        {
            if (SelectedItem == null) return;

            if(!overwriteFiles)
            {
                // Collects the names of existing destination files for the prompt. Once the text
                // passes 100 characters, ", ..." is appended and the scan stops, so conflictCount
                // counts only the files seen up to that point.
                var fileNamesToOverwrite = new StringBuilder(100);
                var conflictCount = 0;
                foreach (var singleItem in SelectedItems)
                {
                    if (File.Exists(singleItem.DestinationFile))
                    {
                        conflictCount++;
                        if (fileNamesToOverwrite.Length > 100)
                        {
                            fileNamesToOverwrite.Append(", ...");
                            break;
                        }

                        fileNamesToOverwrite.AppendFormat("{0}{1}", fileNamesToOverwrite.Length > 0 ? ", " : "", Path.GetFileName(singleItem.DestinationFile));
                    }
                }
                if(fileNamesToOverwrite.Length > 0)
                {
                    // conflictCount picks plural or singular text, and the collected names fill
                    // its {0} placeholder.
                    string messageText = (conflictCount > 1) 
                        ? (string)Resources["ConverterMessage.OverwriteFilesTextPlural"] 
                        : (string)Resources["ConverterMessage.OverwriteFilesTextSingular"];
                    var messageToUser = string.Format(messageText, fileNamesToOverwrite.ToString());
                    string captionText = (string)Resources["ConverterMessage.OverwriteFilesCaption"];
                    // Cancel aborts the whole batch; OK lets every selected item be queued.
                    if (MessageBox.Show(Application.Current.MainWindow, messageToUser, captionText, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) return;
                }
            }

            foreach (var singleItem in SelectedItems)
            {
                // Sets each item's retry budget before queuing; the model's retry loop counts it
                // down.
                singleItem.RetrialsLeft = numOfRetrials;
                _model.StartConversion(singleItem);
            }
        }
        public bool WaitForAll(int millisecondTimeout)
        {
            return _model.WaitForWorkers(millisecondTimeout);
        }
        public void Dispose()
        {
            _model.Dispose();
        }
        #endregion

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Lets bindings to this control's SelectedItem property refresh whenever the grid's
            // selection changes.
            NotifyPropertyChanged("SelectedItem");
        }
    }


    /// <summary>
    /// Maps a ConverterStatus to a Visibility: only CompleteOK and Error are visible, while null
    /// and every other status give Collapsed.
    /// </summary>
    class StatusToLogVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) 
                return Visibility.Collapsed;

            var status = (ConverterStatus)value;
            switch (status)
            {
                case ConverterStatus.CompleteOK:
                case ConverterStatus.Error:
                    return Visibility.Visible;
                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back isn't supported, so bindings using this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
