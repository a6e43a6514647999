/*
 * Converts per-column auto-filter settings to and from expression trees, keeps the combined
 * FilterExpression up to date, builds a search expression over the visible columns, and exports
 * the visible columns as clipboard text or CSV. On the write path, UpdateColumnAutoFilter builds a
 * criterion per column with CreateAutoFilterCriteria and folds it into FilterExpression through
 * MergeFilter, or through ClearColumnFilter when there is no value; both rely on
 * AffinityResolver.Split to divide the expression into per-field parts. On the read path,
 * GetAutoFilterValue recovers a column's value by matching node shapes like those
 * CreateAutoFilterCriteria emits. Both text exports walk VisibleColumns in order, so header and
 * cell positions line up.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Data;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Drawing;
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Threading.Tasks;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;

public abstract partial class DataControlBase : TemplatedControl, ISortedInfoCollectionOwner, IBandsOwner {
    /// <summary>
    /// The conditions fall into two groups. Relational conditions are read from binary or day-range
    /// nodes, and string conditions from function nodes. Any other condition yields null.
    /// </summary>
    object? GetAutoFilterValue(ColumnBase column, ExpressionNode node) {
        AutoFilterCondition condition = column.ActualAutoFilterCondition;
        if (column.ActualAutoFilterCondition == AutoFilterCondition.Equals ||
            column.ActualAutoFilterCondition == AutoFilterCondition.DoesNotEqual ||
            column.ActualAutoFilterCondition == AutoFilterCondition.Greater ||
            column.ActualAutoFilterCondition == AutoFilterCondition.GreaterOrEqual ||
            column.ActualAutoFilterCondition == AutoFilterCondition.Less ||
            column.ActualAutoFilterCondition == AutoFilterCondition.LessOrEqual) {
            return GetFilterValue(column, node, condition);
        } else if (column.ActualAutoFilterCondition == AutoFilterCondition.Contains ||
                   column.ActualAutoFilterCondition == AutoFilterCondition.DoesNotContain ||
                   column.ActualAutoFilterCondition == AutoFilterCondition.StartsWith ||
                   column.ActualAutoFilterCondition == AutoFilterCondition.EndsWith) {
            return GetFunctionExpressionFilterValue(node, condition);
        }
        return null;
    }
    /// <summary>
    /// The value is returned only when the node is a two-operand function whose second operand is a
    /// literal and whose name fits the condition. Contains serves both Contains and DoesNotContain.
    /// For example, Contains([Name], 'ab') returns 'ab' under Contains but null under StartsWith.
    /// </summary>
    object? GetFunctionExpressionFilterValue(ExpressionNode expressionNode, AutoFilterCondition condition) {
        var func = GetContainsRootExpression(expressionNode, condition);
        if (func is not null && func.Operands.Length == 2 && func.Operands[1] is LiteralExpressionNode value) {
            if (func.Name == "Contains" && (condition == AutoFilterCondition.Contains || condition == AutoFilterCondition.DoesNotContain) ||
                func.Name == "StartsWith" && condition == AutoFilterCondition.StartsWith || func.Name == "EndsWith" && condition == AutoFilterCondition.EndsWith) {
                return value.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// One unary wrapper is stripped first, so a negated node is read the same way as its positive
    /// form. The day-range shape is tried only when the column rounds DateTime filters, because
    /// only then does an equality filter take that shape.
    /// </summary>
    internal object? GetFilterValue(ColumnBase column, ExpressionNode expressionNode, AutoFilterCondition condition) {
        if (expressionNode is UnaryExpressionNode unaryExpressionNode) {
            expressionNode = unaryExpressionNode.Operand;
        }
        object? value = GetBinaryExpressionValue(expressionNode, condition);
        if (value is not null) {
            return value;
        }
        if (column.ActualRoundDateTimeFilter) {
            value = GetDateRangeExpressionValue(expressionNode);
            if (value is not null) {
                return value;
            }
        }
        return null;
    }
    /// <summary>
    /// The node must be binary, its right operand must be a literal, and its node type must
    /// correspond to the condition. For example, [Price] &gt; 10 returns 10 under Greater but null
    /// under GreaterOrEqual. A literal on the left side is not recognized.
    /// </summary>
    object? GetBinaryExpressionValue(ExpressionNode expressionNode, AutoFilterCondition condition) {
        bool IsMatchingCondition(NodeType nodeType, AutoFilterCondition c) => nodeType switch {
            NodeType.RelationalEqual => c == AutoFilterCondition.Equals,
            NodeType.RelationalNotEqual => c == AutoFilterCondition.DoesNotEqual,
            NodeType.RelationalGreater => c == AutoFilterCondition.Greater,
            NodeType.RelationalGreaterOrEqual => c == AutoFilterCondition.GreaterOrEqual,
            NodeType.RelationalLess => c == AutoFilterCondition.Less,
            NodeType.RelationalLessOrEqual => c == AutoFilterCondition.LessOrEqual,
            _ => false,
        };

        var node = expressionNode as BinaryExpressionNode;
        if (node is null) {
            return null;
        }

        LiteralExpressionNode? value = node.RightOperand as LiteralExpressionNode;
        if (value is null) {
            return null;
        }
        if (!IsMatchingCondition(node.Type, condition)) {
            return null;
        }
        return value.Value;
    }
    /// <summary>
    /// This recognizes the one-day range that CreateColumnFilterEqualsNode builds for rounded
    /// dates: exactly two binary operands, &gt;= first and &lt; second, both with DateTime
    /// literals. The lower bound must be at midnight and the upper bound exactly one day later. If
    /// the bound is D at midnight with D.AddDays(1), D is returned. Swapped operands, a time of day
    /// on D, or a two-day gap give null.
    /// </summary>
    object? GetDateRangeExpressionValue(ExpressionNode expressionNode) {
        if (expressionNode is not GroupExpressionNode groupExpression ||
            groupExpression.Operands.Length != 2 ||
            groupExpression.Operands[0] is not BinaryExpressionNode binaryLeft ||
            groupExpression.Operands[1] is not BinaryExpressionNode binaryRight) {
            return null;
        }

        if (binaryLeft.Type != NodeType.RelationalGreaterOrEqual ||
            binaryRight.Type != NodeType.RelationalLess) {
            return null;
        }

        if (binaryLeft.RightOperand is not LiteralExpressionNode valueLeft ||
            binaryRight.RightOperand is not LiteralExpressionNode valueRight) {
            return null;
        }

        if (valueLeft.Value is not DateTime dateLeft ||
            valueRight.Value is not DateTime dateRight) {
            return null;
        }

        if (dateLeft.TimeOfDay != TimeSpan.Zero ||
            dateLeft.AddDays(1) != dateRight) {
            return null;
        }

        return dateLeft;
    }

    protected virtual void OnFilterStringChanged() {
        // While updateFilterStringLocker is held the string is not reparsed, so FilterExpression
        // keeps its current value.
        if (updateFilterStringLocker.IsLocked) {
            return;
        }
        FilterExpression = Expr.Parse(FilterString);
    }

    internal ExpressionNode? SearchFilterExpression { get; set; }

    /// <summary>
    /// Returns null for null or whitespace SearchText, and also when no visible column has a field
    /// name. Otherwise each such column contributes a Contains test on its field name prefixed with
    /// SearchColumnPrefix, and these are joined with OR in column order. For example, columns A and
    /// B with text "x" give Contains(prefix+A,'x') OR Contains(prefix+B,'x').
    /// </summary>
    ExpressionNode? GetSearchFilterExpressionFromSearchText() {
        ExpressionNode? result = null;
        if (string.IsNullOrWhiteSpace(SearchText)) {
            return null;
        }
        foreach (ColumnBase column in VisibleColumns) {
            string? fieldName = column.FieldName;
            if (string.IsNullOrEmpty(fieldName)) {
                continue;
            }
            // result starts out null, so the first column's test is passed to OrElseSafe alongside
            // a null left side.
            result = Expr.OrElseSafe(result, CreateSearchFilterExpression(fieldName));
        }
        return result;

        FunctionExpressionNode CreateSearchFilterExpression(string fieldName) {
            return Expr.Function("Contains", ImmutableArray.Create(
                Expr.Property(SearchColumnPrefix + fieldName),
                Expr.LiteralOrNull(SearchText)));
        }
    }

    /// <summary>
    /// A null value yields null, which the update methods treat as a request to clear that column's
    /// filter. An unsupported condition throws NotSupportedException.
    /// </summary>
    ExpressionNode? CreateAutoFilterCriteria(string fieldName, object? value, AutoFilterCondition condition) {
        if (value is null) {
            return null;
        }

        ExpressionNode columnNode = Expr.Property(fieldName);
        ExpressionNode valueNode = Expr.Literal(value);

        return condition switch {
            AutoFilterCondition.Equals => CreateColumnFilterEqualsNode(fieldName, value, columnNode, valueNode),
            AutoFilterCondition.DoesNotEqual => CreateColumnFilterEqualsNode(fieldName, value, columnNode, valueNode, false),
            AutoFilterCondition.Contains => Expr.Function("Contains", ImmutableArray.Create(columnNode, valueNode)),
            AutoFilterCondition.DoesNotContain => Expr.Not(Expr.Function("Contains", ImmutableArray.Create(columnNode, valueNode))),
            AutoFilterCondition.StartsWith => Expr.Function("StartsWith", ImmutableArray.Create(columnNode, valueNode)),
            AutoFilterCondition.EndsWith => Expr.Function("EndsWith", ImmutableArray.Create(columnNode, valueNode)),
            AutoFilterCondition.Greater => Expr.MakeBinary(NodeType.RelationalGreater, columnNode, valueNode),
            AutoFilterCondition.GreaterOrEqual => Expr.MakeBinary(NodeType.RelationalGreaterOrEqual, columnNode, valueNode),
            AutoFilterCondition.Less => Expr.MakeBinary(NodeType.RelationalLess, columnNode, valueNode),
            AutoFilterCondition.LessOrEqual => Expr.MakeBinary(NodeType.RelationalLessOrEqual, columnNode, valueNode),
            _ => throw new NotSupportedException(),
        };

    }
    /// <summary>
    /// When the column rounds DateTime filters, equality becomes the range [value, date + 1 day),
    /// and inequality negates that range. Otherwise a plain = or &lt;&gt; node is built. A field
    /// missing from ColumnsCore also falls back to the plain node. The upper bound comes from
    /// GetDateFromValue: the value itself if it is a DateTime, else its parsed text, else
    /// DateTime.MinValue. The lower bound uses valueNode unchanged.
    /// </summary>
    internal ExpressionNode CreateColumnFilterEqualsNode(string fieldName, object? value, ExpressionNode propertyNode, ExpressionNode valueNode, bool equals = true) {
        DateTime GetDateFromValue(object? e) {
            if (e is DateTime dt)
                return dt;
            if (DateTime.TryParse(e!.ToString(), out dt))
                return dt;
            return DateTime.MinValue;
        }
        ColumnBase? column = ColumnsCore[fieldName];
        if (column is { ActualRoundDateTimeFilter: true }) {
            var nextDayValueNode = Expr.Literal(GetDateFromValue(value).AddDays(1));

            var equalsExpression = Expr.AndAlso(
                Expr.MakeBinary(NodeType.RelationalGreaterOrEqual, propertyNode, valueNode),
                Expr.MakeBinary(NodeType.RelationalLess, propertyNode, nextDayValueNode));

            if (equals) {
                return equalsExpression;
            }
            else {
                return Expr.Not(equalsExpression);
            }
        }
        return Expr.MakeBinary(equals ? NodeType.RelationalEqual : NodeType.RelationalNotEqual, propertyNode, valueNode);
    }
    /// <summary>
    /// The filter is split into per-field parts, the parts for fieldName are dropped, and the rest
    /// are rejoined with AND.
    /// </summary>
    ExpressionNode? ClearColumnFilter(ExpressionNode? baseFilterExpression, string fieldName) {
        return Expr.AndAlsoSafe(
            from x in AffinityResolver.Split(baseFilterExpression)
            where x.FieldName != fieldName
            select x.ExpressionNode);
    }
    /// <summary>
    /// New parts are placed before old ones, so g.First() lets a new criterion replace an existing
    /// one on the same field. The surviving parts are then ordered by the field's visible column
    /// index. For example, base [A]=1 AND [B]=2 merged with [B]=5 gives [A]=1 AND [B]=5. If the new
    /// expression holds two parts for one field, only the first is kept.
    /// </summary>
    ExpressionNode MergeFilter(ExpressionNode? baseFilterExpression, ExpressionNode newFilterExpression) {
        var oldPairs = AffinityResolver.Split(baseFilterExpression);
        return Expr.AndAlso((
            from x in AffinityResolver.Split(newFilterExpression).Concat(oldPairs)
            group x by x.FieldName into g
            select g.First()).
            OrderBy(x => GetVisibleIndex(x.FieldName)).
            Select(x => x.ExpressionNode));
    }

    /// <summary>
    /// Only columns that have a field name and a non-null auto-filter value are cleared. The result
    /// is assigned to FilterExpression once, after every column has been handled.
    /// </summary>
    protected void ClearColumnAutoFilter(params ColumnBase[] columns) {
        if (columns.Length == 0) {
            return;
        }
        ExpressionNode? result = Expr.AndAlsoSafe(FilterExpression);
        foreach (ColumnBase column in columns) {
            if (column.FieldName is not null && column.ActualAutoFilterValue != null) {
                result = ClearColumnFilter(result, column.FieldName);
            }
        }
        FilterExpression = result;
    }
    /// <summary>
    /// A null columnFilter removes the column's criteria, which requires the column to have a
    /// FieldName. Otherwise the filter is merged in, replacing any existing criterion on the same
    /// field.
    /// </summary>
    internal void UpdateColumnFilter(ColumnBase column, ExpressionNode? columnFilter) {
        ExpressionNode? result = Expr.AndAlsoSafe(FilterExpression);
        if (columnFilter is null) {
            result = ClearColumnFilter(result, column.FieldName!);
        }
        else {
            result = MergeFilter(result, columnFilter);
        }
        FilterExpression = result;
    }
    /// <summary>
    /// Each column with a field name is rebuilt from its current auto-filter value and condition. A
    /// null value or a null criterion clears that field. FilterExpression is assigned once at the
    /// end.
    /// </summary>
    protected void UpdateColumnAutoFilter(params ColumnBase[] columns) {
        if (columns.Length == 0) {
            return;
        }
        ExpressionNode? result = Expr.AndAlsoSafe(FilterExpression);
        foreach (ColumnBase column in columns) {
            if (column.FieldName is not null) {
                ExpressionNode? filterCriteria = CreateAutoFilterCriteria(column.FieldName, column.ActualAutoFilterValue, column.ActualAutoFilterCondition);
                if (filterCriteria == null) {
                    result = ClearColumnFilter(result, column.FieldName);
                }
                else {
                    result = MergeFilter(result, filterCriteria);
                }
            }
        }
        FilterExpression = result;
    }

    /// <summary>
    /// The order is fixed: the search expression is built first, then FilterString is parsed into
    /// FilterExpression, and only then is FilterData run.
    /// </summary>
    void InitializeFilter() {
        UpdateSearchFilterExpression();
        OnFilterStringChanged();
        FilterData(false);
    }
    
    /// <summary>
    /// Returns without copying when the control has no top level or clipboard. The header line is
    /// always written, unlike ExportToCsv, where it depends on ShowColumnHeadersCore. Each selected
    /// item follows on its own line, with tab-separated cells.
    /// </summary>
    public async Task CopyToClipboardAsync() {
        var topLevel = TopLevel.GetTopLevel(this);
        if (topLevel is null || topLevel.Clipboard is null) {
            return;
        }
        StringBuilder stringBuilder = new StringBuilder();
        AppendHeaderText(stringBuilder);
        foreach (object item in GetSelectedItems()) {
            // A newline is added only when something precedes it, so no blank first line appears
            // when the header text is empty.
            if (stringBuilder.Length > 0) {
                stringBuilder.Append(Environment.NewLine);
            }
            AppendSelectedItemText(item, stringBuilder);
        }
        await topLevel.Clipboard.SetTextAsync(stringBuilder.ToString());
    }
    protected virtual void AppendHeaderText(StringBuilder stringBuilder) {
        AppendText(stringBuilder, x => x.ActualCaption?.ToString());
    }
    protected virtual void AppendSelectedItemText(object item, StringBuilder stringBuilder) {
        AppendText(stringBuilder, x => GetSelectedItemDisplayText(item, x));
    }
    /// <summary>
    /// Values are separated by tabs with no trailing tab. For example, three columns give
    /// "A\tB\tC". A null text appends nothing, but its tab is still written, which keeps the cells
    /// aligned.
    /// </summary>
    void AppendText(StringBuilder stringBuilder, Func<ColumnBase, string?> getColumnText) {
        for (int i = 0; i < VisibleColumns.Count; i++) {
            stringBuilder.Append(getColumnText(VisibleColumns[i]));
            if (i != VisibleColumns.Count - 1) {
                stringBuilder.Append("\t");
            }
        }
    }
    /// <summary>
    /// FileMode.Create overwrites an existing file. The stream is closed once the stream overload
    /// returns.
    /// </summary>
    public void ExportToCsv(string filePath, TextExportMode textExportNode = TextExportMode.Text, string separator = ",", bool quoteStringsWithSeparators = true) {
        FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
        ExportToCsv(stream, textExportNode, separator, quoteStringsWithSeparators);
        stream.Close();
    }
    public void ExportToCsv(Stream stream, TextExportMode textExportMode = TextExportMode.Text, string separator = ",", bool quoteStringsWithSeparators = true) {
        // UTF8Encoding(true) writes a byte-order mark at the start of the output. The writer is
        // only flushed, not disposed, so the caller's stream stays open.
        StreamWriter streamWriter = new StreamWriter(stream, new UTF8Encoding(true));
        if (ShowColumnHeadersCore) {
            for (int i = 0; i < VisibleColumns.Count; i++) {
                if (i != 0) {
                    streamWriter.Write(separator);
                }
                ColumnBase column = VisibleColumns[i];
                streamWriter.Write(GetExportValue(column.ActualCaption, separator, quoteStringsWithSeparators));
            }
            streamWriter.WriteLine();
        }
        bool firstRow = true;
        // Only items for which IsItemVisible is true are written. Rows are separated by newlines,
        // and no newline follows the last row.
        foreach (object item in GetAllItems()) {
            if (IsItemVisible(item)) {
                if (!firstRow) {
                    streamWriter.WriteLine();
                }
                firstRow = false;
                for (int i = 0; i < VisibleColumns.Count; i++) {
                    if (i != 0) {
                        streamWriter.Write(separator);
                    }
                    ColumnBase column = VisibleColumns[i];
                    // A column's own TextExportMode takes precedence over the mode passed in.
                    object? cellValue = GetCellValue(item, column, column.TextExportMode ?? textExportMode);
                    streamWriter.Write(GetExportValue(cellValue, separator, quoteStringsWithSeparators));
                }
            }
        }
        streamWriter.Flush();
    }
    /// <summary>
    /// Null values and empty strings become empty fields. With quoting on, a value containing the
    /// separator, a quote or a line break is wrapped in quotes, and its inner quotes are doubled.
    /// For example, with separator "," the text say "hi", ok becomes "say ""hi"", ok". With quoting
    /// off, the text is written as is.
    /// </summary>
    string GetExportValue(object? value, string separator, bool quoteStringsWithSeparators) {
        if (value is null) {
            return string.Empty;
        }
        string valueStr = value.ToString()!;
        if (string.IsNullOrEmpty(valueStr)) {
            return string.Empty;
        }
        if (quoteStringsWithSeparators) {
            if (valueStr.Contains(separator) ||
                           valueStr.Contains("\"") ||
                           valueStr.Contains(Environment.NewLine) ||
                           valueStr.Contains("\n")) {
                valueStr = "\"" + valueStr.Replace("\"", "\"\"") + "\"";
            }
        }
        return valueStr;
    }

    /// <summary>
    /// The column layout is recomputed first, then the virtualizing control is re-measured and the
    /// focused-element adorner re-arranged. The null-conditional calls skip either part when it
    /// does not exist yet.
    /// </summary>
    protected void OnRowIndicatorPropertyChangedCore() {
        UpdateColumnsLayout();
        VirtualizingControl?.InvalidateMeasure();
        FocusedElementAdornerPanel?.InvalidateArrange();
    }
}
