using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Pagination.Generating;
using Zenlavo.DocumentProcessing.Reports.Controls;
using Zenlavo.DocumentProcessing.Reports.Interfaces;
#if !REDIST
using Zenlavo.DocumentProcessing.Reports.Editors;
#endif
using System.Diagnostics;
using Zenlavo.DocumentProcessing.Reports.Internal;
using Zenlavo.DocumentProcessing.Pagination.Drawing;

namespace Zenlavo.DocumentProcessing.Reports.Bands {
    [DebuggerDisplay("{DebuggerDisplay()}")]
    public class MxBand : MxBandBase {
        private static MxBandType[] pageBandTypes = new MxBandType[]{ MxBandType.PageHeader, MxBandType.PageFooter };
        private static MxBandType[] reportBandTypes = new MxBandType[]{ MxBandType.ReportHeader, MxBandType.ReportFooter };
        private static MxBandType[] dataBandTypes = new MxBandType[]{ MxBandType.Header, MxBandType.Footer, MxBandType.GroupHeader, MxBandType.GroupFooter, MxBandType.Detail };

        RemBandCreator? creator;
        StringMeasurer? measurer;

        protected override IEnumerable<IMxComponent> Components => Controls;

        /// <summary>
        /// For internal use.
        /// </summary>
        public IList<RowDefinition> ControlRows { get; init; } = [];

        /// <summary>
        /// For internal use.
        /// </summary>
        public IList<ColumnDefinition> ControlColumns { get; set; } = [];

        /// <summary>
        /// For internal use.
        /// </summary>
        public IList<MxControl> Controls { get; set; } = [];

        public MxMargins Margins { get; set; } = new();

        public event EventHandler<EventArgs>? BeforeCreateBand;
        void RaiseBeforeCreateBand(EventArgs e) {
            BeforeCreateBand?.Invoke(this, e);
        }

        public RemBand? CreateBand(IResourceStorage resStorage, object? dataRow) {
            RaiseBeforeCreateBand(EventArgs.Empty);
            return creator?.Create(resStorage, dataRow, Margins.ToPoints(x => x.Top));
        }

        public void UpdateContolLayout() {
            creator?.UpdateLayout();
        }

        protected override void BeforeGenerateCore(IList<IMxComponent> parents) {
            base.BeforeGenerateCore(parents);
            measurer ??= new();
            if(BandType == MxBandType.PageOverlay) {
                MxPage parentPage = parents.OfType<MxPage>().First();
                creator = new(this, parentPage.PaperWidth.ToPoints(), parentPage.PaperHeight.ToPoints(), measurer);
            }
            if(pageBandTypes.Contains(BandType) || reportBandTypes.Contains(BandType)) {
                MxPage parentPage = parents.OfType<MxPage>().First();
                float symmetricMargins = parentPage.Margins.ToPoints(x => x.Left + x.Right);
                creator = new(this, GetBandWidth(parentPage) - symmetricMargins, Height.ToPoints(), measurer);
            } else if(dataBandTypes.Contains(BandType)) {
                MxReportBand parentBand = parents.OfType<MxReportBand>().First();
                creator = new(this, parentBand.Width, Height.ToPoints(), measurer) {
                    Margins = Margins
                };
            }

            float GetBandWidth(MxPage mxPage) {
                bool isPageBand = pageBandTypes.Contains(BandType);
                return !isPageBand && mxPage.Width.HasValue ? mxPage.Width.Value.ToPoints() : mxPage.PaperWidth.ToPoints();
            }
        }

        protected override void AfterGenerateCore() {
            base.AfterGenerateCore();
            if(measurer != null) {
                measurer.Dispose();
                measurer = null;
                creator = null;
            }
        }

        protected virtual string DebuggerDisplay() => $"{BandType} Controls:{Controls.Count}";
    }

    public abstract class MxGroupBand : MxBand {
        public int Level { get; set; }

        protected MxGroupBand(MxBandType bandType) {
            BandType = bandType;
        }

        protected override string DebuggerDisplay() => base.DebuggerDisplay() + $" Level:{Level}";
    }

    public class MxGroupHeaderBand : MxGroupBand {
        public string? Expression { get; set; }
        public MxGroupHeaderBand() : base(MxBandType.GroupHeader) { }
    }

    public class MxGroupFooterBand : MxGroupBand {
        public MxGroupFooterBand() : base(MxBandType.GroupFooter) { }
    }
}
