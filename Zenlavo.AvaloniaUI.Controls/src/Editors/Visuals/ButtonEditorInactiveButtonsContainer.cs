/*
 * Lays out a horizontal row of borders, one for each ButtonSettings in Buttons whose IsLeft
 * matches this control's IsLeft, with an optional icon-only border in front when DefaultButtonIcon
 * is set. A change to the list, to IsLeft or to the default icon tears down every child and
 * rebuilds them through RegenerateItems. Changes to a single ButtonSettings are routed through
 * UpdateItem, which finds that button's border by its position in actualButtons. Image content
 * gets the theme palette's disabled SVG CSS whenever this control, the button or its command's
 * CanExecute reports it disabled. Measure and arrange place children left to right at their
 * desired widths.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Svg.Skia;
using Avalonia.Utilities;

using Zenlavo.AvaloniaUI.Themes;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals {
    public class ButtonEditorInactiveButtonsContainer : Control {
        /// <summary>
        /// Filtered snapshot of Buttons taken at the last rebuild, in the same order as the visual
        /// children that follow the optional default border, so an index here locates a border; it
        /// is also the set whose subscriptions the next rebuild removes.
        /// </summary>
        private List<ButtonSettings> actualButtons = [];

        public static readonly StyledProperty<IAvaloniaList<ButtonSettings>> ButtonsProperty =
            AvaloniaProperty.Register<ButtonEditorInactiveButtonsContainer, IAvaloniaList<ButtonSettings>>("Buttons");

        public static readonly StyledProperty<bool> IsLeftProperty =
            AvaloniaProperty.Register<ButtonEditorInactiveButtonsContainer, bool>("IsLeft");

        public static readonly StyledProperty<double> ButtonMinWidthProperty =
            AvaloniaProperty.Register<ButtonEditorInactiveButtonsContainer, double>("ButtonMinWidth");

        public static readonly StyledProperty<Thickness> ButtonPaddingProperty =
            AvaloniaProperty.Register<ButtonEditorInactiveButtonsContainer, Thickness>("ButtonPadding");

        public static readonly StyledProperty<IImage?> DefaultButtonIconProperty =
            AvaloniaProperty.Register<ButtonEditorInactiveButtonsContainer, IImage?>("DefaultButtonIcon");

        public IAvaloniaList<ButtonSettings>? Buttons {
            get { return GetValue(ButtonsProperty); }
            set { SetValue(ButtonsProperty, value); }
        }
        public bool IsLeft {
            get { return GetValue(IsLeftProperty); }
            set { SetValue(IsLeftProperty, value); }
        }
        public double ButtonMinWidth {
            get { return GetValue(ButtonMinWidthProperty); }
            set { SetValue(ButtonMinWidthProperty, value); }
        }
        public Thickness ButtonPadding {
            get { return GetValue(ButtonPaddingProperty); }
            set { SetValue(ButtonPaddingProperty, value); }
        }
        public IImage? DefaultButtonIcon {
            get { return GetValue(DefaultButtonIconProperty); }
            set { SetValue(DefaultButtonIconProperty, value); }
        }

        static ButtonEditorInactiveButtonsContainer() {
            // The old list is passed along so its CollectionChanged handler can be detached before
            // the new list is hooked.
            ButtonsProperty.Changed.AddClassHandler<ButtonEditorInactiveButtonsContainer>((x, e) => x.OnButtonsChanged((IAvaloniaList<ButtonSettings>)e.OldValue));
            IsLeftProperty.Changed.AddClassHandler<ButtonEditorInactiveButtonsContainer>((x, e) => x.RegenerateItems());
            // MinWidth and padding changes patch the existing borders in place instead of
            // rebuilding them.
            ButtonMinWidthProperty.Changed.AddClassHandler<ButtonEditorInactiveButtonsContainer>((x, e) => x.OnButtonMinWidthChanged());
            ButtonPaddingProperty.Changed.AddClassHandler<ButtonEditorInactiveButtonsContainer>((x, e) => x.OnButtonPaddingChanged());
            DefaultButtonIconProperty.Changed.AddClassHandler<ButtonEditorInactiveButtonsContainer>((x, e) => x.RegenerateItems());
        }

        void OnButtonsChanged(IAvaloniaList<ButtonSettings>? oldValue) {
            if(oldValue != null) {
                oldValue.CollectionChanged -= Buttons_CollectionChanged;
            }
            if(Buttons != null) {
                Buttons.CollectionChanged += Buttons_CollectionChanged;
            }
            RegenerateItems();
        }
        /// <summary>
        /// Any add, remove, move or reset rebuilds every child; there is no incremental update.
        /// </summary>
        void Buttons_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            RegenerateItems();
        }
        /// <summary>
        /// Unsubscribing from the previous snapshot first keeps PropertyChanged and
        /// CanExecuteChanged handlers from piling up across rebuilds.
        /// </summary>
        void RegenerateItems() {
            foreach(ButtonSettings button in actualButtons) {
                button.PropertyChanged -= Button_PropertyChanged;
                if(button.Command != null) {
                    WeakEventHandlerManager.Unsubscribe<EventArgs, ButtonEditorInactiveButtonsContainer>(button.Command, nameof(button.Command.CanExecuteChanged), OnButtonCommandCanExecuteChanged);
                }
            }
            // Children were given this control as logical parent when added, so that link is cut
            // before they leave the visual collection.
            foreach(Visual visual in VisualChildren) {
                ((ISetLogicalParent)visual).SetParent(null);
            }
            VisualChildren.Clear();
            if(Buttons != null) {
                // Example: Buttons with IsLeft true, false, true on a control whose IsLeft is
                // false yields a snapshot holding only the second button.
                actualButtons = [.. Buttons.Where(x => x.IsLeft == IsLeft)];
            }
            else {
                actualButtons = [];
            }
            // The default border must be added before the others, because UpdateItem and
            // OnPropertyChanged expect it at index 0.
            AddDefaultButton();
            foreach(ButtonSettings button in actualButtons) {
                AddItem(button);
            }
            InvalidateMeasure();
        }

        Border? defaultButton;
        /// <summary>
        /// With no icon, defaultButton is reset to null so that UpdateItem stops shifting indexes
        /// by one; the icon is shown at natural size and without ButtonPadding.
        /// </summary>
        void AddDefaultButton() {
            if(DefaultButtonIcon == null) {
                defaultButton = null;
                return;
            }
            Border border = new() { Background = Brushes.Transparent, MinWidth = ButtonMinWidth };
            Image image = new() { Source = DefaultButtonIcon, Stretch = Stretch.None };
            border.Child = image;
            RefreshImageCss(image, IsEffectivelyEnabled);
            ((ISetLogicalParent)border).SetParent(this);
            VisualChildren.Add(border);
            defaultButton = border;
        }
        void AddItem(ButtonSettings button) {
            Control item = CreateItem(button);
            ((ISetLogicalParent)item).SetParent(this);
            VisualChildren.Add(item);
            // Passing null as the old command just subscribes to the current command and applies
            // the initial enabled or disabled CSS.
            OnButtonCommandChanged(button, null, button.Command);
        }
        Control CreateItem(ButtonSettings button) {
            Border border = new() { Background = Brushes.Transparent, Padding = ButtonPadding };
            Control content = CreateItemContent(button);
            content.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center;
            content.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center;
            border.Child = content;
            border.MinWidth = ButtonMinWidth;
            border.IsVisible = button.IsVisible;
            // The tooltip is copied from the button's attached ToolTip.Tip; later changes arrive
            // through Button_PropertyChanged.
            ToolTip.SetTip(border, ToolTip.GetTip(button));

            // This handler is removed in RegenerateItems, when the button leaves the snapshot.
            button.PropertyChanged += Button_PropertyChanged;
            return border;
        }
        /// <summary>
        /// Priority is the template, then the glyph (only when Content is null), otherwise a
        /// TextBlock showing Content's string, which has null text when neither is set.
        /// </summary>
        Control CreateItemContent(ButtonSettings button) {
            if(button.ContentTemplate != null) {
                Control content = button.ContentTemplate.Build(button.Content)!;
                // The built control's DataContext is set to Content so that bindings inside the
                // template resolve against it.
                content.DataContext = button.Content;
                return content;
            }
            if(button.Content == null && button.Glyph != null) {
                Image icon = new() { Source = button.Glyph, Width = button.GlyphSize.Width, Height = button.GlyphSize.Height };
                return icon;
            }
            return new TextBlock() { Text = button.Content?.ToString(), TextAlignment = Avalonia.Media.TextAlignment.Center };
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // This control's effective enablement feeds into every image's state, so the default
            // icon and every button are refreshed; buttons on the other side fall out in
            // UpdateItem because IndexOf returns -1.
            if(change.Property == InputElement.IsEffectivelyEnabledProperty) {
                if(DefaultButtonIcon != null) {
                    Border border = (Border)VisualChildren[0]!;
                    RefreshImageCss((Image)border.Child!, IsEffectivelyEnabled);
                }
                if(Buttons != null) {
                    foreach(ButtonSettings button in Buttons) {
                        RefreshButtonCss(button);
                    }
                }
            }
        }

        void Button_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            ButtonSettings button = (ButtonSettings)sender!;
            if(e.Property == ButtonSettings.ContentProperty ||
                e.Property == ButtonSettings.ContentTemplateProperty ||
                e.Property == ButtonSettings.GlyphProperty) {
                // The child is replaced and then the CSS is refreshed, since the new content may
                // now be an Image.
                UpdateItem(button, x => {
                    Control content = CreateItemContent(button);
                    content.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center;
                    content.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center;
                    x.Child = content;
                });
                RefreshButtonCss(button);
                return;
            }
            if(e.Property == ToolTip.TipProperty) {
                UpdateItem(button, x => ToolTip.SetTip(x, ToolTip.GetTip(button)));
                return;
            }
            if(e.Property == IsVisibleProperty) {
                UpdateItem(button, x => x.IsVisible = button.IsVisible);
                return;
            }
            if(e.Property == ButtonSettings.CommandProperty) {
                OnButtonCommandChanged(button, (System.Windows.Input.ICommand?)e.OldValue, (System.Windows.Input.ICommand?)e.NewValue);
                return;
            }
            // CommandParameter changes can alter the CanExecute result.
            if(e.Property == ButtonSettings.CommandParameterProperty || e.Property == InputElement.IsEnabledProperty) {
                RefreshButtonCss(button);
                return;
            }
        }

        /// <summary>
        /// WeakEventHandlerManager is used so that a command's CanExecuteChanged event does not
        /// keep this control alive.
        /// </summary>
        void OnButtonCommandChanged(ButtonSettings button, System.Windows.Input.ICommand? oldCommand, System.Windows.Input.ICommand? newCommand) {
            if(oldCommand != null) {
                WeakEventHandlerManager.Unsubscribe<EventArgs, ButtonEditorInactiveButtonsContainer>(oldCommand, nameof(oldCommand.CanExecuteChanged), OnButtonCommandCanExecuteChanged);
            }
            if(newCommand != null) {
                WeakEventHandlerManager.Subscribe<System.Windows.Input.ICommand, EventArgs, ButtonEditorInactiveButtonsContainer>(newCommand, nameof(newCommand.CanExecuteChanged), OnButtonCommandCanExecuteChanged);
            }
            RefreshButtonCss(button);
        }

        /// <summary>
        /// The sender is the command, and every button sharing that command is refreshed.
        /// </summary>
        void OnButtonCommandCanExecuteChanged(object? sender, EventArgs e) {
            foreach(ButtonSettings button in Buttons!) {
                if(button.Command == sender) {
                    RefreshButtonCss(button);
                }
            }
        }
        /// <summary>
        /// Only an Image child is affected; enabled requires this control, the button's IsEnabled
        /// and the command's CanExecute(CommandParameter) all to be true.
        /// </summary>
        void RefreshButtonCss(ButtonSettings button) {
            UpdateItem(button, x => {
                if(x.Child is not Image image) return;
                bool enabled = IsEffectivelyEnabled && button.IsEnabled;
                if(enabled && button.Command != null) enabled = button.Command.CanExecute(button.CommandParameter);
                RefreshImageCss(image, enabled);
            });
        }
        void RefreshImageCss(Image image, bool isEnabled) {
            if(!isEnabled) {
                // A Light theme picks the White palette and any other variant picks Black; the
                // disabled CSS is then applied to the SVG image.
                PaletteType palette = ActualThemeVariant == Avalonia.Styling.ThemeVariant.Light ? PaletteType.White : PaletteType.Black;
                string? disabledCss = PaletteManager.Default.FindPalette(this, palette, PaletteState.Disabled);
                Avalonia.Svg.Skia.Svg.SetCss(image, disabledCss);
                return;
            }
            // Clearing the attached CSS returns the image to its own SVG styling.
            image.ClearValue(Avalonia.Svg.Skia.Svg.CssProperty);
        }
        /// <summary>
        /// Example: with a default border present, the button at snapshot index 2 maps to
        /// VisualChildren[3]; a button not in the snapshot is ignored.
        /// </summary>
        void UpdateItem(ButtonSettings button, Action<Border> action) {
            int index = actualButtons.IndexOf(button);
            if(index < 0) return;
            if(defaultButton != null) index += 1;
            action((Border)VisualChildren[index]!);
        }
        void OnButtonMinWidthChanged() {
            // This includes the default border, which also uses ButtonMinWidth.
            foreach(Visual visual in VisualChildren) {
                ((Control)visual).MinWidth = ButtonMinWidth;
            }
        }
        void OnButtonPaddingChanged() {
            foreach(Border border in VisualChildren.OfType<Border>()) {
                // The default border never receives padding, matching AddDefaultButton.
                if(border == defaultButton) continue;
                border.Padding = ButtonPadding;
            }
        }

        protected override Size MeasureOverride(Size availableSize) {
            if(VisualChildren.Count == 0) return default;
            double resultWidth = 0;
            double maxHeight = 0;
            foreach(Layoutable visual in VisualChildren) {
                // Each child is offered only the width that remains: with 100 available and a
                // first child wanting 30, the second is measured against 70.
                visual.Measure(new Size(availableSize.Width - resultWidth, availableSize.Height));
                resultWidth += visual.DesiredSize.Width;
                maxHeight = Math.Max(maxHeight, visual.DesiredSize.Height);
            }
            // Width is the sum of desired widths and height is that of the tallest child; an empty
            // container measures 0 by 0.
            return new Size(resultWidth, maxHeight);
        }
        protected override Size ArrangeOverride(Size finalSize) {
            double position = 0;
            foreach(Layoutable visual in VisualChildren) {
                // Children sit at a running x offset with their desired width and the full final
                // height.
                visual.Arrange(new Rect(position, 0, visual.DesiredSize.Width, finalSize.Height));
                position += visual.DesiredSize.Width;
            }
            return finalSize;
        }
    }
}
