/*
 * Hosts a toolbar in its own floating window and keeps that window in the style tree of a holder
 * element. The constructor registers a Win32 style hook that removes the system menu and waits for
 * the client control's template. AddToolbar links toolbar and window both ways. While the toolbar
 * is dragged, Move and SetPosition place the window so that its caption area sits at the wanted
 * screen point. A position requested before the template is ready is replayed once it is. On close
 * the window drops its holder and unlinks the toolbar.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Styling;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

public partial class ToolbarFloatingWindow : Window, IStyleHost {
	/// <summary>
	/// Win32 window style bit that CustomWindowStylesCallback clears, so the window has no system
	/// menu.
	/// </summary>
	const uint WS_SYSMENU = 0x00080000;

	internal ILogical StylingParentCore {
		get => stylingParentCore;
		set {
			if(StylingParentCore == value)
				return;
			stylingParentCore = value;
			OnHolderChanged();
		}
	}
	/// <summary>
	/// Clears the logical parent before setting the new one, so a window that already has a parent
	/// can take another; a null holder leaves it detached.
	/// </summary>
	void OnHolderChanged() {
		((ISetLogicalParent)this).SetParent(null);
		((ISetLogicalParent)this).SetParent(StylingParentCore);
	}
	IStyleHost IStyleHost.StylingParent {
		// Returns null when no holder is set.
		get { return (IStyleHost)StylingParentCore; }
	}
	internal bool HideToolbarOnClose { get; set; } = true;
	Toolbar Toolbar { get; set; }
	ILogical stylingParentCore;
	/// <summary>
	/// Position requested before the caption area existed; ClientControlOnTemplateApplied replays
	/// it once.
	/// </summary>
	PixelPoint delayedPosition;
	bool shouldApplyDelayedPosition;

	internal bool IsTemplateApplied { get; private set; }

	public ToolbarFloatingWindow() {
		Win32Properties.AddWindowStylesCallback(this, CustomWindowStylesCallback);
		InitializeComponent();
		clientControl.TemplateApplied += ClientControlOnTemplateApplied;
	}

	private void ClientControlOnTemplateApplied(object sender, TemplateAppliedEventArgs e) {
		IsTemplateApplied = true;
		if(shouldApplyDelayedPosition) {
			shouldApplyDelayedPosition = false;
			SetPosition(delayedPosition);
		}
	}

	public ToolbarFloatingWindow(Toolbar toolbar)
		: this() {
		Toolbar = toolbar;
		AddToolbar(toolbar);
	}
	/// <summary>
	/// Runs after the base close, so the toolbar is unlinked from a window that is already closed.
	/// </summary>
	protected override void OnClosed(EventArgs e) {
		base.OnClosed(e);
		StylingParentCore = null;
		if(Toolbar != null) {
			Toolbar.FloatingWindow = null;
			if(HideToolbarOnClose) {
				Toolbar.IsVisible = false;
			}
			if(Toolbar.Container.IsFloatingContainer) {
				Toolbar.Container = null;
			}
		}
	}
	public void AddToolbar(Toolbar toolbar) {
		clientControl.Toolbar = toolbar;
		floatingToolbarContainer.AddToolbar(toolbar);
		toolbar.FloatingWindow = this;
	}
	/// <summary>
	/// Ignored unless the toolbar is dragging. The window origin is the cursor minus the drag
	/// offset, truncated to int: cursor (500,300) with offset (20.7,10) gives (480,290).
	/// </summary>
	protected internal virtual void Move(PixelPoint cursorPoint) {
		if(Toolbar == null || !Toolbar.IsDragging) {
			return;
		}
		var windowPos = new PixelPoint(cursorPoint.X - (int)Toolbar.FloatingDragOffset.X,
									   cursorPoint.Y - (int)Toolbar.FloatingDragOffset.Y);
		SetPosition(windowPos);
		Toolbar.SetFloatingPositionCore(windowPos);
	}
	/// <summary>
	/// Puts the caption area's top-left at pos. The caption origin is taken in window coordinates,
	/// scaled to pixels and subtracted: caption at (0,30) with scale 1.5 gives Position = pos -
	/// (0,45).
	/// </summary>
	public void SetPosition(PixelPoint pos) {
		// No caption area yet, so the window is placed roughly and the exact placement waits for
		// the template.
		if(clientControl.CaptionArea == null) {
			Position = pos;
			shouldApplyDelayedPosition = true;
			delayedPosition = pos;
			return;
		}
		if(clientControl.CaptionArea is not Control captionArea || this is not Control window) {
			Position = pos;
			return;
		}
		var captionToWindowOffset = captionArea.TranslatePoint(new Point(), window);
		if(captionToWindowOffset == null) {
			Position = pos;
			return;
		}
		var scale = LayoutHelper.GetLayoutScale(this);
		Position = pos - 
			new PixelPoint((int)(captionToWindowOffset.Value.X * scale),
			(int)(captionToWindowOffset.Value.Y * scale));
	}
	/// <summary>
	/// Mirrors SetPosition by reporting the caption area's screen location, or the window position
	/// when there is no caption area.
	/// </summary>
	public PixelPoint GetPosition() {
		if(clientControl.CaptionArea == null) {
			return Position;
		}
		return clientControl.CaptionArea.PointToScreen(new Point());
	}
	private (uint style, uint exStyle) CustomWindowStylesCallback(uint style, uint exStyle) {
		style &= ~WS_SYSMENU;

		return (style, exStyle);
	}
}
