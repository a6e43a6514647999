/*
 * Common base for every property grid row visual. It makes rows focusable and catches pointer
 * presses and text input on the tunnel route, so it sees them before any child editor. It then
 * hands them to the owning grid. Derived rows override the empty editor hooks below, and the grid
 * calls those hooks to show, hide, post and navigate.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
using System;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public abstract class PropertyGridRowControlBase : TemplatedControl
    {
        static PropertyGridRowControlBase()
        {
            // Rows must be able to take focus, for example when an editor is hidden and focus
            // moves back to the row.
            FocusableProperty.OverrideDefaultValue<PropertyGridRowControlBase>(true);
        }
        public PropertyGridRowControlBase()
        {
            // Tunnel routing lets the row see presses and typing before nested editor controls
            // handle them.
            AddHandler(PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel);
            AddHandler(TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
        }
        public PropertyGridRowDataBase RowDataBase => (PropertyGridRowDataBase)DataContext;
        protected internal virtual Interactive ActualEditor { get { return null; } }
        protected internal virtual bool ProcessPointerPressed => true;
        protected internal virtual InplaceEditorBase CellEditor { get; }

        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);
            UpdateAppearance();
        }
        protected virtual void OnPointerPressed(object sender, PointerPressedEventArgs e)
        {
            // Only single clicks reach the grid. A double click, with a ClickCount of 2, is not
            // forwarded.
            if (e.ClickCount == 1 && ProcessPointerPressed)
                RowDataBase.PropertyGridControl.ProcessPointerPressed(this, e);
        }
        protected virtual void OnTextInput(object sender, TextInputEventArgs e)
        {
            // Text typed while the row has focus goes to the grid's editor owner.
            RowDataBase.PropertyGridControl.EditorOwner.ProcessTextInput(e);
        }
        protected internal virtual void ShowEditor(bool focus) { }
        protected internal virtual void HideEditor() { }
        /// <summary>
        /// A row with no editor has nothing to post, so posting counts as success.
        /// </summary>
        protected internal virtual bool PostEditor() { return true; }
        protected internal virtual void UpdateAppearance() { }
        protected internal virtual bool ProcessNavigation(KeyEventArgs e) { return false; }
    }
}
