/*
 * Dialog that lets the user pick an Excel file, load it on a background thread and preview its
 * sheets before confirming. Browse shows an open-file dialog wrapped in add-on hooks, disables the
 * main grid and starts LoadExcel with the resolved file name. LoadExcel builds an ExcelReader and
 * queues the cursor change, OnExcelLoaded and the button updates back to the UI thread through the
 * dispatcher. Closing aborts a running load, and Insert ends the dialog with a true result. The
 * dependency properties hold the file, selection and zoom state for the markup to bind to.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.IO.Compression;
using Valbeza;
using Valbeza.Controls.Worksheet;
using Valbeza.Controls.Core.Excel;
using Microsoft.Win32;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using System.Xml.XPath;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for ImportExcel.xaml
    /// </summary>
    public partial class ImportExcel : Window
    {
        /// <summary>
        /// Properties registered without metadata default to null for strings and false for bools;
        /// Zoom starts at 1.0.
        /// </summary>
        public static readonly DependencyProperty SelectedRangeProperty = DependencyProperty.Register("SelectedRange", typeof(string), typeof(ImportExcel));
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(ImportExcel));
        public static readonly DependencyProperty SelectedColumnsProperty = DependencyProperty.Register("SelectedColumns", typeof(string), typeof(ImportExcel));
        public static readonly DependencyProperty SelectedRowsProperty = DependencyProperty.Register("SelectedRows", typeof(string), typeof(ImportExcel));
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(ImportExcel), new FrameworkPropertyMetadata(1.0));
        public static readonly DependencyProperty SelectionValidProperty = DependencyProperty.Register("SelectionValid", typeof(bool), typeof(ImportExcel));
        public static readonly DependencyProperty FileLoadedProperty = DependencyProperty.Register("FileLoaded", typeof(bool), typeof(ImportExcel), new FrameworkPropertyMetadata(false));
        //IsSelected: is worksheet in output selected, HasData: Has range any data
        public static readonly DependencyProperty WorksheetHasDataProperty = DependencyProperty.Register("WorksheetHasData", typeof(bool), typeof(ImportExcel), new FrameworkPropertyMetadata(false));

        public ImportExcel()
        {
            InitializeComponent();
        }

        public string SelectedRange
        {
            get { return (string)GetValue(SelectedRangeProperty); }
            set { SetValue(SelectedRangeProperty, value); }
        }

        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        public string SelectedColumns
        {
            get { return (string)GetValue(SelectedColumnsProperty); }
            set { SetValue(SelectedColumnsProperty, value); }
        }

        public string SelectedRows
        {
            get { return (string)GetValue(SelectedRowsProperty); }
            set { SetValue(SelectedRowsProperty, value); }
        }

        public bool SelectionValid
        {
            get { return (bool)GetValue(SelectionValidProperty); }
            set { SetValue(SelectionValidProperty, value); }
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public bool FileLoaded
        {
            get { return (bool)GetValue(FileLoadedProperty); }
            set { SetValue(FileLoadedProperty, value); }
        }

        public bool WorksheetHasData
        {
            get { return (bool)GetValue(WorksheetHasDataProperty); }
            set { SetValue(WorksheetHasDataProperty, value); }
        }

        private void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Title = this.Resources["ExcelOpenFileDialogTitle"] as string,
                Filter = this.Resources["ExcelOpenFileDialogFilter"] as string
            };
            // A previously chosen path seeds the dialog's file name and folder.
            if (!String.IsNullOrEmpty(txtFileName.Text))
            {
                fileDialog.FileName = Path.GetFileName(txtFileName.Text);
                fileDialog.InitialDirectory = Path.GetDirectoryName(txtFileName.Text);
            }
            // The dialog is passed by ref, so the add-on call may replace the instance that is
            // then shown.
            SpiritMainWindow.Addons.CallAddonsOnOpenDialogOpening(string.Empty, ref fileDialog);

            bool? dialogResult = fileDialog.ShowDialog();
            SpiritMainWindow.Addons.CallAddonsOnOpenDialogClosing();

            if (dialogResult == true)
            {
                // The name handed to the loader comes from the add-ons, not directly from the
                // dialog.
                string resolvedFileName = SpiritMainWindow.Addons.CallAddonsToGetResolvedFileNameForOpen(fileDialog.FileName);
                Mouse.OverrideCursor = Cursors.AppStarting;
                // The grid stays disabled until OnExcelLoaded or the error handler in LoadExcel
                // enables it again.
                _mainGrid.IsEnabled = false;
                _loadExcelThread = new Thread(LoadExcel);
                ////make this thread a background thread. upon closing the application this thread will get forcibly closed.
                _loadExcelThread.IsBackground = true;
                _loadExcelThread.Start(resolvedFileName);
            }
        }

        void BeginInvoke(Action action)
        {
            // Both helpers post work to the UI thread at Loaded priority without waiting; items
            // queued at the same priority run in posting order, which LoadExcel relies on.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, action);
        }

        void BeginInvoke<T1, T2>(Action<T1, T2> action, T1 param1, T2 param2)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, action, param1, param2);
        }

        Thread _loadExcelThread;

        /// <summary>
        /// Runs on the worker thread, so it touches no UI directly; every UI change goes through
        /// BeginInvoke.
        /// </summary>
        private void LoadExcel(object parameter)
        {
            try
            {
                string fileName = parameter as string;

                // A non-string parameter ends the load here, after the assertion.
                if (DebugTools.DevAssert(fileName != null) == AssertionE.Failed)
                {
                    return;
                }

                ExcelReader excelReader = new ExcelReader();
                // The workbook is read in full here, off the UI thread; a failure jumps to the
                // generic handler below.
                excelReader.LoadExcelBook(fileName);

                // The three posts run in order: wait cursor and a disabled Cancel, then the sheets
                // are bound, then the cursor and Cancel are restored.
                BeginInvoke(() =>
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    _cancelButton.IsEnabled = false;
                });

                BeginInvoke<string, ExcelReader>(OnExcelLoaded, fileName, excelReader);

                BeginInvoke(() =>
                {
                    Mouse.OverrideCursor = null;
                    _cancelButton.IsEnabled = true;
                });
            }
            catch (ThreadAbortException)
            {
                // ResetAbort keeps the abort from being rethrown at the end of this handler, so
                // the thread can post the cursor reset and end normally.
                Thread.ResetAbort();
                BeginInvoke(() =>
                {
                    Mouse.OverrideCursor = null;
                });
            }
            catch (Exception exception)
            {
                // Any load error re-enables the grid and shows the message in a box titled with
                // this window's title.
                BeginInvoke(() =>
                {
                    Mouse.OverrideCursor = null;
                    _mainGrid.IsEnabled = true;
                    MessageBox.Show(exception.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        private void OnExcelLoaded(string resolvedFileName, ExcelReader er)
        {
            FileName = resolvedFileName;
            // Binds the workbook's sheets to the preview and selects the first one.
            preview.ItemsSource = er.WorkBook.Sheets;
            preview.SelectedIndex = 0;
            FileLoaded = true;
            _mainGrid.IsEnabled = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (_loadExcelThread != null)
            {
                // Abort raises ThreadAbortException inside LoadExcel, and Join waits for its
                // handler to finish before the field is cleared.
                if (_loadExcelThread.ThreadState == ThreadState.Background)
                {
                    _loadExcelThread.Abort();
                    _loadExcelThread.Join();
                    _loadExcelThread = null;
                }
            }
        }

        private void OnInsertClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true.
            DialogResult = true;
        }
    }
}
