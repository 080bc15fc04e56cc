using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Valbeza.Wpf;
using Valbeza.Controls.Core.Dialogs;
using DebugTools = Valbeza.DebugTools;

namespace Spirit.MessageBoxes
{
	/// <summary>
	/// Class defining the message dialog with options.
	/// </summary>
	public partial class MessageDialogWithOptions : MessageDialogBase<int>
	{
	    #region LifeCycle

		/// <summary>
		/// Constructor for the dialog box
		/// </summary>
		/// <param name="ownerWindow"></param>
		/// <param name="caption"></param>
		/// <param name="checkBoxesData"></param>
		private MessageDialogWithOptions(Window ownerWindow, string caption, IEnumerable<CheckBoxData> checkBoxesData)
			:base(ownerWindow,caption)
		{
			// InitializeComponent must run first; the named parts used below are created by it.
			InitializeComponent();

			// With null the panel stays collapsed, as set in the XAML. An empty array makes it
			// visible but empty.
			if (checkBoxesData != null)
			{
				_checkBoxesPanel.Visibility = Visibility.Visible;
				foreach (var checkbox in checkBoxesData)
				{
					_checkBoxesItems.Items.Add(checkbox);
				}
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Show the Message Box dialog
		/// </summary>
		/// <param name="ownerWindow"></param>
		/// <param name="message"></param>
		/// <param name="caption"></param>
		/// <param name="imageName"></param>
		/// <param name="checkBoxesData">Can be either null or an object. 
		/// If Object is null then no checkboxes will be displayed else all the checkboxes in the Items Collection will be displayed.</param>
		/// <param name="buttonsKey">list of buttons to show</param>
		/// <returns>index of the button clicked, or -1 if there is no result</returns>
		/// <param name="defaultButtonKey">The button which will default to click if Enter key is pressed on the keyboard can be null</param>
		/// <param name="cancelButtonKey">The button which will default to click if Escape key is pressed on the keyboard can be null</param>
		public static int Show(Window ownerWindow, string message, string caption, MessageBoxImage imageName, CheckBoxData[] checkBoxesData, string[] buttonsKey, string defaultButtonKey, string cancelButtonKey)
		{
			var messageBoxDialog = new MessageDialogWithOptions(ownerWindow, caption, checkBoxesData);

			// A button's index is its position in buttonsKey, and Show returns that index. For
			// {"Yes", "No"}, clicking No gives 1.
			var index = 0;
			foreach (var button in buttonsKey)
			{
				messageBoxDialog.AddButton(button, index);
				index = index+1;
			}			

			// Default and cancel buttons are matched by key string, not by index.
			messageBoxDialog.SetMessageImageAndButtons(message, imageName, defaultButtonKey, cancelButtonKey);

			messageBoxDialog.ShowDialog();
			// A dialog closed without a result asserts and returns -1.
			if (!DebugTools.AssertNotNull(messageBoxDialog.Result, null).Failed)
			{				
				return messageBoxDialog.Result.Value;
			}
			return -1;
		}

		/// <summary>
		/// Show the Message Box dialog with Ok button only.
		/// </summary>
		/// <param name="ownerWindow"></param>
		/// <param name="message"></param>
		/// <param name="caption"></param>
		/// <param name="imageName"></param>
		public static MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption, MessageBoxImage imageName)
		{
			// "Ok" is both default and cancel, so Enter and Escape both pick it. Any result other
			// than -1 maps to OK.
			var buttons = new[]{"Ok"};
			var result = Show(ownerWindow, message, caption, imageName, null, buttons, "Ok", "Ok");
			return result == -1 ? MessageBoxResult.None : MessageBoxResult.OK;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// The base class reaches the XAML named parts only through these overrides.
		/// </summary>
		protected override TextBlock Message { get { return _message; } }
		protected override Image Image {get { return _image; }}
		protected override ItemsControl Buttons { get { return _buttons; } }
		#endregion
	}
}
