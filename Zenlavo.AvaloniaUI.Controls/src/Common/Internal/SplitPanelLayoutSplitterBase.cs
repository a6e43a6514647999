/*
 * Serves as the base for a draggable splitter thumb that reads its layout from LayoutDefinition
 * objects. Orientation is the property registered on SplitPanelBase, added with AddOwner so both
 * types share it and its Horizontal default.
 */
using Zenlavo.AvaloniaUI.Controls.Common;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

#nullable enable
namespace Zenlavo.AvaloniaUI.Controls.Common.Internal {
	public class SplitPanelLayoutSplitterBase : Thumb {
		public static readonly StyledProperty<Orientation> OrientationProperty =
			SplitPanelBase.OrientationProperty.AddOwner<SplitPanelLayoutSplitterBase>();
		public Orientation Orientation {
			get => GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		public double DragIncrement {
			get;
			set;
		} = 1d;

		/// <summary>
		/// Returns the length assigned during layout (MeasuredWidth), not the requested
		/// ActualWidth.
		/// </summary>
		private protected static double GetActualLength(LayoutDefinition definition) {
			return definition.MeasuredWidth;
		}

		private protected static GridLength GetLength(LayoutDefinition definition) {
			return definition.Width;
		}

		private protected static bool IsStar(LayoutDefinition definition) {
			return GetLength(definition).IsStar;
		}

		private protected static double GetMinSize(LayoutDefinition def) {
			return def.MinWidth;
		}

		private protected static double GetMaxSize(LayoutDefinition def) {
			return def.MaxWidth;
		}

		private protected enum SplitBehavior {
			Split,
			Resize1,
			Resize2,
			PixelSplit,
		}

		public SplitPanelLayoutSplitterBase() {

		}
	}

}
