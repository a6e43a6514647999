/*
 * Besides the Begin/End interfaces, defines the values those objects carry. Positions and ranges
 * are column-first. A cell value is a tagged ExcelVariantValue built from any object. A format
 * combines alignment, borders, font and a number format, given either as an Excel code or as a
 * .NET format string. The xlsx exporter reads these types when End calls turn them into NPOI
 * cells, styles and regions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

// The Excel object model the exporters write through: an exporter opens worksheets, columns,
// rows, cells and outline groups in order; each object ends itself in the exporter on Dispose.
namespace Zenlavo.DocumentProcessing.Exports.ExcelObjectModel {
    /// <summary>
    /// Each Begin opens an object that the matching End closes. In the xlsx exporter, the
    /// parameterless Begin uses the index after the last one opened, and Skip advances that index,
    /// so SkipRows(2) after BeginRow(3) makes the next BeginRow open row 6.
    /// </summary>
    public interface IExcelExporter {
        IExcelWorksheet BeginWorksheet();
        void EndWorksheet();
        IExcelColumn BeginColumn();
        IExcelColumn BeginColumn(int columnIndex);
        void SkipColumns(int count);
        void EndColumn();
        IExcelRow BeginRow();
        IExcelRow BeginRow(int rowIndex);
        void SkipRows(int count);
        void EndRow();
        IExcelCell BeginCell();
        IExcelCell BeginCell(int columnIndex);
        void SkipCells(int count);
        void EndCell();
        IExcelGroup BeginGroup(bool isCollapsed);
        IExcelGroup BeginGroup(int outlineLevel, bool isCollapsed);
        void EndGroup();
    }
    public interface IExcelFormattable {
        ExcelFormat Format { get; set; }
    }
    public interface IExcelWorkbook {
        IExcelWorksheet CreateWorksheet();
        void EndWorksheet(IExcelWorksheet worksheet);
    }
    public interface IExcelWorksheet : IDisposable {
        string Name { get; set; }
        ExcelSheetVisibility Visibility { get; set; }
        IExcelMergedCells MergedCells { get; }
        /// <summary>
        /// Gives the frozen columns and rows; the xlsx exporter freezes only when either one is
        /// above zero.
        /// </summary>
        ExcelCellPosition SplitPosition { get; set; }
        IExcelOutlineProperties OutlineProperties { get; }
        IExcelColumn BeginColumn();
        IExcelColumn BeginColumn(int columnIndex);
        void SkipColumns(int count);
        void EndColumn(IExcelColumn column);
        IExcelRow BeginRow();
        IExcelRow BeginRow(int rowIndex);
        void SkipRows(int count);
        void EndRow(IExcelRow row);
        IExcelGroup BeginGroup(bool collapsed);
        IExcelGroup BeginGroup(int outlineLevel, bool collapsed);
        void EndGroup(IExcelGroup group);
    }
    /// <summary>
    /// These choose where an outline group's summary row or column sits; the xlsx exporter copies
    /// them to the sheet's RowSumsBelow and RowSumsRight.
    /// </summary>
    public interface IExcelOutlineProperties {
        bool SummaryBelow { get; set; }
        bool SummaryRight { get; set; }
    }
    public interface IExcelColumn : IExcelFormattable, IDisposable {
        int ColumnIndex { get; }
        /// <summary>
        /// The xlsx exporter sets the width from WidthInCharacters, and only when WidthInPixels is
        /// zero or more.
        /// </summary>
        int WidthInPixels { get; set; }
        float WidthInCharacters { get; set; }
        bool IsHidden { get; set; }
        bool IsCollapsed { get; set; }
        int OutlineLevel { get; set; }
    }
    public interface IExcelRow : IExcelFormattable, IDisposable {
        int RowIndex { get; }
        /// <summary>
        /// The xlsx exporter applies HeightInPoints only when it is zero or more, and hides a row
        /// by giving it zero height.
        /// </summary>
        float HeightInPoints { get; set; }
        int HeightInPixels { get; set; }
        bool IsHidden { get; set; }
        bool IsCollapsed { get; set; }
        IExcelCell CreateCell();
        IExcelCell CreateCell(int columnIndex);
        void SkipCells(int count);
    }
    public interface IExcelCell : IExcelFormattable, IDisposable {
        int RowIndex { get; }
        int ColumnIndex { get; }
        ExcelCellPosition Position { get; }
        ExcelVariantValue Value { get; set; }
    }
    public interface IExcelGroup : IDisposable {
        int OutlineLevel { get; set; }
        bool IsCollapsed { get; set; }
    }
    public interface IExcelMergedCells : IEnumerable<ExcelCellRange> {
        int Count { get; }
        void Add(ExcelCellRange range);
    }

    /// <summary>
    /// Keeps ranges in the order they were added; duplicates and overlaps are not checked.
    /// </summary>
    public class ExcelMergedCellsCollection : IExcelMergedCells {
        readonly List<ExcelCellRange> ranges = new();
        public int Count => ranges.Count;
        public void Add(ExcelCellRange range) => ranges.Add(range);
        public IEnumerator<ExcelCellRange> GetEnumerator() => ranges.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum ExcelSheetVisibility { Visible, Hidden, VeryHidden }
    public enum ExcelPositionType { Relative, Absolute }

    /// <summary>
    /// Column comes before row, as x before y, and the two-argument constructor makes both parts
    /// relative. The default struct value is column 0, row 0, both relative.
    /// </summary>
    public struct ExcelCellPosition {
        public int Column { get; }
        public int Row { get; }
        public ExcelPositionType ColumnType { get; }
        public ExcelPositionType RowType { get; }
        public ExcelCellPosition(int column, int row) : this(column, row, ExcelPositionType.Relative, ExcelPositionType.Relative) { }
        public ExcelCellPosition(int column, int row, ExcelPositionType columnType, ExcelPositionType rowType) {
            Column = column;
            Row = row;
            ColumnType = columnType;
            RowType = rowType;
        }
    }

    /// <summary>
    /// An inclusive block of cells, given by its first and last column and row.
    /// </summary>
    public class ExcelCellRange {
        public ExcelCellPosition TopLeft { get; }
        public ExcelCellPosition BottomRight { get; }
        /// <summary>
        /// Ranges are made only through FromLTRB.
        /// </summary>
        ExcelCellRange(ExcelCellPosition topLeft, ExcelCellPosition bottomRight) {
            TopLeft = topLeft;
            BottomRight = bottomRight;
        }
        /// <summary>
        /// Left and right are columns, top and bottom are rows, all inclusive. The xlsx exporter
        /// passes them to NPOI as zero-based indexes, so FromLTRB(0, 0, 2, 1) covers A1:C2.
        /// </summary>
        public static ExcelCellRange FromLTRB(int left, int top, int right, int bottom) => new(new ExcelCellPosition(left, top), new ExcelCellPosition(right, bottom));
    }

    /// <summary>
    /// None marks an empty value and is the default.
    /// </summary>
    public enum ExcelVariantValueType { None, Numeric, Boolean, DateTime, Text }

    /// <summary>
    /// A cell value: a number, a boolean, a date/time or text; null and DBNull give an empty value.
    /// </summary>
    public struct ExcelVariantValue {
        public ExcelVariantValueType Type { get; private set; }
        public double NumericValue { get; private set; }
        public bool BooleanValue { get; private set; }
        public DateTime DateTimeValue { get; private set; }
        public string TextValue { get; private set; }
        /// <summary>
        /// A default ExcelVariantValue is empty, because its Type is None.
        /// </summary>
        public bool IsEmpty => Type == ExcelVariantValueType.None;

        public static ExcelVariantValue FromObject(object value) {
            switch(value) {
                // Null and DBNull give the empty value.
                case null:
                case DBNull:
                    return new ExcelVariantValue();
                case bool b:
                    return new ExcelVariantValue { Type = ExcelVariantValueType.Boolean, BooleanValue = b };
                case DateTime dt:
                    return new ExcelVariantValue { Type = ExcelVariantValueType.DateTime, DateTimeValue = dt };
                case DateTimeOffset dto:
                    // Keeps the clock time of the offset value and drops the offset itself.
                    return new ExcelVariantValue { Type = ExcelVariantValueType.DateTime, DateTimeValue = dto.DateTime };
                case TimeSpan ts:
                    // A duration is stored in days, the unit Excel date values use: 36 hours
                    // becomes 1.5, which the TimeSpan number format shows as 36:00:00.
                    return new ExcelVariantValue { Type = ExcelVariantValueType.Numeric, NumericValue = ts.TotalDays };
                case Enum e:
                    // A boxed enum matches none of the integer cases, so it is written as its
                    // name.
                    return new ExcelVariantValue { Type = ExcelVariantValueType.Text, TextValue = e.ToString() };
                case string s:
                    return new ExcelVariantValue { Type = ExcelVariantValueType.Text, TextValue = s };
                case sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal:
                    // Every primitive number becomes a double; long and decimal values beyond
                    // double precision are rounded.
                    return new ExcelVariantValue { Type = ExcelVariantValueType.Numeric, NumericValue = Convert.ToDouble(value) };
                default:
                    // Anything else is written as its ToString text.
                    return new ExcelVariantValue { Type = ExcelVariantValueType.Text, TextValue = value.ToString() };
            }
        }
    }

    public enum ExcelHorizontalAlignment { General, Left, Center, Right, Fill }
    public enum ExcelVerticalAlignment { Top, Center, Bottom }
    public enum ExcelBorderLineStyle { None, Thin, Medium, Thick, Dashed, Dotted, Double }

    public class ExcelCellAlignment {
        public ExcelHorizontalAlignment HorizontalAlignment { get; set; }
        /// <summary>
        /// Starts at Bottom, which the xlsx exporter also uses for any value other than Top or
        /// Center.
        /// </summary>
        public ExcelVerticalAlignment VerticalAlignment { get; set; } = ExcelVerticalAlignment.Bottom;
        public bool WrapText { get; set; }
    }
    /// <summary>
    /// The xlsx exporter uses a side's color only when that side's line style is not None.
    /// </summary>
    public class ExcelBorder {
        public ExcelBorderLineStyle TopLineStyle { get; set; }
        public Color TopColor { get; set; }
        public ExcelBorderLineStyle BottomLineStyle { get; set; }
        public Color BottomColor { get; set; }
        public ExcelBorderLineStyle LeftLineStyle { get; set; }
        public Color LeftColor { get; set; }
        public ExcelBorderLineStyle RightLineStyle { get; set; }
        public Color RightColor { get; set; }
    }
    /// <summary>
    /// In the xlsx exporter, an empty name, a size of zero or less and an empty color leave the
    /// workbook's defaults in place.
    /// </summary>
    public class ExcelFont {
        public string Name { get; set; }
        public double Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public Color Color { get; set; }
    }
    /// <summary>
    /// An Excel number format code (FormatCode), such as the TimeSpan one "[h]:mm:ss".
    /// </summary>
    public class ExcelNumberFormat {
        /// <summary>
        /// The [h] part shows total hours, so durations longer than a day do not wrap back to zero.
        /// </summary>
        public static ExcelNumberFormat TimeSpan { get; } = new ExcelNumberFormat("[h]:mm:ss");
        public string FormatCode { get; }
        public ExcelNumberFormat(string formatCode) => FormatCode = formatCode;
    }
    /// <summary>
    /// The xlsx exporter caches one cell style per ExcelFormat object. ExcelFormat does not
    /// override Equals, so two separate objects with the same settings get two styles, while
    /// reusing one object shares a style.
    /// </summary>
    public class ExcelFormat {
        public ExcelCellAlignment Alignment { get; set; }
        public ExcelBorder Border { get; set; }
        public ExcelFont Font { get; set; }
        /// <summary>
        /// When NumberFormat is set, its code is used and NetFormatString is ignored.
        /// </summary>
        public ExcelNumberFormat NumberFormat { get; set; }
        /// <summary>
        /// A .NET format string ("d", "N2", "{0:0.00}") turned into an Excel format code on export.
        /// </summary>
        public string NetFormatString { get; set; }
        /// <summary>
        /// Tells the converter to read a one-letter NetFormatString as a standard date/time format
        /// rather than a number format.
        /// </summary>
        public bool IsDateTimeFormatString { get; set; }
    }
}
