/*
 * Shows a message box in its own window and reports which button closed it. ShowMessageBoxAsync
 * picks an owner (the box's own or the active window), runs the box's Configure callback, then
 * opens a modal dialog or a plain window. The returned task is completed by closeAction when the
 * window closes, carrying MessageBoxResult. Button clicks go through a private command that stores
 * the result and force-closes, which gets past the AllowClose check in OnClosing. ShowMessageBox
 * blocks by running a nested dispatcher loop until that task is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Converters;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public partial class MessageWindow : MxWindow {
        public static readonly DirectProperty<MessageWindow, MessageBoxResult> MessageBoxResultProperty =
            AvaloniaProperty.RegisterDirect<MessageWindow, MessageBoxResult>(nameof(MessageBoxResult),
                o => o.MessageBoxResult);

		private readonly Locker closeLocker = new();

		private Action closeAction;

		private MessageBoxResult mMessageBoxResult;

		public MessageWindow() {
			// On Linux with X11 forwarding the window gets full decorations; in every other case
			// it gets a border only.
			WindowDecorations GetDefaultSystemDecorations() {
				if (OperatingSystem.IsLinux()) {
					if (NativeHelper.IsX11Forwarding)
						return WindowDecorations.Full;
					else
						return WindowDecorations.BorderOnly;
				}
				return WindowDecorations.BorderOnly;
			}
			SetCurrentValue(WindowDecorationsProperty, GetDefaultSystemDecorations());
			SetCurrentValue(ExtendClientAreaTitleBarHeightHintProperty, 1d);
			// The command is bound to this window, so every button click ends in OnButtonCommand.
			this.MessageBox = new MxMessageBox() { Window = this, Command = new MessageWindowButtonCommand(this) };
			InitializeComponent();
		}

		public MessageBoxResult MessageBoxResult {
			get => mMessageBoxResult;
			private set => SetAndRaise(MessageBoxResultProperty, ref mMessageBoxResult, value);
		}

		internal MxMessageBox MessageBox { get; }

		public System.Threading.Tasks.Task<MessageBoxResult> ShowMessageBoxAsync() {
			var ownerWindow = MessageBox.Owner ?? Zenlavo.AvaloniaUI.Controls.Utils.WindowManager.Default.ActiveWindow;
			ShowInTaskbar = ShouldShowInTaskbar();
			Icon = ownerWindow?.Icon;
			MessageBox.Configure?.Invoke(MessageBox);
			// AllowClose stays true only if the box allowed it and the buttons are not YesNo or
			// AbortRetryIgnore. For example, YesNo forces false, so a button must be used to
			// close.
			MessageBox.AllowClose = MessageBox.AllowClose && CanCloseOnEscape(MessageBox.Buttons);
			DataContext = MessageBox;
			if (ownerWindow != null)
				return ShowWindowDialogAsync(ownerWindow);
			else
				return ShowWindowAsync();
		}

		public MessageBoxResult ShowMessageBox() {
			// The continuation cancels this token once the task finishes, which ends the nested
			// MainLoop. FromCurrentSynchronizationContext needs a synchronization context on the
			// calling thread.
			using var cts = new CancellationTokenSource();
            var t = ShowMessageBoxAsync();
            t.ContinueWith(t =>
            {
                cts.Cancel();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            Dispatcher.UIThread.MainLoop(cts.Token);
            // The task has already completed when the loop exits, so reading Result does not block
            // here.
            return t.Result;
        }

        internal void ForceClose() {
			// While the lock is held, OnClosing sees closeLocker as set and lets the close through
			// even when AllowClose is false.
			using(closeLocker.Lock())
				Close();
		}

		protected override void OnOpened(EventArgs e) {
			base.OnOpened(e);
			this.MessageBox.OpenedCallback?.Invoke(this);
		}
		protected override void OnClosing(WindowClosingEventArgs e) {
			base.OnClosing(e);
			// Any close not forced through ForceClose is cancelled when the box disallows closing.
			if(!this.MessageBox.AllowClose && !closeLocker) {
				e.Cancel = true;
			}
		}
		protected override void OnClosed(EventArgs e) {
			base.OnClosed(e);
			// Completes the task handed out by ShowWindowAsync or ShowWindowDialogAsync.
			this.closeAction?.Invoke();
		}

		private static bool CanCloseOnEscape(MessageBoxButtons buttons) {
			return (buttons != MessageBoxButtons.YesNo) && (buttons != MessageBoxButtons.AbortRetryIgnore);
		}

		private string GetClipboardText() {
			// The button captions come from the results of the current button set, joined with
			// spaces.
			var buttonText = string.Join(" ", MessageBoxExtensions.ToMessageBoxResult(MessageBox.Buttons).Select(MxMessageBox.GetButtonContent));
			return 
$"{"---------------------------"}{Environment.NewLine}{MessageBox.Title}{Environment.NewLine}{"---------------------------"}{Environment.NewLine}{MessageBox.Text}{Environment.NewLine}{"---------------------------"}{Environment.NewLine}{buttonText}{Environment.NewLine}{"---------------------------"}";
		}

		private System.Threading.Tasks.Task<MessageBoxResult> ShowWindowAsync() {
			var tcs = new TaskCompletionSource<MessageBoxResult>();
			// TrySetResult does not throw if the close callback ever runs a second time.
			closeAction = () => {
				tcs.TrySetResult(MessageBoxResult);
			};
			Show();
			return tcs.Task;
		}
		private System.Threading.Tasks.Task<MessageBoxResult> ShowWindowDialogAsync(Window owner) {
			var tcs = new TaskCompletionSource<MessageBoxResult>();
			closeAction = () => {
				tcs.TrySetResult(MessageBoxResult);
			};
			ShowDialog(owner);
			return tcs.Task;
		}

		private static bool ShouldShowInTaskbar() {
			// The box appears in the taskbar only when no open desktop window does, so it stays
			// reachable. Other lifetimes get false.
			if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime) {
				if (!lifetime.Windows.Any(w => w.ShowInTaskbar))
					return true;
			}
			return false;
		}

		private void OnButtonCommand(object parameter) {
			// A parameter that is not a MessageBoxResult stores 0.
			MessageBoxResult = parameter is MessageBoxResult ? (MessageBoxResult)parameter : 0;
			ForceClose();
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			var hotkeyConfig = Application.Current?.PlatformSettings?.HotkeyConfiguration;
			bool IsCopy(List<KeyGesture> gestures) => gestures.Any(g => g.Matches(e));
			if (hotkeyConfig != null && IsCopy(hotkeyConfig.Copy)) {
				var selectedText = PartMessageWindowPresenter.SelectedText;
				// The text to copy is the selected text first, then the box's ClipboardText, then
				// a generated summary.
				Clipboard?.SetTextAsync(!string.IsNullOrEmpty(selectedText) ? selectedText : MessageBox.ClipboardText ?? GetClipboardText());
			}
		}

		private sealed class MessageWindowButtonCommand : ICommand {
			private MessageWindow window;
			public MessageWindowButtonCommand(MessageWindow win) {
				window = win;
			}
			/// <summary>
			/// The command is always executable, so CanExecuteChanged is never raised.
			/// </summary>
			public bool CanExecute(object parameter) { return true; }
#pragma warning disable 0067
			public event EventHandler CanExecuteChanged;
#pragma warning restore 0067
			public void Execute(object parameter) { window.OnButtonCommand(parameter); }
		}
	}
}
