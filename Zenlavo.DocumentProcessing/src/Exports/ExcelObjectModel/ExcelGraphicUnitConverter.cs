/*
 * Converts pixel sizes to twips and points and back, with the DPI fixed at 96 whatever exporter is
 * passed. For example, 10 px is 150 twips and 96 px is 72 points.
 */
namespace Zenlavo.DocumentProcessing.Exports.ExcelObjectModel {
    internal static class ExcelGraphicUnitConverter {
        internal static float Pixel { get; } = 96;

        public static float GetDpi(IExcelExporter exporter) => Pixel;

        public static int PixelsToTwips(int val, float dpi) => (int)(val * 1440 / dpi);
        public static float PixelsToPointsF(float val, float dpi) => MulDivF(val, 72, dpi);
        public static float PointsToPixelsF(float val, float dpi) => MulDivF(val, dpi, 72);

        static float MulDivF(float value, float mul, float div) => (float)(mul * value / div);
    }
}
