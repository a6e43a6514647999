/*
 * A tab strip item that takes its Placement from its owning MxTabStrip and mirrors it as a
 * :horizontal or :vertical pseudo-class for styling.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;

using Zenlavo.AvaloniaUI.Controls;

namespace Zenlavo.AvaloniaUI.Controls
{
    [PseudoClasses(":horizontal", ":vertical")]
    public class MxTabStripItem : TabStripItem
    {
        /// <summary>
        /// AddOwner shares MxTabStrip's property and its Top default, so the strip's binding can
        /// target it.
        /// </summary>
        public static readonly StyledProperty<Dock> PlacementProperty =
            MxTabStrip.PlacementProperty.AddOwner<MxTabStripItem>();

        public MxTabStripItem()
        {
            // Sets the classes for the default Top, since no change fires for it.
            UpdateOrientationState();
        }

        /// <summary>
        /// Read-only here; the value arrives through the binding the strip applies.
        /// </summary>
        public Dock Placement => GetValue(PlacementProperty);

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == PlacementProperty)
            {
                UpdateOrientationState();
            }
        }

        private void UpdateOrientationState()
        {
            bool isHorizontal = Placement == Dock.Top || Placement == Dock.Bottom;
            PseudoClasses.Set(":vertical", !isHorizontal);
            PseudoClasses.Set(":horizontal", isHorizontal);
        }
    }
}
