/*
 * Hosts a BaseEditor inside a toolbar item and keeps the editor's value, width, height, read-only
 * state and editor-specific settings in step with the item. The editor is built from
 * EditorTemplate, which is searched for an editor named PART_Editor, or else from
 * EditorProperties.CreateEditor. Either route assigns the private Control setter, whose cast feeds
 * the Editor setter; that setter re-parents the editor, moves event subscriptions and pushes item
 * values into it. Values flow back into EditorValue on an immediate value change, on lost focus
 * when the helper says to close, on PostEditor, or when navigation accepts the value. Navigation
 * entry saves the editor value so CancelValue can restore it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public class ToolbarEditorItem : ToolbarItem, INavigationItem {
        #region static
        /// <summary>
        /// Default is kept as a distinct unset value; GetEditorAlignment turns it into Right when
        /// the layout asks.
        /// </summary>
        public static readonly DirectProperty<ToolbarEditorItem, EditorAlignment> EditorAlignmentProperty =
             AvaloniaProperty.RegisterDirect<ToolbarEditorItem, Bars.EditorAlignment>(nameof(EditorAlignment),
                 o => o.EditorAlignment,
                 (o, value) => o.EditorAlignment = value,
                 unsetValue: Bars.EditorAlignment.Default,
                 defaultBindingMode: Avalonia.Data.BindingMode.OneWay
         );
        public static readonly DirectProperty<ToolbarEditorItem, ToolbarItemSizeMode> SizeModeProperty =
            AvaloniaProperty.RegisterDirect<ToolbarEditorItem, ToolbarItemSizeMode>(nameof(SizeMode),
                o => o.SizeMode,
                (o, value) => o.SizeMode = value,
                unsetValue: ToolbarItemSizeMode.Content,
                defaultBindingMode: Avalonia.Data.BindingMode.OneWay
        );

        public static readonly DirectProperty<ToolbarEditorItem, BaseEditorProperties> EditorPropertiesProperty =
            AvaloniaProperty.RegisterDirect<ToolbarEditorItem, BaseEditorProperties>(nameof(EditorProperties),
                o => o.EditorProperties,
                (o, v) => o.EditorProperties = v,
                unsetValue: null,
                defaultBindingMode: Avalonia.Data.BindingMode.OneWay
         );

        /// <summary>
        /// The event is registered with BaseEditor as owner and Direct routing, so only handlers
        /// attached to this item itself receive what OnEditorValuePropertyChanged raises.
        /// </summary>
        public static readonly RoutedEvent<EditorValueChangedEventArgs> EditorValueChangedEvent =
            RoutedEvent.Register<BaseEditor, EditorValueChangedEventArgs>(nameof(EditorValueChanged), RoutingStrategies.Direct);

        public static readonly DirectProperty<ToolbarEditorItem, object> EditorValueProperty =
            AvaloniaProperty.RegisterDirect<ToolbarEditorItem, object>(nameof(EditorValue),
                o => o.EditorValue,
                (o, v) => o.EditorValue = v,
                unsetValue: null,
                defaultBindingMode: Avalonia.Data.BindingMode.TwoWay
         );

        /// <summary>
        /// NaN is Avalonia's automatic size, so the default lets the editor size to its content
        /// when copied into Editor.Width.
        /// </summary>
        public static readonly DirectProperty<ToolbarEditorItem, double> EditorWidthProperty =
            AvaloniaProperty.RegisterDirect<ToolbarEditorItem, double>(nameof(EditorWidth),
                o => o.EditorWidth,
                (o, v) => o.EditorWidth = v,
                unsetValue: double.NaN,
                defaultBindingMode: Avalonia.Data.BindingMode.OneWay
         );

        /// <summary>
        /// Zero means the editor keeps its type's default Height rather than a fixed one; see
        /// OnEditorHeightChanged.
        /// </summary>
        public static readonly DirectProperty<ToolbarEditorItem, double> EditorHeightProperty =
            AvaloniaProperty.RegisterDirect<ToolbarEditorItem, double>(nameof(EditorHeight),
                o => o.EditorHeight,
                (o, v) => o.EditorHeight = v,
                unsetValue: 0d,
                defaultBindingMode: Avalonia.Data.BindingMode.OneWay
         );

        /// <summary>
        /// Registered under the name AllowImmediateEditorValuePosting; null means the choice is
        /// left to EditorsHelper.RequiresImmediateValuePost for the current editor.
        /// </summary>
        public static readonly DirectProperty<ToolbarEditorItem, bool?> EditorValueChangedRaiseModeProperty =
           AvaloniaProperty.RegisterDirect<ToolbarEditorItem, bool?>(nameof(AllowImmediateEditorValuePosting),
               o => o.AllowImmediateEditorValuePosting,
               (o, v) => o.AllowImmediateEditorValuePosting = v,
               unsetValue: null,
               defaultBindingMode: Avalonia.Data.BindingMode.OneWay
        );

        public static readonly StyledProperty<bool> ReadOnlyProperty =
            AvaloniaProperty.Register<ToolbarEditorItem, bool>(nameof(ReadOnly), defaultBindingMode: Avalonia.Data.BindingMode.OneWay);
        public static readonly StyledProperty<IDataTemplate?> EditorTemplateProperty =
            AvaloniaProperty.Register<ToolbarEditorItem, IDataTemplate?>(nameof(EditorTemplate), null, false, Avalonia.Data.BindingMode.OneWay);
        /// <summary>
        /// Switching size mode changes how much room the item asks for, so the item must be
        /// measured again.
        /// </summary>
        static ToolbarEditorItem() {
            AffectsMeasure<ToolbarEditorItem>(SizeModeProperty);
        }
        #endregion

        public IDataTemplate? EditorTemplate {
            get { return GetValue(EditorTemplateProperty); }
            set { SetValue(EditorTemplateProperty, value); }
        }
        public bool ReadOnly {
            get { return GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }
        bool? allowImmediateEditorValuePosting;
        public bool? AllowImmediateEditorValuePosting {
            get { return allowImmediateEditorValuePosting; }
            set { SetAndRaise(EditorValueChangedRaiseModeProperty, ref allowImmediateEditorValuePosting, value); }
        }
        double editorHeight;
        public double EditorHeight {
            get { return editorHeight; }
            set { SetAndRaise(EditorHeightProperty, ref editorHeight, value); }
        }
        /// <summary>
        /// Starts at NaN so the field agrees with the property's unset value before anything is
        /// assigned.
        /// </summary>
        double editorWidth = double.NaN;
        public double EditorWidth {
            get { return editorWidth; }
            set { SetAndRaise(EditorWidthProperty, ref editorWidth, value); }
        }
        object editorValue;
        public object EditorValue {
            get { return editorValue; }
            set { SetAndRaise(EditorValueProperty, ref editorValue, value); }
        }
        BaseEditorProperties editorProperties;
        public BaseEditorProperties EditorProperties {
            get { return editorProperties; }
            set { SetAndRaise(EditorPropertiesProperty, ref editorProperties, value); }
        }
        ToolbarItemSizeMode sizeMode;
        public ToolbarItemSizeMode SizeMode {
            get { return sizeMode; }
            set { SetAndRaise(SizeModeProperty, ref sizeMode, value); }
        }
        EditorAlignment editorAlignment;
        public EditorAlignment EditorAlignment {
            get { return editorAlignment; }
            set { SetAndRaise(EditorAlignmentProperty, ref editorAlignment, value); }
        }
        Control control;
        /// <summary>
        /// Root of what was built for the item; with a template that holds no BaseEditor this is
        /// the template's root control and Editor becomes null.
        /// </summary>
        internal Control Control {
            get { return control; }
            private set {
                if(Control == value) return;
                control = value;
                OnControlChanged();
            }
        }
        void OnControlChanged() {
            Editor = Control as BaseEditor;
        }
        BaseEditor editor;
        const string EditorName = "PART_Editor";
        /// <summary>
        /// Only this setter may swap editors, because OnEditorChanged needs the previous editor to
        /// detach its events and parent.
        /// </summary>
        internal BaseEditor Editor {
            get { return editor; }
            private set {
                if(Editor == value) return;
                var old = editor;
                editor = value;
                OnEditorChanged(old);
            }
        }
        /// <summary>
        /// Each editor-related property has its own handler; the early returns stop further
        /// comparisons once a match is found.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == EditorValueProperty) {
                OnEditorValuePropertyChanged(change.OldValue, change.NewValue);
                return;
            }
            if(change.Property == EditorPropertiesProperty) {
                OnEditorPropertiesChanged(change.GetOldValue<BaseEditorProperties?>());
                return;
            }
            if(change.Property == SizeModeProperty) {
                OnSizeModeChanged();
                return;
            }
            if(change.Property == EditorAlignmentProperty) {
                OnEditorAlignmentChanged();
                return;
            }
            if(change.Property == EditorWidthProperty) {
                OnEditorWidthChanged();
                return;
            }
            if(change.Property == EditorHeightProperty) {
                OnEditorHeightChanged();
                return;
            }
            if(change.Property == ReadOnlyProperty) {
                OnReadOnlyPropertyChanged();
                return;
            }
            if(change.Property == EditorTemplateProperty) {
                OnEditorTemplateChanged();
            }
        }
        protected virtual void OnEditorTemplateChanged() {
            // Also runs when the template is cleared, in which case CreateEditor falls back to
            // EditorProperties.
            Control = CreateEditor();
        }
        void OnReadOnlyPropertyChanged() {
            if(Editor != null) Editor.ReadOnly = ReadOnly;
        }
        void OnEditorHeightChanged() {
            if(Editor != null) {
                // Example: EditorHeight set back to 0 restores the height the editor's type
                // registers as default instead of setting height 0.
                if(EditorHeight == 0)
                    Editor.Height = HeightProperty.GetDefaultValue(Editor.GetType());
                else
                    Editor.Height = EditorHeight;
            }
        }
        void OnEditorWidthChanged() {
            if(Editor != null) Editor.Width = EditorWidth;
        }
        /// <summary>
        /// Pushes the new value into the hosted editor, then into the origin item behind the Origin
        /// reference, then raises EditorValueChanged with both values. When the template editor's
        /// EditorValue is bound, AllowSetEditorValue is false and neither push happens, but the
        /// event is still raised.
        /// </summary>
        void OnEditorValuePropertyChanged(object? changeOldValue, object? changeNewValue) {
            if(Editor != null && AllowSetEditorValue)
                Editor.EditorValue = changeNewValue;
            if(AllowSetEditorValue && Origin.TryGetTarget(out var item))
                ((ToolbarEditorItem)item).EditorValue = changeNewValue;
            RaiseEvent(new EditorValueChangedEventArgs(changeOldValue, changeNewValue, EditorValueChangedEvent));
        }
        /// <summary>
        /// Detaches the previous settings object, then adopts the new one only if it has no logical
        /// parent yet; an object already parented elsewhere is neither parented nor subscribed
        /// here. A set template takes precedence, so the editor is rebuilt only without one.
        /// </summary>
        protected virtual void OnEditorPropertiesChanged(BaseEditorProperties? prev) {
            if(prev != null) {
                prev.SetParent(null);
                prev.PropertyChanged -= OnEditorPropertiesPropertyChanged;
            }
            if(EditorProperties != null && EditorProperties.GetLogicalParent() == null) {
                EditorProperties.SetParent(this);
                EditorProperties.PropertyChanged += OnEditorPropertiesPropertyChanged;
            }
            if(EditorTemplate != null) return;
            Control = CreateEditor();
        }
        void UnsubscribeEditorEvents(BaseEditor ed) {
            if(ed != null) {
                ed.EditorValueChanged -= EditorOnEditorValueChanged;
                ed.LostFocus -= OnEditorLostFocus;
            }
        }
        void SubsribeEditorEvents(BaseEditor ed) {
            if(ed != null) {
                ed.EditorValueChanged += EditorOnEditorValueChanged;
                ed.LostFocus += OnEditorLostFocus;
            }
        }
        /// <summary>
        /// Alignment changes are copied straight onto the editor; any other change goes through
        /// UpdateEditorProperty and then the item's own width, value and read-only state are
        /// applied again. Either way the layout panel is invalidated.
        /// </summary>
        void OnEditorPropertiesPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if(Editor != null && EditorProperties != null) {
                if(e.Property == Layoutable.HorizontalAlignmentProperty ||
                    e.Property == Layoutable.VerticalAlignmentProperty) {
                    Editor.SetValue(e.Property, e.NewValue);
                }
                else {
                    EditorProperties.UpdateEditorProperty(Editor, e);
                    AssignEditorProperties(Editor);
                }
                InvalidateLayoutPanel();
            }
        }
        /// <summary>
        /// Both flags are reset to true on every build so a previous template's restrictions do not
        /// carry over.
        /// </summary>
        Control CreateEditor() {
            AllowSetEditorValue = AllowAssignEditorProperties = true;
            BaseEditor? ret;
            if(EditorTemplate != null) {
                // The template is built with this item as its data, then searched by name for the
                // editor the item should drive.
                var c = EditorTemplate.Build(this);
                ret = c?.FindInLogicalTree<BaseEditor>(x => x.Name == EditorName);
                if(ret == null) {
                    // Without a named editor the first BaseEditor found is used but left alone:
                    // the item will not push width, value or read-only into it.
                    AllowSetEditorValue = AllowAssignEditorProperties = false;
                    ret = c?.FindInLogicalTree<BaseEditor>(x => x != null);
                }
                else {
                    // If the template binds the editor's value itself, the item stops writing
                    // EditorValue into it so the binding is not overwritten.
                    AllowSetEditorValue = !AvaloniaPropertyHelper.IsPropertyBound(ret, BaseEditor.EditorValueProperty);
                    AssignEditorProperties(ret);
                }
                // Returns the editor when one was found, else the template's root control.
                return ret ?? c;
            }
            // The result of CreateEditor must be a BaseEditor or null for this cast to succeed.
            ret = (BaseEditor?)EditorProperties?.CreateEditor();
            if(ret != null)
                AssignEditorProperties(ret);
            return ret;
        }
        bool AllowSetEditorValue { get; set; }
        public event EditorValueChangedEventHandler? EditorValueChanged {
            add { AddHandler(EditorValueChangedEvent, value); }
            remove { RemoveHandler(EditorValueChangedEvent, value); }
        }
        void UpdateEditorValueFromEditor() {
            // A null Editor sets EditorValue to null.
            EditorValue = Editor?.EditorValue;
        }
        protected virtual bool EditorNeedsKey(KeyEventArgs e) {
            return EditorsHelper.InplaceEditorNeedsKey(this, Editor, e);
        }
        /// <summary>
        /// Keeps focus inside the editor when it already has it, instead of letting selection move
        /// focus to the item.
        /// </summary>
        protected override void FocusItemOnSelected() {
            if(Editor != null && Editor.IsKeyboardFocusWithin)
                return;
            base.FocusItemOnSelected();
        }
        void OnEditorLostFocus(object? sender, RoutedEventArgs e) {
            // The value is copied back only when the helper decides the editor is really closing
            // for the current visual root.
            if(!EditorsHelper.ShouldCloseEditor(Avalonia.VisualTree.VisualExtensions.GetVisualRoot(this), Editor)) return;
            UpdateEditorValueFromEditor();
        }
        void EditorOnEditorValueChanged(object? sender, EditorValueChangedEventArgs e) {
            if(GetEditorValueCanBeProcessedImmediate())
                UpdateEditorValueFromEditor();
        }
        /// <summary>
        /// An explicit AllowImmediateEditorValuePosting wins; only null defers to the helper's
        /// decision for the editor type.
        /// </summary>
        protected virtual bool GetEditorValueCanBeProcessedImmediate() {
            return AllowImmediateEditorValuePosting.HasValue ?
                AllowImmediateEditorValuePosting.Value :
                EditorsHelper.RequiresImmediateValuePost(Editor);
        }
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnDetachedFromVisualTree(e);
            // Hides the layout panel's editor when the item leaves the visual tree.
            if(LayoutPanel != null)
                LayoutPanel.ShowEditor = false;
        }
        protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
            base.OnAttachedToLogicalTree(e);
            // Passes logical attachment on to the settings object, which is parented to this item
            // in OnEditorPropertiesChanged.
            if(EditorProperties != null)
                EditorProperties.NotifyAttachedToLogicalTree(e);
        }
        protected virtual void OnEditorAlignmentChanged() {
            InvalidateLayoutPanel();
        }
        protected virtual void OnSizeModeChanged() {
            // The toolbar rebuilds its layout panel first, then this item's panel is invalidated
            // for the new size mode.
            Toolbar?.UpdateLayoutPanel();
            InvalidateLayoutPanel();
        }

        /// <summary>
        /// Order matters: the old editor loses its handlers and parent before the new one is
        /// parented, switched to in-place active mode, placed in the panel's editor slot, filled
        /// with item values and subscribed.
        /// </summary>
        void OnEditorChanged(BaseEditor prev) {
            if(prev != null) {
                UnsubscribeEditorEvents(prev);
                prev.SetParent(null);
            }
            var e = Editor;
            if(e != null) {
                e.SetParent(this);
                e.EditorMode = EditorMode.InplaceActive;
            }
            if(LayoutPanel?.ElementEditor != null)
                LayoutPanel.ElementEditor.Content = e;
            AssignEditorProperties(Editor);
            SubsribeEditorEvents(Editor);
            InvalidateLayoutPanel();
        }
        bool AllowAssignEditorProperties { get; set; }
        /// <summary>
        /// Height is not set here; EditorHeight reaches the editor only through
        /// OnEditorHeightChanged. Does nothing when the template editor was not found by name.
        /// </summary>
        protected virtual void AssignEditorProperties(BaseEditor editor) {
            if(editor == null || !AllowAssignEditorProperties) return;
            editor.Width = EditorWidth;
            if(AllowSetEditorValue)
                editor.EditorValue = EditorValue;
            editor.ReadOnly = ReadOnly;
        }
        protected internal virtual EditorAlignment GetEditorAlignment() {
            return EditorAlignment == Bars.EditorAlignment.Default ?
                Bars.EditorAlignment.Right : EditorAlignment;
        }
        protected internal override ToolbarItemSizeMode GetSizeMode() {
            return SizeMode;
        }
        /// <summary>
        /// The item counts as actively editing only while keyboard focus is inside its editor.
        /// </summary>
        protected override bool IsActiveEditorCore {
            get {
                if(ActualEditor != null && ActualEditor.IsKeyboardFocusWithin) return true;
                return false;
            }
        }
        protected override void OnExecuteByKeyTip() {
            base.OnExecuteByKeyTip();
            // A key tip selects the item in navigation rather than executing it as a command.
            NavigatableCore.Navigation.Select(this);
        }
        protected override bool CanProcessNavigationKeyCore(KeyEventArgs e) {
            // Navigation keys are handed to the navigation only if the editor does not need them.
            return EditorNeedsKey(e);
        }
        /// <summary>
        /// Editor value captured on navigation entry and after each accepted value; CancelValue
        /// restores it.
        /// </summary>
        protected internal object? SavedEditorValue { get; protected set; }
        protected override void OnNavigationEnterCore() {
            base.OnNavigationEnterCore();
            if(ActualEditor == null) return;
            if(!ActualEditor.IsKeyboardFocusWithin)
                ActualEditor.Focus();
            // Captured after focusing so that CancelValue can return to the value the user started
            // with.
            SavedEditorValue = ActualEditor.EditorValue;
        }
        protected override void OnGotFocus(GotFocusEventArgs e) {
            base.OnGotFocus(e);
            Holder?.Navigatable?.Navigation.CheckActivateNavigation(this, false);
        }
        protected BaseEditor? ActualEditor => Editor;
        /// <summary>
        /// With no editor there is nothing to accept, so it succeeds. Validation errors refuse the
        /// value and leave focus in the editor; otherwise focus returns to the item, and the editor
        /// value is committed to EditorValue and saved.
        /// </summary>
        bool INavigationItem.AcceptValue() {
            if(ActualEditor == null)
                return true;
            if(DataValidationErrors.GetHasErrors(ActualEditor))
                return false;
            if(ActualEditor.IsKeyboardFocusWithin)
                Focus(NavigationMethod.Directional);
            EditorValue = ActualEditor.EditorValue;
            SavedEditorValue = ActualEditor.EditorValue;
            return true;
        }
        void INavigationItem.CancelValue() {
            // Restoring is skipped when the template binds the editor value, matching the rule in
            // CreateEditor.
            if(ActualEditor != null && AllowSetEditorValue)
                ActualEditor.EditorValue = SavedEditorValue;
        }
        protected internal override void OnAccessKeyPressed(RoutedEventArgs e, ToolbarItemAccessKeyPressMode mode) {
            // Access keys end toolbar navigation and put focus straight into the editor.
            SelectionManager.DeactivateNavigation(false);
            Editor?.Focus();
        }
        /// <summary>
        /// Extends the base copy so that each editor-related property of the given item is bound
        /// through a PropertySubscriber built from that item, this item and the property.
        /// </summary>
        internal override void AssignItemProperties(ToolbarItem item) {
            base.AssignItemProperties(item);
            item.Bind(EditorPropertiesProperty, new PropertySubscriber<BaseEditorProperties>(item, this, EditorPropertiesProperty));
            item.Bind(EditorWidthProperty, new PropertySubscriber<double>(item, this, EditorWidthProperty));
            item.Bind(EditorHeightProperty, new PropertySubscriber<double>(item, this, EditorHeightProperty));
            item.Bind(SizeModeProperty, new PropertySubscriber<ToolbarItemSizeMode>(item, this, SizeModeProperty));
            item.Bind(EditorAlignmentProperty, new PropertySubscriber<EditorAlignment>(item, this, EditorAlignmentProperty));
            item.Bind(EditorValueProperty, new PropertySubscriber<object>(item, this, EditorValueProperty));
            item.Bind(ReadOnlyProperty, new PropertySubscriber<bool>(item, this, ReadOnlyProperty));
            item.Bind(EditorTemplateProperty, new PropertySubscriber<IDataTemplate>(item, this, EditorTemplateProperty));
        }
        public void PostEditor() {
            // A text editor first takes the TextBox's current text through TryUpdateEditorValue so
            // validation and the copy below see what was typed.
            if(Editor is TextEditor textEditor)
                textEditor.TryUpdateEditorValue(((TextBox)textEditor.RealEditor)?.Text);
            Editor.DoValidate();
            UpdateEditorValueFromEditor();
        }
        protected internal override RibbonItemDisplayMode GetAllowedRibbonDisplayModes() {
            // Editors can only be shown in the ribbon's small modes, with or without a glyph.
            return RibbonItemDisplayMode.Small | RibbonItemDisplayMode.SmallGlyph;
        }
        #region INavigationItem
        /// <summary>
        /// Explicit members pass the control's own visibility and bounds to the navigation.
        /// </summary>
        bool INavigationItem.IsVisible => IsVisible;
        Rect INavigationItem.Bounds => Bounds;
        #endregion
    }
}
