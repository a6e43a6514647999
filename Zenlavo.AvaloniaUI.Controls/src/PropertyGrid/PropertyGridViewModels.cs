using Avalonia.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Common;
#if NETFRAMEWORK
using System.Runtime.CompilerServices;
#else
using System.Diagnostics.CodeAnalysis;
#endif

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public class PropertyGridCategoryRowData : PropertyGridExpandableRowDataBase {
        public PropertyGridCategoryRowData(PropertyGridCategoryRow propertyGridRow) : base(propertyGridRow) {

        }
        protected override PropertyGridRowControlBase CreateRowControlCore() {
            return new PropertyGridCategoryRowControl();
        }
    }
    public abstract partial class PropertyGridExpandableRowDataBase : PropertyGridRowDataBase {
        [ObservableProperty]
        private bool isExpanded;
        private PropertyGridExpandableRowBase ExpandableRow => (PropertyGridExpandableRowBase)PropertyGridRow;

        public PropertyGridExpandableRowDataBase(PropertyGridExpandableRowBase propertyGridRow) : base(propertyGridRow) {
            UpdateIsExpanded();
        }
        protected override void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
            base.OnRowPropertyChanged(e);
            if (e.Property == PropertyGridExpandableRowBase.IsExpandedProperty)
                UpdateIsExpanded();
        }

        private void UpdateIsExpanded() {
            IsExpanded = ExpandableRow.IsExpanded;
        }
        partial void OnIsExpandedChanged(bool value) {
             ExpandableRow.IsExpanded = IsExpanded;
        }
    }
    public partial class PropertyGridRowData : PropertyGridExpandableRowDataBase {
        [ObservableProperty]
        string name;
        [ObservableProperty]
        bool hasChildren;
        [ObservableProperty]
        int level;
        private PropertyGridRow Row => (PropertyGridRow)PropertyGridRow;

        public PropertyGridRowData(PropertyGridRow propertyGridRow, int level) : base(propertyGridRow) {
            name = propertyGridRow.Name;
            UpdateHasChildren();
            this.level = level;
        }

        protected override void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
            base.OnRowPropertyChanged(e);
            if (e.Property == PropertyGridRow.FieldNameProperty)
                UpdateCaption();
            if(e.Property == PropertyGridRow.HasChildrenProperty)
                UpdateHasChildren();
        }
        private void UpdateHasChildren() {
            HasChildren = ((PropertyGridRow)PropertyGridRow).HasChildren;
        }

        protected override PropertyGridRowControlBase CreateRowControlCore() {
            return Row.RowTemplate == null ? 
                new PropertyGridRowControl(): 
                new PropertyGridTemplateRowControl();
        }
    }
    public abstract partial class PropertyGridRowDataBase : ViewModelBase {
        [ObservableProperty]
        string caption;
        [ObservableProperty]
        bool isVisible;
        [ObservableProperty]
        bool isFocused;

        protected abstract PropertyGridRowControlBase CreateRowControlCore();
        public PropertyGridControl PropertyGridControl => PropertyGridRow.PropertyGrid;
        public PropertyGridRowBase PropertyGridRow { get; }

        public PropertyGridRowDataBase(PropertyGridRowBase propertyGridRow) {
            PropertyGridRow = propertyGridRow;
            UpdateCaption();
            WeakEventHandlerManager.Subscribe<AvaloniaObject, AvaloniaPropertyChangedEventArgs, PropertyGridRowDataBase>(propertyGridRow, nameof(AvaloniaObject.PropertyChanged), PropertyGridRow_PropertyChanged);
        }

        private void PropertyGridRow_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            OnRowPropertyChanged(e);
        }
        protected virtual void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
            if(e.Property == PropertyGridRowBase.CaptionProperty)
                UpdateCaption();
        }
        protected void UpdateCaption() {
            Caption = PropertyGridRow.ActualCaption;
        }

        internal PropertyGridRowControlBase CreateRowControl() {
            var result = CreateRowControlCore();
            result.DataContext = this;
            return result;
        }
    }
}
