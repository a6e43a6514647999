/*
 * Turns a data control's visible columns and their band hierarchy into report layout objects: a
 * group header band holding band captions above a row of column captions, a page-number header,
 * column definitions, and one data-bound control per column. It is a base class with a protected
 * constructor, so subclasses use these protected helpers to build a report. They share the
 * options, the colors, the fixed offset width and the offset style set by the constructor. Offset
 * columns come before the data columns, and the first visible column spans them as well as its own
 * grid column, so offsetCount + 1 grid columns.
 */
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.Pdf;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Printing;
using Zenlavo.DocumentProcessing.Reports;
using Zenlavo.DocumentProcessing.Reports.Bands;
using Zenlavo.DocumentProcessing.Reports.Controls;
using Zenlavo.Drawing.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TextWrapping = Avalonia.Media.TextWrapping;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class DataControlReportConverter {
        /// <summary>
        /// Style given to every control made by CreateOffset; inset solid border in the border
        /// color with a transparent background.
        /// </summary>
        private readonly RemStyle offsetStyle;

        protected PageExportOptions Options { get; init; }

        /// <summary>
        /// Width of one offset grid column: 22 pixels converted to points, used by
        /// CreateColumnDefinitions.
        /// </summary>
        protected float Offset { get; init; }

        protected PageExportColors Colors { get; init; }

        protected virtual bool ShowBands => Options.ShowBands ?? true;

        protected virtual bool ShowColumnHeaders => Options.ShowColumnHeaders ?? true;

        protected DataControlReportConverter(PageExportOptions options, PageExportColors colors) {
            Options = options;
            Colors = colors;
            Offset = (float)ConvertPixels.ToPoints(22);
            offsetStyle = new RemStyle() { BorderColor = colors.Border, BorderStyle = BorderStyle.InsetSolid, BackgroundColor = System.Drawing.Color.Transparent };
        }

        /// <summary>
        /// Returns null when neither bands nor column headers are shown. The last grid column's
        /// cell gets a solid border; every other cell gets the outset style and a RightBorder tag.
        /// </summary>
        protected MxGroupHeaderBand CreateColumnHeader(IReadOnlyList<ColumnBase> visibleColumns, IReadOnlyList<DataControlBandBase> allBands, double headerHeight, int offsetCount) {
            var style = CreateStyle(CreateFont(weight: FontWeight.SemiBold));
            style.BorderStyle = BorderStyle.Outset;
            style.BackgroundColor = Colors.ColumnHeaderBackground;
            var styleBorderTop = new RemStyle(style);
            styleBorderTop.BorderStyle = BorderStyle.Solid;
            // The first header cell covers all offset columns plus its own, e.g. offsetCount 2
            // gives a span of 3, and the next column starts at grid column 3.
            var columnOffset = offsetCount + 1;
            if(ShowBands && allBands.Count > 0) {
                var bandControls = CreateBandControls(visibleColumns, allBands, columnOffset).ToList();
                // Right edge of the widest band cell, used to find the cells that touch the last
                // grid column; 0 when no band cells exist.
                var maxColumnIndex = bandControls
                    .Select(x => x.ColumnIndex + x.ColumnSpan)
                    .DefaultIfEmpty()
                    .Max();
                // Bottom edge of the band cells, which is the number of band rows; the column
                // caption row is placed at this index, and incrementing it afterwards yields the
                // total row count.
                var maxRowIndex = bandControls
                    .Select(x => x.RowIndex + x.RowSpan)
                    .DefaultIfEmpty()
                    .Max();
                foreach(var bandControl in bandControls) {
                    if(bandControl.ColumnIndex + bandControl.ColumnSpan != maxColumnIndex) {
                        bandControl.Style = new RemStyle(style) {
                            HorizontalTextAlignment = bandControl.HorizontalTextAlignment,
                            VerticalTextAlignment = bandControl.VerticalTextAlignment
                        };
                        bandControl.Tag = RemObjectTag.RightBorder;
                    } else {
                        bandControl.Style = new RemStyle(styleBorderTop) {
                            HorizontalTextAlignment = bandControl.HorizontalTextAlignment,
                            VerticalTextAlignment = bandControl.VerticalTextAlignment
                        };
                    }
                }
                var controls = new List<MxControl>(bandControls);
                if(ShowColumnHeaders) {
                    var columnHeaderControls = CreateColumnHeaderControls(visibleColumns, columnOffset, maxRowIndex, style, styleBorderTop);
                    controls.AddRange(columnHeaderControls);
                    maxRowIndex++;
                }
                return new MxGroupHeaderBand() {
                    ControlRows = Enumerable.Repeat(new RowDefinition() { Height = LengthFromPixels(headerHeight) }, maxRowIndex).ToList(),
                    ControlColumns = CreateColumnDefinitions(visibleColumns, offsetCount).ToList(),
                    Level = 0,
                    Controls = controls
                };
            } 
            if(ShowColumnHeaders) {
                var columnHeaderControls = CreateColumnHeaderControls(visibleColumns, columnOffset, 0, style, styleBorderTop).ToList();
                return new MxGroupHeaderBand() {
                    ControlRows = { new RowDefinition() { Height = LengthFromPixels(headerHeight) } },
                    ControlColumns = CreateColumnDefinitions(visibleColumns, offsetCount).ToList(),
                    Level = 0,
                    Controls = columnHeaderControls
                };
            }
            return null;

            // Builds a matrix with one row per band level, each row as wide as the grid, then
            // merges equal neighbouring cells into spanned text controls.
            static IEnumerable<MxTextControl> CreateBandControls(IReadOnlyList<ColumnBase> source, IReadOnlyList<DataControlBandBase> allBands, int firstColumnSpan) {
                var topLevelBands = new List<DataControlBandBase>();
                for(int i = 0; i < source.Count; i++) {
                    // A column with no band name, or a name matched by no band, contributes a null
                    // cell; the first column is repeated firstColumnSpan times so the list lines
                    // up with the grid.
                    var bandName = source[i].BandName;
                    var band = !string.IsNullOrEmpty(bandName) ? allBands.FirstOrDefault(x => x.BandName == bandName) : null;
                    if(i == 0) {
                        topLevelBands.AddRange(Enumerable.Repeat(band, firstColumnSpan));
                    } else
                        topLevelBands.Add(band);
                }

                var visibilityMatrix = new List<List<DataControlBandBase>>();
                // When no column belongs to a band, no band rows are produced.
                if(topLevelBands.Any(x => x != null))
                    visibilityMatrix.Add(topLevelBands);
                else
                    return Array.Empty<MxTextControl>();
                // Repeatedly replaces each cell of the top row with its parent band, taken from
                // allBands, and inserts the new row above it; a band without a parent keeps
                // itself. The loop stops once a new row equals the current top row. For example,
                // columns A and B in band B1 and C in band B2, both under R, give the rows [R,R,R]
                // over [B1,B1,B2]. Parents are found only if allBands holds nested bands as well.
                for(; ; ) {
                    var result = new List<DataControlBandBase>();
                    foreach(var band in visibilityMatrix[0]) {
                        var parentBand = allBands.FirstOrDefault(x => x.BandsCore.Contains(band));
                        result.Add(parentBand ?? band);
                    }
                    if(AreEqual(result, visibilityMatrix[0]))
                        break;
                    visibilityMatrix.Insert(0, result);
                }
                var itemsMatrix = new Dictionary<ValueTuple<int, int>, MxTextControl>();
                var bands = new Dictionary<MxTextControl, DataControlBandBase>();
                for(int rowIndex = 0; rowIndex < visibilityMatrix.Count; rowIndex++) {
                    var row = visibilityMatrix[rowIndex];
                    for(int columnIndex = 0; columnIndex < row.Count; columnIndex++) {
                        var band = row[columnIndex];
                        // A cell with the same band as the cell above extends that control
                        // downward. If the cell to its left already maps to the same control, the
                        // column span grows as well.
                        if(itemsMatrix.TryGetValue((rowIndex - 1, columnIndex), out var prevRowTextControl) && GetBand(prevRowTextControl) == band) {
                            prevRowTextControl.RowSpan = rowIndex - prevRowTextControl.RowIndex + 1;
                            if(itemsMatrix.TryGetValue((rowIndex, columnIndex - 1), out var sameTextControl) && sameTextControl == prevRowTextControl) {
                                prevRowTextControl.ColumnSpan = columnIndex - prevRowTextControl.ColumnIndex + 1;
                            }
                            itemsMatrix.Add((rowIndex, columnIndex), prevRowTextControl);
                            continue;
                        }
                        // Otherwise, a cell with the same band as its left neighbour widens that
                        // control. In the example, B1 at columns 0 and 1 becomes one control with
                        // ColumnSpan 2, and R on the top row gets ColumnSpan 3.
                        if(itemsMatrix.TryGetValue((rowIndex, columnIndex - 1), out var prewColumnTextControl) && GetBand(prewColumnTextControl) == band) {
                            prewColumnTextControl.ColumnSpan = columnIndex - prewColumnTextControl.ColumnIndex + 1;
                            itemsMatrix.Add((rowIndex, columnIndex), prewColumnTextControl);
                            continue;
                        }
                        // Cells without a band get no caption, near horizontal alignment and
                        // centered vertical alignment.
                        var horizontalAlignment = band != null ? ToTextAligment(band.HeaderHorizontalAlignment) : TextAlignment.Near;
                        var verticalAlignment = band != null ? ToTextAligment(band.HeaderVerticalAlignment) : TextAlignment.Center;
                        var textControl = new MxTextControl() {
                            RowIndex = rowIndex,
                            ColumnIndex = columnIndex,
                            RowSpan = 1,
                            ColumnSpan = 1,
                            Text = band?.ActualCaption.ToString() ?? band?.BandName,
                            HorizontalTextAlignment = horizontalAlignment,
                            VerticalTextAlignment = verticalAlignment
                        };
                        // Records the band of each new control so later cells can compare against
                        // it; null-band cells are recorded too, so adjacent empty cells merge.
                        bands.Add(textControl, band);
                        itemsMatrix.Add((rowIndex, columnIndex), textControl);
                    }
                }
                // Spanned cells map to the same control several times, so duplicates are removed
                // before ordering by column, then row.
                return itemsMatrix.Values.Distinct().OrderBy(x => x.ColumnIndex).ThenBy(x => x.RowIndex);

                DataControlBandBase GetBand(MxTextControl tc) {
                    return bands.TryGetValue(tc, out var result) ? result : null;
                }
            }
        }
        /// <summary>
        /// Flattens a band tree depth first and yields nested bands before their parent, e.g. R
        /// containing B1 yields B1, then R.
        /// </summary>
        protected static IEnumerable<DataControlBandBase> AllBands(IEnumerable<DataControlBandBase> bands) {
            foreach(var band in bands) {
                foreach(var nestedBand in AllBands(band.BandsCore.OfType<DataControlBandBase>()))
                    yield return nestedBand;
                yield return band;
            }
        }

        /// <summary>
        /// This is an iterator, so the argument check runs only when the result is enumerated.
        /// Column 0 sits at grid column 0 and spans firstColumnSpan; column i &gt; 0 sits at i +
        /// firstColumnSpan - 1. Only the last column gets style2 and no RightBorder tag.
        /// </summary>
        static IEnumerable<MxControl> CreateColumnHeaderControls(IReadOnlyList<ColumnBase> source, int firstColumnSpan, int rowIndex, RemStyle style, RemStyle style2) {
            if(firstColumnSpan <= 0)
                throw new ArgumentException(nameof(firstColumnSpan));
            for(int i = 0; i < source.Count; i++) {
                var control = i == 0 ? CreateColumnHeaderControl(source[i], rowIndex, i, firstColumnSpan) : CreateColumnHeaderControl(source[i], rowIndex, i + firstColumnSpan - 1);
                if(i < source.Count - 1) {
                    control.Style = new RemStyle(style) {
                        HorizontalTextAlignment = control.HorizontalTextAlignment,
                        VerticalTextAlignment = control.VerticalTextAlignment
                    };
                    control.Tag = RemObjectTag.RightBorder;
                } else {
                    control.Style = new RemStyle(style2) {
                        HorizontalTextAlignment = control.HorizontalTextAlignment,
                        VerticalTextAlignment = control.VerticalTextAlignment
                    };
                }
                yield return control;
            }
        }

        /// <summary>
        /// Caption cell for one column, aligned like the column header; RowSpan is left unset.
        /// </summary>
        static MxTextControl CreateColumnHeaderControl(ColumnBase column, int rowIndex, int columnIndex, int columnSpan = 1) {
            var horizontalAlignment = ToTextAligment(column.HeaderHorizontalAlignment);
            var verticalAlignment = ToTextAligment(column.HeaderVerticalAlignment);
            return new MxTextControl() {
                RowIndex = rowIndex,
                ColumnIndex = columnIndex,
                ColumnSpan = columnSpan,
                Text = column.ActualCaption.ToString(),
                HorizontalTextAlignment = horizontalAlignment,
                VerticalTextAlignment = verticalAlignment
            };
        }

        /// <summary>
        /// A single full-width row showing the current page and the total page count, centered.
        /// </summary>
        protected MxBand CreatePageHeader() {
            var header = new MxBand() {
                BandType = MxBandType.PageHeader
            };
            // Height 30 is used directly in pixel units, without the point conversion done by
            // LengthFromPixels.
            header.ControlRows.Add(new RowDefinition() { Height = new MxLength(30, MxUnitType.Pixel) });
            header.ControlColumns.Add(new ColumnDefinition() { Width = new MxLength(1, MxUnitType.Star) });
            header.Controls.Add(new MxTextControl {
                RowIndex = 0,
                ColumnIndex = 0,
                Expression = "{PageNumber} / {TotalPageCount}",
                Style = CreateStyle(12, x => { x.HorizontalTextAlignment = TextAlignment.Center; })
            });
            return header;
        }

        /// <summary>
        /// Offset columns get a fixed width; data columns are star-sized by their actual widths, so
        /// widths 100 and 50 share the remaining space 2:1.
        /// </summary>
        protected IEnumerable<ColumnDefinition> CreateColumnDefinitions(IReadOnlyList<ColumnBase> source, int offsetCount) {
            for(int i = 0; i < offsetCount; i++) {
                yield return new ColumnDefinition() { Width = new MxLength(Offset, MxUnitType.Pixel) };
            }
            foreach(var item in source) {
                yield return new ColumnDefinition() { Width = new MxLength((float)item.ActualWidth, MxUnitType.Star) };
            }
        }

        /// <summary>
        /// T needs a public parameterless constructor for Activator. The control starts hidden with
        /// the offset style and Offset tag; the callback runs last and can change any of these.
        /// </summary>
        protected T CreateOffset<T>(int rowIndex, int columnIndex, Action<T> callback = null) where T : MxControl {
            var result = Activator.CreateInstance<T>();
            result.RowIndex = rowIndex;
            result.ColumnIndex = columnIndex;
            result.Style = offsetStyle;
            result.Visible = false;
            result.Tag = RemObjectTag.Offset;
            if(callback != null)
                callback(result);
            return result;
        }

        /// <summary>
        /// A text editor column gives a masked text control, a check editor column gives a check
        /// control, and any other column gives a plain control; all of them are bound to the field
        /// expression.
        /// </summary>
        protected static MxControl CreateDataControl(ColumnBase column, RemStyle style, int rowIndex, int columnIndex, int columnSpan = 1) {
            if(column.ActualEditorProperties is TextEditorProperties textEditorProperties) {
                var horizontalAlignment = ToTextAligment(GetHorizontalContentAlignment(column));
                var verticalAlignment = ToTextAligment(GetVerticalContentAlignment(column));
                var wordWrapping = ToWordWrapping(textEditorProperties.TextWrapping);
                var control = new MxTextMaskControl() {
                    RowIndex = rowIndex,
                    ColumnIndex = columnIndex,
                    ColumnSpan = columnSpan,
                    Expression = GetExpression(column.FieldName),
                    DisplayFormatString = CorrectDisplayFormat(textEditorProperties.DisplayFormatString),
                    Style = new RemStyle(style) {
                        HorizontalTextAlignment = horizontalAlignment,
                        VerticalTextAlignment = verticalAlignment,
                        WordWrapping = wordWrapping,
                    },
                    HorizontalTextAlignment = horizontalAlignment,
                    VerticalTextAlignment = verticalAlignment,
                    CanGrow = wordWrapping == WordWrapping.Wrap,
                    KeepTogether = true
                };
                // The editor mask is carried over only when it is also used as the display format.
                if(textEditorProperties.MaskUseAsDisplayFormat) {
                    control.Mask = textEditorProperties.Mask;
                    control.MaskType = textEditorProperties.MaskType;
                }
                return control;
            }
            if(column.ActualEditorProperties is CheckEditorProperties checkeditProperties) {
                return new MxCheckControl {
                    RowIndex = rowIndex,
                    ColumnIndex = columnIndex,
                    ColumnSpan = columnSpan,
                    Expression = GetExpression(column.FieldName),
                    Style = style
                };
            }
            return new MxControl {
                RowIndex = rowIndex,
                ColumnIndex = columnIndex,
                ColumnSpan = columnSpan,
                Expression = GetExpression(column.FieldName),
                Style = style
            };
        }

        /// <summary>
        /// Falls back to the data type's default when there are no editor properties or their
        /// horizontal alignment is unset.
        /// </summary>
        protected static HorizontalAlignment GetHorizontalContentAlignment(ColumnBase column) {
            return column.ActualEditorProperties?.HorizontalContentAlignment == null ? ColumnBase.GetDefaultHorizontalContentAlignment(column.ActualDataType) : column.ActualEditorProperties.HorizontalContentAlignment.Value;
        }

        protected static VerticalAlignment GetVerticalContentAlignment(ColumnBase column) {
            // Without editor properties, content is vertically centered.
            return column.ActualEditorProperties == null ? VerticalAlignment.Center : column.ActualEditorProperties.VerticalContentAlignment;
        }

        /// <summary>
        /// With FitToPageWidth, uses the paper width for the orientation minus 1. Otherwise uses
        /// the sum of the column widths plus the left and right margins, e.g. 100 + 150 + 20 + 20 =
        /// 290 pixels, converted to points.
        /// </summary>
        protected MxLength GetPageWidth(IReadOnlyList<ColumnBase> columns, MxMargins margins) {
            if(Options.FitToPageWidth)
                return new MxLength(Options.PaperKind.GetPaperWidth(Options.Landscape) - 1, MxUnitType.Pixel);
            return LengthFromPixels(columns.Select(x => x.ActualWidth).Sum() + margins.Left + margins.Right);
        }

        protected static string GetExpression(string fieldName) {
            // "Price" becomes "{Price}"; a null or empty field name gives an empty expression.
            return string.IsNullOrEmpty(fieldName) ? string.Empty : "{" + fieldName + "}";
        }

        /// <summary>
        /// Wraps a bare format in a composite placeholder, e.g. "N2" becomes "{0:N2}"; a format
        /// already containing '{' is kept, and null or empty is returned unchanged.
        /// </summary>
        protected static string CorrectDisplayFormat(string format) {
            if(string.IsNullOrEmpty(format))
                return format;
            return format.Contains('{') ? format : string.Format("{{0:{0}}}", format);
        }

        protected RemStyle CreateStyle(float fontSize = 12, Action<RemStyle> callback = null) {
            return CreateStyle(CreateFont(), fontSize, callback);
        }
        /// <summary>
        /// The font size is given in pixels and stored in points; the callback runs after the
        /// defaults, so it can override them.
        /// </summary>
        protected RemStyle CreateStyle(FontDescriptor fontDescriptor, float fontSize = 12, Action<RemStyle> callback = null) {
            RemStyle result = new RemStyle() {
                FontDescriptor = fontDescriptor,
                BorderColor = Colors.Border,
                TextDecorations = TextDecorations.None,
                FontSize = (float)ConvertPixels.ToPoints(fontSize),
            };
            if(callback != null)
                callback(result);
            return result;
        }
        /// <summary>
        /// Converts pixels to points but marks the length with the Pixel unit, as the other lengths
        /// built here are.
        /// </summary>
        protected static MxLength LengthFromPixels(double value) {
            return new MxLength((float)ConvertPixels.ToPoints((float)value), MxUnitType.Pixel);
        }

        /// <summary>
        /// Every font built here is Arial.
        /// </summary>
        protected static FontDescriptor CreateFont(GraphicsFontStyle style = GraphicsFontStyle.Normal, FontWeight weight = FontWeight.Normal, FontStretch stretch = FontStretch.Normal) {
            return new FontDescriptor("Arial", style, weight, stretch);
        }

        /// <summary>
        /// A null alignment or an unlisted value gives Near, and Stretch is treated as Center.
        /// </summary>
        static TextAlignment ToTextAligment(HorizontalAlignment? source) {
            if(source == null)
                return TextAlignment.Near;
            return source switch {
                HorizontalAlignment.Left => TextAlignment.Near,
                HorizontalAlignment.Center or HorizontalAlignment.Stretch => TextAlignment.Center,
                HorizontalAlignment.Right => TextAlignment.Far,
                _ => TextAlignment.Near,
            };
        }

        /// <summary>
        /// Only NoWrap clips; any other wrapping mode wraps.
        /// </summary>
        static WordWrapping ToWordWrapping(TextWrapping textWrapping) {
            return textWrapping == TextWrapping.NoWrap ? WordWrapping.Clip : WordWrapping.Wrap;
        }

        /// <summary>
        /// A null alignment or an unlisted value gives Near, and Stretch is treated as Center.
        /// </summary>
        static TextAlignment ToTextAligment(VerticalAlignment? source) {
            if(source == null)
                return TextAlignment.Near;
            return source switch {
                VerticalAlignment.Top => TextAlignment.Near,
                VerticalAlignment.Center or VerticalAlignment.Stretch => TextAlignment.Center,
                VerticalAlignment.Bottom => TextAlignment.Far,
                _ => TextAlignment.Near,
            };
        }

        /// <summary>
        /// Copies each side into the margins in left, top, right, bottom order, in pixel units.
        /// </summary>
        protected static MxMargins ToMxMargins(Margins margins) {
            return new MxMargins(margins.Left, margins.Top, margins.Right, margins.Bottom, MxUnitType.Pixel);
        }

        /// <summary>
        /// Compares the lists element by element with object.Equals; the band level loop uses it to
        /// stop once the parent row equals the current top row.
        /// </summary>
        static bool AreEqual<T>(IList<T> a, IList<T> b) {
            if(a.Count != b.Count)
                return false;
            for(int i = 0; i < a.Count; i++) {
                if(!object.Equals(a[i], b[i]))
                    return false;
            }
            return true;
        }
    }
}
