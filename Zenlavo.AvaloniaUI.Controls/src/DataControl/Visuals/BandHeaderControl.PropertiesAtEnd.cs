/*
 * Header for a column band with a resize grip taken from its template. Dragging the grip resizes
 * the band through the data control of the band's first column, and the grip is visible only when
 * the band's IsResizeGripVisible is set. Three direct Avalonia properties expose line, separator
 * and fixed-side state for styling, and the first two have internal setters.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Utilities;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class BandHeaderControl : TemplatedControl {
        const string ResizeGripElementName = "PART_ColumnResizeGrip";

        bool isVerticalLineVisible;
        bool hasBandSeparator;
        FixedMode fixedMode;

        public bool IsVerticalLineVisible { get => isVerticalLineVisible; internal set => SetAndRaise(IsVerticalLineVisibleProperty, ref isVerticalLineVisible, value); }
        public bool HasBandSeparator { get => hasBandSeparator; internal set => SetAndRaise(HasBandSeparatorProperty, ref hasBandSeparator, value); }
        public FixedMode FixedMode { get => fixedMode; set => SetAndRaise(FixedModeProperty, ref fixedMode, value); }


        internal BandInfo BandInfo { get; set; }
        internal Thumb ResizeGrip { get; private set; }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // The handler is removed from the old grip before the new one is looked up, so a
            // reapplied template leaves no handler on a discarded thumb.
            if(ResizeGrip != null) ResizeGrip.DragDelta -= OnResizeHeader;
            ResizeGrip = e.NameScope.Find<Thumb>(ResizeGripElementName);
            if(ResizeGrip != null) ResizeGrip.DragDelta += OnResizeHeader;
            UpdateResizeGrip();
        }
        /// <summary>
        /// BandInfo must be set and hold at least one column, or First throws. Zero horizontal
        /// drags are ignored. For a right-fixed band the delta is negated, so dragging left widens
        /// it: with Width 100 and X -10, the band is resized to 110.
        /// </summary>
        void OnResizeHeader(object? sender, VectorEventArgs e) {
            var dataControl = BandInfo.Columns.First().DataControl!;
            if(MathUtilities.IsZero(e.Vector.X))
                return;
            double width = e.Vector.X;
            if(FixedMode == FixedMode.Right)
                width = -width;
            dataControl.ResizeBand(BandInfo, BandInfo.Width + width);
        }
        public void UpdateResizeGrip() {
            if(ResizeGrip == null)
                return;
            // BandInfo is read without a null check, so it must be assigned before the template is
            // applied.
            ResizeGrip.IsVisible = BandInfo!.IsResizeGripVisible;
        }

        public static readonly DirectProperty<BandHeaderControl, bool> IsVerticalLineVisibleProperty =
            AvaloniaProperty.RegisterDirect<BandHeaderControl, bool>(nameof(IsVerticalLineVisible), o => o.IsVerticalLineVisible);
        public static readonly DirectProperty<BandHeaderControl, bool> HasBandSeparatorProperty =
            AvaloniaProperty.RegisterDirect<BandHeaderControl, bool>(nameof(HasBandSeparator), o => o.HasBandSeparator);
        /// <summary>
        /// Only FixedMode registers a setter, with FixedMode.None as its default, so it alone can
        /// be set from styles or bindings.
        /// </summary>
        public static readonly DirectProperty<BandHeaderControl, FixedMode> FixedModeProperty =
            AvaloniaProperty.RegisterDirect<BandHeaderControl, FixedMode>(nameof(FixedMode), o => o.FixedMode, (o, v) => o.FixedMode = v, FixedMode.None);
    }
}
