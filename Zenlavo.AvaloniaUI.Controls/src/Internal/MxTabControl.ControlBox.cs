/*
 * Hosts a tab strip's close and new buttons and turns their clicks into CloseButtonClick and
 * NewButtonClick events raised by this control. Each time a template is applied, the previous
 * buttons are unhooked and their palette attachments disposed, then PART_CloseButton and
 * PART_NewButton are looked up, hooked and attached again. The show-mode properties are the
 * MxTabControl ones added to this type, and a change to either recomputes the matching read-only
 * visibility flag from its InHeaderPanel flag. Orientation is mirrored into the :horizontal and
 * :vertical pseudo-classes for styling.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;
using System;
using System.Windows.Input;
using Zenlavo.AvaloniaUI.Themes;

namespace Zenlavo.AvaloniaUI.Controls.Internal
{
    public class TabControlControlBox : ContentControl
    {
        /// <summary>
        /// The default is the first Orientation value, Horizontal, so a new instance starts in
        /// :horizontal.
        /// </summary>
        public static readonly StyledProperty<Orientation> OrientationProperty =
            AvaloniaProperty.Register<TabControlControlBox, Orientation>(nameof(Orientation));
        /// <summary>
        /// AddOwner reuses MxTabControl's registration, so both types expose the same property
        /// rather than two separate ones.
        /// </summary>
        public static readonly StyledProperty<TabControlCloseButtonShowMode> CloseButtonShowModeProperty =
            MxTabControl.CloseButtonShowModeProperty.AddOwner<TabControlControlBox>();
        /// <summary>
        /// Direct property holding a value computed from CloseButtonShowMode; only this class can
        /// set it.
        /// </summary>
        public static readonly DirectProperty<TabControlControlBox, bool> IsCloseButtonVisibleProperty =
            AvaloniaProperty.RegisterDirect<TabControlControlBox, bool>(nameof(IsCloseButtonVisible), x => x.IsCloseButtonVisible, (x, v) => x.IsCloseButtonVisible = v);
        public static readonly StyledProperty<TabControlNewButtonShowMode> NewButtonShowModeProperty =
          MxTabControl.NewButtonShowModeProperty.AddOwner<TabControlControlBox>();
        public static readonly StyledProperty<ICommand?> CloseCommandProperty = MxTabControl.CloseCommandProperty.AddOwner<TabControlControlBox>();
        public static readonly StyledProperty<object?> CloseCommandParameterProperty = MxTabControl.CloseCommandParameterProperty.AddOwner<TabControlControlBox>();
        public static readonly StyledProperty<ICommand?> NewCommandProperty = MxTabControl.NewCommandProperty.AddOwner<TabControlControlBox>();
        public static readonly StyledProperty<object?> NewCommandParameterProperty = MxTabControl.NewCommandParameterProperty.AddOwner<TabControlControlBox>();
        /// <summary>
        /// Unlike IsCloseButtonVisible, this flag has a public setter, so an outside value holds
        /// until NewButtonShowMode next changes.
        /// </summary>
        public static readonly DirectProperty<TabControlControlBox, bool> IsNewButtonVisibleProperty =
            AvaloniaProperty.RegisterDirect<TabControlControlBox, bool>(nameof(IsNewButtonVisible), x => x.IsNewButtonVisible, (x, v) => x.IsNewButtonVisible = v);

        private bool isCloseButtonVisible;
        private bool isNewButtonVisible;
        /// <summary>
        /// Disposables returned by SetPaletteMixin.Attach, kept so the attachment can be undone
        /// when a new template replaces the buttons.
        /// </summary>
        private System.IDisposable? newButtonDisposable;
        private System.IDisposable? closeButtonDisposable;

        static TabControlControlBox()
        {
            // Class handlers run for every instance whenever the property changes on it.
            OrientationProperty.Changed.AddClassHandler<TabControlControlBox>((x, _) => x.OnOrientationChanged());
            CloseButtonShowModeProperty.Changed.AddClassHandler<TabControlControlBox>(
                (x, _) => x.OnCloseButtonShowModeChanged());
           
            NewButtonShowModeProperty.Changed.AddClassHandler<TabControlControlBox>(
                (x, _) => x.OnNewButtonShowModeChanged());
        }

        public TabControlControlBox()
        {
            // The Changed handler does not fire for the default value, so the pseudo-classes are
            // set here once.
            UpdateOrientationClasses();
        }


        public event EventHandler? CloseButtonClick;
        public event EventHandler? NewButtonClick;
        public Orientation Orientation
        {
            get => GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }
        public TabControlCloseButtonShowMode CloseButtonShowMode
        {
            get => GetValue(CloseButtonShowModeProperty);
            set => SetValue(CloseButtonShowModeProperty, value);
        }
        public TabControlNewButtonShowMode NewButtonShowMode
        {
            get => GetValue(NewButtonShowModeProperty);
            set => SetValue(NewButtonShowModeProperty, value);
        }
        public ICommand? CloseCommand
        {
            get { return GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }
        public object? CloseCommandParameter
        {
            get { return GetValue(CloseCommandParameterProperty); }
            set { SetValue(CloseCommandParameterProperty, value); }
        }
        public ICommand? NewCommand
        {
            get { return GetValue(NewCommandProperty); }
            set { SetValue(NewCommandProperty, value); }
        }
        public object? NewCommandParameter
        {
            get { return GetValue(NewCommandParameterProperty); }
            set { SetValue(NewCommandParameterProperty, value); }
        }
        public bool IsCloseButtonVisible
        {
            get => isCloseButtonVisible;
            private set => SetAndRaise(IsCloseButtonVisibleProperty, ref isCloseButtonVisible, value);
        }
        public bool IsNewButtonVisible
        {
            get => isNewButtonVisible;
            set => SetAndRaise(IsNewButtonVisibleProperty, ref isNewButtonVisible, value);
        }

        private Button? closeButton;
        private Button? newButton;

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // Undo the palette attachments made for the previous template's buttons before new
            // parts are found.
            closeButtonDisposable?.Dispose();
            newButtonDisposable?.Dispose();

            // Unsubscribe from the old buttons so a discarded template's buttons cannot keep
            // raising events here.
            if (closeButton != null)
            {
                closeButton.Click -= OnCloseButtonClick;
            }
            if (newButton != null)
            {
                newButton.Click -= OnNewButtonClick;
            }
            // A template without these parts yields null, and the matching hookup below is
            // skipped.
            closeButton = e.NameScope.Find<Button>("PART_CloseButton");
            newButton = e.NameScope.Find<Button>("PART_NewButton");
            if (closeButton != null)
            {
                closeButton.Click += OnCloseButtonClick;
                closeButtonDisposable = SetPaletteMixin.Attach(closeButton);
            }
            if (newButton != null)
            {
                newButton.Click += OnNewButtonClick;
                newButtonDisposable = SetPaletteMixin.Attach(newButton);
            }
        }
        private void OnOrientationChanged()
        {
            UpdateOrientationClasses();
        }
        private void UpdateOrientationClasses()
        {
            var isHorizontal = Orientation == Orientation.Horizontal;
            // Both classes are set on every call, so exactly one of them is active at a time.
            PseudoClasses.Set(":horizontal", isHorizontal);
            PseudoClasses.Set(":vertical", !isHorizontal);
        }
        /// <summary>
        /// Visibility is recomputed only here, when the mode changes, not in the constructor.
        /// </summary>
        private void OnCloseButtonShowModeChanged()
        {
            // HasFlag is true whenever the InHeaderPanel bits are set, whatever other flags the
            // mode also carries.
            this.IsCloseButtonVisible = CloseButtonShowMode.HasFlag(TabControlCloseButtonShowMode.InHeaderPanel);
        }
        private void OnNewButtonShowModeChanged()
        {
            this.IsNewButtonVisible = NewButtonShowMode.HasFlag(TabControlNewButtonShowMode.InHeaderPanel);
        }
       

        private void OnCloseButtonClick(object? sender, EventArgs e)
        {
            // The event is raised with this control as sender and empty args, so listeners never
            // see which button was clicked.
            CloseButtonClick?.Invoke(this, EventArgs.Empty);
        }
        private void OnNewButtonClick(object? sender, EventArgs e)
        {
            NewButtonClick?.Invoke(this, EventArgs.Empty);
        }
    }
}
