/*
 * Base class for data-control columns that exposes header alignment, template, content and tooltip
 * as Avalonia properties, and derives a read-only ActualCaption from them. The alignments and the
 * template are styled properties, so styles can set them. Header, ActualCaption and HeaderToolTip
 * are direct properties stored in plain fields. A class handler recomputes ActualCaption whenever
 * Header changes, and a second handler passes the previous caption to a virtual hook that
 * subclasses can override.
 */
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;

public abstract class DataControlColumnBase : Avalonia.StyledElement {
	public static readonly StyledProperty<VerticalAlignment> HeaderVerticalAlignmentProperty =
		AvaloniaProperty.Register<DataControlColumnBase, VerticalAlignment>(nameof(HeaderVerticalAlignment), defaultValue: VerticalAlignment.Center);
	public static readonly StyledProperty<HorizontalAlignment> HeaderHorizontalAlignmentProperty =
		AvaloniaProperty.Register<DataControlColumnBase, HorizontalAlignment>(nameof(HeaderHorizontalAlignment), defaultValue: HorizontalAlignment.Left);
	public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty =
		AvaloniaProperty.Register<DataControlColumnBase, IDataTemplate?>(nameof(HeaderTemplate));

	public static readonly DirectProperty<DataControlColumnBase, object?> HeaderProperty =
		AvaloniaProperty.RegisterDirect<DataControlColumnBase, object?>(nameof(Header), o => o.Header, (o, v) => o.Header = v);
	/// <summary>
	/// No setter is registered, so ActualCaption cannot be set through the property system from
	/// outside; it changes only through UpdateActualCaption.
	/// </summary>
	public static readonly DirectProperty<DataControlColumnBase, object?> ActualCaptionProperty =
		AvaloniaProperty.RegisterDirect<DataControlColumnBase, object?>(nameof(ActualCaption), o => o.ActualCaption, unsetValue: null);
	public static readonly DirectProperty<DataControlColumnBase, object?> HeaderToolTipProperty =
		AvaloniaProperty.RegisterDirect<DataControlColumnBase, object?>(nameof(HeaderToolTip), o => o.HeaderToolTip, (o, v) => o.HeaderToolTip = v);

	/// <summary>
	/// The static constructor registers these handlers once for the type, and they apply to every
	/// instance and subclass.
	/// </summary>
	static DataControlColumnBase() {
		HeaderProperty.Changed.AddClassHandler<DataControlColumnBase>((x, e) => x.UpdateActualCaption());
		ActualCaptionProperty.Changed.AddClassHandler<DataControlColumnBase>((x, e) => x.OnActualCaptionPropertyChanged(e.OldValue));
	}
	public VerticalAlignment HeaderVerticalAlignment { get => GetValue(HeaderVerticalAlignmentProperty); set => SetValue(HeaderVerticalAlignmentProperty, value); }
	public HorizontalAlignment HeaderHorizontalAlignment { get => GetValue(HeaderHorizontalAlignmentProperty); set => SetValue(HeaderHorizontalAlignmentProperty, value); }
	public IDataTemplate? HeaderTemplate { get => GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
	object? header;
	/// <summary>
	/// SetAndRaise raises a change only when the new value differs, so assigning the same header
	/// again does not recompute the caption.
	/// </summary>
	public object? Header { get => header; set => SetAndRaise(HeaderProperty, ref header, value); }
	object? actualCaption;
	public object? ActualCaption { get => actualCaption; private set => SetAndRaise(ActualCaptionProperty, ref actualCaption, value); }
	object? headerToolTip;
	public object? HeaderToolTip { get => headerToolTip; set => SetAndRaise(HeaderToolTipProperty, ref headerToolTip, value); }
	/// <summary>
	/// Subclasses may build the caption from other data. When that data changes they must call
	/// UpdateActualCaption, because only a Header change triggers it here.
	/// </summary>
	protected virtual object? GetActualCaption() => Header;
	protected void UpdateActualCaption() => ActualCaption = GetActualCaption();
	/// <summary>
	/// Called after ActualCaption already holds the new value, with the previous value as the
	/// argument. It does nothing by default.
	/// </summary>
	protected virtual void OnActualCaptionPropertyChanged(object? oldValue) {
	}
}
