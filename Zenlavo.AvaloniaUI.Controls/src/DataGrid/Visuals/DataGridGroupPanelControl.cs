using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals {
    /// <summary>
    /// The grid's group panel (template part PART_GroupPanel of DataGridControl). Its own template
    /// holds the items control of grouped column headers, PART_GroupPanelItemsControl.
    /// </summary>
    public class DataGridGroupPanelControl : TemplatedControl {
        const string GroupPanelItemsControlElementName = "PART_GroupPanelItemsControl";

        public DataGridGroupPanelItemsControl? GroupPanelItemsControl { get; private set; }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            GroupPanelItemsControl = e.NameScope.Find<DataGridGroupPanelItemsControl>(GroupPanelItemsControlElementName);
            base.OnApplyTemplate(e);
        }
    }
}
