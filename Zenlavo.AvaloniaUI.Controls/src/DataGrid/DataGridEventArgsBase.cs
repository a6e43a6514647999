/*
 * Event-argument types that the data grid passes to handlers for column generation, cell
 * validation and edits, editor display, unbound column data, row clicks, display text, custom
 * sorting, grouping and filtering, selection changes and completed drag-drop. Handlers send
 * answers back through the few settable members, such as Cancel, ErrorContent, DisplayText, Value,
 * Result and Visible. Validation, display-text, sort/group and row-filter arguments have an
 * internal SetArgs that overwrites every input, so one instance can be refilled and raised again.
 * Cell, row-click, selection and drag-drop arguments derive from Avalonia's RoutedEventArgs; the
 * rest are plain EventArgs.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataGrid;

using Avalonia.Interactivity;
using System;
using System.ComponentModel;

public class DataGridControlAutoGeneratingColumnEventArgs : EventArgs {
	public DataGridControlAutoGeneratingColumnEventArgs(GridColumn column) {
		Column = column;
	}

	public GridColumn Column { get; }
	/// <summary>
	/// Starts false; only a handler changes it.
	/// </summary>
	public bool Cancel { get; set; }
}
public abstract class DataGridCellEventArgsBase : RoutedEventArgs {
	public DataGridCellEventArgsBase(int rowIndex, GridColumn column) {
		RowIndex = rowIndex;
		Column = column;
	}

	public int RowIndex { get; }
	public GridColumn Column { get; }
}
public class DataGridValidateCellValueEventArgs : EventArgs {
	public DataGridValidateCellValueEventArgs(int rowIndex, GridColumn column, object value) {
		RowIndex = rowIndex;
		Column = column;
		Value = value;
	}

	public int RowIndex { get; private set; }
	public GridColumn Column { get; private set; }
	public object Value { get; private set; }
	/// <summary>
	/// The only member a handler can write; SetArgs clears it on each refill.
	/// </summary>
	public object ErrorContent { get; set; }

	/// <summary>
	/// Reset ErrorContent last so an error set for a previous cell does not carry over to the next
	/// value.
	/// </summary>
	internal void SetArgs(int rowIndex, GridColumn column, object value) {
		RowIndex = rowIndex;
		Column = column;
		Value = value;
		ErrorContent = null;
	}
}
public class DataGridCellValueChangedEventArgs : DataGridCellEventArgsBase {
	/// <summary>
	/// The base class stores the row and column; this constructor adds only the new and old values.
	/// </summary>
	public DataGridCellValueChangedEventArgs(int rowIndex, GridColumn column, object value, object oldValue) : base(rowIndex, column) {
		OldValue = oldValue;
		Value = value;
	}

	public object OldValue { get; }
	public object Value { get; }
}
public class DataGridEditorEventArgs : DataGridCellEventArgsBase {
	public DataGridEditorEventArgs(int rowIndex, GridColumn column, Avalonia.Controls.Control editor) : base(rowIndex, column) {
		Editor = editor;
	}

	public Avalonia.Controls.Control Editor { get; }
}
public class DataGridShowingEditorEventArgs : DataGridCellEventArgsBase {
	public DataGridShowingEditorEventArgs(int rowIndex, GridColumn column) : base(rowIndex, column) {
	}

	public bool Cancel { get; set; }
}
public class DataGridUnboundColumnDataEventArgs : EventArgs {
	public object Item { get; }
	/// <summary>
	/// Column and Value have public setters, while Item and IsGettingData are fixed at
	/// construction.
	/// </summary>
	public GridColumn Column { get; set; }
	public bool IsGettingData { get; }
	public object Value { get; set; }
	/// <summary>
	/// Protected internal, so only this assembly or a derived class can create it.
	/// </summary>
	protected internal DataGridUnboundColumnDataEventArgs(object item, GridColumn column, object value, bool isGettingData) {
		Item = item;
		Column = column;
		Value = value;
		IsGettingData = isGettingData;
	}
}
public class DataGridRowClickEventArgs : RoutedEventArgs {
	public DataGridRowClickEventArgs(int rowIndex, int clickCount, bool isLeftButtonPressed) {
		RowIndex = rowIndex;
		ClickCount = clickCount;
		IsLeftButtonPressed = isLeftButtonPressed;
	}

	public int RowIndex { get; }
	public int ClickCount { get; }
	public bool IsLeftButtonPressed { get; }
}
public class DataGridCustomColumnDisplayTextEventArgsBase : EventArgs {
	public object Value { get; private set; }
	public string DisplayText { get; set; }
	public GridColumn Column { get; private set; }
	/// <summary>
	/// Kept protected; each subclass exposes it under its own name, SourceItemIndex or RowIndex.
	/// </summary>
	protected int Index { get; set; }
	public DataGridCustomColumnDisplayTextEventArgsBase(int index, GridColumn column, object value, string displayText) {
		Column = column;
		Index = index;
		Value = value;
		DisplayText = displayText;
	}

	/// <summary>
	/// Unlike the sort version, nothing is cleared: DisplayText is overwritten with the supplied
	/// default on every refill.
	/// </summary>
	internal void SetArgs(int index, GridColumn column, object value, string displayText) {
		Column = column;
		Index = index;
		Value = value;
		DisplayText = displayText;
	}
}
public class DataGridCustomColumnDisplayTextEventArgs : DataGridCustomColumnDisplayTextEventArgsBase {
	public DataGridCustomColumnDisplayTextEventArgs(int sourceItemIndex, GridColumn column, object value, string displayText) : base(sourceItemIndex, column, value, displayText) {
	}

	public int SourceItemIndex {
		get { return Index; }
	}
}
public class DataGridCustomGroupValueDisplayTextEventArgs : DataGridCustomColumnDisplayTextEventArgsBase {
	public DataGridCustomGroupValueDisplayTextEventArgs(int rowIndex, GridColumn column, object value, string displayText) : base(rowIndex, column, value, displayText) {
	}

	public int RowIndex {
		get { return Index; }
	}
}
/// <summary>
/// T is the handler's answer type, int? for sorting and bool? for grouping.
/// </summary>
public abstract class DataGridCustomColumnSortEventArgsBase<T> : EventArgs {
	protected DataGridCustomColumnSortEventArgsBase(GridColumn column, int sourceItemIndex1, int sourceItemIndex2, object value1, object value2) {
		Column = column;
		SourceItemIndex1 = sourceItemIndex1;
		SourceItemIndex2 = sourceItemIndex2;
		Value1 = value1;
		Value2 = value2;
	}

	public int SourceItemIndex1 { get; private set; }
	public int SourceItemIndex2 { get; private set; }
	public GridColumn Column { get; private set; }
	public object Value1 { get; private set; }
	public object Value2 { get; private set; }
	public T Result { get; set; }

	internal void SetArgs(GridColumn column, int sourceItemIndex1, int sourceItemIndex2, object value1, object value2) {
		Column = column;
		SourceItemIndex1 = sourceItemIndex1;
		SourceItemIndex2 = sourceItemIndex2;
		Value1 = value1;
		Value2 = value2;
		// default(T) is null for both int? and bool?, so a Result from the previous pair of items
		// is never reused.
		Result = default(T);
	}
}
public class DataGridCustomColumnSortEventArgs : DataGridCustomColumnSortEventArgsBase<int?> {
	public DataGridCustomColumnSortEventArgs(GridColumn column, int sourceItemIndex1, int sourceItemIndex2, object value1, object value2) : base(column, sourceItemIndex1, sourceItemIndex2, value1, value2) {
	}
}
public class DataGridCustomColumnGroupEventArgs : DataGridCustomColumnSortEventArgsBase<bool?> {
	public DataGridCustomColumnGroupEventArgs(GridColumn column, int sourceItemIndex1, int sourceItemIndex2, object value1, object value2) : base(column, sourceItemIndex1, sourceItemIndex2, value1, value2) {
	}
}
public class DataGridCustomRowFilterEventArgs : EventArgs {
	public DataGridCustomRowFilterEventArgs(int sourceItemIndex, bool visible) {
		// The constructor goes through SetArgs, so a new instance and a refilled one get their
		// fields in the same way.
		SetArgs(sourceItemIndex, visible);
	}

	public int SourceItemIndex { get; protected set; }
	public bool Visible { get; set; }

	internal void SetArgs(int sourceItemIndex, bool visible) {
		SourceItemIndex = sourceItemIndex;
		Visible = visible;
	}
}
public class DataGridSelectionChangedEventArgs : RoutedEventArgs {
	public DataGridSelectionChangedEventArgs(int rowIndex, CollectionChangeAction changeType) {
		RowIndex = rowIndex;
		ChangeType = changeType;
	}

	public int RowIndex { get; }
	/// <summary>
	/// System.ComponentModel.CollectionChangeAction, whose values are Add, Remove and Refresh.
	/// </summary>
	public CollectionChangeAction ChangeType { get; }
}
public class DataGridCompleteDragDropEventArgs : RoutedEventArgs {
	public DataGridCompleteDragDropEventArgs(object[] items, Avalonia.Input.DragDropEffects effects) {
		// The array reference is stored as given.
		Items = items;
		Effects = effects;
	}

	public object[] Items { get; }
	public Avalonia.Input.DragDropEffects Effects { get; }
}
