/*
 * Shows standard WPF message boxes and option dialogs through one service, returning the clicked
 * result. IsDisabled suppresses only the parent-window warning, parent-window question and OK
 * dialog overloads, which then return None without showing anything; error, info, parentless and
 * option dialogs are always shown. Both question overloads use the warning icon, and info boxes
 * use no icon.
 */
using System;
using System.Windows;
using Valbeza.Wpf;

namespace Spirit.MessageBoxes
{
	public class MessageBoxManager : Valbeza.Wpf.IMessageBoxManager, Valbeza.Services.IService
	{
		/// <summary>
		/// When true, the gated methods return MessageBoxResult.None immediately, so callers must
		/// handle None as a possible answer.
		/// </summary>
		public bool IsDisabled { get; set; }

		private MessageBoxResult Show(Window window, string format, string title, MessageBoxButton button, MessageBoxImage icon)
		{
			return MessageBox.Show(window, format, title, button, icon);
		}

		private MessageBoxResult Show(Window window, string format, string title, MessageBoxImage icon)
		{
			return MessageBox.Show(window, format, title, MessageBoxButton.OK, icon);
		}

		private MessageBoxResult Show(string format, string title, MessageBoxButton button, MessageBoxImage icon)
		{
			return MessageBox.Show(format, title, button, icon);
		}

		private MessageBoxResult Show(string format, string title, MessageBoxImage icon)
		{
			return MessageBox.Show(format, title, MessageBoxButton.OK, icon);
		}

		public MessageBoxResult ShowWarning(Window parent, string msg, string title)
		{
			if (!IsDisabled)
				return Show(parent, msg, title, MessageBoxImage.Warning);

			return MessageBoxResult.None;
		}

		public MessageBoxResult ShowQuestion(Window parent, string msg, string title, MessageBoxButton button)
		{
			if (!IsDisabled)
				return Show(parent, msg, title, button, MessageBoxImage.Warning);

			return MessageBoxResult.None;
		}

		public MessageBoxResult ShowError(Window parent, string msg, string title)
		{
			return Show(parent, msg, title, MessageBoxImage.Error);
		}

		public MessageBoxResult ShowInfo(Window parent, string msg, string title)
		{
			return Show(parent, msg,  title, MessageBoxImage.None);
		}

		public MessageBoxResult ShowWarning(string msg, string title)
		{
			return Show(msg, title, MessageBoxImage.Warning);
		}

		public MessageBoxResult ShowQuestion(string msg, string title, MessageBoxButton button)
		{
			return Show(msg, title, button, MessageBoxImage.Warning);
		}

		public MessageBoxResult ShowError(string msg, string title)
		{
			return Show( msg, title, MessageBoxImage.Error);
		}

		public MessageBoxResult ShowInfo(string msg, string title)
		{
			return Show( msg, title, MessageBoxImage.None);
		}

		/// <summary>
		/// Returns the zero-based index of the clicked button in the buttons array, or -1 when the
		/// dialog gave no result.
		/// </summary>
		public int ShowQuestionWithOptions(Window parent, string prompt, string title, MessageBoxImage imageName, CheckBoxData[] checkBoxesData, string[] buttons, string defaultButtonIdx, string cancelButtonIdx)
		{
			return MessageDialogWithOptions.Show(parent, prompt, title, imageName, checkBoxesData, buttons, defaultButtonIdx, cancelButtonIdx);
		}

		public MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption, MessageBoxImage imageName)
		{
			if (!IsDisabled)
			{
				return MessageDialogWithOptions.ShowOkDialog(ownerWindow, message, caption, imageName);
			}
			return MessageBoxResult.None;
		}

		public Action<string> ShowExceptionMessage { get; set; }
		public Func<Window, string, string, MessageBoxResult> ShowCriticalErrorMessage { get; set; }
		public Func<Window, string, string, MessageBoxResult> ShowCriticalWarningMessage { get; set; }
		public bool IsConnected { get; set; }
	}
}
