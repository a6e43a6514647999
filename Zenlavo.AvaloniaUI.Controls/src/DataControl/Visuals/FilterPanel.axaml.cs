/*
 * Templated filter panel that exposes two bindable properties: whether the filter is enabled and
 * the filter text. It also has a close action that raises RequestClose for whatever hosts the
 * panel.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using System;
using CommunityToolkit.Mvvm.Input;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public partial class FilterPanel : TemplatedControl {
        /// <summary>
        /// Binds two-way by default and has true as its unset value.
        /// </summary>
        public static readonly DirectProperty<FilterPanel, bool> IsFilterEnabledProperty = 
            AvaloniaProperty.RegisterDirect<FilterPanel, bool>(nameof(IsFilterEnabled), o => o.IsFilterEnabled, (o, v) => o.IsFilterEnabled = v, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay, unsetValue: true);
        public static readonly DirectProperty<FilterPanel, string> FilterStringProperty = 
            AvaloniaProperty.RegisterDirect<FilterPanel, string>(nameof(FilterString), o => o.FilterString, (o, v) => o.FilterString = v);

        bool isFilterEnabled;
        string filterString;

        public bool IsFilterEnabled {
            get { return isFilterEnabled; }
            set { SetAndRaise(IsFilterEnabledProperty, ref isFilterEnabled, value); }
        }
        public string FilterString {
            get { return filterString; }
            set { SetAndRaise(FilterStringProperty, ref filterString, value); }
        }


        /// <summary>
        /// Carries no arguments, and with no subscriber a close does nothing.
        /// </summary>
        public event Action? RequestClose;

        /// <summary>
        /// The toolkit's source generator turns this method into a CloseClickCommand property,
        /// which is why the class is partial.
        /// </summary>
        [RelayCommand]
        public void CloseClick() {
            RequestClose?.Invoke();
        }
    }
}
