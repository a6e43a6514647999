/*
 * Lays out two optional controls, side by side or stacked. Content1 gets its desired length as far
 * as the room left after Content2's desired length allows, and Content2 gets whatever remains.
 * Setting Content1 or Content2 removes the previous control from Children and adds the new one.
 * Measuring sizes Content2 first so that Content1 can be measured against the leftover space.
 * Hidden or missing controls take no space in the desired size.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public class TabStretchPanel : Panel {
        Control content1;
        Control content2;
        public static readonly DirectProperty<TabStretchPanel, Control> Content1Property;
        public static readonly DirectProperty<TabStretchPanel, Control> Content2Property;
        public static readonly StyledProperty<Orientation> OrientationProperty;
        static TabStretchPanel() {
            Content1Property = AvaloniaProperty.RegisterDirect<TabStretchPanel, Control>(nameof(Content1), o => o.Content1, (o, v) => o.Content1 = v);
            Content2Property = AvaloniaProperty.RegisterDirect<TabStretchPanel, Control>(nameof(Content2), o => o.Content2, (o, v) => o.Content2 = v);
            OrientationProperty = AvaloniaProperty.Register<TabStretchPanel, Orientation>(nameof(Orientation), Orientation.Horizontal);
            Content1Property.Changed.AddClassHandler<TabStretchPanel>((o, e) => o.OnContentChanged(e));
            Content2Property.Changed.AddClassHandler<TabStretchPanel>((o, e) => o.OnContentChanged(e));
            AffectsMeasure<TabStretchPanel>(OrientationProperty);
        }
        public Control Content1 { get => content1; set => SetAndRaise(Content1Property, ref content1, value); }
        public Control Content2 { get => content2; set => SetAndRaise(Content2Property, ref content2, value); }
        public Orientation Orientation { get => GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        bool HasContent1 => Content1 != null && Content1.IsVisible;
        bool HasContent2 => Content2 != null && Content2.IsVisible;
        bool IsHorizontal => Orientation == Orientation.Horizontal;
        protected override Size MeasureOverride(Size availableSize) {
            Content2?.Measure(availableSize);
            var content2DesiredSize = Content2?.DesiredSize ?? new Size();
            // With an unbounded available width, infinity minus the desired width stays infinity,
            // so in that case Content1 is measured without a limit.
            Content1?.Measure(IsHorizontal ?
                availableSize.WithWidth(availableSize.Width - content2DesiredSize.Width) :
                availableSize.WithHeight(availableSize.Height - content2DesiredSize.Height));
            return GetDesiredSize();
        }
        protected override Size ArrangeOverride(Size finalSize) {
            var childrenBounds = new Rect(new Point(0, 0), finalSize);
            // A lone visible control fills the whole final rectangle.
            if(HasContent1 && !HasContent2) {
                Content1.Arrange(childrenBounds);
                return finalSize;
            }
            if(!HasContent1 && HasContent2) {
                Content2.Arrange(childrenBounds);
                return finalSize;
            }
            if(HasContent1 && HasContent2) {
                // For example, horizontal at 300 wide with Content1 wanting 250 and Content2
                // wanting 100, Content1 gets min(250, 300 - 100) = 200; if Content1 wanted only 50
                // it would get 50. Max(0, …) keeps the length from going negative when Content2
                // alone wants more than 300.
                var content1LayoutBounds = IsHorizontal ?
                    childrenBounds.WithWidth(Math.Max(0, Math.Min(Content1.DesiredSize.Width, (childrenBounds.Width - Content2.DesiredSize.Width)))) :
                    childrenBounds.WithHeight(Math.Max(0, Math.Min(Content1.DesiredSize.Height, (childrenBounds.Height - Content2.DesiredSize.Height))));
                // Content2 starts where Content1 ends and takes all of the remaining length, so in
                // the 50 case it is 250 wide rather than its desired 100.
                var content2LayoutBounds = IsHorizontal ?
                    new Rect(content1LayoutBounds.Right, childrenBounds.Y, Math.Max(0, childrenBounds.Width - content1LayoutBounds.Width), childrenBounds.Height) :
                    new Rect(content1LayoutBounds.X, content1LayoutBounds.Bottom, childrenBounds.Width, Math.Max(0, childrenBounds.Height - content1LayoutBounds.Height));
                Content1.Arrange(content1LayoutBounds);
                Content2.Arrange(content2LayoutBounds);
            }
            return finalSize;
        }
        /// <summary>
        /// Sums lengths along the orientation and takes the larger extent across it; for example,
        /// horizontal sizes 120x40 and 80x60 give 200x60.
        /// </summary>
        Size GetDesiredSize() {
            Size content1Size = new Size(), content2Size = new Size();
            if(HasContent1)
                content1Size = Content1.DesiredSize;
            if(HasContent2)
                content2Size = Content2.DesiredSize;
            if(!IsHorizontal)
                return new Size(Math.Max(content1Size.Width, content2Size.Width), content1Size.Height + content2Size.Height);
            return new Size(content1Size.Width + content2Size.Width, Math.Max(content1Size.Height, content2Size.Height));
        }
        /// <summary>
        /// Adding the new value to Children makes it a child of this panel; removing the old one
        /// keeps a replaced control from staying in the panel.
        /// </summary>
        void OnContentChanged(AvaloniaPropertyChangedEventArgs ea) {
            if(ea.OldValue is Control oldControl)
                Children.Remove(oldControl);
            if(ea.NewValue is Control newControl)
                Children.Add(newControl);
        }
    }
}
