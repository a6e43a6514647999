using Zenlavo.AvaloniaUI.Controls.Localization;

namespace Zenlavo.AvaloniaUI.Controls.Common.MessageBox {
	/// <summary>
	/// Button captions of the message box (MxMessageBox.GetButtonContent). OK and Cancel are the
	/// library's shared button texts; the others have no entry there.
	/// </summary>
	public static class MessageWindow {
		public static string Ok => ControlsResources.ButtonContent_Ok;
		public static string Cancel => ControlsResources.ButtonContent_Cancel;
		public static string Yes => "Yes";
		public static string No => "No";
		public static string Abort => "Abort";
		public static string Retry => "Retry";
		public static string Ignore => "Ignore";
	}
}
