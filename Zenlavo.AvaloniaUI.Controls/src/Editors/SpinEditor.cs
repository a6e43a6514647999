/*
 * Implements a numeric spin editor on top of a button editor, holding a nullable decimal Value
 * that is bounded by Minimum and Maximum and stepped by Increment. Steps come from the Up and Down
 * keys, from the mouse wheel while focus is inside the editor, or from IncreaseCommand and
 * DecreaseCommand. Each step changes a private decimal copy and clamps it, converts it to the
 * editor value type, rewrites the text through the mask helper, and then pushes it into the editor
 * value. OnPropertyChanged mirrors Value and EditorValue into each other, and ValueChangedLocker
 * stops that round trip from echoing back. SpinEditorProperties carries the same spin settings and
 * copies them onto a SpinEditor.
 */
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using CoreIcon = Zenlavo.AvaloniaUI.Icons.Basic;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class SpinEditor : ButtonEditor {
        #region static
        /// <summary>
        /// Binds two-way by default and opts into data validation, which AllowDataValidation also
        /// enables for this property.
        /// </summary>
        public static readonly StyledProperty<decimal?> ValueProperty =
            AvaloniaProperty.Register<SpinEditor, decimal?>(nameof(Value), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay, enableDataValidation: true);

        public static readonly StyledProperty<decimal> IncrementProperty =
            AvaloniaProperty.Register<SpinEditor, decimal>(nameof(Increment), decimal.One);

        /// <summary>
        /// The defaults for Maximum and Minimum span the whole decimal range, so nothing is clamped
        /// until a bound is set.
        /// </summary>
        public static readonly StyledProperty<decimal> MaximumProperty =
            AvaloniaProperty.Register<SpinEditor, decimal>(nameof(Maximum), decimal.MaxValue);

        public static readonly StyledProperty<decimal> MinimumProperty =
            AvaloniaProperty.Register<SpinEditor, decimal>(nameof(Minimum), decimal.MinValue);

        public static readonly StyledProperty<string> PrefixProperty =
            AvaloniaProperty.Register<SpinEditor, string>(nameof(Prefix));

        public static readonly StyledProperty<string> SuffixProperty =
            AvaloniaProperty.Register<SpinEditor, string>(nameof(Suffix));        

        /// <summary>
        /// Makes spin editors decimal-valued and numerically masked unless a style or a local value
        /// says otherwise.
        /// </summary>
        static SpinEditor() {            
            BaseEditor.EditorValueTypeProperty.OverrideDefaultValue<SpinEditor>(typeof(decimal));
            TextEditor.MaskTypeProperty.OverrideDefaultValue<SpinEditor>(MaskType.Numeric);
        }
        #endregion
        /// <summary>
        /// The working number that the steps act on. OnPropertyChanged copies Value into it, with
        /// null mapped to zero. For example, with Value null, Increment 1 and the default range,
        /// Increase yields 1.
        /// </summary>
        private decimal ValueInternal;
        protected Grid contentPanel;
        internal TextPresenter realEditorTextPresenter;

        /// <summary>
        /// The commands are created once, with predicates. UpdateValidSpinDirections makes bound
        /// controls re-query them after a state change.
        /// </summary>
        public SpinEditor() {
            IncreaseCommand = new DelegateCommand(Increase, CanIncrease);
            DecreaseCommand = new DelegateCommand(Decrease, CanDecrease);
        }
        /// <summary>
        /// Prefix and Suffix reach the display only when the real editor presenter is an
        /// MxTextBlock; for any other presenter they are silently ignored.
        /// </summary>
        void UpdatePrefix(string newContent) {
            if(realEditorPresenter is MxTextBlock textBlock) {
                textBlock.Prefix = newContent;
            }
        }
        void UpdateSuffix(string newContent) {
            if (realEditorPresenter is MxTextBlock textBlock) {
                textBlock.Suffix = newContent;
            }
        }
        /// <summary>
        /// Drops the template part references so that a replaced template is not reached through
        /// stale objects.
        /// </summary>
        protected override void UnsubscribeComponents() {
            base.UnsubscribeComponents();
            contentPanel = null;
            realEditorTextPresenter = null;
        }
        /// <summary>
        /// Reapplies Prefix and Suffix after the parts are found, because changes made before the
        /// template was applied had no presenter to update.
        /// </summary>
        protected override void FindComponents(TemplateAppliedEventArgs e) {
            base.FindComponents(e);
            UpdatePrefix(Prefix);
            UpdateSuffix(Suffix);
        }
        /// <summary>
        /// These parts come from the real editor's own template. UpdateContentComposition runs last
        /// so that the panel lookup has already happened.
        /// </summary>
        protected override void OnRealEditorTemplateApplied(object sender, TemplateAppliedEventArgs e) {
            realEditorTextPresenter = e.NameScope.Find<TextPresenter>("PART_TextPresenter");
            contentPanel = e.NameScope.Find<Grid>("PART_ContentPanel");
            base.OnRealEditorTemplateApplied(sender, e);
            UpdateContentComposition();
        }
        /// <summary>
        /// Shows the text presenter and the content container in turn: the presenter when the text
        /// is editable, the container otherwise.
        /// </summary>
        protected override void UpdateRealEditorComponentsVisibility() {
            if(realEditorTextPresenter != null) {
                realEditorTextPresenter.IsVisible = IsTextEditable;
            }
            if(editBoxContentContainer != null) {
                editBoxContentContainer.IsVisible = !IsTextEditable;
            }
        }

        /// <summary>
        /// Runs the base key handling first. Up increments and Down decrements, and the event is
        /// marked handled only if a command actually ran.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            OnSpin(e, () => e.Key == Key.Up, () => e.Key == Key.Down);
        }
        /// <summary>
        /// The wheel spins only while keyboard focus is within the editor, so scrolling past an
        /// unfocused editor leaves its value alone. A positive Y delta increments.
        /// </summary>
        protected override void OnPointerWheelChanged(PointerWheelEventArgs e) {
            base.OnPointerWheelChanged(e);
            if(IsKeyboardFocusWithin) {
                OnSpin(e, () => e.Delta.Y > 0, () => e.Delta.Y < 0);
            }
        }
        private void Increase() {
            // Clamps at Maximum. For example, 9.5 plus 1 with Maximum 10 gives min(10.5, 10) = 10,
            // after which CanIncrease turns false.
            UpDown(() => ValueInternal = Math.Min(ValueInternal + Increment, Maximum));
        }
        bool CanIncrease() {
            // If the value is outside [Minimum, Maximum], both this check and CanDecrease fail.
            // For example, 12 with range 0..10 fails here on the first test and fails CanDecrease
            // on <= Maximum.
            return CanSpin() && ValueInternal < Maximum && ValueInternal >= Minimum;
        }
        void Decrease() {
            UpDown(() => ValueInternal = Math.Max(ValueInternal - Increment, Minimum));
        }
        bool CanDecrease() {
            return CanSpin() && ValueInternal > Minimum && ValueInternal <= Maximum;
        }
        bool CanSpin() {
            // Spinning needs a non-empty range, a positive increment and an editable control.
            // Equal bounds or an Increment of zero disable both directions.
            return Maximum > Minimum && Increment > decimal.Zero && !ReadOnly;
        }
        /// <summary>
        /// Raises CanExecuteChanged on both commands. It is called whenever the value, increment,
        /// range, read-only state or validation info changes.
        /// </summary>
        void UpdateValidSpinDirections() {
            (IncreaseCommand as IDelegateCommand)?.NotifyCanExecuteChanged();
            (DecreaseCommand as IDelegateCommand)?.NotifyCanExecuteChanged();
        }
        /// <summary>
        /// Both branches are tested, but the callers' predicates exclude each other (a key cannot
        /// be both Up and Down, and a delta cannot be both positive and negative), so at most one
        /// command runs.
        /// </summary>
        void OnSpin(RoutedEventArgs args, Func<bool> canIncrease, Func<bool> canDecrease) {
            if(canIncrease() && IncreaseCommand.CanExecute(null)) {
                IncreaseCommand.Execute(null);
                args.Handled = true;
            }
            if(canDecrease() && DecreaseCommand.CanExecute(null)) {
                DecreaseCommand.Execute(null);
                args.Handled = true;
            }
        }
        /// <summary>
        /// The action changes ValueInternal first. If that number cannot be converted to
        /// EditorValueType, the step stays in ValueInternal only, and neither the text nor the
        /// editor value is touched.
        /// </summary>
        void UpDown(Action upDownAction) {
            object val;
            upDownAction();
            if(!EditorValueConverter.TryParse(ValueInternal, EditorValueType, out val)) {
                return;
            }
            this.MasksHelper.UpdateParametersOnValueChanged(val, (textBox) => {
                UpdateDisplayText();
                val = Convert.ToString(val, CultureInfo.CurrentCulture);
                // The text box write is done while RealEditorPropertyChangedLocker is held.
                this.RealEditorPropertyChangedLocker.DoLockedAction(() => textBox.Text = (string)val);
            });
            // The update is tagged ValueChanging while the real editor is active and
            // EditValueChanged otherwise. While the editor is active, the editor value is pushed
            // only when ValidateOnInput is set.
            UpdateEditorValueSource updateEditorValueSource = RealEditorIsActive() ? UpdateEditorValueSource.ValueChanging : UpdateEditorValueSource.EditValueChanged;
            if (!RealEditorIsActive() || ValidateOnInput) {
                ValueContainer.DoUpdateValueAction(() => TryUpdateEditorValue(val), updateEditorValueSource);
            }
        }
        /// <summary>
        /// An empty source is valid only when AllowNullInput is set, except during editor-value
        /// validation, where it is accepted and passed through unchanged. A non-empty source needs
        /// both a successful base conversion and an in-range result. An invalid result on an
        /// unmasked editor raises EditorValueChanged with the current EditorValue as both the old
        /// and the new value.
        /// </summary>
        protected override bool ConvertSourceToEditorValue(object sourceValue, out object result, ref string invalidMessage) {
            result = null;
            bool isValidResult = base.ConvertSourceToEditorValue(sourceValue, out var resultValue, ref invalidMessage);
            if(BaseEditorProperties.IsEmptySource(sourceValue)) {
                isValidResult = AllowNullInput;
                if(ValueContainer.IsInEditorValueValidate) {
                    isValidResult = true;
                    result = sourceValue;
                }
            } else if(isValidResult && SourceValueIsValid(resultValue, ref invalidMessage)) {
                result = resultValue;
            } else {
                isValidResult = false;
            }
            if(!isValidResult && !this.MasksHelper.HasMask) {
                RaiseEvent(new EditorValueChangedEventArgs(this.EditorValue, this.EditorValue));
            }
            return isValidResult;
        }
        /// <summary>
        /// An empty source counts as valid, and a value that cannot be converted fails without a
        /// message. With range 0..10, a source of 12 fails and sets the out-of-range message.
        /// </summary>
        bool SourceValueIsValid(object source, ref string invalidMessage) {
            if(BaseEditorProperties.IsEmptySource(source)) {
                return true;
            }
            bool result = false;            
            decimal? val = GetDecimalValue(source);
            if(val != null) {
                result = val >= Minimum && val <= Maximum;
                if(!result) {
                    invalidMessage = ControlsResources.ValidationError_OutOfRangeMessage;
                }
            }
            return result;
        }
        protected override bool AllowDataValidation(AvaloniaProperty property) {
            return base.AllowDataValidation(property) || property == ValueProperty;
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == BaseEditor.HorizontalContentAlignmentProperty) {
                UpdateContentComposition();
            } else if(change.Property == SpinEditor.ValueProperty) {
                // A null Value resets the step base to zero. The editor value is then updated, and
                // the commands are refreshed for the new position.
                ValueInternal = Value.HasValue ? Value.Value : decimal.Zero;
                UpdateEditorValueAfterValueChanged();
                UpdateValidSpinDirections();
            } else if(change.Property == BaseEditor.EditorValueProperty) {
                UpdateValueAfterEditorValueChanged();
            } else if(change.Property == SpinEditor.IncrementProperty || change.Property == BaseEditor.ValidationInfoProperty || change.Property == BaseEditor.ReadOnlyProperty) {
                UpdateValidSpinDirections();
            } else if(change.Property == SpinEditor.MinimumProperty || change.Property == SpinEditor.MaximumProperty) {
                // Also revalidates the current value, since moving a bound can push the existing
                // value out of range; for example, lowering Maximum from 10 to 5 while the value
                // is 8.
                UpdateValidSpinDirections();
                DoValidate();
            } else if (change.Property == SpinEditor.PrefixProperty) {
                UpdatePrefix(change.GetNewValue<string>());
            } else if (change.Property == SpinEditor.SuffixProperty) {
                UpdateSuffix(change.GetNewValue<string>());
            }
        }      
        /// <summary>
        /// Returns early while Value is being written from EditorValue, so that change does not
        /// flow straight back. A null Value sends a null editor value; a non-null Value that fails
        /// conversion changes nothing.
        /// </summary>
        void UpdateEditorValueAfterValueChanged() {
            if (ValueChangedLocker.IsLocked) {
                return;
            }
            object convertedSource = null;
            if (Value == null || EditorValueConverter.TryParse(Value, EditorValueType, out convertedSource)) {
                ValueContainer.UpdateEditorValue(convertedSource, UpdateEditorValueSource.ValueChanging);
                MasksHelper.UpdateMaskEditValue();
                DoValidate(false);
                UpdateDisplayText();
            }
        }
        void UpdateValueAfterEditorValueChanged() {
            // An EditorValue that cannot be converted to decimal sets Value to null.
            ValueChangedLocker.DoLockedAction(() => Value = GetDecimalValue(EditorValue));
        }
        /// <summary>
        /// Refreshes the display text before the base lost-focus handling, unless the editor is
        /// read-only.
        /// </summary>
        protected override void OnRealTextEditorLostFocus(object sender, RoutedEventArgs e) {
            if(!ReadOnly) {
                UpdateDisplayText();
            }
            base.OnRealTextEditorLostFocus(sender, e);
        }
        void UpdateContentComposition() {            
            if (contentPanel != null) {
                // Stretch is mapped to Left so that the content panel does not fill the width;
                // every other alignment passes through unchanged.
                contentPanel.HorizontalAlignment = HorizontalContentAlignment == HorizontalAlignment.Stretch
                    ? HorizontalAlignment.Left : HorizontalContentAlignment;
            }   
        }
        /// <summary>
        /// Returns null instead of throwing. Native nulls and anything Convert.ToDecimal rejects,
        /// such as a non-numeric string, both give null.
        /// </summary>
        decimal? GetDecimalValue(object source) {
            if(BaseEditorProperties.IsNativeNull(source)) {
                return null;
            }
            decimal? result;
            try { result = Convert.ToDecimal(source); } catch { result = null; }
            return result;
        }
        public override IImage DefaultButtonImage { get { return CoreIcon.SpinUpDown; } }        
        #region properties
        public decimal? Value {
            get { return GetValue<decimal?>(ValueProperty); }
            set { SetValue<decimal?>(ValueProperty, value); }
        }

        public decimal Increment {
            get { return GetValue<decimal>(IncrementProperty); }
            set { SetValue<decimal>(IncrementProperty, value); }
        }

        public decimal Maximum {
            get { return GetValue<decimal>(MaximumProperty); }
            set { SetValue<decimal>(MaximumProperty, value); }
        }

        public decimal Minimum {
            get { return GetValue<decimal>(MinimumProperty); }
            set { SetValue<decimal>(MinimumProperty, value); }
        }
        public string Prefix {
            get { return GetValue<string>(PrefixProperty); }
            set { SetValue<string>(PrefixProperty, value); }
        }
        public string Suffix {
            get { return GetValue<string>(SuffixProperty); }
            set { SetValue<string>(SuffixProperty, value); }
        }
        public ICommand IncreaseCommand { get; }
        public ICommand DecreaseCommand { get; }
        #endregion
    }
    /// <summary>
    /// Shares the spin settings with SpinEditor through AddOwner, so that values stored here can be
    /// copied onto an editor.
    /// </summary>
    public class SpinEditorProperties : ButtonEditorProperties {
        #region static
        public static readonly StyledProperty<decimal> IncrementProperty =
            SpinEditor.IncrementProperty.AddOwner<SpinEditorProperties>();

        public static readonly StyledProperty<decimal> MaximumProperty =
            SpinEditor.MaximumProperty.AddOwner<SpinEditorProperties>();

        public static readonly StyledProperty<decimal> MinimumProperty =
            SpinEditor.MinimumProperty.AddOwner<SpinEditorProperties>();

        public static readonly StyledProperty<string> PrefixProperty =
            SpinEditor.PrefixProperty.AddOwner<SpinEditorProperties>();

        public static readonly StyledProperty<string> SuffixProperty =
            SpinEditor.SuffixProperty.AddOwner<SpinEditorProperties>();

        /// <summary>
        /// Lists the spin settings that IsTrackedProperty reports on top of the base set. This
        /// class also defaults to a numeric mask.
        /// </summary>
        static SpinEditorProperties() {
            TrackedProperties = new System.Collections.Generic.List<AvaloniaProperty>(){
                IncrementProperty, MaximumProperty, MinimumProperty, PrefixProperty, SuffixProperty,
            };            
            TextEditorProperties.MaskTypeProperty.OverrideDefaultValue<SpinEditorProperties>(MaskType.Numeric);
        }
        #endregion
        static System.Collections.Generic.IList<AvaloniaProperty> TrackedProperties { get; }
        #region properties
        public decimal Increment {
            get { return GetValue<decimal>(IncrementProperty); }
            set { SetValue<decimal>(IncrementProperty, value); }
        }

        public decimal Maximum {
            get { return GetValue<decimal>(MaximumProperty); }
            set { SetValue<decimal>(MaximumProperty, value); }
        }

        public decimal Minimum {
            get { return GetValue<decimal>(MinimumProperty); }
            set { SetValue<decimal>(MinimumProperty, value); }
        }
        public string Prefix {
            get { return GetValue<string>(PrefixProperty); }
            set { SetValue<string>(PrefixProperty, value); }
        }
        public string Suffix {
            get { return GetValue<string>(SuffixProperty); }
            set { SetValue<string>(SuffixProperty, value); }
        }
        #endregion
        #region overrides
        protected override bool IsTrackedProperty(AvaloniaProperty property) {
            return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
        }
        /// <summary>
        /// Throws InvalidCastException if the editor is not a SpinEditor. Only the five spin
        /// settings are copied; Value is not among them.
        /// </summary>
        internal override void AssignPropertiesToEditor(IBaseEditor editor) {
            base.AssignPropertiesToEditor(editor);
            var spinEditor = (SpinEditor)editor;
            SetValueFromProperties(IncrementProperty, SpinEditor.IncrementProperty, spinEditor);
            SetValueFromProperties(MaximumProperty, SpinEditor.MaximumProperty, spinEditor);
            SetValueFromProperties(MinimumProperty, SpinEditor.MinimumProperty, spinEditor);
            SetValueFromProperties(PrefixProperty, SpinEditor.PrefixProperty, spinEditor);
            SetValueFromProperties(SuffixProperty, SpinEditor.SuffixProperty, spinEditor);
        }
        #endregion
    }
}
