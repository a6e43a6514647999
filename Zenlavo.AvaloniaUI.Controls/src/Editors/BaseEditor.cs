/*
 * A templated editor base that holds an object EditorValue, derives a formatted DisplayText from
 * it, and merges validation errors from three sources into one ValidationInfo with matching error
 * UI. Template application finds either a real editor part or a presenter hosted in an inactive
 * container, then refreshes appearance, value, text, error indicator and focus in a fixed order.
 * User input enters through TryUpdateEditorValue: the raw value is saved in the ValueContainer,
 * converted, checked by the Validate event, and then either recorded as an input error or handed
 * to the container for posting. Subclasses fill in hooks such as UpdateRealEditorValue,
 * DoValidate, UpdateEditorButtons and SubscribeComponents.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Utilities;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Editors.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.License;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Icons;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// UpdatePseudoClasses sets activeMode whenever EditorMode is not InplaceInactive, and readOnly
    /// only when both AllowReadOnlyAppearance and ReadOnly are true.
    /// </summary>
    [PseudoClasses(activeMode)]
    [PseudoClasses(readOnlyAppearance)]
    public class BaseEditor : TemplatedControl, IBaseEditor
    {
        protected const string activeMode = ":activeMode";
        protected const string readOnlyAppearance = ":readOnly";
        /// <summary>
        /// The constructor watches the Classes collection and mirrors whether this class is present
        /// into SecondaryAppearance.
        /// </summary>
        protected const string secondaryAppearanceClass = "secondary";
        protected const string warningAppearanceClass = "warning";
        /// <summary>
        /// Passed to the EditorValueContainer built in CreateEditorValueContainer, so the container
        /// and this editor share one Locker instance.
        /// </summary>
        internal readonly Locker EditorValueChangedLocker = new Locker();
        /// <summary>
        /// DoErrorBlink sets this pseudo-class on the real editor's Classes, not on the editor
        /// itself.
        /// </summary>
        protected const string errorBlink = ":errorBlink";
        /// <summary>
        /// TryCreateErrorIndicator looks up this resource for the icon size; if the lookup fails,
        /// no indicator is shown at all.
        /// </summary>
        protected const string ErrorIconSizeResourceName = "ErrorIconSize";

        /// <summary>
        /// Set only when the template has no PART_InactiveContentContainer and the editor is in an
        /// active mode; otherwise it is null and realEditorPresenter is used instead.
        /// </summary>
        protected Control realEditor;
        protected Control realEditorPresenter;
        /// <summary>
        /// Receives the presenter as a child in AttachRealEditorPresenter, and is the first choice
        /// for carrying the error tooltip.
        /// </summary>
        protected Panel inactiveContainer;
        /// <summary>
        /// Only created when the presenter is not an MxTextBlock and a container panel is passed
        /// in; an MxTextBlock presenter shows the error icon through its own Image property
        /// instead.
        /// </summary>
        protected Image errorIndicator;
        /// <summary>
        /// Assigned through SetEditorProperties, which keeps a weak subscription to its
        /// PropertyChanged event.
        /// </summary>
        protected BaseEditorProperties editorProperties;
        /// <summary>
        /// When set, it gets the last word on the display text after formatting or conversion in
        /// CalculateDisplayText.
        /// </summary>
        private IDisplayTextProvider displayTextProvider;

        readonly internal Locker RealEditorPropertyChangedLocker = new Locker();


        #region Dependency properties

        /// <summary>
        /// Two-way by default, and data validation is enabled so binding errors for this property
        /// reach UpdateDataValidation.
        /// </summary>
        public static readonly DirectProperty<BaseEditor, object> EditorValueProperty = AvaloniaProperty.RegisterDirect<BaseEditor, object>("EditorValue",
            o => o.EditorValue, (o, v) => o.EditorValue = v, defaultBindingMode: BindingMode.TwoWay, enableDataValidation: true);

        public static readonly StyledProperty<Type> EditorValueTypeProperty = AvaloniaProperty.Register<BaseEditor, Type>("EditorValueType");
        /// <summary>
        /// Read-only from outside; the value is recomputed by UpdateDisplayText through the
        /// protected setter.
        /// </summary>
        public static readonly DirectProperty<BaseEditor, string> DisplayTextProperty = AvaloniaProperty.RegisterDirect<BaseEditor, string>("DisplayText",
            o => o.DisplayText);
        public static readonly DirectProperty<BaseEditor, string> DisplayFormatStringProperty = AvaloniaProperty.RegisterDirect<BaseEditor, string>("DisplayFormatString",
            o => o.DisplayFormatString, (o, v) => o.DisplayFormatString = v);

        public static readonly StyledProperty<EditorMode> EditorModeProperty = AvaloniaProperty.Register<BaseEditor, EditorMode>("EditorMode", EditorMode.Standalone);
        public static readonly StyledProperty<bool> ReadOnlyProperty = AvaloniaProperty.Register<BaseEditor, bool>("ReadOnly", false);
        public static readonly StyledProperty<ValidationInfo> ValidationInfoProperty = AvaloniaProperty.Register<BaseEditor, ValidationInfo>("ValidationInfo");

        public static readonly new StyledProperty<HorizontalAlignment> HorizontalContentAlignmentProperty = ContentControl.HorizontalContentAlignmentProperty.AddOwner<BaseEditor>();
        public static readonly new StyledProperty<VerticalAlignment> VerticalContentAlignmentProperty = ContentControl.VerticalContentAlignmentProperty.AddOwner<BaseEditor>();

        public static readonly StyledProperty<bool> ShowHoverDecoratorProperty = AvaloniaProperty.Register<BaseEditor, bool>("ShowHoverDecorator", true);

        /// <summary>
        /// Forwarded to ValueContainer.UpdateValuePostDelay whenever it changes; how the delay is
        /// applied is up to the container.
        /// </summary>
        public static readonly StyledProperty<int> EditorValuePostDelayProperty = AvaloniaProperty.Register<BaseEditor, int>("EditorValuePostDelay", 1000);
        public static readonly StyledProperty<PostMode> EditorValuePostModeProperty = AvaloniaProperty.Register<BaseEditor, PostMode>("EditorValuePostMode", PostMode.Immediate);
        public static readonly StyledProperty<IValueConverter> DisplayTextConverterProperty = AvaloniaProperty.Register<BaseEditor, IValueConverter>("DisplayTextConverter");

        /// <summary>
        /// Read-only mirror of whether the "secondary" class is present in Classes.
        /// </summary>
        public static readonly DirectProperty<BaseEditor, bool> SecondaryAppearanceProperty = AvaloniaProperty.RegisterDirect<BaseEditor, bool>(nameof(SecondaryAppearance),
            o => o.SecondaryAppearance, enableDataValidation: false, unsetValue: false);
        public static readonly StyledProperty<EditorErrorShowMode> ErrorShowModeProperty = AvaloniaProperty.Register<BaseEditor, EditorErrorShowMode>(nameof(ErrorShowMode), EditorErrorShowMode.Inplace);
        /// <summary>
        /// Null while there are no validation errors; otherwise UpdateActualErrorShowMode resolves
        /// it to Tooltip or Full.
        /// </summary>
        public static readonly DirectProperty<BaseEditor, EditorErrorShowMode?> ActualErrorShowModeProperty = AvaloniaProperty.RegisterDirect<BaseEditor, EditorErrorShowMode?>(nameof(ActualErrorShowMode),
            o => o.ActualErrorShowMode);
        public static readonly DirectProperty<BaseEditor, string> ErrorTextProperty = AvaloniaProperty.RegisterDirect<BaseEditor, string>(nameof(ErrorText),
            o => o.ErrorText);
        public static readonly StyledProperty<bool> ShowEditorButtonsProperty = AvaloniaProperty.Register<BaseEditor, bool>("ShowEditorButtons", true);
        public static readonly StyledProperty<bool> AllowNullInputProperty = AvaloniaProperty.Register<BaseEditor, bool>(nameof(AllowNullInput));
        public static readonly StyledProperty<bool> AllowReadOnlyAppearanceProperty = AvaloniaProperty.Register<BaseEditor, bool>(nameof(AllowReadOnlyAppearance));
        #endregion
        #region Routed events

        public static readonly RoutedEvent<EditorValueChangedEventArgs> EditorValueChangedEvent =
            RoutedEvent.Register<BaseEditor, EditorValueChangedEventArgs>("EditorValueChanged", RoutingStrategies.Direct);

        public static readonly RoutedEvent<ValidationEventArgs> ValidateEvent = RoutedEvent.Register<BaseEditor, ValidationEventArgs>("Validate",
            RoutingStrategies.Direct);
        #endregion

        #region Common properties

        private object editorValue;
        /// <summary>
        /// Setting a value equal to the current one raises neither the property change nor
        /// EditorValueChanged.
        /// </summary>
        public object EditorValue
        {
            get
            {
                return editorValue;
            }
            set
            {
                // The old value has to be captured before SetAndRaise overwrites the field, so the
                // event can report both values, e.g. 3 then 7 gives args (3, 7).
                var oldValue = editorValue;
                if (SetAndRaise(EditorValueProperty, ref editorValue, value))
                {
                    RaiseEvent(new EditorValueChangedEventArgs(oldValue, editorValue));
                }
            }
        }
        public Type EditorValueType
        {
            get
            {
                return GetValue(EditorValueTypeProperty);
            }
            set
            {
                SetValue(EditorValueTypeProperty, value);
            }
        }
        public EditorMode EditorMode
        {
            get { return GetValue(EditorModeProperty); }
            set { SetValue(EditorModeProperty, value); }
        }

        private string displayText;
        /// <summary>
        /// Derived text; it shows the raw saved input while that input is invalid, otherwise the
        /// formatted EditorValue.
        /// </summary>
        public string DisplayText
        {
            get { return displayText; }
            protected set
            {
                SetAndRaise(DisplayTextProperty, ref displayText, value);
            }
        }

        private string displayFormatString;
        public string DisplayFormatString
        {
            get
            {
                return displayFormatString;
            }
            set
            {
                SetAndRaise(DisplayFormatStringProperty, ref displayFormatString, value);
            }
        }
        public bool ReadOnly
        {
            get { return GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public ValidationInfo ValidationInfo
        {
            get
            {
                return GetValue(ValidationInfoProperty);
            }
            set
            {
                SetValue(ValidationInfoProperty, value);
            }
        }

        public new HorizontalAlignment HorizontalContentAlignment
        {
            get { return GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        public new VerticalAlignment VerticalContentAlignment
        {
            get { return GetValue(VerticalContentAlignmentProperty); }
            set { SetValue(VerticalContentAlignmentProperty, value); }
        }

        public bool ShowHoverDecorator
        {
            get { return GetValue(ShowHoverDecoratorProperty); }
            set { SetValue(ShowHoverDecoratorProperty, value); }
        }
        public int EditorValuePostDelay
        {
            get { return GetValue(EditorValuePostDelayProperty); }
            set { SetValue(EditorValuePostDelayProperty, value); }
        }
        public PostMode EditorValuePostMode
        {
            get { return GetValue(EditorValuePostModeProperty); }
            set { SetValue(EditorValuePostModeProperty, value); }
        }

        public IValueConverter DisplayTextConverter
        {
            get { return GetValue(DisplayTextConverterProperty); }
            set { SetValue(DisplayTextConverterProperty, value); }
        }
        private bool secondaryAppearance = false;
        /// <summary>
        /// Kept in sync by the Classes.CollectionChanged handler in the constructor rather than set
        /// directly by callers.
        /// </summary>
        public bool SecondaryAppearance
        {
            get { return secondaryAppearance; }
            protected set
            {
                SetAndRaise(SecondaryAppearanceProperty, ref secondaryAppearance, value);
            }
        }

        public EditorErrorShowMode ErrorShowMode
        {
            get { return GetValue(ErrorShowModeProperty); }
            set { SetValue(ErrorShowModeProperty, value); }
        }

        private EditorErrorShowMode? actualErrorShowMode;

        /// <summary>
        /// The effective error display, which can differ from ErrorShowMode: any non-standalone
        /// editor always resolves to Tooltip.
        /// </summary>
        public EditorErrorShowMode? ActualErrorShowMode
        {
            get { return actualErrorShowMode; }
            protected set
            {
                SetAndRaise(ActualErrorShowModeProperty, ref actualErrorShowMode, value);
            }
        }

        private string errorText;
        /// <summary>
        /// Taken from the error content when it has text, otherwise from the exception message;
        /// cleared when all errors go away.
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
            protected set
            {
                SetAndRaise(ErrorTextProperty, ref errorText, value);
            }
        }

        public bool ShowEditorButtons
        {
            get { return GetValue(ShowEditorButtonsProperty); }
            set { SetValue(ShowEditorButtonsProperty, value); }
        }

        public bool AllowNullInput
        {
            get { return GetValue(AllowNullInputProperty); }
            set { SetValue(AllowNullInputProperty, value); }
        }
        public bool AllowReadOnlyAppearance
        {
            get { return GetValue(AllowReadOnlyAppearanceProperty); }
            set { SetValue(AllowReadOnlyAppearanceProperty, value); }
        }

        public Control RealEditor
        {
            get { return realEditor; }
        }

        /// <summary>
        /// True when either a non-empty format string or a converter is present; with neither,
        /// display text relies on DisplayTextHelper defaults.
        /// </summary>
        protected internal virtual bool HasDisplayTextFormatting
        {
            get { return !string.IsNullOrEmpty(DisplayFormatString) || DisplayTextConverter != null; }
        }

        #endregion

        #region Common events

        public event EditorValueChangedEventHandler EditorValueChanged
        {
            add { AddHandler(EditorValueChangedEvent, value); }
            remove { RemoveHandler(EditorValueChangedEvent, value); }
        }

        public event ValidateEventHandler Validate
        {
            add { AddHandler(ValidateEvent, value); }
            remove { RemoveHandler(ValidateEvent, value); }
        }
        #endregion

        /// <summary>
        /// Init-only, and assigned once in the constructor from the virtual factory, so every
        /// editor has a container before any template or value code runs.
        /// </summary>
        internal EditorValueContainer ValueContainer { get; init; }

        public BaseEditor()
        {
            new NORBETRAAvaloniaObject();
            // CreateEditorValueContainer is virtual and called from this constructor, so an
            // override runs before a derived constructor body and cannot rely on fields that body
            // sets.
            ValueContainer = CreateEditorValueContainer();
            UpdatePseudoClasses();

            // The handler keeps SecondaryAppearance in step with the class list for the editor's
            // whole life.
            Classes.CollectionChanged += (s, e) =>
            {
                SecondaryAppearance = Classes.Contains(secondaryAppearanceClass);
            };
        }

        protected virtual EditorValueContainer CreateEditorValueContainer()
        {
            return new EditorValueContainer(this, EditorValueChangedLocker);
        }

        /// <summary>
        /// The order matters: old components are released before the new parts are found; buttons,
        /// appearance and value updates need those parts; the display text follows the value; and
        /// the error indicator and focus need the presenter and real editor in place.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            UnsubscribeComponents();
            FindComponents(e);
            UpdateEditorButtons();
            SubscribeComponents();

            UpdateAppearanceProperties();

            UpdateRealEditorValue();
            UpdateDisplayText();

            UpdateErrorIndicatorState();
            FocusEditorOnApplyTemplate();
            UpdateActualErrorShowMode();
        }
        /// <summary>
        /// Validates once the control is loaded without pushing a new editor value; the base
        /// DoValidate does nothing, so the effect comes from overrides.
        /// </summary>
        protected override void OnLoaded(RoutedEventArgs e)
        {
            base.OnLoaded(e);
            DoValidate(false);
        }

        /// <summary>
        /// Passing a null container means only an MxTextBlock presenter's image is cleared here; an
        /// Image indicator inserted into a panel is left for overrides to remove.
        /// </summary>
        protected virtual void UnsubscribeComponents()
        {
            TryRemoveErrorIndicator(null);
        }

        protected virtual bool IsActiveMode
        {
            get { return EditorMode != EditorMode.InplaceInactive; }
        }
        /// <summary>
        /// Two layouts are supported: an active template exposing PART_RealEditor directly, or an
        /// inactive container that hosts a presenter.
        /// </summary>
        protected virtual void FindComponents(TemplateAppliedEventArgs e)
        {
            inactiveContainer = e.NameScope.Find("PART_InactiveContentContainer") as Panel;

            // A template that has an inactive container always takes the presenter path, even in
            // active mode.
            if (inactiveContainer == null && IsActiveMode)
            {
                realEditor = e.NameScope.Find("PART_RealEditor") as Control;
                realEditorPresenter = null;
            }
            else
            {
                realEditor = null;
                // The presenter is found (or, in overrides, created) first, then attached to the
                // container only if it has no parent yet.
                FindOrCreateRealEditorPresenter(e);
                AttachRealEditorPresenter();
            }
            // Reapplies the error tooltip to the newly found parts, since the old tooltip was set
            // on the previous template's parts.
            SetValidationToolTip();
        }

        protected virtual void FindOrCreateRealEditorPresenter(TemplateAppliedEventArgs e)
        {
            realEditorPresenter = e.NameScope.Find("PART_RealEditorPresenter") as Control;
        }

        protected virtual void AttachRealEditorPresenter()
        {
            // The parent check keeps a presenter that is already in the visual tree from being
            // added a second time.
            if (realEditorPresenter != null && realEditorPresenter.Parent == null)
            {
                inactiveContainer?.Children.Add(realEditorPresenter);
            }
        }

        protected virtual void SubscribeComponents()
        {
        }

        /// <summary>
        /// Unsubscribes from the previous properties object before replacing it, then copies every
        /// value from the new one onto this editor; passing null just detaches.
        /// </summary>
        protected internal void SetEditorProperties(BaseEditorProperties properties)
        {
            if (editorProperties != null)
            {
                WeakEventHandlerManager.Unsubscribe<AvaloniaPropertyChangedEventArgs, BaseEditor>(editorProperties, "PropertyChanged", OnEditorPropertiesPropertyChanged);
            }
            editorProperties = properties;
            if (editorProperties != null)
            {
                WeakEventHandlerManager.Subscribe<BaseEditorProperties, AvaloniaPropertyChangedEventArgs, BaseEditor>(editorProperties, "PropertyChanged", OnEditorPropertiesPropertyChanged);
                editorProperties.AssignPropertiesToEditor(this);
            }
        }

        /// <summary>
        /// Forwards single property changes so later edits to the shared properties object keep
        /// reaching this editor.
        /// </summary>
        private void OnEditorPropertiesPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
        {
            if (editorProperties != null)
                editorProperties.UpdateEditorProperty(this, e);
        }

        #region Validation
        /// <summary>
        /// Binding errors have the lowest priority: they become ValidationInfo only when neither a
        /// parent nor an input error is present.
        /// </summary>
        internal ValidationInfo ValidationInfoFromBinding { get; private set; }
        /// <summary>
        /// A ValidationInfo assigned from outside; it takes precedence over both input and binding
        /// errors.
        /// </summary>
        internal ValidationInfo ValidationInfoFromParent { get; private set; }
        /// <summary>
        /// Set by TryUpdateEditorValue when conversion or custom validation fails; it outranks
        /// binding errors but not a parent's.
        /// </summary>
        internal ValidationInfo ValidationInfoFromInput { get; set; }

        protected override void UpdateDataValidation(AvaloniaProperty property,
                                                    BindingValueType valueType,
                                                    Exception error)
        {
            // Only EditorValue takes part in data validation unless an override allows more
            // properties.
            if (!AllowDataValidation(property))
                return;

            switch (valueType)
            {
                case BindingValueType.DataValidationError:
                case BindingValueType.BindingError:
                case BindingValueType.DataValidationErrorWithFallback:
                    // The binding error is always stored, even if it is hidden by a
                    // higher-priority error, so it can come back when that error is cleared.
                    ValidationInfoFromBinding = new ValidationInfo(null, error);

                    if (ValidationInfoFromParent == null && ValidationInfoFromInput == null)
                    {
                        UpdateValidationErrorUI(ValidationInfo, ValidationInfoFromBinding);
                        ValidationInfo = ValidationInfoFromBinding;
                    }
                    break;
                default:
                    // Any non-error binding result, such as a valid value, clears a stored binding
                    // error.
                    ClearValidationFromBinding();
                    break;
            }
        }

        internal void ClearValidationFromBinding()
        {
            if (ValidationInfoFromBinding != null)
            {
                ValidationInfoFromBinding = null;
                // Only touches the visible state when nothing of higher priority is shown;
                // otherwise the binding error is dropped silently.
                if (ValidationInfoFromParent == null && ValidationInfoFromInput == null)
                {
                    UpdateValidationErrorUI(ValidationInfo, null);
                    ValidationInfo = null;
                }
            }
        }
        protected virtual bool AllowDataValidation(AvaloniaProperty property)
        {
            return property == EditorValueProperty;
        }
        /// <summary>
        /// With a non-null new value it shows the error; with null it clears only if something was
        /// shown before; if both are null it does nothing.
        /// </summary>
        protected void UpdateValidationErrorUI(ValidationInfo oldValue, ValidationInfo newValue)
        {
            if (newValue != null)
            {

                if (newValue.Exception != null)
                {
                    DataValidationErrors.SetError(this, newValue.Exception);
                }
                else{
                    // An empty string is used when there is no content, so the control still
                    // reports HasErrors even without error text.
                    DataValidationErrors.SetErrors(this, new object[] { newValue.ErrorContent ?? string.Empty });
                }

                // These run after DataValidationErrors is updated because both read GetHasErrors.
                UpdateActualErrorShowMode();
                UpdateErrorIndicatorState();
                var errorContent = newValue.ErrorContent?.ToString();
                // Error content wins when it has text; for example, content "Required" with an
                // exception gives "Required", while empty content falls back to the exception's
                // message.
                ErrorText = string.IsNullOrEmpty(errorContent) ? newValue.Exception?.Message : errorContent;
                if (ErrorShowMode == EditorErrorShowMode.Tooltip)
                {
                    SetValidationToolTip();
                }
            }
            else if (oldValue != null)
            {
                DataValidationErrors.SetError(this, null);
                UpdateActualErrorShowMode();
                UpdateErrorIndicatorState();
                ErrorText = null;
                ClearValidationTooltip();
            }
        }

        /// <summary>
        /// Runs when ErrorShowMode changes; with no error text there is nothing to move, Full
        /// removes the tooltip, and other modes try to set it.
        /// </summary>
        private void UpdateErrorToolTipOnErrorShowModeChanged()
        {
            if (string.IsNullOrEmpty(ErrorText))
            {
                return;
            }
            if (ErrorShowMode == EditorErrorShowMode.Full)
            {
                ClearValidationTooltip();
                return;
            }
            SetValidationToolTip();
        }

        /// <summary>
        /// Applies only in Tooltip mode with non-empty error text; the tooltip goes on the inactive
        /// container first, then the presenter, then the real editor.
        /// </summary>
        private void SetValidationToolTip()
        {
            if (ErrorShowMode == EditorErrorShowMode.Tooltip)
            {
                if (!string.IsNullOrEmpty(ErrorText))
                {
                    var binder = inactiveContainer ?? realEditorPresenter ?? realEditor;
                    if (binder != null)
                    {
                        binder.SetValue(ToolTip.TipProperty, new ToolTip() { Content = ErrorText });
                    }
                }
            }
        }

        private void ClearValidationTooltip()
        {
            // Uses the same target order as SetValidationToolTip so it clears the tooltip from the
            // control that received it.
            var binder = inactiveContainer ?? realEditorPresenter ?? realEditor;
            if (binder != null)
            {
                binder.ClearValue(ToolTip.TipProperty);
            }
        }

        protected virtual void TryCreateErrorIndicator(Panel container)
        {
            object svgSize;
            if (!this.TryFindResource(ErrorIconSizeResourceName, out svgSize))
            {
                return;
            }
            // The resource must be a boxed double; any other type makes this cast throw.
            var size = (Double)(svgSize);
            var svg = Basic.Error;
            // An MxTextBlock presenter shows the icon inline through its Image and ImageSize, so
            // no separate Image control is created.
            if (realEditorPresenter is MxTextBlock)
            {
                var tb = (MxTextBlock)realEditorPresenter;
                tb.Image = svg;
                tb.ImageSize = new Size(size, size);
                UpdateImagePalleteIfNeeded(svg);
            }
            else if (container != null)
            {

                // Inserted at index 0 and docked left, so in a DockPanel container the icon
                // appears before the content.
                errorIndicator = new Image { Source = svg, Height = size, Width = size, VerticalAlignment = VerticalAlignment.Center };
                DockPanel.SetDock(errorIndicator, Dock.Left);
                container.Children.Insert(0, errorIndicator);
            }
        }

        /// <summary>
        /// Copies the editor's SVG CSS onto a cached SVG so the icon uses the current palette;
        /// other image types are left as they are.
        /// </summary>
        private void UpdateImagePalleteIfNeeded(IImage image)
        {
            if (image is CachedSvgImage)
            {
                var imge = (CachedSvgImage)(image);
                imge.Css = Avalonia.Svg.Skia.Svg.GetCss(this);
            }
        }
        /// <summary>
        /// Removes only what TryCreateErrorIndicator added: the MxTextBlock image, or the Image
        /// control in the given container.
        /// </summary>
        protected virtual void TryRemoveErrorIndicator(Panel container)
        {
            if (realEditorPresenter is MxTextBlock)
            {
                var tb = (MxTextBlock)realEditorPresenter;
                tb.Image = null;
            }
            else if (container != null && errorIndicator != null)
            {
                container.Children.Remove(errorIndicator);
                errorIndicator = null;
            }
        }

        /// <summary>
        /// The base class passes a null container, so here only an MxTextBlock presenter gets or
        /// loses an icon; after a change, appearance properties are reapplied.
        /// </summary>
        protected virtual void UpdateErrorIndicatorState()
        {
            if (!DataValidationErrors.GetHasErrors(this))
            {
                TryRemoveErrorIndicator(null);
                UpdateAppearanceProperties();
                return;
            }
            // With an MxTextBlock presenter errorIndicator stays null, so the icon is set again on
            // every call while errors remain.
            if (errorIndicator == null)
            {
                TryCreateErrorIndicator(null);
                UpdateAppearanceProperties();
            }
        }

        private void UpdateActualErrorShowMode()
        {
            if (!DataValidationErrors.GetHasErrors(this))
            {
                ActualErrorShowMode = null;
            }
            else
            {
                // Example: EditorMode Standalone with ErrorShowMode Inplace gives Full, while any
                // other EditorMode gives Tooltip whatever ErrorShowMode says.
                ActualErrorShowMode = EditorMode != EditorMode.Standalone || ErrorShowMode == EditorErrorShowMode.Tooltip ? EditorErrorShowMode.Tooltip : EditorErrorShowMode.Full;
            }
        }

        /// <summary>
        /// Public entry point; it asks the validation override to update the editor value as well.
        /// </summary>
        public void DoValidate()
        {
            DoValidate(true);
        }

        protected virtual void DoValidate(bool updateEditorValue)
        {
        }

        /// <summary>
        /// Order: drop the input error, discard the saved raw input, revalidate, then push the
        /// value back to the real editor and refresh the text from EditorValue.
        /// </summary>
        public virtual void ResetInvalidUserInput()
        {
            ClearValidationInfoFromInput();
            ValueContainer.FlushSavedValue();
            DoValidate(false);
            UpdateRealEditorValue();
            UpdateDisplayText();
        }

        /// <summary>
        /// Raises Validate with the converted value; success means the handler left ErrorContent
        /// null or with empty string form, otherwise that text becomes the message.
        /// </summary>
        private bool CustomValidateSuccessfull(object value, ref string invalidMessage)
        {
            var args = new ValidationEventArgs(this, value);
            RaiseEvent(args);
            var errorContent = args.ErrorContent?.ToString();
            if (string.IsNullOrEmpty(errorContent))
                return true;
            invalidMessage = errorContent;
            return false;
        }
        #endregion
        #region DisplayText

        protected virtual void UpdateDisplayText()
        {
            // While input is invalid and raw input was saved, the raw input is shown so the user
            // keeps what they typed instead of the last valid value.
            var sourceValue = ValidationInfoFromInput != null && ValueContainer.HasSavedValue ? ValueContainer.SavedValue : EditorValue;
            DisplayText = CalculateDisplayText(sourceValue);
        }

        protected virtual string CalculateDisplayText(object sourceValue)
        {
            // A converter takes the place of the format string entirely; the provider then
            // post-processes whichever result was produced.
            string stringValue = DisplayTextConverter == null ? GetDisplayTextCore(sourceValue) : GetDisplayTextFromConverter(sourceValue);
            if (displayTextProvider != null)
                stringValue = displayTextProvider.GetDisplayText(sourceValue, stringValue);
            return stringValue;
        }

        protected virtual string GetDisplayTextCore(object sourceValue)
        {
            return DisplayTextHelper.GetText(sourceValue, DisplayFormatString);
        }
        /// <summary>
        /// Public access to the same formatting pipeline for any value, without changing
        /// DisplayText.
        /// </summary>
        public string GetDisplayText(object sourceValue)
        {
            return CalculateDisplayText(sourceValue);
        }

        private string GetDisplayTextFromConverter(object sourceValue)
        {
            if (DisplayTextConverter == null)
                return null;
            // Converts with the current culture; a string result is returned as is, null stays
            // null, and any other result goes through ToString.
            var value = DisplayTextConverter.Convert(sourceValue, typeof(string), null, CultureInfo.CurrentCulture);
            if (value is string)
                return value as string;
            if (value == null)
                return null;
            return value.ToString();
        }

        #endregion

        /// <summary>
        /// Tab navigation keeps focus on the editor itself; other focus methods are forwarded to
        /// the real editor.
        /// </summary>
        protected override void OnGotFocus(GotFocusEventArgs e)
        {
            base.OnGotFocus(e);
            if (e.NavigationMethod != NavigationMethod.Tab)
            {
                FocusEditor(e);
            }
        }

        protected virtual void FocusEditor(GotFocusEventArgs e)
        {
            // Only focus that lands on the editor itself and is not yet handled is forwarded, so
            // focus arriving from a child is not redirected.
            if(!e.Handled && e.Source == this)
            {
                e.Handled = true;
                realEditor?.Focus();
            }
        }
        
        protected virtual void UpdateRealEditorValue()
        {

        }

        public virtual void SelectAll()
        {

        }

        public virtual void ClearSelection()
        {

        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            // This branch returns early, skipping the appearance and trailing pseudo-class updates
            // at the end; it updates pseudo-classes itself.
            if (change.Property == EditorModeProperty)
            {
                UpdateActualErrorShowMode();
                UpdatePendingEditorValue(change);
                UpdatePseudoClasses();
                return;
            }
            else if (change.Property == DisplayFormatStringProperty || change.Property == DisplayTextConverterProperty)
            {
                UpdateDisplayText();
            }
            else if (change.Property == ValidationInfoProperty)
            {
                var oldValue = change.GetOldValue<ValidationInfo>();
                var newValue = change.GetNewValue<ValidationInfo>();
                // A non-null value that is already this editor's own input or binding info was set
                // by this class, and the UI was already updated, so it is not treated as coming
                // from a parent.
                if (newValue != null)
                {
                    if (newValue != ValidationInfoFromInput && newValue != ValidationInfoFromBinding)
                    {
                        ValidationInfoFromParent = newValue;
                        UpdateValidationErrorUI(oldValue, newValue);
                    }
                    return;
                }
                else
                {
                    // When the parent's error is removed, the input error is shown, or failing
                    // that the binding error; setting that value runs this handler again, where
                    // the check above ignores it.
                    ValidationInfoFromParent = null;
                    UpdateValidationErrorUI(oldValue, ValidationInfoFromInput ?? ValidationInfoFromBinding);
                    ValidationInfo = ValidationInfoFromInput ?? ValidationInfoFromBinding;
                }
            }
            else if (change.Property == EditorValuePostDelayProperty)
            {
                ValueContainer.UpdateValuePostDelay();
            }
            else if (change.Property == EditorValuePostModeProperty)
            {
                ValueContainer.UpdatePostMode();
            }
            else if (change.Property == ErrorShowModeProperty)
            {
                UpdateActualErrorShowMode();
                UpdateErrorToolTipOnErrorShowModeChanged();
            }
            else if (change.Property == ShowEditorButtonsProperty)
            {
                UpdateEditorButtons();
            }
            else if (change.Property == Avalonia.Svg.Skia.Svg.CssProperty)
            {
                if (realEditorPresenter is MxTextBlock)
                {
                    var tb = (MxTextBlock)realEditorPresenter;
                    UpdateImagePalleteIfNeeded(tb.Image);
                }
            }
            // Padding and content alignment changes reach the presenter here, except in the
            // EditorMode and non-null ValidationInfo branches, which return early.
            UpdateAppearanceProperty(change.Property);
            if (change.Property == ReadOnlyProperty || change.Property == AllowReadOnlyAppearanceProperty)
            {
                UpdatePseudoClasses();
            }
        }

        protected virtual void UpdateEditorButtons()
        {

        }

        /// <summary>
        /// The default conversion parses the source value into EditorValueType and may fill
        /// invalidMessage on failure.
        /// </summary>
        protected virtual bool ConvertSourceToEditorValue(object sourceValue, out object result, ref string invalidMessage)
        {
            return EditorValueConverter.TryParse(sourceValue, EditorValueType, out result, ref invalidMessage);
        }

        /// <summary>
        /// Central input path: save the raw input, convert it, run custom validation, then either
        /// record an input error or post the new value.
        /// </summary>
        internal void TryUpdateEditorValue(object sourceValue)
        {
            string invalidMessage = string.Empty;
            // The raw input is saved first so UpdateDisplayText can show it if validation fails.
            ValueContainer.TrySaveValue(sourceValue);
            object newValue;
            // Short-circuit evaluation means the Validate event is raised only when conversion
            // succeeds.
            if (!ConvertSourceToEditorValue(sourceValue, out newValue, ref invalidMessage) || !CustomValidateSuccessfull(newValue, ref invalidMessage))
            {
                // An empty message falls back to the localized common editor message, so the error
                // always has text.
                ValidationInfoFromInput = new ValidationInfo( string.IsNullOrEmpty(invalidMessage) ? ControlsResources.ResourceManager.GetString("ValidationError_EditorCommonMessage") : invalidMessage);
                if (ValidationInfoFromParent == null)
                {
                    UpdateValidationErrorUI(ValidationInfo, ValidationInfoFromInput);
                    ValidationInfo = ValidationInfoFromInput;
                }
                // Stops any pending post so an invalid value never reaches EditorValue.
                ValueContainer.CancelPostUpdateValue();
                UpdateDisplayText();
            }
            else
            {
                // Recorded before the error is cleared, because the display text has to be rebuilt
                // from the new value only if raw input was shown before.
                var hadInvalidInput = ValidationInfoFromInput != null;
                ClearValidationInfoFromInput();
                // Only a value coming from text input replaces a stored binding error; values from
                // other sources leave it in place.
                if (ValueContainer.UpdateValueSource == UpdateEditorValueSource.TextInput)
                {
                    ClearValidationFromBinding();
                }
                ValueContainer.UpdateEditorValue(newValue);
                if (hadInvalidInput)
                {
                    UpdateDisplayText();
                }
            }
        }

        /// <summary>
        /// When no parent error is present, a remaining binding error becomes visible again;
        /// otherwise only the input error is dropped.
        /// </summary>
        protected void ClearValidationInfoFromInput()
        {
            if (ValidationInfoFromInput != null)
            {
                ValidationInfoFromInput = null;
                if (ValidationInfoFromParent == null)
                {
                    UpdateValidationErrorUI(ValidationInfo, ValidationInfoFromBinding);
                    ValidationInfo = ValidationInfoFromBinding;
                }
            }
        }

        /// <summary>
        /// Hands focus to a focusable real editor only if the editor, or something inside it,
        /// already had keyboard focus when the template was applied.
        /// </summary>
        protected virtual void FocusEditorOnApplyTemplate()
        {
            if (realEditor != null)
            {
                if (realEditor.Focusable)
                {
                    if (IsFocused || IsKeyboardFocusWithin)
                    {
                        realEditor.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// Copies Padding as margin and content alignment onto the presenter; the background is
        /// copied to the inactive container only for presenters that are not MxTextBlock.
        /// </summary>
        protected virtual void UpdateAppearanceProperties()
        {
            if (realEditorPresenter is MxTextBlock)
            {
                var tb = (MxTextBlock)realEditorPresenter;
                tb.VerticalAlignment = VerticalContentAlignment;
                tb.Margin = Padding;
                SetHorizontalContentAlignment();
            }
            else if (realEditorPresenter != null && inactiveContainer != null)
            {
                inactiveContainer.Background = Background;
                realEditorPresenter.VerticalAlignment = VerticalContentAlignment;
                realEditorPresenter.Margin = Padding;
                SetHorizontalContentAlignment();
            }
        }

        protected void SetHorizontalContentAlignment()
        {
            if (realEditorPresenter is MxTextBlock)
            {
                var tb = (MxTextBlock)realEditorPresenter;
                // An MxTextBlock aligns its own content, using the alignment an override may
                // compute; other presenters are aligned as a whole.
                tb.HorizontalContentAlignment = ActualHorizontalContentAlignment;
            }
            else if (realEditorPresenter != null)
            {
                realEditorPresenter.HorizontalAlignment = HorizontalContentAlignment;
            }
        }

        protected virtual HorizontalAlignment ActualHorizontalContentAlignment => HorizontalContentAlignment;

        protected virtual void UpdatePseudoClasses()
        {
            PseudoClasses.Set(activeMode, EditorMode != EditorMode.InplaceInactive);
            PseudoClasses.Set(readOnlyAppearance, AllowReadOnlyAppearance && ReadOnly);
        }

        /// <summary>
        /// Leaving active editing for InplaceInactive on an editable editor flushes any delayed
        /// value at once, so it is not lost.
        /// </summary>
        private void UpdatePendingEditorValue(AvaloniaPropertyChangedEventArgs args)
        {
            if (args.NewValue is EditorMode.InplaceInactive && !ReadOnly)
            {
                ValueContainer.FlushEditorValueImmediately();
            }
        }

        /// <summary>
        /// Properties are matched by name, so only changes named Padding,
        /// HorizontalContentAlignment or VerticalContentAlignment reach the presenter.
        /// </summary>
        protected virtual void UpdateAppearanceProperty(AvaloniaProperty property)
        {
            if (realEditorPresenter == null)
                return;
            switch (property.Name)
            {
                case nameof(Padding):
                    realEditorPresenter.Margin = Padding;
                    break;
                case nameof(HorizontalContentAlignment):
                    SetHorizontalContentAlignment();
                    break;
                case nameof(VerticalContentAlignment):
                    realEditorPresenter.VerticalAlignment = VerticalContentAlignment;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true when the value counts as null for IsNativeNull or is already a T; for
        /// example, boxed 5 as int gives true and 5, while the string "5" gives false and null.
        /// </summary>
        protected static bool TryCastToTypedValue<T>(object sourceValue, out T? result)
            where T : struct
        {
            result = null;
            bool isNull = BaseEditorProperties.IsNativeNull(sourceValue);
            bool isTyped = sourceValue is T;
            if (isTyped)
                result = (T)sourceValue;
            return isNull | isTyped;
        }

        /// <summary>
        /// Replaces any earlier provider; null turns the extra text step off.
        /// </summary>
        internal void SetDisplayTextProvider(IDisplayTextProvider displayTextProvider)
        {
            this.displayTextProvider = displayTextProvider;
        }

        protected internal virtual void SetIsTextEditable(bool value)
        {
        }
        #region implementation support
        /// <summary>
        /// The pseudo-class is cleared and then set, so it is applied afresh even if it was already
        /// on.
        /// </summary>
        internal void DoErrorBlink()
        {
            if (RealEditor == null)
                return;
            ((IPseudoClasses)RealEditor.Classes).Set(errorBlink, false);
            ((IPseudoClasses)RealEditor.Classes).Set(errorBlink, true);
        }
        #endregion
    }
}
