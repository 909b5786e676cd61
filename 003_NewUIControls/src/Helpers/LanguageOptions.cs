/*
 * Holds process-wide UI language settings as static state: a right-to-left flag, a language id,
 * the message box button size and captions, and the list box message texts. Button captions are
 * built lazily on first read. Each list box text falls back to a built-in English string whenever
 * its stored value is null or empty, so callers only need to set the entries they translate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace NewUIControls.Helpers
{
	public class LanguageOptions
	{
		#region VARIABLES

		private static string _currentLanguageId = String.Empty;
		private static bool _isRightToLeft = false;
		/// <summary>
		/// Created on first read of MessageBoxExButtons; assigning null makes the next read rebuild
		/// the English defaults.
		/// </summary>
		private static Dictionary<MessageBoxEx.EMessageButton, string> _messageBoxExButtons;
		/// <summary>
		/// Defaults to 75 by 21 pixels; because the field is static, the setter changes the size
		/// for every caller.
		/// </summary>
		private static Size _messageBoxButtonSize = new Size(75, 21);

		#endregion

		#region PROPERTIES

		public static bool IsRightToLeft
		{
			get { return _isRightToLeft; }
		}

		public static Size MessageBoxButtonSize
		{
			get { return (_messageBoxButtonSize); }
			set { _messageBoxButtonSize = value; }
		}

		public static Dictionary<MessageBoxEx.EMessageButton, string> MessageBoxExButtons
		{
			get
			{
				if (_messageBoxExButtons == null)
				{
					InitializeDefaultMessageBoxExButtons();
				}
				return (_messageBoxExButtons);
			}
			set { _messageBoxExButtons = value; }
		}

		public static String CurrentLanguageId
		{
			get { return _currentLanguageId; }
			set { LanguageOptions._currentLanguageId = value; }
		}

		#endregion

		#region METHODS

		public static void SetRightToLeft(bool isRightToLeft)
		{
			_isRightToLeft = isRightToLeft;
		}

		/// <summary>
		/// Builds a fresh dictionary with one English caption per listed button; Dictionary.Add
		/// throws on a duplicate key, so each button may appear only once.
		/// </summary>
		private static void InitializeDefaultMessageBoxExButtons()
		{
			_messageBoxExButtons = new Dictionary<MessageBoxEx.EMessageButton, string>();
			_messageBoxExButtons.Add(MessageBoxEx.EMessageButton.Ok, "OK");
			_messageBoxExButtons.Add(MessageBoxEx.EMessageButton.Yes, "Yes");
			_messageBoxExButtons.Add(MessageBoxEx.EMessageButton.Abort, "Abort");
			_messageBoxExButtons.Add(MessageBoxEx.EMessageButton.Cancel, "Cancel");
			_messageBoxExButtons.Add(MessageBoxEx.EMessageButton.Ignore, "Ignore");
			_messageBoxExButtons.Add(MessageBoxEx.EMessageButton.No, "No");
			_messageBoxExButtons.Add(MessageBoxEx.EMessageButton.Retry, "Retry");
		}

		#endregion

		#region INNER CLASSES

		/// <summary>
		/// Each getter returns its stored text unless that text is null or empty, in which case it
		/// returns the English default; setting an empty string therefore restores the default.
		/// </summary>
		public static class ListBoxMessages
		{
			#region VARIABLES
			private static String _headerWarning;
			private static String _errorDrawingItemName;
			private static String _messageDraggingNotAllowed;
			private static String _messageCopyFuncNotDesigned;
			#endregion

			#region PROPERTIES

			public static String HeaderWarning
			{
				get { return (String.IsNullOrEmpty(_headerWarning)) ? "Warning message" : _headerWarning; }
				set { _headerWarning = value; }
			}

			public static String ErrorDrawingItemName
			{
				get { return (String.IsNullOrEmpty(_errorDrawingItemName)) ? "Error during drawing name of item." : _errorDrawingItemName; }
				set { _errorDrawingItemName = value; }
			}

			public static String MessageDraggingNotAllowed
			{
				get { return (String.IsNullOrEmpty(_messageDraggingNotAllowed)) ? "Dragging not allowed here." : _messageDraggingNotAllowed; }
				set { _messageDraggingNotAllowed = value; }
			}

			public static String MessageCopyFuncNotDesigned
			{
				get { return (String.IsNullOrEmpty(_messageCopyFuncNotDesigned)) ? "Copy function is not designed for this version of application." : _messageCopyFuncNotDesigned; }
				set { _messageCopyFuncNotDesigned = value; }
			}
			#endregion
		}
		#endregion
		

	}
}
