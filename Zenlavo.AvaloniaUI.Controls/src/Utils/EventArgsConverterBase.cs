/*
 * Lets an event-args converter be written as a XAML markup extension: ProvideValue returns the
 * instance itself, and the interface call forwards to the subclass's Convert.
 */
using System;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
	public abstract class EventArgsConverterBase : MarkupExtension, IEventArgsConverter {
		protected abstract object Convert(Interactive sender, object eventArgs);
		public override object ProvideValue(IServiceProvider serviceProvider) {
			return this;
		}
		object IEventArgsConverter.Convert(Interactive sender, object eventArgs) { 
			return Convert(sender, eventArgs);
		}
	}
}
