/*
 * Defines an attached boolean IsExpanded for scrollbar Thumb elements, false by default, with
 * static accessors that read and write it on a given thumb.
 */
using Avalonia;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls {
    public class ScrollbarHelper : AvaloniaObject {
        public static readonly AttachedProperty<bool> IsExpandedProperty =
            AvaloniaProperty.RegisterAttached<ScrollbarHelper, Thumb, bool>("IsExpanded", false);

        public static void SetIsExpanded(Thumb thumb, bool value) {
            thumb.SetValue(IsExpandedProperty, value);
        }
        public static bool GetIsExpanded(Thumb thumb) {
            return thumb.GetValue(IsExpandedProperty);
        }
    }
}
