/*
 * Hosts one cell's in-place editor inside a ContentPresenter. The content is either built from a
 * cell template, which may contain a BaseEditor named PART_Editor, or created from editor
 * properties. Subclasses supply the data access, conversion and commit steps, while this base
 * decides when content is rebuilt, pushes source values into the editor and pulls edited values
 * back. ShowEditor and HideEditor switch the editor between Active and Passive mode; in between,
 * editor value changes set isValueChanged, and PostEditor runs convert, validate and commit in
 * that order, reporting any failure through the editor's ValidationInfo. Pointer input is
 * forwarded to the owner, which must be set before it arrives.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml.Templates;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using ELogicalTreeHelper = Zenlavo.AvaloniaUI.Controls.Utils.LogicalTreeHelper;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
    public abstract class InplaceEditorBase : ContentPresenter, IDisplayTextProvider {
        private const string EditorName = "PART_Editor";
        /// <summary>
        /// Fallback used by ActualEditorProperties when a subclass supplies no editor properties;
        /// one instance is shared by all presenters.
        /// </summary>
        private static readonly TextEditorProperties defaultEditorProperties = new();

        /// <summary>
        /// Set by editor value changes and cleared on show, hide and a successful post; PostEditor
        /// does nothing while it is false.
        /// </summary>
        protected bool isValueChanged;
        private InplaceEditorOwnerBase owner;
        /// <summary>
        /// Records whether the current content came from the cell template, so a non-forced
        /// CreateContent still knows it must replace leftover template content with a plain editor.
        /// </summary>
        private bool isTemplateUsed;
        /// <summary>
        /// OnEditorValueChangedCore checks this lock, which is held around CommitEditorValueCore,
        /// so value changes raised by the commit itself do not start another immediate post.
        /// </summary>
        private readonly Locker commitEditorLocker;

        protected abstract ValidationInfo? GetDataError();

        protected abstract object? GetEditorValue();

        protected abstract object? GetCellTemplateData();

        protected abstract object? GetValueForPostCore();

        protected abstract object? ConvertValueForPost(object? value);

        protected abstract void CommitEditorValueCore(object? value);

        protected abstract void OnEditorShown();

        protected abstract void OnEditorHidden();

        protected abstract void UpdateInnerDataContext();

        protected abstract string? GetDisplayTextCore(object? value, string? displayText);

        protected abstract BaseEditorProperties? ActualEditorPropertiesCore {
            get;
        }

        protected abstract IDataTemplate? CellTemplate {
            get;
        }

        protected abstract bool ReadOnly {
            get;
        }

        protected abstract bool UpdateEditorOnDataContextChanged {
            get;
        }

        internal abstract bool IsEditorFocused {
            get;
        }

        protected internal abstract void UpdateEditorHorizontalContentAlignment();
        protected internal abstract void UpdateEditorHighlightText();
        protected internal abstract void UpdateEditorButtonsVisibility();

        protected abstract ValidationInfo? ValidateEditorCore(object? value);

        internal Interactive? ActualEditor {
            // With a PART_Editor the real editor comes from it; otherwise, for template content,
            // the keyboard-focused element is used when the logical tree helper finds an
            // InplaceEditorBase parent for it that is distinct from the element.
            get {
                if (Editor != null)
                    return Editor.RealEditor;
                var focusedElement = TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement() as Interactive;
                var parentPopup = ELogicalTreeHelper.FindLogicalParent<InplaceEditorBase>(focusedElement, this);
                if (parentPopup != null && parentPopup != focusedElement)
                    return focusedElement;
                return null;
            }
        }

        /// <summary>
        /// True when focus is on something inside the presenter rather than on the presenter
        /// itself, meaning the user is working in the editor.
        /// </summary>
        bool IsEditing => IsKeyboardFocusWithin && !IsFocused;

        protected internal BaseEditor? Editor { get; private set; }

        protected bool IsEditorValueBound { get; private set; }

        public bool IsActive { get; private set; }

        public InplaceEditorBase() {
            commitEditorLocker = new Locker();
            // Tunnel routing with handledEventsToo lets the owner see every press and release
            // before child controls do, even ones already marked handled.
            AddHandler(PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel, handledEventsToo: true);
            AddHandler(PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Tunnel, handledEventsToo: true);
        }

        internal InplaceEditorOwnerBase? Owner {
            get { return owner; }
            set { owner = value; }
        }

        protected override void OnDataContextChanged(EventArgs e) {
            base.OnDataContextChanged(e);
            if(UpdateEditorOnDataContextChanged)
                UpdateEditor(true);
        }

        internal void UpdateEditorValue() {
            // Skipping while focus is inside keeps source updates from overwriting what the user
            // is typing.
            if(IsEditing)
                return;
            // A bound EditorValue gets its value through the binding, so only the inner data
            // context is refreshed; template content without PART_Editor takes the same path.
            if(Editor != null && !IsEditorValueBound)
                Editor.EditorValue = GetEditorValue();
            else
                UpdateInnerDataContext();
        }

        internal void UpdateDataError() {
            SetValidationError(GetDataError());
        }

        protected BaseEditorProperties ActualEditorProperties => ActualEditorPropertiesCore ?? defaultEditorProperties;

        protected virtual bool SkipCellTemplateMatching => false;

        protected virtual bool ImmediatePost => EditorsHelper.RequiresImmediateValuePost(Editor);

        protected virtual bool AllowReadOnlyAppearance => false;

        internal void UpdateEditor(bool recreateContentForce) {
            UpdateContent(recreateContentForce);
            UpdateEditorValue();
            UpdateEditorHighlightText();
            UpdateDataError();
        }

        internal void UpdateContent(bool recreateContentForce) {
            // While the editor is active, or while the owner holds its update lock, content is
            // left alone so an open editor is not replaced under the user.
            if((Owner?.UpdateContentLocker.IsLocked ?? false) || IsActive)
                return;
            if(!CreateContent(recreateContentForce, out var content))
                return;
            Content = content;
            if(Editor == null)
                return;
            // Each new editor asks this presenter for display text through IDisplayTextProvider;
            // the previous editor was detached in CreateContent.
            Editor.SetDisplayTextProvider(this);
            UpdateEditorMode();
            UpdateEditorPropertiesOnUpdateContent();
            Editor.AllowReadOnlyAppearance = AllowReadOnlyAppearance;
        }

        protected virtual void UpdateEditorPropertiesOnUpdateContent() {
            UpdateReadOnlyProperties();
            UpdateEditorButtonsVisibility();
        }

        private bool CreateContent(bool forceRecreateContent, out Control? content) {
            content = null;
            if(CellTemplate != null) {
                var dataContext = GetCellTemplateData();
                // A plain DataTemplate is only rebuilt when forced; recycling templates below may
                // reuse the current content instead.
                if(!forceRecreateContent && CellTemplate is DataTemplate)
                    return false;
                if(SkipCellTemplateMatching || CellTemplate.Match(dataContext)) {
                    if(CellTemplate is IRecyclingDataTemplate recyclingTemplate)
                        content = recyclingTemplate.Build(dataContext, forceRecreateContent ? null : (Control?)Content);
                    else
                        content = CellTemplate.Build(dataContext);
                    ClearDisplayTextProvider();
                    Editor = content?.FindInLogicalTree<BaseEditor>(x => x.Name == EditorName);
                    // When EditorValue is bound, the presenter neither writes EditorValue nor
                    // subscribes to its changes.
                    IsEditorValueBound = Editor != null && AvaloniaPropertyHelper.IsPropertyBound(Editor, BaseEditor.EditorValueProperty);
                    OnCellTemplateContentCreated(content!);
                    isTemplateUsed = true;
                    return true;
                }
            }
            // No template, or one that does not match the data, falls through to the editor built
            // from editor properties.
            IsEditorValueBound = false;
            // Without force, an existing properties-based editor is kept. Example: a template that
            // stops matching after a data change, with force false and isTemplateUsed true, still
            // gets replaced by a properties editor.
            if(!forceRecreateContent && !isTemplateUsed)
                return false;
            ClearDisplayTextProvider();
            Editor = (BaseEditor?)ActualEditorProperties.CreateEditor();
            // The subclass derives alignment only when the properties leave it unset.
            if(!ActualEditorProperties.HorizontalContentAlignment.HasValue)
                UpdateEditorHorizontalContentAlignment();
            isTemplateUsed = false;
            content = Editor;
            return true;
        }

        protected virtual void OnCellTemplateContentCreated(Control content) { }

        void ClearDisplayTextProvider() {
            if(Editor != null)
                Editor.SetDisplayTextProvider(null);
        }

        protected internal virtual void UpdateReadOnlyProperties() {
            if(Editor != null)
                AvaloniaPropertyHelper.SetStyleValue(Editor, BaseEditor.ReadOnlyProperty, ReadOnly);
        }

        void UpdateEditorMode() {
            // Mode follows IsActive, so callers must update IsActive first.
            Editor!.EditorMode = IsActive ? EditorMode.Active : EditorMode.Passive;
        }

        void OnPointerPressed(object? sender, PointerPressedEventArgs e) {
            // Owner must be assigned before pointer input reaches this presenter.
            Owner!.ProcessPointerPressed(this, e);
        }

        void OnPointerReleased(object? sender, PointerReleasedEventArgs e) {
            Owner!.ProcessPointerReleased(this, e);
        }

        public void DeactivateEditor() {
            // Only clears the flag. HideEditor relies on this having run first, because while
            // IsActive is true UpdateContent does nothing and the mode stays Active.
            IsActive = false;
        }

        public void HideEditor() {
            // Any unposted edit is dropped here; callers must post first if it should be kept.
            isValueChanged = false;
            if(Editor != null) {
                // Mirrors the subscription made in ShowEditor, which only happens for an unbound
                // EditorValue.
                if(!IsEditorValueBound)
                    Editor.PropertyChanged -= Editor_PropertyChanged;
                SetValidationError(null);
                UpdateEditorMode();
                // Non-forced, so a DataTemplate's content and an existing properties editor are
                // kept; it only takes effect once IsActive has been cleared.
                UpdateContent(false);
                UpdateEditorButtonsVisibility();
                // The editor is refilled from the source, replacing the edited text it showed.
                UpdateEditorValue();
                UpdateDataError();
            }
            else
                UpdateEditorHighlightText();
            OnEditorHidden();
        }

        public void ShowEditor(bool focus) {
            // Set first so UpdateEditorMode selects Active and later UpdateContent calls leave the
            // open editor untouched.
            IsActive = true;
            isValueChanged = false;
            if(Editor != null) {
                UpdateEditorMode();
                UpdateReadOnlyProperties();
                UpdateEditorButtonsVisibility();
                // The source value is loaded before subscribing, so this initial load is not
                // counted as a user change.
                UpdateEditorValue();
                if(!IsEditorValueBound)
                    Editor.PropertyChanged += Editor_PropertyChanged;
                if(focus)
                    Editor.Focus();
            }
            else {
                if(focus)
                    this.FindVisualChild<InputElement>(x => x.Focusable)?.Focus();
                UpdateEditorHighlightText();
            }
            OnEditorShown();
        }

        void Editor_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if(e.Property == BaseEditor.EditorValueProperty)
                OnEditorValueChanged();
        }

        void OnEditorValueChanged() {
            isValueChanged = true;
            // Conversion failures here are silent; the error is only shown when PostEditor repeats
            // the conversion.
            if(!GetValueForPost(false, out var value))
                return;
            OnEditorValueChangedCore(value);
        }

        protected virtual void OnEditorValueChangedCore(object? value) {
            // Immediate posting, decided per editor by EditorsHelper unless overridden, is
            // suppressed while a commit is running.
            if(!commitEditorLocker.IsLocked && ImmediatePost)
                PostEditor();
        }

        protected internal virtual bool PostEditor() {
            // If nothing has been edited since show or the last successful post, the post counts
            // as success, so closing an untouched editor passes.
            if(!isValueChanged)
                return true;
            // Each failed stage leaves isValueChanged set, so a later post retries the whole
            // chain.
            if(!GetValueForPost(true, out var value))
                return false;
            if(!ValidateEditor(value))
                return false;
            if(!CommitEditorValue(value))
                return false;
            isValueChanged = false;
            return true;
        }

        bool GetValueForPost(bool showError, out object? value) {
            value = GetValueForPostCore();
            try {
                // Conversion exceptions become a validation error instead of propagating; the
                // message comes from GetExceptionValidationError.
                value = ConvertValueForPost(value);
            }
            catch(Exception e) {
                if(showError)
                    SetValidationError(new ValidationInfo(GetExceptionValidationError(value, e)));
                return false;
            }
            return true;
        }

        bool CommitEditorValue(object? value) {
            try {
                // Exceptions from CommitEditorValueCore are caught and shown as a validation
                // error, and the post reports failure.
                commitEditorLocker.DoLockedAction(() => {
                    CommitEditorValueCore(value);
                });
            }
            catch(Exception e) {
                SetValidationError(new ValidationInfo(GetExceptionValidationError(value, e)));
                return false;
            }
            return true;
        }

        protected virtual object GetExceptionValidationError(object? value, Exception e) {
            return ExceptionHelper.GetErrorMessage(e);
        }

        internal bool ProcessInnerTemplateNavigation(KeyEventArgs e) {
            // Only applies to template content without PART_Editor that has a focused inner
            // element.
            if(Editor != null || ActualEditor == null)
                return false;
            // Select-all is queued on the owner and runs after the next render.
            return NavigationHelper.ProcessNavigation(Content as Control, ActualEditor, e, () => Owner!.EnqueueSelectAll());
        }

        protected override void OnLostFocus(RoutedEventArgs e) {
            base.OnLostFocus(e);
            if(Editor != null || !IsActive)
                return;
            // Posts unless the presenter itself holds keyboard focus, that is, when focus went to
            // an inner element or left the presenter entirely.
            if((IsKeyboardFocusWithin && !IsFocused) || !IsKeyboardFocusWithin)
                PostEditor();
        }

        protected virtual void SetValidationError(ValidationInfo? errorInfo) {
            // Without a PART_Editor there is nowhere to show the error, so it is dropped.
            if(Editor == null)
                return;
            Editor.ValidationInfo = errorInfo;
        }

        protected bool ValidateEditor(object? value) {
            var errorInfo = ValidateEditorCore(value);
            SetValidationError(errorInfo);
            // A null ValidationInfo from the subclass means valid, and setting it also clears any
            // previous error.
            return errorInfo == null;
        }

        string? IDisplayTextProvider.GetDisplayText(object? value, string? displayText) {
            return GetDisplayTextCore(value, displayText);
        }
    }
}
