/*
 * Row visual for the grid. Each cell read, edit notification and write first maps the row's visual
 * Index to a data row index through the grid's DataController, then hands the access to the owning
 * DataGridControl.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Core;
using Zenlavo.AvaloniaUI.Controls.Core.Platform;
using Zenlavo.AvaloniaUI.Controls.Data;
using Zenlavo.AvaloniaUI.Controls.Data.Helpers;
using Zenlavo.AvaloniaUI.Controls.Data.Utils;
using Zenlavo.AvaloniaUI.Controls.Data.Validation;
using Zenlavo.AvaloniaUI.Controls.Core.Win;
using Zenlavo.AvaloniaUI.Controls.Core.Utils;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals;

public class DataGridRowControl : DataRowControlBase {
	public new DataGridControl? DataControl {
		// Returns null when the base holds a control that is not a DataGridControl.
		get => base.DataControl as DataGridControl;
		set => base.DataControl = value;
	}
	protected internal override void Initialize(object data, int index) {
		Row = data;
		// DataControl must already be set, because the null-forgiving dereference throws
		// otherwise; Row and Level are assigned before base.Initialize runs.
		Level = DataControl!.GroupCount;
		base.Initialize(data, index);
	}
	protected override void InitCellsPanel() {
		base.InitCellsPanel();
		// Set after base.InitCellsPanel, which sets up CellsPanel.
		CellsPanel.SelfScrolling = false;
	}
	protected override CellControl CreateCellControl() {
		return new CellControl(this);
	}
	/// <summary>
	/// The key is the boxed visual Index.
	/// </summary>
	protected internal override object Key => Index;
	protected internal override object? GetCellValue(ColumnBase column) {
		var rowIndex = DataControl!.DataController.GetRowIndex(Index);
		return DataControl?.GetCellValue(rowIndex, (GridColumn)column);
	}
	protected internal override void OnEditorValueChanged(ColumnBase column, object? value) {
		var rowIndex = DataControl!.DataController.GetRowIndex(Index);
		// The value still stored is passed as the old value and the editor's value as the new one;
		// nothing is written here.
		DataControl?.RaiseCellValueChanging(rowIndex, column, DataControl?.GetCellValue(rowIndex, (GridColumn)column), value);
	}
	protected internal override void SetCellValue(ColumnBase column, object? value) {
		var rowIndex = DataControl!.DataController.GetRowIndex(Index);
		DataControl?.SetCellValue(rowIndex, (GridColumn)column, value);
	}
	protected internal override bool AllowContextMenu => true;
}
