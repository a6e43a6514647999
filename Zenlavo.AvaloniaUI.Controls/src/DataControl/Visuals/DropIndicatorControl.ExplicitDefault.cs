/*
 * A templated control with no logic of its own: it only exposes a drop position and a vertical
 * content alignment as styled properties, which styles and its control template can set or bind
 * to.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
	public class DropIndicatorControl: TemplatedControl {
		/// <summary>
		/// Reads as DropPosition.Before until a value is set locally or by a style.
		/// </summary>
		public static readonly StyledProperty<DropPosition> DropPositionProperty = AvaloniaProperty.Register<DropIndicatorControl, DropPosition>(nameof(DropPosition), DropPosition.Before);
		/// <summary>
		/// AddOwner reuses ContentControl's existing property rather than registering a new one, so
		/// it keeps that property's identity and default.
		/// </summary>
		public static readonly StyledProperty<VerticalAlignment> VerticalContentAlignmentProperty = ContentControl.VerticalContentAlignmentProperty.AddOwner<DropIndicatorControl>();

		public DropPosition DropPosition {
			get => GetValue(DropPositionProperty);
			set => SetValue(DropPositionProperty, value);
		}
		public VerticalAlignment VerticalContentAlignment {
			get { return GetValue(VerticalContentAlignmentProperty); }
			set { SetValue(VerticalContentAlignmentProperty, value); }
		}
	}
}
