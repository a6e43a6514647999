/*
 * Lets the user drag a splitter between two neighbouring dock groups in a DockGroupLayoutPanel,
 * and writes the new sizes back to the dock items' DockWidth or DockHeight. A drag start builds a
 * ResizeData snapshot. It holds the two adjacent layout definitions, their star and pixel mix, and
 * the panel's total star weight. Each drag delta is snapped, clamped and turned into new lengths
 * through SetLengths and SetDefinitionLength. The snapshot is the only shared state: it lives from
 * drag start until completion or cancellation, and the resize methods return early while it is
 * null. While attached, the splitter pre-processes key events so that Escape can restore the
 * original lengths mid-drag.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Input.Raw;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class DockGroupLayoutSplitter : SplitPanelLayoutSplitterBase {
        /// <summary>
        /// Snapshot of the active resize; null when no drag is in progress.
        /// </summary>
        ResizeData resizeData;
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // The subscription follows visual-tree attachment and is undone on detach, so Escape
            // handling only applies while the splitter is in the tree.
            MxEventPreProcessManager.Instance.SubscribeKeyEvents(this, PreProcessKeyEvents);
        }
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnDetachedFromVisualTree(e);
            MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
        }
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            // Recorded only if a resize is already active; CancelResize reads its pointer to
            // release capture.
            if(resizeData != null) {
                resizeData.OriginalPointerPressedEventArgs = e;
            }
        }
        protected override void OnDragStarted(VectorEventArgs e) {
            base.OnDragStarted(e);
            // An existing snapshot is kept rather than rebuilt.
            if(resizeData != null) return;
            InitializeResizeData();
        }
        protected override void OnDragDelta(VectorEventArgs e) {
            base.OnDragDelta(e);
            if(resizeData == null)
                return;
            double horizontalChange = e.Vector.X;
            double verticalChange = e.Vector.Y;
            var increment = DragIncrement;
            // Snaps each axis to a multiple of DragIncrement: with increment 10, X = 23 gives
            // round(2.3) * 10 = 20. Math.Round defaults to round-half-to-even, so 25 also gives
            // 20.
            horizontalChange = Math.Round(horizontalChange / increment) * increment;
            verticalChange = Math.Round(verticalChange / increment) * increment;
            MoveSplitter(horizontalChange, verticalChange);
        }
        protected override void OnDragCompleted(VectorEventArgs e) {
            base.OnDragCompleted(e);
            resizeData = null;
        }
        /// <summary>
        /// Writes a length to the dock item that owns the panel child at definitionIndex;
        /// InitializeResizeData takes both indices from the same child position. Absolute lengths
        /// lose the splitter length unless the item is first, floored at 0: 120 px for a non-first
        /// item with a 6 px splitter stores 114. Star lengths pass through unchanged.
        /// </summary>
        void SetDefinitionLength(int definitionIndex, GridLength value) {
            var dockItem = DockManager.GetDockItem(resizeData.Grid.Children[definitionIndex]);
            if(dockItem == null)
                return;
            if(value.IsAbsolute) {
                var isDockFirst = DockGroup.GetIsFirst(dockItem);
                value = new GridLength(Math.Max(0, value.Value - (isDockFirst ? 0 : resizeData.SplitterLength)));
            }
            // Columns write DockWidth, rows write DockHeight.
            dockItem?.SetValue(resizeData.ResizeDirection == GridResizeDirection.Columns ? DockItemBase.DockWidthProperty : DockItemBase.DockHeightProperty, value);
        }
        /// <summary>
        /// Restores both definitions to the snapshot lengths, releases pointer capture held inside
        /// this splitter and ends the resize.
        /// </summary>
        void CancelResize() {
            if(resizeData == null)
                return;
            SetDefinitionLength(resizeData.Definition1Index, resizeData.OriginalDefinition1Length);
            SetDefinitionLength(resizeData.Definition2Index, resizeData.OriginalDefinition2Length);
            var capturedWithin = resizeData.OriginalPointerPressedEventArgs?.Pointer.Captured as Visual;
            // Capture is released only when the captured visual is a visual descendant of this
            // splitter, so capture held elsewhere is left alone.
            if(capturedWithin != null && this.IsVisualAncestorOf(capturedWithin)) {
                resizeData.OriginalPointerPressedEventArgs?.Pointer.Capture(null);
            }
            resizeData = null;
        }

        /// <summary>
        /// Builds the snapshot, or leaves it null if the splitter is not inside a
        /// DockGroupLayoutPanel or its group has no predecessor.
        /// </summary>
        void InitializeResizeData() {
            var parentGrid = this.FindVisualParent<DockGroupLayoutPanel>();
            if(parentGrid == null)
                return;
            // Finds the ancestor that is a direct child of the panel, the group this splitter
            // belongs to; it is resized against the child whose DockGroup index is one lower.
            var control = (Control)this.FindVisualParent(x => object.Equals(x.GetVisualParent(), parentGrid));
            int index = DockGroup.GetIndex(control);
            int prevGroupIndex = index - 1;
            if(prevGroupIndex < 0)
                return;
            var prevGroup = parentGrid.Children.FirstOrDefault(x => DockGroup.GetIndex(x) == prevGroupIndex);
            if(prevGroup == null)
                return;
            // Children and Definitions are indexed in parallel, so a child's position selects its
            // layout definition.
            int definition1Index = parentGrid.Children.IndexOf(prevGroup)
                , definition2Index = parentGrid.Children.IndexOf(control);
            LayoutDefinition definition1 = parentGrid.Definitions[definition1Index]
                , definition2 = parentGrid.Definitions[definition2Index];
            bool isStar1 = IsStar(definition1);
            bool isStar2 = IsStar(definition2);
            SplitBehavior splitBehavior;
            // If both sides are star, they share their combined weight (Split). If one side is
            // star, that side stays star and the other is set in pixels (Resize2 or Resize1). If
            // neither is star, both stay in pixels (PixelSplit).
            if(isStar1 && isStar2)
                splitBehavior = SplitBehavior.Split;
            else
                splitBehavior = isStar1 ? SplitBehavior.Resize2 : (isStar2 ? SplitBehavior.Resize1 : SplitBehavior.PixelSplit);
            var resizeDirection = Orientation == Orientation.Horizontal ? GridResizeDirection.Columns : GridResizeDirection.Rows;
            double stars = 0;
            double pixels = 0;
            // Totals star weights and their actual pixel sizes over the whole panel; this gives
            // the pixels-per-star ratio that Resize1 and Resize2 use.
            foreach(var def in parentGrid.Definitions) {
                var len = GetLength(def);
                if(len.IsStar) {
                    stars += len.Value;
                    pixels += GetActualLength(def);
                }
            }
            double splitterSize;
            {
                var dockGroup = DockManager.GetDockItem(parentGrid) as DockGroup;
                // The splitter size comes from the DockGroup that owns the panel, or 0 if there is
                // none.
                splitterSize = dockGroup != null ? DockGroupItemsControl.GetSplitterSize(dockGroup) : 0.0;
            }
            // SplitterIndex equals Definition2Index, so GetDeltaConstraints keeps the second side
            // at least as long as the splitter.
            this.resizeData = new ResizeData() {
                Grid = parentGrid,
                Definition1 = definition1,
                Definition2 = definition2,
                Definition1Index = definition1Index,
                Definition2Index = definition2Index,
                SplitBehavior = splitBehavior,
                ResizeDirection = resizeDirection,
                SplitterIndex = definition2Index,
                SplitterLength = splitterSize,
                OriginalDefinition1ActualLength = GetActualLength(definition1),
                OriginalDefinition2ActualLength = GetActualLength(definition2),
                OriginalDefinition1Length = GetLength(definition1),
                OriginalDefinition2Length = GetLength(definition2),
                Pixels = pixels,
                Stars = stars
            };
        }
        void MoveSplitter(double horizontalChange, double verticalChange) {
            if(resizeData == null)
                return;
            double change = Orientation == Orientation.Horizontal ? horizontalChange : verticalChange;
            if(UseLayoutRounding) {
                change = LayoutHelper.RoundLayoutValue(change, LayoutHelper.GetLayoutScale(this));
            }
            var definition1 = resizeData.Definition1;
            var definition2 = resizeData.Definition2;
            double definition1Pixels = GetActualLength(definition1);
            double definition2Pixels = GetActualLength(definition2);
            // Allows about one pixel of drift.
            double tolerance = 1.0 + LayoutHelper.LayoutEpsilon;
            // For Split, if the pair's combined actual size no longer matches the snapshot, the
            // snapshot is rebuilt from the current sizes and the move is replayed. The rebuilt
            // originals equal the current sizes, so the replay passes this check. A rebuild also
            // replaces the lengths that Escape restores.
            if(resizeData.SplitBehavior == SplitBehavior.Split 
                && !MathUtils.AreClose(definition1Pixels + definition2Pixels
                    , resizeData.OriginalDefinition1ActualLength + resizeData.OriginalDefinition2ActualLength, tolerance)) {
                RestartResize();
                MoveSplitter(horizontalChange, verticalChange);
                return;
            }
            double minChange, maxChange;
            GetDeltaConstraints(out minChange, out maxChange);
            // Clamps the change so neither side crosses its minimum or maximum.
            change = Math.Min(Math.Max(change, minChange), maxChange);
            double actualDefinition1Pixels = definition1Pixels + change;
            // The second side absorbs what the first gains or loses, so the pair's total stays
            // fixed: 200 and 300 px with a change of +50 give 250 and 250.
            double actualDefinition2Pixels = definition1Pixels + definition2Pixels - actualDefinition1Pixels;
            SetLengths(actualDefinition1Pixels, actualDefinition2Pixels);
        }
        void RestartResize() {
            this.resizeData = null;
            InitializeResizeData();
        }
        void SetLengths(double definition1Pixels, double definition2Pixels) {
            if(resizeData == null)
                return;
            GridLength gl1 = default(GridLength), gl2 = default(GridLength);
            switch(resizeData.SplitBehavior) {
                // Redistributes the original combined star weight by the new pixel ratio: 300 and
                // 100 px with originals 1* and 1* give dif 0.75, so 1.5* and 0.5*.
                case SplitBehavior.Split: {
                        double pixels1 = definition1Pixels;
                        double pixels2 = definition2Pixels;
                        double dif = pixels1 / (pixels1 + pixels2);
                        double pixels = resizeData.OriginalDefinition1Length.Value + resizeData.OriginalDefinition2Length.Value;
                        pixels1 = dif * pixels;
                        pixels2 = (1.0 - dif) * pixels;
                        gl1 = new GridLength(pixels1, GridUnitType.Star);
                        gl2 = new GridLength(pixels2, GridUnitType.Star);
                    }
                    break;
                case SplitBehavior.Resize1: {
                        // Converts pixels to stars with the panel-wide ratio from the snapshot:
                        // 200 px with Pixels 400 and Stars 2 gives 1*.
                        double stars1 = definition2Pixels / resizeData.Pixels * resizeData.Stars;
                        gl1 = new GridLength(definition1Pixels, GridUnitType.Pixel);
                        gl2 = new GridLength(stars1, GridUnitType.Star);
                    }
                    break;
                case SplitBehavior.Resize2: {
                        double stars2 = definition1Pixels / resizeData.Pixels * resizeData.Stars;
                        gl1 = new GridLength(stars2, GridUnitType.Star);
                        gl2 = new GridLength(definition2Pixels, GridUnitType.Pixel);
                    }
                    break;
                case SplitBehavior.PixelSplit: {
                        gl1 = new GridLength(definition1Pixels, GridUnitType.Pixel);
                        gl2 = new GridLength(definition2Pixels, GridUnitType.Pixel);
                    }
                    break;
            }
            SetDefinitionLength(resizeData.Definition1Index, gl1);
            SetDefinitionLength(resizeData.Definition2Index, gl2);
        }
        /// <summary>
        /// Shrinking side 1 is limited by its own minimum and by side 2's maximum; growing it is
        /// limited by its maximum and by side 2's minimum. With actual 200 and 300, minimums 50 and
        /// 6, and unbounded maximums, the range is -150 to +294.
        /// </summary>
        void GetDeltaConstraints(out double minDelta, out double maxDelta) {
            double actualLength1 = GetActualLength(resizeData.Definition1);
            double min1 = GetMinSize(resizeData.Definition1);
            double max1 = GetMaxSize(resizeData.Definition1);
            double actualLength2 = GetActualLength(resizeData.Definition2);
            double min2 = GetMinSize(resizeData.Definition2);
            double max2 = GetMaxSize(resizeData.Definition2);
            // InitializeResizeData sets SplitterIndex to Definition2Index, so only the second
            // branch applies to snapshots built there.
            if(resizeData.SplitterIndex == resizeData.Definition1Index) {
                min1 = Math.Max(min1, resizeData.SplitterLength);
            }
            else if(resizeData.SplitterIndex == resizeData.Definition2Index) {
                min2 = Math.Max(min2, resizeData.SplitterLength);
            }
            minDelta = -Math.Min(actualLength1 - min1, max2 - actualLength2);
            maxDelta = Math.Min(max1 - actualLength1, actualLength2 - min2);
        }
        EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e) {
            // Escape during an active resize cancels it and marks the event processed; other keys
            // pass through.
            if(resizeData != null && e.GetKey() == Key.Escape) {
                CancelResize();
                return EventPreProcessResult.Processed;
            }
            return EventPreProcessResult.None;
        }

        /// <summary>
        /// Values fixed at drag start; the Original* fields are what Escape restores and what the
        /// Split check compares against.
        /// </summary>
        sealed class ResizeData {
            public DockGroupLayoutPanel Grid { get; init; }
            public SplitBehavior SplitBehavior;
            public int Definition1Index, Definition2Index;
            public LayoutDefinition Definition1 { get; init; }
            public LayoutDefinition Definition2 { get; init; }
            public int SplitterIndex;
            public GridResizeDirection ResizeDirection;
            public double OriginalDefinition1ActualLength, OriginalDefinition2ActualLength;
            public GridLength OriginalDefinition1Length, OriginalDefinition2Length;
            public double SplitterLength;
            /// <summary>
            /// Sum of star weights, and of their actual pixel sizes, over all panel definitions at
            /// drag start.
            /// </summary>
            public double Stars { get; init; }
            public double Pixels { get; init; }
            public PointerPressedEventArgs OriginalPointerPressedEventArgs;
        }
    }
}
