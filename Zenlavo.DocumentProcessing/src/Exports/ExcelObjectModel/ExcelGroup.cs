/*
 * Carries a group's outline level and collapsed state. Disposing it calls the exporter's EndGroup,
 * and the IsDisposed flag limits that to one call.
 */
using System;

namespace Zenlavo.DocumentProcessing.Exports.ExcelObjectModel {
    internal class ExcelGroup : IExcelGroup, IDisposable {
        bool IsDisposed { get; set; }

        IExcelExporter Exporter { get; }

        public int OutlineLevel { get; set; }
        public bool IsCollapsed { get; set; }

        public ExcelGroup(IExcelExporter exporter) {
            Exporter = exporter;
        }

        public void Dispose() {
            if(!IsDisposed) {
                Exporter.EndGroup();

                IsDisposed = true;
            }
        }
    }
}
