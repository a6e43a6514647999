/*
 * Lays out a toolbar item shown in a menu as one row of five columns: glyph, content, editor,
 * shortcut and drop-down arrow. CalcSize measures by summing the margin-inflated sizes of visible
 * elements and taking the tallest. LayoutPanel builds one ElementCalculationInfo per column from
 * the panel's menu column widths and gives leftover width to one column. It then places the
 * non-empty columns left to right below any separator and writes the results back to the panel's
 * bounds properties.
 */
using Avalonia;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemInMenuLayoutCalculator : ToolbarItemLayoutCalculatorBase {
        public ToolbarItemInMenuLayoutCalculator(ToolbarItemLayoutPanel panel) : base(panel) {
            this.Elements = new List<ElementCalculationInfo>();
        }

        /// <summary>
        /// Replaced on every LayoutPanel call. The stretch and content-area helpers index into it
        /// and rely on the fixed column order set there.
        /// </summary>
        public List<ElementCalculationInfo> Elements { get; set; }
        protected ElementCalculationInfo GlyphInfo { get; set; }
        protected ElementCalculationInfo ContentInfo { get; set; }
        protected ElementCalculationInfo EditorInfo { get; set; }
        protected ElementCalculationInfo ItemShortcutInfo { get; set; }
        protected ElementCalculationInfo DropDownArrowInfo { get; set; }
        /// <summary>
        /// A hidden element gives a zero size, so it adds no width and does not raise the height.
        /// </summary>
        protected Size CalcOuterSize(bool isVisible, Size elementSize, Thickness elementMargin) {
            if (!isVisible)
                return new Size();
            else
                return elementSize.Inflate(elementMargin);
        }
        
        /// <summary>
        /// Example: a 16x16 glyph with a margin of 4 all round gives 24x24, and a 50x18 content
        /// with no margin adds to that for 74x24.
        /// </summary>
        public override Size CalcSize(Size availableSize) {
            Size[] sizes = new Size[] {
                CalcOuterSize(Panel.ShowGlyph, Panel.GlyphSize, Panel.GlyphMargin),
                CalcOuterSize(Panel.ShowContent, Panel.ContentSize, Panel.ContentMargin),
                CalcOuterSize(Panel.ShowEditor, Panel.EditorSize, Panel.EditorMargin),
                CalcOuterSize(Panel.ShowItemShortcut, Panel.ItemShortcutSize, Panel.ItemShortcutMargin),
                CalcOuterSize(Panel.ShowDropDownArrow, Panel.DropDownArrowSize, Panel.DropDownArrowMargin),
            };
            double w = 0, h = 0;
            for (int i = 0; i < sizes.Length; i++) {
                w += sizes[i].Width;
                h = Math.Max(h, sizes[i].Height);
            }
            return new Size(w, h);
        }
        /// <summary>
        /// The separator takes the top SeparatorSize.Height. Example: 200x30 with a 4-high
        /// separator gives a client rect at y 4, sized 200x26.
        /// </summary>
        protected override Rect CalcClientBounds(Size finalSize) {
            if (!Panel.ShowSeparator)
                return new Rect(finalSize);
            double sh = Panel.SeparatorSize.Height;
            return new Rect(new Point(0, sh), new Size(finalSize.Width, finalSize.Height - sh));
        }

        public override void LayoutPanel(Size finalSize) {
            List<ElementCalculationInfo> items = new List<ElementCalculationInfo>(5);
            double contentW = 0;
            this.GlyphInfo = this.ContentInfo = this.EditorInfo = this.ItemShortcutInfo = this.DropDownArrowInfo = null;
            this.GlyphInfo = new ElementCalculationInfo(Panel.ActualElementGlyph, Panel.GlyphMargin, false, Panel.GlyphHorizontalAlignment, Panel.GlyphVerticalAlignment, ToolbarElementType.Glyph);
            this.GlyphInfo.Width = Panel.MenuGlyphWidth;
            this.GlyphInfo.ForcedSize = Panel.GlyphSize;
            items.Add(this.GlyphInfo);

            this.ContentInfo = new ElementCalculationInfo(Panel.ElementContent, Panel.ContentMargin, !Panel.ShowEditor, Panel.ContentHorizontalAlignment, Panel.ContentVerticalAlignment, ToolbarElementType.Content);
            this.ContentInfo.Width = Panel.MenuContentWidth;
            items.Add(ContentInfo);
            this.EditorInfo = new ElementCalculationInfo(Panel.ElementEditor, Panel.EditorMargin, Panel.ShowEditor, HorizontalAlignment.Stretch, VerticalAlignment.Center, ToolbarElementType.Editor);
            this.EditorInfo.Width = Panel.MenuEditorWidth;
            items.Add(EditorInfo);

            this.ItemShortcutInfo = new ElementCalculationInfo(Panel.ElementItemShortcut, Panel.ItemShortcutMargin, false, Panel.ItemShortcutHorizontalAlignment, Panel.ItemShortcutVerticalAlignment, ToolbarElementType.Shortcut);
            this.ItemShortcutInfo.Width = Panel.MenuItemShortcutWidth;
            items.Add(ItemShortcutInfo);

            this.DropDownArrowInfo = new ElementCalculationInfo(Panel.ElementDropDownArrow, Panel.DropDownArrowMargin, false, Panel.DropDownArrowHorizontalAlignment, Panel.DropDownArrowVerticalAlignment, ToolbarElementType.DropDownArrow);
            this.DropDownArrowInfo.Width = Panel.MenuDropDownArrowWidth;
            items.Add(DropDownArrowInfo);

            this.Elements = items;

            // Only columns with a nonzero width count, each with its margin. Zero-width columns
            // are skipped here and during placement, so they keep empty rects.
            double w = 0;
            for (int i = 0; i < items.Count; i++) {
                ElementCalculationInfo info = items[i];
                if (info.Width != 0)
                    w += info.Width + info.Margin.Width();
            }
            // Spare width goes to a single column, and nothing shrinks when the row is too wide.
            // Example: glyph 24 and content 60 with zero margins sum to 84, so in a 200-wide row
            // the content becomes 176.
            if (w < finalSize.Width) {
                StretchContentOrEditor(finalSize.Width - w);
            }

            Rect clientBounds = CalcClientBounds(finalSize);

            var pt = new Point(0, clientBounds.Y);
            // Each Bounds spans the column's width plus margin and the full client height.
            // InnerBounds removes the margin, and ClientBounds aligns the element's Size inside
            // it. pt advances by the outer width, so the columns touch.
            for (int i = 0; i < items.Count; i++) {
                ElementCalculationInfo info = items[i];
                if (info.Width != 0) {
                    Thickness margin = info.Margin;
                    info.Bounds = new Rect(pt.X, pt.Y, info.Width + margin.Width(), clientBounds.Height);
                    info.InnerBounds = info.Bounds.Deflate(margin);
                    if (info.Element != null)
                        info.ClientBounds = RectLayoutHelper.LayoutRect(info.InnerBounds, info.Size, info.HAlign, info.VAlign);
                    pt = new Point(pt.X + info.Bounds.Width, pt.Y);
                }
            }
            // Only the glyph also publishes its outer bounds, and EditorBounds keeps its old value
            // unless the editor is shown.
            Panel.BorderBoundsCore = clientBounds;
            Panel.GlyphBounds = GetClientBounds(GlyphInfo);
            Panel.GlyphDecoratorBounds = GlyphInfo.Bounds;
            Panel.ContentBounds = GetClientBounds(ContentInfo);
            Panel.DropDownArrowBounds = GetClientBounds(DropDownArrowInfo);
            Panel.ItemShortcutBounds = GetClientBounds(ItemShortcutInfo);
            if (Panel.ShowEditor)
                Panel.EditorBounds = GetClientBounds(EditorInfo);

            // With a split arrow, the panel also gets a content area covering every column up to
            // the last non-arrow one, plus the arrow's outer bounds.
            if (IsSplitDropDownArrow) {
                Panel.ContentAreaBounds = CalcContentAreaBounds();
                this.Panel.DropDownArrowBorderBounds = GetBounds(DropDownArrowInfo);
            }

        }
        protected virtual void StretchContentOrEditor(double delta) {
            int index = GetStretchElementIndex();
            if (index == -1)
                return;
            Elements[index].Width += delta;
        }
        /// <summary>
        /// The Show flags give priority to the editor, then the content, then the shortcut. -1
        /// means no column stretches, which also covers FindIndex finding no match.
        /// </summary>
        protected virtual int GetStretchElementIndex() {
            if (Panel.ShowEditor)
                return Elements.FindIndex(e => e.Type == ToolbarElementType.Editor);
            if (Panel.ShowContent)
                return Elements.FindIndex(e => e.Type == ToolbarElementType.Content);
            if (Panel.ShowItemShortcut)
                return Elements.FindIndex(e => e.Type == ToolbarElementType.Shortcut);
            return -1;
        }
        protected virtual Rect CalcContentAreaBounds() {
            var lastVisibleInfo = GetLastNonArrowElement();
            var firstInfo = Elements[0];
            return new Rect(firstInfo.Bounds.X, firstInfo.Bounds.Y, lastVisibleInfo.Bounds.Right - firstInfo.Bounds.X, lastVisibleInfo.Bounds.Height);
        }
        /// <summary>
        /// Walks backward, skipping zero-width columns and the arrow, and falls back to the first
        /// element when none qualifies.
        /// </summary>
        protected ElementCalculationInfo GetLastNonArrowElement() {
            for (int i = Elements.Count - 1; i >= 0; i--) {
                if (Elements[i].Width <= 0 || Elements[i].Type == ToolbarElementType.DropDownArrow)
                    continue;
                return Elements[i];
            }
            return Elements[0];
        }
        protected bool IsInplaceDropDownArrow {
            get {
                if (Panel.Item == null)
                    return false;
                return Panel.Item.GetDropDownArrowVisibility() == DropDownArrowVisibility.ShowArrow;
            }
        }
        protected bool IsSplitDropDownArrow {
            get {
                if (Panel.Item == null)
                    return false;
                return Panel.Item.GetDropDownArrowVisibility() == DropDownArrowVisibility.ShowSplitArrow;
            }
        }
        protected virtual Rect GetInnerBounds(ElementCalculationInfo info) {
            if (info != null)
                return info.InnerBounds;
            return new Rect();
        }
        protected virtual Rect GetBounds(ElementCalculationInfo info) {
            if (info != null)
                return info.Bounds;
            return new Rect();
        }
        protected virtual Rect GetClientBounds(ElementCalculationInfo info) {
            if (info != null)
                return info.ClientBounds;
            return new Rect();
        }
    }

    public class ElementCalculationInfo {
        public ElementCalculationInfo(Avalonia.Controls.Control element, Thickness margin, bool stretch, HorizontalAlignment halign, VerticalAlignment valign, ToolbarElementType type) {
            Element = element;
            Margin = margin;
            Stretch = stretch;
            HAlign = halign;
            VAlign = valign;
            Type = type;
        }
        public double Width { get; set; }
        public Avalonia.Controls.Control Element { get; set; }
        public Thickness Margin { get; set; }
        public bool Stretch { get; set; }
        public Rect InnerBounds { get; set; }
        public Rect Bounds { get; set; }
        public Rect ClientBounds { get; set; }
        public HorizontalAlignment HAlign { get; set; }
        public VerticalAlignment VAlign { get; set; }
        public ToolbarElementType Type { get; set; }
        public MxRotateOperationMode RotateMode { get; set; }
        public Size ForcedSize { get; set; }
        /// <summary>
        /// A zero ForcedSize means none is set, so the element's DesiredSize is used, or a zero
        /// size when there is no element. In LayoutPanel only the glyph gets a ForcedSize.
        /// </summary>
        public Size Size {
            get {
                if (ForcedSize == new Size())
                    return Element?.DesiredSize ?? ForcedSize;
                return ForcedSize;
            }
        }
    }
}
