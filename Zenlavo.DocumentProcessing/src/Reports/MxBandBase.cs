/*
 * Base band with a band kind and a height that starts at zero points.
 */
namespace Zenlavo.DocumentProcessing.Reports {
	public class MxBandBase : MxComponent {
		public MxBandType BandType { get; set; }
		public MxLength Height { get; set; } = new(0);
	}
}
