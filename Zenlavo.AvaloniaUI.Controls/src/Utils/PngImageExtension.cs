/*
 * Markup extension that resolves its Uri to a bitmap through ImageLoader, or to null.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
	public class PngImageExtension : BaseImageExtension {
		public override object ProvideValue(IServiceProvider serviceProvider) {
			return ImageLoader.LoadImage(Uri);
		}
	}
}
