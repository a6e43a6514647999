using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

namespace Zenlavo.DocumentProcessing.Reports.Internal {
    public static class ExpressionHelper {
        static readonly Regex placeholder = new Regex(@"\{([^{}:]+)(:[^{}]*)?\}");
        /// <summary>
        /// Turns "{A} / {B:N2}" into the format "{0} / {1:N2}" and the names [A, B].
        /// </summary>
        public static string ConvertToFormat(string expression, out string[] expressions) {
            var names = new List<string>();
            string format = placeholder.Replace(expression ?? string.Empty, m => {
                names.Add(m.Groups[1].Value.Trim());
                return "{" + (names.Count - 1) + m.Groups[2].Value + "}";
            });
            expressions = names.ToArray();
            return format;
        }
    }

    /// <summary>
    /// Lays cells out on a grid of row and column definitions: absolute lengths first, the space
    /// left over shared among star (and auto) lengths by their values.
    /// </summary>
    public class DefinitionHelper {
        readonly float[] columnOffsets;
        readonly float[] rowOffsets;

        public DefinitionHelper(IList<RowDefinition> rows, IList<ColumnDefinition> columns, float width, float height) {
            columnOffsets = GetOffsets(columns.Select(x => x.Width).ToList(), width);
            rowOffsets = GetOffsets(rows.Select(x => x.Height).ToList(), height);
        }

        public float TotalWidth => columnOffsets[^1];
        public float TotalHeight => rowOffsets[^1];

        static float[] GetOffsets(IList<MxLength> lengths, float basis) {
            float absolute = lengths.Where(x => !x.IsStar && !x.IsAuto).Sum(x => x.ToPoints());
            float stars = lengths.Where(x => x.IsStar || x.IsAuto).Sum(x => x.Value);
            float free = Math.Max(0, basis - absolute);
            var offsets = new float[lengths.Count + 1];
            for(int i = 0; i < lengths.Count; i++) {
                var length = lengths[i];
                float size = length.IsStar || length.IsAuto ? (stars > 0 ? free / stars * length.Value : 0) : length.ToPoints();
                offsets[i + 1] = offsets[i] + size;
            }
            return offsets;
        }

        public RectangleF GetBounds(int rowIndex, int columnIndex, int rowSpan, int columnSpan) {
            int lastColumn = Math.Min(columnOffsets.Length - 1, columnIndex + Math.Max(1, columnSpan));
            int lastRow = Math.Min(rowOffsets.Length - 1, rowIndex + Math.Max(1, rowSpan));
            columnIndex = Math.Min(columnIndex, columnOffsets.Length - 1);
            rowIndex = Math.Min(rowIndex, rowOffsets.Length - 1);
            return RectangleF.FromLTRB(columnOffsets[columnIndex], rowOffsets[rowIndex], columnOffsets[lastColumn], rowOffsets[lastRow]);
        }
    }
}

// Namespace the report callers import (the display-text getter of masks is Zenlavo.AvaloniaUI.Controls's own).
namespace Zenlavo.DocumentProcessing.Reports.Configuration {
    internal static class NamespaceDoc { }
}

namespace Zenlavo.DocumentProcessing.Reports.Events {
    /// <summary>
    /// Lets a handler replace the text shown for a data row's field; DisplayText stays null when
    /// nobody sets it.
    /// </summary>
    public class DisplayTextEventArgs : System.EventArgs {
        public object DataRow { get; }
        public string Column { get; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
        public DisplayTextEventArgs(object dataRow, string column) {
            DataRow = dataRow;
            Column = column;
        }
    }
}
