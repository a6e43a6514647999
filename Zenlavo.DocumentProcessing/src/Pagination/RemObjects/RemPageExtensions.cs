/*
 * Gives a page's full rectangle from the origin and its printable area inside the margins.
 */
using Zenlavo.DocumentProcessing.Printing;

namespace Zenlavo.DocumentProcessing.Pagination.RemObjects {
    public static class RemPageExtensions {
        public static System.Drawing.RectangleF GetRect(this IRemPage page) {
            return new (0, 0, page.Width, page.Height);
        }

        public static System.Drawing.RectangleF GetInnerRect(this IRemPage page) {
            Margins pageMargins = page.Margins;
            // Example: a width of 612 with 72 on each side gives x 72 and a width of 468.
            return new (pageMargins.Left, pageMargins.Top, page.Width - pageMargins.Left - pageMargins.Right, page.Height - pageMargins.Top - pageMargins.Bottom);
        }
    }
}
