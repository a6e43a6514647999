/*
 * Turns a report built by a subclass into a paginated document, then writes it to a PDF stream or
 * to one image file per page while reporting progress through the export options. EnsureReport
 * builds the report once and caches its first page and first report band. CreateDocumentCore hooks
 * that band's events while the subclass renders, and the result stays in Document for later
 * exports to reuse. Each export splits the 0–100 progress scale between building the document and
 * writing pages.
 */
using Avalonia.Media;
using Zenlavo.DocumentProcessing.Exports;
using Zenlavo.DocumentProcessing.Exports.Image;
using Zenlavo.DocumentProcessing.Exports.Pdf;
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Reports;
using Zenlavo.DocumentProcessing.Reports.Events;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
public abstract class DataControlExporter
{
	/// <summary>
	/// Maps a source style id to a replacement id; when an entry exists, the border-style methods
	/// return it instead of adding a style.
	/// </summary>
	Dictionary<int,int> replaceStyles = new();
	protected MxPage Page { get; private set; }
	protected MxReportBand ReportBand { get; private set; }
	protected IRemDocument Document { get; private set; }
	protected abstract int DataRowCount { get; }
	public event EventHandler<EventArgs> AfterCreateReport;
	void RaiseAfterCreateReport(EventArgs e)
		=> AfterCreateReport?.Invoke(this, e);
	public MxReport Report { get; private set; }
	/// <summary>
	/// Called only by EnsureReport, once; the returned report must have a first page holding an
	/// MxReportBand.
	/// </summary>
	protected abstract MxReport CreateReport(PageExportOptions options);
	public IRemDocument CreateDocument(PageExportOptions options)
	{
		EnsureReport(options);
		// Building here uses the whole 0–100 progress range and replaces any stored document.
		Document = CreateDocumentCore(options, (0, 100));
		return Document;
	}
	public void ExportToPdf(Stream stream, PageExportOptions options)
	{
		EnsureReport(options);
		int percentage = 0;
		if(Document == null)
		{
			// With no cached document, building takes 0–30 percent and page output the rest; a
			// reused document gives pages the full range.
			percentage = 30;
			Document = CreateDocumentCore(options, (0, percentage));
		}
		var pdfExporter = new PdfExporter();
		var progressHelper = new ProgressHelper(options, (percentage, 100));
		void pdfExporter_PageProcessing(object sender, EventArgs e) => progressHelper.HandleProgress(Document.PageCount, 1);
		pdfExporter.PageProcessing += pdfExporter_PageProcessing;
		IList<Range> ranges;
		if(RangeHelper.TryGetPageRanges(options.PageRange, out ranges))
		{
			// Pages outside the ranges are credited up front so progress still reaches 100; e.g.
			// 10 pages with "2-4" adds 7 at once.
			int realCount = GetRealCount(Document.PageCount, ranges);
			if(Document.PageCount > 0)
				progressHelper.HandleProgress(Document.PageCount, Document.PageCount - realCount);
		}
		else
			ranges = [new Range(1, Document.PageCount)];
		try
		{
			pdfExporter.Export(Document, stream, ranges);
		}
		finally
		{
			pdfExporter.PageProcessing -= pdfExporter_PageProcessing;
		}
	}
	public void ExportToImages(string directory, string fileNameFormat, ImageExportOptions options)
	{
		System.Drawing.Color ConvertColor(Color color)
			=> System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
		EnsureReport(options);
		int percentage = 0;
		if(Document == null)
		{
			percentage = 50;
			Document = CreateDocumentCore(options, (0, percentage));
		}
		// An empty document writes no files and raises no page progress.
		if(Document.PageCount == 0)
			return;
		var imageExporter = new ImageExporter(options.Format, 100)
		{
			PageBorderWidth = options.PageBorderWidth,
			PageBorderColor = ConvertColor(options.PageBorderColor)
		};
		var progressHelper = new ProgressHelper(options, (percentage, 100));
		void imageExporter_PageProcessing(object sender, EventArgs e) => progressHelper.HandleProgress(Document.PageCount, 1);
		imageExporter.PageProcessing += imageExporter_PageProcessing;
		IList<Range> ranges;
		if(RangeHelper.TryGetPageRanges(options.PageRange, out ranges))
		{
			int realCount = GetRealCount(Document.PageCount, ranges);
			progressHelper.HandleProgress(Document.PageCount, Document.PageCount - realCount);
		}
		else
			ranges = [new Range(1, Document.PageCount)];
		try
		{
			for(int i = 0; i < Document.PageCount; i++)
			{
				if(ranges.Any(x => RangeHelper.RangeContainsValue(x, i + 1)))
				{
					// The format gets the one-based page number, e.g. "page{0}.png" gives
					// "page3.png" for index 2.
					string fileName = string.Format(fileNameFormat, i + 1);
					using(var stream = File.Create(Path.Combine(directory, fileName)))
						imageExporter.Export(Document.GetPage(i), stream);
				}
			}
		}
		finally
		{
			imageExporter.PageProcessing -= imageExporter_PageProcessing;
		}
	}
	/// <summary>
	/// Counts pages 1..count that fall in any range; a page in overlapping ranges counts once.
	/// </summary>
	static int GetRealCount(int count, IList<Range> ranges)
	{
		int realCount = 0;
		for(int i = 0; i < count; i++)
		{
			if(ranges.Any(x => RangeHelper.RangeContainsValue(x, i + 1)))
				realCount++;
		}
		return realCount;
	}
	/// <summary>
	/// Only the first call's options shape the report; First throws if there is no page or no
	/// MxReportBand.
	/// </summary>
	void EnsureReport(PageExportOptions options)
	{
		if(Report == null)
		{
			Report = CreateReport(options);
			RaiseAfterCreateReport(EventArgs.Empty);
			Page = Report.Pages.First();
			ReportBand = Page.Bands.OfType<MxReportBand>().First();
		}
	}
	IRemDocument CreateDocumentCore(PageExportOptions options, (int Start, int End) percentage)
	{
		var progressHelper = new ProgressHelper(options, percentage);
		void reportBand_DataRowProcessing(object sender, EventArgs e) => progressHelper.HandleProgress(DataRowCount, 1);
		void reportBand_ControlDisplayText(object sender, DisplayTextEventArgs e)
		{
			var args = new ColumnDisplayTextEventArgs(e.DataRow, e.Column);
			options.RaiseColumnDisplayText(args);
			e.DisplayText = args.DisplayText;
		}
		ReportBand.DataRowProcessing += reportBand_DataRowProcessing;
		ReportBand.ControlDisplayText += reportBand_ControlDisplayText;
		try
		{
			return CreateDocumentCore();
		}
		finally
		{
			// Detached even when rendering throws, so repeated builds don't stack handlers on the
			// shared band.
			ReportBand.DataRowProcessing -= reportBand_DataRowProcessing;
			ReportBand.ControlDisplayText -= reportBand_ControlDisplayText;
		}
	}
	protected abstract IRemDocument CreateDocumentCore();
	/// <summary>
	/// Copies the style, adds borderStyle to its existing flags and registers the copy, leaving the
	/// source style unchanged; SetBorderStyle replaces the flags instead.
	/// </summary>
	protected int ChangeBorderStyle(IResourceStorage resStorage, int styleId, BorderStyle borderStyle)
	{
		if(!replaceStyles.TryGetValue(styleId, out int newStyleId))
		{
			var style = new RemStyle(resStorage.GetStyle(styleId));
			style.BorderStyle |= borderStyle;
			newStyleId = resStorage.AddStyle(style);
		}
		return newStyleId;
	}
	protected int SetBorderStyle(IResourceStorage resStorage, int styleId, BorderStyle borderStyle)
	{
		if(!replaceStyles.TryGetValue(styleId, out int newStyleId))
		{
			var style = new RemStyle(resStorage.GetStyle(styleId));
			style.BorderStyle = borderStyle;
			newStyleId = resStorage.AddStyle(style);
		}
		return newStyleId;
	}
	class ProgressHelper
	{
		readonly PageExportOptions options;
		readonly (int Start, int End) percentage;
		int lastProgress;
		int count;
		public ProgressHelper(PageExportOptions options, (int Start, int End) percentage)
		{
			this.options = options;
			this.percentage = percentage;
		}
		public void HandleProgress(int amount, int delta)
		{
			count += delta;
			// E.g. span 30–100, amount 10, count 3 gives 30 + 3*70/10 = 51; an event fires only
			// when this integer rises.
			int newPercentage = percentage.Start + count * (percentage.End - percentage.Start) / amount;
			if(newPercentage > lastProgress)
			{
				lastProgress = newPercentage;
				options.RaiseExportProgress(new ExportProgressEventArgs() { ProgressPercentage = lastProgress });
			}
		}
	}
	static class RangeHelper
	{
		public static bool RangeContainsValue(Range range, int value)
			=> value >= range.Start.Value && value <= range.End.Value;
		public static bool TryGetPageRanges(string range, out IList<Range> ranges)
		{
			if(!string.IsNullOrWhiteSpace(range))
			{
				// Any non-blank string returns true, so "abc" yields an empty list that matches no
				// page.
				ranges = ParseRange(range.Trim());
				return true;
			}
			else
				ranges = Array.Empty<Range>();
			return false;
		}
		static IList<Range> ParseRange(string range)
		{
			List<string> SplitString(string s, char separator) => s.Split(separator).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToList();
			int? Parse(string s) => int.TryParse(s, out var value) ? value : null;
			bool Create(int? start, int? end, out Range range)
			{
				if(start.HasValue && end.HasValue)
				{
					// Reversed bounds are swapped, so "5-2" becomes 2..5.
					range = new Range(Math.Min(start.Value, end.Value), Math.Max(start.Value, end.Value));
					return true;
				}
				range = default;
				return false;
			}
			var ranges = SplitString(range, ','); 
			var result = new List<Range>(ranges.Count);
			foreach(var r in ranges)
			{
				var numbers = SplitString(r, '-');
				// "7-" means 7 through int.MaxValue, "5" means 5..5 and "1-3" means 1..3;
				// unparsable parts and parts with more than two numbers are skipped.
				if(numbers.Count == 1 && r.Contains('-') && Create(Parse(numbers[0]), int.MaxValue, out var maxRange))
					result.Add(maxRange);
				else if(numbers.Count == 1 && Create(Parse(numbers[0]), Parse(numbers[0]), out var digitRange))
					result.Add(digitRange);
				else if(numbers.Count == 2 && Create(Parse(numbers[0]), Parse(numbers[1]), out var range2))
					result.Add(range2);
			}
			return result;
		}
	}
}
