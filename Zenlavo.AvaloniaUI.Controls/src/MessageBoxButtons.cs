namespace Zenlavo.AvaloniaUI.Controls {
	/// <summary>
	/// Buttons of MxMessageBox. Both spellings (OK and Ok) are used by callers: one value, two names.
	/// </summary>
	public enum MessageBoxButtons {
		OK = 0,
		Ok = OK,
		OKCancel = 1,
		OkCancel = OKCancel,
		AbortRetryIgnore = 2,
		YesNoCancel = 3,
		YesNo = 4,
		RetryCancel = 5,
	}
}
