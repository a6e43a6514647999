/*
 * A panel that hosts a popup menu's items, lays them out through a PopupMenuItemsLayoutCalculator,
 * and scrolls them vertically by Offset. When it joins the visual tree, it finds its PopupMenu and
 * PopupMenuControl ancestors, becomes the menu's LayoutPanel and the control's PanelCore, and
 * connects the menu's scroll buttons to its scroll commands. Measuring stores ContentSize and
 * reports the menu stripe width to the menu. Arranging stores ViewportSize and recomputes
 * CanScrollUp and CanScrollDown, whose changes refresh the scroll commands. Changing Offset
 * triggers a new arrange and re-evaluates those flags.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using System.Linq;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Avalonia.Layout;
using Avalonia.Reactive;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
	public class PopupMenuItemsLayoutPanel : Panel {
		public static readonly DirectProperty<PopupMenuItemsLayoutPanel, double> OffsetProperty =
			AvaloniaProperty.RegisterDirect<PopupMenuItemsLayoutPanel, double>(
				nameof(Offset),
				o => o.Offset,
				(o, value) => o.Offset = value);
		public static readonly DirectProperty<PopupMenuItemsLayoutPanel, bool> CanScrollDownProperty =
			AvaloniaProperty.RegisterDirect<PopupMenuItemsLayoutPanel, bool>(
				nameof(CanScrollDown),
				o => o.CanScrollDown,
				(o, value) => o.CanScrollDown = value);
		public static readonly DirectProperty<PopupMenuItemsLayoutPanel, bool> CanScrollUpProperty =
			AvaloniaProperty.RegisterDirect<PopupMenuItemsLayoutPanel, bool>(
				nameof(CanScrollUp),
				o => o.CanScrollUp,
				(o, value) => o.CanScrollUp = value);
		public static readonly DirectProperty<PopupMenuItemsLayoutPanel, double> SmallDeltaProperty =
			AvaloniaProperty.RegisterDirect<PopupMenuItemsLayoutPanel, double>(
				nameof(SmallDelta),
				o => o.SmallDelta,
				(o, value) => o.SmallDelta = value,1d);
		public static readonly DirectProperty<PopupMenuItemsLayoutPanel, Thickness> PaddingProperty =
			AvaloniaProperty.RegisterDirect<PopupMenuItemsLayoutPanel, Thickness>(
			nameof(Padding),
			o => o.Padding,
			(o, value) => o.Padding = value);

	    /// <summary>
	    /// Clipping is on by default, so rows moved by Offset are cut at the panel edge. Offset is
	    /// registered to affect arrange only.
	    /// </summary>
	    static PopupMenuItemsLayoutPanel()
		{
			ClipToBoundsProperty.OverrideDefaultValue<PopupMenuItemsLayoutPanel>(true);
			AffectsArrange<PopupMenuItemsLayoutPanel>(OffsetProperty);
		}
		Thickness padding;
		bool canScrollUp;
		bool canScrollDown;
		double offset;
		private PopupMenu popupMenu;
        private double smallDelta = 10;

		/// <summary>
		/// This size replaces the measured size when the menu has no children in customization
		/// mode.
		/// </summary>
		internal readonly Size EmptyPanelSize = new Size(100, 26);
		public PopupMenuItemsLayoutPanel()
		{
			scrollUpCommand = new MenuScrollUpCommand(this);
			scrollDownCommand = new MenuScrollDownCommand(this);
			Calculator = new PopupMenuItemsLayoutCalculator(this);
		}
		/// <summary>
		/// PopupMenu is set first, which registers this panel and the scroll commands with the
		/// menu. The calculator then gets the same menu so Measure can read ContentRightIndent.
		/// </summary>
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			PopupMenu = this.FindParent<PopupMenu>();
			Calculator.PopupMenu = PopupMenu;
			var control = this.FindParent<PopupMenuControl>();
			if (control != null)
				control.PanelCore = this;
		}
	    public bool CanScrollUp
	    {
	        get { return canScrollUp; }
	        set
            {
                // The old value is compared after SetAndRaise, so the command hears only of an
                // actual change.
                var canScrollUp = CanScrollUp;
                SetAndRaise(CanScrollUpProperty, ref this.canScrollUp, value);
                if (CanScrollUp != canScrollUp)
                    OnCanScrollUpChanged();
            }
	    }
	    protected virtual void OnCanScrollUpChanged()
	    {
            ScrollUpCommand.RaiseChanged();
	    }
	    public bool CanScrollDown
	    {
	        get { return canScrollDown; }
	        set
            {
                var canScollDown = CanScrollDown;
                SetAndRaise(CanScrollDownProperty, ref this.canScrollDown, value);
                if (CanScrollDown != canScollDown)
                    OnCanScollDownChanged();
            }
	    }
	    protected virtual void OnCanScollDownChanged()
	    {
	        ScrollDownCommand.RaiseChanged();
	    }
		public double Offset {
			get { return offset; }
			set {
				var offset = Offset;
				SetAndRaise(OffsetProperty, ref this.offset, value);
				// A real change re-evaluates the scroll flags. The arrange pass is scheduled
				// separately through AffectsArrange.
				if(Offset != offset)
					OnOffsetChanged();
			}
		}
		/// <summary>
		/// Uses the current Bounds as the viewport until the next arrange passes a deflated size.
		/// </summary>
		protected virtual void OnOffsetChanged() {
			UpdateScrollParameters(Bounds.Size);
		}
		protected internal PopupMenu PopupMenu {
			get { return popupMenu; }
			set {
				if(PopupMenu == value)
					return;
				popupMenu = value;
				OnPopupMenuChanged();
			}
		}
		public Thickness Padding {
			get { return padding; }
			set { SetAndRaise(PaddingProperty, ref padding, value); }
		}
	    public double SmallDelta
	    {
	        get { return smallDelta; }
	        set { SetAndRaise(SmallDeltaProperty, ref smallDelta, value); }
	    }
		MenuScrollUpCommand scrollUpCommand;
		MenuScrollDownCommand scrollDownCommand;
		public MenuScrollUpCommand ScrollUpCommand {
			get { return scrollUpCommand; }
		}
		public MenuScrollDownCommand ScrollDownCommand {
			get { return scrollDownCommand; }
		}
		/// <summary>
		/// Runs only when the menu actually changes. A null menu leaves everything untouched, and
		/// scroll buttons that are missing are skipped.
		/// </summary>
		protected virtual void OnPopupMenuChanged() {
			if(PopupMenu != null)
			{
				PopupMenu.LayoutPanel = this;
				if (PopupMenu.ScrollUpButton != null)
					PopupMenu.ScrollUpButton.Command = ScrollUpCommand;
				if (PopupMenu.ScrollDownButton != null)
					PopupMenu.ScrollDownButton.Command = ScrollDownCommand;
			}
		}
		/// <summary>
		/// Marks the first visible child as IsFirstItem and clears the flag on all the others.
		/// Every child is cast to ToolbarItem in the loop.
		/// </summary>
		void UpdateFirstItem() {
			ToolbarItem firstItem = Children.FirstOrDefault(i => i.IsVisible) as ToolbarItem;
			foreach(ToolbarItem item in Children) {
				if(item != firstItem)
					item.IsFirstItem = false;
			}
			if(firstItem != null)
				firstItem.IsFirstItem = true;
		}
		protected internal PopupMenuItemsLayoutCalculator Calculator { get; private set; }
		protected override Size MeasureOverride(Size availableSize) {
			UpdateFirstItem();
			// ContentSize excludes padding, and the size returned to layout adds Padding on top of
			// it.
			var size = Calculator.Measure(availableSize, VisualChildren);
            if (IsEmptyMenuInCustomizationMode())
                size = EmptyPanelSize;
			MeasureMenuStrip(availableSize);
			ContentSize = size;
			return size.Inflate(Padding);
		}

	    private bool IsEmptyMenuInCustomizationMode()
	    {
            return VisualChildren.Count == 0 && (PopupMenu?.Manager?.CustomizationMode ?? false);
	    }

        /// <summary>
        /// Width and height are maximised separately, so the result may take them from different
        /// items. Children that are not ToolbarItem, or have no LayoutPanel, are skipped.
        /// </summary>
        private Size GetMaxItemSize(System.Func<ToolbarItem, Size> func) {
			var visualChildren = VisualChildren;
			var count = visualChildren.Count;
			var result = new Size();
			for(var i = 0; i < count; i++) {
				var item = visualChildren[i] as ToolbarItem;
				if(item == null || item.LayoutPanel == null)
					continue;
				var itemSize = func(item);
				result = new Size(Math.Max(result.Width, itemSize.Width), Math.Max(result.Height, itemSize.Height));
			}
			return result;
		}
		protected virtual Size GetMaxItemGlyphSize() {
			return GetMaxItemSize(i => {
				if(i.LayoutPanel != null)
					return i.LayoutPanel.GlyphOuterSize;
				return new Size();
			});
		}
		protected virtual Size GetMaxItemGlyphOuterSize() {
			return GetMaxItemSize(i => {
				if(i.LayoutPanel != null)
					return i.LayoutPanel.GlyphOuterSize;
				return new Size();
			});
		}
		protected virtual double MenuStripeWidth { get; set; }
		/// <summary>
		/// The stripe width is the widest glyph outer width among items, and it is reported to the
		/// menu on every measure.
		/// </summary>
		protected virtual void MeasureMenuStrip(Size availableSize) {
			MenuStripeWidth = GetMaxItemGlyphOuterSize().Width;
			PopupMenu?.UpdateMenuStripeWidth(MenuStripeWidth);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			// Padding is removed before arranging, and the reduced size is returned.
			// UpdateScrollParameters therefore compares ContentSize against a viewport that also
			// excludes padding.
			finalSize = finalSize.Deflate(Padding);
			Calculator.Arrange(finalSize, VisualChildren, Padding, Offset);
			UpdateScrollParameters(finalSize);
			return finalSize;
		}
		public Size ContentSize { get; protected set; }
		public Size ViewportSize { get; protected set; }
		public double MinOffsetValue { get { return 0.0; } }
		/// <summary>
		/// This is negative when the content fits. For example, content 300 and viewport 200 give
		/// 100.
		/// </summary>
		public double MaxOffsetValue { get { return ContentSize.Height - ViewportSize.Height; } }
		protected const double Epsilon = 0.00001;
		/// <summary>
		/// Epsilon keeps tiny differences from enabling a direction. With MaxOffsetValue 100,
		/// Offset 100 disables down, while Offset 40 enables both directions.
		/// </summary>
		protected virtual void UpdateScrollParameters(Size viewportSize) {
			ViewportSize = viewportSize;
			CanScrollUp = Offset - MinOffsetValue > Epsilon;
			CanScrollDown = MaxOffsetValue - Offset > Epsilon;
		}
		/// <summary>
		/// Clamped at MinOffsetValue. For example, Offset 5 with SmallDelta 10 gives 0.
		/// </summary>
		public void ScrollUp() {
			Offset = Math.Max(Offset - SmallDelta, MinOffsetValue);
		}
		public void ScrollDown() {
			// Clamped to MaxOffsetValue. For example, 95 plus 10 with a maximum of 100 gives 100.
			Offset = Math.Min(Offset + SmallDelta, MaxOffsetValue);
		}
		public void ScrollStart() {
			Offset = MinOffsetValue;
		}
		public void ScrollEnd() {
			Offset = MaxOffsetValue;
		}
	}
}
