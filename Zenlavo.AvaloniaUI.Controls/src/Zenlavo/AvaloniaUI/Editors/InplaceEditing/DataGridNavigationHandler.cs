/*
 * Decides which keys a data control keeps for its own cell navigation and editing, using the
 * focused visible row index and focused column. Vertical keys are released only at the first or
 * last row. Horizontal keys and Tab are released only at the very first or very last cell. The
 * element is cast straight to DataControlBase, and First and Last throw when there are no visible
 * columns.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Editors.Navigation;
using Zenlavo.AvaloniaUI.Editors.Navigation.NavigationHandlers;
using Zenlavo.ExtensionMethods.NotNullableReferenceType;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing;

public class DataGridNavigationHandler : IInplaceEditorNavigationHandler {
  public bool NeedsKey(InputElement element, KeyEventArgs e) {
    var dataControlBase = (DataControlBase)element;

    switch (e.Key) {
      case Key.Up:
        return !this.IsFirstRowFocused(dataControlBase);
      case Key.Down:
        return !this.IsLastRowFocused(dataControlBase);
      case Key.Left:
        // Left is kept unless focus sits in both the first column and the first row, so only the
        // top-left cell releases it.
        return !this.IsFirstColumnFocused(dataControlBase) || !this.IsFirstRowFocused(dataControlBase);
      case Key.Right:
        return !this.IsLastColumnFocused(dataControlBase) || !this.IsLastRowFocused(dataControlBase);
      case Key.Tab:
        // Shift+Tab follows the Left rule and plain Tab follows the Right rule.
        return e.KeyModifiers.HasFlag(KeyModifiers.Shift)
          ? !this.IsFirstColumnFocused(dataControlBase) || !this.IsFirstRowFocused(dataControlBase)
          : !this.IsLastColumnFocused(dataControlBase) || !this.IsLastRowFocused(dataControlBase);
      case Key.PageUp:
        return !this.IsFirstRowFocused(dataControlBase);
      case Key.PageDown:
        return !this.IsLastRowFocused(dataControlBase);
      case Key.Enter:
        return true;
      case Key.Escape:
        // Escape is kept only while an editor is open, and F2 only while none is.
        return dataControlBase.ActiveEditor is not null;
      case Key.F2:
        return dataControlBase.ActiveEditor is null;
      default:
        return false;
    }
  }

  bool IsFirstRowFocused(DataControlBase dataControl) => dataControl.FocusedVisibleIndex == 0;

  /// <summary>
  /// With 5 visible rows the last index is 4; with no rows the target is -1, which a real index
  /// never equals.
  /// </summary>
  bool IsLastRowFocused(DataControlBase dataControl) => dataControl.FocusedVisibleIndex == dataControl.VisibleRowCountCore - 1;

  bool IsFirstColumnFocused(DataControlBase dataControl) => dataControl.VisibleColumns.First() == dataControl.FocusedColumnCore;

  bool IsLastColumnFocused(DataControlBase dataControl) =>
    dataControl.VisibleColumns.Last() == dataControl.FocusedColumnCore;
}
