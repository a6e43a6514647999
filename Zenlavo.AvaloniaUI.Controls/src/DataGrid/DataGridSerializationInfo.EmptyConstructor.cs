/*
 * Serialization info for the grid, adding a GroupCount to the shared base data.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid;
internal class DataGridSerializationInfo : DataControlSerializationInfo {
	public int GroupCount { get; set; }

	public DataGridSerializationInfo() {
	}
}
