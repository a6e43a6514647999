/*
 * Holds one column width for a page's band grid, starting at zero points.
 */
namespace Zenlavo.DocumentProcessing.Reports {
	public class ColumnDefinition {
		public MxLength Width { get; set; } = new();
	}
}
