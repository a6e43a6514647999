/*
 * Describes one page: paper size and orientation, margins, a grid of band rows and columns, and
 * the bands placed in it. The setters keep paper kind, orientation and explicit sizes in step.
 * Before generation the page lays its report bands out on the grid, then prepares its children.
 */
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.DocumentProcessing.Pagination.Writers;
using Zenlavo.DocumentProcessing.Printing;
using Zenlavo.DocumentProcessing.Reports.Events;
using Zenlavo.DocumentProcessing.Reports.Interfaces;
using Zenlavo.DocumentProcessing.Reports.Internal;

namespace Zenlavo.DocumentProcessing.Reports {
	public class MxPage : MxComponent {
		public event EventHandler<PageEventArgs> PageAdded;
		public event EventHandler<PageChangeEventArgs> PageChange;
		public event EventHandler<PageChangeEventArgs> PageComplete;

		public void RaisePageAdded(PageEventArgs e) => PageAdded?.Invoke(this, e);
		public void RaisePageChange(PageChangeEventArgs e) => PageChange?.Invoke(this, e);
		public void RaisePageComplete(PageChangeEventArgs e) => PageComplete?.Invoke(this, e);


		public MxMargins Margins { get; set; } = new();


		bool landscape;
		public bool Landscape {
			get => landscape;
			set {
				// A custom size has no table to look up, so a change of orientation swaps width
				// and height; setting the same value swaps nothing.
				if (paperKind == PaperKind.Custom) {
					if (landscape != value)
						(paperWidth, paperHeight) = (paperHeight, paperWidth);
					landscape = value;
					return;
				}
				landscape = value;
				// A known paper kind is resized for the new orientation, each dimension keeping
				// its own unit type.
				paperWidth = MxLength.FromPoints(PaperKind.GetPaperWidth(value), paperWidth.UnitType);
				paperHeight = MxLength.FromPoints(PaperKind.GetPaperHeight(value), paperHeight.UnitType);
			}
		}


		MxLength? width;
		public MxLength? Width {
			get => width;
			set {
				width = value;
			}
		}
		MxLength paperWidth = new();
		public MxLength PaperWidth {
			get => paperWidth;
			set {
				paperWidth = value;
				// Setting either dimension directly marks the paper custom, so a later Landscape
				// change swaps sizes instead of reloading them.
				paperKind = PaperKind.Custom;
			}
		}
		MxLength paperHeight = new();
		public MxLength PaperHeight {
			get => paperHeight;
			set {
				paperHeight = value;
				paperKind = PaperKind.Custom;
			}
		}
		PaperKind paperKind;
		public PaperKind PaperKind {
			get => paperKind;
			set {
				paperKind = value;
				// This overwrites any size set earlier, so PaperKind has to be set before
				// PaperWidth or PaperHeight for custom sizes to survive.
				paperWidth = MxLength.FromPoints(value.GetPaperWidth(Landscape), paperWidth.UnitType);
				paperHeight = MxLength.FromPoints(value.GetPaperHeight(Landscape), paperHeight.UnitType);
			}
		}

		public IList<RowDefinition> BandRows { get; init; } = new List<RowDefinition>();
		public IList<ColumnDefinition> BandColumns { get; init; } = new List<ColumnDefinition>();
		public IList<MxBandBase> Bands { get; init; } = new List<MxBandBase>();

		protected override IEnumerable<IMxComponent> Components => Bands;

		protected override void BeforeGenerateCore(IList<IMxComponent> parents) {
			// Example: with Width unset, a 595 pt paper width and 20 pt left and right margins
			// gives 555.
			float width = (Width ?? PaperWidth).ToPoints() - Margins.ToPoints(x => x.Left + x.Right);
			DefinitionHelper helper = new DefinitionHelper(BandRows, BandColumns, width, 100);
			// Bands left at index -1 keep their existing Bounds; bounds are assigned before the
			// base call so the children see them.
			foreach (MxReportBand band in Bands.OfType<MxReportBand>().Where(x => x.RowIndex >= 0 && x.ColumnIndex >= 0))
				band.Bounds = helper.GetBounds(band.RowIndex, band.ColumnIndex, 1, 1);
			base.BeforeGenerateCore(parents);
		}
	}
}
