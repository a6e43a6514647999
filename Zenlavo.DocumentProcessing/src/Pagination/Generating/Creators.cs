/*
 * Turns report controls and data rows into page objects. The base text creator returns the
 * control's own text. Property creators read one field from a row, either as a dictionary key or
 * as a dotted property path, and an optional display-text handler takes priority over that field.
 * The multi-field and variable creators feed several values into one composite format; the
 * variable creator leaves report variables empty so the document generator can fill them after
 * pagination. RemBandCreator places a band's controls on its grid whenever it is built or its
 * margins change, then asks each control for an object per data row.
 */
using System.Collections;
using System.Drawing;
using System.Globalization;
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Reports;
using Zenlavo.DocumentProcessing.Reports.Bands;
using Zenlavo.DocumentProcessing.Reports.Events;
using Zenlavo.DocumentProcessing.Reports.Internal;

namespace Zenlavo.DocumentProcessing.Reports.Internal {
    /// <summary>
    /// Makes the text object of a text control: the plain creator shows the control's own text.
    /// </summary>
    public class RemTextCreator {
        /// <summary>
        /// Ignores the data row; the given text is used as is.
        /// </summary>
        public virtual RemTextObject Create(object dataRow, string text) => new RemTextObject { Text = text };
    }

    /// <summary>
    /// Shows one field of the data row; a display-text handler may replace the text.
    /// </summary>
    public class RemTextCreatorProperty : RemTextCreator {
        /// <summary>
        /// Optional hook; when it sets DisplayText, that text wins over both the field value and
        /// the fallback text.
        /// </summary>
        readonly Action<DisplayTextEventArgs> invoke;
        protected string PropertyName { get; }

        public RemTextCreatorProperty(string propertyName, Action<DisplayTextEventArgs> invoke = null) {
            PropertyName = propertyName;
            this.invoke = invoke;
        }

        /// <summary>
        /// Precedence is the handler's text, then the field value converted with the current
        /// culture, then the control's text when the field cannot be read. A field that exists but
        /// holds null converts to an empty string and does not fall back.
        /// </summary>
        public override RemTextObject Create(object dataRow, string text) {
            string customText = GetCustomDisplayText(dataRow);
            if(customText == null)
                customText = TryGetPropertyValue(dataRow, out object value) ? Convert.ToString(value, CultureInfo.CurrentCulture) : text;
            return new RemTextObject { Text = customText };
        }

        /// <summary>
        /// Returns null when no handler is set or the handler leaves DisplayText null, so callers
        /// go on to their own text. The handler receives the field value only when it can be read.
        /// </summary>
        protected string GetCustomDisplayText(object dataRow) {
            if(invoke == null)
                return null;
            var e = new DisplayTextEventArgs(dataRow, PropertyName);
            if(TryGetPropertyValue(dataRow, out object value))
                e.Value = value;
            invoke(e);
            return e.DisplayText;
        }

        protected bool TryGetPropertyValue(object dataRow, out object value) => TryGetValue(dataRow, PropertyName, out value);

        /// <summary>
        /// Reads a field of a data row: a dictionary entry or a (dotted) property path.
        /// </summary>
        public static bool TryGetValue(object dataRow, string name, out object value) {
            // value is always null when the method returns false.
            value = null;
            if(dataRow == null || string.IsNullOrEmpty(name))
                return false;
            // A dictionary matches the whole name as one key, so "Customer.Name" is looked up
            // literally and never split into a path.
            if(dataRow is IDictionary dictionary) {
                if(!dictionary.Contains(name))
                    return false;
                value = dictionary[name];
                return true;
            }
            object current = dataRow;
            // Each dotted segment names a public property of the previous value's runtime type;
            // "Customer.Name" reads row.Customer, then its Name. A null partway through fails, but
            // a null at the last step succeeds with value null.
            foreach(var part in name.Split('.')) {
                if(current == null)
                    return false;
                var property = current.GetType().GetProperty(part);
                if(property == null)
                    return false;
                current = property.GetValue(current);
            }
            value = current;
            return true;
        }
    }

    /// <summary>
    /// Shows one field through a format such as "{0:N2}".
    /// </summary>
    public class RemFormatCreatorProperty : RemTextCreatorProperty {
        readonly string format;
        public RemFormatCreatorProperty(string format, string propertyName, Action<DisplayTextEventArgs> invoke) : base(propertyName, invoke) {
            // A null or empty format becomes "{0}", which prints the value alone.
            this.format = string.IsNullOrEmpty(format) ? "{0}" : format;
        }
        public override RemTextObject Create(object dataRow, string text) {
            string customText = GetCustomDisplayText(dataRow);
            if(customText == null) {
                // With no property name, the format is shown literally and is not passed through
                // string.Format, so its braces stay in the text.
                if(string.IsNullOrEmpty(PropertyName))
                    customText = format;
                else if(TryGetPropertyValue(dataRow, out object value))
                    customText = string.Format(CultureInfo.CurrentCulture, format, value);
                else
                    customText = text;
            }
            return new RemTextObject { Text = customText };
        }
    }

    /// <summary>
    /// Shows several fields through one format.
    /// </summary>
    public class RemTextCreatorProperties : RemTextCreator {
        readonly string format;
        readonly string[] names;
        public RemTextCreatorProperties(string format, string[] names) {
            this.format = format;
            this.names = names;
        }
        public override RemTextObject Create(object dataRow, string text) {
            // Each name fills the placeholder at its own index, and unreadable fields become null,
            // which string.Format prints as empty. The control's text argument is not used.
            var values = names.Select(x => RemTextCreatorProperty.TryGetValue(dataRow, x, out object v) ? v : null).ToArray();
            return new RemTextObject { Text = string.Format(CultureInfo.CurrentCulture, format, values) };
        }
    }

    /// <summary>
    /// Text with report variables ({PageNumber}, {TotalPageCount} …): the values are filled in by
    /// the document generator once every page is known; data fields are read now.
    /// </summary>
    public class RemTextCreatorVariables : RemTextCreator {
        readonly string format;
        readonly string[] names;
        public RemTextCreatorVariables(string format, string[] names) {
            this.format = format;
            this.names = names;
        }
        public override RemTextObject Create(object dataRow, string text) {
            // Report variable names get a null slot that the generator fills later. Other names
            // are read from the row now, because the row is not available once pagination ends.
            var values = names.Select(x => VariableId.AllNames.Contains(x) ? null : RemTextCreatorProperty.TryGetValue(dataRow, x, out object v) ? v : null).ToArray();
            // Text keeps the unformatted format here; the generator's ResolveVariables replaces it
            // with the formatted result and clears Variables.
            return new RemTextObject { Text = format, Variables = names, Values = values };
        }
    }

}

namespace Zenlavo.DocumentProcessing.Pagination.RemObjects {
    /// <summary>
    /// The setters return the builder so calls can chain; Build constructs a new RemStyle from the
    /// accumulated style each time it is called.
    /// </summary>
    public class StyleBuilder {
        readonly RemStyle style;
        public StyleBuilder(RemStyle source) => style = new RemStyle(source);
        public StyleBuilder SetBorderStyle(BorderStyle borderStyle) {
            style.BorderStyle = borderStyle;
            return this;
        }
        public StyleBuilder SetBackgroundColor(Color color) {
            style.BackgroundColor = color;
            return this;
        }
        public RemStyle Build() => new RemStyle(style);
    }
}

namespace Zenlavo.DocumentProcessing.Pagination.Generating {
    /// <summary>
    /// Makes the band objects of one MxBand: lays its controls out on the band's control grid
    /// and creates one object per control for a data row.
    /// </summary>
    public class RemBandCreator {
        readonly MxBand band;
        readonly float width;
        readonly float height;
        readonly StringMeasurer measurer;

        /// <summary>
        /// Never null, because the setter replaces null with MxMargins.Empty; every assignment lays
        /// the controls out again.
        /// </summary>
        MxMargins margins = MxMargins.Empty;
        public MxMargins Margins {
            get => margins;
            set {
                margins = value ?? MxMargins.Empty;
                UpdateLayout();
            }
        }

        public RemBandCreator(MxBand band, float width, float height, StringMeasurer measurer) {
            this.band = band;
            this.width = width;
            this.height = height;
            this.measurer = measurer;
            UpdateLayout();
        }

        /// <summary>
        /// Only the left and right margins shrink the grid width, while the grid gets the full
        /// height; the top and bottom margins are added in Create instead. For example, width 500
        /// with left 20 and right 30 leaves 450 for the columns.
        /// </summary>
        public void UpdateLayout() {
            float innerWidth = width - Margins.ToPoints(x => x.Left + x.Right);
            var helper = new DefinitionHelper(band.ControlRows, band.ControlColumns, innerWidth, height);
            foreach(var control in band.Controls)
                control.Bounds = helper.GetBounds(control.RowIndex, control.ColumnIndex, control.RowSpan, control.ColumnSpan);
        }

        /// <summary>
        /// The band is as tall as its rows or its tallest (grown) object; objects that end on the
        /// band's last row line are stretched to that height.
        /// </summary>
        public RemBand Create(IResourceStorage resStorage, object dataRow, float topMargin) {
            var result = new RemBand { BandType = band.BandType.ToRemBandType() };
            // This is the bottom of the lowest grid cell, measured before any object grows.
            float rowsHeight = band.Controls.Count == 0 ? 0 : band.Controls.Max(x => x.Bounds.Bottom);
            foreach(var control in band.Controls) {
                // A control may return null and then contributes no object.
                var obj = control.CreateObject(resStorage, measurer, dataRow);
                if(obj != null)
                    result.Objects.Add(obj);
            }
            // For example, if the rows end at 40 and a grown text object ends at 55, the band is
            // 55 tall.
            float bandHeight = Math.Max(rowsHeight, result.Objects.Select(x => x.Bottom).DefaultIfEmpty(0).Max());
            foreach(var obj in result.Objects) {
                // Only objects ending on the rows' bottom line (within 0.01) are stretched, so in
                // that example a cell ending at 40 now ends at 55, while objects ending higher
                // keep their size.
                if(Math.Abs(obj.Bottom - rowsHeight) < 0.01f && obj.Bottom < bandHeight)
                    obj.Rect = RectangleF.FromLTRB(obj.Left, obj.Top, obj.Right, bandHeight);
            }
            // The shift comes after stretching, so the comparison above still works in unshifted
            // band coordinates.
            result.Offset(Margins.ToPoints(x => x.Left), topMargin);
            // topMargin counts both as the shift and as part of the height, and the bottom margin
            // is added below the content.
            result.Height = bandHeight + topMargin + Margins.ToPoints(x => x.Bottom);
            return result;
        }
    }
}
