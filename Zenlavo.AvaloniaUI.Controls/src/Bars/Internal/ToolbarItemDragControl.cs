/*
 * Templated control that presents a ToolbarItem to its template through the Header, Glyph and
 * StateGlyph properties. Assigning Item copies the item's Glyph and Header into this control's own
 * properties, and a null Item clears both. The copy happens only when Item changes, so later edits
 * to the item's Glyph or Header are not picked up. StateGlyph is never derived from Item and must
 * be assigned separately.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemDragControl : TemplatedControl {
        public static readonly DirectProperty<ToolbarItemDragControl, IImage> StateGlyphProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemDragControl, IImage>(nameof(StateGlyph), o => o.StateGlyph,
                (o, v) => o.StateGlyph = v);

        public static readonly DirectProperty<ToolbarItemDragControl, ToolbarItem> ItemProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemDragControl, ToolbarItem>(nameof(Item), o => o.Item,
                (o, v) => o.Item = v);

        public static readonly DirectProperty<ToolbarItemDragControl, IImage> GlyphProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemDragControl, IImage>(nameof(Glyph), o => o.Glyph,
                (o, v) => o.Glyph = v);

        public static readonly DirectProperty<ToolbarItemDragControl, object> HeaderProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemDragControl, object>(nameof(Header), o => o.Header,
                (o, v) => o.Header = v);

        private object mHeader;
        private IImage mGlyph;
        private ToolbarItem mItem;
        private IImage mStateGlyph;

        public object Header {
            get => mHeader;
            set => SetAndRaise(HeaderProperty, ref mHeader, value);
        }

        public IImage Glyph {
            get => mGlyph;
            set => SetAndRaise(GlyphProperty, ref mGlyph, value);
        }

        public ToolbarItem Item {
            get => mItem;
            set => SetAndRaise(ItemProperty, ref mItem, value);
        }

        public IImage StateGlyph {
            get => mStateGlyph;
            set => SetAndRaise(StateGlyphProperty, ref mStateGlyph, value);
        }

        /// <summary>
        /// SetAndRaise raises the change only when the value differs, so assigning the same item
        /// again does not re-copy its Glyph and Header.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ItemProperty)
                OnItemChanged();
        }

        /// <summary>
        /// The change fires after the field has been stored, so Item here is already the new value;
        /// for example, switching from an item to null sets both Glyph and Header to null.
        /// </summary>
        void OnItemChanged() {
            Glyph = Item?.Glyph;
            Header = Item?.Header;
        }
    }
}
