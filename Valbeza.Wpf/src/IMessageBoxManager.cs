using System;
using System.Windows;

namespace Valbeza.Wpf
{
    /// <summary>The program's message boxes, as a service (see Valbeza.Services.AppServiceRegistry).</summary>
    public interface IMessageBoxManager
    {
        /// <summary>While set, the boxes that have a parent window are not shown.</summary>
        bool IsDisabled { get; set; }
        MessageBoxResult ShowWarning(Window parent, string msg, string title);
        MessageBoxResult ShowQuestion(Window parent, string msg, string title, MessageBoxButton button);
        MessageBoxResult ShowError(Window parent, string msg, string title);
        MessageBoxResult ShowInfo(Window parent, string msg, string title);
        MessageBoxResult ShowWarning(string msg, string title);
        MessageBoxResult ShowQuestion(string msg, string title, MessageBoxButton button);
        MessageBoxResult ShowError(string msg, string title);
        MessageBoxResult ShowInfo(string msg, string title);
        /// <summary>Index in buttons of the button clicked, -1 without one.</summary>
        int ShowQuestionWithOptions(Window parent, string prompt, string title, MessageBoxImage imageName, CheckBoxData[] checkBoxesData, string[] buttons, string defaultButtonIdx, string cancelButtonIdx);
        MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption, MessageBoxImage imageName);
        Action<string> ShowExceptionMessage { get; set; }
        Func<Window, string, string, MessageBoxResult> ShowCriticalErrorMessage { get; set; }
        Func<Window, string, string, MessageBoxResult> ShowCriticalWarningMessage { get; set; }
    }

    /// <summary>A check box shown in a message box, with the choice the user made.</summary>
    public class CheckBoxData
    {
        public CheckBoxData(string content)
        {
            Content = content;
        }

        public string Content { get; private set; }

        public bool IsChecked { get; set; }
    }
}
