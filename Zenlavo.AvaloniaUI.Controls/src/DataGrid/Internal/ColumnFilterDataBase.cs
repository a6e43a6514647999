/*
 * Abstract base for a column's filter popup. It holds the column, reaches the grid through the
 * column, and defines the hooks that create, open and apply the popup editor.
 */
using Zenlavo.Common.Contracts.Internal.Mvvm;

using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;

using System.Collections.Immutable;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Localization;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;

public abstract class ColumnFilterDataBase : ViewModelBase {
	protected internal abstract PopupEditor CreateFilterPopupControl();
	public abstract void OnPopupOpening(PopupEditor columnFilterPopup);
	protected abstract void OnPopupClosedCore(PopupEditor columnFilterPopup);
	public ColumnFilterDataBase(ColumnBase column) {
		this.Column = column;
	}
	public ColumnBase Column { get; }
	/// <summary>
	/// Null whenever the column reports no owning control, so derived classes have to guard or
	/// assert before using it.
	/// </summary>
	protected DataControlBase? DataControl { get => Column.DataControl; }
	public virtual void OnPopupClosed(PopupEditor columnFilterPopup, ClosePopupEventArgs? e) {
		// Closing with no event arguments or with Cancel skips OnPopupClosedCore, so the filter is
		// applied only by a non-cancel close.
		if(e == null || e.CloseMode == PopupCloseMode.Cancel)
			return;
		OnPopupClosedCore(columnFilterPopup);
	}
}
