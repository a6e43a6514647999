/*
 * Items control that wraps each item in a FloatGroupItem container and reuses the
 * DockGroupItemsControl style key, so it takes that control's styles.
 */
using System;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public class FloatGroupItemsControl : DockGroupItemsControl {
	protected override Type StyleKeyOverride => typeof(DockGroupItemsControl);
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		return NeedsContainer<FloatGroupItem>(item, out recycleKey);
	}
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		return new FloatGroupItem();
	}
}
