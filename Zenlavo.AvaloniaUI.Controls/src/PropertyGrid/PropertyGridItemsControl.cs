/*
 * Hosts property grid rows: every item gets a container, and that container is the control the row
 * data item builds for itself.
 */
using Avalonia;
using Avalonia.Controls;
using System;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public class PropertyGridItemsControl : ItemsControl {
        /// <summary>
        /// Uses the plain ItemsControl theme.
        /// </summary>
        protected override Type StyleKeyOverride => typeof(ItemsControl);

        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) {
            recycleKey = DefaultRecycleKey;
            return true;
        }
        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
            return ((PropertyGridRowDataBase)item).CreateRowControl();
        }
    }
}
