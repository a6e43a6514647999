/*
 * Provides an Avalonia window that draws its own caption, caption buttons and resize borders from
 * a control template instead of relying only on the system frame. Property changes enter through
 * OnPropertyChanged, which dispatches to small Update methods. Those methods recompute read-only
 * direct properties and the internal ShowCaption and ShowShadow flags, and those flags in turn
 * toggle pseudo-classes that the styles react to. When a template is applied, the named PART_
 * elements are looked up and handlers left on the previous parts are detached first. The edge
 * borders are then tagged with a WindowEdge, and pointer presses on them or on the caption start
 * platform resize or move drags.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Themes;
using Zenlavo.AvaloniaUI.Icons;
using Other = Zenlavo.AvaloniaUI.Icons.Other;

namespace Zenlavo.AvaloniaUI.Controls.Common;

public class MxWindow : Window {
	public object Header {
		get => GetValue(HeaderProperty);
		set => SetValue(HeaderProperty, value);
	}

	public IDataTemplate HeaderTemplate {
		get => GetValue(HeaderTemplateProperty);
		set => SetValue(HeaderTemplateProperty, value);
	}

	/// <summary>
	/// Read-only to callers. OnWindowStateChanged sets it to true only while the window is
	/// Maximized. The constructor never sets it, so it starts false.
	/// </summary>
	public bool IsRestoreButtonVisible {
		get => isRestoreButtonVisible;
		private set => SetAndRaise(IsRestoreButtonVisibleProperty, ref isRestoreButtonVisible, value);
	}

	/// <summary>
	/// Resolves to Header when that is non-null and falls back to Title otherwise. It is recomputed
	/// whenever either property changes.
	/// </summary>
	public object? ActualHeader {
		get => actualHeader;
		private set => SetAndRaise(ActualHeaderProperty, ref actualHeader, value);
	}

	public bool ShowCaptionSeparator {
		get => GetValue(ShowCaptionSeparatorProperty);
		set => SetValue(ShowCaptionSeparatorProperty, value);
	}

	/// <summary>
	/// Equals DragBorderSize while this window draws its own resizable frame, and 0 otherwise. See
	/// UpdateActualDragSizeWidth.
	/// </summary>
	public double ActualDragBorderSize {
		get => actualDragBorderSize;
		private set => SetAndRaise(ActualDragBorderSizeProperty, ref actualDragBorderSize, value);
	}

	public IImage MaximizeButtonGlyph {
		get => GetValue(MaximizeButtonGlyphProperty);
		set => SetValue(MaximizeButtonGlyphProperty, value);
	}

	public IImage RestoreButtonGlyph {
		get => GetValue(RestoreButtonGlyphProperty);
		set => SetValue(RestoreButtonGlyphProperty, value);
	}

	public IImage MinimizeButtonGlyph {
		get => GetValue(MinimizeButtonGlyphProperty);
		set => SetValue(MinimizeButtonGlyphProperty, value);
	}

	public IImage CloseButtonGlyph {
		get => GetValue(CloseButtonGlyphProperty);
		set => SetValue(CloseButtonGlyphProperty, value);
	}

	public bool ShowCloseButton {
		get => GetValue(ShowCloseButtonProperty);
		set => SetValue(ShowCloseButtonProperty, value);
	}

	public bool ShowMaximizeButton {
		get => GetValue(ShowMaximizeButtonProperty);
		set => SetValue(ShowMaximizeButtonProperty, value);
	}

	public bool ShowMinimizeButton {
		get => GetValue(ShowMinimizeButtonProperty);
		set => SetValue(ShowMinimizeButtonProperty, value);
	}

	/// <summary>
	/// Added on every side of ActualDragAreaMargin, so a larger value enlarges the margin around
	/// the drawn window.
	/// </summary>
	public double ExtendDragAreaInClientSize {
		get => GetValue(ExtendDragAreaInClientSizeProperty);
		set => SetValue(ExtendDragAreaInClientSizeProperty, value);
	}

	public Thickness ActualDragAreaMargin {
		get => actualDragAreaMargin;
		private set => SetAndRaise(ActualDragAreaMarginProperty, ref actualDragAreaMargin, value);
	}

	public double DragBorderSize {
		get => GetValue(DragBorderSizeProperty);
		set => SetValue(DragBorderSizeProperty, value);
	}

	/// <summary>
	/// Internal and computed by UpdateDecorationProperties. Its private direct property is what
	/// makes OnPropertyChanged see a change and toggle the NoCaption pseudo-class.
	/// </summary>
	internal bool ShowCaption {
		get => showCaption;
		set => SetAndRaise(ShowCaptionProperty, ref showCaption, value);
	}

	internal bool ShowShadow {
		get => showShadow;
		set => SetAndRaise(ShowShadowProperty, ref showShadow, value);
	}

	/// <summary>
	/// Derived windows can return false here to suppress the custom caption whatever the decoration
	/// settings are.
	/// </summary>
	private protected virtual bool ShowCaptionCore => true;

	/// <summary>
	/// These are backing fields for the direct properties. They are written through SetAndRaise so
	/// that a change event fires only when the value actually differs.
	/// </summary>
	private bool isRestoreButtonVisible;
	private object? actualHeader;
	private double actualDragBorderSize;
	private Thickness actualDragAreaMargin;
	private bool showCaption;
	private bool showShadow;

	public static readonly StyledProperty<object?> HeaderProperty =
		AvaloniaProperty.Register<MxWindow, object?>(nameof(Header));

	public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty =
		AvaloniaProperty.Register<MxWindow, IDataTemplate?>(nameof(HeaderTemplate));

	/// <summary>
	/// This 8-pixel default becomes ActualDragBorderSize when the window draws its own frame.
	/// </summary>
	public static readonly StyledProperty<double> DragBorderSizeProperty =
		AvaloniaProperty.Register<MxWindow, double>(nameof(DragBorderSize), 8.0);

	/// <summary>
	/// Read-only: the property is registered without a setter, so only the private setter on the
	/// class can change it.
	/// </summary>
	public static readonly DirectProperty<MxWindow, Thickness> ActualDragAreaMarginProperty =
		AvaloniaProperty.RegisterDirect<MxWindow, Thickness>(
			nameof(ActualDragAreaMargin), o => o.ActualDragAreaMargin);

	public static readonly StyledProperty<double> ExtendDragAreaInClientSizeProperty =
		AvaloniaProperty.Register<MxWindow, double>(nameof(ExtendDragAreaInClientSize), 3.0);

	/// <summary>
	/// The coerce callback forces the effective value to false unless CanResize and CanMinimize
	/// both hold. A local value of true therefore does not guarantee that the button is shown.
	/// </summary>
	public static readonly StyledProperty<bool> ShowMinimizeButtonProperty =
		AvaloniaProperty.Register<MxWindow, bool>(nameof(ShowMinimizeButton), true,
			coerce: CoerceShowMinimizeButton);

	/// <summary>
	/// The effective value is false unless CanResize and CanMaximize both hold. It is re-coerced
	/// when either of those changes.
	/// </summary>
	public static readonly StyledProperty<bool> ShowMaximizeButtonProperty =
		AvaloniaProperty.Register<MxWindow, bool>(nameof(ShowMaximizeButton), true,
			coerce: CoerceShowMaximizeButton);

	public static readonly StyledProperty<bool> ShowCloseButtonProperty =
		AvaloniaProperty.Register<MxWindow, bool>(nameof(ShowCloseButton), true);

	public static readonly StyledProperty<IImage?> CloseButtonGlyphProperty =
		AvaloniaProperty.Register<MxWindow, IImage?>(nameof(CloseButtonGlyph));

	public static readonly StyledProperty<IImage?> MinimizeButtonGlyphProperty =
		AvaloniaProperty.Register<MxWindow, IImage?>(nameof(MinimizeButtonGlyph));

	public static readonly StyledProperty<IImage?> RestoreButtonGlyphProperty =
		AvaloniaProperty.Register<MxWindow, IImage?>(nameof(RestoreButtonGlyph));

	public static readonly StyledProperty<IImage?> MaximizeButtonGlyphProperty =
		AvaloniaProperty.Register<MxWindow, IImage?>(nameof(MaximizeButtonGlyph));

	public static readonly DirectProperty<MxWindow, double> ActualDragBorderSizeProperty =
		AvaloniaProperty.RegisterDirect<MxWindow, double>(
			nameof(ActualDragBorderSize), o => o.ActualDragBorderSize);

	public static readonly StyledProperty<bool> ShowCaptionSeparatorProperty =
		AvaloniaProperty.Register<MxWindow, bool>(nameof(ShowCaptionSeparator), true);

	public static readonly DirectProperty<MxWindow, bool> IsRestoreButtonVisibleProperty =
		AvaloniaProperty.RegisterDirect<MxWindow, bool>(
			nameof(IsRestoreButtonVisible), o => o.IsRestoreButtonVisible);

	public static readonly DirectProperty<MxWindow, object?> ActualHeaderProperty =
		AvaloniaProperty.RegisterDirect<MxWindow, object?>(
			nameof(ActualHeader), o => o.ActualHeader);

	/// <summary>
	/// Registered with a setter but kept private, so only this class can drive ShowCaption through
	/// the property system.
	/// </summary>
	private static readonly DirectProperty<MxWindow, bool> ShowCaptionProperty =
		AvaloniaProperty.RegisterDirect<MxWindow, bool>(nameof(ShowCaption), o => o.ShowCaption, (o, v) => o.ShowCaption = v);

	private static readonly DirectProperty<MxWindow, bool> ShowShadowProperty =
		AvaloniaProperty.RegisterDirect<MxWindow, bool>(nameof(ShowShadow), o => o.ShowShadow,
			(o, v) => o.ShowShadow = v);

	/// <summary>
	/// The two fields are written directly to true without raising events, and the matching
	/// pseudo-classes start absent to agree with them. If UpdateDecorationProperties then computes
	/// false, SetAndRaise fires and OnPropertyChanged adds :no-shadow or NoCaption. The drag-size
	/// update runs before the margin update because the margin formula reads ActualDragBorderSize.
	/// </summary>
	public MxWindow() {
		showCaption = true;
		showShadow = true;
		BorderlessWindowMixin.Attach(this);
		UpdateDecorationProperties();
		UpdateActualDragSizeWidth();
		UpdateActualDragAreaMargin();
		SetPaletteMixin.Attach(this, IsEnabledProperty);
		// The glyphs are assigned as local values, which take priority over values set by style
		// setters.
		LoadCaptionButtonsGlyph();
		UpdateActualHeader();
		UpdateBorderClasses();
	}

	/// <summary>
	/// Worked cases: with CanResize true, state Normal and decorations None, the result is
	/// DragBorderSize, 8 by default. Maximized gives 0. Full decorations give 0 on any OS, and
	/// BorderOnly gives 0 on Windows, because the system frame handles resizing in those cases.
	/// </summary>
	private void UpdateActualDragSizeWidth() {
		var isWindowsManagedDecorations = SystemDecorations == SystemDecorations.Full ||
		                                  (OperatingSystem.IsWindows() && SystemDecorations == SystemDecorations.BorderOnly);
		ActualDragBorderSize = CanResize && WindowState == WindowState.Normal && !isWindowsManagedDecorations ? DragBorderSize : 0;
	}

	private void OnShowShadowChanged() {
		UpdateActualDragAreaMargin();
		PseudoClasses.Set(":no-shadow", !ShowShadow);
	}

	private void OnShowCaptionChanged() {
		PseudoClasses.Set(WindowClasses.NoCaption, !ShowCaption);
	}

	/// <summary>
	/// ShowCaption is true when ShowCaptionCore holds and either the decorations are not Full, or
	/// the extend-to-decorations hint is set on a non-Linux OS. For example, Full decorations on
	/// Windows without the hint give false, leaving the system title bar. ShowShadow needs
	/// decorations None, a platform other than Windows 11, and transparency support.
	/// </summary>
	private void UpdateDecorationProperties() {
		ShowCaption = ShowCaptionCore &&
		              (SystemDecorations != SystemDecorations.Full || (!OperatingSystem.IsLinux() && ExtendClientAreaToDecorationsHint));
		ShowShadow = SystemDecorations == SystemDecorations.None && !PlatformHelper.IsWindows11 &&
		             PlatformHelper.SupportsTransparency;
	}

	private void LoadCaptionButtonsGlyph() {
		CloseButtonGlyph = Other._12.Close;
		MaximizeButtonGlyph = Other._12.Maximize_Full_Screen;
		RestoreButtonGlyph = Other._12.Maximize_Window;
		MinimizeButtonGlyph = Other._12.Minimize_Window;
	}

	/// <summary>
	/// The margin is zero when the window is maximized, minimized or full screen, or when no shadow
	/// is drawn.
	/// </summary>
	private void UpdateActualDragAreaMargin() {
		if (WindowState != WindowState.Normal || !ShowShadow) {
			ActualDragAreaMargin = new Thickness(0);
			return;
		}
		// With the defaults the result is 10 - 8 + 3 = 5 on every side. For a non-resizable window
		// ActualDragBorderSize is 0, giving 10 - 0 + 3 = 13.
		ActualDragAreaMargin = new Thickness(10 - ActualDragBorderSize + ExtendDragAreaInClientSize);
	}

	private void UpdateActualHeader() {
		ActualHeader = Header ?? Title;
	}

	/// <summary>
	/// The base class runs first so that Window's own handling of the change is done before the
	/// derived values are recomputed. The first two checks are independent, while the rest form an
	/// else-if chain, so only one of those branches runs per change.
	/// </summary>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if (change.Property == DragBorderSizeProperty) {
			UpdateActualDragSizeWidth();
		}
		if (change.Property == HeaderProperty || change.Property == TitleProperty) {
			UpdateActualHeader();
		}
		// UpdateActualDragSizeWidth may change ActualDragBorderSize. That change re-enters this
		// method and recomputes the margin through the ActualDragBorderSize branch below.
		if (change.Property == CanResizeProperty) {
			UpdateActualDragSizeWidth();
			CoerceValue(ShowMaximizeButtonProperty);
		} else if (change.Property == ExtendDragAreaInClientSizeProperty || change.Property == ActualDragBorderSizeProperty) {
			UpdateActualDragAreaMargin();
		} else if (change.Property == WindowStateProperty) {
			OnWindowStateChanged();
		} else if (change.Property == SystemDecorationsProperty) {
			OnSystemDecorationsChanged();
		} else if (change.Property == ExtendClientAreaToDecorationsHintProperty) {
			OnExtendClientAreaToDecorationsHint();
		} else if (change.Property == ShowCaptionProperty) {
			OnShowCaptionChanged();
		} else if (change.Property == ShowShadowProperty) {
			OnShowShadowChanged();
		} else if (change.Property == CanMaximizeProperty) {
			CoerceValue(ShowMaximizeButtonProperty);
		} else if (change.Property == CanMinimizeProperty) {
			CoerceValue(ShowMinimizeButtonProperty);
		}
	}

	private void OnExtendClientAreaToDecorationsHint() {
		UpdateDecorationProperties();
	}

	/// <summary>
	/// Decorations affect the drag size as well as the caption and shadow flags, so both updates
	/// run here.
	/// </summary>
	private void OnSystemDecorationsChanged() {
		UpdateDecorationProperties();
		UpdateActualDragSizeWidth();
	}

	/// <summary>
	/// The drag size is recomputed before the margin because the margin reads it, and both depend
	/// on whether the state is Normal.
	/// </summary>
	private void OnWindowStateChanged() {
		UpdateActualDragSizeWidth();
		UpdateActualDragAreaMargin();
		IsRestoreButtonVisible = WindowState == WindowState.Maximized;
		PseudoClasses.Set(WindowClasses.Maximized, WindowState == WindowState.Maximized);
		PseudoClasses.Set(WindowClasses.Fullscreen, WindowState == WindowState.FullScreen);
		UpdateActualDragAreaMargin();
	}

	/// <summary>
	/// Derived window types keep this style key, so they pick up MxWindow's styles and template
	/// unless they override it.
	/// </summary>
	protected override Type StyleKeyOverride => typeof(MxWindow);

	/// <summary>
	/// These template parts are null when the applied template does not contain the matching PART_
	/// name.
	/// </summary>
	protected Border? TopLeftCorner { get; set; }
	protected Border? TopSide { get; set; }
	protected Border? TopRightCorner { get; set; }
	protected Border? LeftSide { get; set; }
	protected Border? RightSide { get; set; }
	protected Border? BottomLeftCorner { get; set; }
	protected Border? BottomSide { get; set; }
	protected Border? BottomRightCorner { get; set; }
	protected Border? Border { get; set; }
	protected Button? CloseButton { get; set; }
	protected Button? MinimizeButton { get; set; }
	protected Button? MaximizeButton { get; set; }
	protected Border? CaptionArea { get; set; }

	/// <summary>
	/// Handlers are detached from the previous template's parts before the new ones are looked up.
	/// Without this, replaced parts would keep calling into this window. The Unsubscribe helpers
	/// also reset the border and button references to null.
	/// </summary>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		UnsubscribeBorderEvents();
		UnsubscribeButtonsEvents();
		UnsubscribeCaptionAreaEvents();

		base.OnApplyTemplate(e);

		TopLeftCorner = e.NameScope.Find<Border>("PART_TopLeftCorner");
		TopRightCorner = e.NameScope.Find<Border>("PART_TopRightCorner");
		BottomLeftCorner = e.NameScope.Find<Border>("PART_BottomLeftCorner");
		BottomRightCorner = e.NameScope.Find<Border>("PART_BottomRightCorner");
		LeftSide = e.NameScope.Find<Border>("PART_LeftSide");
		RightSide = e.NameScope.Find<Border>("PART_RightSide");
		TopSide = e.NameScope.Find<Border>("PART_TopSide");
		BottomSide = e.NameScope.Find<Border>("PART_BottomSide");
		CloseButton = e.NameScope.Find<Button>("PART_CloseButton");
		MinimizeButton = e.NameScope.Find<Button>("PART_MinimizeButton");
		MaximizeButton = e.NameScope.Find<Button>("PART_MaximizeButton");
		Border = e.NameScope.Find<Border>("PART_Border");
		// Runs after the buttons are found, so it only touches buttons that exist in the current
		// template.
		UpdateButtonsPalettes();
		CaptionArea = e.NameScope.Find<Border>("PART_CaptionArea");

		SetWindowEdges();
		SubscribeCaptionAreaEvents();
		SubscribeBorderEvents();
		SubscribeButtonsEvents();
	}

	private void UpdateButtonsPalettes() {
		if (CloseButton is not null) {
			SetPaletteMixin.Attach(CloseButton, IsEffectivelyEnabledProperty);
		}
		if (MinimizeButton is not null) {
			SetPaletteMixin.Attach(MinimizeButton, IsEffectivelyEnabledProperty);
		}
		if (MaximizeButton is not null) {
			SetPaletteMixin.Attach(MaximizeButton, IsEffectivelyEnabledProperty);
		}
	}

	/// <summary>
	/// Only TopLeftCorner is checked for null. A template must therefore provide all eight edge
	/// parts or none of them.
	/// </summary>
	private void SetWindowEdges() {
		if (TopLeftCorner is not null) {
			TopLeftCorner!.Tag = WindowEdge.NorthWest;
			TopRightCorner!.Tag = WindowEdge.NorthEast;
			BottomLeftCorner!.Tag = WindowEdge.SouthWest;
			BottomRightCorner!.Tag = WindowEdge.SouthEast;
			LeftSide!.Tag = WindowEdge.West;
			RightSide!.Tag = WindowEdge.East;
			TopSide!.Tag = WindowEdge.North;
			BottomSide!.Tag = WindowEdge.South;
		}
	}

	private void UnsubscribeCaptionAreaEvents() {
		if (CaptionArea is not null) {
			CaptionArea.DoubleTapped -= CaptionAreaOnDoubleTapped;
			CaptionArea.PointerPressed -= CaptionAreaOnPointerPressed;
		}
	}

	private void SubscribeCaptionAreaEvents() {
		if (CaptionArea is not null) {
			CaptionArea.DoubleTapped += CaptionAreaOnDoubleTapped;
			CaptionArea.PointerPressed += CaptionAreaOnPointerPressed;
		}
	}

	/// <summary>
	/// Only the left button starts a move drag. Other buttons pass through untouched.
	/// </summary>
	private void CaptionAreaOnPointerPressed(object? sender, PointerPressedEventArgs e) {
		if (e.GetCurrentPoint(null).Properties.IsLeftButtonPressed) {
			BeginMoveDrag(e);
		}
	}

	/// <summary>
	/// The gesture is ignored whenever the effective ShowMaximizeButton is false, including when it
	/// was coerced false. It toggles only between Maximized and Normal, leaving FullScreen and
	/// Minimized unchanged.
	/// </summary>
	private void CaptionAreaOnDoubleTapped(object? sender, TappedEventArgs e) {
		if (!ShowMaximizeButton) {
			return;
		}
		if (WindowState == WindowState.Maximized) {
			WindowState = WindowState.Normal;
		}
		else if (WindowState == WindowState.Normal) {
			WindowState = WindowState.Maximized;
		}
	}

	private void UnsubscribeButtonsEvents() {
		if (CloseButton is not null) {
			CloseButton.Click -= OnCloseButtonClick;
		}
		if (MinimizeButton is not null) {
			MinimizeButton.Click -= OnMinimizeButtonClick;
		}
		if (MaximizeButton is not null) {
			MaximizeButton.Click -= OnMaximizeButtonClick;
		}
		// Clearing the references means a template without these parts leaves them null instead of
		// pointing at buttons from a previous template.
		CloseButton = null;
		MaximizeButton = null;
		MinimizeButton = null;
	}

	private void SubscribeButtonsEvents() {
		if (CloseButton is not null) {
			CloseButton.Click += OnCloseButtonClick;
		}
		if (MinimizeButton is not null) {
			MinimizeButton.Click += OnMinimizeButtonClick;
		}
		if (MaximizeButton is not null) {
			MaximizeButton.Click += OnMaximizeButtonClick;
		}
	}

	/// <summary>
	/// Maximized and Minimized both go to Normal. Any other state, Normal or FullScreen, goes to
	/// Maximized.
	/// </summary>
	private void OnMaximizeButtonClick(object? sender, RoutedEventArgs e) {
		if (WindowState == WindowState.Maximized) {
			WindowState = WindowState.Normal;
		} else if (WindowState == WindowState.Minimized) {
			WindowState = WindowState.Normal;
		} else {
			WindowState = WindowState.Maximized;
		}
	}

	private void OnMinimizeButtonClick(object? sender, RoutedEventArgs e) {
		WindowState = WindowState.Minimized;
	}

	private void OnCloseButtonClick(object? sender, RoutedEventArgs e) {
		Close();
	}

	private void SubscribeBorderEvents() {
		if (TopLeftCorner is not null) {
			SubscribeBorderEvents(TopLeftCorner!);
			SubscribeBorderEvents(TopRightCorner!);
			SubscribeBorderEvents(BottomLeftCorner!);
			SubscribeBorderEvents(BottomRightCorner!);
			SubscribeBorderEvents(TopSide!);
			SubscribeBorderEvents(BottomSide!);
			SubscribeBorderEvents(LeftSide!);
			SubscribeBorderEvents(RightSide!);
		}
	}

	private void UnsubscribeBorderEvents() {
		if (TopLeftCorner is not null) {
			UnsubscribeBorderEvents(TopLeftCorner!);
			UnsubscribeBorderEvents(TopRightCorner!);
			UnsubscribeBorderEvents(BottomLeftCorner!);
			UnsubscribeBorderEvents(BottomRightCorner!);
			UnsubscribeBorderEvents(TopSide!);
			UnsubscribeBorderEvents(BottomSide!);
			UnsubscribeBorderEvents(LeftSide!);
			UnsubscribeBorderEvents(RightSide!);
		}

		TopLeftCorner = null;
		TopRightCorner = null;
		BottomLeftCorner = null;
		BottomRightCorner = null;
		TopSide = null;
		BottomSide = null;
		LeftSide = null;
		RightSide = null;
	}

	private void UnsubscribeBorderEvents(Border border) {
		border.PointerPressed -= OnDragBorderPointerPressed;
	}

	private void SubscribeBorderEvents(Border border) {
		border.PointerPressed += OnDragBorderPointerPressed;
	}

	/// <summary>
	/// A border whose Tag is null was not tagged by SetWindowEdges and is ignored. Only the left
	/// button starts a resize drag from the edge stored in the Tag.
	/// </summary>
	private void OnDragBorderPointerPressed(object? sender, PointerPressedEventArgs e) {
		var windowEdge = ((Border)sender!).Tag;
		if (windowEdge is null || !e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) {
			return;
		}
		BeginResizeDrag((WindowEdge)windowEdge!, e);
	}

	/// <summary>
	/// For example, with CanResize false the result is false even when the base value is true.
	/// Objects that are not an MxWindow get the base value unchanged.
	/// </summary>
	private static bool CoerceShowMaximizeButton(AvaloniaObject aObject, bool baseValue) {
		if (aObject is MxWindow aWindow) {
			return aWindow.CanResize && aWindow.CanMaximize && baseValue;
		}
		return baseValue;
	}

	private static bool CoerceShowMinimizeButton(AvaloniaObject aObject, bool baseValue) {
		if (aObject is MxWindow aWindow)
		{
			return aWindow.CanResize && aWindow.CanMinimize && baseValue;
		}
		return baseValue;
	}

	/// <summary>
	/// On Windows 11 the NoBorder pseudo-class is set once at construction. Nothing in this class
	/// clears it afterwards.
	/// </summary>
	private void UpdateBorderClasses() {
		if (PlatformHelper.IsWindows11) {
			PseudoClasses.Set(WindowClasses.NoBorder, true);
		}
	}
}
