/*
 * A CheckBox that takes its :pointerover pseudo-class from IsOwnerPointerOver, which can be set
 * from outside. SetAndRaise raises a change only when the value differs. OnPropertyChanged then
 * copies the new value into the pseudo-class, so pointer-over styles follow that property.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarCheckBox : CheckBox {
        public static readonly DirectProperty<ToolbarCheckBox, bool> IsOwnerPointerOverProperty
            = AvaloniaProperty.RegisterDirect<ToolbarCheckBox, bool>("IsOwnerPointerOver",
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
