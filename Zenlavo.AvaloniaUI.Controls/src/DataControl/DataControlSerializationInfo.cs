/*
 * Holds the column entries of a data control's serialized layout. Each item made by
 * CreateColumnsCollectionItem is appended to Columns before it is returned, so Columns keeps
 * creation order.
 */
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    internal class DataControlSerializationInfo {
        public List<ColumnSerializationInfo> Columns { get; } = [];
        ColumnSerializationInfo CreateColumnsCollectionItem(CreateCollectionItemEventArgs eventArgs) {
            var sInfo = new ColumnSerializationInfo();
            Columns.Add(sInfo);
            return sInfo;
        }
    }
}
