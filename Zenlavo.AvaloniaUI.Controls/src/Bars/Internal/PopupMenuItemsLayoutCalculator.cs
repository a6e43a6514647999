/*
 * Computes the vertical stacked layout of a popup menu's items for a Panel. Measure first measures
 * every child and stacks the visible ones: the width is the widest and the height is the sum. It
 * then flattens ToolbarItemGroup children into their inner items and aligns columns. For each part
 * of an item's layout panel (glyph, content, editor, shortcut, drop-down arrow) it takes the
 * widest part plus margin across items and writes it back minus that item's own margin, so every
 * row lines up. Arrange places visible children one below another, starting at the top padding and
 * shifted up by the scroll offset.
 */
using System;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
    public class PopupMenuItemsLayoutCalculator
    {
        public PopupMenuItemsLayoutCalculator(Panel panel)
        {
            Panel = panel;
        }
        public double DefaultItemShortcutWidth { get; set; } = 32.0;
        internal PopupMenu PopupMenu { get; set; }
        public Panel Panel { get; private set; }
        public Size ContentSize { get; private set; }

        /// <summary>
        /// Recursively replaces each group with the children of its ItemsPanel, so nested groups
        /// are flattened too. A group with no ItemsPanel adds nothing, and group controls
        /// themselves never appear in the result.
        /// </summary>
        protected IAvaloniaList<Visual> GetPlainList(IAvaloniaList<Visual> visualChildren)
        {
            var plainList = new AvaloniaList<Visual>();
            var count = visualChildren.Count;
            for (var i = 0; i < count; i++)
            {
                var group = visualChildren[i] as ToolbarItemGroup;
                if (group == null)
                    plainList.Add(visualChildren[i]);
                else
                {
                    if (group.ItemsPanel != null)
                    {
                        plainList.AddRange(GetPlainList(group.ItemsPanel.VisualChildrenCore));
                    }
                }
            }
            return plainList;
        }
        public Size Measure(Size availableSize, IAvaloniaList<Visual> visualChildren)
        {
            var count = visualChildren.Count;
            var result = new Size();
            for (var i = 0; i < count; i++)
            {
                // Every child is measured, hidden ones included, but only visible children add to
                // the result.
                var control = (Control)visualChildren[i];
                control.Measure(availableSize);
                if (control.IsVisible)
                    result = new Size(Math.Max(result.Width, control.DesiredSize.Width), result.Height + control.DesiredSize.Height);
            }
            visualChildren = GetPlainList(visualChildren);
            count = visualChildren.Count;
            var maxGlyphWidth = 0.0;
            var maxShortcutWidth = 0.0;
            var maxDropdownArrowWidth = 0.0;
            var maxEditorWidth = 0.0;
            double maxGlyphLength = 0;
            var contentRightIndent = PopupMenu == null ? 0 : PopupMenu.ContentRightIndent;
            for (var i = 0; i < count; i++)
            {
                // After flattening, every entry is cast to ToolbarItem. Entries without a
                // LayoutPanel take no part in column sizing.
                var item = (ToolbarItem)visualChildren[i];
                if (item.LayoutPanel == null) continue;
                var layoutPanel = item.LayoutPanel;
                // Each column's width is its part size plus its margin width, taken as a maximum
                // across all items.
                maxGlyphLength = Math.Max(maxGlyphLength, layoutPanel.GlyphSize.Width + layoutPanel.ActualGlyphMargin.Width());
                maxGlyphWidth = Math.Max(maxGlyphWidth, layoutPanel.ContentSize.Width + layoutPanel.ContentMargin.Width());
                if (layoutPanel.ShowItemShortcut)
                    maxShortcutWidth = Math.Max(maxShortcutWidth, layoutPanel.ItemShortcutSize.Width + layoutPanel.ItemShortcutMargin.Width());
                if (layoutPanel.ShowEditor)
                    maxEditorWidth = Math.Max(maxEditorWidth, layoutPanel.EditorSize.Width + layoutPanel.EditorMargin.Width());
                if (layoutPanel.ShowDropDownArrow)
                    maxDropdownArrowWidth = Math.Max(maxDropdownArrowWidth, layoutPanel.DropDownArrowSize.Width + layoutPanel.DropDownArrowMargin.Width());
            }
            // When no item shows a shortcut, the shortcut column still reserves
            // DefaultItemShortcutWidth, and AdditionalWidth records it. With the default of 32,
            // rows get 32 extra width.
            if (maxShortcutWidth == 0)
            {
                AdditionalWidth = DefaultItemShortcutWidth;
                maxShortcutWidth = DefaultItemShortcutWidth;
            }
            else
                AdditionalWidth = 0;
            // The final width is the larger of the widest child and the sum of the column maxima
            // plus ContentRightIndent. For example, 24+80+0+32+0+4 gives 140. The height stays the
            // sum of visible heights.
            result = new Size(Math.Max(result.Width, maxGlyphLength + maxGlyphWidth + maxEditorWidth + maxShortcutWidth + maxDropdownArrowWidth + contentRightIndent), result.Height);
            for (var i = 0; i < count; i++)
            {
                var item = (ToolbarItem)visualChildren[i];
                if (item.LayoutPanel == null) continue;
                var layoutPanel = item.LayoutPanel;
                // Each panel gets the shared column width minus its own margin, so its part fills
                // the column. A zero column is kept at zero rather than made negative by the
                // subtraction.
                layoutPanel.MenuGlyphWidth = maxGlyphLength == 0 ? 0 : maxGlyphLength - layoutPanel.GlyphMargin.Width();
                layoutPanel.MenuContentWidth = maxGlyphWidth == 0 ? 0 : maxGlyphWidth - layoutPanel.ContentMargin.Width();
                layoutPanel.MenuItemShortcutWidth = maxShortcutWidth == 0 ? 0 : maxShortcutWidth - layoutPanel.ItemShortcutMargin.Width();
                layoutPanel.MenuEditorWidth = maxEditorWidth == 0 ? 0 : maxEditorWidth - layoutPanel.EditorMargin.Width();
                layoutPanel.MenuDropDownArrowWidth = maxDropdownArrowWidth == 0 ? 0 : maxDropdownArrowWidth - layoutPanel.DropDownArrowMargin.Width();
            }
            return result;
        }
        internal double AdditionalWidth { get; set; }
        /// <summary>
        /// Visible children get the full width at their desired height. Hidden children are
        /// arranged into an empty rect.
        /// </summary>
        public void Arrange(Size finalSize, IAvaloniaList<Visual> visualChildren, Thickness padding, double offset)
        {
            var count = visualChildren.Count;
            var scale = LayoutHelper.GetLayoutScale(Panel);
            // With a top padding of 2 and an offset of 10, the rows of height 20 start at -8 and
            // 12, so a larger offset moves content up.
            var y = padding.Top - offset;
            for (var i = 0; i < count; i++)
            {
                var control = (Control)visualChildren[i];
                if (!control.IsVisible)
                    control.Arrange(new Rect(0, 0, 0, 0));
                else
                {
                    var rect = CalcArrangeBounds(0, y, finalSize.Width, control.DesiredSize.Height, scale);
                    control.Arrange(rect);
                    y += control.DesiredSize.Height;
                }
            }
        }
        /// <summary>
        /// Without layout rounding the rect is used as given. With it, y is rounded and the size is
        /// rounded up for the panel's scale, while x is passed through unchanged.
        /// </summary>
        protected Rect CalcArrangeBounds(int x, double y, double width, double height, double scale)
        {
            if (!Panel.UseLayoutRounding)
                return new Rect(x, y, width, height);
            return new Rect(new Point(x, LayoutHelper.RoundLayoutValue(y, scale)), LayoutHelper.RoundLayoutSizeUp(new Size(width, height), scale, scale));
        }
    }
}
