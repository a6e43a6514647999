/*
 * Holds the editor settings that a host control keeps and pushes onto a lazily created editor. The
 * editor is built through EditorPropertiesProvider, after which AssignPropertiesToEditor copies
 * each setting or clears the editor's own value when the setting is still at its default. Later
 * changes to a setting reach the editor through OnPropertyChanged. While the initial copy runs,
 * AssignToEditorLocker is held so that forwarding is skipped.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Avalonia;
	using Avalonia.Controls;
	using Avalonia.Controls.Primitives;
	using Avalonia.Data;
	using Avalonia.Data.Converters;
	using Avalonia.Layout;
	using Avalonia.Media;
	using Zenlavo.AvaloniaUI.Controls.Utils;

	public abstract class BaseEditorProperties : Control {
		public static readonly StyledProperty<IBrush?> BorderBrushProperty = Border.BorderBrushProperty.AddOwner<BaseEditorProperties>();
		public static readonly StyledProperty<Thickness> BorderThicknessProperty = Border.BorderThicknessProperty.AddOwner<BaseEditorProperties>();
		public static readonly StyledProperty<IBrush?> BackgroundProperty = Border.BackgroundProperty.AddOwner<BaseEditorProperties>();

		/// <inheritdoc cref="BaseEditor.HorizontalContentAlignment"/>
		public static readonly StyledProperty<HorizontalAlignment?> HorizontalContentAlignmentProperty =
			AvaloniaProperty.Register<BaseEditorProperties, HorizontalAlignment?>(nameof(HorizontalContentAlignment), null);

		public static readonly StyledProperty<VerticalAlignment> VerticalContentAlignmentProperty = ContentControl.VerticalContentAlignmentProperty.AddOwner<BaseEditorProperties>();
		public static readonly DirectProperty<BaseEditorProperties, string> DisplayFormatStringProperty = BaseEditor.DisplayFormatStringProperty.AddOwner<BaseEditorProperties>(o => o.DisplayFormatString, (o, v) => o.DisplayFormatString = v);
		public static readonly StyledProperty<IValueConverter> DisplayTextConverterProperty = BaseEditor.DisplayTextConverterProperty.AddOwner<BaseEditorProperties>();
		public static readonly StyledProperty<bool> AllowNullInputProperty = BaseEditor.AllowNullInputProperty.AddOwner<BaseEditorProperties>();

		/// <summary>
		/// Backing field for the direct DisplayFormatString property, changed only through
		/// SetAndRaise so that change notifications fire.
		/// </summary>
		string displayFormatString;
		/// <summary>
		/// Stays null until Editor is first read, so property changes made before then are not
		/// forwarded anywhere.
		/// </summary>
		IBaseEditor editor;

		/// <summary>
		/// Properties that UpdateEditorProperty forwards unchanged, as the same property object,
		/// onto the editor. HorizontalContentAlignment is left out because its nullable value needs
		/// mapping first.
		/// </summary>
		private static IList<AvaloniaProperty> TrackedProperties { get; } = [
			BorderBrushProperty,
				BorderThicknessProperty,
				BackgroundProperty,
				VerticalContentAlignmentProperty,
				DisplayFormatStringProperty,
				DisplayTextConverterProperty,
				AllowNullInputProperty
		];

		[Category("Layout")]

		public IBrush BorderBrush {
			get => GetValue(BorderBrushProperty);
			set => SetValue(BorderBrushProperty, value);
		}
		public Thickness BorderThickness {
			get => GetValue(BorderThicknessProperty);
			set => SetValue(BorderThicknessProperty, value);
		}
		public IBrush Background {
			get => GetValue(BackgroundProperty);
			set => SetValue(BackgroundProperty, value);
		}

		/// <inheritdoc cref="BaseEditor.HorizontalContentAlignment"/>
		[Category("Layout")]
		public HorizontalAlignment? HorizontalContentAlignment {
			get => GetValue(HorizontalContentAlignmentProperty);
			set => SetValue(HorizontalContentAlignmentProperty, value);
		}

		[Category("Layout")]
		public VerticalAlignment VerticalContentAlignment {
			get => GetValue(VerticalContentAlignmentProperty);
			set => SetValue(VerticalContentAlignmentProperty, value);
		}
		[Category("Behavior")]
		public string DisplayFormatString {
			get { return displayFormatString; }
			set { SetAndRaise(DisplayFormatStringProperty, ref displayFormatString, value); }
		}
		[Category("Behavior")]
		public IValueConverter DisplayTextConverter {
			get => GetValue(DisplayTextConverterProperty);
			set => SetValue(DisplayTextConverterProperty, value);
		}
		[Category("Behavior")]
		public bool AllowNullInput {
			get => GetValue(AllowNullInputProperty);
			set => SetValue(AllowNullInputProperty, value);
		}
		/// <summary>
		/// While this is locked, UpdateEditorProperty returns at once, so changes raised during
		/// SetEditorProperties are not sent back to the editor being configured.
		/// </summary>
		protected Locker AssignToEditorLocker { get; } = new Locker();

		protected BaseEditorProperties() {
			// Center is set as a local value here, so AssignPropertiesToEditor copies it to the
			// editor instead of leaving the editor's own default.
			VerticalContentAlignment = VerticalAlignment.Center;
		}

		/// <summary>
		/// The first read creates the editor and puts it in InplaceInactive mode. Every later read
		/// returns that same instance.
		/// </summary>
		protected IBaseEditor Editor {
			get {
				if(editor == null) {
					editor = CreateEditor();
					editor.EditorMode = EditorMode.InplaceInactive;
				}
				return editor;
			}
		}

		/// <summary>
		/// Forwarding starts only once an editor exists and is a BaseEditor. Settings changed
		/// earlier reach it only through the copy made when it is created.
		/// </summary>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if(editor is BaseEditor baseEditor) {
				UpdateEditorProperty(baseEditor, change);
			}
		}
		internal void UpdateEditorProperty(BaseEditor editor, AvaloniaPropertyChangedEventArgs change) {
			if(AssignToEditorLocker.IsLocked)
				return;
			if(change.Property == HorizontalContentAlignmentProperty) {
				// A null alignment means not set, so the editor gets its own type's default for
				// the property instead of null.
				editor.SetValue(BaseEditor.HorizontalContentAlignmentProperty, change.NewValue ?? GetDefaultValue(editor, BaseEditor.HorizontalContentAlignmentProperty));
				return;
			}
			// Any other property is forwarded only if IsTrackedProperty accepts it. Subclasses can
			// override that check to forward more.
			if(IsTrackedProperty(change.Property))
				editor.SetValue(change.Property, change.NewValue);
		}

		protected virtual bool IsTrackedProperty(AvaloniaProperty property) {
			return TrackedProperties.Contains(property);
		}

		/// <summary>
		/// The provider looks up this runtime type and its base types. A null result means nothing
		/// is registered for the chain, which turns into an ArgumentException here.
		/// </summary>
		public virtual IBaseEditor CreateEditor() {
			IBaseEditor editor = EditorPropertiesProvider.Default.CreateEditor(GetType());
			if(editor == null) {
				throw new ArgumentException("Incorrect Properties Type");
			}
			SetEditorProperties((BaseEditor)editor);
			return editor;
		}

		internal void SetEditorProperties(BaseEditor editor) {
			AssignToEditorLocker.DoLockedAction(() => {
				editor.SetEditorProperties(this);
			});
		}

		/// <summary>
		/// Horizontal alignment is copied only when it has a value. Every other setting goes
		/// through SetValueFromProperties, which either sets the editor's value or clears it.
		/// </summary>
		internal virtual void AssignPropertiesToEditor(IBaseEditor editor) {
			BaseEditor baseEditor = (BaseEditor)editor;
			baseEditor.VerticalContentAlignment = VerticalContentAlignment;
			if(HorizontalContentAlignment.HasValue)
				baseEditor.HorizontalContentAlignment = HorizontalContentAlignment.Value;
			SetValueFromProperties(BorderBrushProperty, TemplatedControl.BorderBrushProperty, baseEditor);
			SetValueFromProperties(BorderThicknessProperty, TemplatedControl.BorderThicknessProperty, baseEditor);
			SetValueFromProperties(BackgroundProperty, TemplatedControl.BackgroundProperty, baseEditor);
			SetValueFromProperties(DisplayFormatStringProperty, BaseEditor.DisplayFormatStringProperty, baseEditor);
			SetValueFromProperties(DisplayTextConverterProperty, BaseEditor.DisplayTextConverterProperty, baseEditor);
			SetValueFromProperties(AllowNullInputProperty, BaseEditor.AllowNullInputProperty, baseEditor);
		}

		/// <summary>
		/// Reading Editor creates the editor if it does not exist yet, so the text comes from a
		/// fully configured editor.
		/// </summary>
		public virtual string GetDisplayText(object editValue) {
			return ((BaseEditor)Editor).GetDisplayText(editValue);
		}

		/// <summary>
		/// Styled properties are checked against the default registered for this object's type.
		/// </summary>
		protected void SetValueFromProperties<T>(StyledProperty<T> property, StyledProperty<T> editorProperty, BaseEditor editor) {
			SetValueFromPropertiesCore(property, editorProperty, editor, IsDefaultValue(this, property));
		}

		/// <summary>
		/// Direct properties have no registered per-type default, so they are checked against
		/// default(T).
		/// </summary>
		protected void SetValueFromProperties<T>(DirectPropertyBase<T> property, DirectPropertyBase<T> editorProperty, BaseEditor editor) {
			SetValueFromPropertiesCore(property, editorProperty, editor, IsDefaultValue(property));
		}
		/// <summary>
		/// A value equal to the default, or not assigned, clears the editor's local value so that
		/// its own default or style applies. For example, AllowNullInput left at false clears the
		/// editor's AllowNullInput.
		/// </summary>
		private void SetValueFromPropertiesCore<T>(AvaloniaProperty<T> property, AvaloniaProperty<T> editorProperty, BaseEditor editor, bool isDefaultValue) {
			if(!isDefaultValue && IsPropertyAssigned(this, property)) {
				editor.SetValue(editorProperty, GetValue(property));
			} else
				editor.ClearValue(editorProperty);
		}

		/// <summary>
		/// An UnsetValue default is compared as null, so a null current value counts as default.
		/// </summary>
		internal static bool IsDefaultValue<T>(AvaloniaObject _object, StyledProperty<T> property) {
			object defaultValue = property.GetDefaultValue(_object.GetType());
			defaultValue = Equals(defaultValue, AvaloniaProperty.UnsetValue) ? null : defaultValue;
			return Equals(_object.GetValue(property), defaultValue);
		}

		T GetDefaultValue<T>(BaseEditor editor, StyledProperty<T> property) {
			return property.GetDefaultValue(editor.GetType());
		}

		/// <summary>
		/// A value type is compared with a new instance of that type, and a reference type with
		/// null. A null DisplayFormatString is therefore default, but an empty string is not.
		/// </summary>
		bool IsDefaultValue<T>(DirectPropertyBase<T> property) {
			Type propType = property.PropertyType;
			object defaultValue = propType.IsValueType ? Activator.CreateInstance(propType) : null;
			return Equals(GetValue(property), defaultValue);
		}

		/// <summary>
		/// A property counts as assigned whenever its value is anything other than
		/// AvaloniaProperty.UnsetValue.
		/// </summary>
		internal static bool IsPropertyAssigned(AvaloniaObject _object, AvaloniaProperty property) {
			return !Equals(_object.GetValue(property), AvaloniaProperty.UnsetValue);
		}

		/// <summary>
		/// Both null and DBNull.Value count as null.
		/// </summary>
		internal static bool IsNativeNull(object value) {
			return (value == null) || (value == DBNull.Value);
		}

		/// <summary>
		/// Also true for any value whose ToString gives an empty or null string, such as "".
		/// </summary>
		internal static bool IsEmptySource(object source) {
			return IsNativeNull(source) || string.IsNullOrEmpty(source?.ToString());
		}
	}
}
