/*
 * A function browser pane that lists an engine's built-in functions in a category view and a name
 * view. Both views are fed from one SortedList and filtered by the text in matchingTextBox. Typing
 * restarts a DispatcherTimer, and its tick refreshes both views, which reruns FunctionFilter on
 * every entry; Enter runs the same refresh at once through SearchCommand. Two toggle buttons swap
 * the scroll viewer between the tree and list elements kept in the resources.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Valbeza.Controls;
using Valbeza.Controls.Worksheet;
using Spirit.Properties;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for FunctionBrowser.xaml
    /// </summary>
    public partial class FunctionBrowser
    {
        /// <summary>
        /// Resource keys of the two CollectionViewSource objects; the constructor and UpdateView
        /// look them up by these names.
        /// </summary>
        public static readonly string FunctionViewByCategory = "FunctionViewByCategory";
        public static readonly string FunctionViewByName = "FunctionViewByName";
        /// <summary>
        /// Delays filtering until typing pauses; it is stopped after each tick, so it fires once
        /// per pause.
        /// </summary>
        private DispatcherTimer _refreshTimer;

        public static RoutedUICommand SearchCommand = new RoutedUICommand("SearchCommand", "SearchCommand", typeof(FunctionBrowser));

        public enum ViewMode
        {
            ListView,
            TreeView
        };

        public FunctionBrowser()
        {
            InitializeComponent();

            _refreshTimer = new DispatcherTimer();
            _refreshTimer.Stop();
            _refreshTimer.Tick += UpdateView;

            // SearchCommand is static, so the Return gesture is added to the one shared command;
            // the binding on this control routes it to SearchCommandExecuted.
            SearchCommand.InputGestures.Add(new KeyGesture(Key.Return));
            CommandBindings.Add(new CommandBinding(SearchCommand, SearchCommandExecuted));

            // The lists show the built-ins of the engine of the active document, or with no document, of an engine made for them.
            var window = Application.Current.MainWindow as SpiritMainWindow;
            var document = window == null ? null : window.ActiveDocument as EngineeringDocument;
            // Only an engine created here is disposed, once the descriptors are built; a
            // document's engine stays with its document.
            Engine.IEngine made = document == null ? EngineProvider.NewEngine() : null;
            var builtins = (made ?? document.WorksheetControl.Engine) as Engine.IBuiltin;
            // If the engine does not implement IBuiltin, both views are left without a source.
            if (builtins != null)
            {
                SortedList functions = VisualFunctionDescriptor.FromBuiltins(builtins);
                ((CollectionViewSource)Resources[FunctionViewByCategory]).Source = functions;
                ((CollectionViewSource)Resources[FunctionViewByName]).Source = functions;
            }
            if (made != null)
                made.Dispose();
            View = ViewMode.TreeView;
        }

        /// <summary>
        /// Write-only; any other value leaves the content as it was.
        /// </summary>
        public ViewMode View
        {
            set
            {
                switch (value)
                {
                    default:
                        break;
                    case ViewMode.ListView:
                        scrollViewer.Content = Resources["functionListView"];
                        break;
                    case ViewMode.TreeView:
                        scrollViewer.Content = Resources["functionTreeView"];
                        break;
                }
            }
        }

        private void matchingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            System.Console.WriteLine("Text Change: {0}", matchingTextBox.Text);
            // Each keystroke stops and restarts the timer. TimeSpan ticks are 100 ns, so after "s"
            // and "si" the refresh waits 2 s, and after "sin" it waits only 0.5 s.
            _refreshTimer.Stop();
            // initial empty filter is heavy - so do it later << 300 ms
            _refreshTimer.Interval = (matchingTextBox.Text.Length < 3) ? new System.TimeSpan(20000000) : new System.TimeSpan(5000000); // 2 or 0.5 sec
            System.Console.WriteLine("Timer int. : {0}", _refreshTimer.Interval);
            _refreshTimer.Start();
        }

        private void UpdateView(object o, System.EventArgs e)
        {
            System.Console.WriteLine("Update     : {0}", matchingTextBox.Text);
            // Stopping here keeps the timer idle until the next text change.
            _refreshTimer.Stop();
            UpdateView();
        }

        private void UpdateView()
        {
            var viewSourceCategory = (CollectionViewSource)Resources[FunctionViewByCategory];
            // Refresh reruns FunctionFilter for each item of the view.
            viewSourceCategory.View.Refresh();
            var viewSourceName = (CollectionViewSource)Resources[FunctionViewByName];
            viewSourceName.View.Refresh();
        }

        /// <summary>
        /// An empty box accepts everything (VisualFunctionDescriptor.Matches).
        /// </summary>
        private void FunctionFilter(object sender, FilterEventArgs e)
        {
            // The source is a SortedList, so each item is a DictionaryEntry whose Value holds the
            // descriptor.
            var vfunc = (VisualFunctionDescriptor)((DictionaryEntry)e.Item).Value;
            e.Accepted = vfunc.Matches(matchingTextBox.Text);
        }

        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Refreshes at once; a timer already started by typing still fires and refreshes
            // again.
            UpdateView();
        }

        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// A click checks the view button clicked and unchecks the other one.
        /// </summary>
        private void ViewButton_Click(object sender, RoutedEventArgs e)
        {
            treeButton.IsChecked = sender == treeButton;
            listButton.IsChecked = sender == listButton;
        }

        private void TreeButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still applying the XAML, before
            // scrollViewer is set; the check skips that early call.
            if (scrollViewer != null)
                scrollViewer.Content = Resources["functionTreeView"];
        }

        private void ListButton_Checked(object sender, RoutedEventArgs e)
        {
            if (scrollViewer != null)
                scrollViewer.Content = Resources["functionListView"];
        }
    }
}
