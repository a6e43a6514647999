/*
 * Gallery item whose header, glyph, header template, selection state and group are Avalonia direct
 * properties, each kept in a plain field and written through SetAndRaise so that bindings see
 * changes. The file also defines an observable collection of such items that keeps the owner
 * passed to its constructor.
 */
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    public class GalleryItem : AvaloniaObject {
        /// <summary>
        /// Direct properties keep their values in the fields below rather than in Avalonia's value
        /// store. The getter and setter lambdas route every read and write by the property system
        /// through the CLR properties.
        /// </summary>
        public static readonly DirectProperty<GalleryItem, object> HeaderProperty =
            AvaloniaProperty.RegisterDirect<GalleryItem, object>(
                nameof(Header), o => o.Header, (o, v) => o.Header = v);

        public static readonly DirectProperty<GalleryItem, IImage> GlyphProperty =
            AvaloniaProperty.RegisterDirect<GalleryItem, IImage>(
                nameof(Glyph), o => o.Glyph, (o, v) => o.Glyph = v);

        public static readonly DirectProperty<GalleryItem, IDataTemplate> HeaderTemplateProperty =
            AvaloniaProperty.RegisterDirect<GalleryItem, IDataTemplate>(
                nameof(HeaderTemplate), o => o.HeaderTemplate, (o, v) => o.HeaderTemplate = v);

        public static readonly DirectProperty<GalleryItem, bool> IsSelectedProperty =
            AvaloniaProperty.RegisterDirect<GalleryItem, bool>(
                nameof(IsSelected), o => o.IsSelected, (o, v) => o.IsSelected = v);

        public static readonly DirectProperty<GalleryItem, object> GroupProperty =
            AvaloniaProperty.RegisterDirect<GalleryItem, object>(
                nameof(Group), o => o.Group, (o, v) => o.Group = v);

        object group;
        /// <summary>
        /// SetAndRaise writes the field and raises a change notification only when the value
        /// actually differs, so setting the same group twice raises one notification.
        /// </summary>
        public object Group { get => group; set => SetAndRaise(GroupProperty, ref group, value); }

        bool isSelected;
        public bool IsSelected { get => isSelected; set => SetAndRaise(IsSelectedProperty, ref isSelected, value); }

        IDataTemplate headerTemplate;
        public IDataTemplate HeaderTemplate { get => headerTemplate; set => SetAndRaise(HeaderTemplateProperty, ref headerTemplate, value); }
        IImage glyph;
        public IImage Glyph { get => glyph; set => SetAndRaise(GlyphProperty, ref glyph, value); }

        object header;
        public object Header { get => header; set => SetAndRaise(HeaderProperty, ref header, value); }
    }
    public class GalleryItemCollection : System.Collections.ObjectModel.ObservableCollection<GalleryItem> {
        /// <summary>
        /// The owner is fixed here and exposed only to derived classes; the private setter prevents
        /// it from being replaced later.
        /// </summary>
        public GalleryItemCollection(IGalleryItemsOwner owner) {
            Owner = owner;
        }

        protected IGalleryItemsOwner Owner { get; private set; }
    }
}
