/*
 * Range variant of the side-by-side bar view: each point carries an argument plus two values,
 * Value1 and Value2, instead of one. It keeps the parent's interaction, crosshair color,
 * point-mode lookup and its unsupported interpolation, and changes only label placement,
 * interaction key, painter and data members.
 */
using System;
using System.Collections.Generic;
using Avalonia.Media;	
using Zenlavo.AvaloniaUI.Charts.Native;
using Avalonia.Data;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents the Side-by-Side Range Bar series.
    /// </summary>
    public class CartesianSideBySideRangeBarSeriesView : CartesianSideBySideBarSeriesView {

        /// <inheritdoc/>
        protected override CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            var oppositeDataMember = valueType == SeriesDataMemberType.Value1 ? SeriesDataMemberType.Value2 : SeriesDataMemberType.Value1;
            // The larger value of the pair gets Bottom, and the smaller or equal one gets Top;
            // with Value1 3 and Value2 7, Value2 gets Bottom and Value1 gets Top.
            return values[valueType] > values[oppositeDataMember] ? CrosshairSeriesLabelRelativePosition.Bottom : CrosshairSeriesLabelRelativePosition.Top;
        }

        /// <inheritdoc/>
        protected internal override object GetSeriesInteractionKey() {
            return nameof(CartesianSideBySideRangeBarSeriesView);
        }
        /// <inheritdoc/>
        protected internal override SeriesViewPainter CreatePainter() {
            return new SideBySideRangeBarPainter();
        }
        /// <inheritdoc/>
        protected internal override IReadOnlyList<SeriesDataMemberType> DataMembers => new[] { SeriesDataMemberType.Argument, SeriesDataMemberType.Value1, SeriesDataMemberType.Value2 };
    }
}
