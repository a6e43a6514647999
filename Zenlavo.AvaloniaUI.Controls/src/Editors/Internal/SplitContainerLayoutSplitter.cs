/*
 * Splitter between two panes of an ancestor SplitContainerLayoutPanel: definitions 0 and 2, with
 * the splitter at slot 1. When a drag starts, it snapshots both definitions and picks a resize
 * mode from which of them are star-sized. Each drag delta is snapped to DragIncrement, optionally
 * layout-rounded, clamped to the panes' min and max sizes, and written to the definitions' Width.
 * Completing the drag drops the snapshot, while Escape first restores the original lengths and
 * releases pointer capture. IsResizingEnabled gates starting a resize and also chooses between the
 * resize cursor and the default one.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.VisualTree;
using System;
using Math = System.Math;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Internal;

public class SplitContainerLayoutSplitter : SplitPanelLayoutSplitterBase {
      
    /// <summary>
    /// The class handler registered in the static constructor refreshes the cursor whenever this
    /// property changes.
    /// </summary>
    internal static readonly DirectProperty<SplitContainerLayoutSplitter, bool> IsResizingEnabledProperty =
        AvaloniaProperty.RegisterDirect<SplitContainerLayoutSplitter, bool>(
            nameof(IsResizingEnabled), x => x.IsResizingEnabled, (x, v) => x.IsResizingEnabled = v, false);
    static SplitContainerLayoutSplitter() {
        IsResizingEnabledProperty.Changed.AddClassHandler<SplitContainerLayoutSplitter>((x, e) => x.OnIsResizingEnabledChanged(e));
    }


    bool isResizingEnabled = true;
    internal bool IsResizingEnabled {
        get => isResizingEnabled;
        set => SetAndRaise(IsResizingEnabledProperty, ref isResizingEnabled, value);
    }

    private static readonly Cursor horizontalSplitterCursor = new Cursor(StandardCursorType.SizeWestEast);
    private static readonly Cursor verticalSplitterCursor = new Cursor(StandardCursorType.SizeNorthSouth);
    /// <summary>
    /// Snapshot of the active drag. It is null when no resize is in progress, and the drag, key and
    /// cancel handlers then do nothing.
    /// </summary>
    ResizeData resizeData = null;
    protected override void OnPointerEntered(PointerEventArgs e) {
        base.OnPointerEntered(e);
        UpdateCursor();
    }
    private void OnIsResizingEnabledChanged(AvaloniaPropertyChangedEventArgs e) {
        UpdateCursor();
    }
    private void UpdateCursor() {
        // The cursor arrow follows the drag axis: west-east for horizontal orientation,
        // north-south otherwise.
        if(IsResizingEnabled)
            base.Cursor = Orientation == Orientation.Horizontal ? horizontalSplitterCursor : verticalSplitterCursor;
        else
            this.ClearValue(Avalonia.Input.InputElement.CursorProperty);
    }
    protected override void OnPointerPressed(PointerPressedEventArgs e) {
        base.OnPointerPressed(e);
        // Recorded only while a resize is active, so CancelResize can release the pointer capture.
        if(resizeData != null)
            resizeData.OriginalPointerPressedEventArgs = e;
    }
    protected override void OnDragStarted(VectorEventArgs e) {
        base.OnDragStarted(e);
        // With resizing disabled no snapshot is taken, so the following drag deltas are ignored.
        if(IsResizingEnabled && resizeData == null) { 
            InitializeResizeData();
        }
    }
 
    protected override void OnDragDelta(VectorEventArgs e) {
        base.OnDragDelta(e);
        if(resizeData == null)
            return;
        double horizontalChange = e.Vector.X;
        double verticalChange = e.Vector.Y;
        double increment = DragIncrement;
        // With an increment of 5, a drag of 12.6 becomes 2.52 steps, rounds to 3, and moves 15
        // pixels.
        horizontalChange = Math.Round(horizontalChange / increment) * increment;
        verticalChange = Math.Round(verticalChange / increment) * increment;
        this.MoveSplitter(horizontalChange, verticalChange);
    }
    protected override void OnDragCompleted(VectorEventArgs e) {
        base.OnDragCompleted(e);
        resizeData = null;
    }
    void SetDefinitionLength(LayoutDefinition def, GridLength value) {
        // Only Width is written, whatever the orientation.
        def.Width = value;
    }
    void CancelResize() {
        if(resizeData == null)
            return;
        SetDefinitionLength(resizeData.Definition1, resizeData.OriginalDefinition1Length);
        SetDefinitionLength(resizeData.Definition2, resizeData.OriginalDefinition2Length);
        var originalSource = (resizeData.OriginalPointerPressedEventArgs?.Pointer.Captured as Visual);
        // Capture is released only if the captured visual lies inside this splitter.
        if(originalSource != null && this.IsVisualAncestorOf(originalSource))
            resizeData.OriginalPointerPressedEventArgs?.Pointer.Capture(null);
        resizeData = null;
    }
    void InitializeResizeData() {
        SplitContainerLayoutPanel grid = this.FindVisualParent<SplitContainerLayoutPanel>();
        // Without a panel ancestor the snapshot stays null and the drag has no effect.
        if(grid == null)
            return;
        LayoutDefinition definition1 = grid.Definitions[0];
        // Indexes 0 and 2 assume a pane, splitter, pane layout in the panel's definitions.
        LayoutDefinition definition2 = grid.Definitions[2];
        bool isStarDefinition1 = IsStar(definition1);
        bool isStarDefinition2 = IsStar(definition2);
        SplitBehavior splitBehavior;
        // Both star: star weights are redistributed. Only definition 1 star: only definition 2
        // gets pixels. Only definition 2 star: only definition 1 gets pixels. Neither star: both
        // get pixels.
        if(isStarDefinition1 && isStarDefinition2) {
            splitBehavior = SplitBehavior.Split;
        } else {
            splitBehavior = isStarDefinition1 ? SplitBehavior.Resize2 : isStarDefinition2 ? SplitBehavior.Resize1 : SplitBehavior.PixelSplit;
        }
        double stars = 0;
        double pixels = 0;
        // Totals the star weight and actual size of every star definition in the panel.
        foreach(LayoutDefinition definition in grid.Definitions) {
            GridLength definitionLength = GetLength(definition);
            if(definitionLength.IsStar) {
                stars += definitionLength.Value;
                pixels += GetActualLength(definition);
            }
        }
        this.resizeData = new ResizeData {
            Grid = grid,
            Definition1 = definition1,
            Definition2 = definition2,
            Definition1Index = 0,
            Definition2Index = 2,
            SplitBehavior = splitBehavior,
            SplitterIndex = 1,
            SplitterLength = (Orientation == Orientation.Horizontal) ? Bounds.Width : Bounds.Height,
            OriginalDefinition1ActualLength = GetActualLength(definition1),
            OriginalDefinition2ActualLength = GetActualLength(definition2),
            OriginalDefinition1Length = GetLength(definition1),
            OriginalDefinition2Length = GetLength(definition2),
            Pixels = pixels, Stars = stars
        };
    }
    void MoveSplitter(double horizontalChange, double verticalChange) {
        if(resizeData == null)
            return;
        double change = Orientation == Orientation.Horizontal ? horizontalChange : verticalChange;
        if(UseLayoutRounding) {
            // Rounds the change to the layout scale so the panes land on device pixels.
            change = LayoutHelper.RoundLayoutValue(change, LayoutHelper.GetLayoutScale(this));
        }
        LayoutDefinition definition1 = resizeData.Definition1;
        LayoutDefinition definition2 = resizeData.Definition2;
        double definitionActualLength1 = GetActualLength(definition1);
        double definitionActualLength2 = GetActualLength(definition2);
        // Tolerance of just over one pixel, so rounding drift does not count as an outside size
        // change.
        double delta = 1 + LayoutHelper.LayoutEpsilon;
        // In Split mode, if the two panes' combined size no longer matches the snapshot, the
        // snapshot is retaken and the move replayed against current sizes. The fresh snapshot
        // matches, so the replay does not recurse again.
        if(resizeData.SplitBehavior == SplitBehavior.Split && !Avalonia.Utilities.MathUtilities.AreClose(definitionActualLength1 + definitionActualLength2, resizeData.OriginalDefinition1ActualLength + resizeData.OriginalDefinition2ActualLength, delta)) {
            RestartResize();
            this.MoveSplitter(horizontalChange, verticalChange);
            return;
        }
        GetDeltaConstraints(out var minChange, out var maxChange);
        // Clamped so neither pane passes its min or max size.
        change = Math.Min(Math.Max(change, minChange), maxChange);
        double definition1Pixels = definitionActualLength1 + change;
        // Pane 2 absorbs what pane 1 gains or loses, so their sum stays constant. With 200 and 300
        // and a change of +50, the result is 250 and 250.
        double definition2Pixels = definitionActualLength1 + definitionActualLength2 - definition1Pixels;
        SetLengths(definition1Pixels, definition2Pixels);
    }
    private void RestartResize() {
        resizeData = null;
        InitializeResizeData();
    }
    void SetLengths(double definition1Pixels, double definition2Pixels) {
        if(resizeData == null)
            return;
        var definition1Value = new GridLength();
        var definition2Value = new GridLength();
        switch(resizeData.SplitBehavior) {
            case SplitBehavior.Split:
                double definition1ProportionalLength = definition1Pixels;
                double definition2ProportionalLength = definition2Pixels;
                // With 250 and 250 pixels and original weights of 1* and 3*, the proportion is 0.5
                // of a total of 4, giving 2* and 2*. The star total is kept, so other star
                // definitions keep their share.
                double proportion = definition1ProportionalLength / (definition1ProportionalLength + definition2ProportionalLength);
                double definitionsLength = resizeData.OriginalDefinition1Length.Value + resizeData.OriginalDefinition2Length.Value;
                definition1ProportionalLength = proportion * definitionsLength;
                definition2ProportionalLength = (1 - proportion) * definitionsLength;
                definition1Value = new GridLength(definition1ProportionalLength, GridUnitType.Star);
                definition2Value = new GridLength(definition2ProportionalLength, GridUnitType.Star);
                break;
            case SplitBehavior.Resize1:
                definition1Value = new GridLength(definition1Pixels, GridUnitType.Pixel);
                // Only the pixel pane is resized; the star pane keeps its original length and
                // takes up the difference.
                definition2Value = resizeData.OriginalDefinition2Length;
                break;
            case SplitBehavior.Resize2:
                definition1Value = resizeData.OriginalDefinition1Length;
                definition2Value = new GridLength(definition2Pixels, GridUnitType.Pixel);
                break;
            case SplitBehavior.PixelSplit:
                definition1Value = new GridLength(definition1Pixels, GridUnitType.Pixel);
                definition2Value = new GridLength(definition2Pixels, GridUnitType.Pixel);
                break;
        }
        SetDefinitionLength(resizeData.Definition1, definition1Value);
        SetDefinitionLength(resizeData.Definition2, definition2Value);
    }
    /// <summary>
    /// Pane 1 may shrink until it reaches its minimum or pane 2 reaches its maximum. With pane 1 at
    /// 200 and min 50, and pane 2 at 300 and max 350, minDelta is -min(150, 50) = -50.
    /// </summary>
    void GetDeltaConstraints(out double minDelta, out double maxDelta) {
        double definition1ActualLength = GetActualLength(resizeData.Definition1);
        double definition1MinSize = GetMinSize(resizeData.Definition1);
        double definition1MaxSize = GetMaxSize(resizeData.Definition1);
        double definition2ActualLength = GetActualLength(resizeData.Definition2);
        double definition2MinSize = GetMinSize(resizeData.Definition2);
        double definition2MaxSize = GetMaxSize(resizeData.Definition2);
        // Applies only when the splitter slot equals a pane index, raising that pane's minimum to
        // the splitter thickness.
        if(resizeData.SplitterIndex == resizeData.Definition1Index) {
            definition1MinSize = Math.Max(definition1MinSize, resizeData.SplitterLength);
        } else if(resizeData.SplitterIndex == resizeData.Definition2Index) {
            definition2MinSize = Math.Max(definition2MinSize, resizeData.SplitterLength);
        }
        minDelta = -Math.Min(definition1ActualLength - definition1MinSize, definition2MaxSize - definition2ActualLength);
        maxDelta = Math.Min(definition1MaxSize - definition1ActualLength, definition2ActualLength - definition2MinSize);
    }
    protected override void OnKeyDown(KeyEventArgs e) {
        base.OnKeyDown(e);
        // Escape restores the snapshot lengths only during an active resize.
        if(e.Key == Key.Escape && resizeData != null) {
            CancelResize();
        }
    }
    /// <summary>
    /// Per-drag snapshot: the original lengths for cancelling, the mode for SetLengths, and the
    /// indexes and splitter thickness for the constraints.
    /// </summary>
    private sealed class ResizeData {
        public SplitPanelLayoutSplitterBase.SplitBehavior SplitBehavior;
        public int Definition1Index;
        public int Definition2Index;
        public int SplitterIndex;
        public double OriginalDefinition1ActualLength;
        public double OriginalDefinition2ActualLength;
        public GridLength OriginalDefinition1Length;
        public GridLength OriginalDefinition2Length;
        public double SplitterLength;
        public PointerPressedEventArgs OriginalPointerPressedEventArgs;
        public SplitContainerLayoutPanel Grid { get; init; }
        public LayoutDefinition Definition1 { get; init; }
        public LayoutDefinition Definition2 { get; init; }
        public double Stars { get; init; }
        public double Pixels { get; init; }
    }
}
