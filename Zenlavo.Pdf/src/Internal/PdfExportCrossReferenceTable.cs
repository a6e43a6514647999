/*
 * Holds the reflected cross-reference table object and adds PDF objects to it.
 */
using PdfSharp.Pdf;

namespace Zenlavo.Pdf.Internal {
	public class PdfExportCrossReferenceTable {
		public object Value { get; }

		public PdfExportCrossReferenceTable(object value) => Value = value;
		public void Add(PdfObject obj) => PdfSharpReflectionHelper.AddObject(this, obj);
	}
}
