/*
 * Shows an MxMessageBox in its own window and reports the button the user picked as a
 * MessageBoxResult. The constructor builds the message box with a command that sends button
 * presses back to the window. ShowMessageBoxAsync applies the configuration, then shows the window
 * modally if it finds an owner and modelessly if not. It stores a close callback that completes
 * the returned task with the current result once the window has closed. ShowMessageBox blocks its
 * caller by running a nested dispatcher loop until that task finishes.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using System.Windows.Input;
using System.Threading.Tasks;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Internal;

public partial class MessageWindow : MxWindow {
	public static readonly DirectProperty<MessageWindow, MessageBoxResult> MessageBoxResultProperty =
		AvaloniaProperty.RegisterDirect<MessageWindow, MessageBoxResult>(nameof(MessageBoxResult),
			o => o.MessageBoxResult, unsetValue: MessageBoxResult.None, defaultBindingMode: Avalonia.Data.BindingMode.OneWay);

	private readonly Locker closeLocker = new Locker();
	private Action closeAction;
	private MessageBoxResult mMessageBoxResult;

	public MessageWindow() {
#pragma warning disable AVALONIA1001
		SystemDecorations GetDefaultSystemDecorations() {
			if(OperatingSystem.IsLinux()) {
				// On Linux the window gets border-only decorations, unless X11 forwarding is
				// detected, in which case it gets full decorations.
				return NativeHelper.IsX11Forwarding ? SystemDecorations.Full : SystemDecorations.BorderOnly;
			}
			return SystemDecorations.Full;
		}
		SetCurrentValue(SystemDecorationsProperty, GetDefaultSystemDecorations());
		SetCurrentValue(ExtendClientAreaTitleBarHeightHintProperty, 1.0);
#pragma warning restore AVALONIA1001
		MessageBox = new MxMessageBox() {
			Window = this,
			Command = new MessageWindowButtonCommand(this),
		};
		InitializeComponent();
	}

#nullable enable
	public MessageBoxResult MessageBoxResult {
		get => mMessageBoxResult;
		private set => SetAndRaise(MessageBoxResultProperty, ref mMessageBoxResult, value);
	}
#nullable disable

	internal MxMessageBox MessageBox { get; }

	public Task<MessageBoxResult> ShowMessageBoxAsync() {
		// If neither the message box nor the window manager supplies an owner, the window is shown
		// without an owner and without an icon.
		Window owner = MessageBox.Owner ?? WindowManager.Default.ActiveWindow;
		ShowInTaskbar = ShouldShowInTaskbar();
		Icon = owner?.Icon;
		MessageBox.Configure?.Invoke(MessageBox);
		// The &= can only turn AllowClose off. For AbortRetryIgnore and YesNo, Escape and
		// title-bar closing are disabled, while button presses still close the window through
		// ForceClose.
		MessageBox.AllowClose &= CanCloseOnEscape(MessageBox.Buttons);
		DataContext = MessageBox;
		if(owner is not null) {
			return ShowWindowDialogAsync(owner);
		}
		return ShowWindowAsync();
	}

	public MessageBoxResult ShowMessageBox() {
		using var cts = new System.Threading.CancellationTokenSource();
		var task = ShowMessageBoxAsync();
		// The continuation runs on the UI context and cancels the token, which ends MainLoop. By
		// then the task is complete, so task.Result returns without waiting.
		task.ContinueWith(t => cts.Cancel(), TaskScheduler.FromCurrentSynchronizationContext());
		Dispatcher.UIThread.MainLoop(cts.Token);
		return task.Result;
	}

	internal void ForceClose() {
		using(closeLocker.Lock()) {
			Close();
		}
	}

	protected override void OnOpened(System.EventArgs e) {
		base.OnOpened(e);
		MessageBox.OpenedCallback?.Invoke(this);
	}

	protected override void OnClosing(WindowClosingEventArgs e) {
		base.OnClosing(e);
		// A close is vetoed when AllowClose is false, unless closeLocker evaluates true;
		// ForceClose wraps Close in a lock on it.
		if(!MessageBox.AllowClose && !closeLocker) {
			e.Cancel = true;
		}
	}

	protected override void OnClosed(System.EventArgs e) {
		base.OnClosed(e);
		// closeAction stays null until ShowWindowAsync or ShowWindowDialogAsync has run.
		// TrySetResult ignores any completion after the first.
		closeAction?.Invoke();
	}
	
	protected override void OnKeyDown(KeyEventArgs e) {
		base.OnKeyDown(e);
		if (PlatformSettings?.HotkeyConfiguration?.Copy is { } gestures) {
			if (gestures.Any(g => g.Matches(e))) {
				string selected = PartMessageWindowPresenter.SelectedText;
				// Selected text takes priority. With nothing selected, the copy falls back to
				// ClipboardText, or to the generated summary when that is null.
				Clipboard?.SetTextAsync(string.IsNullOrEmpty(selected)
					? MessageBox.ClipboardText ?? GetClipboardText()
					: selected);
			}
		}
	}

	private static bool CanCloseOnEscape(MessageBoxButtons buttons) {
		return buttons != MessageBoxButtons.AbortRetryIgnore && buttons != MessageBoxButtons.YesNo;
	}

	private string GetClipboardText() {
		string buttons = string.Join(" ", MessageBoxExtensions.ToMessageBoxResult(MessageBox.Buttons).Select(MxMessageBox.GetButtonContent));
		const string delimiter = "---------------------------";
		// For a box titled "T" with text "M" and OK/Cancel buttons, this gives five lines:
		// delimiter, T, delimiter, M, delimiter, then the two button captions, then a closing
		// delimiter.
		return $"{delimiter}{Environment.NewLine}{MessageBox.Title}{Environment.NewLine}{delimiter}{Environment.NewLine}{MessageBox.Text}{Environment.NewLine}{delimiter}{Environment.NewLine}{buttons}{Environment.NewLine}{delimiter}";
	}

	private Task<MessageBoxResult> ShowWindowAsync() {
		var tcs = new TaskCompletionSource<MessageBoxResult>();
		closeAction = () => tcs.TrySetResult(MessageBoxResult);
		Show();
		return tcs.Task;
	}

	private Task<MessageBoxResult> ShowWindowDialogAsync(Window owner) {
		var tcs = new TaskCompletionSource<MessageBoxResult>();
		closeAction = () => tcs.TrySetResult(MessageBoxResult);
		ShowDialog(owner);
		return tcs.Task;
	}

	private static bool ShouldShowInTaskbar() {
		// The window appears in the taskbar only under a classic desktop lifetime, and only when
		// no open window is already shown there.
		return (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime app)
			&& !app.Windows.Any(w => w.ShowInTaskbar);
	}

	private void OnButtonCommand(object parameter) {
		// Any parameter that is not a MessageBoxResult is recorded as 0.
		MessageBoxResult = parameter is MessageBoxResult ? (MessageBoxResult)parameter : 0;
		ForceClose();
	}

	private sealed class MessageWindowButtonCommand : ICommand {
		private MessageWindow window;

		public MessageWindowButtonCommand(MessageWindow win) {
			this.window = win;
		}

		public bool CanExecute(object parameter) {
			return true;
		}

		public void Execute(object parameter) {
			window.OnButtonCommand(parameter);
		}

		public event EventHandler CanExecuteChanged;
	}
}
