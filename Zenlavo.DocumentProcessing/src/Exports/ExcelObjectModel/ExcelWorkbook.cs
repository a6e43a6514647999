/*
 * Starts worksheets through the exporter. EndWorksheet ignores its argument and calls the exporter
 * directly, so it doesn't pass through the worksheet's own once-only Dispose.
 */
using System;

namespace Zenlavo.DocumentProcessing.Exports.ExcelObjectModel {
    internal class ExcelWorkbook : IExcelWorkbook {
        IExcelExporter Exporter { get; }

        public ExcelWorkbook(IExcelExporter exporter) {
            ArgumentNullException.ThrowIfNull(exporter, nameof(exporter));

            Exporter = exporter;
        }

        public IExcelWorksheet CreateWorksheet() {
            return Exporter.BeginWorksheet();
        }

        public void EndWorksheet(IExcelWorksheet worksheet) {
            Exporter.EndWorksheet();
        }
    }
}
