/*
 * Describes one dialog button for binding: its caption, the command it runs with a parameter,
 * style classes, default and cancel flags, dock side, ordering index and button type. Factory
 * methods build the standard OK, Apply, Cancel and Close buttons from localized resource captions,
 * and also build custom buttons. Every factory gives the button the "DialogLayoutItem" class plus
 * a role class. The constructor writes straight to the fields, so no change notifications are
 * raised while the button is built. Afterwards only the mutable properties notify, while Dock,
 * Index and ButtonType stay fixed.
 */
using Avalonia.Controls;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using Zenlavo.AvaloniaUI.Controls.Services.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls.Services {
    public class DialogButtonViewModel : ViewModelBase {
        /// <summary>
        /// OK is the only factory that marks a button as default, and its "accent" class styles it
        /// apart from the other buttons.
        /// </summary>
        public static DialogButtonViewModel CreateOk(ICommand command, object? commandParameter = null) =>
            new DialogButtonViewModel(Resources.DialogService.btnOK_Text, command, commandParameter, "DialogLayoutItem accent OK", true);
        public static DialogButtonViewModel CreateOk(ICommand command, string content, object? commandParameter = null) =>
            new DialogButtonViewModel(content, command, commandParameter, "DialogLayoutItem accent OK", true);

        public static DialogButtonViewModel CreateApply(ICommand command, object? commandParameter = null) =>
            new DialogButtonViewModel(Resources.DialogService.btnApply_Text, command, commandParameter, "DialogLayoutItem Apply");

        /// <summary>
        /// Cancel and Close differ only in caption: both carry the "Cancel" class and set the
        /// cancel flag.
        /// </summary>
        public static DialogButtonViewModel CreateCancel(ICommand command, object? commandParameter = null) =>
            new DialogButtonViewModel(Resources.DialogService.btnCancel_Text, command, commandParameter, "DialogLayoutItem Cancel", false, true);
        public static DialogButtonViewModel CreateClose(ICommand command, object? commandParameter = null) =>
    new DialogButtonViewModel(Resources.DialogService.btnClose_Text, command, commandParameter, "DialogLayoutItem Cancel", false, true);

        /// <summary>
        /// Extra classes are appended after a space, so classes "Danger" gives "DialogLayoutItem
        /// Danger", and null or empty gives just "DialogLayoutItem"; custom buttons are neither
        /// default nor cancel.
        /// </summary>
        public static DialogButtonViewModel CreateCustom(ICommand command, string content, object? commandParameter = null, DockType dockType = DockType.Right, int? index = null, string? classes = null) =>
            new DialogButtonViewModel(content, command, commandParameter, "DialogLayoutItem" + (string.IsNullOrEmpty(classes) ? "" : " " + classes), false, false, dockType, index);

        [ObservableProperty]
        string caption;
        [ObservableProperty]
        ICommand command;
        [ObservableProperty]
        object commandParameter;
        [ObservableProperty]
        bool? isDefault;
        [ObservableProperty]
        bool? isCancel;
        [ObservableProperty]
        string classes;

        /// <summary>
        /// Fixed at construction; the parameterless constructor leaves it at Right and leaves Index
        /// at null.
        /// </summary>
        public DockType Dock { get; } = DockType.Right;

        public DialogButtonViewModel() { }
        public DialogButtonViewModel(string caption, ICommand command, object? commandParameter, string classes, bool isDefault = false, bool isCancel = false, DockType dockType = DockType.Right, int? index = null, DialogButtonType buttonType = DialogButtonType.Button) {
            this.caption = caption;
            this.command = command;
            this.commandParameter = commandParameter;
            this.classes = classes;
            this.isDefault = isDefault;
            this.isCancel = isCancel;
            Index = index;
            Dock = dockType;
            ButtonType = buttonType;
        }

        public int? Index { get; }
        public DialogButtonType ButtonType { get; }

        [ExcludeFromCodeCoverage]
        public string Caption {
            get {
                return caption;
            }
            set {
                if (caption != value) {
                    caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public ICommand Command {
            get {
                return command;
            }
            set {
                if (!System.Object.ReferenceEquals(command, value)) {
                    command = value;
                    OnPropertyChanged("Command");
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public object CommandParameter {
            get {
                return commandParameter;
            }
            set {
                // Both sides are typed object, so this is a reference comparison: a new boxed copy
                // of an equal value still counts as a change and raises the notification.
                if (commandParameter != value) {
                    commandParameter = value;
                    OnPropertyChanged("CommandParameter");
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public bool? IsDefault {
            get {
                return isDefault;
            }
            set {
                // The nullable comparer treats null, false and true as three distinct values, so
                // moving from null to false notifies.
                if (!System.Collections.Generic.EqualityComparer<bool?>.Default.Equals(isDefault, value)) {
                    isDefault = value;
                    OnPropertyChanged("IsDefault");
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public bool? IsCancel {
            get {
                return isCancel;
            }
            set {
                if (!System.Collections.Generic.EqualityComparer<bool?>.Default.Equals(isCancel, value)) {
                    isCancel = value;
                    OnPropertyChanged("IsCancel");
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public string Classes {
            get {
                return classes;
            }
            set {
                if (classes != value) {
                    classes = value;
                    OnPropertyChanged("Classes");
                }
            }
        }
    }
}
