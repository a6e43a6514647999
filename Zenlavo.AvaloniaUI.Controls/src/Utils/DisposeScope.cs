/*
 * Temporarily overrides a value: creating the scope reads the current value through getter and
 * applies the new one, and Dispose writes the saved value back through setter.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
	internal sealed class DisposeScope<T> : IDisposable {
		public static IDisposable Override<TValue>(Func<TValue> getter, Action<TValue> setter, TValue value) {
			return new DisposeScope<TValue>(getter, setter, value);
		}
		readonly T defaultValue;
		readonly Action<T> setter;
		DisposeScope(Func<T> getter, Action<T> setter, T value) {
			defaultValue = getter();
			setter(value);
			this.setter = setter;
		}
		public void Dispose() {
			setter(defaultValue);
		}
	}
}
