/*
 * Holds the button-editor settings (text visibility, the button collection and text editability)
 * as properties that can be declared apart from an editor and later copied onto a ButtonEditor. It
 * adds these three to the tracked set of the text-editor settings, and when assigning to an editor
 * it first lets the base class copy its values, then copies its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
	public class ButtonEditorProperties : TextEditorProperties {
		public static readonly DirectProperty<ButtonEditorProperties, bool> ShowTextProperty =
				ButtonEditor.ShowTextProperty.AddOwner<ButtonEditorProperties>(o => o.ShowText, (o, v) => o.ShowText = v);
		public static readonly DirectProperty<ButtonEditorProperties, IAvaloniaList<ButtonSettings>> ButtonsProperty =
				ButtonEditor.ButtonsProperty.AddOwner<ButtonEditorProperties>(o => o.Buttons, (o, v) => o.Buttons = v);
		public static readonly StyledProperty<bool> IsTextEditableProperty =
				ButtonEditor.IsTextEditableProperty.AddOwner<ButtonEditorProperties>();
		static IList<AvaloniaProperty> TrackedProperties { get; } = new List<AvaloniaProperty> {
			ShowTextProperty,
			ButtonsProperty,
			IsTextEditableProperty
		};
		bool showText = true;
		IAvaloniaList<ButtonSettings> buttons = new AvaloniaList<ButtonSettings>();
		public bool ShowText { get => showText; set => SetAndRaise(ShowTextProperty, ref showText, value); }
		public IAvaloniaList<ButtonSettings> Buttons { get => buttons; set => SetAndRaise(ButtonsProperty, ref buttons, value); }
		public bool IsTextEditable {
			get => GetValue(IsTextEditableProperty);
			set => SetValue(IsTextEditableProperty, value);
		}

		/// <summary>
		/// A property counts as tracked if the base class tracks it or it is one of the three
		/// listed here.
		/// </summary>
		protected override bool IsTrackedProperty(AvaloniaProperty property) {
			return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
		}
		internal override void AssignPropertiesToEditor(IBaseEditor editor) {
			base.AssignPropertiesToEditor(editor);
			// The cast throws InvalidCastException for any other editor type, so this method
			// requires a ButtonEditor.
			ButtonEditor btnEditor = (ButtonEditor)editor;
			// ShowText is copied directly, while the other two go through SetValueFromProperties.
			btnEditor.ShowText = ShowText;
			this.SetValueFromProperties(ButtonsProperty, ButtonEditor.ButtonsProperty, btnEditor);
			this.SetValueFromProperties(IsTextEditableProperty, ButtonEditor.IsTextEditableProperty, btnEditor);
		}
	}
}
