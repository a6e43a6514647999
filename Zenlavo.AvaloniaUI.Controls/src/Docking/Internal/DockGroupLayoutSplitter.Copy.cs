/*
 * Resizes two neighbouring dock groups inside a DockGroupLayoutPanel by writing DockWidth or
 * DockHeight on their dock items, not by editing the layout definitions directly. A drag start
 * takes a ResizeData snapshot of the previous and current groups' definitions. Each drag delta is
 * snapped to DragIncrement, clamped by the min and max sizes, and turned into star or pixel
 * lengths depending on which of the pair are star-sized. While the splitter is in the visual tree,
 * a key pre-process hook lets Escape restore the original lengths mid-drag; drag completion simply
 * drops the snapshot.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using System;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.Input.Raw;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class DockGroupLayoutSplitter : SplitPanelLayoutSplitterBase {
        /// <summary>
        /// Null whenever no resize is active; every handler and helper checks it before touching
        /// the snapshot.
        /// </summary>
        private ResizeData resizeData;
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // The subscription lives only while attached; it is removed again in
            // OnDetachedFromVisualTree.
            MxEventPreProcessManager.Instance.SubscribeKeyEvents(this, PreProcessKeyEvents);
        }
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnDetachedFromVisualTree(e);
            MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
        }
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            // The press is recorded only if a snapshot already exists; CancelResize later uses it
            // to find and release the pointer capture.
            if(resizeData != null) 
                resizeData.OriginalPointerPressedEventArgs = e;
        }
        protected override void OnDragStarted(VectorEventArgs e) {
            base.OnDragStarted(e);
            // A repeated drag start keeps the existing snapshot instead of rebuilding it.
            if(resizeData != null) return;
            InitializeResizeData();
        }
        protected override void OnDragDelta(VectorEventArgs e) {
            base.OnDragDelta(e);
            if(resizeData == null) return;
            double horizontalChange = e.Vector.X;
            double verticalChange = e.Vector.Y;
            double increment = DragIncrement;
            // Snaps to multiples of the increment, for example increment 10 and delta 27 gives 30.
            // Math.Round rounds halves to even, so 25 gives 20.
            horizontalChange = Math.Round(horizontalChange / increment) * increment;
            verticalChange = Math.Round(verticalChange / increment) * increment;
            MoveSplitter(horizontalChange, verticalChange);
        }
        protected override void OnDragCompleted(VectorEventArgs e) {
            base.OnDragCompleted(e);
            // Ends the resize, so a later Escape has nothing to cancel.
            resizeData = null;
        }
        
        /// <summary>
        /// Maps a panel child index to its dock item and writes the length there. A child without a
        /// dock item is skipped. Absolute values lose the splitter length unless the item is first,
        /// for example 200 with splitter 4 becomes 196, and they never go below 0. Star values pass
        /// unchanged.
        /// </summary>
        private void SetDefinitionLength(int definitionIndex, GridLength value) {
            DockItemBase currentDockItem = DockManager.GetDockItem(resizeData.Grid.Children[definitionIndex]);
            if(currentDockItem == null)
                return; 
            if(value.IsAbsolute) {
                bool isFirst = DockGroup.GetIsFirst(currentDockItem);
                value = new GridLength(Math.Max(0, value.Value - (isFirst ? 0 : resizeData.SplitterLength)));
            }
            currentDockItem?.SetValue(resizeData.ResizeDirection == GridResizeDirection.Columns ? DockItemBase.DockWidthProperty : DockItemBase.DockHeightProperty, value);
        }
        private void CancelResize() {
            if(resizeData == null) return;

            // Puts back the lengths read from the definitions at drag start.
            SetDefinitionLength(resizeData.Definition1Index, resizeData.OriginalDefinition1Length);
            SetDefinitionLength(resizeData.Definition2Index, resizeData.OriginalDefinition2Length);

            // Capture is released only when the captured visual is a descendant of this splitter.
            var visual = resizeData.OriginalPointerPressedEventArgs?.Pointer.Captured as Visual;
            if(visual != null && this.IsVisualAncestorOf(visual))
                resizeData.OriginalPointerPressedEventArgs?.Pointer.Capture(null);

            resizeData = null;
        }
        /// <summary>
        /// Finds the panel ancestor and the panel child holding this splitter, then the child whose
        /// DockGroup index is one lower. Without a panel, or a lower group, no snapshot is made, so
        /// the splitter of the group with index 0 never resizes. Definitions are indexed by
        /// position in Children, not by DockGroup index.
        /// </summary>
        private void InitializeResizeData() {
            DockGroupLayoutPanel parentGrid = this.FindVisualParent<DockGroupLayoutPanel>(null);
            if(parentGrid == null) return;
            Control currentGroup = (Control)this.FindVisualParent(x => Equals(x.GetVisualParent(), parentGrid));
            int currentGroupIndex = DockGroup.GetIndex(currentGroup);
            int prevGroupIndex = currentGroupIndex - 1;
            if(prevGroupIndex < 0) return;
            Control prevGroup = parentGrid.Children.FirstOrDefault(x => DockGroup.GetIndex(x) == prevGroupIndex);
            if(prevGroup == null) return;
            int currentIndex = parentGrid.Children.IndexOf(currentGroup);
            int previousIndex = parentGrid.Children.IndexOf(prevGroup);
            LayoutDefinition definition1 = parentGrid.Definitions[previousIndex];
            LayoutDefinition definition2 = parentGrid.Definitions[currentIndex];
            bool isStar1 = IsStar(definition1);
            bool isStar2 = IsStar(definition2);
            // If both are star, Split. If only the first is star, Resize2 keeps the second in
            // pixels. If only the second is star, Resize1 keeps the first in pixels. If neither is
            // star, PixelSplit.
            SplitBehavior splitBehavior = isStar1 && isStar2 ? SplitBehavior.Split : isStar1 ? SplitBehavior.Resize2 : isStar2 ? SplitBehavior.Resize1 : SplitBehavior.PixelSplit;
            GridResizeDirection direction = Orientation == Avalonia.Layout.Orientation.Horizontal ? GridResizeDirection.Columns : GridResizeDirection.Rows;
            double totalStars = 0;
            double totalPixels = 0;
            // The star total and its rendered pixel total give the pixels-per-star ratio used by
            // Resize1 and Resize2. For example, 3 stars over 600 pixels makes a 300 pixel length
            // 1.5 stars.
            foreach(LayoutDefinition definition in parentGrid.Definitions) {
                GridLength length = GetLength(definition);
                if(length.IsStar) {
                    totalStars += length.Value;
                    totalPixels += GetActualLength(definition);
                }
            }
            // The splitter size comes from DockGroupItemsControl only when the panel belongs to a
            // DockGroup; otherwise it is 0.
            double splitterLength = DockManager.GetDockItem(parentGrid) is DockGroup dockGroup ? DockGroupItemsControl.GetSplitterSize(dockGroup) : 0;
            resizeData = new ResizeData() {
                Grid = parentGrid,
                Definition1 = definition1,
                Definition2 = definition2,
                Definition1Index = previousIndex,
                Definition2Index = currentIndex,
                SplitBehavior = splitBehavior,
                ResizeDirection = direction,
                SplitterIndex = currentIndex,
                SplitterLength = splitterLength,
                OriginalDefinition1ActualLength = GetActualLength(definition1),
                OriginalDefinition2ActualLength = GetActualLength(definition2),
                OriginalDefinition1Length = GetLength(definition1),
                OriginalDefinition2Length = GetLength(definition2),
                Pixels = totalPixels,
                Stars = totalStars,
            };
        }
        private void MoveSplitter(double horizontalChange, double verticalChange) {
            if(resizeData == null) return;
            // Only the component along the splitter's orientation is used; with layout rounding it
            // is snapped to device pixels.
            double change = Orientation == Avalonia.Layout.Orientation.Horizontal ? horizontalChange : verticalChange;
            if(UseLayoutRounding)
                change = Avalonia.Layout.LayoutHelper.RoundLayoutValue(change, Avalonia.Layout.LayoutHelper.GetLayoutScale(this));
            LayoutDefinition definition1 = resizeData.Definition1;
            LayoutDefinition definition2 = resizeData.Definition2;
            double actualLength1 = GetActualLength(definition1);
            double actualLength2 = GetActualLength(definition2);
            double epsilon = 1 + Avalonia.Layout.LayoutHelper.LayoutEpsilon;
            // In Split mode, a change of more than about one pixel in the pair's combined actual
            // length rebuilds the snapshot and reapplies the same change. If rebuilding fails,
            // resizeData is null and the recursive call returns at once; otherwise the new
            // snapshot passes this check.
            if(resizeData.SplitBehavior == SplitBehavior.Split
                && !Avalonia.Utilities.MathUtilities.AreClose(actualLength1 + actualLength2, resizeData.OriginalDefinition1ActualLength + resizeData.OriginalDefinition2ActualLength, epsilon)) {
                RestartResize();
                MoveSplitter(horizontalChange, verticalChange);
                return;
            }
            double minDelta, maxDelta;
            GetDeltaConstraints(out minDelta, out maxDelta);
            change = Math.Min(Math.Max(change, minDelta), maxDelta);
            // The second definition absorbs whatever the first gains, so the pair's total stays
            // fixed. For example, 300 and 200 with change +50 give 350 and 150.
            double definition1Pixels = actualLength1 + change;
            double definition2Pixels = (actualLength1 + actualLength2) - definition1Pixels;
            SetLengths(definition1Pixels, definition2Pixels);
        }
        private void RestartResize() {
            resizeData = null;
            InitializeResizeData();
        }
        private void SetLengths(double definition1Pixels, double definition2Pixels) {
            if(resizeData == null) return;
            GridLength definition1Length = new GridLength();
            GridLength definition2Length = new GridLength();
            switch(resizeData.SplitBehavior) {
                case SplitBehavior.Split:
                    double length1 = definition1Pixels;
                    double length2 = definition2Pixels;
                    // The new pixel ratio is spread over the original star total: 350 of 500 gives
                    // 0.7, so 1* and 1* become 1.4* and 0.6*.
                    double newRatio = (length1 / (length1 + length2));
                    double totalLength = resizeData.OriginalDefinition1Length.Value + resizeData.OriginalDefinition2Length.Value;
                    length1 = newRatio * totalLength;
                    length2 = (1.0 - newRatio) * totalLength;
                    definition1Length = new GridLength(length1, GridUnitType.Star);
                    definition2Length = new GridLength(length2, GridUnitType.Star);
                    break;
                case SplitBehavior.Resize1:
                    // Only the second definition is star, so its pixel length goes back to stars
                    // through the snapshot ratio, while the first is written as pixels.
                    double newStarValue2 = definition2Pixels / resizeData.Pixels * resizeData.Stars;
                    definition1Length = new GridLength(definition1Pixels, GridUnitType.Pixel);
                    definition2Length = new GridLength(newStarValue2, GridUnitType.Star);
                    break;
                case SplitBehavior.Resize2:
                    // The same conversion as Resize1, applied to the first definition while the
                    // second stays in pixels.
                    double newStarValue1 = definition1Pixels / resizeData.Pixels * resizeData.Stars;
                    definition1Length = new GridLength(newStarValue1, GridUnitType.Star);
                    definition2Length = new GridLength(definition2Pixels, GridUnitType.Pixel);
                    break;
                case SplitBehavior.PixelSplit:
                    definition1Length = new GridLength(definition1Pixels, GridUnitType.Pixel);
                    definition2Length = new GridLength(definition2Pixels, GridUnitType.Pixel);
                    break;
            }
            SetDefinitionLength(resizeData.Definition1Index, definition1Length);
            SetDefinitionLength(resizeData.Definition2Index, definition2Length);
        }
        /// <summary>
        /// minDelta stops the first definition shrinking below its minimum and the second growing
        /// past its maximum; maxDelta is the mirror case. For example, actual1 300 with min 100 and
        /// an unbounded max2 gives minDelta -200. Actual2 200 with min 50 and an unbounded max1
        /// gives maxDelta 150.
        /// </summary>
        private void GetDeltaConstraints(out double minDelta, out double maxDelta) {
            double actualLength1 = GetActualLength(resizeData.Definition1);
            double min1 = GetMinSize(resizeData.Definition1);
            double max1 = GetMaxSize(resizeData.Definition1);
            double actualLength2 = GetActualLength(resizeData.Definition2);
            double min2 = GetMinSize(resizeData.Definition2);
            double max2 = GetMaxSize(resizeData.Definition2);
            if(resizeData.SplitterIndex == resizeData.Definition1Index)
                min1 = Math.Max(min1, resizeData.SplitterLength);
            else if(resizeData.SplitterIndex == resizeData.Definition2Index)
                min2 = Math.Max(min2, resizeData.SplitterLength);
            minDelta = -Math.Min(actualLength1 - min1, max2 - actualLength2);
            maxDelta = Math.Min(max1 - actualLength1, actualLength2 - min2);
        }

        /// <summary>
        /// Escape during a resize cancels it and reports Processed; every other case passes through
        /// with None.
        /// </summary>
        EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e) {
            if(resizeData != null && e.GetKey() == Key.Escape) {
                CancelResize();
                return EventPreProcessResult.Processed;
            }
            return EventPreProcessResult.None;
        }

        /// <summary>
        /// A snapshot taken at drag start. Stars, Pixels and the two definitions are init-only;
        /// Split mode replaces the whole object when the pair's size changes.
        /// </summary>
        sealed class ResizeData {
            public DockGroupLayoutPanel Grid { get; init; }
            public LayoutDefinition Definition1 { get; init; }
            public LayoutDefinition Definition2 { get; init; }
            public SplitBehavior SplitBehavior { get; set; }
            public int Definition1Index { get; set; }
            public int Definition2Index { get; set; }
            public int SplitterIndex { get; set; }
            public GridResizeDirection ResizeDirection { get; set; }
            public double OriginalDefinition1ActualLength { get; set; }
            public double OriginalDefinition2ActualLength { get; set; }
            public GridLength OriginalDefinition1Length { get; set; }
            public GridLength OriginalDefinition2Length { get; set; }
            public double Stars { get; init; }
            public double Pixels { get; init; }
            public double SplitterLength { get; set; }
            public PointerPressedEventArgs OriginalPointerPressedEventArgs { get; set; }
        }
    }
}
