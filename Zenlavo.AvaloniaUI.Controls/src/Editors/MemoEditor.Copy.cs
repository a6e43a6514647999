/*
 * Shows a memo value in the edit box either as its first line of text or, when ShowIcon is on, as
 * an empty-document or text-document icon, and edits the full text in a popup TextBox. When the
 * popup opens, a changed flag is reset and the popup TextBox's Text is watched. CanClosePopup uses
 * that flag, so any close other than Cancel is refused until the text has been edited. Closing
 * with Cancel puts the current value's string back into the popup box, and any other close writes
 * the box's text into the editor value. Icon state lives in memoImageInfo and memoImageControl,
 * which are torn down together so that the repaint subscription is disposed.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Automation.Peers;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.Editors.Helpers;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Internal;
using Zenlavo.AvaloniaUI.Themes;
using Zenlavo.AvaloniaUI.Widgets.Docking;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class MemoEditor : PopupEditor {
        /// <summary>
        /// Holds the icon shown by memoImageControl, the subscription returned by
        /// RepaintExtension.Attach, and whether the text was empty when that icon was chosen. A
        /// null isEmpty means no icon has been built, and UpdateMemoImageIfNeeded compares isEmpty
        /// with IsTextEmpty to decide whether to rebuild.
        /// </summary>
        internal (IImage image, IDisposable disposable, bool? isEmpty) memoImageInfo;
        internal Image memoImageControl;
        /// <summary>
        /// These cached icons are used only on the MxTextBlock path of ShowTextOrImage and are
        /// loaded the first time that path runs.
        /// </summary>
        IImage emptyImage;
        IImage docImage;
        /// <summary>
        /// Set to true by any Text change in the popup TextBox after opening, and set back to false
        /// on open, on close, on unsubscribe, and when a null value is set from the popup.
        /// </summary>
        internal bool popupTextHasChanged;

        /// <summary>
        /// Yields null when PopupContent is not a TextBox, so every caller checks the result before
        /// using it.
        /// </summary>
        internal Func<TextBox> getPopupTextBox => () => PopupContent as TextBox;

        public static readonly StyledProperty<TextWrapping> MemoTextWrappingProperty =
            AvaloniaProperty.Register<MemoEditor, TextWrapping>("MemoTextWrapping", TextWrapping.NoWrap);
        public TextWrapping MemoTextWrapping {
            get { return GetValue(MemoTextWrappingProperty); }
            set { SetValue(MemoTextWrappingProperty, value); }
        }

        public static readonly StyledProperty<ScrollBarVisibility> MemoHorizontalScrollBarVisibilityProperty =
            AvaloniaProperty.Register<MemoEditor, ScrollBarVisibility>("MemoHorizontalScrollBarVisibility", ScrollBarVisibility.Auto);
        public ScrollBarVisibility MemoHorizontalScrollBarVisibility {
            get { return GetValue(MemoHorizontalScrollBarVisibilityProperty); }
            set { SetValue(MemoHorizontalScrollBarVisibilityProperty, value); }
        }

        public static readonly StyledProperty<ScrollBarVisibility> MemoVerticalScrollBarVisibilityProperty =
            AvaloniaProperty.Register<MemoEditor, ScrollBarVisibility>("MemoVerticalScrollBarVisibility", ScrollBarVisibility.Auto);
        public ScrollBarVisibility MemoVerticalScrollBarVisibility {
            get { return GetValue(MemoVerticalScrollBarVisibilityProperty); }
            set { SetValue(MemoVerticalScrollBarVisibilityProperty, value); }
        }

        public static readonly StyledProperty<bool> MemoAcceptsReturnProperty =
            AvaloniaProperty.Register<MemoEditor, bool>("MemoAcceptsReturn", true);
        public bool MemoAcceptsReturn {
            get { return GetValue(MemoAcceptsReturnProperty); }
            set { SetValue(MemoAcceptsReturnProperty, value); }
        }

        public static readonly StyledProperty<bool> MemoAcceptsTabProperty =
            AvaloniaProperty.Register<MemoEditor, bool>("MemoAcceptsTab", true);
        public bool MemoAcceptsTab {
            get { return GetValue(MemoAcceptsTabProperty); }
            set { SetValue(MemoAcceptsTabProperty, value); }
        }

        public static readonly StyledProperty<bool> ShowIconProperty =
            AvaloniaProperty.Register<MemoEditor, bool>("ShowIcon", true);
        public bool ShowIcon {
            get { return GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }

        /// <summary>
        /// By default the memo text can't be typed in the edit box, and the popup shows a size
        /// grip.
        /// </summary>
        static MemoEditor() {
            ButtonEditor.IsTextEditableProperty.OverrideDefaultValue<MemoEditor>(false);
            ShowSizeGripProperty.OverrideDefaultValue<MemoEditor>(true);
        }

        /// <summary>
        /// The icon control goes first so its repaint subscription is disposed, and the Opened
        /// handler is detached so a later SubscribeComponents doesn't add it twice.
        /// </summary>
        protected override void UnsubscribeComponents() {
            RemoveMemoImageControl();
            base.UnsubscribeComponents();
            UsubscribePopupTextChanged();
            UpdatePopupTextHasChanged(false);

            if (popup != null)
                popup.Opened -= OnPopupOpened;
        }

        /// <summary>
        /// Filling the popup box here means it already holds the value's text when the popup first
        /// opens.
        /// </summary>
        protected override void SubscribeComponents() {
            base.SubscribeComponents();

            if (popup != null)
                popup.Opened += OnPopupOpened;

            UpdatePopupText();
        }

        protected override void UpdateEditBoxContent() {
            ShowTextOrImage();
        }

        protected override void ClearOnDetachFromLogicalTree() {
            if (editBoxContentContainer != null && editBoxContentContainer.Content == null)
                RemoveMemoImageControl();

            base.ClearOnDetachFromLogicalTree();
        }

        /// <summary>
        /// When ShowIcon is on, GetDisplayTextOrWatermark returns an empty string, so only the icon
        /// is visible. On the presenter path the icon control is built only while memoImageControl
        /// is null; later value changes reach it through UpdateMemoImageIfNeeded.
        /// </summary>
        void ShowTextOrImage() {
            if (realEditorPresenter is MxTextBlock mxTextBlock) {
                mxTextBlock.Text = GetDisplayTextOrWatermark();

                if (ShowIcon) {
                    if (mxTextBlock.CustomContent == null)
                        mxTextBlock.CustomContent = new Image();

                    if (emptyImage == null)
                        emptyImage = Icons.Basic.Horizontal_Doc_Empty;
                    if (docImage == null)
                        docImage = Icons.Basic.Horizontal_Doc_Text;
                    ((Image)mxTextBlock.CustomContent).Source = IsTextEmpty() ? emptyImage : docImage;
                } else
                    mxTextBlock.CustomContent = null;
            } else if (ShowIcon && memoImageControl == null && editBoxContentPresenter != null) {
                CreateMemoImage();
                memoImageControl = CreateMemoImageControl();

                if (editBoxContentPresenter != null)
                    editBoxContentPresenter.Content = memoImageControl;
            } else if (!ShowIcon) {
                RemoveMemoImageControl();

                if (editBoxContentPresenter != null)
                    editBoxContentPresenter.Content = GetDisplayTextOrWatermark();
            }
        }

        /// <summary>
        /// A stretched alignment becomes Center while the icon shows, so the fixed-size icon sits
        /// in the middle; any other alignment passes through unchanged.
        /// </summary>
        protected override Avalonia.Layout.HorizontalAlignment ActualHorizontalContentAlignment { get => ShowIcon && HorizontalContentAlignment == HorizontalAlignment.Stretch ?
                                                                                                         HorizontalAlignment.Center : HorizontalContentAlignment; }

        /// <summary>
        /// The size is fixed at 16 by 16, and the control docks left when placed inside a
        /// DockPanel.
        /// </summary>
        Image CreateMemoImageControl() {
            Image result = new Image() { Source = memoImageInfo.image };
            result.Width = 16;
            result.Height = 16;
            result.Name = "PART_MemoIcon";
            DockPanel.SetDock(result, Dock.Left);

            return result;
        }
        /// <summary>
        /// When the editor isn't attached to the logical tree, nothing is built and
        /// memoImageInfo.image stays as it was, so a control made right after may get a null
        /// Source.
        /// </summary>
        void CreateMemoImage() {
            if (!((ILogical)this).IsAttachedToLogicalTree)
                return;

            memoImageInfo.isEmpty = IsTextEmpty();
            memoImageInfo.image = memoImageInfo.isEmpty == true ? Icons.Basic.Horizontal_Doc_Empty : Icons.Basic.Horizontal_Doc_Text;
            memoImageInfo.disposable = RepaintExtension.Attach(this, IsEffectivelyEnabledProperty);
        }

        /// <summary>
        /// Example: the value changes from "" to "abc", so isEmpty is true while IsTextEmpty is
        /// false, and the old subscription is disposed, a text icon is built and assigned. A change
        /// from "a" to "b" keeps the same emptiness and does nothing.
        /// </summary>
        void UpdateMemoImageIfNeeded() {
            if (memoImageInfo.image != null && memoImageInfo.isEmpty != IsTextEmpty() && memoImageControl != null) {
                RemoveMemoImage();
                CreateMemoImage();
                memoImageControl.Source = memoImageInfo.image;
            }
        }
        /// <summary>
        /// Clears the presenter so the detached Image isn't left on screen, then releases the
        /// subscription through RemoveMemoImage.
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

        /// <summary>
        /// Resetting isEmpty to null makes UpdateMemoImageIfNeeded treat the icon as missing until
        /// CreateMemoImage runs again.
        /// </summary>
        void RemoveMemoImage() {
            memoImageInfo.disposable?.Dispose();
            memoImageInfo.disposable = null;
            memoImageInfo.image = null;
            memoImageInfo.isEmpty = null;
        }

        /// <summary>
        /// The footer buttons are always OK and Cancel, whatever PopupFooterButtons is set to.
        /// </summary>
        protected override void UpdateActualPopupFooterButtons() {
            ActualPopupFooterButtons = PopupFooterButtons.OkCancel;
        }

        /// <summary>
        /// Unsubscribing before the text is reset on Cancel keeps that reset from setting
        /// popupTextHasChanged back to true.
        /// </summary>
        protected override void OnPopupClosed(ClosingPopupEventArgs args) {
            UsubscribePopupTextChanged();
            UpdatePopupTextHasChanged(false);

            if (getPopupTextBox() is { } textBox) {
                if (args?.CloseMode == PopupCloseMode.Cancel) {
                    textBox.Text = GetPopupString();
                } else {
                    TryUpdateEditorValueFromInput(textBox.Text);
                }
            }
        }

        /// <summary>
        /// The flag is reset before the handler is attached, so any text assigned while opening
        /// doesn't count as an edit.
        /// </summary>
        void OnPopupOpened(object sender, EventArgs e) {
            UpdatePopupTextHasChanged(false);
            SubscribePopupTextChanged();
            getPopupTextBox()?.Focus(NavigationMethod.Unspecified);
        }

        void OnPopupTextBoxPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if (e.Property == TextBox.TextProperty)
                UpdatePopupTextHasChanged(true);
        }

        void SubscribePopupTextChanged() {
            if (getPopupTextBox() is { } textBox)
                textBox.PropertyChanged += OnPopupTextBoxPropertyChanged;
        }
        void UsubscribePopupTextChanged() {
            if (getPopupTextBox() is { } textBox)
                textBox.PropertyChanged -= OnPopupTextBoxPropertyChanged;
        }

        /// <summary>
        /// When the value is changing under ValueChangedLocker, the popup box is left untouched;
        /// otherwise it is refilled from the new value.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);

            if (change.Property == ShowIconProperty) {
                UpdateEditBoxContent();
                SetHorizontalContentAlignment();
                SetEditBoxPanelAlignment();
            } else if (change.Property == EditorValueProperty) {
                UpdateEditBoxContent();
                UpdateMemoImageIfNeeded();

                if (!ValueChangedLocker.IsLocked)
                    UpdatePopupText();
            }
        }

        void SetEditBoxPanelAlignment() {
            if (editBoxPanel != null)
                editBoxPanel.HorizontalAlignment = ActualHorizontalContentAlignment;
        }

        protected override void UpdateAppearanceProperties() {
            base.UpdateAppearanceProperties();
            SetEditBoxPanelAlignment();
        }

        /// <summary>
        /// Example: the user opens the popup and presses OK without typing, so popupTextHasChanged
        /// is false and the close is refused; Cancel is allowed whenever the base allows it.
        /// </summary>
        protected override bool CanClosePopup(PopupCloseMode closeMode) {
            return base.CanClosePopup(closeMode) && (popupTextHasChanged || closeMode == PopupCloseMode.Cancel);
        }

        /// <summary>
        /// Only the text up to the first line break is shown in the edit box, for example "a\nb"
        /// shows as "a".
        /// </summary>
        protected override string CalculateDisplayText(object sourceValue) {
            return GetFirstLine(base.CalculateDisplayText(sourceValue));
        }

        protected override string GetDisplayTextOrWatermark() {
            return ShowIcon ? string.Empty : base.GetDisplayTextOrWatermark();
        }

        /// <summary>
        /// The edit box's editable text is cut to the first line in the same way as the display
        /// text.
        /// </summary>
        protected override string GetRealEditorEditableText(object sourceValue) {
            return GetFirstLine(base.GetRealEditorEditableText(sourceValue));
        }

        /// <summary>
        /// With the null button in the popup, setting null clears the flag, so OK stays refused
        /// until the text is edited again.
        /// </summary>
        protected override void SetNullValue() {
            base.SetNullValue();

            if (this.NullValueButtonPosition == ComponentPlacement.Popup)
                UpdatePopupTextHasChanged(false);
        }

        /// <summary>
        /// A null button placed in the popup is always visible; in any other placement the base
        /// decides.
        /// </summary>
        protected override bool IsNullValueButtonVisibleCore(TextBox textBox) {
            return NullValueButtonPosition == ComponentPlacement.Popup || base.IsNullValueButtonVisibleCore(textBox);
        }

        void UpdatePopupText() {
            if (getPopupTextBox() is { } textBox)
                textBox.Text = GetPopupString();
        }

        /// <summary>
        /// Calling NotifyCanExecuteChanged makes controls bound to ClosePopupCommand query
        /// CanClosePopup again after the flag flips; this only happens when the command is a
        /// RelayCommand&lt;PopupCloseMode&gt;.
        /// </summary>
        void UpdatePopupTextHasChanged(bool newValue) {
            popupTextHasChanged = newValue;
            (ClosePopupCommand as RelayCommand<PopupCloseMode>)?.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// The value is written with the TextInput source, then the real editor's TextBox gets the
        /// first line under RealEditorPropertyChangedLocker. The raw popup string is passed as the
        /// source value to GetRealEditorEditableText.
        /// </summary>
        void TryUpdateEditorValueFromInput(string text) {
            ValueContainer.DoUpdateValueAction(() => TryUpdateEditorValue(text), UpdateEditorValueSource.TextInput);
            if (realEditor is TextBox textBox)
                RealEditorPropertyChangedLocker.DoLockedAction(() => textBox.Text = GetRealEditorEditableText(text));
        }

        /// <summary>
        /// A null EditorValue gives an empty string through Convert.ToString, which IsTextEmpty
        /// relies on.
        /// </summary>
        string GetPopupString() {
            return Convert.ToString(EditorValue, CultureInfo.CurrentCulture);
        }

        bool IsTextEmpty() {
            return string.IsNullOrEmpty(GetPopupString());
        }

        /// <summary>
        /// Splits on each character of Environment.NewLine, so "one\ntwo" gives "one". Null input
        /// gives null, and an empty string gives an empty string.
        /// </summary>
        static string GetFirstLine(string text) {
            return text?.Split(Environment.NewLine.ToCharArray()).FirstOrDefault();
        }

    }
}
