/*
 * View model for a dialog that asks for a new toolbar name. OkCommand checks the name and either
 * sets NameValidationInfo or raises RequestOk, while CancelCommand only raises RequestCancel.
 * Whoever subscribes to these two events decides what accepting or dismissing the dialog does.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.Skia;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.Editors;
using SkiaSharp;
using System;
using System.Reactive;
using System.Reactive.Disposables;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
    public partial class AddNewToolbarViewModel : ObservableObject {
        /// <summary>
        /// Every change of the name re-raises OkCommand's CanExecuteChanged, so anything bound to
        /// the command re-queries it.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(OkCommand))]
        string toolbarName;
        [RelayCommand]
        public void Ok() {
            // Both null and "" fail; a name of only spaces passes. On failure neither event is
            // raised.
            if(string.IsNullOrEmpty(ToolbarName)) {
                NameValidationInfo = new ValidationInfo(Resources.ToolbarNameValidationText);
                return;
            }
            // The old message is cleared before raising RequestOk, so an earlier error does not
            // stay visible once a valid name is accepted.
            NameValidationInfo = null;
            RequestOk?.Invoke();
        }
        [RelayCommand]
        public void Cancel() {
            RequestCancel?.Invoke();
        }

        [ObservableProperty]
        ValidationInfo nameValidationInfo;
        /// <summary>
        /// With no subscriber these are null, and Ok and Cancel then do nothing beyond validation.
        /// </summary>
        public event Action RequestOk, RequestCancel;
    }
}
