/*
 * Lays out a multi-level band header as a tree of BandHeaderControl containers, with fixed-left
 * and fixed-right regions around a horizontally scrolled middle. Measure first moves the
 * containers of bands that are out of view into a free queue. It then walks every root band
 * recursively, reusing or creating containers and stacking header heights. Arrange positions roots
 * and descendants in panel coordinates, clips scrollable headers where they pass under the fixed
 * regions, and parks unused containers off-screen. DataControl supplies widths and the band tree
 * and must be set before layout runs.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

/// <summary>
/// A panel that displays band hierarchy layout using BandHeaderControl elements.
/// Handles measurement, positioning, and rendering logic for bands.
/// </summary>
public class BandHeadersPanel : Panel {
    /// <summary>
    /// A separator is built from this template only when a fixed region appears; an existing
    /// separator is kept, so changing the template later does not rebuild it.
    /// </summary>
    public static readonly StyledProperty<DataTemplate> FixedSeparatorTemplateProperty =
        AvaloniaProperty.Register<BandHeadersPanel, DataTemplate>(nameof(FixedSeparatorTemplate));


    /// <summary>
    /// Maps each band that currently has a header to its container. Containers of bands that leave
    /// the view move to freeContainers, stay in Children, and are arranged off-screen until
    /// GetOrCreateContainer gives them to another band.
    /// </summary>
    private readonly Dictionary<BandInfo, BandHeaderControl> bandHeadersCache = [];
    private readonly Queue<BandHeaderControl> freeContainers = [];
    bool allowVirtualization = true;

    Control? fixedLeftSeparator;
    Control? fixedRightSeparator;

    double offset;

    public DataTemplate FixedSeparatorTemplate {
        get { return GetValue(FixedSeparatorTemplateProperty); }
        set { SetValue(FixedSeparatorTemplateProperty, value); }
    }
    
    internal DataControlBase? DataControl { get; set; }

    public double Offset {
        get => offset;
        // With virtualization the set of visible bands depends on the offset, so containers must
        // be measured again; without it every header already exists and only positions change.
        set {
            if (offset == value)
                return;

            offset = value;
            if (AllowVirtualization)
                InvalidateMeasure();
            else
                InvalidateArrange();
        }
    }

    /// <summary>
    /// Enables or disables virtualization. When false, bands are measured and arranged regardless
    /// of visibility within current offset.
    /// </summary>
    public bool AllowVirtualization {
        get => allowVirtualization;
        set {
            if (allowVirtualization == value)
                return;

            // Dropping all containers and separators makes the next measure rebuild them under the
            // new visibility rule.
            allowVirtualization = value;
            Children.Clear();
            fixedLeftSeparator = null;
            fixedRightSeparator = null;
            bandHeadersCache.Clear();
            freeContainers.Clear();
            InvalidateMeasure();
        }
    }

    /// <summary>
    /// Returns the total width of the scrollable roots and both fixed regions, and the tallest
    /// stacked height of any root. StoreReusableItems runs before the loop so that containers of
    /// bands that left the view are free for the bands that entered it.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize) {
        UpdateFixedSeparatorsIfNeeded(availableSize);
        StoreReusableItems(availableSize.Width);
        double requiredWidth = 0;
        double result = 0;

        double availableWidth = availableSize.Width 
            - DataControl!.FixedLeftColumnWidthCore 
            - DataControl!.FixedRightColumnWidthCore;
        
        foreach (var rootBandInfo in DataControl!.ActualBands)
        {
            // measure all children within band even starting from outside band region
            result = Math.Max(result, MeasureBand(rootBandInfo, requiredWidth, availableWidth));
            // Fixed roots are counted through the fixed widths added below, not in the scrollable
            // run. For example, scrollable roots of 200 and 300 with fixed widths 100 and 80 give
            // a desired width of 680.
            if (rootBandInfo.FixedMode == FixedMode.None)
                requiredWidth += rootBandInfo.HeaderWidth;
        }
        
        return new Size(requiredWidth + DataControl!.FixedLeftColumnWidthCore + DataControl!.FixedRightColumnWidthCore, result);
    }

    void UpdateFixedSeparatorsIfNeeded(Size availableSize) {
        UpdateFixedSeparator(DataControl!.FixedLeftColumnWidthCore > 0, ref fixedLeftSeparator, availableSize);
        UpdateFixedSeparator(DataControl!.FixedRightColumnWidthCore > 0, ref fixedRightSeparator, availableSize);
    }

    /// <summary>
    /// Keeps one separator in Children while its fixed region has a positive width, measuring it at
    /// the separator width and full height. It is removed once that width drops to zero.
    /// </summary>
    void UpdateFixedSeparator(bool hasFixedColumns, ref Control? fixedSeparator, Size availableSize) {
        if (hasFixedColumns) {
            if (fixedSeparator is null) {
                fixedSeparator = CreateSeparator();
                Children.Add(fixedSeparator!);
            }
            fixedSeparator!.Measure(new Size(DataControl!.FixedColumnSeparatorWidthCore, availableSize.Height));
            return;
        }
        if (fixedSeparator is not null) {
            Children.Remove(fixedSeparator);
            fixedSeparator = null;
        }
    }

    /// <summary>
    /// Collects every band that should have a header at the current offset, then queues the
    /// containers of all other cached bands for reuse. The fixed widths are subtracted here so the
    /// window matches the one MeasureBand tests against.
    /// </summary>
    private void StoreReusableItems(double availableWidth)
    {
        var visibleBands = new HashSet<BandInfo>();
        availableWidth -= (DataControl!.FixedLeftColumnWidthCore + DataControl!.FixedRightColumnWidthCore);
        FillVisibleBands(DataControl!.ActualBands, visibleBands, 0, availableWidth);
        foreach (var itemClient in bandHeadersCache.Keys)
        {
            if (!visibleBands.Contains(itemClient))
            {
                freeContainers.Enqueue(bandHeadersCache[itemClient]);
                bandHeadersCache.Remove(itemClient);
            }
        }
    }


    /// <summary>
    /// A scrollable band counts when its span overlaps the window from Offset to Offset +
    /// availableWidth, and its children start at the parent's offset. With Offset 100 and width
    /// 300, a band at 0 of width 120 counts because 120 &gt; 100, while one starting at 400 does
    /// not. Fixed bands bring their whole subtree and do not advance bandOffset.
    /// </summary>
    void FillVisibleBands(IList<BandInfo> bandsInfo, HashSet<BandInfo> visibleBands, double bandOffset, double availableWidth) {
        foreach (var info in bandsInfo) {
            if (info.FixedMode != FixedMode.None) {
                AddVisibleBands(visibleBands, info);
                continue;
            }

            // skip bands with headers outside the visible area
            if (!AllowVirtualization || (bandOffset + info.HeaderWidth > Offset && bandOffset < Offset + availableWidth)) {
                visibleBands.Add(info);
                FillVisibleBands(info.Children, visibleBands, bandOffset, availableWidth);
            }

            bandOffset += info.HeaderWidth;
        }
    }
    void AddVisibleBands(HashSet<BandInfo> visibleBands, BandInfo bandInfo) {
        visibleBands.Add(bandInfo);
        foreach (var child in bandInfo.Children)
            AddVisibleBands(visibleBands, child);
    }
    /// <summary>
    /// Returns the header height plus the tallest child column, or 0 for a scrollable band outside
    /// the window, which then gets no container. Children of a fixed band are not advanced along
    /// the scroll axis.
    /// </summary>
    double MeasureBand(BandInfo bandInfo, double hOffset, double availableWidth) {
        if (AllowVirtualization && bandInfo.FixedMode == FixedMode.None) {
            if (hOffset + bandInfo.HeaderWidth <= Offset || hOffset >= Offset + availableWidth)
                return 0;
        }
        double headerHeight = 0;
        BandHeaderControl container = GetOrCreateContainer(bandInfo);
        UpdateLineState(bandInfo, container);
        container.Measure(new Size(bandInfo.HeaderWidth, double.PositiveInfinity));
        headerHeight = container.DesiredSize.Height;
        
        double childHeight = 0;
        foreach (var child in bandInfo.Children) {
            childHeight = Math.Max(childHeight, MeasureBand(child, hOffset, availableWidth));
            if (bandInfo.FixedMode == FixedMode.None)
                hOffset += child.HeaderWidth;
        }
        return headerHeight + childHeight;
    }
    void UpdateLineState(BandInfo bandInfo, BandHeaderControl bandHeader) {
        bandHeader.IsVerticalLineVisible = bandInfo.IsVerticalLineVisible;
        bandHeader.HasBandSeparator = bandInfo.HasBandSeparator;
        bandHeader.FixedMode = bandInfo.FixedMode;
    }
    
    /// <summary>
    /// A reused container is already in Children and only gets a new DataContext, while a new one
    /// is added to Children. In both cases the band is cached, so a repeated call in the same pass
    /// returns the same container.
    /// </summary>
    BandHeaderControl GetOrCreateContainer(BandInfo bandInfo) {
        if (bandHeadersCache.TryGetValue(bandInfo, out var container))
            return container;

        if (freeContainers.Count > 0) {
            container = freeContainers.Dequeue();
            container.DataContext = bandInfo.Band;
        }
        else {
            container = new BandHeaderControl {
                DataContext = bandInfo.Band
            };
            Children.Add(container);
        }
        container.BandInfo = bandInfo;
        bandHeadersCache.Add(bandInfo, container);
        return container;
    }
    public void UpdateHeaderAppearance() {
        foreach(var keyValue in bandHeadersCache)
            UpdateLineState(keyValue.Key, keyValue.Value);
    }
    public void UpdateResizeGrip() {
        foreach (var keyValue in bandHeadersCache.Values)
            keyValue.UpdateResizeGrip();
    }
    /// <summary>
    /// Root bands start at -Offset. Free containers are placed left of x = 0 by their own width
    /// plus 100, which puts them outside the panel while keeping them in the visual tree.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize) {
        ArrangeRootBands(DataControl!.ActualBands, -Offset, finalSize);
        foreach (var container in freeContainers) {
            container.Arrange(new(-100 - container.Bounds.Width, 0, container.Bounds.Width, container.Bounds.Height));
        }
        return finalSize;
    }
    /// <summary>
    /// The left separator sits at the right edge of the fixed-left width, and the right separator
    /// at the left edge of the fixed-right width, so right-fixed bands start after it.
    /// hOffsetVisual and visualWidth give the region, in panel coordinates, in which descendants
    /// are tested for visibility.
    /// </summary>
    void ArrangeRootBands(IList<BandInfo> bandsInfo, double hOffset, Size finalSize) {
        var fixedLeftWidth = DataControl!.FixedLeftColumnWidthCore;
        var fixedRightWidth = DataControl!.FixedRightColumnWidthCore;
        var fixedSeparatorWidth = DataControl!.FixedColumnSeparatorWidthCore;

        fixedLeftSeparator?.Arrange(new(fixedLeftWidth - fixedSeparatorWidth, 0, fixedSeparatorWidth, finalSize.Height));
        fixedRightSeparator?.Arrange(new(finalSize.Width - fixedRightWidth, 0, fixedSeparatorWidth, finalSize.Height));

        double leftFixedRunningWidth = 0;
        double rightFixedRunningWidth = 0;
        double scrollableRunningWidth = 0;
        foreach (var bandInfo in bandsInfo) {
            double accumulatedX;
            double hOffsetVisual;
            double visualWidth = finalSize.Width;
            if (bandInfo.FixedMode == FixedMode.Left) {
                hOffsetVisual = 0;
                accumulatedX = leftFixedRunningWidth;
                leftFixedRunningWidth += bandInfo.HeaderWidth;
                visualWidth = fixedLeftWidth;
            }
            else if (bandInfo.FixedMode == FixedMode.Right) {
                hOffsetVisual = finalSize.Width - fixedRightWidth + fixedSeparatorWidth;
                accumulatedX = hOffsetVisual + rightFixedRunningWidth;
                rightFixedRunningWidth += bandInfo.HeaderWidth;
                visualWidth = fixedRightWidth;
            } else {
                hOffsetVisual = fixedLeftWidth;
                accumulatedX = fixedLeftWidth + scrollableRunningWidth - Offset;
                scrollableRunningWidth += bandInfo.HeaderWidth;
                visualWidth = finalSize.Width - fixedLeftWidth - fixedRightWidth;
            }
            if (bandHeadersCache.TryGetValue(bandInfo, out var container)) {
                var clipLeft = 0.0;
                var clipWidth = container.Width;
                double rowHeight;
                // Compute the clip of a scrollable band hidden behind fixed areas
                if (bandInfo.FixedMode == FixedMode.None) {
                    var clipLeftDelta = fixedLeftWidth > 0
                        ? Math.Max(fixedLeftWidth - accumulatedX, 0)
                        : 0;


                    var clipRightDelta = fixedRightWidth > 0
                        ? Math.Max(accumulatedX + bandInfo.HeaderWidth - finalSize.Width + fixedRightWidth, 0)
                        : 0;

                    clipLeft = Math.Max(0, clipLeftDelta);
                    clipWidth = bandInfo.HeaderWidth - clipLeft - clipRightDelta;
                }
                // Children are arranged first because the root header fills the height left above
                // them: with a final height of 60 and children stacking to 40, the root header
                // gets 20.
                rowHeight = finalSize.Height - ArrangeChildBands(bandInfo.Children, accumulatedX, hOffsetVisual, visualWidth, finalSize.Height, clipLeft, clipWidth);
                if (clipLeft > 0 || clipWidth < bandInfo.HeaderWidth) {
                    // Apply clip if band is partially visible
                    container.Clip = new RectangleGeometry(new(clipLeft, 0, clipWidth, rowHeight));
                }
                else {
                    // Clear clip if band is fully visible
                    container.Clip = null;
                }
                container.Arrange(new(accumulatedX, 0, bandInfo.HeaderWidth, Math.Max(0, rowHeight)));
            }
            hOffset += bandInfo.HeaderWidth;
        }
    }

    /// <summary>
    /// Arranges one level bottom-up and returns this level's height plus its tallest subtree. Each
    /// band's header ends where its own subtree begins, measured up from finalHeight, so leaf
    /// headers rest on the bottom edge. All siblings share the tallest desired height among those
    /// that have containers.
    /// </summary>
    double ArrangeChildBands(
        IList<BandInfo> bandsInfo,
        double hOffset,
        double visibleOffset,
        double finalWidth,
        double finalHeight,
        double clipLeft, double clipWidth
    ) {
        double headerHeight = GetRowHeight(bandsInfo);
        double childHeight = 0;
        foreach (var bandInfo in bandsInfo) {
            // Check if band is at least partially visible
            if (!AllowVirtualization || (hOffset + bandInfo.HeaderWidth > visibleOffset && hOffset - visibleOffset < finalWidth)) {
                var ownChildHeight = ArrangeChildBands(bandInfo.Children, hOffset, visibleOffset, finalWidth, finalHeight, clipLeft, clipWidth);
                childHeight = Math.Max(childHeight, ownChildHeight);
                // The indexer requires that measure gave this band a container.
                var container = bandHeadersCache[bandInfo];
                container.Arrange(new(hOffset, finalHeight - headerHeight - ownChildHeight, bandInfo.HeaderWidth, headerHeight));
                if (clipLeft > 0 || clipWidth < bandInfo.HeaderWidth) {
                    // Apply clip if band is partially visible
                    container.Clip = new RectangleGeometry(new(clipLeft, 0, Math.Min(clipWidth, bandInfo.HeaderWidth - clipLeft), headerHeight));
                }
                else {
                    // Clear clip if band is fully visible
                    container.Clip = null;
                }
                // After a visible band, the remaining clip width shrinks by that band's width and,
                // with a fixed-left region, grows by the part of the band left of visibleOffset.
                // Hidden bands shrink it only when there is no fixed-left region.
                clipWidth -= bandInfo.HeaderWidth;
                if (DataControl!.FixedLeftColumnWidthCore > 0) {
                    clipWidth += Math.Max(0, visibleOffset - hOffset);
                }
            }
            else if(DataControl!.FixedLeftColumnWidthCore == 0) {
                clipWidth -= bandInfo.HeaderWidth;
            }
            hOffset += bandInfo.HeaderWidth;
            // The left clip is used up by each band in turn. With clipLeft 20 and siblings of
            // widths 30 and 40, the first is clipped from x = 20 and the second is not clipped on
            // the left.
            clipLeft = Math.Max(0, clipLeft - bandInfo.HeaderWidth);
        }

        return headerHeight + childHeight;
    }

    double GetRowHeight(IList<BandInfo> bandsInfo) {
        double result = 0;
        foreach (var info in bandsInfo) {
            if (bandHeadersCache.TryGetValue(info, out var container))
                result = Math.Max(result, container.DesiredSize.Height);
        }
        return result;
    }

    protected Control? CreateSeparator() {
        return FixedSeparatorTemplate?.Build(null);
    }
}
