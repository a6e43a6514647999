using System;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	/// <summary>
	/// Raised for a "##tag#data#" literal; a handler that knows the tag sets Value and Handled.
	/// </summary>
	public class UserValueParseEventArgs : EventArgs {
		public UserValueParseEventArgs(string tag, string data) {
			Tag = tag;
			Data = data;
		}
		public string Tag { get; }
		public string Data { get; }
		public object Value { get; set; }
		public bool Handled { get; set; }
	}
}
