/*
 * A tree list column that adds nothing to ColumnBase beyond a public parameterless constructor.
 */
using Avalonia.Media;
using Avalonia.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.Common.Contracts;

namespace Zenlavo.AvaloniaUI.Controls.TreeList;

public class TreeListColumn : ColumnBase {
    public TreeListColumn() { }
}
