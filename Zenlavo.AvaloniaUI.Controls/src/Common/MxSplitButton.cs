/*
 * A templated button with two parts. The primary part raises a bubbling Click event and then runs
 * the bound command. A toggle part and keyboard shortcuts open and close an attached IPopup. The
 * toggle's IsChecked, the IsPopupOpen property and the popup's Opened and Closed events all lead
 * into TryChangePopupState, which acts on the popup and then writes the popup's actual state back
 * to the toggle and to IsPopupOpen. The secondary, warning and accent classes on this control are
 * mirrored onto both template buttons. The command's CanExecute result feeds IsEnabledCore.
 */
namespace Zenlavo.AvaloniaUI.Controls.Common {
    using Avalonia;
    using Avalonia.Collections;
    using Avalonia.Controls;
    using Avalonia.Controls.Metadata;
    using Avalonia.Controls.Primitives;
    using Avalonia.Input;
    using Avalonia.Interactivity;
    using Avalonia.LogicalTree;
    using Avalonia.Threading;
    using Zenlavo.AvaloniaUI.Controls.Bars;
    using Zenlavo.AvaloniaUI.Controls.Utils;
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Every use of either part checks for null first, so a template that lacks a part only loses
    /// that part's behavior.
    /// </summary>
    [TemplatePart("PART_PrimaryButton", typeof(Button))]
    [TemplatePart("PART_PopupOpenButton", typeof(ToggleButton))]
    public class MxSplitButton : ContentControl, ICommandSource {
        /// <summary>
        /// A new value goes through OnPropertyChanged to OnDropDownControlChanged, which moves the
        /// Opened and Closed handlers and the popup's parent from the old popup to the new one.
        /// </summary>
        public static readonly DirectProperty<MxSplitButton, IPopup> DropDownControlProperty =
            AvaloniaProperty.RegisterDirect<MxSplitButton, IPopup>(nameof(DropDownControl), o => o.DropDownControl, (o, value) => o.DropDownControl = value);

        /// <summary>
        /// Setting this opens or closes the popup. TryChangePopupState then assigns it again, and
        /// SetAndRaise raises nothing when the value is unchanged, so the loop stops there.
        /// </summary>
        public static readonly DirectProperty<MxSplitButton, bool> IsPopupOpenProperty =
            AvaloniaProperty.RegisterDirect<MxSplitButton, bool>(nameof(IsPopupOpen), o => o.IsPopupOpen, (o, v) => o.IsPopupOpen = v, false);

        public static readonly StyledProperty<ICommand> CommandProperty = Button.CommandProperty.AddOwner<MxSplitButton>();
        public static readonly StyledProperty<object> CommandParameterProperty = Button.CommandParameterProperty.AddOwner<MxSplitButton>();

        /// <summary>
        /// Raised before the command runs. A handler that sets Handled stops the command from
        /// executing.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> ClickEvent =
            RoutedEvent.Register<MxSplitButton, RoutedEventArgs>(nameof(Click), RoutingStrategies.Bubble);

        /// <summary>
        /// Only these three appearance class names are copied to the child buttons.
        /// </summary>
        protected const string secondaryAppearanceClass = "secondary";
        protected const string warningAppearanceClass = "warning";
        protected const string accentAppearanceClass = "accent";
        protected const string pressedPseudoClass = ":pressed";

        internal Button primaryButton;
        internal ToggleButton popupOpenButton;
        IPopup dropDownControl;
        bool isPopupOpen;
        /// <summary>
        /// True between a Space or Enter key-down and the matching key-up. It drives the primary
        /// button's :pressed pseudo-class.
        /// </summary>
        bool isKeyboardPressed;
        /// <summary>
        /// While false, Command changes do not touch CanExecuteChanged subscriptions, because
        /// OnAttachedToLogicalTree subscribes the current command on attach.
        /// </summary>
        bool isAttachedToLogicalTree;
        /// <summary>
        /// Starts true, so the control stays enabled until a command reports that it cannot
        /// execute.
        /// </summary>
        bool commandCanExecute = true;

        public IPopup DropDownControl { get => dropDownControl; set => SetAndRaise(DropDownControlProperty, ref dropDownControl, value); }
        public bool IsPopupOpen { get => isPopupOpen; set => SetAndRaise(IsPopupOpenProperty, ref isPopupOpen, value); }

        public MxSplitButton() {
            // Any change to Classes reapplies the mirrored classes. Before a template is applied
            // both buttons are null, and the update returns early.
            Classes.CollectionChanged += (s, e) => {
                UpdateChildButtonClasses(primaryButton);
                UpdateChildButtonClasses(popupOpenButton);
            };
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // The :no-shadow pseudo-class is set when the platform cannot render transparency.
            PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
        }
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // Handlers are removed from the previous template's parts before new ones are looked
            // up, so discarded buttons do not keep calling back. The new buttons then receive the
            // mirrored classes.
            UnsubscribeComponents();
            FindComponents(e);
            SubscribeComponents();
            UpdateChildButtonClasses(primaryButton);
            UpdateChildButtonClasses(popupOpenButton);
        }
        void UnsubscribeComponents() {
            if(primaryButton != null) {
                primaryButton.Click -= OnPrimaryButtonClick;
            }
            if(popupOpenButton != null) {
                popupOpenButton.Click -= OnPopupOpenButtonClick;
                popupOpenButton.PropertyChanged -= OnComponentPropertyChanged;
            }
            primaryButton = null;
            popupOpenButton = null;
        }
        void FindComponents(TemplateAppliedEventArgs e) {
            primaryButton = e.NameScope.Find<Button>("PART_PrimaryButton");
            popupOpenButton = e.NameScope.Find<ToggleButton>("PART_PopupOpenButton");
        }
        void SubscribeComponents() {
            if(primaryButton != null) {
                primaryButton.Click += OnPrimaryButtonClick;
            }
            if(popupOpenButton != null) {
                popupOpenButton.Click += OnPopupOpenButtonClick;
                popupOpenButton.PropertyChanged += OnComponentPropertyChanged;
            }
        }

        void OnComponentPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if(e.Property == ToggleButton.IsCheckedProperty && popupOpenButton != null) {
                // A null (indeterminate) IsChecked is ignored.
                if(popupOpenButton.IsChecked.HasValue) {
                    TryChangePopupState(popupOpenButton.IsChecked.Value);
                }
            }
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);

            if(change.Property == CommandProperty) {
                var oldCommand = change.GetOldValue<ICommand>();
                var newCommand = change.GetNewValue<ICommand>();

                // Subscriptions move only while attached. Either way, the next call re-evaluates
                // CanExecute, and that call returns early when the control is detached.
                if(isAttachedToLogicalTree) {
                    if(oldCommand != null)
                        oldCommand.CanExecuteChanged -= CanExecuteChanged;

                    if(newCommand != null)
                        newCommand.CanExecuteChanged += CanExecuteChanged;
                }
                CanExecuteChanged(newCommand, CommandParameter);
            } else if(change.Property == CommandParameterProperty && IsLoaded) {
                CanExecuteChanged(Command, change.NewValue);
            } else if(change.Property == IsPopupOpenProperty) {
                TryChangePopupState(IsPopupOpen);
            } else if(change.Property == MxSplitButton.DropDownControlProperty) {
                OnDropDownControlChanged(change.GetOldValue<IPopup>(), change.GetNewValue<IPopup>());
            }
        }
        void OnDropDownControlChanged(IPopup oldValue, IPopup newValue) {
            if(oldValue != null) {
                IPopup oldPopup = oldValue;
                oldPopup.Opened -= OnPopupOpened;
                oldPopup.Closed -= OnPopupClosed;
                // The popup is re-parented to this control so that it belongs to the split button
                // rather than to its old owner.
                oldPopup.Popup?.SetParent(null);
            }
            if(newValue != null) {
                IPopup newPopup = newValue;
                newPopup.Popup?.SetParent(this);
                newPopup.Opened += OnPopupOpened;
                newPopup.Closed += OnPopupClosed;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            var Key = e.Key;
            // Key-down only shows the pressed look. The click itself happens on key-up.
            if(IsKeyCauseCommandExecute(Key, this)) {
                isKeyboardPressed = true;
                UpdateChildButtonPseudoClass(primaryButton, pressedPseudoClass, isKeyboardPressed);
            } else if(DropDownControl?.IsPopupOpen == false && IsKeyCausePopupOpen(Key, e.KeyModifiers)) {
                TryChangePopupState(true);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        protected override void OnKeyUp(KeyEventArgs e) {
            if(IsKeyCauseCommandExecute(e.Key, this)) {
                isKeyboardPressed = false;
                UpdateChildButtonPseudoClass(primaryButton, pressedPseudoClass, isKeyboardPressed);
                // The click path runs with null args because there is no child-button event to
                // mark handled.
                if(IsEffectivelyEnabled) {
                    OnPrimaryButtonClickCore(null);
                    e.Handled = true;
                }
            }
            base.OnKeyUp(e);
        }
        void TryChangePopupState(bool newState) {
            // A null popup fails both comparisons, so nothing is opened or closed. PlacementTarget
            // is reset to this control on every open.
            if(newState && DropDownControl?.IsPopupOpen == false) {
                DropDownControl.PlacementTarget = this;
                DropDownControl.OpenPopup();
            } else if(!newState && DropDownControl?.IsPopupOpen == true) {
                DropDownControl.ClosePopup();
            }
            // The popup's real state is written back. For example, checking the toggle with no
            // popup sets IsChecked back to false.
            if(DropDownControl == null) {
                UpdatePopupOpenButtonState(false);
            } else {
                UpdatePopupOpenButtonState(DropDownControl.IsPopupOpen);
                IsPopupOpen = DropDownControl.IsPopupOpen;
            }
        }
        void UpdatePopupOpenButtonState(bool newState) {
            if(popupOpenButton != null) {
                popupOpenButton.IsChecked = newState;
            }
        }

        void OnPopupClosed(object sender, EventArgs e) {
            // The close sync is posted and runs on a later dispatcher pass, while the open sync
            // runs immediately inside the event.
            Dispatcher.UIThread.Post(() => TryChangePopupState(false));
        }
        void OnPopupOpened(object sender, EventArgs e) {
            TryChangePopupState(true);
        }
        static bool IsKeyCausePopupOpen(Key key, KeyModifiers modifiers) {
            return (key == Key.Down && modifiers == KeyModifiers.Alt) || 
                (key == Key.F4 && modifiers == KeyModifiers.None);
        }
        static bool IsKeyCauseCommandExecute(Key key, Control control) {
            // Space counts whether or not the control itself has focus, but Enter counts only when
            // this control is focused.
            return (control.IsFocused && (key == Key.Enter)) || key == Key.Space;
        }

        void UpdateChildButtonClasses(Button button) {
            if(button == null)
                return;

            UpdateButtonClass(button, secondaryAppearanceClass);
            UpdateButtonClass(button, warningAppearanceClass);
            UpdateButtonClass(button, accentAppearanceClass);
        }
        void UpdateButtonClass(Button button, String className) {
            // Adding "accent" to this control adds it to the child button. Removing it removes it
            // there too. Other class names on the child are left alone.
            if(Classes.Contains(className)) {
                button.Classes.Add(className);
            } else {
                button.Classes.Remove(className);
            }
        }
        /// <summary>
        /// Names starting with ':' are pseudo-classes, so they are set through IPseudoClasses
        /// instead of being added to the class list.
        /// </summary>
        void UpdateChildButtonPseudoClass(Button button, String className, bool classValue) {
            if(button != null) {
                ((IPseudoClasses)button.Classes).Set(className, classValue);
            }
        }

        /// <summary>
        /// After commandCanExecute changes, UpdateIsEffectivelyEnabled recomputes the enabled state
        /// through this property.
        /// </summary>
        protected override bool IsEnabledCore => base.IsEnabledCore && commandCanExecute;

        protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
            base.OnAttachedToLogicalTree(e);
            // On attach the control subscribes and immediately re-evaluates CanExecute, which may
            // disable it at once. This call resolves to the object/EventArgs overload, which reads
            // the current Command and CommandParameter.
            if(Command != null) {
                this.Command.CanExecuteChanged += CanExecuteChanged;
                CanExecuteChanged(this, EventArgs.Empty);
            }
            isAttachedToLogicalTree = true;
        }
        protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e) {
            base.OnDetachedFromLogicalTree(e);
            if(Command != null) {
                Command.CanExecuteChanged -= CanExecuteChanged;
            }
            isAttachedToLogicalTree = false;
        }

        void OnPrimaryButtonClick(object sender, RoutedEventArgs e) {
            // The template button's Click is stopped here, and this control raises its own
            // ClickEvent in its place.
            e.Handled = true;
            OnPrimaryButtonClickCore(e);
        }
        void OnPrimaryButtonClickCore(RoutedEventArgs e) {
            var command = Command;
            var parameter = CommandParameter;

            // Click handlers run first. The command then runs only if no handler set Handled and
            // CanExecute is still true for the parameter captured at the start.
            RoutedEventArgs clickEvent = new RoutedEventArgs(ClickEvent);
            RaiseEvent(clickEvent);
            if(!clickEvent.Handled && command?.CanExecute(parameter) == true)
            {
                command.Execute(parameter);
                clickEvent.Handled = true;
            }
        }
        void OnPopupOpenButtonClick(object sender, RoutedEventArgs e) {
            // Opening and closing come from the IsChecked change, so the toggle's Click is only
            // stopped from bubbling.
            e.Handled = true;
        }

        /// <summary>
        /// Explicit interface calls use the same re-evaluation as the private handler.
        /// </summary>
        void ICommandSource.CanExecuteChanged(object sender, EventArgs e) {
            CanExecuteChanged(sender, e);
        }

        void CanExecuteChanged(object sender, EventArgs e) {
            var command = Command;
            var parameter = CommandParameter;
            CanExecuteChanged(command, parameter);
        }
        void CanExecuteChanged(ICommand command, object parameter) {
            // Nothing happens while detached. A null command counts as executable, so the control
            // stays enabled.
            if(!((ILogical)this).IsAttachedToLogicalTree)
                return;

            var canExecute = command == null || command.CanExecute(parameter);

            // UpdateIsEffectivelyEnabled is called only when the result actually changes.
            if(canExecute != commandCanExecute) {
                commandCanExecute = canExecute;
                UpdateIsEffectivelyEnabled();
            }
        }

        /// <summary>
        /// The CLR event wraps the routed ClickEvent, so handlers added here also see Click events
        /// that bubble from the keyboard path.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Click { add => AddHandler(ClickEvent, value); remove => RemoveHandler(ClickEvent, value); }

        public ICommand Command {
            get => GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
    }
}
