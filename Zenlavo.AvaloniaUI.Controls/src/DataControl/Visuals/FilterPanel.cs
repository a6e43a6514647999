/*
 * A templated filter panel exposing FilterString and IsFilterEnabled for binding. IsFilterEnabled
 * defaults to two-way binding, with true as its unset value. CloseClickCommand is created on first
 * access and wraps CloseClick, which raises RequestClose and does nothing when no handler is
 * attached.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls.Primitives;
using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    public class FilterPanel : TemplatedControl
    {
        public static readonly DirectProperty<FilterPanel, bool> IsFilterEnabledProperty
            = AvaloniaProperty.RegisterDirect<FilterPanel, bool>(nameof(IsFilterEnabled),
                o => o.IsFilterEnabled, (o, v) => o.IsFilterEnabled = v, unsetValue: true, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

        public static readonly DirectProperty<FilterPanel, string> FilterStringProperty
            = AvaloniaProperty.RegisterDirect<FilterPanel, string>(nameof(FilterString),
                o => o.FilterString, (o, v) => o.FilterString = v);

        public event Action RequestClose;

        public bool IsFilterEnabled {
            get => isFilterEnabled;
            set => SetAndRaise(IsFilterEnabledProperty, ref isFilterEnabled, value);
        }
        public string FilterString {
            get => filterString;
            set => SetAndRaise(FilterStringProperty, ref filterString, value);
        }
        [DelegateCommand]
        public void CloseClick() {
            RequestClose?.Invoke();
        }
        [ExcludeFromCodeCoverage]
        public IDelegateCommand CloseClickCommand => closeClickCommand ??= new DelegateCommand(CloseClick);

        bool isFilterEnabled;
        string? filterString;
        IDelegateCommand? closeClickCommand;
    }
}
