/*
 * Maps axis values to screen coordinates with a linear transform, screen = internal × Scale +
 * Translate, and inverts it for hit testing. Refined values pass through ScaleOptions on the way
 * in and out. The X and Y subclasses derive Scale and Translate from the viewport, and Y runs
 * upward unless reversed.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public abstract class AxisMapping
{
    /// <summary>
    /// An invalid range falls back to a scale of 1.
    /// </summary>
    static protected double GetScale(IMinMaxValues value, double length)
    {
        if (!value.IsValid())
        {
            return 1.0d;
        }
        return length / value.Length();
    }

    protected abstract double Scale { get; }
    protected abstract double Translate { get; }

    public ScaleOptions ScaleOptions { get { return scaleOptions; } }

    public IMinMaxValues RefinedRange { get { return refinedRange; } }
    public IMinMaxValues InternalRange { get { return internalRange; } }

    readonly IMinMaxValues refinedRange;
    readonly IMinMaxValues internalRange;
    readonly ScaleOptions scaleOptions;

    protected AxisMapping(IMinMaxValues refinedRange, IMinMaxValues internalRange, ScaleOptions scaleOptions)
    {
        this.refinedRange = refinedRange;
        this.internalRange = internalRange;
        this.scaleOptions = scaleOptions;
    }

    double Transform(double value)
    {
        return value * Scale + Translate;
    }

    public double RefinedToScreen(double value, bool round)
    {
        return Transform(scaleOptions.RefinedToInternal(value, round));
    }

    public double ScreenToRefined(double value, bool round)
    {
        return scaleOptions.InternalToRefined(ScreenToInternal(value), round);
    }

    public double InternalToScreen(double value)
    {
        return Transform(value);
    }

    public double ScreenToInternal(double value)
    {
        return (value - Translate) / Scale;
    }
}

public class AxisXMapping : AxisMapping
{
    readonly double scale, translate;

    protected override double Scale => scale;

    protected override double Translate => translate;

    public AxisXMapping(IMinMaxValues refinedRange, IMinMaxValues internalRange, ScaleOptions options, Rect viewport, bool reverse)
        : base(refinedRange, internalRange, options)
    {
        // Translate is floored to a whole pixel. With internal [0,10], X 5 and width 200, the
        // scale is 20, so 0 maps to 5 and 10 to 205; reversed, the scale is -20 and the translate
        // 205, so 10 maps to 5.
        scale = (reverse ? -1 : 1) * GetScale(InternalRange, viewport.Width);
        translate = reverse ? Math.Floor((viewport.X) - (InternalRange.Max) * scale) : Math.Floor(viewport.X - InternalRange.Min * scale);
    }
}

public class AxisYMapping : AxisMapping
{
    readonly double scale, translate;

    protected override double Scale => scale;

    protected override double Translate => translate;

    public AxisYMapping(IMinMaxValues refinedRange, IMinMaxValues internalRange, ScaleOptions options, Rect viewport, bool reverse)
        : base(refinedRange, internalRange, options)
    {
        // Not reversed, the scale is negative, so larger values sit higher: with internal [0,10],
        // Y 0 and height 100, 0 maps to 100 and 10 to 0.
        scale = (reverse ? 1 : -1) * GetScale(InternalRange, viewport.Height);
        translate = reverse ? Math.Floor(-InternalRange.Min * scale + viewport.Y) : Math.Floor(viewport.Y - InternalRange.Max * scale);
    }
}
