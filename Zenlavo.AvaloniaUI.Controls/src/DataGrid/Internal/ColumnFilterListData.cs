/*
 * Implements a single-choice column filter list. When the popup opens, it loads the distinct
 * column values as ColumnFilterItem entries, selects the one that matches the current filter and
 * scrolls to the top if nothing is selected. When the popup closes without cancel, it turns the
 * chosen item into an equality filter, an IsNullOrEmpty filter for the null entry, or no filter at
 * all, and passes that to DataControl.UpdateColumnFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;

using System.Collections.Immutable;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Localization;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;

public class ColumnFilterListData : ColumnFilterDataBase {
	public ColumnFilterListData(ColumnBase column) : base(column) {
	}
	/// <summary>
	/// All source values are requested only while the column is filtered, presumably so that values
	/// hidden by the active filter can still be chosen.
	/// </summary>
	protected virtual bool ShowAllSourceValues => Column.IsFiltered;
	protected internal override ColumnHeaderFilterComboBoxEditor CreateFilterPopupControl() {
		return new ColumnHeaderFilterComboBoxEditor() {
			ShowSizeGrip = true,
			ValueMember = nameof(ColumnFilterItem.FilterValue),
			DisplayMember = nameof(ColumnFilterItem.DisplayValue),
			ClearValueItemText = ControlsResources.DataControl_ColumnFilter_All
		};
	}

	public override void OnPopupOpening(PopupEditor columnFilterPopup) {
		var filterComboBox = (ColumnHeaderFilterComboBoxEditor)columnFilterPopup;
		var items = GetItems().ToList();
		filterComboBox.ItemsSource = items;
		// An empty list skips selection setup, because nothing could be selected.
		if(items.Count == 0)
			return;
		InitializeData(filterComboBox, items);
		if(filterComboBox.SelectedItem == null)
			filterComboBox.ScrollIntoView(items[0]);
	}

	protected override void OnPopupClosedCore(PopupEditor columnFilterPopup) {
		// With no item selected, node stays null and the column filter is cleared.
		var item = (ColumnFilterItem?)((ComboBoxEditor)columnFilterPopup).SelectedItem;
		ExpressionNode? node = null;
		var columnNode = Expr.Property(Column.FieldName);
		if(item != null) {
			if(item.FilterValue != null) {
				var valueNode = Expr.LiteralOrNull(item.FilterValue);
				// Equality is built by the grid from the field name, the raw value and its literal
				// node, instead of being built directly here.
				node = DataControl!.CreateColumnFilterEqualsNode(Column.FieldName, item.FilterValue, columnNode, valueNode!, true);
			}
			else {
				node = Expr.Function("IsNullOrEmpty", columnNode);
			}
		}
		DataControl!.UpdateColumnFilter(Column, node);
	}

	/// <summary>
	/// The predefined select entry is shown only while a filter is active. An IsNullOrEmpty filter
	/// selects the entry at index 0 only if that entry has a null value. Any other filter is turned
	/// back into an editor value through GetFilterValue with an Equals condition.
	/// </summary>
	public virtual void InitializeData(ColumnHeaderFilterComboBoxEditor filterComboBox, List<ColumnFilterItem> filterItems) {
		filterComboBox.ShowPredefinedSelectItem = Column.IsFiltered;
		var filterExpression = DataControl!.GetColumnFilterExpression(Column);
		var filterFunction = filterExpression as FunctionExpressionNode;
		if(filterFunction != null && filterFunction.Name == "IsNullOrEmpty") {
			if(filterItems.Count > 0) {
				if(filterItems[0].FilterValue == null) {
					filterComboBox.SelectedItem = filterItems[0];
				}
			}
		}
		else {
			filterComboBox.EditorValue = DataControl.GetFilterValue(Column, filterExpression, AutoFilterCondition.Equals);
		}
	}

	/// <summary>
	/// Returns an empty sequence when the column has no grid. Date rounding and display-text
	/// matching both come from the column's own settings.
	/// </summary>
	protected virtual IEnumerable<ColumnFilterItem> GetItems() {
		return DataControl?.GetColumnFilterItems(Column.FieldName,
				ShowAllSourceValues,
				Column.RoundDateTimeForColumnFilter,
				Column.ColumnFilterMode == ColumnFilterMode.DisplayText) ?? Enumerable.Empty<ColumnFilterItem>();
	}
}
