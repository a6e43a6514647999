/*
 * Abstract base for property grid row controls that ties a control to its row data object and
 * routes input to the grid. It is focusable by default and listens in the tunnel phase for pointer
 * presses and text input, so it sees them before child elements do. Whenever DataContext changes,
 * it mirrors the data object's IsVisible through a weak PropertyChanged subscription. The editing
 * hooks are no-ops here for derived rows to override.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using System;
using System.ComponentModel;
using Avalonia.Utilities;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public abstract class PropertyGridRowControlBase : TemplatedControl {
        static PropertyGridRowControlBase() {
            FocusableProperty.OverrideDefaultValue<PropertyGridRowControlBase>(true);
        }
        public PropertyGridRowDataBase RowDataBase => (PropertyGridRowDataBase)DataContext;
        protected internal virtual Avalonia.Interactivity.Interactive ActualEditor => null;
        protected internal virtual bool ProcessPointerPressed => true;

        protected internal virtual InplaceEditorBase CellEditor { get; }

        public PropertyGridRowControlBase() {
            AddHandler(PointerPressedEvent, OnPointerPressed, Avalonia.Interactivity.RoutingStrategies.Tunnel);
            AddHandler(TextInputEvent, OnTextInput, Avalonia.Interactivity.RoutingStrategies.Tunnel);
        }

        protected override void OnDataContextChanged(EventArgs e) {
            base.OnDataContextChanged(e);
            // Visibility and appearance are refreshed before subscribing, so the control matches
            // the new data at once.
            UpdateVisibility();
            UpdateAppearance();
            WeakEventHandlerManager.Subscribe<INotifyPropertyChanged, PropertyChangedEventArgs, PropertyGridRowControlBase>(RowDataBase, nameof(INotifyPropertyChanged.PropertyChanged), RowData_PropertyChanged);
        }
        private void RowData_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == nameof(PropertyGridRowDataBase.IsVisible))
                UpdateVisibility();
        }
        private void UpdateVisibility() {
            IsVisible = RowDataBase.IsVisible;
        }
        protected virtual void OnPointerPressed(object sender, PointerPressedEventArgs e){
            if (e.ClickCount == 1) {
                // A single click goes to the grid's pointer handling unless a subclass turns
                // ProcessPointerPressed off. The double-click handler in the expandable subclass
                // calls this base first.
                if (ProcessPointerPressed)
                    RowDataBase.PropertyGridControl.ProcessPointerPressed(this, e);
            }
        }
        protected virtual void OnTextInput(object sender, TextInputEventArgs e) 
            => RowDataBase.PropertyGridControl.EditorOwner.ProcessTextInput(e);
        protected internal virtual void ShowEditor(bool focus) { }
        protected internal virtual void HideEditor() { }
        protected internal virtual bool PostEditor() { return true; }
        protected internal virtual void UpdateAppearance() {}
        protected internal virtual bool ProcessNavigation(KeyEventArgs e) { return false; }
    }
}
