/*
 * Models a laid-out report: a document holds pages, a page holds positioned boxes, and each box
 * names its style by an integer id that is looked up in a storage shared by the whole document.
 * Drawing a box fetches that style, fills the background, lets the subclass draw its content, and
 * then strokes the borders on top. Bands group objects of one band type under a height before they
 * are placed on a page. A page draws its objects' styles through its own ResourceStorage, which
 * RemDocument does not fill in for the pages it holds.
 */
using System.Drawing;
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Printing;
using Zenlavo.Drawing.Internal;

// The laid-out document: pages of positioned objects (in points, y downward from the page top),
// with their styles kept once in the document's resource storage.
namespace Zenlavo.DocumentProcessing.Pagination.RemObjects {
    /// <summary>
    /// These defaults apply to every freshly built style, including the fallback Draw uses for an
    /// unknown id: 12-point black text that wraps, near horizontal alignment, centred vertically,
    /// no background, and a black border 0.5 wide.
    /// </summary>
    public class RemStyle {
        public FontDescriptor FontDescriptor { get; set; }
        public TextDecorations TextDecorations { get; set; }
        public float FontSize { get; set; } = 12;
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackgroundColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Black;
        public BorderStyle BorderStyle { get; set; }
        public float BorderWidth { get; set; } = 0.5f;
        public TextAlignment HorizontalTextAlignment { get; set; } = TextAlignment.Near;
        public TextAlignment VerticalTextAlignment { get; set; } = TextAlignment.Center;
        public WordWrapping WordWrapping { get; set; } = WordWrapping.Wrap;

        public RemStyle() { }
        /// <summary>
        /// Each property is copied one by one, so a property added to the class must also be added
        /// here, or copies fall back to its default.
        /// </summary>
        public RemStyle(RemStyle source) {
            FontDescriptor = source.FontDescriptor;
            TextDecorations = source.TextDecorations;
            FontSize = source.FontSize;
            ForeColor = source.ForeColor;
            BackgroundColor = source.BackgroundColor;
            BorderColor = source.BorderColor;
            BorderStyle = source.BorderStyle;
            BorderWidth = source.BorderWidth;
            HorizontalTextAlignment = source.HorizontalTextAlignment;
            VerticalTextAlignment = source.VerticalTextAlignment;
            WordWrapping = source.WordWrapping;
        }
    }

    /// <summary>
    /// Left, Top, Right and Bottom are read from Rect, so moving or resizing always goes through
    /// Rect or Offset.
    /// </summary>
    public interface IRemObject {
        RectangleF Rect { get; set; }
        float Left { get; }
        float Top { get; }
        float Right { get; }
        float Bottom { get; }
        int StyleId { get; set; }
        object Tag { get; set; }
        bool Visible { get; set; }
        bool KeepTogether { get; set; }
        void Offset(float x, float y);
        void Draw(ICanvas canvas, IResourceStorage resources);
        IRemObject Clone();
    }

    /// <summary>
    /// A box with the background and borders of its style; subclasses draw their content in it.
    /// </summary>
    public class RemObject : IRemObject {
        public RectangleF Rect { get; set; }
        public float Left => Rect.Left;
        public float Top => Rect.Top;
        public float Right => Rect.Right;
        public float Bottom => Rect.Bottom;
        public int StyleId { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public bool KeepTogether { get; set; }

        /// <summary>
        /// RectangleF is a struct, so calling Offset on the property itself would move a temporary
        /// copy that is then lost; the moved copy has to be stored back. For example, Rect (10, 20,
        /// 50, 12) offset by (0, 100) becomes (10, 120, 50, 12).
        /// </summary>
        public void Offset(float x, float y) {
            var rect = Rect;
            rect.Offset(x, y);
            Rect = rect;
        }
        /// <summary>
        /// MemberwiseClone is shallow: the copy shares Tag and, for text objects, the Variables and
        /// Values arrays with the original, while Rect and the other value properties are copied.
        /// </summary>
        public virtual IRemObject Clone() => (IRemObject)MemberwiseClone();

        /// <summary>
        /// Draw is not virtual, so subclasses change only DrawContent and every object keeps the
        /// order background, then content, then borders, with borders stroked over the content. An
        /// id the storage does not know gives a default style instead of an error.
        /// </summary>
        public void Draw(ICanvas canvas, IResourceStorage resources) {
            var style = resources.GetStyle(StyleId) ?? new RemStyle();
            // Empty means no background was set, and an alpha of zero would fill nothing visible,
            // so both cases skip the fill.
            if(!style.BackgroundColor.IsEmpty && style.BackgroundColor.A > 0)
                canvas.FillRectangle(Rect, style.BackgroundColor);
            DrawContent(canvas, style, resources);
            canvas.DrawBorders(Rect, style.BorderColor, style.BorderStyle, style.BorderWidth);
        }
        protected virtual void DrawContent(ICanvas canvas, RemStyle style, IResourceStorage resources) { }
    }

    public class RemTextObject : RemObject {
        public string Text { get; set; }
        /// <summary>
        /// Set for text naming report variables ({PageNumber} …): Text is then the format and the
        /// values are filled in once the pages are known.
        /// </summary>
        public string[] Variables { get; set; }
        public object[] Values { get; set; }
        /// <summary>
        /// With no text, only the background and border are drawn.
        /// </summary>
        protected override void DrawContent(ICanvas canvas, RemStyle style, IResourceStorage resources) {
            if(!string.IsNullOrEmpty(Text))
                canvas.DrawString(Text, style, Rect);
        }
    }

    /// <summary>
    /// A check box: a square with a tick when Checked, a dash when undetermined (null).
    /// </summary>
    public class RemCheckObject : RemObject {
        public bool? Checked { get; set; }
        protected override void DrawContent(ICanvas canvas, RemStyle style, IResourceStorage resources) {
            // The square is at most 10 points and keeps at least 1 point clear on each side in the
            // narrower direction. For a 20 by 8 rect, size is min(10, 8 - 2) = 6 and the box sits
            // at Left + 7, Top + 1. A rect of 2 points or less in either dimension draws no box.
            float size = Math.Min(10, Math.Min(Rect.Width, Rect.Height) - 2);
            if(size <= 0)
                return;
            var box = new RectangleF(Rect.Left + (Rect.Width - size) / 2, Rect.Top + (Rect.Height - size) / 2, size, size);
            canvas.DrawRectangle(box, style.ForeColor, 0.75f);
            // The tick is two strokes through the fractions (0.2, 0.5), (0.45, 0.75) and (0.8,
            // 0.25) of the box. Since y grows downward, the middle point is the lowest. False
            // leaves the square empty.
            if(Checked == true) {
                canvas.DrawLine(new PointF(box.Left + size * 0.2f, box.Top + size * 0.5f), new PointF(box.Left + size * 0.45f, box.Top + size * 0.75f), style.ForeColor, 1f);
                canvas.DrawLine(new PointF(box.Left + size * 0.45f, box.Top + size * 0.75f), new PointF(box.Left + size * 0.8f, box.Top + size * 0.25f), style.ForeColor, 1f);
            }
            else if(Checked == null)
                canvas.DrawLine(new PointF(box.Left + size * 0.25f, box.Top + size / 2), new PointF(box.Right - size * 0.25f, box.Top + size / 2), style.ForeColor, 1f);
        }
    }

    /// <summary>
    /// A tree indent cell; an expanded node shows a minus box, a collapsed one a plus box.
    /// </summary>
    public class RemExpandObject : RemObject {
        public bool? Expanded { get; set; }
        protected override void DrawContent(ICanvas canvas, RemStyle style, IResourceStorage resources) {
            // Null draws no box, only the background and border.
            if(Expanded == null)
                return;
            // The box is centred like the check box but capped at 8 points. Its strokes are inset
            // 2 points from each side, so at full size each stroke is 4 points long.
            float size = Math.Min(8, Math.Min(Rect.Width, Rect.Height) - 2);
            if(size <= 0)
                return;
            var box = new RectangleF(Rect.Left + (Rect.Width - size) / 2, Rect.Top + (Rect.Height - size) / 2, size, size);
            canvas.DrawRectangle(box, style.ForeColor, 0.5f);
            float cy = box.Top + size / 2, cx = box.Left + size / 2;
            // The horizontal stroke is always drawn, which makes a minus; a collapsed node adds
            // the vertical stroke, which turns it into a plus.
            canvas.DrawLine(new PointF(box.Left + 2, cy), new PointF(box.Right - 2, cy), style.ForeColor, 0.5f);
            if(Expanded == false)
                canvas.DrawLine(new PointF(cx, box.Top + 2), new PointF(cx, box.Bottom - 2), style.ForeColor, 0.5f);
        }
    }

    public interface IRemImage {
        IReadOnlyList<byte> Bytes { get; }
    }

    public interface IRemPage {
        float Width { get; }
        float Height { get; }
        Margins Margins { get; }
        /// <summary>
        /// Objects outside this rectangle (page coordinates) are cut off.
        /// </summary>
        RectangleF ClipBounds { get; }
        IList<IRemObject> Objects { get; }
        /// <summary>
        /// The storage of the document the page belongs to (styles, images).
        /// </summary>
        IResourceStorage ResourceStorage { get; }
    }

    public class RemPage : IRemPage {
        public float Width { get; set; }
        public float Height { get; set; }
        /// <summary>
        /// Margins default to zero, and ClipBounds stays an empty rectangle until it is set.
        /// </summary>
        public Margins Margins { get; set; } = new Margins(0, 0, 0, 0);
        public RectangleF ClipBounds { get; set; }
        /// <summary>
        /// The list instance never changes; objects are added to it rather than replacing it.
        /// </summary>
        public IList<IRemObject> Objects { get; } = new List<IRemObject>();
        /// <summary>
        /// This must be set on each page; adding a page to RemDocument.Pages does not copy the
        /// document's storage into it.
        /// </summary>
        public IResourceStorage ResourceStorage { get; set; }
    }

    public interface IRemDocument {
        int PageCount { get; }
        IResourceStorage ResourceStorage { get; }
        IRemPage GetPage(int index);
    }

    public class RemDocument : IRemDocument {
        public IList<IRemPage> Pages { get; } = new List<IRemPage>();
        public IResourceStorage ResourceStorage { get; }
        public int PageCount => Pages.Count;
        public RemDocument(IResourceStorage resourceStorage) => ResourceStorage = resourceStorage;
        /// <summary>
        /// The index is zero-based; with the default List, an index outside 0 to PageCount - 1
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public IRemPage GetPage(int index) => Pages[index];
    }
}

namespace Zenlavo.DocumentProcessing.Pagination.Resources {
    /// <summary>
    /// The Add methods return the id that StyleId stores. The getters return null for an id they do
    /// not hold, and RemObject.Draw turns that null into a default style.
    /// </summary>
    public interface IResourceStorage {
        int AddImage(RemObjects.IRemImage image);
        RemObjects.IRemImage? GetImage(int id);
        int AddStyle(RemObjects.RemStyle style);
        RemObjects.RemStyle? GetStyle(int id);
        void SetVariable(int id, object? value);
        bool TryGetVariable(int id, out object? value);
    }
}

namespace Zenlavo.DocumentProcessing.Pagination.Generating {
    using Zenlavo.DocumentProcessing.Pagination.RemObjects;

    public enum RemBandType {
        None,
        PageHeader,
        PageFooter,
        ReportHeader,
        ReportFooter,
        Header,
        Footer,
        GroupHeader,
        GroupFooter,
        Detail
    }

    public interface IRemBand {
        RemBandType BandType { get; }
        float Height { get; }
        IList<IRemObject> Objects { get; }
    }

    public class RemBand : IRemBand {
        public RemBandType BandType { get; set; }
        public float Height { get; set; }
        public IList<IRemObject> Objects { get; } = new List<IRemObject>();
        /// <summary>
        /// Only the objects move; Height stays as it is.
        /// </summary>
        public void Offset(float x, float y) => Objects.Offset(x, y);
    }

}

// Namespaces the report callers import for the PDF writer and page writers.
namespace Zenlavo.DocumentProcessing.Pagination.Writers {
    internal static class NamespaceDoc { }
}
namespace Zenlavo.DocumentProcessing.Pagination.Pdf {
    internal static class NamespaceDoc { }
}
