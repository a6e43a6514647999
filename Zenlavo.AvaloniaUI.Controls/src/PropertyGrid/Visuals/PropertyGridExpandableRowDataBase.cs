/*
 * Keeps a view-model IsExpanded flag and the underlying expandable row's IsExpanded in step, in
 * both directions. Changes on the row arrive through OnRowPropertyChanged and are copied into the
 * flag. Changes to the flag go through the generated OnIsExpandedChanged hook and are written back
 * to the row. The generated setter ignores equal values, so the echo coming back from the row ends
 * there.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using ObservablePropertyAttribute = CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public abstract partial class PropertyGridExpandableRowDataBase : PropertyGridRowDataBase
    {
        [ObservableProperty]
        private bool isExpanded;

        PropertyGridExpandableRowBase ExpandableRow => (PropertyGridExpandableRowBase)PropertyGridRow;

        public PropertyGridExpandableRowDataBase(PropertyGridExpandableRowBase propertyGridRow) : base(propertyGridRow)
        {
            // Seeds the flag from the row. If the row is expanded, this also fires
            // OnIsExpandedChanged, which writes the same value back.
            UpdateIsExpanded();
        }

        protected override void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            base.OnRowPropertyChanged(e);
            if (e.Property == PropertyGridExpandableRowBase.IsExpandedProperty)
                UpdateIsExpanded();
        }

        private void UpdateIsExpanded()
        {
            IsExpanded = ExpandableRow.IsExpanded;
        }

        /// <summary>
        /// Runs only when the generated setter saw a real change, so writing the row here cannot
        /// loop back forever.
        /// </summary>
        partial void OnIsExpandedChanged(bool value)
        {
            ExpandableRow.IsExpanded = IsExpanded;
        }
    }
}
