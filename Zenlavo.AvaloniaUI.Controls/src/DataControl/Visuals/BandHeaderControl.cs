/*
 * Header for a band of columns whose resize grip lets the user change the band width by dragging.
 * Applying the template finds the Thumb and routes its DragDelta to the data control, which is
 * reached through the band's first column. UpdateResizeGrip shows or hides the grip from BandInfo.
 * OnApplyTemplate calls UpdateResizeGrip whenever the grip is found, so BandInfo must be assigned
 * before the template is applied.
 */
#nullable enable
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.Controls.Primitives;
using Avalonia.Metadata;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

public class BandHeaderControl : TemplatedControl
{
    /// <summary>
    /// IsVerticalLineVisible and HasBandSeparator can be set only inside the assembly, while
    /// FixedMode has a public setter.
    /// </summary>
    public static readonly DirectProperty<BandHeaderControl, bool> IsVerticalLineVisibleProperty =
            AvaloniaProperty.RegisterDirect<BandHeaderControl, bool>(
                nameof(IsVerticalLineVisible),
                o => o.IsVerticalLineVisible);
    public static readonly DirectProperty<BandHeaderControl, bool> HasBandSeparatorProperty =
            AvaloniaProperty.RegisterDirect<BandHeaderControl, bool>(
                nameof(HasBandSeparator),
                o => o.HasBandSeparator);
    public static readonly DirectProperty<BandHeaderControl, FixedMode> FixedModeProperty =
            AvaloniaProperty.RegisterDirect<BandHeaderControl, FixedMode>(
                nameof(FixedMode),
                o => o.FixedMode, (o, v) => o.FixedMode = v);

    private const string ResizeGripElementName = "PART_ColumnResizeGrip";

    bool isVerticalLineVisible;
    public bool IsVerticalLineVisible
    {
        get => isVerticalLineVisible;
        internal set => SetAndRaise(IsVerticalLineVisibleProperty, ref isVerticalLineVisible, value);
    }

    bool hasBandSeparator;
    public bool HasBandSeparator
    {
        get => hasBandSeparator;
        internal set => SetAndRaise(HasBandSeparatorProperty, ref hasBandSeparator, value);
    }

    FixedMode fixedMode;
    public FixedMode FixedMode
    {
        get => fixedMode;
        set => SetAndRaise(FixedModeProperty, ref fixedMode, value);
    }
    internal BandInfo BandInfo { get; set; } = null!;
    internal Thumb? ResizeGrip { get; private set; }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // The previous grip is unsubscribed first, so a re-applied template leaves no handler on
        // an old Thumb.
        if (this.ResizeGrip != null)
        {
            this.ResizeGrip.DragDelta -= new EventHandler<VectorEventArgs>(this.OnResizeHeader);
        }
        this.ResizeGrip = e.NameScope.Find<Thumb>(ResizeGripElementName);
        if (this.ResizeGrip != null)
        {
            this.ResizeGrip.DragDelta += new EventHandler<VectorEventArgs>(this.OnResizeHeader);
        }
        UpdateResizeGrip();
    }    
    void OnResizeHeader(object? sender, VectorEventArgs e)
    {
        // Requires the band to have at least one column, because First throws on an empty
        // sequence.
        DataControlBase dataControl = BandInfo.Columns.First().DataControl!;
        if (MathUtils.IsZero(e.Vector.X))
            return;
        double dx = e.Vector.X;
        // For right-fixed bands the drag direction is inverted. Dragging left by 10 then widens a
        // band of width 100 to 110.
        if (this.FixedMode == FixedMode.Right)
            dx = -dx;
        dataControl.ResizeBand(BandInfo, BandInfo.Width + dx);
    }
    public void UpdateResizeGrip()
    {
        if (ResizeGrip == null)
            return;
        ResizeGrip.IsVisible = BandInfo.IsResizeGripVisible;
    }
}
