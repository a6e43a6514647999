/*
 * View-model for a category row. It inherits expand and collapse syncing from the expandable base
 * and builds a PropertyGridCategoryRowControl as its visual.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public class PropertyGridCategoryRowData : PropertyGridExpandableRowDataBase
    {
        public PropertyGridCategoryRowData(PropertyGridCategoryRow propertyGridRow): base(propertyGridRow)
        {
        }

        protected override PropertyGridRowControlBase CreateRowControlCore()
        {
            return new PropertyGridCategoryRowControl();
        }

        /// <summary>
        /// All category rows share this one key, and each of them creates the same control type.
        /// </summary>
        protected internal override object RecycleKey => "CategoryRow";
    }
}
