/*
 * Lets the user choose how to save after issues were found, showing one tab per
 * ErrorWarningTabData bound to the tab control. Show offers SaveAndSync only when no tab is an
 * error tab and picks an error or warning image to match. It passes SaveAndSync, or
 * SaveWithoutSync when there are errors, to SetMessageImageAndButtons along with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Valbeza.Controls.Core.Dialogs;

namespace Spirit.MessageBoxes
{
    /// <summary>
    /// Issues for one tab; IsError decides whether the dialog treats the whole set as blocking
    /// sync.
    /// </summary>
    public class ErrorWarningTabData
    {
        public ErrorWarningTabData(bool isError, IEnumerable<Valbeza.Controls.IO.GeneralIssue> generalIssues, IEnumerable<Valbeza.Controls.IO.ItemIssue> itemIssues)
        {
            IsError = isError;
            GeneralIssues = generalIssues;
            ItemIssues = itemIssues;
        }
        public IEnumerable<Valbeza.Controls.IO.GeneralIssue> GeneralIssues { get; private set; }
        public IEnumerable<Valbeza.Controls.IO.ItemIssue> ItemIssues { get; private set; }
        public bool IsError { get; private set; }
    }

    public partial class SaveAndSyncErrorWarningDialog : MessageDialogBase<SaveAndSyncDialogResult>
    {
        private SaveAndSyncErrorWarningDialog(System.Windows.Window ownerWindow, string caption, IEnumerable<ErrorWarningTabData> tabs)
            : base(ownerWindow, caption)
        {
            InitializeComponent();
            _tabControl.ItemsSource = tabs;
        }
        protected override void OnContentRendered(System.EventArgs e)
        {
            base.OnContentRendered(e);
            // Clearing these after the first render drops the locally set sizing, so the window
            // keeps its initial content-fitted size but is no longer tied to its content or capped
            // in height.
            this.ClearValue(System.Windows.Window.SizeToContentProperty);
            this.ClearValue(System.Windows.FrameworkElement.MaxHeightProperty);
        }

        public static SaveAndSyncDialogResult Show(System.Windows.Window ownerWindow, string title, IEnumerable<ErrorWarningTabData> tabs)
        {
            var dialog = new SaveAndSyncErrorWarningDialog(ownerWindow, title, tabs);
            // A single error tab is enough to remove the SaveAndSync option.
            bool containsErrors = tabs.Any(item => item.IsError);
            if(!containsErrors)
            {
                dialog.AddButton("SaveAndSync", SaveAndSyncDialogResult.SaveAndSync);
            }
            dialog.AddButton("SaveWithoutSync", SaveAndSyncDialogResult.SaveWithoutSync);
            dialog.AddButton("Cancel", SaveAndSyncDialogResult.Cancel);
            dialog.SetMessageImageAndButtons(null,
                                             containsErrors ? System.Windows.MessageBoxImage.Error : System.Windows.MessageBoxImage.Warning,
                                             containsErrors ? "SaveWithoutSync" : "SaveAndSync",
                                             "Cancel");
            dialog.ShowDialog();
            return !Valbeza.DebugTools.AssertNotNull(dialog.Result).Failed
                ? dialog.Result.Value
                : SaveAndSyncDialogResult.Invalid;
        }

        /// <summary>
        /// There is no message text block because the tabs carry the content, which is why Show
        /// passes a null message.
        /// </summary>
        protected override System.Windows.Controls.TextBlock Message
        {
            get { return null; }
        }
        protected override System.Windows.Controls.Image Image
        {
            get { return _image; }
        }
        protected override ItemsControl Buttons
        {
            get { return _buttons; }
        }
    }
}
