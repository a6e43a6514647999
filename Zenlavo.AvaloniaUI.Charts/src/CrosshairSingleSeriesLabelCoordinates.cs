/*
 * Read-only results that describe where a point lies on each kind of diagram. Cartesian results
 * map axes to values; heatmap results hold a pair of string arguments; polar and Smith results
 * hold an argument and a value. Each class has an internal constructor taking values and an
 * internal parameterless one that marks the point outside the viewport with empty or null values.
 * Only this assembly can create them, and every property is set once in a constructor.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// A default instance of either axis struct has a null Axis and a null Value.
    /// </summary>
    public struct AxisXCoordinate {
        public AxisX Axis { get; }
        public object Value { get; }
        public AxisXCoordinate(AxisX axis, object value) {
            Axis = axis;
            Value = value;
        }
    }
    public struct AxisYCoordinate {
        public AxisY Axis { get; }
        public object Value { get; }
        public AxisYCoordinate(AxisY axis, object value) {
            Axis = axis;
            Value = value;
        }
    }
    public sealed class CartesianDiagramCoordinates {
        #region Properties
        public bool InsideViewport { get; }
        /// <summary>
        /// These are the dictionaries passed to the constructor, not copies, keyed by axis
        /// instance.
        /// </summary>
        public Dictionary<AxisX, object> AxesX { get; }
        public Dictionary<AxisY, object> AxesY { get; }
        #endregion Properties

        #region Constructors
        internal CartesianDiagramCoordinates(Dictionary<AxisX, object> axesX, Dictionary<AxisY, object> axesY, bool insideViewport) {
            InsideViewport = insideViewport;
            AxesX = axesX;
            AxesY = axesY;
        }
        internal CartesianDiagramCoordinates() {
            InsideViewport = false;
            // Outside the viewport the axes maps are empty rather than null, so callers can
            // enumerate them without a null check.
            AxesX = [];
            AxesY = [];
        }
        #endregion Constructors
    }
    public sealed class HeatmapDiagramCoordinates {
        #region Properties
        public bool InsideViewport { get; }
        public string ArgumentX { get; }
        public string ArgumentY { get; }
        #endregion Properties

        #region Constructors
        internal HeatmapDiagramCoordinates(string argumentX, string argumentY, bool insideViewport) {
            InsideViewport = insideViewport;
            ArgumentX = argumentX;
            ArgumentY = argumentY;
        }
        internal HeatmapDiagramCoordinates() {
            // Only the flag is set, so ArgumentX and ArgumentY stay null.
            InsideViewport = false;
        }
        #endregion Constructors
    }
    public sealed class PolarDiagramCoordinates {
        #region Properties
        public bool InsideViewport { get; }
        /// <summary>
        /// The argument is a nullable double while the value is an untyped object; both are null
        /// when the point is outside.
        /// </summary>
        public double? Argument { get; }
        public object Value { get; }
        #endregion Properties

        #region Constructors
        internal PolarDiagramCoordinates(double? argument, object value, bool insideViewport) {
            InsideViewport = insideViewport;
            Argument = argument;
            Value = value;
        }
        internal PolarDiagramCoordinates() {
            InsideViewport = false;
            Argument = null;
            Value = null;
        }
        #endregion Constructors
    }
    public sealed class SmithDiagramCoordinates {
        #region Properties
        public bool InsideViewport { get; }
        public double? Argument { get; }
        /// <summary>
        /// Unlike the polar result, both the argument and the value are nullable doubles, null
        /// outside the viewport.
        /// </summary>
        public double? Value { get; }
        #endregion Properties

        #region Constructors
        internal SmithDiagramCoordinates(double? argument, double? value, bool insideViewport) {
            InsideViewport = insideViewport;
            Argument = argument;
            Value = value;
        }
        internal SmithDiagramCoordinates() {
            InsideViewport = false;
            Argument = null;
            Value = null;
        }
        #endregion Constructors
    }
}
