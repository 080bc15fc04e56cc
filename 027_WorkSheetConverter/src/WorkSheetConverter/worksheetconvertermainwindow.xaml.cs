/*
 * Hosts the converter control and exposes five routed commands, which the constructor binds to
 * execute and can-execute handlers. Every can-execute check requires the control's
 * CanConversionProceed. Remove, add references and convert also need a non-empty selection with no
 * item queued or in progress, while pause/resume needs at least one queued item. Worksheets named
 * on the command line are added when the window is built, and closing the window disposes the
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Win32;
using WorkSheetConverterControl;

namespace WorkSheetConverter
{
    /// <summary>
    /// Interaction logic for WorksheetConverterMainWindow.xaml
    /// </summary>
    public partial class WorksheetConverterMainWindow : Window
    {
        /// <summary>
        /// These commands are static and shared by all instances. They have no behavior until the
        /// constructor's CommandBindings attach this window's handlers to them.
        /// </summary>
        public static RoutedUICommand AddWorksheet = new RoutedUICommand();
        public static RoutedUICommand RemoveWorksheet = new RoutedUICommand();
        public static RoutedUICommand AddReferences = new RoutedUICommand();
        public static RoutedUICommand ConvertWorksheet = new RoutedUICommand();
        public static RoutedUICommand PauseOrResumeConversion = new RoutedUICommand();

        public WorksheetConverterMainWindow()
        {
            InitializeComponent();
            
            CommandBindings.Add(new CommandBinding(
                AddWorksheet,
                OnAddWorksheet,
                OnCanAddWorksheet));
            CommandBindings.Add(new CommandBinding(
                RemoveWorksheet,
                OnRemoveWorksheet,
                OnCanRemoveWorksheet));
            CommandBindings.Add(new CommandBinding(
                AddReferences,
                OnAddReferences,
                OnCanAddReferences));
            CommandBindings.Add(new CommandBinding(
                ConvertWorksheet,
                OnConvertWorksheet,
                OnCanConvertWorksheet));
            CommandBindings.Add(new CommandBinding(
                PauseOrResumeConversion,
                OnPauseOrResumeConversion,
                OnCanPauseOrResumeConversion));
            // Reads the paths stored by the App startup handler, so that handler must already have
            // run when this window is constructed.
            ConverterControl.AddSourceWorksheets(App.SourcePaths);
        }

        private void OnAddWorksheet(object sender, ExecutedRoutedEventArgs e)
        {
            // DefaultExt and Filter are looked up in the window resources by key; a missing or
            // non-string resource yields null through the as cast.
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Multiselect = true,
                DefaultExt = this.Resources["mathcad.worksheet.default.extension"] as string,
                Filter = this.Resources["mathcad.worksheet.filter"] as string,
            };
            bool? result = openFileDialog.ShowDialog();
            // ShowDialog returns true only when the user confirms, so cancelling adds nothing; all
            // chosen file names are passed to the control in one call.
            if(result.Value)
            {
                ConverterControl.AddSourceWorksheets(openFileDialog.FileNames);
            }
        }

        void OnCanAddWorksheet(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanConversionProceed();
        }

        void OnRemoveWorksheet(object sender, ExecutedRoutedEventArgs e)
        {
            ConverterControl.RemoveSourceWorksheet();
        }

        void OnCanRemoveWorksheet(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = AreAllSelectedItemsUnlocked() && CanConversionProceed();
        }

        void OnAddReferences(object sender, ExecutedRoutedEventArgs e)
        {
            // The previous cursor is restored in finally, so it comes back even if adding
            // referenced worksheets throws.
            var original = Cursor;
            try
            {           
                this.Cursor = Cursors.Wait;
                ConverterControl.AddReferencedWorksheets();
            }
            finally
            {
                this.Cursor = original;
            }
        }

        void OnCanAddReferences(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = AreAllSelectedItemsUnlocked() && CanConversionProceed();
        }

        void OnConvertWorksheet(object sender, ExecutedRoutedEventArgs e)
        {
            // The same wait-cursor pattern as adding references: the cursor is restored even when
            // starting the conversion throws.
            var original = Cursor;
            try
            {
                this.Cursor = Cursors.Wait;
                ConverterControl.StartConversion(false, 0);
            }
            finally
            {
                this.Cursor = original;
            }
        }

        void OnCanConvertWorksheet(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = AreAllSelectedItemsUnlocked() && CanConversionProceed();
        }

        void OnPauseOrResumeConversion(object sender, ExecutedRoutedEventArgs e)
        {
            // Flips the control's pause flag; the can-execute handler below then resyncs the
            // toggle button's checked state from it.
            bool paused = ConverterControl.IsPaused;
            ConverterControl.IsPaused = !paused;
        }

        void OnCanPauseOrResumeConversion(object sender, CanExecuteRoutedEventArgs e)
        {
            // When the command comes from a ToggleButton, its IsChecked is set to match IsPaused
            // each time WPF re-queries the command, which keeps the button in step with the
            // control.
            ToggleButton theToggle = e.OriginalSource as ToggleButton;
            if (theToggle != null)
            {
                theToggle.IsChecked = ConverterControl.IsPaused;
            }
            e.CanExecute = CanConversionProceed() && AreAnyItemsQueued();
        }

        private bool AreAnyItemsQueued()
        {
            IList<IWorksheetItemDataObject> items = ConverterControl.Items;
            // Returns false when the item list is null; otherwise it returns true as soon as any
            // item has status Queued.
            return items != null &&
                items.Any(w => w.Status.Equals(ConverterStatus.Queued));
        }

        private bool AreAllSelectedItemsUnlocked()
        {
            IList<IWorksheetItemDataObject> selectedItems = ConverterControl.SelectedItems;
            // For example, with two selected items of which one is Queued, All returns false,
            // which disables remove, add references and convert. A null or empty selection also
            // gives false.
            return (selectedItems != null && selectedItems.Count > 0) &&
                selectedItems.All(w => !w.Status.Equals(ConverterStatus.InProgress) &&
                                        !w.Status.Equals(ConverterStatus.Queued));
        }

        private bool CanConversionProceed()
        {
            return ConverterControl.CanConversionProceed;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The wait cursor is set before the control is disposed and is never restored here,
            // and the close is not cancelled.
            this.Cursor = Cursors.Wait;
            ConverterControl.Dispose();
        }
    }
}
