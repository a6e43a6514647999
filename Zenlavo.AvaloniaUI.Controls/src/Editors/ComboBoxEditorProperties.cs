/*
 * Holds a combo-box editor's settings as Avalonia properties that it shares with ComboBoxEditor
 * through AddOwner. The static TrackedProperties list extends the base class's tracking check, so
 * changes to these settings are recognised alongside the inherited popup settings.
 * AssignPropertiesToEditor lets the base class copy its settings first, then copies each combo-box
 * setting onto a ComboBoxEditor, pairing each property here with its ComboBoxEditor counterpart.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls.Templates;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Editors
{
	public class ComboBoxEditorProperties : PopupEditorProperties
	{
		static ComboBoxEditorProperties()
		{
			// Overrides the default only for this owner type, so an IsTextEditable that is never
			// set reads false here while other owners keep their own default.
			ButtonEditorProperties.IsTextEditableProperty.OverrideDefaultValue<ComboBoxEditorProperties>(false);
		}

		/// <summary>
		/// AddOwner reuses ComboBoxEditor's property instead of registering a new one, so this
		/// property is also available on ComboBoxEditorProperties.
		/// </summary>
		public static readonly StyledProperty<string> ValueMemberProperty           = ComboBoxEditor.ValueMemberProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<string> DisplayMemberProperty         = ComboBoxEditor.DisplayMemberProperty.AddOwner<ComboBoxEditorProperties>();
		/// <summary>
		/// Unlike the styled properties, this direct property stores its value in the itemsSource
		/// field, and the two lambdas read and write that field.
		/// </summary>
		public static readonly DirectProperty<ComboBoxEditorProperties, IEnumerable> ItemsSourceProperty = ComboBoxEditor.ItemsSourceProperty.AddOwner<ComboBoxEditorProperties>(o => o.ItemsSource, (o, v) => o.ItemsSource = v);
		public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty   = Avalonia.Controls.ItemsControl.ItemTemplateProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<bool> ApplyItemTemplateToEditBoxProperty = ComboBoxEditor.ApplyItemTemplateToEditBoxProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<bool> AutoCompleteProperty              = ComboBoxEditor.AutoCompleteProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<FilterCondition?> FilterConditionProperty = ComboBoxEditor.FilterConditionProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<ItemSelectionMode> SelectionModeProperty  = ComboBoxEditor.SelectionModeProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<bool?> ShowPredefinedSelectItemProperty   = ComboBoxEditor.ShowPredefinedSelectItemProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<string> SeparatorStringProperty           = ComboBoxEditor.SeparatorStringProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<string> SelectAllItemTextProperty         = ComboBoxEditor.SelectAllItemTextProperty.AddOwner<ComboBoxEditorProperties>();
		public static readonly StyledProperty<string> ClearValueItemTextProperty        = ComboBoxEditor.ClearValueItemTextProperty.AddOwner<ComboBoxEditorProperties>();

		/// <summary>
		/// Any property added to this class has to be added both here and in
		/// AssignPropertiesToEditor, or it is neither tracked nor copied to the editor.
		/// </summary>
		static IList<AvaloniaProperty> TrackedProperties { get; } = new List<AvaloniaProperty>() {
			ValueMemberProperty, DisplayMemberProperty, ItemsSourceProperty, 
			ItemTemplateProperty, ApplyItemTemplateToEditBoxProperty, AutoCompleteProperty, 
			FilterConditionProperty, SelectionModeProperty, ShowPredefinedSelectItemProperty, 
			SeparatorStringProperty, SelectAllItemTextProperty, ClearValueItemTextProperty
		};

		public string ValueMember {
			get => GetValue(ValueMemberProperty);
			set => SetValue(ValueMemberProperty, value);
		}
		public string DisplayMember {
			get => GetValue(DisplayMemberProperty);
			set => SetValue(DisplayMemberProperty, value);
		}
		/// <summary>
		/// Each instance starts with its own empty list, so an unset ItemsSource reads as an empty
		/// collection rather than null.
		/// </summary>
		IEnumerable itemsSource = new AvaloniaList<object>();
		public IEnumerable ItemsSource {
			get => itemsSource;
			// SetAndRaise writes the field and raises a change notification only when the new
			// value differs from the stored one.
			set => SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
		}
		public IDataTemplate ItemTemplate {
			get => GetValue(ItemTemplateProperty);
			set => SetValue(ItemTemplateProperty, value);
		}
		public bool ApplyItemTemplateToEditBox {
			get => GetValue(ApplyItemTemplateToEditBoxProperty);
			set => SetValue(ApplyItemTemplateToEditBoxProperty, value);
		}
		public bool AutoComplete {
			get => GetValue(AutoCompleteProperty);
			set => SetValue(AutoCompleteProperty, value);
		}
		public FilterCondition? FilterCondition {
			get => GetValue(FilterConditionProperty);
			set => SetValue(FilterConditionProperty, value);
		}
		public ItemSelectionMode SelectionMode {
			get => GetValue(SelectionModeProperty);
			set => SetValue(SelectionModeProperty, value);
		}
		public bool? ShowPredefinedSelectItem {
			get => GetValue(ShowPredefinedSelectItemProperty);
			set => SetValue(ShowPredefinedSelectItemProperty, value);
		}
		public string SeparatorString {
			get => GetValue(SeparatorStringProperty);
			set => SetValue(SeparatorStringProperty, value);
		}
		public string SelectAllItemText {
			get => GetValue(SelectAllItemTextProperty);
			set => SetValue(SelectAllItemTextProperty, value);
		}
		public string ClearValueItemText {
			get => GetValue(ClearValueItemTextProperty);
			set => SetValue(ClearValueItemTextProperty, value);
		}

		protected override bool IsTrackedProperty(AvaloniaProperty property) {
			// A property counts as tracked if the base class tracks it or it appears in
			// TrackedProperties, so inherited popup settings stay tracked.
			return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
		}

		internal override void AssignPropertiesToEditor(IBaseEditor editor) {
			// The base call runs first, so the inherited settings reach the editor before the
			// combo-box ones.
			base.AssignPropertiesToEditor(editor);
			// The cast throws InvalidCastException if the editor is not a ComboBoxEditor, because
			// these settings only apply to that type.
			var comboboxEditor = (ComboBoxEditor)editor;
			// Each call passes this object's property as the source and the matching
			// ComboBoxEditor property as the target on the editor.
			this.SetValueFromProperties(ValueMemberProperty, ComboBoxEditor.ValueMemberProperty, comboboxEditor);
			this.SetValueFromProperties(DisplayMemberProperty, ComboBoxEditor.DisplayMemberProperty, comboboxEditor);
			// ItemsSource is the one direct property in the sequence, so its value comes from the
			// itemsSource field rather than the styled value store.
			this.SetValueFromProperties(ItemsSourceProperty, ComboBoxEditor.ItemsSourceProperty, comboboxEditor);
			this.SetValueFromProperties(ItemTemplateProperty, ComboBoxEditor.ItemTemplateProperty, comboboxEditor);
			this.SetValueFromProperties(ApplyItemTemplateToEditBoxProperty, ComboBoxEditor.ApplyItemTemplateToEditBoxProperty, comboboxEditor);
			this.SetValueFromProperties(AutoCompleteProperty, ComboBoxEditor.AutoCompleteProperty, comboboxEditor);
			this.SetValueFromProperties(FilterConditionProperty, ComboBoxEditor.FilterConditionProperty, comboboxEditor);
			this.SetValueFromProperties(SelectionModeProperty, ComboBoxEditor.SelectionModeProperty, comboboxEditor);
			this.SetValueFromProperties(ShowPredefinedSelectItemProperty, ComboBoxEditor.ShowPredefinedSelectItemProperty, comboboxEditor);
			this.SetValueFromProperties(SeparatorStringProperty, ComboBoxEditor.SeparatorStringProperty, comboboxEditor);
			this.SetValueFromProperties(SelectAllItemTextProperty, ComboBoxEditor.SelectAllItemTextProperty, comboboxEditor);
			// The calls follow the same order as TrackedProperties, which makes it easier to check
			// that both lists still match after an edit.
			this.SetValueFromProperties(ClearValueItemTextProperty, ComboBoxEditor.ClearValueItemTextProperty, comboboxEditor);
		}
	}
}
