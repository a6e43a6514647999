/*
 * Lets the user drag a thumb to resize two neighbouring dock groups in a grid panel: the group
 * that holds the thumb and the group whose dock index is one lower. When a drag starts,
 * InitializeResizeData finds both groups and their row or column definitions. It picks a split
 * behaviour from whether each is star- or pixel-sized and stores the original sizes in resizeData,
 * which every later step reads. Each drag delta is snapped to DragIncrement, clamped by min/max
 * sizes, turned into GridLengths and written to the groups' dock items. Escape during a drag
 * restores the stored sizes, and finishing the drag discards them.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Layout;
using Avalonia.Threading;
using Avalonia.Utilities;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal
{
    [Obsolete]
    public class DockGroupSplitterItem : Thumb
    {
        /// <summary>
        /// Shares the orientation property with DockGroup. Horizontal resizes columns (widths); any
        /// other value resizes rows (heights).
        /// </summary>
        public static readonly StyledProperty<Orientation> OrientationProperty =
            DockGroup.OrientationProperty.AddOwner<DockGroupSplitterItem>();

        public Orientation Orientation
        {
            get { return GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Step that drag deltas are snapped to. With 5, a move of 7.6 becomes Math.Round(1.52) * 5
        /// = 10. Zero turns the snapped delta into NaN.
        /// </summary>
        public double DragIncrement { get; set; } = 1;

        /// <summary>
        /// Per-drag state. It is null outside a drag, and also when no previous group was found.
        /// Every resize step returns early while it is null.
        /// </summary>
        private ResizeData resizeData;

        /// <summary>
        /// How pixel deltas become new lengths. The choice depends on which of the two definitions
        /// is star-sized.
        /// </summary>
        private enum SplitBehavior
        {
            Split,
            Resize1,
            Resize2,
            PixelSplit
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Registers for raw key events while attached, so Escape can cancel a drag in
            // PreProcessKeyEvents. The detach override removes the subscription.
            MxEventPreProcessManager.Instance.SubscribeKeyEvents(this, PreProcessKeyEvents);
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);
            // The press is stored only if resize data already exists. CancelResize uses it to
            // release pointer capture.
            if (resizeData != null)
                resizeData.OriginalPointerPressedEventArgs = e;
        }

        protected override void OnDragStarted(VectorEventArgs e)
        {
            base.OnDragStarted(e);
            // Builds the resize state once per drag. A second start during an active drag keeps
            // the first snapshot.
            if (resizeData != null)
                return;
            InitializeResizeData();
        }

        protected override void OnDragDelta(VectorEventArgs e)
        {
            base.OnDragDelta(e);
            if (resizeData == null) return;
            var horizontal = e.Vector.X;
            var vertical = e.Vector.Y;
            double increment = DragIncrement;

            // Snaps both axes to DragIncrement before use. With an increment of 1, a delta of 3.4
            // becomes 3.
            horizontal = Math.Round(horizontal / increment) * increment;
            vertical = Math.Round(vertical / increment) * increment;
            MoveSplitter(horizontal, vertical);
        }

        protected override void OnDragCompleted(VectorEventArgs e)
        {
            base.OnDragCompleted(e);
            // Dropping the state ends the resize. Later deltas are ignored until a new drag start
            // rebuilds it.
            resizeData = null;
        }

        /// <summary>
        /// Writes a length to the dock item of the panel child at definitionIndex. It relies on
        /// child positions matching definition positions, since the indices came from
        /// Children.IndexOf.
        /// </summary>
        private void SetDefinitionLength(int definitionIndex, GridLength value)
        {
            // Pixel lengths lose the splitter thickness, floored at 0: 250 with a 4-pixel splitter
            // becomes 246. Star lengths pass through unchanged.
            if (value.IsAbsolute)
                value = new GridLength(Math.Max(0, value.Value - resizeData.SplitterLength));
            DockManager.GetDockItem(resizeData.Grid.Children[definitionIndex])?.SetValue(resizeData.ResizeDirection == GridResizeDirection.Columns ? DockItemBase.DockWidthProperty : DockItemBase.DockHeightProperty, value);
        }

        private void CancelResize()
        {
            if (resizeData == null) return;
            // Restores both groups from the lengths captured at drag start.
            SetDefinitionLength(resizeData.Definition1Index, resizeData.OriginalDefinition1Length);
            SetDefinitionLength(resizeData.Definition2Index, resizeData.OriginalDefinition2Length);

            // Releases capture only if the captured visual lies inside this thumb, so capture held
            // by other controls is left alone.
            if (resizeData.OriginalPointerPressedEventArgs?.Pointer.Captured is Visual capturedVisual && this.IsVisualAncestorOf(capturedVisual))
                resizeData.OriginalPointerPressedEventArgs?.Pointer.Capture(null);
            resizeData = null;
        }

        private void InitializeResizeData()
        {
            // Without an enclosing DockGroupItemsPanel, no resize data is created, and the drag
            // changes nothing.
            var parentGrid = VisualTreeHelper.FindVisualParent<DockGroupItemsPanel>(this);
            if (parentGrid == null)
            {
                return;
            }

            // Finds the panel's direct child that contains this thumb; that child is the current
            // group.
            var parentItem = VisualTreeHelper.FindVisualParent(this,
                x => object.Equals(x.GetVisualParent(), parentGrid)
            ) as Control;

            // lets find, if current group has next group
            var currentIndex = DockGroup.GetIndex(parentItem);
            var prevGroupIndex = currentIndex - 1;
            // A group at dock index 0 has no previous group, so its splitter does not resize.
            if (prevGroupIndex < 0)
                return;

            // Despite its name, nextGroup is the panel child whose dock index is one lower than
            // the current group's.
            Control nextGroup = parentGrid.Children.Cast<Control>().FirstOrDefault(x => DockGroup.GetIndex(x) == prevGroupIndex);
            if (nextGroup == null)
            {
                return;
            }

            // lets find definitions
            var currentGroupIndex = parentGrid.Children.IndexOf(parentItem);
            var nextGroupIndex = parentGrid.Children.IndexOf(nextGroup);
            DefinitionBase nextGroupDefinition, currentGroupDefinition;
            if (Orientation == Orientation.Horizontal)
            {
                nextGroupDefinition = parentGrid.ColumnDefinitions[nextGroupIndex];
                currentGroupDefinition = parentGrid.ColumnDefinitions[currentGroupIndex];
            }
            else
            {
                nextGroupDefinition = parentGrid.RowDefinitions[nextGroupIndex];
                currentGroupDefinition = parentGrid.RowDefinitions[currentGroupIndex];
            }

            bool isNextGroupStar = IsStar(nextGroupDefinition);
            bool isCurrentGroupStar = IsStar(currentGroupDefinition);

            SplitBehavior splitBehavior;
            // If both rows (or columns) are star-sized, then
            // physically split the cell between the two.
            if (isNextGroupStar && isCurrentGroupStar)
                splitBehavior = SplitBehavior.Split;
            // If one is pixel sized, and the other star, resize the
            // star sized row/column
            else if (isCurrentGroupStar)
                splitBehavior = SplitBehavior.Resize1;
            else if (isNextGroupStar)
                splitBehavior = SplitBehavior.Resize2;
            // If both rows (columns) are pixel-sized, then redistribute the
            // pixels between the two.
            else
                splitBehavior = SplitBehavior.PixelSplit;

            GridResizeDirection resizeDirection = Orientation == Orientation.Horizontal ? GridResizeDirection.Columns : GridResizeDirection.Rows;

            // Totals over every star-sized definition, not just the two being resized. Resize1 and
            // Resize2 use the pixels-per-star ratio to turn a pixel size back into stars.
            double stars = 0;
            double pixels = 0;

            // calculate stars & pixels
            IAvaloniaReadOnlyList<DefinitionBase> definitions = resizeDirection == GridResizeDirection.Columns
                ? parentGrid.ColumnDefinitions : parentGrid.RowDefinitions;

            foreach (var definition in definitions)
            {
                GridLength length = GetLength(definition);
                if (length.IsStar)
                {
                    stars += length.Value;
                    pixels += GetActualLength(definition);
                }
            }

            // Definition1 is always the previous group and Definition2 the current one. A positive
            // change grows the previous group and shrinks the current one.
            resizeData = new ResizeData()
            {
                Grid = parentGrid,
                Definition1 = nextGroupDefinition,
                Definition2 = currentGroupDefinition,
                Definition1Index = nextGroupIndex,
                Definition2Index = currentGroupIndex,
                SplitBehavior = splitBehavior,
                ResizeDirection = resizeDirection,
                SplitterIndex = currentGroupIndex,
                SplitterLength = this.GetValue(DockGroupItemsControl.SplitterSizeProperty),
                OriginalDefinition1ActualLength = GetActualLength(nextGroupDefinition),
                OriginalDefinition2ActualLength = GetActualLength(currentGroupDefinition),
                OriginalDefinition1Length = GetLength(nextGroupDefinition),
                OriginalDefinition2Length = GetLength(currentGroupDefinition),
                Pixels = pixels,
                Stars = stars
            };
        }

        private void MoveSplitter(double horizontalChange, double verticalChange)
        {
            if (resizeData == null) return;

            // Only the axis matching Orientation is used. With layout rounding on, that value is
            // snapped to the control's layout scale.
            var change = Orientation == Orientation.Horizontal ? horizontalChange : verticalChange;
            if (UseLayoutRounding)
                change = LayoutHelper.RoundLayoutValue(change, LayoutHelper.GetLayoutScale(this));
            DefinitionBase definition1 = resizeData.Definition1;
            DefinitionBase definition2 = resizeData.Definition2;

            var actualLength1 = GetActualLength(definition1);
            var actualLength2 = GetActualLength(definition2);
            double separatorSpace = 1.0 + LayoutHelper.LayoutEpsilon;

            // In Split mode, the two definitions' combined size must stay within about one pixel
            // of the size at drag start. If it has drifted, the drag is cancelled and the original
            // lengths restored.
            if (resizeData.SplitBehavior == SplitBehavior.Split && !MathUtilities.AreClose(actualLength1 + actualLength2, resizeData.OriginalDefinition1ActualLength + resizeData.OriginalDefinition2ActualLength, separatorSpace))
            {
                CancelResize();
                return;
            }

            double minChange, maxChange;
            GetDeltaConstraints(out minChange, out maxChange);

            // Clamps the change to the range from GetDeltaConstraints, so neither definition goes
            // past its limits.
            change = Math.Min(Math.Max(change, minChange), maxChange);

            var newLength1 = actualLength1 + change;
            // The second length is computed from the total, so the two sizes always add up to the
            // same amount: 200 + 100 with change 30 gives 230 and 70.
            var newLength2 = actualLength1 + actualLength2 - newLength1;

            SetLengths(newLength1, newLength2);
        }

        private void SetLengths(double definition1Pixels, double definition2Pixels)
        {
            if (resizeData == null) return;
            GridLength newLength1 = default;
            GridLength newLength2 = default;

            switch (resizeData.SplitBehavior)
            {
                case SplitBehavior.Split:
                    {
                        // Keeps the original star total and splits it by the pixel ratio. Pixels
                        // 300 and 100 with original stars 1 and 1 give a ratio of 0.75, so 1.5 and
                        // 0.5 stars, rounded to five decimals.
                        var definition1Stars = definition1Pixels;
                        var definition2Stars = definition2Pixels;
                        var starRatio = definition1Stars / (definition1Stars + definition2Stars);

                        var totalStars = resizeData.OriginalDefinition1Length.Value + resizeData.OriginalDefinition2Length.Value;

                        definition1Stars = Math.Round(starRatio * totalStars, 5);
                        definition2Stars = Math.Round((1 - starRatio) * totalStars, 5);

                        newLength1 = new GridLength(definition1Stars, GridUnitType.Star);
                        newLength2 = new GridLength(definition2Stars, GridUnitType.Star);
                    }
                    break;
                case SplitBehavior.Resize1:
                    {
                        // Here the current group is star-sized: its pixels are turned into stars
                        // at the grid-wide ratio. With 600 star pixels over 3 stars, 200 pixels
                        // becomes 1 star.
                        var definition2Stars = (definition2Pixels / resizeData.Pixels) * resizeData.Stars;

                        newLength1 = new GridLength(definition1Pixels, GridUnitType.Pixel);
                        newLength2 = new GridLength(definition2Stars, GridUnitType.Star);
                    }
                    break;
                case SplitBehavior.Resize2:
                    {
                        // The reverse case: the previous group is star-sized and converted at the
                        // same grid-wide ratio, while the current group keeps a pixel length.
                        var definition1Stars = (definition1Pixels / resizeData.Pixels) * resizeData.Stars;

                        newLength1 = new GridLength(definition1Stars, GridUnitType.Star);
                        newLength2 = new GridLength(definition2Pixels, GridUnitType.Pixel);
                    }
                    break;
                case SplitBehavior.PixelSplit:
                    newLength1 = new GridLength(definition1Pixels, GridUnitType.Pixel);
                    newLength2 = new GridLength(definition2Pixels, GridUnitType.Pixel);
                    break;
            }
            SetDefinitionLength(resizeData.Definition1Index, newLength1);
            SetDefinitionLength(resizeData.Definition2Index, newLength2);
        }

        /// <summary>
        /// Limits how far the boundary can move. One definition shrinking must not go below its
        /// minimum while the other growing must not exceed its maximum.
        /// </summary>
        private void GetDeltaConstraints(out double minDelta, out double maxDelta)
        {
            var actualLength1 = GetActualLength(resizeData.Definition1);
            var min1 = GetMinSize(resizeData.Definition1);
            var max1 = GetMaxSize(resizeData.Definition1);

            var actualLength2 = GetActualLength(resizeData.Definition2);
            var min2 = GetMinSize(resizeData.Definition2);
            var max2 = GetMaxSize(resizeData.Definition2);

            // SplitterIndex is set to the current group's index, so in practice the second branch
            // runs and the current group keeps at least the splitter's thickness.
            if (resizeData.SplitterIndex == resizeData.Definition1Index)
            {
                min1 = Math.Max(min1, resizeData.SplitterLength);
            }
            else if (resizeData.SplitterIndex == resizeData.Definition2Index)
            {
                min2 = Math.Max(min2, resizeData.SplitterLength);
            }

            // Example: sizes 200 and 100, minimums 50 and 40, no maximums. The minimum delta is
            // -min(150, ∞) = -150, and the maximum delta is min(∞, 60) = 60.
            minDelta = -Math.Min(actualLength1 - min1, max2 - actualLength2);
            maxDelta = Math.Min(max1 - actualLength1, actualLength2 - min2);
        }

        private static double GetActualLength(DefinitionBase definition)
        {
            if (definition is ColumnDefinition columnDefinition)
                return columnDefinition.ActualWidth;
            // Any definition that is not a column is cast to RowDefinition.
            return ((RowDefinition)definition).ActualHeight;
        }

        private static GridLength GetLength(DefinitionBase definition)
        {
            if (definition is ColumnDefinition columnDefinition)
                return columnDefinition.Width;
            return ((RowDefinition)definition).Height;
        }

        private static bool IsColumnDefinition(DefinitionBase def)
        {
            return def is ColumnDefinition;
        }

        private static bool IsStar(DefinitionBase definition)
        {
            return GetLength(definition).IsStar;
        }

        private static double GetMinSize(DefinitionBase def)
        {
            return def.GetValue(IsColumnDefinition(def) ? ColumnDefinition.MinWidthProperty : RowDefinition.MinHeightProperty);
        }

        private static double GetMaxSize(DefinitionBase def)
        {
            return def.GetValue(IsColumnDefinition(def) ? ColumnDefinition.MaxWidthProperty : RowDefinition.MaxHeightProperty);
        }

        private EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e)
        {
            // Escape cancels only during an active resize and reports the key as handled. Other
            // keys, or Escape with no drag, pass through.
            if (resizeData != null && e.GetKey() == Key.Escape)
            {
                CancelResize();
                return EventPreProcessResult.Processed;
            }
            return EventPreProcessResult.None;
        }

        /// <summary>
        /// Snapshot taken at drag start. The original lengths are used to cancel and to rebuild
        /// star totals. The original actual lengths are used for the Split drift check.
        /// </summary>
        private sealed class ResizeData
        {
            public Grid Grid { get; init; }
            public SplitBehavior SplitBehavior;
            public DefinitionBase Definition1 { get; init; }
            public DefinitionBase Definition2 { get; init; }
            public int Definition1Index;
            public int Definition2Index;
            public int SplitterIndex;
            public GridResizeDirection ResizeDirection;

            public double OriginalDefinition1ActualLength;
            public double OriginalDefinition2ActualLength;

            public GridLength OriginalDefinition1Length;
            public GridLength OriginalDefinition2Length;

            /// <summary>
            /// Grid-wide star sum and the matching pixel size of those star definitions, both taken
            /// at drag start.
            /// </summary>
            public double Stars { get; init; }
            public double Pixels { get; init; }

            public double SplitterLength = 0.0;
            public PointerPressedEventArgs OriginalPointerPressedEventArgs;
        }
    }
}
