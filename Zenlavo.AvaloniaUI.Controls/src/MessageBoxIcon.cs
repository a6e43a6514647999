namespace Zenlavo.AvaloniaUI.Controls {
	/// <summary>
	/// Icon of a message box. Error/Hand/Stop, Warning/Exclamation and Information/Asterisk are one value
	/// each (the presenter's icon keys name every spelling).
	/// </summary>
	public enum MessageBoxIcon {
		None = 0,
		Error = 16,
		Hand = Error,
		Stop = Error,
		Question = 32,
		Warning = 48,
		Exclamation = Warning,
		Information = 64,
		Asterisk = Information,
	}
}
