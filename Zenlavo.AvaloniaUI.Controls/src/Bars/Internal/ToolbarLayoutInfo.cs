/*
 * Layout record that a ToolbarContainerLayoutPanel keeps for each toolbar. It copies row, column
 * and position from the toolbar, stores measured size and location, arranges the toolbar and
 * writes the values back through ApplyInfo. Row comes from the assigned RowInfo when there is one.
 * Primary-axis values follow the panel's orientation through OrientationHelper.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;
public class ToolbarLayoutInfo {
	ToolbarLayoutRowInfo rowInfo;
	int row;
	/// <summary>
	/// Registers itself on the toolbar. Stretched or floating toolbars start at Position 0 instead
	/// of the toolbar's Position. The panel must not be null, since its orientation is read here.
	/// </summary>
	public ToolbarLayoutInfo(Toolbar toolbar, ToolbarContainerLayoutPanel panel) {
		Toolbar = toolbar;
		if(Toolbar != null) {
			Toolbar.LayoutInfo = this;
			OriginalRow = Toolbar.Row;
			Row = Toolbar.Row;
			Column = Toolbar.Column;
			Position = Toolbar.StretchToolbar || Toolbar.DockType == MxToolbarDockType.Floating ? 0 : Toolbar.Position;
		}
		OwnerPanel = panel;
		Orientation = OrientationHelper.Create(panel.IsVertical);
	}
	public ToolbarContainerLayoutPanel OwnerPanel { get; private set; }
	public ToolbarLayoutRowInfo RowInfo {
		get { return rowInfo; }
		set {
			if(RowInfo == value)
				return;
			ToolbarLayoutRowInfo old = RowInfo;
			rowInfo = value;
			OnRowInfoChanged(old);
		}
	}
	/// <summary>
	/// Only detaches from the previous row, removing this entry and renormalizing that row's
	/// columns. Joining the new row's list is left to the caller.
	/// </summary>
	protected virtual void OnRowInfoChanged(ToolbarLayoutRowInfo prev) {
		if(prev != null) {
			prev.Toolbars.Remove(this);
			prev.NormalizeColumns();
		}
	}
	public Toolbar Toolbar { get; private set; }
	public int OriginalRow { get; set; }
	/// <summary>
	/// The stored row is only a fallback; once RowInfo is set, the row info's Row wins.
	/// </summary>
	public int Row {
		get { return RowInfo != null ? RowInfo.Row : row; }
		set { row = value; }
	}
	public int Column { get; set; }
	public int Position { get; set; }
	public bool AllowShrink {
		get { return Toolbar == null || Toolbar.AllowShrinkToolbar; }
	}
	public bool StretchToolbar {
		get {
			if(Toolbar == null)
				return false;
			// Any non-default display mode, such as main menu or status bar, stretches.
			return Toolbar.DisplayMode != ToolbarDisplayMode.Default || Toolbar.StretchToolbar;
		}
	}
	public Point Location { get; set; }
	public Size Size { get; set; }
	public Size MinSize { get; set; }
	public Rect Bounds { get { return Toolbar != null ? Toolbar.Bounds : new Rect(); } }
	protected OrientationHelper Orientation { get; set; }
	/// <summary>
	/// Near, Far and Middle read the toolbar's current Bounds, not the stored Location and Size.
	/// </summary>
	public double Near {
		get {
			if(Toolbar == null)
				return 0;
			return Orientation.PrimaryNear(Toolbar.Bounds);
		}
	}
	public double Far {
		get {
			if(Toolbar == null)
				return 0;
			return Orientation.PrimaryFar(Toolbar.Bounds);
		}
	}
	public double Middle {
		get {
			if(Toolbar == null)
				return 0;
			// Near 100 with a primary size of 40 gives 120.
			return Orientation.PrimaryNear(Toolbar.Bounds) + Orientation.Primary(Toolbar.Bounds.Size) / 2;
		}
	}
	public double PrimarySize {
		get { return Orientation.Primary(Size); }
	}
	public double PrimaryCoor {
		get { return Orientation.Primary(Location); }
	}
	public bool IsMainMenu {
		get { return Toolbar != null && Toolbar.DisplayMode == ToolbarDisplayMode.MainMenu; }
	}
	public bool IsStatusBar {
		get { return Toolbar != null && Toolbar.DisplayMode == ToolbarDisplayMode.StatusBar; }
	}
	/// <summary>
	/// Main menus sort first and status bars last, and two of a kind are equal. The rest order by
	/// row, then column: (1,2) against (1,3) gives -1. A null argument sorts before this.
	/// </summary>
	public int Compare(ToolbarLayoutInfo info) {
		if(info == null) return 1;
		if(IsMainMenu) {
			if(!info.IsMainMenu) return -1;
			return 0;
		}
		else {
			if(info.IsMainMenu) return 1;
		}
		if(IsStatusBar) {
			if(!info.IsStatusBar) return 1;
			return 0;
		}
		else {
			if(info.IsStatusBar) return -1;
		}
		if(Row == info.Row) {
			if(Column == info.Column) return 0;
			if(Column <= info.Column) return -1;
			return 1;
		}
		if(Row <= info.Row) return -1;
		return 1;
	}
	public Size Measure(Size rowAvailSize) {
		if(Toolbar == null) {
			Size = new Size();
			return Size;
		}
		// Measured with the row's available size, and DesiredSize is cached in Size.
		Toolbar.Measure(rowAvailSize);
		Size = Toolbar.DesiredSize;
		return Size;
	}
	public void Arrange(Size finalSize) {
		if(Toolbar == null) return;
		if(StretchToolbar) {
			Toolbar.Arrange(GetStretchedBounds(finalSize));
		}
		else {
			Toolbar.Arrange(GetSimpleBounds());
		}
	}
	/// <summary>
	/// Takes the full final size along the primary axis. The cross-axis size is the row's thickness
	/// when in a row, otherwise the toolbar's own size.
	/// </summary>
	protected Rect GetStretchedBounds(Size finalSize) {
		if(RowInfo == null) {
			if(OwnerPanel.IsVertical) {
				return new Rect(Location, new Size(Size.Width, finalSize.Height));
			}
			return new Rect(Location, new Size(finalSize.Width, Size.Height));
		}
		if(OwnerPanel.IsVertical) {
			return new Rect(Location, new Size(RowInfo.Size.Width, finalSize.Height));
		}
		return new Rect(Location, new Size(finalSize.Width, RowInfo.Size.Height));
	}
	/// <summary>
	/// Keeps its own primary-axis size but takes the row's thickness across it, so toolbars in one
	/// row line up.
	/// </summary>
	protected Rect GetSimpleBounds() {
		if(RowInfo == null) {
			if(OwnerPanel.IsVertical) {
				return new Rect(Location, Size);
			}
			return new Rect(Location, Size);
		}
		if(OwnerPanel.IsVertical) {
			return new Rect(Location, new Size(RowInfo.Size.Width, Size.Height));
		}
		return new Rect(Location, new Size(Size.Width, RowInfo.Size.Height));
	}
	/// <summary>
	/// Copies the possibly rearranged Row, Column and Position back to the toolbar.
	/// </summary>
	public void ApplyInfo() {
		if(Toolbar == null) return;
		Toolbar.Row = Row;
		Toolbar.Column = Column;
		Toolbar.Position = Position;
	}
	public override string ToString() {
		return string.Format("{0} ({1},{2},{3})", Toolbar?.Name, Row, Column, Position);
	}
}
