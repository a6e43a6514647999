/*
 * Wraps each dock item in a `DockGroupItem` container and records the item on that container
 * through `DockManager`. When a container is recycled, that record is cleared again. `Orientation`
 * reuses `DockGroup`'s property, and `SplitterSize` is an attached property that other code can
 * read from any object, such as a `DockGroup`.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Data;
    using Avalonia.Layout;

    public class DockGroupItemsControl : ItemsControl {
        public DockGroupItemsControl() {
            Classes.Add(DockingClasses.DockGroupItemsControl);
        }

        /// <summary>
        /// `AddOwner` makes this the same property as `DockGroup.OrientationProperty`, shared with
        /// this control.
        /// </summary>
        public static readonly StyledProperty<Orientation> OrientationProperty = DockGroup.OrientationProperty.AddOwner<DockGroupItemsControl>();

        /// <summary>
        /// Because the property is attached, it can be set on any `AvaloniaObject`. The layout
        /// panel observes it on the `DockGroup` itself.
        /// </summary>
        public static readonly AttachedProperty<double> SplitterSizeProperty = AvaloniaProperty.RegisterAttached<DockGroupItemsControl, AvaloniaObject, double>("SplitterSize");

        public static double GetSplitterSize(AvaloniaObject aObject) {
            return aObject.GetValue(SplitterSizeProperty);
        }

        public static void SetSplitterSize(AvaloniaObject aObject, double value) {
            aObject.SetValue(SplitterSizeProperty, value);
        }

        public Orientation Orientation {
            get => GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public double SplitterSize {
            get => GetValue(SplitterSizeProperty);
            set => SetValue(SplitterSizeProperty, value);
        }

        /// <summary>
        /// An item that is already a `DockGroupItem` serves as its own container. Any other item
        /// gets a new one.
        /// </summary>
        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) {
            return NeedsContainer<DockGroupItem>(item, out recycleKey);
        }

        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
            return new DockGroupItem();
        }

        protected override void PrepareContainerForItemOverride(Control container, object item, int index) {
            base.PrepareContainerForItemOverride(container, item, index);
            if (container is DockGroupItem groupItem) {
                // An item that is not a `DockItemBase` leaves the container with a null dock item.
                DockManager.SetDockItem(groupItem, item as DockItemBase);
            }
        }

        protected override void ClearContainerForItemOverride(Control container) {
            base.ClearContainerForItemOverride(container);
            if (container is DockGroupItem groupItem) {
                // Clearing the content and the dock item stops a recycled container from still
                // showing or pointing at its previous item.
                groupItem.SetValue(ContentControl.ContentProperty, null, BindingPriority.Style);
                DockManager.SetDockItem(groupItem, null);
            }
        }
    }
}
