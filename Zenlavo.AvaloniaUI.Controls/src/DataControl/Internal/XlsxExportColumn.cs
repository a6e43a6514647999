/*
 * Captures one data-control column for xlsx export when it is constructed. It stores the field
 * name, caption, pixel width, visible index, data type, text export mode, and separate Excel
 * formats for header and data cells. The header format follows the column's header alignment. The
 * cell format follows the editor's content alignment or a type-based default, and takes its format
 * string from the mask, the display format or a date default. Date and time types are flagged so
 * their format strings are treated as date formats.
 */
using System;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.DocumentProcessing.Exports.ExcelObjectModel;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class XlsxExportColumn {
        /// <summary>
        /// The standard .NET short-date format, used for DateTime and DateTimeOffset columns that
        /// set no format of their own.
        /// </summary>
        const string DefaultDateTimeFormat = "d";

        public XlsxExportColumn(ColumnBase column, DataControlXlsxExportInfo info) {
            FieldName = column.FieldName;
            Header = column.ActualCaption;
            // Fractional widths are truncated when cast to int.
            HeaderWidth = (int)column.HeaderWidth;
            Index = column.ActualVisibleIndex;
            Type = column.ActualDataType;
            CellFormat = CreateCellFormat(column, info);
            HeaderFormat = CreateHeaderFormat(column, info);
            // The column's own text export mode takes precedence over the export-wide one.
            TextExportMode = column.TextExportMode.GetValueOrDefault(info.TextExportMode);
        }
        public string FieldName { get; }
        public string FormatString { get; }
        public object Header { get; }
        public int Index { get; }
        public Type Type { get; }
        public ExcelFormat CellFormat { get; }
        public ExcelFormat HeaderFormat { get; }
        public int HeaderWidth { get; }
        public TextExportMode TextExportMode { get; }
        /// <summary>
        /// TimeSpan counts as a date/time type here as well.
        /// </summary>
        bool IsDateTimeType {
            get { return Type == typeof(DateTime) || Type == typeof(TimeSpan) || Type == typeof(DateTimeOffset); }
        }

        ExcelFormat CreateHeaderFormat(ColumnBase column, DataControlXlsxExportInfo info) {
            return new ExcelFormat() {
                Alignment = new ExcelCellAlignment() {
                    HorizontalAlignment = DataControlXlsxExporter.ConvertHorizontalAlignmentToExcelAlignment(column.HeaderHorizontalAlignment),
                    VerticalAlignment = DataControlXlsxExporter.ConvertVerticalAlignmentToExcelAlignment(column.HeaderVerticalAlignment),
                },
                Border = DataControlXlsxExporter.CreateCellBorder(info.ShowHorizontalLines, info.ShowVerticalLines)
            };
        }
        ExcelFormat CreateCellFormat(ColumnBase column, DataControlXlsxExportInfo info) {
            var cellFormat = new ExcelFormat();
            // Without editor properties, horizontal alignment falls back to the default for the
            // column's data type, and vertical alignment falls back to Center.
            cellFormat.Alignment = new ExcelCellAlignment() {
                HorizontalAlignment = DataControlXlsxExporter.ConvertHorizontalAlignmentToExcelAlignment(column.ActualEditorProperties?.HorizontalContentAlignment ?? ColumnBase.GetDefaultHorizontalContentAlignment(column.ActualDataType)),
                VerticalAlignment = DataControlXlsxExporter.ConvertVerticalAlignmentToExcelAlignment(column.ActualEditorProperties?.VerticalContentAlignment ?? VerticalAlignment.Center)
            };
            cellFormat.NetFormatString = GetCellFormatString(column);
            cellFormat.NumberFormat = GetCellNumberFormat();
            cellFormat.IsDateTimeFormatString = IsDateTimeType;
            cellFormat.Border = DataControlXlsxExporter.CreateCellBorder(info.ShowHorizontalLines, info.ShowVerticalLines);
            return cellFormat;
        }
        /// <summary>
        /// TimeSpan columns get a dedicated number format. For every other type the value is null.
        /// </summary>
        ExcelNumberFormat GetCellNumberFormat() {
            if (Type == typeof(TimeSpan))
                return ExcelNumberFormat.TimeSpan;
            return null;
        }
        /// <summary>
        /// Checks in this order: the mask, when it is used as the display format; then the display
        /// format string; then "d" for DateTime and DateTimeOffset; otherwise an empty string. For
        /// example, a DateTime column whose text editor has no mask and no format gets "d", while a
        /// TimeSpan column gets an empty string.
        /// </summary>
        string GetCellFormatString(ColumnBase column) {
            if (column.ActualEditorProperties is TextEditorProperties textColumnData) {
                if (!String.IsNullOrEmpty(textColumnData.Mask) && textColumnData.MaskUseAsDisplayFormat)
                    return textColumnData.Mask;
                if (!String.IsNullOrEmpty(textColumnData.DisplayFormatString))
                    return textColumnData.DisplayFormatString;
            }
            if (Type == typeof(DateTime) || Type == typeof(DateTimeOffset))
                return DefaultDateTimeFormat;
            return String.Empty;
        }
    }
}
