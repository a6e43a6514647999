/*
 * Tree-list column type that adds nothing to the shared column base.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList;
public class TreeListColumn : ColumnBase {
}
