using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valbeza.Controls.Plots.View
{
    /// <summary>
    /// Base of the plot regions: the number of points its selected traces are sampled at, and the
    /// command that the ribbon's point-count box sends (a Pair of the count and whether to focus the plot).
    /// </summary>
    public class PlotControlBase : Control
    {
        public static readonly DependencyProperty SelectedTracesNumOfPointsProperty = DependencyProperty.Register(
            "SelectedTracesNumOfPoints", typeof(int), typeof(PlotControlBase), new FrameworkPropertyMetadata(1000));

        public static readonly RoutedUICommand ChangeNumOfPointsCommand = new RoutedUICommand(
            "Change Number Of Points", "ChangeNumOfPoints", typeof(PlotControlBase));

        static PlotControlBase()
        {
            CommandManager.RegisterClassCommandBinding(typeof(PlotControlBase), new CommandBinding(ChangeNumOfPointsCommand,
                (sender, e) =>
                {
                    var plot = (PlotControlBase)sender;
                    var change = (Pair<int, bool>)e.Parameter;
                    plot.SelectedTracesNumOfPoints = change.First;
                    if (change.Second)
                        plot.Focus();
                },
                (sender, e) => e.CanExecute = e.Parameter is Pair<int, bool> && ((Pair<int, bool>)e.Parameter).First > 0));
        }

        public int SelectedTracesNumOfPoints
        {
            get { return (int)GetValue(SelectedTracesNumOfPointsProperty); }
            set { SetValue(SelectedTracesNumOfPointsProperty, value); }
        }
    }
}
