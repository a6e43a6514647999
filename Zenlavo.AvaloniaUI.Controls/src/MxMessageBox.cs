/*
 * Static entry points build a MessageWindow, fill the MxMessageBox instance it exposes with owner,
 * text, title, buttons, icon, default button and configure callback, then show it either blocking,
 * returning the chosen result, or as a Task. The overloads taking only a callback leave every
 * property at its declared default and store just the callback in Configure. GetButtonContent maps
 * a result value to its caption string from Common.MessageBox.MessageWindow.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Internal;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls {

	public class MxMessageBox {
		internal MxMessageBox() { }
		public static MessageBoxResult Show(Window owner, string text,
			string title = null,
			MessageBoxButtons buttons = MessageBoxButtons.OK,
			MessageBoxIcon icon = MessageBoxIcon.None,
			MessageBoxResult defaultButton = MessageBoxResult.None,
			Action<MxMessageBox> configure = null) {
			return ShowCore(CreateMessageWindow(owner, text, title, buttons, icon, defaultButton, configure));
		}
		/// <summary>
		/// Only Configure is set, so the declared defaults apply: Buttons OK, ButtonAlignment
		/// Right, AllowClose true, and Owner, Text and Title null.
		/// </summary>
		public static MessageBoxResult Show(Action<MxMessageBox> configure) {
			return ShowCore(CreateMessageWindow(configure));
		}
		public static Task<MessageBoxResult> ShowAsync(Window owner, string text,
			string title = null,
			MessageBoxButtons buttons = MessageBoxButtons.OK,
			MessageBoxIcon icon = MessageBoxIcon.None,
			MessageBoxResult defaultButton = MessageBoxResult.None,
			Action<MxMessageBox> configure = null) {
			return ShowCoreAsync(CreateMessageWindow(owner, text, title, buttons, icon, defaultButton, configure));
		}
		public static Task<MessageBoxResult> ShowAsync(Action<MxMessageBox> configure) {
			return ShowCoreAsync(CreateMessageWindow(configure));
		}
		/// <summary>
		/// Set only by the full-parameter Show and ShowAsync overloads; the private setter stops
		/// outside code from changing it.
		/// </summary>
		public Window Owner { get; private set; }
		public Window Window { get; internal set; }
		public MessageBoxButtons Buttons { get; set; } = MessageBoxButtons.OK;
		public HorizontalAlignment ButtonAlignment { get; set; } = HorizontalAlignment.Right;
		public string Title { get; set; }
		public string Text { get; set; }
		public MessageBoxIcon Icon { get; set; }
		public MessageBoxResult DefaultButton { get; set; }
		public string ClipboardText { get; set; }
		public bool AllowClose { get; set; } = true;
		internal Action<Avalonia.Controls.Window> OpenedCallback { get; set; }
		internal Action<MxMessageBox> Configure { get; private set; }
		internal ICommand Command { get; set; }
		/// <summary>
		/// Returns null for None and for any value outside the seven listed, so those values get no
		/// caption.
		/// </summary>
		internal static string GetButtonContent(MessageBoxResult messageBoxResult) {
			switch(messageBoxResult) {
				case MessageBoxResult.OK:
					return Common.MessageBox.MessageWindow.Ok;
				case MessageBoxResult.Cancel:
					return Common.MessageBox.MessageWindow.Cancel;
				case MessageBoxResult.Yes:
					return Common.MessageBox.MessageWindow.Yes;
				case MessageBoxResult.No:
					return Common.MessageBox.MessageWindow.No;
				case MessageBoxResult.Abort:
					return Common.MessageBox.MessageWindow.Abort;
				case MessageBoxResult.Retry:
					return Common.MessageBox.MessageWindow.Retry;
				case MessageBoxResult.Ignore:
					return Common.MessageBox.MessageWindow.Ignore;
				default: return null;
			}
		}
		/// <summary>
		/// Both helpers only forward to the window: ShowCore returns the result synchronously,
		/// while ShowCoreAsync returns the pending task.
		/// </summary>
		static MessageBoxResult ShowCore(MessageWindow win) {
			return win.ShowMessageBox();
		}
		static Task<MessageBoxResult> ShowCoreAsync(MessageWindow win) {
			return win.ShowMessageBoxAsync();
		}
		/// <summary>
		/// Configure is stored here, not called, so these assignments are the only values placed on
		/// the instance by this method.
		/// </summary>
		static MessageWindow CreateMessageWindow(Window owner, string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxResult defaultButton, Action<MxMessageBox> configure) {
			var win = new MessageWindow();
			var messageBox = win.MessageBox;
			messageBox.Owner = owner;
			messageBox.Buttons = buttons;
			messageBox.Icon = icon;
			messageBox.Text = text;
			messageBox.Title = title;
			messageBox.DefaultButton = defaultButton;
			messageBox.Configure = configure;
			return win;
		}
		/// <summary>
		/// The nested initializer does not replace MessageBox; it sets Configure on the instance
		/// the window already holds, so MessageBox must be non-null after construction.
		/// </summary>
		static MessageWindow CreateMessageWindow(Action<MxMessageBox> configure) {
			return new MessageWindow() {
				MessageBox = { Configure = configure }
			};
		}
	}
}
