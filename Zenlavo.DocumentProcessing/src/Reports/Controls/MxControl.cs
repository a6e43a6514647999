using System.Diagnostics;
using System.Drawing;
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.Generating;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Reports.Internal;

namespace Zenlavo.DocumentProcessing.Reports.Controls {
    /// <summary>
    /// A cell of a band's control grid. The plain control shows the value of its Expression
    /// ("{Field}") as text; Bounds are set by the band's layout.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay()}")]
    public class MxControl : MxComponent {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; } = 1;
        public int ColumnSpan { get; set; } = 1;
        public string Expression { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>
        /// A control that cannot render produces no object at all.
        /// </summary>
        public bool CanRender { get; set; } = true;
        public RectangleF Bounds { get; set; }
        public float Left => Bounds.Left;
        public float Top => Bounds.Top;
        public float Width => Bounds.Width;
        public float Height => Bounds.Height;

        public IRemObject CreateObject(IResourceStorage resStorage, IStringMeasurer measurer, object dataRow) {
            if(!CanRender)
                return null;
            var obj = CreateObjectCore(resStorage, measurer, dataRow);
            obj.Visible = Visible;
            obj.Tag = Tag;
            return obj;
        }

        protected virtual RemObject CreateObjectCore(IResourceStorage resStorage, IStringMeasurer measurer, object dataRow) {
            string text = string.Empty;
            if(!string.IsNullOrEmpty(Expression)) {
                string format = ExpressionHelper.ConvertToFormat(Expression, out string[] expressions);
                text = new RemTextCreatorProperties(format, expressions).Create(dataRow, string.Empty).Text;
            }
            return new RemTextObject { Text = text, StyleId = GetStyleId(resStorage), Rect = Bounds };
        }

        protected virtual string DebuggerDisplay() => $"{GetType().Name} [{RowIndex},{ColumnIndex}]";
    }

    /// <summary>
    /// A tree indent cell; Expanded null draws no expand box.
    /// </summary>
    public class MxExpandControl : MxControl {
        public bool? Expanded { get; set; }
        protected override RemObject CreateObjectCore(IResourceStorage resStorage, IStringMeasurer measurer, object dataRow)
            => new RemExpandObject { Expanded = Expanded, StyleId = GetStyleId(resStorage), Rect = Bounds };
    }

    /// <summary>
    /// Shows the boolean value of its Expression as a check box.
    /// </summary>
    public class MxCheckControl : MxControl {
        protected override RemObject CreateObjectCore(IResourceStorage resStorage, IStringMeasurer measurer, object dataRow) {
            bool? value = false;
            if(!string.IsNullOrEmpty(Expression)) {
                ExpressionHelper.ConvertToFormat(Expression, out string[] expressions);
                if(expressions.Length > 0 && RemTextCreatorProperty.TryGetValue(dataRow, expressions[0], out object v))
                    value = v as bool?;
            }
            return new RemCheckObject { Checked = value, StyleId = GetStyleId(resStorage), Rect = Bounds };
        }
    }
}
