/*
 * Grid serialization state: the inherited control state plus a group count.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    internal class DataGridSerializationInfo : DataControlSerializationInfo {
        public int GroupCount { get; set; }
    }
}
