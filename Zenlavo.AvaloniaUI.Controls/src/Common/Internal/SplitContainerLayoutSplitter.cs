/*
 * Lets the user drag a splitter to resize the two definitions around it in the enclosing
 * SplitContainerLayoutPanel: definitions 0 and 2, with the splitter at index 1. When a drag
 * starts, a ResizeData snapshot records both definitions' lengths and picks a split behavior from
 * which sides are star-sized. Each drag delta is snapped to DragIncrement, clamped by the min and
 * max sizes, and written back as new GridLengths. Completing the drag drops the snapshot, while
 * Escape restores the original lengths and releases pointer capture. The cursor follows
 * IsResizingEnabled and Orientation.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Utilities;
using System;
using Avalonia.Layout;
using Avalonia.Platform;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Common.Internal {
    public class SplitContainerLayoutSplitter : SplitPanelLayoutSplitterBase {
        /// <summary>
        /// Holds the state of one drag. Whether resizeData is null is how every handler tells if a
        /// drag is in progress; completion, cancel and restart all reset it.
        /// </summary>
        private sealed class ResizeData {
            public SplitContainerLayoutPanel Grid { get; init; }
            public LayoutDefinition Definition1 { get; init; }
            public LayoutDefinition Definition2 { get; init; }

            /// <summary>
            /// Picked from which sides are star-sized; decides how SetLengths turns pixel sizes
            /// back into GridLengths.
            /// </summary>
            public SplitBehavior SplitBehavior;
            public int Definition1Index;
            public int Definition2Index;
            public int SplitterIndex;

            public double Stars { get; init; }
            public double Pixels { get; init; }

            /// <summary>
            /// Actual pixel lengths at drag start; in Split mode MoveSplitter compares their sum
            /// with the current sum to detect layout changes made outside the drag.
            /// </summary>
            public double OriginalDefinition1ActualLength;
            public double OriginalDefinition2ActualLength;
            /// <summary>
            /// Declared lengths at drag start, used by CancelResize to restore them, by
            /// Resize1/Resize2 for the unchanged side, and in Split mode as the pair's star total.
            /// </summary>
            public GridLength OriginalDefinition1Length;
            public GridLength OriginalDefinition2Length;
            public double SplitterLength;
            /// <summary>
            /// Kept so CancelResize can release the pointer capture that came with this press.
            /// </summary>
            public PointerPressedEventArgs OriginalPointerPressedEventArgs;
        }

        private ResizeData resizeData;
        bool isResizingEnabled = true;

        static readonly Cursor horizontalSplitterCursor = new Cursor(StandardCursorType.SizeWestEast);
        static readonly Cursor verticalSplitterCursor = new Cursor(StandardCursorType.SizeNorthSouth);

        internal static readonly DirectProperty<SplitContainerLayoutSplitter, bool> IsResizingEnabledProperty =
            AvaloniaProperty.RegisterDirect<SplitContainerLayoutSplitter, bool>(
                nameof(IsResizingEnabled),
                o => o.IsResizingEnabled,
                (o, v) => o.IsResizingEnabled = v,
                false, BindingMode.OneWay);

        internal bool IsResizingEnabled {
            get => isResizingEnabled;
            set { SetAndRaise(IsResizingEnabledProperty, ref isResizingEnabled, value); }
        }

        static SplitContainerLayoutSplitter() {
            IsResizingEnabledProperty.Changed.AddClassHandler<SplitContainerLayoutSplitter>((x, e) => x.OnIsResizingEnabledChanged(e));
        }

        protected override void OnPointerEntered(PointerEventArgs e) {
            base.OnPointerEntered(e);
            UpdateCursor();
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);

            // The press is recorded only while resize data exists.
            if(resizeData != null)
                resizeData.OriginalPointerPressedEventArgs = e;
        }
        protected override void OnDragStarted(VectorEventArgs e) {
            base.OnDragStarted(e);
            // When a drag is already tracked, its existing snapshot is kept rather than rebuilt.
            if(!IsResizingEnabled || resizeData != null)
                return;
            InitializeResizeData();
        }
        protected override void OnDragDelta(VectorEventArgs e) {
            base.OnDragDelta(e);
            if(resizeData is null)
                return;
            var horizontalChange = e.Vector.X;
            var verticalChange = e.Vector.Y;
            double increment = DragIncrement;
            // Snaps to multiples of DragIncrement: with an increment of 10, a move of 14 gives
            // Math.Round(1.4)*10 = 10, and 17 gives 20.
            horizontalChange = Math.Round(horizontalChange / increment) * increment;
            verticalChange = Math.Round(verticalChange / increment) * increment;
            MoveSplitter(horizontalChange, verticalChange);
        }
        protected override void OnDragCompleted(VectorEventArgs e) {
            base.OnDragCompleted(e);
            this.resizeData = null;
        }

        /// <summary>
        /// Writes only Width, whatever the Orientation is.
        /// </summary>
        void SetDefinitionLength(LayoutDefinition def, GridLength value) {
            def.Width = value;
        }
        void CancelResize() {
            if(resizeData is null)
                return;

            SetDefinitionLength(resizeData.Definition1, resizeData.OriginalDefinition1Length);
            SetDefinitionLength(resizeData.Definition2, resizeData.OriginalDefinition2Length);
            // Capture is released only when this splitter is a visual ancestor of the captured
            // visual, so capture held elsewhere is left alone.
            if(resizeData.OriginalPointerPressedEventArgs?.Pointer.Captured is Visual pointerCaptured &&
                this.IsVisualAncestorOf(pointerCaptured)) {
                resizeData.OriginalPointerPressedEventArgs?.Pointer.Capture(null);
            }
            resizeData = null;
        }

        void InitializeResizeData() {
            // With no enclosing panel no snapshot is made, so later drag deltas do nothing.
            var panel = VisualTreeHelper.FindVisualParent<SplitContainerLayoutPanel>(this);
            if(panel is null)
                return;
            // The panel's Definitions must hold at least three entries, with the splitter sitting
            // between entries 0 and 2.
            var def1 = panel.Definitions[0];
            var def2 = panel.Definitions[2];

            bool star1 = IsStar(def1);
            bool star2 = IsStar(def2);

            // Both star gives Split. If only def1 is star, def2 is resized in pixels (Resize2),
            // and the reverse gives Resize1. If neither is star, both get pixels.
            SplitBehavior split;
            if(star1 && star2)
                split = SplitBehavior.Split;
            else
                split = star1 ? SplitBehavior.Resize2 : star2 ? SplitBehavior.Resize1 : SplitBehavior.PixelSplit;

            //init pixels
            double stars = 0;
            double pixels = 0;

            // Sums star values and actual lengths over every star definition in the panel, not
            // just the two being resized.
            foreach(var def in panel.Definitions) {
                var length = GetLength(def);
                if(length.IsStar) {
                    stars += length.Value;
                    pixels += GetActualLength(def);
                }
            }

            resizeData = new ResizeData() {
                Grid = panel,
                Definition1 = def1,
                Definition2 = def2,

                Definition1Index = 0,
                Definition2Index = 2,
                SplitBehavior = split,
                SplitterIndex = 1,
                SplitterLength = Orientation == Orientation.Horizontal ? Bounds.Width : Bounds.Height,

                OriginalDefinition1ActualLength = GetActualLength(def1),
                OriginalDefinition2ActualLength = GetActualLength(def2),
                OriginalDefinition1Length = GetLength(def1),
                OriginalDefinition2Length = GetLength(def2),

                Pixels = pixels,
                Stars = stars
            };
        }
        void MoveSplitter(double horizontalChange, double verticalChange) {
            if(resizeData is null)
                return;

            // Only the axis matching Orientation counts; a horizontal splitter uses X.
            double change = Orientation == Orientation.Horizontal ? horizontalChange : verticalChange;

            if(UseLayoutRounding)
                change = LayoutHelper.RoundLayoutValue(change, LayoutHelper.GetLayoutScale(this));

            LayoutDefinition def1 = resizeData.Definition1;
            LayoutDefinition def2 = resizeData.Definition2;

            double actualLength1 = GetActualLength(def1);
            double actualLength2 = GetActualLength(def2);

            double precision = 1 + LayoutHelper.LayoutEpsilon;

            // In Split mode, if the pair's current actual total differs from the drag-start total
            // by about a pixel or more, the layout changed during the drag. The snapshot is
            // rebuilt from current sizes and the same change is applied again; the rebuilt totals
            // match, so the retry does not loop.
            if(resizeData.SplitBehavior == SplitBehavior.Split &&
                 !MathUtilities.AreClose(actualLength1 + actualLength2,
                 resizeData.OriginalDefinition1ActualLength + resizeData.OriginalDefinition2ActualLength,
                 precision)) {

                RestartResize();
                MoveSplitter(horizontalChange, verticalChange);
                return;
            }

            GetDeltaConstraints(out double minDelta, out double maxDelta);

            // Example: left 100 with min 20, right 200 with min 50, both max unbounded, gives a
            // range of -80 to 150, so a change of -120 becomes -80.
            change = Math.Min(Math.Max(change, minDelta), maxDelta);

            double newLength1 = actualLength1 + change;
            // The pair's total stays constant: lengths 100 and 200 with change 30 give 130 and
            // 170.
            double newLength2 = actualLength1 + actualLength2 - newLength1;

            SetLengths(newLength1, newLength2);
        }
        void RestartResize() {
            resizeData = null;
            InitializeResizeData();
        }
        void SetLengths(double definition1Pixels, double definition2Pixels) {
            if(resizeData is null)
                return;

            GridLength length1 = new GridLength(), length2 = new GridLength();

            switch(resizeData.SplitBehavior) {
                case SplitBehavior.Split:
                    double px1 = definition1Pixels;
                    double px2 = definition2Pixels;

                    // Keeps the pixel ratio but reuses the original star total. Example: pixels
                    // 130 and 170 give factor 0.433, and with original lengths 1* and 1* (total 2)
                    // the result is 0.867* and 1.133*.
                    double factor = px1 / (px1 + px2);

                    double pixelsAvailable = resizeData.OriginalDefinition1Length.Value + resizeData.OriginalDefinition2Length.Value;

                    px1 = factor * pixelsAvailable;
                    px2 = (1 - factor) * pixelsAvailable;

                    length1 = new GridLength(px1, GridUnitType.Star);
                    length2 = new GridLength(px2, GridUnitType.Star);
                    break;

                case SplitBehavior.Resize1:
                    // Only the pixel side gets a new length; the star side takes up whatever space
                    // is left.
                    length1 = new GridLength(definition1Pixels, GridUnitType.Pixel);
                    length2 = resizeData.OriginalDefinition2Length; // don't change length
                    break;
                case SplitBehavior.Resize2:
                    length1 = resizeData.OriginalDefinition1Length; // don't change length
                    length2 = new GridLength(definition2Pixels, GridUnitType.Pixel);
                    break;
                case SplitBehavior.PixelSplit:
                    length1 = new GridLength(definition1Pixels, GridUnitType.Pixel);
                    length2 = new GridLength(definition2Pixels, GridUnitType.Pixel);
                    break;
            }

            SetDefinitionLength(resizeData.Definition1, length1);
            SetDefinitionLength(resizeData.Definition2, length2);
        }

        void GetDeltaConstraints(out double minDelta, out double maxDelta) {
            double leftActual = GetActualLength(resizeData.Definition1);
            double leftMinSize = GetMinSize(resizeData.Definition1);
            double leftMaxSize = GetMaxSize(resizeData.Definition1);

            double rightActual = GetActualLength(resizeData.Definition2);
            double rightMinSize = GetMinSize(resizeData.Definition2);
            double rightMaxSize = GetMaxSize(resizeData.Definition2);

            if(resizeData.SplitterIndex == resizeData.Definition1Index) {
                leftMinSize = Math.Max(leftMinSize, resizeData.SplitterLength);
            }
            else if(resizeData.SplitterIndex == resizeData.Definition2Index) {
                rightMinSize = Math.Max(rightMinSize, resizeData.SplitterLength);
            }

            // minDelta is how far the splitter can move back: limited by how much the left side
            // can shrink and the right side can grow. maxDelta mirrors this.
            minDelta = -Math.Min(leftActual - leftMinSize, rightMaxSize - rightActual);
            maxDelta = Math.Min(leftMaxSize - leftActual, rightActual - rightMinSize);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            // Escape cancels only an active drag, restoring the drag-start lengths.
            if(e.Key == Key.Escape && resizeData != null) {
                CancelResize();
            }
        }
        void OnIsResizingEnabledChanged(AvaloniaPropertyChangedEventArgs e) {
            UpdateCursor();
        }

        void UpdateCursor() {
            // When resizing is disabled, the local cursor is cleared so any inherited or styled
            // cursor applies.
            if(IsResizingEnabled)
                this.Cursor = Orientation == Orientation.Horizontal ? horizontalSplitterCursor : verticalSplitterCursor;
            else this.ClearValue(CursorProperty);
        }
    }
}
