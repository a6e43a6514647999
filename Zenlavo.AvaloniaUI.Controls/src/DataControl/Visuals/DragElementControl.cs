/*
 * Wraps the content being dragged in a templated frame that can show a tip and a box shadow.
 * OnApplyTemplate caches three named template parts. TipOffsetX, TipOffsetY and ActualDesiredSize
 * read those parts' DesiredSize, so they return zero until the template is applied and only hold
 * real values after a measure pass. The :no-shadow pseudo-class is decided once, in the
 * constructor.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class DragElementControl : TemplatedControl {
        public static readonly StyledProperty<Control> ContentProperty = AvaloniaProperty.Register<DragElementControl, Control>(nameof(Content));

        public static readonly StyledProperty<Thickness> BoxShadowMarginProperty =
            AvaloniaProperty.Register<DragElementControl, Thickness>(nameof(BoxShadowMargin));

        public static readonly StyledProperty<string> TipProperty = AvaloniaProperty.Register<DragElementControl, string>(nameof(Tip));

        public static readonly StyledProperty<bool> IsTipVisibleProperty = AvaloniaProperty.Register<DragElementControl, bool>(nameof(IsTipVisible));

        /// <summary>
        /// This defaults to 1 (fully opaque), while the other properties start at their type's
        /// default value.
        /// </summary>
        public static readonly StyledProperty<double> ContentOpacityProperty =
            AvaloniaProperty.Register<DragElementControl, double>(nameof(ContentOpacity), 1);

        const string TipElementName = "PART_TipContainer";
        const string ContentContainerName = "PART_ContentContainer";
        const string ContentName = "PART_Content";

        Control tipControl;
        Control contentContainer;
        Control actualContent;

        public DragElementControl() {
            // The check runs only at construction. When the platform cannot draw transparency,
            // :no-shadow is set so that styles can drop the shadow.
            PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
        }

        /// <summary>
        /// The Content attribute lets a XAML child element be assigned straight to this property.
        /// </summary>
        [Content]
        public Control Content {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public Thickness BoxShadowMargin {
            get { return GetValue(BoxShadowMarginProperty); }
            set { SetValue(BoxShadowMarginProperty, value); }
        }

        public string Tip {
            get { return GetValue(TipProperty); }
            set { SetValue(TipProperty, value); }
        }

        public bool IsTipVisible {
            get { return GetValue(IsTipVisibleProperty); }
            set { SetValue(IsTipVisibleProperty, value); }
        }

        public double ContentOpacity {
            get { return GetValue(ContentOpacityProperty); }
            set { SetValue(ContentOpacityProperty, value); }
        }

        /// <summary>
        /// This is half the amount by which the tip is wider than the content container, rounded.
        /// For example, a 120-wide tip over an 80-wide container gives (120 - 80) / 2 = 20. A tip
        /// no wider than the container gives 0.
        /// </summary>
        public double TipOffsetX {
            get {
                if(tipControl == null || contentContainer == null) return 0;
                var diff = tipControl.DesiredSize.Width - contentContainer.DesiredSize.Width;
                return diff > 0 ? Math.Round(diff / 2) : 0;
            }
        }

        public Size ActualDesiredSize {
            get {
                if (actualContent == null) return new Size();
                return actualContent.DesiredSize;
            }
        }

        public double TipOffsetY {
            get {
                if(tipControl == null) return 0;
                return tipControl.DesiredSize.Height;
            }
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // Find returns null when a part is absent from the template, and the offset and size
            // properties then fall back to zero.
            tipControl = e.NameScope.Find<Control>(TipElementName);
            contentContainer = e.NameScope.Find<Control>(ContentContainerName);
            actualContent = e.NameScope.Find<Control>(ContentName);
        }
    }
}
