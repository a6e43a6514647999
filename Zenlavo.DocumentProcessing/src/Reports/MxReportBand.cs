/*
 * A container band placed in a cell of its page's grid. It holds nested bands and an optional data
 * source, and exposes events that callers raise through its Raise methods.
 */
using System.Drawing;

using Zenlavo.DocumentProcessing.Reports.Bands;
using Zenlavo.DocumentProcessing.Reports.Controls;
using Zenlavo.DocumentProcessing.Reports.Events;
using Zenlavo.DocumentProcessing.Reports.Interfaces;

namespace Zenlavo.DocumentProcessing.Reports {
	public class MxReportBand : MxBandBase {

		public event EventHandler<DisplayTextEventArgs> ControlDisplayText;
		public event EventHandler<EventArgs> DataRowProcessing;

		public void RaiseDataRowProcessing(EventArgs e) => DataRowProcessing?.Invoke(this, e);
		/// <summary>
		/// The control, not the band, is passed as the event sender.
		/// </summary>
		public void RaiseControlDisplayText(MxControl control, DisplayTextEventArgs e) => ControlDisplayText?.Invoke(control, e);
		protected override IEnumerable<IMxComponent> Components => Bands;

		/// <summary>
		/// At the default of -1, MxPage leaves the band out of grid layout.
		/// </summary>
		public int RowIndex { get; set; } = -1;
		public int ColumnIndex { get; set; } = -1;

		public int RowSpan { get; set; } = 1;
		public int ColumnSpan { get; set; } = 1;

		/// <summary>
		/// MxPage assigns this before generation; Top, Left, Right, Bottom and Width all read from
		/// it.
		/// </summary>
		public RectangleF Bounds { get; set; }
		public float Top => Bounds.Top;
		public float Left => Bounds.Left;
		public float Right => Bounds.Right;
		public float Bottom => Bounds.Bottom;
		public float Width => Bounds.Width;


		public IList<MxBand> Bands { get; init; } = new List<MxBand>();
		public IEnumerable<object> DataSource { get; set; }

		public MxReportBand() => BandType = MxBandType.DataContainer;

		public IEnumerable<T> BandsOf<T>() where T : MxBand => Bands.OfType<T>();
	}
}
