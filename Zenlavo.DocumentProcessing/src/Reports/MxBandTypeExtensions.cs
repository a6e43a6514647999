/*
 * Maps report band kinds onto the pagination band kinds of the same name.
 */
using Zenlavo.DocumentProcessing.Pagination.Generating;
using Zenlavo.DocumentProcessing.Reports.Internal;

namespace Zenlavo.DocumentProcessing.Reports {
	public static class MxBandTypeExtensions {
		public static RemBandType ToRemBandType(this MxBandType bandType) {
			// Any other kind, such as the DataContainer kind that MxReportBand sets, maps to None.
			return bandType switch {
				MxBandType.PageHeader => RemBandType.PageHeader,
				MxBandType.PageFooter => RemBandType.PageFooter,
				MxBandType.ReportHeader => RemBandType.ReportHeader,
				MxBandType.ReportFooter => RemBandType.ReportFooter,
				MxBandType.Header => RemBandType.Header,
				MxBandType.Footer => RemBandType.Footer,
				MxBandType.GroupHeader => RemBandType.GroupHeader,
				MxBandType.GroupFooter => RemBandType.GroupFooter,
				MxBandType.Detail => RemBandType.Detail,
				_ => RemBandType.None,
			};
		}
	}
}
