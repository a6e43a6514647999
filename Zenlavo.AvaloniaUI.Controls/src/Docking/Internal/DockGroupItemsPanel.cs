/*
 * Arranges docked children in a Grid as a single row or column, one definition per child that has
 * a dock item, following the Orientation of the DockGroup that owns the panel. Attaching to the
 * visual tree subscribes to that group: its Orientation is bound onto this panel, and changes to
 * its visible items or orientation mark the layout dirty. Child changes and detaching also set the
 * dirty flag. The grid definitions are rebuilt only when MeasureOverride finds the flag set, and
 * each definition's size is bound to a live stream.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Rendering;
using Avalonia.VisualTree;

using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	[Obsolete]
	public class DockGroupItemsPanel : Grid {
		/// <summary>
		/// Hidden items collapse to this length, and rebuilds treat it as "not shown".
		/// </summary>
		static GridLength ZeroLength => new GridLength(0.0);

		public static readonly StyledProperty<Orientation> OrientationProperty;

		public Orientation Orientation {
			get => GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		static DockGroupItemsPanel() {
			// Shares the DockGroup property, so the binding made on attach feeds it directly;
			// AffectsMeasure makes any change trigger a new measure pass.
			OrientationProperty = DockGroup.OrientationProperty.AddOwner<DockGroupItemsPanel>();
			AffectsMeasure<DockGroupItemsPanel>(OrientationProperty);
		}

		CompositeDisposable definitionsDisposable;
		IDisposable groupDisposable;
		Boolean isDirty;

		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);

			// Drops any earlier group subscription first, so attaching again does not subscribe
			// twice.
			groupDisposable?.Dispose();

			var dockItem = DockManager.GetDockItem(this);
			if (dockItem is DockGroup group) {
				var groupOnPropertyChanged = new EventHandler<AvaloniaPropertyChangedEventArgs>((_, evt) => OnGroupPropertyChanged(evt));
				group.PropertyChanged += groupOnPropertyChanged;
				groupDisposable = new CompositeDisposable(
					Disposable.Create(() => group.PropertyChanged -= groupOnPropertyChanged), //! Unsubscribe
					Bind(OrientationProperty, group.GetObservable(DockGroup.OrientationProperty))
				);
			}
		}
		protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
			groupDisposable?.Dispose();
			definitionsDisposable?.Dispose();
			// The bindings were just disposed, so the definitions must be rebuilt on the next
			// measure after reattaching.
			isDirty = true;

			base.OnDetachedFromVisualTree(e);
		}
		protected override Size MeasureOverride(Size constraint) {
			EnsureGridLayout();
			return base.MeasureOverride(constraint);
		}
		protected override void ChildrenChanged(Object sender, NotifyCollectionChangedEventArgs e) {
			base.ChildrenChanged(sender, e);
			isDirty = true;
		}
		void EnsureGridLayout() {
			if (!isDirty) {
				return;
			}
			isDirty = false;

			RowDefinitions.Clear();
			ColumnDefinitions.Clear();
			// Disposes the old bindings along with the cleared definitions, so discarded
			// definitions stop receiving size updates.
			definitionsDisposable?.Dispose();
			definitionsDisposable = new CompositeDisposable();

			for (var index = 0; index < Children.Count; index++) {
				var child = Children[index];
				var dockItem = DockManager.GetDockItem(child);

				if (dockItem != null) {
					if (Orientation == Orientation.Horizontal) {
						var columnDef = new ColumnDefinition();
						var widthObservable = GetActualLengthObservable(dockItem.GetObservable(DockItemBase.ActualDockWidthProperty), child.GetObservable(DockGroupItemsControl.SplitterSizeProperty), dockItem.GetObservable(DockItemBase.ActualIsVisibleProperty));
						definitionsDisposable.Add(
							columnDef.Bind(ColumnDefinition.WidthProperty, widthObservable)
						);

						// The column index is the child's index in Children, counting children
						// that get no definition.
						SetColumn(child, index);
						ColumnDefinitions.Add(columnDef);
					} else {
						RowDefinition rowDef = new RowDefinition();

						var heightObservable = GetActualLengthObservable(dockItem.GetObservable(DockItemBase.ActualDockHeightProperty), child.GetObservable(DockGroupItemsControl.SplitterSizeProperty), dockItem.GetObservable(DockItemBase.ActualIsVisibleProperty));
						definitionsDisposable.Add(
							rowDef.Bind(RowDefinition.HeightProperty, heightObservable)
						);

						SetRow(child, index);
						RowDefinitions.Add(rowDef);
					}
				}
			}

			var gridDefinitions = Orientation == Orientation.Horizontal
				? ColumnDefinitions.Where(x => x.Width != ZeroLength).Cast<DefinitionBase>()
				: RowDefinitions.Where(x => x.Height != ZeroLength).Cast<DefinitionBase>();
			var gridDefinitionsList = gridDefinitions.ToList();

			// If exactly one definition is non-zero, it is made star so the lone visible item
			// fills the panel; for example, with three items and two hidden, the remaining one
			// stretches.
			if (gridDefinitionsList.Count == 1) {
				gridDefinitionsList[0].SetLength(GridLength.Star);
			}
		}
		/// <summary>
		/// Combines the latest size, splitter size and visibility: hidden gives 0; an absolute 200
		/// with splitter 4 gives 204; star or auto lengths pass through unchanged.
		/// </summary>
		static IObservable<GridLength> GetActualLengthObservable(IObservable<GridLength> lengthObservable, IObservable<Double> splitterSizeObservable, IObservable<Boolean> isVisibleObservable) {
			return Observable.CombineLatest(lengthObservable, splitterSizeObservable, isVisibleObservable,
				(GridLength length, Double splitterSize, Boolean isVisible) =>
						isVisible
							? length.IsAbsolute
								? new GridLength(length.Value + splitterSize)
								: length
							: ZeroLength
				);
		}

		void OnGroupPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
			// Only these two properties force a rebuild, and it waits until the next measure pass.
			if (e.Property == DockGroup.VisibleItemsProperty || e.Property == DockGroup.OrientationProperty) {
				isDirty = true;
			}
		}
	}
}
