/*
 * Describes one column for the exporter and converts its width between pixels and Excel character
 * units, using the owning worksheet's max digit width. ColumnWidthConverter does the arithmetic:
 * it rounds pixel widths to hundredths of a character, and it snaps character widths to 1/256
 * steps with padding added. Disposing the column ends it on the exporter once.
 */
using System;

namespace Zenlavo.DocumentProcessing.Exports.ExcelObjectModel {
    internal class ExcelColumn : IExcelColumn, IExcelFormattable, IDisposable {
        bool IsDisposed { get; set; }

        ExcelWorksheet Worksheet { get; set; }

        public IExcelExporter Exporter { get; }

        public int ColumnIndex { get; set; }
        public ExcelFormat Format { get; set; }
        public bool IsHidden { get; set; }
        public bool IsCollapsed { get; set; }
        public int OutlineLevel { get; set; }
        /// <summary>
        /// Negative means no width is set; the setter stores -1 for any negative character width.
        /// </summary>
        public int WidthInPixels { get; set; } = -1;

        public float WidthInCharacters {
            get {
                if(WidthInPixels < 0){
                    return -0.08f;
                }

                var maxDigitWidthInPixels = Worksheet.DefaultMaxDigitWidthInPixels;
                var charsWidth = ColumnWidthConverter.PixelsToCharactersWidth(WidthInPixels, maxDigitWidthInPixels);
                // With the default 7 px digit, 64 px gives 9.14, so all 5 px of padding comes off
                // and 59 px gives 8.43.
                if(charsWidth >= 1.71) {
                    var width = ColumnWidthConverter.PixelsToCharactersWidth(WidthInPixels - ColumnWidthConverter.Padding, maxDigitWidthInPixels);
                    return width;
                }else {
                    var width = ColumnWidthConverter.PixelsToCharactersWidth((float)(WidthInPixels - (ColumnWidthConverter.Padding* charsWidth/1.71d)), maxDigitWidthInPixels);
                    return width;
                }
            }
            set {
                if(value < 0){
                    WidthInPixels = -1;
                    return;
                }

                WidthInPixels = ColumnWidthConverter.CharactersWidthToPixels(value, Worksheet.DefaultMaxDigitWidthInPixels);
            }
        }

        public ExcelColumn(IExcelExporter exporter, ExcelWorksheet worksheet) {
            ArgumentNullException.ThrowIfNull(exporter, nameof(exporter));

            Exporter = exporter;
            Worksheet = worksheet;
        }

        public void Dispose() {
            if(!IsDisposed) {
                Exporter.EndColumn();

                IsDisposed = true;
            }
        }
    }

    internal static class ColumnWidthConverter {
        /* Reference (C# rounding rules):
            * https://learn.microsoft.com/en-us/dotnet/api/system.math.round?view=net-6.0#system-math-round(system-double)
            * https://learn.microsoft.com/en-us/dotnet/api/system.math.truncate?view=net-6.0#system-math-truncate(system-single)
            */
        public const int Padding = 5;

        public static float PixelsToCharactersWidth(float pixels, float maxDigitWidthInPixels) {
            // Adding 0.5 before the int cast rounds to hundredths, and the result is then clamped
            // to 0–255.
            return Math.Min(255, Math.Max(0, (int)(pixels / maxDigitWidthInPixels * 100f + 0.5f) / 100f));
        }
        public static int CharactersWidthToPixels(float widthInCharacters, float maxDigitWidthInPixels) {
            double additionalPixelsCount = widthInCharacters >= 1f ? Padding : Padding * widthInCharacters;

            var num = Math.Truncate((widthInCharacters * maxDigitWidthInPixels + additionalPixelsCount) / maxDigitWidthInPixels * 256) / 256;

            // Adds trunc(128/digit), which is 18 for 7 px. So 8.43 characters gives 2340/256, then
            // (2340+18)/256*7 = 64.48, truncated to 64.
            return (int)Math.Truncate((256 * num + Math.Truncate(128f / maxDigitWidthInPixels)) / 256 * maxDigitWidthInPixels);
        }
    }
}
