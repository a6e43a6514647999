/*
 * Calculators that measure and arrange the parts of a toolbar item's layout panel in two nested
 * stages, each described by an Items2LayoutInfo. The inner stage places glyph and content inside a
 * content area. The outer stage pairs that whole area with one more element: a drop-down arrow, an
 * editor, a check box, or, in large ribbon page groups, the content itself. CalcSize builds and
 * calculates the inner info, then builds the outer info from the inner one's OriginalSize when the
 * extra element is shown. LayoutPanel must follow CalcSize because it reuses the stored infos: it
 * splits the client bounds with the outer info, hands slot 1 to the inner info, and writes the
 * resulting rectangles back onto the panel.
 */
using Avalonia;
using Avalonia.Layout;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    /// <summary>
    /// CalcSize is the measure step and LayoutPanel the arrange step; CalcClientBounds supplies the
    /// rectangle LayoutPanel divides.
    /// </summary>
    public abstract class ToolbarItemLayoutCalculatorBase {
        public ToolbarItemLayoutCalculatorBase(ToolbarItemLayoutPanel panel) {
            Panel = panel;
        }
        public ToolbarItemLayoutPanel Panel { get; }
        public abstract Size CalcSize(Size availableSize);
        public abstract void LayoutPanel(Size finalSize);
        protected abstract Rect CalcClientBounds(Size finalSize);
    }

    /// <summary>
    /// Replaces the drop-down arrow stage with an editor stage. CalcSize and LayoutPanel here never
    /// look at ShowDropDownArrow. With the defaults below (ShowEditor false), only the glyph and
    /// content area is measured and laid out.
    /// </summary>
    public class ToolbarEditorItemLayoutCalculatorBase : ToolbarItemLayoutCalculator {
        public ToolbarEditorItemLayoutCalculatorBase(ToolbarItemLayoutPanel panel) : base(panel) {
            // Ensures the editor info is non-null before the first CalcSize.
            ContentAndEditorLayoutInfo = new Items2LayoutInfo();
        }
        protected internal Items2LayoutInfo ContentAndEditorLayoutInfo { get; protected set; }
        protected virtual bool ShowEditor { get { return false; } }
        protected virtual Size EditorSize { get { return Size.Infinity; } }
        protected virtual Thickness EditorMargin { get { return new Thickness(); } }
        protected virtual EditorAlignment EditorAlignment { get { return EditorAlignment.Default; } }
        protected virtual Rect EditorBounds { get; set; }
        public override Size CalcSize(Size availableSize) {
            // The inner info is rebuilt on every measure. When no editor is shown, its size is the
            // item's size.
            ContentAreaLayoutInfo = GetContentAreaLayoutInfo(true);
            Size size = ContentAreaLayoutInfo.Calculate();
            if(!ShowEditor)
                return size;
            // Must come after the inner calculation, because the outer info takes its OriginalSize
            // as Size1.
            ContentAndEditorLayoutInfo = GetContentAndEditorLayoutInfo(true);
            return ContentAndEditorLayoutInfo.Calculate();
        }
        protected Items2LayoutInfo GetContentAndEditorLayoutInfo(bool forceRecreate) {
            if(!forceRecreate)
                return ContentAndDropDownAreaLayoutInfo;
            var layoutInfo = new Items2LayoutInfo();
            var toolbar = Panel.Item?.Toolbar;
            if(toolbar != null) {
                layoutInfo.IsVertical = toolbar.IsVertical;
            }
            layoutInfo.LayoutScale = LayoutHelper.GetLayoutScale(Panel);
            // The content area fills its slot, while the editor stretches across and is centred
            // vertically.
            layoutInfo.HAlign2 = HorizontalAlignment.Stretch;
            layoutInfo.VAlign2 = VerticalAlignment.Center;
            layoutInfo.Content1Visible = true;
            layoutInfo.Content2Visible = true;
            layoutInfo.Content1RotateMode = MxRotateOperationMode.Rect;
            layoutInfo.Content2RotateMode = MxRotateOperationMode.Rect;
            layoutInfo.Content1Location = GetContentByEditorAlignment();
            layoutInfo.HAlign1 = HorizontalAlignment.Stretch;
            layoutInfo.VAlign1 = VerticalAlignment.Stretch;
            layoutInfo.Size1 = ContentAreaLayoutInfo.OriginalSize;
            layoutInfo.Size2 = EditorSize;
            layoutInfo.Margin1 = new Thickness();
            layoutInfo.Margin2 = EditorMargin;
            return layoutInfo;
        }
        /// <summary>
        /// Right or Default editor alignment puts the content on the left; any other value puts it
        /// on the right. Without an item, it falls back to Left.
        /// </summary>
        protected virtual Alignment GetContentByEditorAlignment() {
            if (Panel.Item == null)
                return Alignment.Left;
            EditorAlignment alignment = EditorAlignment;
            if(alignment == EditorAlignment.Right || alignment == EditorAlignment.Default)
                return Alignment.Left;
            return Alignment.Right;
        }
        public override void LayoutPanel(Size finalSize) {
            Rect clientBounds = CalcClientBounds(finalSize);
            Panel.BorderBoundsCore = clientBounds;
            // Negative sizes are clamped to zero for the content area; when an editor is shown,
            // this value is replaced by the outer stage's slot 1.
            Rect contentAreaBounds = ConstraintRect(clientBounds);
            if(ShowEditor) {
                ContentAndEditorLayoutInfo.Layout(clientBounds);
                // Goes through the virtual EditorBounds, so in the subclasses the editor rectangle
                // lands on the panel.
                EditorBounds = ContentAndEditorLayoutInfo.InnerBounds2;
                contentAreaBounds = ContentAndEditorLayoutInfo.InnerBounds1;
            }
            ContentAreaLayoutInfo.Layout(contentAreaBounds);
            Panel.GlyphBounds = ContentAreaLayoutInfo.InnerBounds1;
            Panel.ContentBounds = ContentAreaLayoutInfo.InnerBounds2;
            Panel.ContentAreaBounds = contentAreaBounds;
        }
    }
    /// <summary>
    /// Forwards every editor setting to the panel, and stores the computed editor rectangle back
    /// onto it.
    /// </summary>
    public class ToolbarEditorItemLayoutCalculator : ToolbarEditorItemLayoutCalculatorBase {
        public ToolbarEditorItemLayoutCalculator(ToolbarItemLayoutPanel panel) : base(panel) { }
        protected override bool ShowEditor { get { return Panel.ShowEditor; } }
        protected override Size EditorSize { get { return Panel.EditorSize; } }
        protected override Thickness EditorMargin { get { return Panel.ActualEditorMargin; } }
        protected override EditorAlignment EditorAlignment { get { return Panel.EditorAlignment; } }
        protected override Rect EditorBounds { get { return Panel.EditorBounds; } set { Panel.EditorBounds = value; } }
    }
    public class ToolbarCheckItemLayoutCalculator : ToolbarEditorItemLayoutCalculatorBase {
        public ToolbarCheckItemLayoutCalculator(ToolbarCheckItemLayoutPanel panel) : base(panel) { }
        /// <summary>
        /// The cast holds because the constructor accepts only a ToolbarCheckItemLayoutPanel.
        /// </summary>
        ToolbarCheckItemLayoutPanel CheckPanel => (ToolbarCheckItemLayoutPanel)Panel;
        /// <summary>
        /// The check box takes the editor slot unless its style is None.
        /// </summary>
        protected override bool ShowEditor { get { return CheckPanel.CheckBoxStyle != CheckBoxStyle.None; } }
        protected override Size EditorSize { get { return CheckPanel.CheckBoxSize; } }
        protected override Thickness EditorMargin { get { return CheckPanel.CheckBoxMargin; } }
        protected override EditorAlignment EditorAlignment { get { return CheckPanel.CheckAlignment; } }
        protected override Rect EditorBounds { get { return CheckPanel.CheckBoxBounds; } set { CheckPanel.CheckBoxBounds = value; } }
    }
    /// <summary>
    /// Differs from the default only when the item is in a page group, shown Large, with a
    /// drop-down arrow. In that case the inner stage holds only the glyph, and the outer stage
    /// pairs the glyph area with the content instead of with the arrow. The same test appears in
    /// all three overrides, so sizing and layout always pick the same path.
    /// </summary>
    public class RibbonPageGroupItemLayoutCalculator : ToolbarItemLayoutCalculator {
        public RibbonPageGroupItemLayoutCalculator(ToolbarItemLayoutPanel panel) : base(panel) { }
        protected override Items2LayoutInfo GetContentAreaLayoutInfo(bool forceRecreate) {
            if(Panel.ItemsHolder.Type == ToolbarItemsHolderType.PageGroup && (Panel.CurrentRibbonDisplayMode == Ribbon.RibbonItemDisplayMode.Large && Panel.ShowDropDownArrow))
                return GetLargeGlyphLayoutInfo(forceRecreate);
            return base.GetContentAreaLayoutInfo(forceRecreate);
        }
        Items2LayoutInfo GetLargeGlyphLayoutInfo(bool forceRecreate) {
            if(!forceRecreate)
                return ContentAreaLayoutInfo;
            // Content is hidden and given no size here, so the inner area measures the glyph
            // alone.
            return new Items2LayoutInfo() {
                LayoutScale = LayoutHelper.GetLayoutScale(Panel),
                HAlign1 = Panel.ActualGlyphHorizontalAlignment,
                VAlign1 = Panel.ActualGlyphVerticalAlignment,
                Content1RotateMode = Panel.GlyphRotateMode,
                Content1Visible = true,
                Content2Visible = false,
                Size1 = Panel.GlyphSize,
                Size2 = new Size(),
                Margin1 = Panel.ActualGlyphMargin,
                Margin2 = new Thickness(),
                Content1Location = Panel.GlyphAlignment,
            };
        }
        protected override Items2LayoutInfo GetContentAndDropDownAreasLayoutInfo(bool forceRecreate) {
            if(Panel.ItemsHolder.Type == ToolbarItemsHolderType.PageGroup && (Panel.CurrentRibbonDisplayMode == Ribbon.RibbonItemDisplayMode.Large && Panel.ShowDropDownArrow))
                return GetLargeContentAndDropDownAreasLayoutInfo(forceRecreate);
            return base.GetContentAndDropDownAreasLayoutInfo(forceRecreate);
        }
        Items2LayoutInfo GetLargeContentAndDropDownAreasLayoutInfo(bool forceRecreate) {
            if(!forceRecreate)
                return ContentAndDropDownAreaLayoutInfo;
            // Slot 2 is the item's content, with its own size, alignment and margin, where the
            // default calculator places the arrow.
            return new Items2LayoutInfo() {
                LayoutScale = LayoutHelper.GetLayoutScale(Panel),
                HAlign2 = Panel.ActualContentHorizontalAlignment,
                VAlign2 = Panel.ActualContentVerticalAlignment,
                Content1Visible = true,
                Content2Visible = true,
                Content1RotateMode = MxRotateOperationMode.Rect,
                Content2RotateMode = MxRotateOperationMode.Rect,
                Content1Location = GetContentByArrowLocation(),
                HAlign1 = HorizontalAlignment.Stretch,
                VAlign1 = VerticalAlignment.Stretch,
                Size1 = ContentAreaLayoutInfo.OriginalSize,
                Size2 = Panel.ContentSize,
                Margin1 = new Thickness(),
                Margin2 = Panel.ActualContentMargin,
            };
        }
        public override void LayoutPanel(Size finalSize) {
            if(Panel.ItemsHolder.Type == ToolbarItemsHolderType.PageGroup && (Panel.CurrentRibbonDisplayMode == Ribbon.RibbonItemDisplayMode.Large && Panel.ShowDropDownArrow))
                LayoutPanelInPageGroup(finalSize);
            else base.LayoutPanel(finalSize);
        }
        /// <summary>
        /// Content receives the outer slot's inner bounds. DropDownArrowBorderBounds receives that
        /// same slot's full bounds, while DropDownArrowBounds is not written on this path.
        /// </summary>
        void LayoutPanelInPageGroup(Size finalSize) {
            Rect clientBounds = CalcClientBounds(finalSize);
            Panel.BorderBoundsCore = clientBounds;
            Rect contentAreaBounds = clientBounds;
            // Always true here, since LayoutPanel calls this method only when ShowDropDownArrow is
            // set.
            if(Panel.ShowDropDownArrow) {
                ContentAndDropDownAreaLayoutInfo.Layout(clientBounds);
                Panel.ContentBounds = ContentAndDropDownAreaLayoutInfo.InnerBounds2;
                Panel.DropDownArrowBorderBounds = ContentAndDropDownAreaLayoutInfo.Bounds2;
                contentAreaBounds = ContentAndDropDownAreaLayoutInfo.InnerBounds1;
            }
            ContentAreaLayoutInfo.Layout(contentAreaBounds);
            Panel.GlyphBounds = ContentAreaLayoutInfo.InnerBounds1;
            Panel.ContentAreaBounds = contentAreaBounds;
        }
    }
    /// <summary>
    /// The default calculator: the inner stage is glyph plus content, and the outer stage is that
    /// area plus the drop-down arrow.
    /// </summary>
    public class ToolbarItemLayoutCalculator : ToolbarItemLayoutCalculatorBase {
        public ToolbarItemLayoutCalculator(ToolbarItemLayoutPanel panel) : base(panel) {
            ContentAreaLayoutInfo = new Items2LayoutInfo();
            ContentAndDropDownAreaLayoutInfo = new Items2LayoutInfo();
        }
        public override Size CalcSize(Size availableSize) {
            ContentAreaLayoutInfo = GetContentAreaLayoutInfo(true);
            Size size = ContentAreaLayoutInfo.Calculate();
            if(!Panel.ShowDropDownArrow)
                return size;
            ContentAndDropDownAreaLayoutInfo = GetContentAndDropDownAreasLayoutInfo(true);
            return ContentAndDropDownAreaLayoutInfo.Calculate();
        }
        /// <summary>
        /// Both infos are replaced on each CalcSize, and LayoutPanel reads them as the latest
        /// CalcSize left them.
        /// </summary>
        protected internal Items2LayoutInfo ContentAreaLayoutInfo { get; protected set; }
        protected internal Items2LayoutInfo ContentAndDropDownAreaLayoutInfo { get; protected set; }
        protected virtual Items2LayoutInfo GetContentAreaLayoutInfo(bool forceRecreate) {
            // Every caller shown passes true, so a new info is built each time.
            if(!forceRecreate)
                return ContentAreaLayoutInfo;
            var layoutInfo = new Items2LayoutInfo();
            var toolbar = Panel.Item?.Toolbar;
            // Without a toolbar, IsVertical and Content2RotateMode keep Items2LayoutInfo's
            // defaults.
            if (toolbar != null) {
                layoutInfo.IsVertical = toolbar.IsVertical;
                var layoutMode = toolbar.GetToolbarLayoutMode();
                // The Location flag is combined with the toolbar's layout mode for the content
                // slot.
                layoutInfo.Content2RotateMode = MxRotateOperationMode.Location | layoutMode;
            }
            layoutInfo.LayoutScale = LayoutHelper.GetLayoutScale(Panel);
            layoutInfo.HAlign1 = Panel.ActualGlyphHorizontalAlignment;
            layoutInfo.HAlign2 = Panel.ActualContentHorizontalAlignment;
            layoutInfo.VAlign1 = Panel.ActualGlyphVerticalAlignment;
            layoutInfo.VAlign2 = Panel.ActualContentVerticalAlignment;
            layoutInfo.Content1RotateMode = Panel.GlyphRotateMode;
            layoutInfo.Content1Visible = Panel.ShowGlyph;
            layoutInfo.Content2Visible = Panel.ShowContent;
            layoutInfo.Size1 = Panel.GlyphSize;
            layoutInfo.Size2 = Panel.ContentSize;
            layoutInfo.Margin1 = Panel.ActualGlyphMargin;
            layoutInfo.Margin2 = Panel.ActualContentMargin;
            layoutInfo.Content1Location = Panel.GlyphAlignment;
            return layoutInfo;
        }
        protected virtual Items2LayoutInfo GetContentAndDropDownAreasLayoutInfo(bool forceRecreate) {
            if(!forceRecreate)
                return ContentAndDropDownAreaLayoutInfo;
            // Slot 1 is the already measured content area, stretched with no margin; slot 2 is the
            // arrow with its own size, alignment and margin.
            var layoutInfo = new Items2LayoutInfo();
            var toolbar = Panel.Item?.Toolbar;
            if(toolbar != null) {
                layoutInfo.IsVertical = toolbar.IsVertical;
            }
            layoutInfo.LayoutScale = LayoutHelper.GetLayoutScale(Panel);
            layoutInfo.HAlign2 = Panel.ActualDropDownArrowHorizontalAlignment;
            layoutInfo.VAlign2 = Panel.ActualDropDownArrowVerticalAlignment;
            layoutInfo.Content1Visible = true;
            layoutInfo.Content2Visible = true;
            layoutInfo.Content1RotateMode = MxRotateOperationMode.Rect;
            layoutInfo.Content2RotateMode = MxRotateOperationMode.Rect;
            layoutInfo.Content1Location = GetContentByArrowLocation();
            layoutInfo.HAlign1 = HorizontalAlignment.Stretch;
            layoutInfo.VAlign1 = VerticalAlignment.Stretch;
            layoutInfo.Size1 = ContentAreaLayoutInfo.OriginalSize;
            layoutInfo.Size2 = Panel.DropDownArrowSize;
            layoutInfo.Margin1 = new Thickness();
            layoutInfo.Margin2 = Panel.ActualDropDownArrowMargin;
            return layoutInfo;
        }
        /// <summary>
        /// Places the content area opposite the arrow: Right or Default puts content Left, Left
        /// puts it Right, and any other value puts it on Top. Without an item, it falls back to
        /// Left.
        /// </summary>
        protected virtual Alignment GetContentByArrowLocation() {
            if(Panel.Item == null)
                return Alignment.Left;
            DropDownArrowAlignment arrowLocation = Panel.ArrowLocation;
            if(arrowLocation == DropDownArrowAlignment.Right || arrowLocation == DropDownArrowAlignment.Default)
                return Alignment.Left;
            if(arrowLocation == DropDownArrowAlignment.Left)
                return Alignment.Right;
            return Alignment.Top;
        }
        /// <summary>
        /// Keeps the position and clamps only a negative width or height to zero; for example
        /// (3,4,-5,10) becomes (3,4,0,10).
        /// </summary>
        protected Rect ConstraintRect(Rect rect) {
            if(rect.Width < 0 || rect.Height < 0)
                rect = new Rect(rect.X, rect.Y, Math.Max(0, rect.Width), Math.Max(0, rect.Height));
            return rect;
        }
        public override void LayoutPanel(Size finalSize) {
            Rect clientBounds = CalcClientBounds(finalSize);
            Panel.BorderBoundsCore = clientBounds;
            Rect contentAreaBounds = clientBounds;
            if(Panel.ShowDropDownArrow) {
                ContentAndDropDownAreaLayoutInfo.Layout(clientBounds);
                // The arrow glyph gets the slot's inner bounds, inside its margin, while its
                // border gets the full slot.
                Panel.DropDownArrowBounds = ContentAndDropDownAreaLayoutInfo.InnerBounds2;
                Panel.DropDownArrowBorderBounds = ContentAndDropDownAreaLayoutInfo.Bounds2;
                contentAreaBounds = ContentAndDropDownAreaLayoutInfo.InnerBounds1;
            }
            ContentAreaLayoutInfo.Layout(contentAreaBounds);
            Panel.GlyphBounds = ContentAreaLayoutInfo.InnerBounds1;
            Panel.ContentBounds = ContentAreaLayoutInfo.InnerBounds2;
            Panel.ContentAreaBounds = contentAreaBounds;
        }
        protected override Rect CalcClientBounds(Size finalSize) {
            // The separator is reserved at the leading edge: at the top in vertical toolbars, on
            // the left otherwise. For example, a 100x24 item with a 6-wide separator gets client
            // bounds (6,0,94,24). A separator larger than the item leaves a zero-size client area.
            if(!Panel.ShowSeparator)
                return new Rect(finalSize);
            if(Panel.IsVerticalToolbar) {
                double height = Panel.SeparatorSize.Height;
                return new Rect(new Point(0, height), new Size(finalSize.Width, Math.Max(0, finalSize.Height - height)));
            }
            double width = Panel.SeparatorSize.Width;
            return new Rect(new Point(width, 0), new Size(Math.Max(0, finalSize.Width - width), finalSize.Height));
        }
    }
}
