/*
 * Shows a multi-line value in a compact edit box and edits the full text in a popup TextBox. The
 * edit box shows either the value's first line or a document icon that switches between an empty
 * and a text variant. When the popup opens, a handler on the popup TextBox marks each Text change
 * and re-queries ClosePopupCommand, so the popup closes only after an edit or on Cancel. On close,
 * Cancel restores the popup text from EditorValue; any other mode writes the popup text back as
 * the new value. EditorValue changes refresh the edit box, the icon and, unless ValueChangedLocker
 * is locked, the popup text.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    using System;
    using System.Globalization;
    using System.Linq;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Input;
    using Avalonia.Layout;
    using Avalonia.LogicalTree;
    using Avalonia.Media;
    using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
    using Zenlavo.AvaloniaUI.Icons;
    using Zenlavo.AvaloniaUI.Themes;
    using Zenlavo.Common.Contracts.Internal.Mvvm;
    
    public class MemoEditor : PopupEditor {
        public static readonly StyledProperty<TextWrapping> MemoTextWrappingProperty = AvaloniaProperty.Register<MemoEditor, TextWrapping>(nameof(MemoTextWrapping), TextWrapping.NoWrap);
        public static readonly StyledProperty<ScrollBarVisibility> MemoHorizontalScrollBarVisibilityProperty = AvaloniaProperty.Register<MemoEditor, ScrollBarVisibility>(nameof(MemoHorizontalScrollBarVisibility), ScrollBarVisibility.Auto);
        public static readonly StyledProperty<ScrollBarVisibility> MemoVerticalScrollBarVisibilityProperty = AvaloniaProperty.Register<MemoEditor, ScrollBarVisibility>(nameof(MemoVerticalScrollBarVisibility), ScrollBarVisibility.Auto);
        public static readonly StyledProperty<bool> MemoAcceptsReturnProperty = AvaloniaProperty.Register<MemoEditor, bool>(nameof(MemoAcceptsReturn), true);
        public static readonly StyledProperty<bool> MemoAcceptsTabProperty = AvaloniaProperty.Register<MemoEditor, bool>(nameof(MemoAcceptsTab), true);
        /// <summary>
        /// Defaults to true, so by default the edit box shows an icon and GetDisplayTextOrWatermark
        /// returns an empty string.
        /// </summary>
        public static readonly StyledProperty<bool> ShowIconProperty = AvaloniaProperty.Register<MemoEditor, bool>(nameof(ShowIcon), true);

    #region Properties

        public TextWrapping MemoTextWrapping {
            get => GetValue(MemoTextWrappingProperty);
            set => SetValue(MemoTextWrappingProperty, value);
        }
        public ScrollBarVisibility MemoHorizontalScrollBarVisibility {
            get => GetValue(MemoHorizontalScrollBarVisibilityProperty);
            set => SetValue(MemoHorizontalScrollBarVisibilityProperty, value);
        }
        public ScrollBarVisibility MemoVerticalScrollBarVisibility {
            get => GetValue(MemoVerticalScrollBarVisibilityProperty);
            set => SetValue(MemoVerticalScrollBarVisibilityProperty, value);
        }
        public bool MemoAcceptsReturn {
            get => GetValue(MemoAcceptsReturnProperty);
            set => SetValue(MemoAcceptsReturnProperty, value);
        }
        public bool MemoAcceptsTab {
            get => GetValue(MemoAcceptsTabProperty);
            set => SetValue(MemoAcceptsTabProperty, value);
        }
        public bool ShowIcon {
            get => GetValue(ShowIconProperty);
            set => SetValue(ShowIconProperty, value);
        }
        /// <summary>
        /// Each call to the delegate reads PopupContent at that moment and yields null when it is
        /// not a TextBox, so every caller checks for null.
        /// </summary>
        internal Func<TextBox> getPopupTextBox {
            get {
                return () => PopupContent as TextBox;
            }
        }

    #endregion

        /// <summary>
        /// Text cannot be typed in the edit box by default, because the value is edited in the
        /// popup, which shows a size grip.
        /// </summary>
        static MemoEditor() {
            ButtonEditor.IsTextEditableProperty.OverrideDefaultValue<MemoEditor>(false);
            PopupEditor.ShowSizeGripProperty.OverrideDefaultValue<MemoEditor>(true);
        }
        /// <summary>
        /// Undoes SubscribeComponents: drops the icon control and its palette updater, detaches the
        /// popup text handler, resets the changed flag so the close command is re-queried, and
        /// unhooks Opened.
        /// </summary>
        protected override void UnsubscribeComponents() {
            RemoveMemoImageControl();
            base.UnsubscribeComponents();
            UsubscribePopupTextChanged();
            UpdatePopupTextHasChanged(false);
            if (popup != null)
                popup.Opened -= this.OnPopupOpened;
        }
        /// <summary>
        /// After base subscription, the popup text is seeded from the current EditorValue.
        /// </summary>
        protected override void SubscribeComponents() {
            base.SubscribeComponents();
            if (popup != null)
                popup.Opened += this.OnPopupOpened;
            UpdatePopupText();
        }
        protected override void UpdateEditBoxContent() {
            ShowTextOrImage();
        }
        /// <summary>
        /// Holds the icon, the disposable from SetPaletteMixin.Attach, and the emptiness the icon
        /// was chosen for; a null isTextEmpty means no icon is held.
        /// </summary>
        internal (IImage image, IDisposable updater, bool? isTextEmpty) memoImageInfo;
        internal Image memoImageControl;
        protected override void ClearOnDetachFromLogicalTree() {
            if (editBoxContentContainer != null && editBoxContentContainer.Content == null)
                RemoveMemoImageControl();
            base.ClearOnDetachFromLogicalTree();
        }

        /// <summary>
        /// With an MxTextBlock presenter, the icon is an Image in its CustomContent whose Source is
        /// swapped on every call. With any other presenter, a separate Image control is created
        /// once; later value changes reach it through UpdateMemoImageIfNeeded instead.
        /// </summary>
        void ShowTextOrImage() {
            var memoTextBlockPresenter = realEditorPresenter as MxTextBlock;
            if (memoTextBlockPresenter != null) {
                memoTextBlockPresenter.Text = GetDisplayTextOrWatermark();
                if (ShowIcon) {
                    if (memoTextBlockPresenter.CustomContent == null)
                        memoTextBlockPresenter.CustomContent = new Image();
                    if(emptyImage == null) {
                        emptyImage = Zenlavo.AvaloniaUI.Icons.Basic.Horizontal_Doc_Empty;
                    }
                    if(docImage == null) {
                        docImage = Zenlavo.AvaloniaUI.Icons.Basic.Horizontal_Doc_Text;
                    }
                    ((Image)memoTextBlockPresenter.CustomContent).Source = IsTextEmpty() ? emptyImage : docImage;
                }
                else {
                    memoTextBlockPresenter.CustomContent = null;
                }
            }
            else {
                if (ShowIcon) {
                    // CreateMemoImage returns early when the editor is not attached to the logical
                    // tree, so the control can be created with a null Source.
                    if (memoImageControl == null && editBoxContentPresenter != null) {
                        CreateMemoImage();
                        memoImageControl = CreateMemoImageControl();
                        if (editBoxContentPresenter != null)
                            editBoxContentPresenter.Content = memoImageControl;
                    }
                }
                else {
                    // Without the icon, the presenter shows the first line of the value, or the
                    // watermark.
                    RemoveMemoImageControl();
                    if (editBoxContentPresenter != null)
                        editBoxContentPresenter.Content = GetDisplayTextOrWatermark();
                }
            }

        }
        /// <summary>
        /// Only Stretch is overridden while the icon shows: ShowIcon true with Stretch gives
        /// Center, ShowIcon true with Left gives Left, and ShowIcon false returns the set value
        /// unchanged.
        /// </summary>
        protected override HorizontalAlignment ActualHorizontalContentAlignment {
            get {
                if(!ShowIcon || HorizontalContentAlignment != HorizontalAlignment.Stretch) {
                    return HorizontalContentAlignment;
                }
                return HorizontalAlignment.Center;
            }
        }
        Image CreateMemoImageControl() {
            var image = new Image() { Source = memoImageInfo.image, Width = 16, Height = 16, Name = "PART_MemoIcon" };
            DockPanel.SetDock(image, Dock.Left);
            return image;
        }
        void CreateMemoImage() {
            if (!((ILogical)this).IsAttachedToLogicalTree)
                return;
            memoImageInfo.isTextEmpty = IsTextEmpty();
            memoImageInfo.image = memoImageInfo.isTextEmpty.GetValueOrDefault() ? Zenlavo.AvaloniaUI.Icons.Basic.Horizontal_Doc_Empty : Zenlavo.AvaloniaUI.Icons.Basic.Horizontal_Doc_Text;
            // The returned disposable is kept so RemoveMemoImage can detach it before a new one is
            // attached.
            memoImageInfo.updater = SetPaletteMixin.Attach(this, IsEffectivelyEnabledProperty, null);
        }
        void UpdateMemoImageIfNeeded() {
            // Rebuilds only when an icon and control exist and the emptiness flipped. Example: the
            // value goes from "" to "abc", the stored true no longer matches false, and the
            // control gets Horizontal_Doc_Text.
            if (memoImageInfo.image == null || memoImageInfo.isTextEmpty == IsTextEmpty() || memoImageControl == null)
                return;
            RemoveMemoImage();
            CreateMemoImage();
            memoImageControl.Source = memoImageInfo.image;
        }
        /// <summary>
        /// Empties the presenter, clears the Source and then disposes the updater, leaving
        /// memoImageInfo reset.
        /// </summary>
        void RemoveMemoImageControl() {
            if (memoImageControl == null)
                return;
            if (editBoxContentPresenter != null)
                editBoxContentPresenter.Content = null;
            memoImageControl.Source = null;
            memoImageControl = null;
            RemoveMemoImage();
        }
        void RemoveMemoImage() {
            memoImageInfo.updater?.Dispose();
            memoImageInfo.updater = null;
            memoImageInfo.image = null;
            memoImageInfo.isTextEmpty = null;
        }
        /// <summary>
        /// The footer is always OK and Cancel, whatever the base would compute.
        /// </summary>
        protected override void UpdateActualPopupFooterButtons() {
            ActualPopupFooterButtons = Editors.PopupFooterButtons.OkCancel;
        }
        IImage emptyImage;
        IImage docImage;
        internal bool popupTextHasChanged;
        /// <summary>
        /// The text handler is detached before the Cancel restore, so resetting the text does not
        /// mark the popup as changed.
        /// </summary>
        protected override void OnPopupClosed(ClosingPopupEventArgs args) {
            UsubscribePopupTextChanged();
            UpdatePopupTextHasChanged(false);
            var popupTextBox = getPopupTextBox();
            if (popupTextBox != null) {
                if (args?.CloseMode == PopupCloseMode.Cancel)
                    popupTextBox.Text = GetPopupString();
                else
                    TryUpdateEditorValueFromInput(popupTextBox.Text);
            }
        }
        /// <summary>
        /// The flag is reset on every opening, so each popup session starts unchanged until the
        /// user edits the text.
        /// </summary>
        void OnPopupOpened(object? sender, EventArgs e) {
            UpdatePopupTextHasChanged(false);
            SubscribePopupTextChanged();
            var popupTextBox = getPopupTextBox();
            popupTextBox?.Focus();
            ClearUndoStack(popupTextBox);
        }
        void OnPopupTextBoxPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if (e.Property == TextBox.TextProperty)
                UpdatePopupTextHasChanged(true);
        }
        void SubscribePopupTextChanged() {
            var popupTextBox = getPopupTextBox();
            if (popupTextBox != null)
                popupTextBox.PropertyChanged += OnPopupTextBoxPropertyChanged;
        }
        void UsubscribePopupTextChanged() {
            var popupTextBox = getPopupTextBox();
            if (popupTextBox != null)
                popupTextBox.PropertyChanged -= OnPopupTextBoxPropertyChanged;
        }
        /// <summary>
        /// Toggling ShowIcon switches between icon and text and recomputes alignment. A value
        /// change under ValueChangedLocker leaves the popup text as it is.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ShowIconProperty) {
                UpdateEditBoxContent();
                SetHorizontalContentAlignment();
                SetEditBoxPanelAlignment();
            }
            else
            if (change.Property == BaseEditor.EditorValueProperty) {
                UpdateEditBoxContent();
                UpdateMemoImageIfNeeded();
                if (!ValueChangedLocker.IsLocked)
                    UpdatePopupText();
            }
        }

        void SetEditBoxPanelAlignment() {
            if (editBoxPanel != null)
                editBoxPanel.HorizontalAlignment = this.ActualHorizontalContentAlignment;
        }

        protected override void UpdateAppearanceProperties() {
            base.UpdateAppearanceProperties();
            SetEditBoxPanelAlignment();
        }

        /// <summary>
        /// Example: pressing OK right after opening, without an edit, returns false, while Cancel
        /// returns whatever the base allows.
        /// </summary>
        protected override bool CanClosePopup(PopupCloseMode closeMode) {
            return base.CanClosePopup(closeMode) && (popupTextHasChanged || closeMode == PopupCloseMode.Cancel);
        }
        /// <summary>
        /// The edit box shows only the first line; see GetFirstLine.
        /// </summary>
        protected override string CalculateDisplayText(object sourceValue) {
            return GetFirstLine(base.CalculateDisplayText(sourceValue));
        }
        protected override string GetDisplayTextOrWatermark() {
            return ShowIcon ? string.Empty : base.GetDisplayTextOrWatermark();
        }
        protected override string GetRealEditorEditableText(object sourceValue) {
            return GetFirstLine(base.GetRealEditorEditableText(sourceValue));
        }
        /// <summary>
        /// Setting null updates the popup text, which the handler marks as an edit; with the button
        /// in the popup, the flag is reset afterwards so this does not count as a change.
        /// </summary>
        protected override void SetNullValue() {
            base.SetNullValue();
            if (NullValueButtonPosition == ComponentPlacement.Popup)
                UpdatePopupTextHasChanged(false);
        }
        /// <summary>
        /// With the button in the popup, it is always visible, whatever the text box holds.
        /// </summary>
        protected override bool IsNullValueButtonVisibleCore(TextBox textBox) {
            return NullValueButtonPosition == ComponentPlacement.Popup ?
                true : base.IsNullValueButtonVisibleCore(textBox);
        }

        void UpdatePopupText() {
            var popupTextBox = getPopupTextBox();
            if (popupTextBox != null)
                popupTextBox.Text = GetPopupString();
        }

        /// <summary>
        /// Changing the flag alters CanClosePopup, so the command is told to re-query; a command of
        /// another type is not notified.
        /// </summary>
        void UpdatePopupTextHasChanged(bool newValue) {
            popupTextHasChanged = newValue;
            (ClosePopupCommand as DelegateCommand<PopupCloseMode>)?.NotifyCanExecuteChanged();
        }
        /// <summary>
        /// The value update runs inside ValueContainer tagged as TextInput. The real editor then
        /// gets the first line of the entered text, set inside RealEditorPropertyChangedLocker.
        /// </summary>
        void TryUpdateEditorValueFromInput(string text) {
            ValueContainer.DoUpdateValueAction(() => {
                TryUpdateEditorValue(text);
            }, UpdateEditorValueSource.TextInput);
            var textBox = realEditor as TextBox;
            if (textBox != null)
                RealEditorPropertyChangedLocker.DoLockedAction(() => { return textBox.Text = GetRealEditorEditableText(text); });
        }
        /// <summary>
        /// Convert.ToString of a null EditorValue gives an empty string, so IsTextEmpty is true for
        /// both null and "".
        /// </summary>
        string GetPopupString() {
            return Convert.ToString(EditorValue, CultureInfo.CurrentCulture);
        }
        bool IsTextEmpty() {
            return string.IsNullOrEmpty(GetPopupString());
        }
        /// <summary>
        /// Splits on each character of Environment.NewLine. With "\r\n", "ab\r\ncd" gives "ab",
        /// text starting with a newline gives "", and an empty string gives "".
        /// </summary>
        static string? GetFirstLine(string? text) {
            if (text == null)
                return null;
            return text.Split(Environment.NewLine.ToCharArray()).FirstOrDefault();
        }
    }
}
