/*
 * A tree row variant whose cells are created as TreeViewCellControl instances bound to this row.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;

public class TreeViewRowControl : TreeListRowControl {
	protected internal override CellControl CreateCellControl() => new TreeViewCellControl(this);
}
