namespace Valbeza.Wpf
{
    /// <summary>Shows the file dialogs, as a service, so that a test run can answer them.</summary>
    public interface IDialogManager
    {
        System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.CommonDialog dialog);
        bool? ShowDialog(Microsoft.Win32.CommonDialog dialog);
    }

    /// <summary>Shows the dialogs to the user.</summary>
    public class DialogManager : IDialogManager
    {
        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.CommonDialog dialog)
        {
            return dialog.ShowDialog();
        }

        public bool? ShowDialog(Microsoft.Win32.CommonDialog dialog)
        {
            return dialog.ShowDialog();
        }
    }
}
