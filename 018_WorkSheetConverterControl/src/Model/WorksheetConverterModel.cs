/*
 * Keeps the list of worksheet items the view binds to and pushes conversion and reference-scanning
 * work onto a single RequestQueue worker. Items are added by source path and de-duplicated by that
 * path. An item starts as complete when an up-to-date output already exists, and each gets a
 * detected version. Queued work calls the shared converter on the worker thread and reports
 * progress by setting the item's Status. Referenced worksheets found by a scan are added back
 * through the caller's dispatcher. Dispose stops the queue and blocks until the converter has been
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows.Threading;
using System.Linq;

namespace WorkSheetConverterControl.Model
{
    public class WorksheetConverterModel : IWorksheetConverterModel, IDisposable, INotifyPropertyChanged
    {
        private readonly ObservableCollection<IWorksheetItemDataObject> _itemsCollection =
                             new ObservableCollection<IWorksheetItemDataObject>();
        private readonly RequestQueue _requestQueue = new RequestQueue();

        private delegate void DispatcherAction();

        /// <summary>
        /// Returns true once the queue's worker is idle and false on timeout; -1 waits without
        /// limit.
        /// </summary>
        public bool WaitForWorkers(int millisecondsTimeout)
        {
            return _requestQueue.WaitForEmpty(millisecondsTimeout);
        }
        public int ActiveWorksheet { get; set; }
        public void Convert(IWorksheetItemDataObject worksheetObject)
        {
            worksheetObject.Status = ConverterStatus.Queued;
            // The lambda runs later on the queue thread, so this item's Status changes and
            // PropertyChanged events come from that thread.
            _requestQueue.QueueRequest(() =>
            {
                worksheetObject.Status = ConverterStatus.InProgress;
                ConverterLoader.ConverterResults result;                
                do
                {
                    try
                    {
                        // The destination path is re-resolved before every attempt and written
                        // back to the item.
                        worksheetObject.DestinationFile = ConverterLoader().GetUpdatedDestinationPath(worksheetObject.DestinationFile);
                        result = ConverterLoader().ConvertWorksheet(worksheetObject.SourceFile, worksheetObject.DestinationFile, worksheetObject.Version);
                        // global:: is needed because, in an expression inside this class, the
                        // simple name ConverterLoader binds to the method below, not the
                        // namespace.
                        worksheetObject.Status = (result == global::ConverterLoader.ConverterResults.S_OK) ? ConverterStatus.CompleteOK : ConverterStatus.Error;
                    }
                    catch (Exception)
                    {
                        worksheetObject.Status = ConverterStatus.Error;
                    }
                    // Success leaves the loop. Otherwise the post-decrement allows RetrialsLeft
                    // extra attempts: starting at 2 with every try failing, the checks see 2, 1,
                    // 0, giving three tries and leaving RetrialsLeft at -1.
                    if (worksheetObject.Status != ConverterStatus.Error) break;
                } while ((worksheetObject.RetrialsLeft)-- > 0);
            });
        }
        private static ConverterLoader.IConverterLoader ConverterLoader()
        {
            return ConverterLoaderSingletonWrapper.Instance;
        }
        public void PauseConversion()
        {
            throw new NotSupportedException();
        }
        public ObservableCollection<IWorksheetItemDataObject> ItemsCollection
        {
            get { return _itemsCollection; }
        }
        public bool IsPaused
        {
            // Pausing stops the queue from picking up new requests, but a request already running
            // finishes.
            get { return _requestQueue.IsPaused; }
            set { _requestQueue.IsPaused = value; }
        }
        public bool CanConversionProceed
        {
            get { return ConverterLoader().CanConversionProceed; }
        }
        /// <summary>
        /// Returns null for a path already in the list; otherwise adds the new item and returns it.
        /// </summary>
        public IWorksheetItemDataObject AddWorksheet(string sourcePath)
        {
            if(ShouldAddWorksheetToTheList(sourcePath))
            {
                var worksheetItem = new WorksheetItemDataObject(sourcePath);
                // A destination created no earlier than the source's last write counts as an
                // existing conversion, so the item starts as CompleteOK.
                if(File.Exists(worksheetItem.DestinationFile) &&
                    File.GetCreationTime(worksheetItem.DestinationFile) >= File.GetLastWriteTime(sourcePath))
                {
                    worksheetItem.Status = ConverterStatus.CompleteOK;
                }
                worksheetItem.Version = MathcadWorksheetInspector.GetSourceFileVersion(sourcePath);
                ItemsCollection.Add(worksheetItem);
                return worksheetItem;
            }
            return null;
        }

        public IEnumerable<IWorksheetItemDataObject> AddWorksheets(IEnumerable<string> worksheets)
        {
            var rv = new List<IWorksheetItemDataObject>();
            if (worksheets == null) return rv;
            // Each path goes through AddWorksheet, so duplicates show up as null entries at their
            // positions in the result; a null input gives an empty list.
            rv.AddRange(worksheets.Select(AddWorksheet));
            return rv;
        }

        private bool ShouldAddWorksheetToTheList(string worksheet)
        {
            return !ContainsWorksheet(worksheet);
        }

        public bool ContainsWorksheet(string worksheet)
        {
            // Builds a throwaway item only to compare by SourceFile, using exact, case-sensitive
            // string equality.
            return ItemsCollection.Contains(new WorksheetItemDataObject(worksheet), new WorksheetItemDataComparer());
        }
        public void AddReferencedWorksheets(IWorksheetItemDataObject worksheetObject)
        {
            if(worksheetObject == null) return;
            var currentStatus = worksheetObject.Status;
            worksheetObject.Status = ConverterStatus.Queued;
            // Captured on the calling thread before queuing, because inside the lambda
            // CurrentDispatcher would belong to the worker thread.
            Dispatcher mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            _requestQueue.QueueRequest(() =>
            {
                try
                {
                    worksheetObject.Status = ConverterStatus.InProgress;
                    string[] includedWorksheets = ConverterLoader().GetIncludedWorksheets(worksheetObject.SourceFile);
                    // After a successful scan the item returns to the status it had before, rather
                    // than showing a conversion result.
                    worksheetObject.Status = currentStatus;
                    // The collection is bound to the UI, so found paths are added asynchronously
                    // on the captured dispatcher; paths already listed are skipped by
                    // AddWorksheet.
                    mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, new DispatcherAction(() => AddWorksheets(includedWorksheets)));
                }
                catch (Exception)
                {
                    worksheetObject.Status = ConverterStatus.Error;
                }
            });
        }
        public void StartConversion(IWorksheetItemDataObject worksheetObject)
        {
            Convert(worksheetObject);
        }
        /// <summary>
        /// The converter is asked to abort first. Close then stops the worker after its current
        /// request, abandons pending ones, and disposes the converter on the worker thread. The
        /// infinite wait returns only after that disposal has run.
        /// </summary>
        public void Dispose()
        {
            ConverterLoader().AbortConversionIfRunning();
            _requestQueue.Close(() =>
            {
                ((IDisposable)ConverterLoader()).Dispose();
            });
            WaitForWorkers(-1);
        }
        #region INotifyPropertyChanged event raising
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    public class ConverterLoaderSingletonWrapper
    {
        private ConverterLoaderSingletonWrapper() { }
        private static ConverterLoader.IConverterLoader _instance;
        public static ConverterLoader.IConverterLoader Instance
        {
            // Created on first access and cached for every later call.
            get { return _instance ?? (_instance = Create()); }
        }
        // Apart from the getter, so that the getter runs where WPF is missing (the tests under Mono)
        // once an instance is set.
        private static ConverterLoader.IConverterLoader Create()
        {
            return new ConverterLoader.XmcdToMcdxConverter(new System.Windows.ResourceDictionary(){ Source = new Uri("pack://application:,,,/WorkSheetConverterControl;component/Model/Resources.xaml")});
        }
    }

}
