/*
 * Holds the drop position and vertical content alignment as styled properties for its template to
 * bind or style against. It has no logic of its own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class DropIndicatorControl : TemplatedControl {
        public static readonly StyledProperty<DropPosition> DropPositionProperty =
            AvaloniaProperty.Register<DropIndicatorControl, DropPosition>(nameof(DropPosition));

        /// <summary>
        /// AddOwner reuses ContentControl's property instead of registering a new one, so this
        /// control shares that property's default and metadata.
        /// </summary>
        public static readonly StyledProperty<VerticalAlignment> VerticalContentAlignmentProperty =
            ContentControl.VerticalContentAlignmentProperty.AddOwner<DropIndicatorControl>();

        public DropPosition DropPosition {
            get => GetValue(DropPositionProperty);
            set => SetValue(DropPositionProperty, value);
        }

        public VerticalAlignment VerticalContentAlignment {
            get => GetValue(VerticalContentAlignmentProperty);
            set => SetValue(VerticalContentAlignmentProperty, value);
        }
    }
}
