/*
 * View-model for an ordinary property row. It adds the row's name and whether the row has
 * children, and it keeps HasChildren in step with the row. It chooses between a template-based
 * control and a plain row control, depending on whether the row has a RowTemplate.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using ObservablePropertyAttribute = CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public partial class PropertyGridRowData : PropertyGridExpandableRowDataBase
    {
        [ObservableProperty]
        private string name;

        [ObservableProperty]
        private bool hasChildren;

        PropertyGridRow Row => (PropertyGridRow)PropertyGridRow;

        public PropertyGridRowData(PropertyGridRow propertyGridRow) : base(propertyGridRow)
        {
            // Written to the field directly, so no change notice fires during construction. Name
            // is not refreshed after this point.
            name = propertyGridRow.Name;
            UpdateHasChildren();
        }

        protected override void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            base.OnRowPropertyChanged(e);
            // The caption is taken from ActualCaption, which can depend on the field name, so a
            // field name change refreshes it too.
            if (e.Property == Zenlavo.AvaloniaUI.Controls.PropertyGrid.PropertyGridRow.FieldNameProperty)
                UpdateCaption();
            if (e.Property == Zenlavo.AvaloniaUI.Controls.PropertyGrid.PropertyGridRow.HasChildrenProperty)
                UpdateHasChildren();
        }

        private void UpdateHasChildren()
        {
            HasChildren = ((PropertyGridRow)PropertyGridRow).HasChildren;
        }

        /// <summary>
        /// This choice must match RecycleKey. A row with a RowTemplate gets a
        /// PropertyGridTemplateRowControl under key "TemplateRow", and any other row gets a
        /// PropertyGridRowControl under key "Row".
        /// </summary>
        protected override PropertyGridRowControlBase CreateRowControlCore()
        {
            if (Row.RowTemplate != null)
                return new PropertyGridTemplateRowControl();
            return new PropertyGridRowControl();
        }

        protected internal override object RecycleKey => Row.RowTemplate != null ? "TemplateRow" : "Row";
    }
}
