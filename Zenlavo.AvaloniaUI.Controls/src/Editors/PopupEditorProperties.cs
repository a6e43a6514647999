using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Reactive;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Disposables;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// Represents viewing properties for a popup editor.
    /// </summary>
    public class PopupEditorProperties : ButtonEditorProperties {
        /// <summary>
        /// AddOwner reuses PopupEditor's property definitions, so name, type and default value
        /// match the editor, and values copy across unchanged.
        /// </summary>
        public static readonly StyledProperty<IControlTemplate?> PopupHeaderTemplateProperty = PopupEditor.PopupHeaderTemplateProperty.AddOwner<PopupEditorProperties>();
        public static readonly StyledProperty<IControlTemplate?> PopupFooterTemplateProperty = PopupEditor.PopupFooterTemplateProperty.AddOwner<PopupEditorProperties>();
        public static readonly StyledProperty<object?> PopupContentProperty = PopupEditor.PopupContentProperty.AddOwner<PopupEditorProperties>();
        /// <summary>
        /// Minimum and maximum limits are separate properties and are copied independently; nothing
        /// in this class compares one against the other.
        /// </summary>
        public static readonly StyledProperty<double> PopupMinWidthProperty = PopupEditor.PopupMinWidthProperty.AddOwner<PopupEditorProperties>();
        public static readonly StyledProperty<double> PopupMaxWidthProperty = PopupEditor.PopupMaxWidthProperty.AddOwner<PopupEditorProperties>();
        public static readonly StyledProperty<double> PopupMinHeightProperty = PopupEditor.PopupMinHeightProperty.AddOwner<PopupEditorProperties>();
        public static readonly StyledProperty<double> PopupMaxHeightProperty = PopupEditor.PopupMaxHeightProperty.AddOwner<PopupEditorProperties>();
        public static readonly StyledProperty<bool> StaysPopupOpenProperty = PopupEditor.StaysPopupOpenProperty.AddOwner<PopupEditorProperties>();
        public static readonly StyledProperty<PopupFooterButtons?> PopupFooterButtonsProperty = PopupEditor.PopupFooterButtonsProperty.AddOwner<PopupEditorProperties>();
        public static readonly StyledProperty<bool> ShowPopupIfReadOnlyProperty = PopupEditor.ShowPopupIfReadOnlyProperty.AddOwner<PopupEditorProperties>();

        public IControlTemplate? PopupHeaderTemplate {
            get { return GetValue<IControlTemplate?>(PopupHeaderTemplateProperty); }
            set { SetValue<IControlTemplate?>(PopupHeaderTemplateProperty, value); }
        }
        public IControlTemplate? PopupFooterTemplate {
            get { return GetValue<IControlTemplate?>(PopupFooterTemplateProperty); }
            set { SetValue<IControlTemplate?>(PopupFooterTemplateProperty, value); }
        }
        public object? PopupContent {
            get { return GetValue<object?>(PopupContentProperty); }
            set { SetValue<object?>(PopupContentProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets the minimum width of the dropdown editor, in device-independent
        //     units (1/96 inch per unit).
        //
        // Returns:
        //     A System.Double value that represents the minimum width of the dropdown editor,
        //     in device-independent pixels.
        public double PopupMinWidth {
            get { return GetValue<double>(PopupMinWidthProperty); }
            set { SetValue<double>(PopupMinWidthProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets the maximum width of the dropdown editor, in device-independent
        //     units (1/96 inch per unit).
        //
        // Returns:
        //     A System.Double value that represents the maximum width of the dropdown editor,
        //     in device-independent pixels.
        public double PopupMaxWidth {
            get { return GetValue<double>(PopupMaxWidthProperty); }
            set { SetValue<double>(PopupMaxWidthProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets the minimum height of the dropdown editor, in device-independent
        //     units (1/96 inch per unit).
        //
        // Returns:
        //     A System.Double value that represents the minimum height of the dropdown editor,
        //     in device-independent pixels.
        public double PopupMinHeight {
            get { return GetValue<double>(PopupMinHeightProperty); }
            set { SetValue<double>(PopupMinHeightProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets the maximum height of the dropdown editor measured in device-independent
        //     units (1/96 inch per unit).
        //
        // Returns:
        //     A System.Double value that represents the maximum height of the dropdown editor,
        //     in device-independent pixels.
        public double PopupMaxHeight {
            get { return GetValue<double>(PopupMaxHeightProperty); }
            set { SetValue<double>(PopupMaxHeightProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets whether the popup is kept open when focus is returning to the application
        //     after being temporarily lost to another application.
        //
        // Returns:
        //     true to stay popup open; false to close popup when it lost focus.
        public bool StaysPopupOpen {
            get { return GetValue<bool>(StaysPopupOpenProperty); }
            set { SetValue<bool>(StaysPopupOpenProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets the buttons to display within the editor’s dropdown window footer.
        //
        // Returns:
        //     The buttons to display within the editor’s dropdown window footer, or null if
        //     no buttons should be displayed and the default button combination should be implied.
        public PopupFooterButtons? PopupFooterButtons {
            get { return GetValue<PopupFooterButtons?>(PopupFooterButtonsProperty); }
            set { SetValue<PopupFooterButtons?>(PopupFooterButtonsProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets a value indicating whether to display the editor’s popup if the
        //     editor is read-only.
        //
        // Returns:
        //     true to show the editor popup if the editor is read-only; otherwise, false.
        public bool ShowPopupIfReadOnly {
            get { return GetValue<bool>(ShowPopupIfReadOnlyProperty); }
            set { SetValue<bool>(ShowPopupIfReadOnlyProperty, value); }
        }

        /// <summary>
        /// Static initializers run in textual order, so this list must stay below the property
        /// fields; if moved above them, it would be filled with nulls. It names exactly the
        /// properties copied in AssignPropertiesToEditor, so a new property needs an entry in both
        /// places.
        /// </summary>
        static IList<AvaloniaProperty> TrackedProperties { get; } = new List<AvaloniaProperty>() {
            PopupHeaderTemplateProperty, PopupFooterTemplateProperty, PopupContentProperty,
            PopupMinWidthProperty, PopupMaxWidthProperty, PopupMinHeightProperty, PopupMaxHeightProperty,
            StaysPopupOpenProperty, PopupFooterButtonsProperty, ShowPopupIfReadOnlyProperty,
        };

        protected override bool IsTrackedProperty(AvaloniaProperty property) => base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
        /// <summary>
        /// Copies these shared settings onto one editor. The base call comes first, so inherited
        /// button settings are applied before the popup settings.
        /// </summary>
        internal override void AssignPropertiesToEditor(IBaseEditor editor) {
            base.AssignPropertiesToEditor(editor);
            // The direct cast throws InvalidCastException for an editor that is not a PopupEditor,
            // so these properties can only be assigned to popup editors.
            var edit = (PopupEditor)editor;
            // Each call pairs a property on this object with the editor's property of the same
            // name; keep this list in step with TrackedProperties.
            SetValueFromProperties(PopupHeaderTemplateProperty, PopupEditor.PopupHeaderTemplateProperty, edit);
            SetValueFromProperties(PopupFooterTemplateProperty, PopupEditor.PopupFooterTemplateProperty, edit);
            SetValueFromProperties(PopupContentProperty, PopupEditor.PopupContentProperty, edit);
            SetValueFromProperties(PopupMinWidthProperty, PopupEditor.PopupMinWidthProperty, edit);
            SetValueFromProperties(PopupMaxWidthProperty, PopupEditor.PopupMaxWidthProperty, edit);
            SetValueFromProperties(PopupMinHeightProperty, PopupEditor.PopupMinHeightProperty, edit);
            SetValueFromProperties(PopupMaxHeightProperty, PopupEditor.PopupMaxHeightProperty, edit);
            SetValueFromProperties(StaysPopupOpenProperty, PopupEditor.StaysPopupOpenProperty, edit);
            SetValueFromProperties(PopupFooterButtonsProperty, PopupEditor.PopupFooterButtonsProperty, edit);
            SetValueFromProperties(ShowPopupIfReadOnlyProperty, PopupEditor.ShowPopupIfReadOnlyProperty, edit);
        }
    }
}
