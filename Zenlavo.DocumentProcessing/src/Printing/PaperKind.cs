/*
 * Holds page margins and derives paper dimensions for a PaperKind. Margins is a mutable four-sided
 * value with member-wise equality; PaperKindExtensions looks each kind up through
 * PaperKindConverter.ToSizeF and runs the chosen axis through ConvertMillimeters.ToPoints,
 * swapping axes when landscape is set.
 */
using System;

namespace Zenlavo.DocumentProcessing.Printing {
    public class Margins {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        /// <summary>
        /// The default puts 72 on every side; GetInnerRect subtracts these from the page size
        /// directly.
        /// </summary>
        public Margins() : this(72f, 72f, 72f, 72f) { }
        public Margins(float left, float top, float right, float bottom) {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
        /// <summary>
        /// Compares all four sides with exact float equality; null or any other type gives false.
        /// </summary>
        public override bool Equals(object? obj) {
            return obj is Margins margins &&
                   margins.Left == Left &&
                   margins.Top == Top &&
                   margins.Right == Right &&
                   margins.Bottom == Bottom;
        }
    }
    public static class PaperKindExtensions {
        public static PaperSize GetPaperSize(this PaperKind kind) {
            return new (kind, kind.GetName(), kind.GetPaperWidth(), kind.GetPaperHeight());
        }
        public static float GetPaperWidth(this PaperKind kind, bool landscape = false) {
            System.Drawing.SizeF size = PaperKindConverter.ToSizeF(kind);
            // Landscape reads the stored height as the width, so A4 landscape converts 297 instead
            // of 210; GetPaperHeight mirrors this.
            return (float)(landscape ? Pagination.Drawing.ConvertMillimeters.ToPoints(size.Height) : Pagination.Drawing.ConvertMillimeters.ToPoints(size.Width));
        }

        public static float GetPaperHeight(this PaperKind kind, bool landscape = false) {
            System.Drawing.SizeF size = PaperKindConverter.ToSizeF(kind);
            return (float)(landscape ? Pagination.Drawing.ConvertMillimeters.ToPoints(size.Width) : Pagination.Drawing.ConvertMillimeters.ToPoints(size.Height));
        }

        public static string GetName(this PaperKind kind) => Enum.GetName(kind); 
    }
}
