/*
 * Event data holding a SerializablePropertyInfo, set once by an internal constructor, so only this
 * assembly creates it.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
	public sealed class CreateCollectionItemEventArgs : EventArgs {
		public SerializablePropertyInfo PropertyInfo { get; private set; }
		internal CreateCollectionItemEventArgs(SerializablePropertyInfo propertyInfo) {
			PropertyInfo = propertyInfo;
		}
	}
}
