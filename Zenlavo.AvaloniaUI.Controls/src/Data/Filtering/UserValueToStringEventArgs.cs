using System;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	/// <summary>
	/// Raised for a literal value the filter language has no form for; a handler sets Tag and Data
	/// (written as "##tag#data#") and Handled.
	/// </summary>
	public class UserValueToStringEventArgs : EventArgs {
		public UserValueToStringEventArgs(object value) {
			Value = value;
		}
		public object Value { get; }
		public string Tag { get; set; }
		public string Data { get; set; }
		public bool Handled { get; set; }
	}
}
