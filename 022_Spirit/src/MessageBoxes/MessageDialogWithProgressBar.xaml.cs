/*
 * Shows a modal save prompt offering SaveWithoutSync and Cancel while an optional progress
 * notifier reports work in percent, and closes itself with SaveAndSync once that notifier reports
 * it has stopped. Show builds the dialog, whose constructor subscribes to the notifier, then
 * starts tracking if it is not running. It opens the dialog only if there is no progress data or
 * tracking is running. Progress events drive the bar and an optional formatted message, and
 * OnClosed detaches both handlers so the notifier stops calling into the closed window.
 */
using System;
using System.Windows.Controls;
using Valbeza.Controls.Core.Dialogs;
using Valbeza.Wpf;

namespace Spirit.MessageBoxes
{
    public partial class MessageDialogWithProgressBar : MessageDialogBase<SaveAndSyncDialogResult>
    {
        /// <summary>
        /// Kept only so OnClosed can unsubscribe from the same notifier; it stays null when no
        /// progress data was given or its notifier was null.
        /// </summary>
        private readonly INotifyProgress _progressBarProgressNotifier;

        private MessageDialogWithProgressBar(
            System.Windows.Window ownerWindow, string title, ProgressBarData progressBarData)
            : base(ownerWindow, title)
        {
            this.InitializeComponent();
            if(progressBarData != null)
            {
                _progressBar.Visibility = System.Windows.Visibility.Visible;
                if(!string.IsNullOrEmpty(progressBarData.MessageFormat))
                {
                    _progressBarMessage.Visibility = System.Windows.Visibility.Visible;
                    ProgressBarMessageFormat = progressBarData.MessageFormat;
                }

                if (Valbeza.DebugTools.DevAssert(progressBarData.ProgressNotifier != null).Passed)
                {
                    _progressBarProgressNotifier = progressBarData.ProgressNotifier;
                    // Matches ProgressPercentage, which HandleProgressValueChanged writes straight
                    // into Value.
                    _progressBar.Maximum = 100;

                    _progressBarProgressNotifier.ProgressChanged += this.HandleProgressValueChanged;
                    _progressBarProgressNotifier.ProgressStopped += this.HandleProgressStopped;
                }
            }
        }

        public static SaveAndSyncDialogResult Show(
            System.Windows.Window ownerWindow, string message, string title, ProgressBarData progressBarData)
        {
            var dialog = new MessageDialogWithProgressBar(ownerWindow, title, progressBarData);
            dialog.AddButton("SaveWithoutSync", SaveAndSyncDialogResult.SaveWithoutSync);
            dialog.AddButton("Cancel", SaveAndSyncDialogResult.Cancel);
            dialog.SetMessageImageAndButtons(message, System.Windows.MessageBoxImage.None, "SaveWithoutSync", "Cancel");

            if (progressBarData != null && !progressBarData.ProgressNotifier.IsTrackingInProgress)
            {
                progressBarData.ProgressNotifier.StartProgressTracking();
            }

            // When tracking could not be started the dialog is never shown; its Result is then
            // read unchanged, and a null Result yields Invalid.
            if (progressBarData == null || progressBarData.ProgressNotifier.IsTrackingInProgress)
            {
                dialog.ShowDialog();
            }

            return !Valbeza.DebugTools.AssertNotNull(dialog.Result).Failed
                ? dialog.Result.Value
                : SaveAndSyncDialogResult.Invalid;
        }

        private void HandleProgressStopped(bool finished)
        {
            // The finished flag is not read, so any stop closes the dialog with SaveAndSync.
            this.SetDialogResultAndClose(SaveAndSyncDialogResult.SaveAndSync);
        }

        public string ProgressBarMessageFormat { get; set; }

        private void HandleProgressValueChanged(object sender, System.ComponentModel.ProgressChangedEventArgs progressArgs)
        {
                    _progressBar.Value = progressArgs.ProgressPercentage;
                    if(!string.IsNullOrEmpty(ProgressBarMessageFormat))
                    {
                        // The format receives the percentage as argument 0, e.g. "Syncing {0}%"
                        // with 42 gives "Syncing 42%".
                        _progressBarMessage.Text = string.Format(ProgressBarMessageFormat,
                                                                 progressArgs.ProgressPercentage);
                    }
        }

        protected override TextBlock Message
        {
            get { return _message; }
        }
        protected override System.Windows.Controls.Image Image
        {
            get { return null; }
        }
        protected override ItemsControl Buttons
        {
            get { return _buttons; }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

			if (_progressBarProgressNotifier != null)
            {
                _progressBarProgressNotifier.ProgressChanged -= this.HandleProgressValueChanged;
                _progressBarProgressNotifier.ProgressStopped -= this.HandleProgressStopped;
            }
        }
    }
}
