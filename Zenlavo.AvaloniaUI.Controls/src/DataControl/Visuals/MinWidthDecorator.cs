/*
 * Decorator that reports at least ChildMinWidth as its desired width, capped at the available
 * width.
 */
using Avalonia;
using Avalonia.Controls;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    public class MinWidthDecorator : Decorator
    {
        public static readonly StyledProperty<double> ChildMinWidthProperty;
        static MinWidthDecorator()
        {
            ChildMinWidthProperty = AvaloniaProperty.Register<MinWidthDecorator, double>("ChildMinWidth", 0);
            // Changing the minimum triggers a new measure pass.
            AffectsMeasure<MinWidthDecorator>(ChildMinWidthProperty);
        }

        public double ChildMinWidth
        {
            get { return GetValue(ChildMinWidthProperty); }
            set { SetValue(ChildMinWidthProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var childSize = base.MeasureOverride(availableSize); 
            // With minimum 100, child width 60 and available width 80, the result is 80; the
            // child's height passes through unchanged.
            return new Size(Math.Min(Math.Max(ChildMinWidth, childSize.Width), availableSize.Width), childSize.Height);
        }
    }

}
