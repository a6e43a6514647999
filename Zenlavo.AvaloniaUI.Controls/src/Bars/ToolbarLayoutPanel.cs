/*
 * Lays out toolbar items inside the toolbar that contains this panel. Each measure pass finds that
 * toolbar once and caches it, reads its orientation, tags every child with dock and content-layout
 * classes, and builds a fresh layout calculator that computes the desired size. Arrange then
 * reuses the calculator from the most recent measure pass.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public class ToolbarLayoutPanel : Panel {
        /// <summary>
        /// Changing this value forces a new measure pass; nothing else here reads it.
        /// </summary>
        public static readonly DirectProperty<ToolbarLayoutPanel, int> LayoutChangedIndexProperty =
            AvaloniaProperty.RegisterDirect<ToolbarLayoutPanel, int>(nameof(LayoutChangedIndex),
                o => o.LayoutChangedIndex, (o, v) => o.LayoutChangedIndex = v);
        int layoutChangedIndex;

        /// <summary>
        /// Indexed by the integer value of the toolbar's DockType, so the order must match that
        /// enum: value 0 gives "DockTop", and a value of 6 or more throws.
        /// </summary>
        static readonly string[] DockClasses = {
            "DockTop",
            "DockBottom",
            "DockLeft",
            "DockRight",
            "Floating",
            "Standalone"
        };

        public int LayoutChangedIndex {
            get => layoutChangedIndex;
            set => SetAndRaise(LayoutChangedIndexProperty, ref layoutChangedIndex, value);
        }

        static ToolbarLayoutPanel() {
            AffectsMeasure<ToolbarLayoutPanel>(LayoutChangedIndexProperty);
        }

        protected override Size MeasureOverride(Size availableSize) {
            UpdateToolbar();
            IsVertical = GetIsVertical();
            // A new calculator is built on every measure, so wrap or orientation changes apply at
            // once.
            Calculator = CreateCalculator(GetItems());
            Calculator.Calculate(availableSize);
            return Calculator.DesiredSize;
        }

        protected void UpdateToolbar() {
            // The search runs until a parent toolbar is found, then the cached one is kept.
            if (Toolbar == null) {
                Toolbar = GetToolbar();
                if (Toolbar != null)
                    Toolbar.LayoutPanel = this;
            }
        }

        protected List<ToolbarItem> GetItems() {
            IAvaloniaList<Visual> children = VisualChildren;
            int count = children.Count;
            List<ToolbarItem> list = new List<ToolbarItem>(count);
            for (int i = 0; i < count; i++) {
                // Every visual child must be a ToolbarItem; any other child makes this cast throw.
                list.Add((ToolbarItem) children[i]);

                if (Toolbar != null) {
                    list[i].DockClass = GetDockClass(Toolbar);
                    list[i].ContentLayoutClass = this.Toolbar.GetContentLayoutClass();
                }
            }

            return list;
        }
        
        string GetDockClass(Toolbar tb) => DockClasses[(int)tb.DockType];

        protected override Size ArrangeOverride(Size finalSize) {
            // Before the first measure there is no calculator, so nothing is arranged.
            Calculator?.Arrange(finalSize);
            return finalSize;
        }

        protected internal ToolbarItemsLayoutCalculator Calculator { get; set; }

        public bool GetIsVertical() => Toolbar != null && Toolbar.IsVertical;

        protected virtual ToolbarItemsLayoutCalculator CreateCalculator(List<ToolbarItem> items) {
            // Without a parent toolbar, items fall back to a single line.
            if (Toolbar != null && Toolbar.WrapItems)
                return new ToolbarItemsMultiLineLayoutCalculator(this, items);

            return new ToolbarItemsSingleLineLayoutCalculator(this, items);
        }

        protected internal Toolbar Toolbar { get; private set; }

        protected ToolbarContainerControl Container => Toolbar?.Container;

        protected Toolbar GetToolbar() => MxLayoutHelper.FindParent<Toolbar>(this);

        protected internal bool IsVertical { get; private set; }
    }
}
