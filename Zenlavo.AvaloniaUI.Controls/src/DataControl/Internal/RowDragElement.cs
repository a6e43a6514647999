/*
 * Builds the visual that follows the pointer while rows are dragged. With exactly one drag item,
 * it is a row created for that item, as wide as the viewport, with a transparent border. Otherwise
 * it is a summary control showing how many items are dragged.
 */
using System.Collections;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class RowDragElement : DragElementBase {
        public RowDragElement(DataControlBase dataControl, RowControlBase rowControl, Point initialOffset) : base(dataControl, rowControl, initialOffset) {
        }
        protected override Control CreateDragElementContent(Control dragStartElement) {
            IList<object> items = DataControl.GetDragSelectedItems();
            if(items.Count == 1) {
                RowControlBase clone = DataControl.CreateDragRow(items[0]);
                clone.Width = DataControl.ViewportWidth;
                clone.BorderBrush = Brushes.Transparent;
                return clone;
            }
            // Taken for any count other than one, including zero.
            return new RowDragElementMultipleControl() {
                ItemCount = items.Count,
                IndicatorWidth = DataControl.ActualRowIndicatorWidth,
                Width = DataControl.ViewportWidth
            };
        }
    }
}
