/*
 * Holds the dock items shown in an auto-hide pane and keeps the pane's size in step with theirs.
 * Expand and Collapse change Items. Each change rebuilds subscriptions to every item's auto-hide
 * width and height. Any of those values then resizes the pane from the first item, clamped to that
 * item's min and max, plus the border. A drag goes the other way: Resize computes a size and sets
 * it while the locker is held, and OnPaneResized writes it back to all items. The Dock side
 * decides whether width or height is the sized axis.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Reactive;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal
{
    public class AutoHidePane : TemplatedControl
    {
        /// <summary>
        /// Registered with DockManager for this pane; its UI scope is whatever Tray currently
        /// holds.
        /// </summary>
        private sealed class AutoHideItem : DockItemBase
        {
            private readonly AutoHidePane pane;

            public AutoHideItem(AutoHidePane pane)
            {
                this.pane = pane;
            }

            protected internal override Visual GetUiScope()
            {
                return pane.Tray;
            }
            // Never part of a saved layout: the plain base record.
            private protected override ItemSerializationInfo CreateSerializationInfo() => new ItemSerializationInfo();
        }

        static AutoHidePane()
        {
            // Shares AutoHideGroup's Dock property, so both types use the same value and change
            // notifications.
            DockProperty = AutoHideGroup.DockProperty.AddOwner<AutoHidePane>();
            // The default binding mode is OneWayToSource: the pane pushes its computed size out to
            // bound targets rather than reading it.
            PaneWidthProperty = AvaloniaProperty.RegisterDirect<AutoHidePane, double>(nameof(PaneWidth), x => x.PaneWidth, (x, v) => x.PaneWidth = v, 0, BindingMode.OneWayToSource);
            PaneHeightProperty = AvaloniaProperty.RegisterDirect<AutoHidePane, double>(nameof(PaneHeight), x => x.PaneHeight, (x, v) => x.PaneHeight = v, 0, BindingMode.OneWayToSource);

            DockProperty.Changed.AddClassHandler<AutoHidePane>(OnDockChanged);
            PaneHeightProperty.Changed.AddClassHandler<AutoHidePane>((x, e) => x.OnPaneResized(e));
            PaneWidthProperty.Changed.AddClassHandler<AutoHidePane>((x, e) => x.OnPaneResized(e));
        }

        /// <summary>
        /// NaN until a size is computed; UpdateAutoHideSize also writes NaN to the axis that the
        /// dock side does not size.
        /// </summary>
        private double paneWidth = double.NaN;
        private double paneHeight = double.NaN;
        private readonly List<IDisposable> itemsDisposableList = [];

        /// <summary>
        /// Held by Resize while it writes the pane size. OnPaneResized acts only in that state and
        /// UpdateAutoHideSize skips it, so a drag flows from pane to items without echoing back.
        /// </summary>
        private readonly Locker setWidthHeightLocker = new();

        /// <summary>
        /// True when width is the sized axis; OnDockChanged sets it.
        /// </summary>
        private bool isHorizontal = true;

        public ObservableCollection<DockItemBase> Items { get; } = [];

        public AutoHidePane()
        {
            DockManager.SetDockItem(this, new AutoHideItem(this));

            Classes.Add(DockingClasses.AutoHidePane);
            Items.CollectionChanged += (_, _) =>
            {
                PseudoClasses.Set(DockingClasses.Empty, !Items.Any());
                // Every change drops all old subscriptions and resubscribes to each current item,
                // so removed items no longer affect the size.
                itemsDisposableList.ForEach(x => x.Dispose());
                itemsDisposableList.Clear();
                if (Items.Any())
                {
                    foreach (var item in Items)
                    {
                        // GetObservable emits the current value on subscribe, so each new
                        // subscription immediately recomputes the size from Items[0].
                        itemsDisposableList.Add(item.GetObservable(AutoHideGroup.AutoHideHeightProperty).Subscribe(v => UpdateAutoHideSize()));
                        itemsDisposableList.Add(item.GetObservable(AutoHideGroup.AutoHideWidthProperty).Subscribe(v => UpdateAutoHideSize()));
                    }
                }
                else
                {
                    ClearValue(PaneWidthProperty);
                    ClearValue(PaneHeightProperty);
                }
            };
            // Items starts empty, so the Empty pseudo-class is set before any change event.
            PseudoClasses.Set(DockingClasses.Empty, true);
        }

        public Dock Dock
        {
            get => GetValue(DockProperty);
            set => SetValue(DockProperty, value);
        }

        public double PaneWidth
        {
            get => paneWidth;
            private set => SetAndRaise(PaneWidthProperty, ref paneWidth, value);
        }

        public double PaneHeight
        {
            get => paneHeight;
            private set => SetAndRaise(PaneHeightProperty, ref paneHeight, value);
        }

        internal AutoHideTray Tray { get; set; }

        public static readonly StyledProperty<Dock> DockProperty;
        internal static readonly DirectProperty<AutoHidePane, double> PaneWidthProperty;
        internal static readonly DirectProperty<AutoHidePane, double> PaneHeightProperty;

        public void Expand(DockItemBase item)
        {
            // An item already present is not added twice.
            if (!Items.Contains(item))
            {
                Items.Add(item);
            }
        }

        public void Collapse(DockItemBase item)
        {
            // Removing an item that is not present does nothing.
            Items.Remove(item);
        }

        /// <summary>
        /// Items must be non-empty, since the first item supplies the limits. Dragging toward the
        /// pane's inner edge grows it: docked Right with width 300 and change.X of -50 gives 350;
        /// docked Left with change.X of +40 gives 340.
        /// </summary>
        public void Resize(Rect initialBounds, Point change)
        {
            double paneSize = isHorizontal ? initialBounds.Width : initialBounds.Height;
            double delta = isHorizontal ? change.X : change.Y;
            switch (Dock)
            {
                case Dock.Left:
                case Dock.Top:
                    paneSize += delta;
                    break;
                case Dock.Right:
                case Dock.Bottom:
                    paneSize -= delta;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Clamped and bordered as in UpdateAutoHideSize: 350 with max 320 and border 1+1
            // becomes 322.
            paneSize = CoerceValue(Items[0], paneSize);
            var property = isHorizontal ? PaneWidthProperty : PaneHeightProperty;
            using (setWidthHeightLocker.Lock())
            {
                // Set inside the lock so that OnPaneResized copies the result to the items.
                SetValue(property, paneSize);
            }
        }

        private static void OnDockChanged(AutoHidePane pane, AvaloniaPropertyChangedEventArgs ea)
        {
            // Left and Right docks size by width; Top and Bottom docks size by height.
            pane.isHorizontal = pane.Dock is Dock.Left or Dock.Right;
            pane.PseudoClasses.Set(":horizontal", !pane.isHorizontal);
        }

        private void OnPaneResized(AvaloniaPropertyChangedEventArgs e)
        {
            if (!setWidthHeightLocker) return;
            // Copies the new size onto every item, so all items share the dragged size.
            var prop = e.Property == PaneWidthProperty ? AutoHideGroup.AutoHideWidthProperty : AutoHideGroup.AutoHideHeightProperty;
            Items.ForEach(x => x.SetValue(prop, e.NewValue));
        }

        private void UpdateAutoHideSize()
        {
            if (setWidthHeightLocker) return;
            // Only the first item's size and limits, plus the border, decide the pane size.
            var value = CoerceValue(Items[0]);
            var propToSet = isHorizontal ? PaneWidthProperty : PaneHeightProperty;
            var propToClear = propToSet == PaneHeightProperty ? PaneWidthProperty : PaneHeightProperty;
            SetValue(propToSet, value);
            SetValue(propToClear, double.NaN);
        }

        private double CoerceValue(DockItemBase item)
        {
            var value = isHorizontal ? item.GetValue(AutoHideGroup.AutoHideWidthProperty) : item.GetValue(AutoHideGroup.AutoHideHeightProperty);
            return CoerceValue(item, value);
        }

        private double CoerceValue(DockItemBase item, double value)
        {
            var min = isHorizontal ? item.GetValue(DockItemBase.ActualMinWidthProperty) : item.GetValue(DockItemBase.ActualMinHeightProperty);
            var max = isHorizontal ? item.GetValue(DockItemBase.ActualMaxWidthProperty) : item.GetValue(DockItemBase.ActualMaxHeightProperty);
            // Clamps to [min, max], then adds the border on that axis: 600 with min 100, max 500
            // and border 2+2 gives 504. A NaN value stays NaN, because Math.Min and Math.Max
            // return NaN when given it.
            value = Math.Max(min, Math.Min(max, value)) + (isHorizontal ? (BorderThickness.Left + BorderThickness.Right) : (BorderThickness.Top + BorderThickness.Bottom));
            return value;
        }
    }
}
