/*
 * Represents a dock group that places its items on the side given by Dock (Left by default) and
 * shows them as auto-hide panels. Selection lives in an internal observable collection whose
 * change handler asks the owning DockManager to expand each added DockPane and collapse each
 * removed one, so editing the collection is what opens and closes panels. When visible items
 * change, hidden items are dropped from the selection, which collapses them through the same
 * handler. Dock is saved and restored through AutoHideGroupSerializationInfo, and changes to it
 * are forwarded through DockChanged.
 */
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public class AutoHideGroup : DockGroup {
        /// <summary>
        /// Created in the constructor with OnSelectedItemsCollectionChanged already attached, so
        /// expand and collapse calls come only from changes to that instance.
        /// </summary>
        private IList selectedItems;

        public static readonly StyledProperty<Dock> DockProperty =
        AvaloniaProperty.Register<AutoHideGroup, Dock>(nameof(Dock), defaultValue: Dock.Left);
        /// <summary>
        /// Attached to any AvaloniaObject and defaults to 150 when never set, so reading it on an
        /// item never gives zero by default.
        /// </summary>
        public static readonly AttachedProperty<double> AutoHideWidthProperty =
            AvaloniaProperty.RegisterAttached<AutoHideGroup, AvaloniaObject, double>("AutoHideWidth", 150d);
        public static readonly AttachedProperty<double> AutoHideHeightProperty =
            AvaloniaProperty.RegisterAttached<AutoHideGroup, AvaloniaObject, double>("AutoHideHeight", 150d);
        internal static readonly DirectProperty<AutoHideGroup, IList> SelectedItemsProperty =
            AvaloniaProperty.RegisterDirect<AutoHideGroup, IList>(nameof(SelectedItems),
             (AutoHideGroup o) => o.SelectedItems, (AutoHideGroup o, IList v) => o.SelectedItems = v);

        public AutoHideGroup() {
            // The handler is subscribed before the collection is stored, so no change can happen
            // without notifying the manager.
            var collection = new ObservableCollection<object>();
            collection.CollectionChanged += OnSelectedItemsCollectionChanged;
            this.selectedItems = collection;
        }
        /// <summary>
        /// Registered once per type, so every instance's Dock change reaches OnDockPropertyChanged
        /// without per-instance subscription.
        /// </summary>
        static AutoHideGroup() {
            AutoHideGroup.DockProperty.Changed.AddClassHandler<AutoHideGroup>(OnDockPropertyChanged);
        }

        public Dock Dock {
            get { return GetValue<Dock>(DockProperty); }
            set { SetValue(DockProperty, value); }
        }
        internal IList SelectedItems {
            get { return this.selectedItems; }
            private set {
                SetAndRaise(SelectedItemsProperty, ref this.selectedItems, value);
            }
        }

        protected internal override bool IgnoreOrientation => true;

        public static double GetAutoHideWidth(AvaloniaObject aObject) {
            return aObject.GetValue<double>(AutoHideWidthProperty);
        }
        public static void SetAutoHideWidth(AvaloniaObject aObject, double value) {
            aObject.SetValue<double>(AutoHideWidthProperty, value);
        }
        public static double GetAutoHideHeight(AvaloniaObject aObject) {
            return aObject.GetValue<double>(AutoHideHeightProperty);
        }
        public static void SetAutoHideHeight(AvaloniaObject aObject, double value) {
            aObject.SetValue<double>(AutoHideHeightProperty, value);
        }

        protected override void ApplySerializationInfo(ItemSerializationInfo serializationInfo) {
            base.ApplySerializationInfo(serializationInfo);
            // Only an AutoHideGroupSerializationInfo carries Dock; any other info type leaves the
            // current Dock unchanged.
            if (serializationInfo is AutoHideGroupSerializationInfo ahsInfo) {
                Dock = ahsInfo.Dock;
            }
        }
        private protected override void OnVisibleItemsChanged(AvaloniaPropertyChangedEventArgs e) {
            base.OnVisibleItemsChanged(e);
            // ToList takes a snapshot first, because removing from the ObservableCollection while
            // enumerating it would throw. Each Remove raises CollectionChanged, so every newly
            // hidden pane is collapsed. Cast throws if the selection holds an object that is not a
            // DockItemBase.
            SelectedItems.Cast<DockItemBase>().Where(x => !x.IsVisible).ToList().ForEach(x => SelectedItems.Remove(x));
        }

        internal event EventHandler<AvaloniaPropertyChangedEventArgs>? DockChanged;

        private protected override ItemSerializationInfo CreateSerializationInfo() {
            return new AutoHideGroupSerializationInfo();
        }
        private protected override void PrepareSerializationInfo(ItemSerializationInfo serializationInfo) {
            base.PrepareSerializationInfo(serializationInfo);
            if (serializationInfo is AutoHideGroupSerializationInfo ahsInfo) {
                ahsInfo.Dock = Dock;
            }
        }

        static void OnDockPropertyChanged(AutoHideGroup autoHideGroup, AvaloniaPropertyChangedEventArgs ea) {
            autoHideGroup.DockChanged?.Invoke(autoHideGroup, ea); 
        }

        void OnSelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            // Old items are collapsed before new ones are expanded, so on a Replace the outgoing
            // panel closes first. Non-DockPane items are skipped, and nothing happens when no
            // DockManager is found for this group.
            e.OldItems?.OfType<DockPane>().ForEach(x => DockManager.GetDockManager(this)?.CollapseAutoHidePanel(x));
            e.NewItems?.OfType<DockPane>().ForEach(x => DockManager.GetDockManager(this)?.ExpandAutoHidePanel(x));
        }
    }
}
