/*
 * Exposes band state for grouped data: flags for group start, group end and end of data, and Try
 * methods that return detail, group and running-group bands through out parameters.
 */
using Zenlavo.DocumentProcessing.Pagination.Generating;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;


namespace Zenlavo.DocumentProcessing.Reports.Interfaces;
public interface IBandController {
	bool GroupBegin { get; }
	bool GroupEnd { get; }
	bool EndOfData { get; }
	bool TryGetDetail(out IRemBand band);
	bool TryGetGroupHeaders(out IRemBand[] bands);
	bool TryGetGroupFooters(out IRemBand[] bands);
	bool TryGetRunningGroupHeaders(out IRemBand[] bands);
	bool TryGetRunningGroupFooter(out IRemBand band);
}
