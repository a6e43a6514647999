/*
 * Builds property grid rows by asking each data item for its own row control, while using the
 * plain ItemsControl style.
 */
using Avalonia.Controls;
using System;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals {
    public class PropertyGridItemsControl : ItemsControl {
        protected override Type StyleKeyOverride => typeof(ItemsControl);
        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) {
            // Every item gets a container from CreateRowControl, even if it is already a control,
            // and all containers share one recycle key.
            recycleKey = DefaultRecycleKey;
            return true;
        }
        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
            // Throws InvalidCastException for any item that is not a PropertyGridRowDataBase.
            return ((PropertyGridRowDataBase)item).CreateRowControl();
        }
    }
}
