/*
 * Items control for float groups that wraps items in FloatGroupItem containers and reuses the
 * DockGroupItemsControl style through StyleKeyOverride.
 */
using System;
using Avalonia.Collections;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal
{
    public class FloatGroupItemsControl : DockGroupItemsControl
    {
        protected override Type StyleKeyOverride => typeof(DockGroupItemsControl);
        /// <summary>
        /// An item that already is a FloatGroupItem serves as its own container; any other item
        /// gets a new one.
        /// </summary>
        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey)
        {
            return NeedsContainer<FloatGroupItem>(item, out recycleKey);
        }
        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey)
        {
            return new FloatGroupItem();
        }
    }
}
