using System;
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals {
    /// <summary>
    /// Shows the grouped columns as column headers. HeaderDropIndex is the index a dragged header
    /// would be dropped at (-1: no drop indicator); the theme binds the indicator to it.
    /// </summary>
    public class DataGridGroupPanelItemsControl : ItemsControl {
        public static readonly StyledProperty<int> HeaderDropIndexProperty =
            AvaloniaProperty.Register<DataGridGroupPanelItemsControl, int>(nameof(HeaderDropIndex), -1);

        public int HeaderDropIndex {
            get => GetValue(HeaderDropIndexProperty);
            set => SetValue(HeaderDropIndexProperty, value);
        }

        public void UpdateContainers(Action<ColumnHeaderControl> updateAction) {
            // Only realized containers hold a header.
            for(int i = 0; i < ItemCount; i++) {
                var header = ContainerFromIndex(i)?.FindVisualChild<ColumnHeaderControl>();
                if(header != null)
                    updateAction(header);
            }
        }

        public void UpdateContainer(ColumnBase column, Action<ColumnHeaderControl> updateAction) {
            var header = ContainerFromItem(column)?.FindVisualChild<ColumnHeaderControl>();
            if(header != null)
                updateAction(header);
        }
    }
}
