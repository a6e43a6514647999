/*
 * A Thumb inside a toolbar that starts dragging that toolbar. On a left-button press it resets the
 * floating drag offset to the default and records the press point relative to the thumb, then
 * calls StartDrag. The owning toolbar is found when the thumb enters the visual tree, so presses
 * before that do nothing.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
namespace Zenlavo.AvaloniaUI.Controls.Bars;
public class ToolbarControlDragThumb : Thumb {
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		base.OnPointerPressed(e);
		if(e.GetCurrentPoint(this).Properties.IsLeftButtonPressed && Toolbar != null) {
			Toolbar.FloatingDragOffset = Toolbar.DefaultFloatingDragOffset;
			Toolbar.DragOffset = e.GetPosition(this);
			Toolbar.StartDrag();
		}
	}
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnAttachedToVisualTree(e);
		Toolbar = MxLayoutHelper.FindParent<Toolbar>(this);
	}
	protected Toolbar? Toolbar { get; set; }
}
