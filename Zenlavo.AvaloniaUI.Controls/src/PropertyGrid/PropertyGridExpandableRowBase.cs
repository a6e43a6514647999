/*
 * Shared base for rows that can expand and hold child rows. Static class handlers send IsExpanded
 * and RowsSource changes to virtual hooks. The constructor ties a SyncCollectionHelper to the
 * subclass's RowsCore, so items in RowsSource become rows built by the grid. Syncing waits until a
 * grid is attached; SetPropertyGrid then replays it and passes the grid down to each child.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public abstract class PropertyGridExpandableRowBase : PropertyGridRowBase {
        public static readonly DirectProperty<PropertyGridExpandableRowBase, bool> IsExpandedProperty = AvaloniaProperty.RegisterDirect<PropertyGridExpandableRowBase, bool>(
            nameof(IsExpanded),
            o => o.IsExpanded, (o, v) => o.IsExpanded = v);

        public static readonly DirectProperty<PropertyGridExpandableRowBase, IEnumerable> RowsSourceProperty = AvaloniaProperty.RegisterDirect<PropertyGridExpandableRowBase, IEnumerable>(
            nameof(RowsSource),
            o => o.RowsSource, (o, v) => o.RowsSource = v);

        static PropertyGridExpandableRowBase() {
            // Class handlers fire for every instance, so subclasses only need to override the
            // hooks.
            IsExpandedProperty.Changed.AddClassHandler<PropertyGridExpandableRowBase>((x,e) => x.OnIsExpandedChanged());
            RowsSourceProperty.Changed.AddClassHandler<PropertyGridExpandableRowBase>((x, e) => x.OnRowsSourceChanged());
        }

        bool isExpanded;
        IEnumerable rowsSource;
        SyncCollectionHelper<PropertyGridRow> syncCollectionHelper;

        public PropertyGridExpandableRowBase() {
            // RowsCore must be both an IList and an INotifyCollectionChanged, and it is read here
            // during construction. The factory and removal lambdas read PropertyGrid only when the
            // helper calls them.
            syncCollectionHelper = new SyncCollectionHelper<PropertyGridRow>((IList)RowsCore,
                x => (PropertyGridRow)PropertyGrid.CreateRowFromSourceItem(x),
                x => PropertyGrid.OnRowSourceItemRemoved(x));
            ((INotifyCollectionChanged)RowsCore).CollectionChanged += Rows_CollectionChanged;
        }

        public bool IsExpanded {
            get => isExpanded;
            set => SetAndRaise(IsExpandedProperty, ref isExpanded, value);
        }
        public IEnumerable RowsSource {
            get => rowsSource;
            set => SetAndRaise(RowsSourceProperty, ref rowsSource, value);
        }

        void OnRowsSourceChanged() {
            // Without a grid the row factory cannot run, so the source is kept and applied later
            // from SetPropertyGrid.
            if(PropertyGrid == null) 
                return;
            syncCollectionHelper.Source = RowsSource;
        }
        
        protected internal override int TotalCount => 1 + RowsCore.Sum(x => x.TotalCount);
        protected internal override bool IsExpandedCore => IsExpanded;
        protected abstract void OnIsExpandedChanged();
        protected internal override void SetPropertyGrid(PropertyGridControl propertyGrid) {
            base.SetPropertyGrid(propertyGrid);
            // Replays a RowsSource that was set before the grid was attached.
            if(RowsSource != null) 
                OnRowsSourceChanged();
            // Attaching recurses through the tree so nested rows reach the same grid.
            foreach(var row in RowsCore)
                row.SetPropertyGrid(propertyGrid);
        }
        protected abstract void Rows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e);
    }
}
