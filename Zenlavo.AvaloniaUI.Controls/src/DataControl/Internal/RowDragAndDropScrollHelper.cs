/*
 * Scrolls the data control's ScrollViewer by one unit per Update while a dragged row is near the
 * top or bottom of its presenter.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
public class RowDragAndDropScrollHelper {
	const double DefaultScrollingOffset = 10;
	protected RowDragAndDropController Controller { get; }
	protected ScrollViewer ScrollViewer { get { return Controller.DataControl.ScrollViewer; } }
	/// <summary>
	/// At 20 or less, the two 10-unit edge zones would leave no middle area.
	/// </summary>
	bool CanAutoScroll { get { return ScrollViewer.Bounds.Height > 20.0; } }
	public RowDragAndDropScrollHelper(RowDragAndDropController controller) {
		Controller = controller;
	}
	public void Update(DragEventArgs e) {
		if(!CanAutoScroll)
			return;
		// Measured against the presenter, so the zones are its top and bottom 10 units.
		Point point = e.GetPosition(ScrollViewer.Presenter);
		if(point.Y < DefaultScrollingOffset) {
			Scroll(-1.0);
			return;
		}
		if(point.Y > ScrollViewer.Presenter.Bounds.Height - DefaultScrollingOffset) {
			Scroll(1.0);
		}
	}
	void Scroll(double delta) {
		ScrollViewer.Offset += new Vector(0.0, delta);
	}
}
