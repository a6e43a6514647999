/*
 * A RadioButton whose :pointerover pseudo-class follows IsOwnerPointerOver instead of only the
 * pointer over the button itself. SetAndRaise raises a change only when the value differs.
 * OnPropertyChanged mirrors the new value into the pseudo-class, so pointer-over styles react.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarRadioButton : RadioButton {
        public static readonly DirectProperty<ToolbarRadioButton, bool> IsOwnerPointerOverProperty
            = AvaloniaProperty.RegisterDirect<ToolbarRadioButton, bool>("IsOwnerPointerOver",
                o => o.IsOwnerPointerOver,
                (o, v) => o.IsOwnerPointerOver = v);
        private bool isOwnerPointerOver;
        public bool IsOwnerPointerOver {
            get { return isOwnerPointerOver; }
            set { SetAndRaise(IsOwnerPointerOverProperty, ref isOwnerPointerOver, value); }
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == IsOwnerPointerOverProperty) {
                PseudoClasses.Set(":pointerover", change.GetNewValue<bool>());
            }
        }
    }
}
