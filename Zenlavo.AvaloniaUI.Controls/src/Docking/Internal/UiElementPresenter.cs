/*
 * Holds one control in Child and makes it this control's visual child only while the presenter is
 * in the visual tree. Attaching adds the current Child, detaching removes it, and a Child change
 * swaps the old value for the new one only while attached. Child changes also trigger a new
 * measure pass.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class UiElementPresenter : Control {
        public static readonly StyledProperty<Control?> ChildProperty = Decorator.ChildProperty.AddOwner<UiElementPresenter>();

        static UiElementPresenter() {
            ChildProperty.Changed.AddClassHandler<UiElementPresenter>((x, e) => {
                x.OnChildChanged(e.OldValue, e.NewValue);
            });
            AffectsMeasure<UiElementPresenter>(ChildProperty);
        }

        public Control? Child {
            get => GetValue(ChildProperty);
            set => SetValue(ChildProperty, value);
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            AddToVisualTree(Child);
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnDetachedFromVisualTree(e);
            RemoveFromVisualTree(Child);
        }

        void OnChildChanged(object? oldValue, object? newValue) {
            // While detached, skip the swap: OnAttachedToVisualTree adds whatever Child is current
            // at that point, so adding it here would add it twice.
            if(!this.IsAttachedToVisualTree())
                return;
            RemoveFromVisualTree(oldValue);
            AddToVisualTree(newValue);
        }

        void AddToVisualTree(object? child) {
            // Null and non-Visual values are ignored.
            if(child is Visual visual) {
                VisualChildren.Add(visual);
            }
        }

        void RemoveFromVisualTree(object? child) {
            if(child is Visual visual) {
                VisualChildren.Remove(visual);
            }
        }
    }
}
