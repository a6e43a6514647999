/*
 * Base for XAML markup extensions that load an image from Uri.
 */
using Avalonia.Markup.Xaml;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
	public abstract class BaseImageExtension : MarkupExtension {
		public Uri Uri { get; set; }
	}
}
