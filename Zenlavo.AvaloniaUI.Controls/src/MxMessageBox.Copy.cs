/*
 * Builds message box settings and shows them in a MessageWindow. Each Show or ShowAsync overload
 * creates a MessageWindow, fills the MxMessageBox that the window already holds, and passes the
 * window to ShowCore or ShowCoreAsync. Those two return whatever the window's ShowMessageBox or
 * ShowMessageBoxAsync returns. The full overloads copy every argument onto the box. The
 * configure-only overloads set just the callback and leave the other properties at their initial
 * values. GetButtonContent turns a result value into a button label.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Internal;

namespace Zenlavo.AvaloniaUI.Controls {
    public class MxMessageBox {
        public MessageBoxButtons Buttons { get; set; } = MessageBoxButtons.Ok;
        public HorizontalAlignment ButtonAlignment { get; set; } = HorizontalAlignment.Right;
        public bool AllowClose { get; set; } = true;

        /// <summary>
        /// Being internal, the constructor can't be called outside this assembly, so other code
        /// gets instances only through a MessageWindow.
        /// </summary>
        internal MxMessageBox() {
        }

        public Window Owner { get; private set; }

        public Window Window { get; internal set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public MessageBoxIcon Icon { get; set; }

        public MessageBoxResult DefaultButton { get; set; }

        public String ClipboardText { get; set; }
        internal Action<Window> OpenedCallback { get; set; }
        internal Action<MxMessageBox> Configure { get; private set; }
        internal ICommand Command { get; set; }

        /// <summary>
        /// With only owner and text given, the box has an Ok button, no icon, a null title and
        /// DefaultButton None.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string text, string title = null, MessageBoxButtons buttons = MessageBoxButtons.Ok, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxResult defaultButton = MessageBoxResult.None, Action<MxMessageBox> configure = null) {
            var win = CreateMessageWindow(owner, text, title, buttons, icon,
                defaultButton, configure);
            return ShowCore(win);
        }

        /// <summary>
        /// Owner, Text and Title stay null here, and Buttons stays Ok, unless the window or the
        /// stored callback changes them.
        /// </summary>
        public static MessageBoxResult Show(Action<MxMessageBox> configure) {
            var win = CreateMessageWindow(configure);
            return ShowCore(win);
        }

        public static Task<MessageBoxResult> ShowAsync(Window owner, string text, string title = null, MessageBoxButtons buttons = MessageBoxButtons.Ok, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxResult defaultButton = MessageBoxResult.None, Action<MxMessageBox> configure = null) {
            var win = CreateMessageWindow(owner, text, title, buttons, icon,
                defaultButton, configure);
            return ShowCoreAsync(win);
        }

        public static Task<MessageBoxResult> ShowAsync(Action<MxMessageBox> configure) {
            var win = CreateMessageWindow(configure);
            return ShowCoreAsync(win);
        }

        /// <summary>
        /// Each listed result maps to its label in Common.MessageBox.MessageWindow, which is kept
        /// apart from the MessageWindow class used below.
        /// </summary>
        internal static string GetButtonContent(MessageBoxResult messageBoxResult) {
            switch (messageBoxResult) {
                case MessageBoxResult.Ok:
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
            }
            // None or any other unlisted value falls through to here and yields null, so callers
            // must allow for a missing label.
            return null;
        }

        static MessageBoxResult ShowCore(MessageWindow win) {
            return win.ShowMessageBox();
        }

        static Task<MessageBoxResult> ShowCoreAsync(MessageWindow win) {
            return win.ShowMessageBoxAsync();
        }
        static MessageWindow CreateMessageWindow(Window owner, string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxResult defaultButton, Action<MxMessageBox> configure) {
            var win = new MessageWindow();
            var messageBox = win.MessageBox;
            messageBox.Owner = owner;
            messageBox.Buttons = buttons;
            messageBox.Icon = icon;
            messageBox.Text = text;
            messageBox.Title = title;
            messageBox.DefaultButton = defaultButton;
            // The callback is only stored here and is not run, so its edits are not applied before
            // this method returns.
            messageBox.Configure = configure;
            return win;
        }

        static MessageWindow CreateMessageWindow(Action<MxMessageBox> configure) {
            // The nested initializer writes to the MxMessageBox the window already created. If the
            // window left MessageBox null, this would throw a NullReferenceException.
            return new MessageWindow() { MessageBox = { Configure = configure } };
        }
    }
}
