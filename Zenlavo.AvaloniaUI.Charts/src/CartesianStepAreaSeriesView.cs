using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents the series that is a step area chart.
    /// </summary>
    public class CartesianStepAreaSeriesView : CartesianStepLineSeriesView {
        /// <summary>
        /// This is registered separately from the range area property of the same name. Its default
        /// is 0.4, in a range from 0.0 to 1.0.
        /// </summary>
        public static readonly StyledProperty<double> TransparencyProperty =
            AvaloniaProperty.Register<CartesianStepAreaSeriesView, double>(nameof(Transparency), 0.4);

        /// <summary>
        /// Gets or sets the transparency of the area, from 0.0 to 1.0. 
        /// </summary>
        public double Transparency { get { return GetValue(TransparencyProperty); } set { SetValue(TransparencyProperty, value); } }

        /// <inheritdoc/>
        protected internal override object GetSeriesInteractionKey() {
            // The area view needs its own key so it does not share the step line interaction.
            return nameof(CartesianStepAreaSeriesView);
        }
        /// <inheritdoc/>
        protected internal override SeriesViewPainter CreatePainter() {
            return new StepAreaPainter();
        }
    }
}
