/*
 * Templated control that exposes its checked state to styles by copying IsChecked into the
 * :checked pseudo-class each time it changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemGlyphDecorator : TemplatedControl {
        private bool isChecked;

        public bool IsChecked {
            get => isChecked;
            set => this.SetAndRaise(IsCheckedProperty, ref isChecked, value);
        }

        public static readonly DirectProperty<ToolbarItemGlyphDecorator, bool> IsCheckedProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemGlyphDecorator, bool>(nameof(IsChecked), o => o.IsChecked,
                (o, v) => o.IsChecked = v);

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == IsCheckedProperty)
                OnIsCheckedChanged();
        }

        /// <summary>
        /// Runs only on a change, so a control that is never checked never gets :checked, which
        /// matches the field's default of false.
        /// </summary>
        void OnIsCheckedChanged() {
            PseudoClasses.Set(":checked", IsChecked);
        }
    }
}
