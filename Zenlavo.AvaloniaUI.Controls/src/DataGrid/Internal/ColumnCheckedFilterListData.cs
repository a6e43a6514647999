/*
 * Implements a multi-select, checkbox-style column filter that rebuilds the grid filter every time
 * the checked set changes, rather than when the popup closes. The editor is created without footer
 * buttons, and a handler attached in OnPopupOpening and detached in OnPopupClosed turns the
 * current selection into an expression and hands it to DataControl.UpdateColumnFilter. For rounded
 * date-time columns each checked day becomes a half-open range, and runs of adjacent days are
 * merged into one range; for other columns the values form a single In expression. InitializeData
 * reads the active filter back to restore the checks.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.Editors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;

public class ColumnCheckedFilterListData : ColumnFilterListData {
	public ColumnCheckedFilterListData(ColumnBase column)
	: base(column) {
	}
	/// <summary>
	/// Always asks for every source value, so unchecked values stay in the list and can be checked
	/// again while a filter is active.
	/// </summary>
	protected override bool ShowAllSourceValues => true;

	protected internal override ColumnHeaderFilterComboBoxEditor CreateFilterPopupControl() {
		return new ColumnHeaderFilterComboBoxEditor() {
			SelectionMode = ItemSelectionMode.Multiple,
			PopupFooterButtons = PopupFooterButtons.None,
			ShowSizeGrip = true,
			ValueMember = nameof(ColumnFilterItem.FilterValue),
			DisplayMember = nameof(ColumnFilterItem.DisplayValue),
			ShowPredefinedSelectItem = true
		};
	}

	/// <summary>
	/// Restores the checked items from the current filter, matching the shapes that
	/// ColumnFilterPopup_EditorValueChanged builds: a bare function or In node, or a group whose
	/// first operand is the IsNullOrEmpty function and whose second is the In node.
	/// </summary>
	public override void InitializeData(ColumnHeaderFilterComboBoxEditor filterComboBox, List<ColumnFilterItem> filterItems) {
		var selectedItems = new List<ColumnFilterItem>();
		var filter = DataControl.GetColumnFilterExpression(Column);
		if(filter != null) {
			var groupNode = filter as GroupExpressionNode;
			var filterFunction = filter as FunctionExpressionNode;
			if(groupNode != null) {
				filterFunction = groupNode.Operands[0] as FunctionExpressionNode;
			}
			// The null entry is checked only when the item at index 0 has a null FilterValue; no
			// other position is searched.
			if(filterFunction != null && filterFunction.Name == "IsNullOrEmpty") {
				if(filterItems.Count > 0) {
					if(filterItems[0].FilterValue == null) {
						selectedItems.Add(filterItems[0]);
					}
				}
			}
			if(Column.ActualRoundDateTimeFilter) {
				// Compiles the whole filter into a predicate over a DateTime and keeps every item
				// whose date passes it, so merged ranges are read back as individual checked days.
				var filterStub = EvalRowStub.CreatePredicateEvaluator<DateTime>(filter,
					(writer, elem) => writer, new ExpressionNodeToLinqExpressionSettings());
				selectedItems.AddRange(filterItems.Where(x => x.FilterValue is DateTime).Where(x => {
					if(x.FilterValue is not DateTime val)
						return false;
					return filterStub.Eval(val);
				}));
			} else {
				var inExpressionNode = filter as InExpressionNode;
				// Only a two-operand group is looked at for an In node; any other group leaves the
				// In node unset, and then nothing but the null entry can be restored.
				if(groupNode != null && groupNode.Operands.Length == 2)
					inExpressionNode = groupNode.Operands[1] as InExpressionNode;
				if(inExpressionNode != null) {
					// Literal values go into a hash set, so matching every item is a single lookup
					// each.
					var selectedData = inExpressionNode.Operands.OfType<LiteralExpressionNode>().Select(x => x.Value).ToHashSet();
					foreach(var item in filterItems) {
						if(selectedData.Contains(item.FilterValue))
							selectedItems.Add(item);
					}
				}
			}
		}
		filterComboBox.SelectedItems = selectedItems;
	}

	public override void OnPopupOpening(PopupEditor columnFilterPopup) {
		base.OnPopupOpening(columnFilterPopup);
		columnFilterPopup.EditorValueChanged += ColumnFilterPopup_EditorValueChanged;
	}
	public override void OnPopupClosed(PopupEditor columnFilterPopup, ClosePopupEventArgs? e) {
		base.OnPopupClosed(columnFilterPopup, e);
		columnFilterPopup.EditorValueChanged -= ColumnFilterPopup_EditorValueChanged;
	}
	/// <summary>
	/// Left empty so that closing the popup applies nothing extra; the filter has already been
	/// updated on each selection change.
	/// </summary>
	protected override void OnPopupClosedCore(PopupEditor columnFilterPopup) {
	}
	/// <summary>
	/// Skips the null entry, because the caller adds it separately as IsNullOrEmpty. Returns null
	/// when nothing else is left, so no empty In expression is built.
	/// </summary>
	ExpressionNode? CreateInExpression(IList<object?> selectedValues) {
		var values = new List<ExpressionNode>();
		foreach(var item in selectedValues) {
			if(item is ColumnFilterItem filterItem && filterItem.FilterValue == null)
				continue;
			values.Add(Expr.Literal(item));
		}
		if(values.Count == 0)
			return null;
		return Expr.In(Expr.Property(Column.FieldName), values);
	}
	/// <summary>
	/// Sorts the selected dates and merges consecutive days into half-open ranges. For example,
	/// days 1, 2 and 4 give start 1 and end 2; day 2 equals the end, so the end becomes 3; day 4
	/// does not, so [1,3) is emitted and a new range [4,5) starts, which is emitted after the loop.
	/// Returns null when no selected value is a DateTime.
	/// </summary>
	ExpressionNode CreateDateTimeExpression(IList<object?> selectedValues) {
		ExpressionNode? mergedNode = null;
		DateTime? dateStart = null;
		DateTime? dateEnd = null;
		foreach(var date in selectedValues.OfType<DateTime>().Order()) {
			if(dateStart == null) {
				dateStart = date;
				dateEnd = date.AddDays(1);
			}
			else if(dateEnd == date)
				dateEnd = date.AddDays(1);
			else {
				// On the first break mergedNode is still null, so the first range reaches
				// OrElseSafe with a null left operand.
				mergedNode = Expr.OrElseSafe(mergedNode, GetDateTimeExpression(dateStart.Value, dateEnd.Value));
				dateStart = date;
				dateEnd = date.AddDays(1);
			}
		}
		if(dateStart == null)
			return null!;
		return Expr.OrElseSafe(mergedNode, GetDateTimeExpression(dateStart.Value, dateEnd!.Value));
	}
	void ColumnFilterPopup_EditorValueChanged(object? sender, EditorValueChangedEventArgs e) {
		var editor = (ComboBoxEditor)sender!;
		var selectedValues = (IList<object?>)editor.EditorValue!;
		// Both an empty selection and a full selection remove the filter, because either way no
		// row would be excluded by value.
		if(selectedValues.Count == 0 || selectedValues.Count == editor.ItemsSource!.Cast<ColumnFilterItem>().Count()) {
			DataControl.UpdateColumnFilter(Column, null);
			return;
		}
		ExpressionNode? resultNode = null;
		if(Column.ActualRoundDateTimeFilter)
			resultNode = CreateDateTimeExpression(selectedValues);
		else
			resultNode = CreateInExpression(selectedValues);
		// A checked null entry is joined with OR to whatever value expression was built. That
		// expression may be null when only the null entry is checked.
		if(selectedValues.Any(x => x is ColumnFilterItem filterItem && filterItem.FilterValue == null)) {
			resultNode = Expr.OrElseSafe(Expr.Function("IsNullOrEmpty",
			Expr.Property(Column.FieldName)), resultNode);
		}
		DataControl.UpdateColumnFilter(Column, resultNode);
	}
	/// <summary>
	/// Builds field &gt;= firstDate AND field &lt; secondDate. The upper bound is exclusive, so a
	/// range ending at the next midnight does not include that day.
	/// </summary>
	ExpressionNode GetDateTimeExpression(DateTime firstDate, DateTime secondDate) {
		var prop = Expr.Property(Column.FieldName);
		var leftBound = Expr.Literal(firstDate);
		var rightBound = Expr.Literal(secondDate);
		return Expr.AndAlso(
			Expr.MakeBinary(NodeType.RelationalGreaterOrEqual, prop, leftBound),
			Expr.MakeBinary(NodeType.RelationalLess, prop, rightBound));
	}
}
