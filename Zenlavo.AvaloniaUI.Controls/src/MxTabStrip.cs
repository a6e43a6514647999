/*
 * A tab strip with a Placement dock side, Top by default, that tags itself :horizontal for Top or
 * Bottom and :vertical for Left or Right. It generates MxTabStripItem containers and binds each
 * item's Placement to the strip's own, so item styles can follow the same side.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Generators;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;

using Zenlavo.AvaloniaUI.Controls;

namespace Zenlavo.AvaloniaUI.Controls
{
    [PseudoClasses(":horizontal", ":vertical")]
    public class MxTabStrip : TabStrip
    {
        public MxTabStrip()
        {
            // The default value raises no property change, so the classes are set here for Top.
            UpdatePlacementClasses();
        }

        public Dock Placement
        {
            get => GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        public static readonly StyledProperty<Dock> PlacementProperty =
            AvaloniaProperty.Register<MxTabStrip, Dock>(
                nameof(Placement),
                Dock.Top);

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == PlacementProperty)
            {
                UpdatePlacementClasses();
            }
        }

        /// <summary>
        /// An item that is already an MxTabStripItem serves as its own container; any other item
        /// gets a new one.
        /// </summary>
        protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
        {
            return NeedsContainer<MxTabStripItem>(item, out recycleKey);
        }

        protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
        {
            return new MxTabStripItem();
        }

        protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
        {
            base.PrepareContainerForItemOverride(container, item, index);

            if (container is MxTabStripItem tabStripItem)
            {
                // The item's Placement is bound to this strip's PlacementProperty through
                // OwnerBinding rather than copied once.
                tabStripItem.Bind(
                    MxTabStripItem.PlacementProperty,
                    new OwnerBinding<Dock, MxTabStrip, MxTabStripItem>(tabStripItem, PlacementProperty));
            }
        }

        /// <summary>
        /// Both classes are written on each call, so exactly one of them is set at any time.
        /// </summary>
        private void UpdatePlacementClasses()
        {
            bool isHorizontal = Placement == Dock.Top || Placement == Dock.Bottom;
            PseudoClasses.Set(":horizontal", isHorizontal);
            PseudoClasses.Set(":vertical", !isHorizontal);
        }
    }
}
