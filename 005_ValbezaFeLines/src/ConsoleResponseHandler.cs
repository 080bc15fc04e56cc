/*
 * Every overload that takes a Window ignores it and forwards to the string-only version. That
 * version joins title and message with Box and writes the line through WriteInColor. The console's
 * color is set even when the lines go to another TextWriter, and it is restored afterwards. The
 * constructor points the three delegate properties at these same writers; a caller can replace
 * them through their setters. IsConnected and IsDisabled are plain flags that nothing in this
 * class reads.
 */
using System;
using System.IO;
using System.Windows;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
    /// <summary>
    /// FeLines' answers on the console: information in green, errors in red. It stands in for the
    /// program's message boxes and file dialogs during a test run, which nobody is there to answer:
    /// each box is written out and answered with its safe choice (OK, No, Cancel); the runner turns
    /// exception and critical boxes into failed steps.
    /// </summary>
    public class ConsoleResponseHandler : IResponseHandler
    {
        /// <summary>
        /// Every line goes to this writer; colors are set on Console, so a writer other than
        /// Console.Out receives plain text.
        /// </summary>
        private readonly TextWriter _output;

        public ConsoleResponseHandler() : this(Console.Out)
        {
        }

        public ConsoleResponseHandler(TextWriter output)
        {
            _output = output;
            // Defaults, so code that calls the delegates without setting them still reaches the
            // console in red.
            ShowExceptionMessage = msg => ShowError(msg);
            // The window is dropped and the title becomes the line's prefix through Box.
            ShowCriticalErrorMessage = (window, msg, title) => ShowError(msg, title);
            ShowCriticalWarningMessage = (window, msg, title) => ShowWarning(msg, title);
        }

        public bool IsConnected { get; set; }

        public bool IsDisabled { get; set; }

        public Action<string> ShowExceptionMessage { get; set; }

        public Func<Window, string, string, MessageBoxResult> ShowCriticalErrorMessage { get; set; }

        public Func<Window, string, string, MessageBoxResult> ShowCriticalWarningMessage { get; set; }

        public void ShowInfo(string message)
        {
            WriteInColor(message, ConsoleColor.Green);
        }

        public void ShowError(string error)
        {
            WriteInColor(error, ConsoleColor.Red);
        }

        public void Write(string message)
        {
            _output.Write(message);
        }

        public void WriteLine(string line)
        {
            _output.WriteLine(line);
        }

        public MessageBoxResult ShowWarning(Window parent, string msg, string title)
        {
            return ShowWarning(msg, title);
        }

        public MessageBoxResult ShowQuestion(Window parent, string msg, string title, MessageBoxButton button)
        {
            return ShowQuestion(msg, title, button);
        }

        public MessageBoxResult ShowError(Window parent, string msg, string title)
        {
            return ShowError(msg, title);
        }

        public MessageBoxResult ShowInfo(Window parent, string msg, string title)
        {
            return ShowInfo(msg, title);
        }

        public MessageBoxResult ShowWarning(string msg, string title)
        {
            WriteInColor(Box(title, msg), ConsoleColor.Yellow);
            return MessageBoxResult.OK;
        }

        public MessageBoxResult ShowQuestion(string msg, string title, MessageBoxButton button)
        {
            WriteInColor(Box(title, msg), ConsoleColor.Yellow);
            // OK gives OK and OKCancel gives Cancel; every other button set, such as YesNo or
            // YesNoCancel, gives No.
            return button == MessageBoxButton.OK ? MessageBoxResult.OK : button == MessageBoxButton.OKCancel ? MessageBoxResult.Cancel : MessageBoxResult.No;
        }

        public MessageBoxResult ShowError(string msg, string title)
        {
            ShowError(Box(title, msg));
            return MessageBoxResult.OK;
        }

        public MessageBoxResult ShowInfo(string msg, string title)
        {
            ShowInfo(Box(title, msg));
            return MessageBoxResult.OK;
        }

        /// <summary>The cancel button's index: nobody picks another.</summary>
        public int ShowQuestionWithOptions(Window parent, string prompt, string title, MessageBoxImage imageName, CheckBoxData[] checkBoxesData, string[] buttons, string defaultButtonIdx, string cancelButtonIdx)
        {
            WriteInColor(Box(title, prompt), ConsoleColor.Yellow);
            int index;
            // A cancel index of "2" returns 2; null or non-numeric text returns -1.
            return int.TryParse(cancelButtonIdx, out index) ? index : -1;
        }

        public MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption, MessageBoxImage imageName)
        {
            return ShowInfo(message, caption);
        }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.CommonDialog dialog)
        {
            // Prints the dialog's type name, for example OpenFileDialog, and answers Cancel, so
            // callers see that no choice was made.
            WriteLine("Dialog cancelled: " + dialog.GetType().Name);
            return System.Windows.Forms.DialogResult.Cancel;
        }

        public bool? ShowDialog(Microsoft.Win32.CommonDialog dialog)
        {
            WriteLine("Dialog cancelled: " + dialog.GetType().Name);
            // False is the cancel answer of the WPF dialogs.
            return false;
        }

        private static string Box(string title, string msg)
        {
            // Box("Save", "Done") gives "Save: Done"; a null or empty title leaves the message
            // alone.
            return string.IsNullOrEmpty(title) ? msg : title + ": " + msg;
        }

        private void WriteInColor(string text, ConsoleColor color)
        {
            var previous = Console.ForegroundColor;
            // The finally block puts the old color back even if the writer throws, so later output
            // is not left colored.
            try
            {
                Console.ForegroundColor = color;
                _output.WriteLine(text);
            }
            finally
            {
                Console.ForegroundColor = previous;
            }
        }
    }
}
