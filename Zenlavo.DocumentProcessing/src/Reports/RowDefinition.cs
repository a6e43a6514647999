/*
 * Holds one row height for a page's band grid, starting at zero points.
 */
namespace Zenlavo.DocumentProcessing.Reports {
	public class RowDefinition {
		public MxLength Height { get; set; } = new();
	}
}
