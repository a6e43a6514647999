namespace Zenlavo.AvaloniaUI.Controls {
	/// <summary>
	/// The button a message box was closed with; None when closed otherwise. OK and Ok are one value.
	/// </summary>
	public enum MessageBoxResult {
		None = 0,
		OK = 1,
		Ok = OK,
		Cancel = 2,
		Abort = 3,
		Retry = 4,
		Ignore = 5,
		Yes = 6,
		No = 7,
	}
}
