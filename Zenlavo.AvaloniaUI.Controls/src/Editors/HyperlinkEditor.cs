/*
 * Shows a value as hyperlink text and turns a pointer press on the inner TextBlock, or a Space key
 * press, into a navigation request. The target URL is recomputed whenever the editor value or a
 * URL setting changes, and it is shown as a tooltip on the inner TextBlock. A request first raises
 * a bubbling routed event on the editor. If that is unhandled, the same args go to the attached
 * properties object. Only if still unhandled does the request run the bound command and, when
 * AllowAutoNavigate is set, launch the target externally. The command's CanExecute result is
 * cached and kept current through CanExecuteChanged subscriptions that follow logical-tree
 * attachment.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class HyperlinkEditor : BaseEditor {
        /// <summary>
        /// Bubbles, so ancestors of the editor can handle a request after the editor's own
        /// handlers; a handler that sets Handled stops the command and the launch in DoNavigate.
        /// </summary>
        public static readonly RoutedEvent<HyperlinkEditorRequestNavigationEventArgs> RequestNavigationEvent =
            RoutedEvent.Register<HyperlinkEditor, HyperlinkEditorRequestNavigationEventArgs>("RequestNavigation", RoutingStrategies.Bubble);
        /// <summary>
        /// Direct property backed by the command field; setting it goes through SetAndRaise, so
        /// OnPropertyChanged sees the change and hands it to CommandChanged to move the
        /// CanExecuteChanged subscription.
        /// </summary>
        public static readonly DirectProperty<HyperlinkEditor, ICommand> CommandProperty =
            AvaloniaProperty.RegisterDirect<HyperlinkEditor, ICommand>("Command", button => button.Command, (button, command) => button.Command = command);
        public static readonly StyledProperty<object> CommandParameterProperty =
            AvaloniaProperty.Register<HyperlinkEditor, object>("CommandParameter");
        /// <summary>
        /// False by default, so unless enabled a request only raises events and runs the command,
        /// and nothing is launched.
        /// </summary>
        public static readonly StyledProperty<bool> AllowAutoNavigateProperty = 
            AvaloniaProperty.Register<HyperlinkEditor, bool>("AllowAutoNavigate", false);
        public static readonly StyledProperty<string> DisplayMemberProperty = 
            AvaloniaProperty.Register<HyperlinkEditor, string>("DisplayMember");
        public static readonly DirectProperty<HyperlinkEditor, string> HighlightedTextProperty =
            TextEditor.HighlightedTextProperty.AddOwner<HyperlinkEditor>(o => o.HighlightedText, (o, v) => o.HighlightedText = v);
        public static readonly StyledProperty<string> NavigationUrlProperty = 
            AvaloniaProperty.Register<HyperlinkEditor, string>("NavigationUrl");
        public static readonly StyledProperty<string> NavigationUrlFormatProperty = 
            AvaloniaProperty.Register<HyperlinkEditor, string>("NavigationUrlFormat");
        public static readonly StyledProperty<string> NavigationUrlMemberProperty = 
            AvaloniaProperty.Register<HyperlinkEditor, string>("NavigationUrlMember");
        public static readonly StyledProperty<bool> ShowNavigationUrlToolTipProperty =
            AvaloniaProperty.Register<HyperlinkEditor, bool>("ShowNavigationUrlToolTip", true);
        /// <summary>
        /// Text, when non-empty, replaces whatever GetDisplayTextCore would derive from the editor
        /// value.
        /// </summary>
        public static readonly StyledProperty<string> TextProperty = TextBlock.TextProperty.AddOwner<HyperlinkEditor>();
        /// <summary>
        /// Defaults to CharacterEllipsis rather than TextBlock's own default, matching the default
        /// registered on HyperlinkEditorProperties.
        /// </summary>
        public static readonly StyledProperty<TextTrimming> TextTrimmingProperty = TextBlock.TextTrimmingProperty.AddOwner<HyperlinkEditor>(new StyledPropertyMetadata<TextTrimming>(TextTrimming.CharacterEllipsis));
        public static readonly StyledProperty<TextWrapping> TextWrappingProperty = TextBlock.TextWrappingProperty.AddOwner<HyperlinkEditor>();

        /// <summary>
        /// Starts true, which matches a null command; CanExecuteChanged calls
        /// UpdateIsEffectivelyEnabled only when this cached result flips.
        /// </summary>
        private bool _commandCanExecute = true;
        private ICommand command;
        private string highlightedText;
        protected override bool IsActiveMode { get { return true; } }
        /// <summary>
        /// Result of UpdateActualUrl, used as the tooltip content and as the initial NavigationPath
        /// of each request.
        /// </summary>
        internal string ActualNavigationUrl { get; set; }

        /// <summary>
        /// Mirrors SubscribeComponents exactly, so every PointerPressed handler added there is
        /// removed here; if realEditor is not a TextBlock, neither method touches it.
        /// </summary>
        protected override void UnsubscribeComponents() {
            base.UnsubscribeComponents();
            if(realEditor is TextBlock textBlock)
                textBlock.PointerPressed -= OnRealEditorPointerPressed;
        }
        /// <summary>
        /// Pointer navigation only works when the template's real editor is a TextBlock.
        /// </summary>
        protected override void SubscribeComponents() {
            base.SubscribeComponents();
            if(realEditor is TextBlock textBlock)
                textBlock.PointerPressed += OnRealEditorPointerPressed;
        }
        /// <summary>
        /// The inner TextBlock may only exist after templating, so the URL and tooltip are
        /// refreshed here so they reach it.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            UpdateActualUrl();
            UpdateShowNavigationUrlToolTip();
        }
        /// <summary>
        /// Left empty, so nothing is done here when focus arrives.
        /// </summary>
        protected override void FocusEditor(Avalonia.Input.GotFocusEventArgs e) { }

        protected override void OnKeyDown(Avalonia.Input.KeyEventArgs e) {
            // Space navigates before base key handling; the key args are passed on so a command
            // run can mark the key as handled.
            if(e.Key == Avalonia.Input.Key.Space)
                DoNavigate(e);
            base.OnKeyDown(e);
        }
        private void OnRealEditorPointerPressed(object sender, Avalonia.Input.PointerPressedEventArgs e) {
            DoNavigate(e);
        }
        private void DoNavigate(RoutedEventArgs e) {
            // In inactive in-place mode, no event is raised, no command runs and nothing is
            // launched.
            if(this.EditorMode == EditorMode.InplaceInactive) return;
            var args = new HyperlinkEditorRequestNavigationEventArgs(RequestNavigationEvent, this, ActualNavigationUrl);
            RaiseEvent(args);
            // The same args instance is reused, so a handler on the editor that marks it handled
            // keeps the properties object from seeing it, and handlers on either side can rewrite
            // NavigationPath.
            if(!args.Handled && editorProperties is HyperlinkEditorProperties properties)
                properties.RaiseRequestNavigation(args);
            if(args.Handled) return;
            // If the pointer or key event was already handled, the command is skipped, but
            // auto-navigation below still runs.
            if(!e.Handled) {
                // A null command or a CanExecute of false both skip execution; exceptions from
                // Execute go through the shared exception helper instead of propagating from the
                // input handler.
                if(Command?.CanExecute(CommandParameter)??false) {
                    ExceptionHelper.Default.RunWithExceptionHandling(this, () => {
                        Command.Execute(CommandParameter);
                    });
                    e.Handled = true;
                }
            }
            if(AllowAutoNavigate)
                ExternalProcessHelper.Launch(args.NavigationPath);
        }
        
        /// <summary>
        /// Precedence: non-empty Text wins; otherwise a non-empty DisplayMember reads that property
        /// from the source value; otherwise the source value itself is used. For example, with Text
        /// empty and DisplayMember "Name", the source's Name value is handed to the base
        /// formatting.
        /// </summary>
        protected override string GetDisplayTextCore(object sourceValue) {
            var value = string.IsNullOrEmpty(Text)
                ? string.IsNullOrEmpty(DisplayMember)
                    ? sourceValue
                    : BaseEditorReflectionHelper.GetPropertyValue(sourceValue, DisplayMember)
                : Text;
            return base.GetDisplayTextCore(value);
        }
        /// <summary>
        /// Pushes the base-computed DisplayText into the inner TextBlock, which has no binding to
        /// it.
        /// </summary>
        protected override void UpdateDisplayText() {
            base.UpdateDisplayText();
            if(realEditor is TextBlock textBlock)
                textBlock.Text = DisplayText;
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // An editor value change refreshes both the text and the URL, since both are derived
            // from it; each branch returns once its property is handled.
            if(change.Property == EditorValueProperty) {
                UpdateDisplayText();
                UpdateActualUrl();
                UpdateShowNavigationUrlToolTip();
                return;
            }
            if(change.Property == TextProperty || change.Property == DisplayMemberProperty) {
                UpdateDisplayText();
                return;
            }
            if(change.Property == NavigationUrlProperty || change.Property == NavigationUrlMemberProperty || change.Property == NavigationUrlFormatProperty) {
                UpdateActualUrl();
                UpdateShowNavigationUrlToolTip();
                return;
            }
            if(change.Property == CommandProperty) {
                CommandChanged(change);
                return;
            }
            if(change.Property == CommandParameterProperty) {
                CommandParameterChanged(change);
                return;
            }
            if(change.Property == ShowNavigationUrlToolTipProperty)
                UpdateShowNavigationUrlToolTip();
        }
        private void UpdateActualUrl() {
            if(!string.IsNullOrEmpty(NavigationUrl)) {
                ActualNavigationUrl = NavigationUrl;
                return;
            }
            var value = string.IsNullOrEmpty(NavigationUrlMember) ?  EditorValue : BaseEditorReflectionHelper.GetPropertyValue(EditorValue, NavigationUrlMember);
            try {
                var format = DisplayTextHelper.GetDisplayFormat(NavigationUrlFormat);
                ActualNavigationUrl = string.IsNullOrEmpty(format) ? value?.ToString() : string.Format(format, value);
            }
            catch(FormatException) {
                ActualNavigationUrl = string.Empty;
            }
        }
        private void UpdateShowNavigationUrlToolTip() {
            if(realEditor is TextBlock textBlock) {
                // A new ToolTip is built on each call, so its content follows the latest
                // ActualNavigationUrl; passing null removes the tip.
                ToolTip.SetTip(textBlock, ShowNavigationUrlToolTip? new ToolTip() { Content = ActualNavigationUrl } : null);
            }

        }
        /// <summary>
        /// Subscribes only while attached, and re-evaluates at once because CanExecute may have
        /// changed while the editor was detached.
        /// </summary>
        protected override void OnAttachedToLogicalTree(Avalonia.LogicalTree.LogicalTreeAttachmentEventArgs e) {
            base.OnAttachedToLogicalTree(e);
            if(Command != null) {
                Command.CanExecuteChanged += CanExecuteChanged;
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Drops the subscription so the command's event no longer references a detached editor.
        /// </summary>
        protected override void OnDetachedFromLogicalTree(Avalonia.LogicalTree.LogicalTreeAttachmentEventArgs e) {
            base.OnDetachedFromLogicalTree(e);
            if(Command != null)
                Command.CanExecuteChanged -= CanExecuteChanged;
        }
        /// <summary>
        /// Moves the subscription only while attached, since attachment subscribes to whatever
        /// command is current; the cached CanExecute is re-evaluated either way.
        /// </summary>
        private static void CommandChanged(AvaloniaPropertyChangedEventArgs e) {
            var hyperlinkEditor = e.Sender as HyperlinkEditor;
            if(hyperlinkEditor != null) {
                if(((Avalonia.LogicalTree.ILogical)hyperlinkEditor).IsAttachedToLogicalTree) {
                    var oldCommand = e.OldValue as ICommand;
                    if(oldCommand != null)
                        oldCommand.CanExecuteChanged -= hyperlinkEditor.CanExecuteChanged;
                    var newCommand = e.NewValue as ICommand;
                    if(newCommand != null)
                        newCommand.CanExecuteChanged += hyperlinkEditor.CanExecuteChanged;
                }
                hyperlinkEditor.CanExecuteChanged(hyperlinkEditor, EventArgs.Empty);
            }
        }
        /// <summary>
        /// CanExecute takes the parameter, so a new parameter can change the cached result.
        /// </summary>
        private static void CommandParameterChanged(AvaloniaPropertyChangedEventArgs e) {
            var hyperlinkEditor = e.Sender as HyperlinkEditor;
            if(hyperlinkEditor != null)
                hyperlinkEditor.CanExecuteChanged(hyperlinkEditor, EventArgs.Empty);
        }
        private void CanExecuteChanged(object sender, EventArgs e) {
            // A null command counts as executable, so an editor without a command is not disabled.
            var canExecute = Command == null || Command.CanExecute(CommandParameter);
            if(canExecute != _commandCanExecute) {
                _commandCanExecute = canExecute;
                this.UpdateIsEffectivelyEnabled();
            }
        }
        public ICommand Command { get { return command; } set { SetAndRaise(CommandProperty, ref command, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }
        public event EventHandler<HyperlinkEditorRequestNavigationEventArgs> RequestNavigation {
            add { AddHandler(RequestNavigationEvent, value); }
            remove { RemoveHandler(RequestNavigationEvent, value); }
        }
        public bool AllowAutoNavigate { get { return GetValue(AllowAutoNavigateProperty); } set { SetValue(AllowAutoNavigateProperty, value); } }
        public string DisplayMember { get { return GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        [Browsable(false)]
        public string HighlightedText { get { return highlightedText; } internal set { SetAndRaise(HighlightedTextProperty, ref highlightedText, value); } }
        public string NavigationUrl { get { return GetValue(NavigationUrlProperty); } set { SetValue(NavigationUrlProperty, value); } }
        public string NavigationUrlFormat { get { return GetValue(NavigationUrlFormatProperty); } set { SetValue(NavigationUrlFormatProperty, value); } }
        public string NavigationUrlMember { get { return GetValue(NavigationUrlMemberProperty); } set { SetValue(NavigationUrlMemberProperty, value); } }
        public bool ShowNavigationUrlToolTip { get { return GetValue(ShowNavigationUrlToolTipProperty); } set { SetValue(ShowNavigationUrlToolTipProperty, value); } }
        public string Text { get { return GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public TextTrimming TextTrimming { get { return GetValue(TextTrimmingProperty); } set { SetValue(TextTrimmingProperty, value); } }
        public TextWrapping TextWrapping { get { return GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
    }

    /// <summary>
    /// NavigationPath is settable, so RequestNavigation handlers can rewrite the target before the
    /// launch.
    /// </summary>
    public class HyperlinkEditorRequestNavigationEventArgs : RoutedEventArgs {
        public string NavigationPath { get; set; }
        public HyperlinkEditorRequestNavigationEventArgs(RoutedEvent routedEvent, Interactive source, string navigationPath) 
            : base(routedEvent, source) {
            NavigationPath = navigationPath;
        }
    }
}
