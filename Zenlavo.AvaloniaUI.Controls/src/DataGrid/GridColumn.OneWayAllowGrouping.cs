/*
 * Adds a nullable AllowGrouping styled property to grid columns and passes its value to the base
 * class through AllowGroupingCore.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid
{
    public class GridColumn : ColumnBase
    {
        /// <summary>
        /// The property defaults to null, is not inherited, and binds OneWay by default.
        /// </summary>
        public static readonly StyledProperty<bool?> AllowGroupingProperty =
            AvaloniaProperty.Register<GridColumn, bool?>("AllowGrouping", null, false,
                Avalonia.Data.BindingMode.OneWay);
        public bool? AllowGrouping
        {
            get { return GetValue<bool?>(AllowGroupingProperty); }
            set { SetValue(AllowGroupingProperty, value, Avalonia.Data.BindingPriority.LocalValue); }
        }

        protected internal override bool? AllowGroupingCore => AllowGrouping;
    }
}
