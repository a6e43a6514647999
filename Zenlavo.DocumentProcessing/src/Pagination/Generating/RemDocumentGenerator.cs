/*
 * Builds the paged document from each report page. PageLayout walks a page's bands from top to
 * bottom with a running cursor and starts a new page when a band would reach into the footer area.
 * It records each page with its page-header and page-footer objects kept apart from the content.
 * Slice then cuts each page into paper-wide pages, repeating the page-band objects on every slice.
 * Only after that, once the page count is final, ResolveVariables formats texts that still carry
 * variable names. MxPage events report each placed band, each completed page and each added slice.
 */
using System.Drawing;
using System.Globalization;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Printing;
using Zenlavo.DocumentProcessing.Reports;
using Zenlavo.DocumentProcessing.Reports.Bands;
using Zenlavo.DocumentProcessing.Reports.Events;
using Zenlavo.DocumentProcessing.Reports.Internal;

namespace Zenlavo.DocumentProcessing.Pagination.Generating {
    /// <summary>
    /// Lays an MxReport out on pages: page header and footer on every page, the report header
    /// once, the column headers (group headers without an expression) at the top of every page,
    /// a group header whenever its expression's value changes, and one detail band per data row.
    /// Content wider than the paper is cut into several pages side by side. Variables such as
    /// {PageNumber}/{TotalPageCount} are filled in at the end.
    /// </summary>
    public class RemDocumentGenerator : IDisposable {
        readonly MxReport report;
        readonly ResourceStorage storage = new ResourceStorage();

        public RemDocumentGenerator(MxReport report) => this.report = report;

        public IRemDocument Generate() {
            // Every PageLayout shares this storage and document, so the pages of a later MxPage
            // follow those of earlier ones.
            var document = new RemDocument(storage);
            foreach(var page in report.Pages)
                new PageLayout(page, storage, document).Run();
            // This must run after all layouts, because TotalPageCount is known only once every
            // slice has been added.
            ResolveVariables(document);
            return document;
        }

        void ResolveVariables(RemDocument document) {
            for(int i = 0; i < document.PageCount; i++) {
                foreach(var text in document.GetPage(i).Objects.OfType<RemTextObject>().Where(x => x.Variables != null)) {
                    var values = new object[text.Variables.Length];
                    for(int k = 0; k < values.Length; k++)
                        values[k] = GetVariable(text.Variables[k], i, document.PageCount) ?? text.Values?[k];
                    text.Text = string.Format(CultureInfo.CurrentCulture, text.Text, values);
                    // Clearing Variables marks the text as already formatted.
                    text.Variables = null;
                }
            }
        }

        /// <summary>
        /// Returns null only for names that are not report variables. A known variable with no
        /// value yields empty text, so its placeholder never falls back to a row value.
        /// </summary>
        object GetVariable(string name, int pageIndex, int pageCount) {
            int id = Array.IndexOf(VariableId.AllNames, name);
            if(id < 0)
                return null;
            if(id == VariableId.PageNumber)
                return pageIndex + 1;
            if(id == VariableId.TotalPageCount)
                return pageCount;
            // A stored non-null value overrides the clock for Time and Today.
            if(storage.TryGetVariable(id, out object value) && value != null)
                return value;
            if(id == VariableId.Time)
                return DateTime.Now.ToShortTimeString();
            if(id == VariableId.Today)
                return DateTime.Today.ToShortDateString();
            return string.Empty;
        }

        public void Dispose() { }

        class PageLayout {
            readonly MxPage mxPage;
            readonly IResourceStorage storage;
            readonly RemDocument document;
            readonly float paperWidth, paperHeight;
            readonly Margins margins;
            readonly float innerHeight;
            /// <summary>
            /// PageBandObjects keeps the page header and footer objects separate from the page's
            /// content, so Slice can repeat them on every slice without shifting them.
            /// </summary>
            readonly List<(RemPage Page, List<IRemObject> PageBandObjects, IRemBand LastBand)> pages = new();
            RemPage current;
            List<IRemObject> currentPageBandObjects;
            IRemBand lastBand;
            /// <summary>
            /// The height already used below the top margin, in points, including page headers.
            /// </summary>
            float cursor;
            float footerHeight;
            /// <summary>
            /// Set by the first data band on a page. Until then, bands are placed even when they
            /// overflow, so a band taller than the page cannot keep opening empty pages.
            /// </summary>
            bool hasContent;

            public PageLayout(MxPage mxPage, IResourceStorage storage, RemDocument document) {
                this.mxPage = mxPage;
                this.storage = storage;
                this.document = document;
                paperWidth = mxPage.PaperWidth.ToPoints();
                paperHeight = mxPage.PaperHeight.ToPoints();
                // Falls back to A4 in the page's orientation when either size is not positive.
                if(paperWidth <= 0 || paperHeight <= 0) {
                    paperWidth = PaperKind.A4.GetPaperWidth(mxPage.Landscape);
                    paperHeight = PaperKind.A4.GetPaperHeight(mxPage.Landscape);
                }
                var m = mxPage.Margins.ToPoints();
                margins = new Margins(m.Left, m.Top, m.Right, m.Bottom);
                innerHeight = paperHeight - margins.Top - margins.Bottom;
            }

            IEnumerable<MxBand> PageBands(MxBandType type) => mxPage.Bands.OfType<MxBand>().Where(x => x.BandType == type);

            public void Run() {
                // Footers are built here only to measure their total height, with null bands
                // counting as 0; CompletePage builds them again for each page.
                footerHeight = PageBands(MxBandType.PageFooter).Select(x => x.CreateBand(storage, null)?.Height ?? 0).DefaultIfEmpty(0).Sum();
                var reportBands = mxPage.Bands.OfType<MxReportBand>().ToList();
                StartPage();
                foreach(var band in PageBands(MxBandType.ReportHeader))
                    Place(band.CreateBand(storage, null), false);
                foreach(var reportBand in reportBands)
                    LayoutReportBand(reportBand);
                foreach(var band in PageBands(MxBandType.ReportFooter))
                    Place(band.CreateBand(storage, null), false);
                // The last page is completed even when no band was placed on it.
                CompletePage();
                // Slicing walks the recorded pages, so it has to follow the final CompletePage.
                Slice();
            }

            void LayoutReportBand(MxReportBand reportBand) {
                var headers = reportBand.Bands.Where(x => x.BandType == MxBandType.Header).ToList();
                var repeatHeaders = reportBand.BandsOf<MxGroupHeaderBand>().Where(x => string.IsNullOrEmpty(x.Expression)).OrderBy(x => x.Level).ToList();
                var groupHeaders = reportBand.BandsOf<MxGroupHeaderBand>().Where(x => !string.IsNullOrEmpty(x.Expression)).OrderBy(x => x.Level).ToList();
                var details = reportBand.Bands.Where(x => x.BandType == MxBandType.Detail).ToList();
                var footers = reportBand.Bands.Where(x => x.BandType == MxBandType.Footer).ToList();
                // This is set before the headers are placed, so a page break while placing them
                // already repeats these column headers.
                currentRepeatHeaders = repeatHeaders;
                foreach(var band in headers)
                    Place(band.CreateBand(storage, null), false);
                PlaceRepeatHeaders();
                var groupValues = new object[groupHeaders.Count];
                bool first = true;
                // A null data source counts as empty, leaving only the headers and footers.
                foreach(var dataRow in reportBand.DataSource ?? Enumerable.Empty<object>()) {
                    reportBand.RaiseDataRowProcessing(System.EventArgs.Empty);
                    // The first row shows every group header.
                    bool changed = first;
                    for(int i = 0; i < groupHeaders.Count; i++) {
                        ExpressionHelper.ConvertToFormat(groupHeaders[i].Expression, out string[] names);
                        // Only the first field name found in the expression decides the group
                        // value, and an unreadable field counts as null.
                        object value = names.Length > 0 && RemTextCreatorProperty.TryGetValue(dataRow, names[0], out object v) ? v : null;
                        // Once one level changes, every deeper level is shown again, because
                        // changed stays true for the rest of the loop. With groups Country then
                        // City, rows (DE, Berlin), (DE, Munich), (FR, Paris) give both headers,
                        // then City alone, then both.
                        if(changed || !Equals(value, groupValues[i])) {
                            changed = true;
                            groupValues[i] = value;
                            Place(groupHeaders[i].CreateBand(storage, dataRow), true);
                        }
                    }
                    first = false;
                    foreach(var band in details)
                        Place(band.CreateBand(storage, dataRow), true);
                }
                foreach(var band in footers)
                    Place(band.CreateBand(storage, null), false);
                // Cleared so that bands placed later, such as the report footer, no longer repeat
                // these headers.
                currentRepeatHeaders = null;
            }

            List<MxGroupHeaderBand> currentRepeatHeaders;

            void PlaceRepeatHeaders() {
                if(currentRepeatHeaders == null)
                    return;
                foreach(var band in currentRepeatHeaders)
                    Place(band.CreateBand(storage, null), false);
            }

            void StartPage() {
                current = new RemPage { Width = paperWidth, Height = paperHeight, Margins = margins };
                currentPageBandObjects = new List<IRemObject>();
                cursor = 0;
                lastBand = null;
                hasContent = false;
                foreach(var band in PageBands(MxBandType.PageHeader)) {
                    var remBand = band.CreateBand(storage, null);
                    if(remBand == null)
                        continue;
                    // Page headers stack down from the top margin and advance the cursor, so
                    // content starts below them. They go into the page-band list, not into the
                    // page's own objects.
                    remBand.Offset(margins.Left, margins.Top + cursor);
                    cursor += remBand.Height;
                    currentPageBandObjects.AddRange(remBand.Objects);
                }
            }

            void CompletePage() {
                // PageComplete is raised only for pages that received a band.
                if(lastBand != null)
                    mxPage.RaisePageComplete(new PageChangeEventArgs(lastBand, storage));
                // Footers are pinned to the bottom of the inner area rather than placed after the
                // content. For example, top margin 40, inner height 700 and footer height 30 put
                // the footers at 710.
                float y = margins.Top + innerHeight - footerHeight;
                foreach(var band in PageBands(MxBandType.PageFooter)) {
                    var remBand = band.CreateBand(storage, null);
                    if(remBand == null)
                        continue;
                    remBand.Offset(margins.Left, y);
                    y += remBand.Height;
                    currentPageBandObjects.AddRange(remBand.Objects);
                }
                pages.Add((current, currentPageBandObjects, lastBand));
            }

            void Place(RemBand band, bool isData) {
                if(band == null)
                    return;
                // A band that does not fit above the footers moves to a new page, and the repeat
                // headers are placed there first. Those headers are not data bands, so they leave
                // hasContent false and cannot trigger another break.
                if(hasContent && cursor + band.Height > innerHeight - footerHeight) {
                    CompletePage();
                    StartPage();
                    PlaceRepeatHeaders();
                }
                band.Offset(margins.Left, margins.Top + cursor);
                foreach(var obj in band.Objects)
                    current.Objects.Add(obj);
                cursor += band.Height;
                // The OR keeps the flag true for the rest of the page.
                hasContent |= isData;
                lastBand = band;
                mxPage.RaisePageChange(new PageChangeEventArgs(band, storage));
            }

            /// <summary>
            /// Cuts each page into paper-wide slices along the right edges of its objects when
            /// the content is wider than the paper; page bands go on every slice.
            /// </summary>
            void Slice() {
                float innerWidth = paperWidth - margins.Left - margins.Right;
                foreach(var (page, pageBandObjects, _) in pages) {
                    // The objects' right edges, relative to the left margin, are the candidate cut
                    // lines, so no object is cut through whenever one of these edges fits in a
                    // slice.
                    var rights = page.Objects.Select(x => x.Right - margins.Left).Where(x => x > 0).Distinct().OrderBy(x => x).ToList();
                    float contentWidth = rights.DefaultIfEmpty(0).Max();
                    float start = 0;
                    do {
                        // The cut is the farthest right edge within one paper width (plus 0.5) of
                        // the slice start, or a full paper width when no edge fits. With inner
                        // width 500 and edges at 200, 450, 700 and 900, the slices are 0–450 and
                        // 450–900.
                        float end = rights.Where(x => x > start && x - start <= innerWidth + 0.5f).DefaultIfEmpty(start + innerWidth).Max();
                        var slice = new RemPage { Width = paperWidth, Height = paperHeight, Margins = margins, ResourceStorage = storage, ClipBounds = new RectangleF(margins.Left, margins.Top, end - start, innerHeight) };
                        foreach(var obj in pageBandObjects)
                            slice.Objects.Add(obj.Clone());
                        // Each object goes to the slice where its left edge starts and is shifted
                        // left by the slice start; ClipBounds limits drawing to the slice's width.
                        foreach(var obj in page.Objects.Where(x => x.Left - margins.Left >= start - 0.5f && x.Left - margins.Left < end - 0.5f)) {
                            var clone = obj.Clone();
                            clone.Offset(-start, 0);
                            slice.Objects.Add(clone);
                        }
                        document.Pages.Add(slice);
                        // Raised once per slice, after the slice has been added to the document.
                        mxPage.RaisePageAdded(new PageEventArgs(slice, storage, slice.ClipBounds));
                        start = end;
                    } while(start < contentWidth - 0.5f);
                }
            }
        }
    }
}
