using System.ComponentModel;

namespace Valbeza.Wpf
{
    /// <summary>Reports the progress of a long operation, in percent, until it stops.</summary>
    public interface INotifyProgress
    {
        bool IsTrackingInProgress { get; }
        void StartProgressTracking();
        event ProgressChangedEventHandler ProgressChanged;
        /// <summary>Raised when tracking stops; the argument tells whether the operation finished.</summary>
        event System.Action<bool> ProgressStopped;
    }

    /// <summary>What a progress bar in a dialog shows: a message with {0} for the percentage, and the progress.</summary>
    public class ProgressBarData
    {
        public ProgressBarData(string messageFormat, INotifyProgress progressNotifier)
        {
            MessageFormat = messageFormat;
            ProgressNotifier = progressNotifier;
        }

        public string MessageFormat { get; private set; }
        public INotifyProgress ProgressNotifier { get; private set; }
    }
}
