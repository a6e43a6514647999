/*
 * Turns an enum type into a list of display items for item controls, built from the current
 * property values each time the list is read. ProvideValue and both enumerators go through
 * GetEnumerable, which passes the settings and an image loader to EnumSourceHelper.GetEnumSource.
 * It then drops members that share an Id. EnumMemberInfo carries one member's name, description,
 * id, order and image. The image is loaded only when first read. Because the list is rebuilt on
 * every call, setting properties later changes what the next enumeration returns.
 */
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Common
{
    public class EnumItemsSource : MarkupExtension, IEnumerable<EnumMemberInfo>
    {
        /// <summary>
        /// System.Enum itself is not an enum type, so GetEnumSource yields an empty list until a
        /// concrete enum type is assigned.
        /// </summary>
        public Type EnumType { get; set; } = typeof(Enum);
        public bool UseNumericEnumValue { get; set; }
        public IValueConverter? NameToDisplayTextConverter { get; set; }
        public IValueConverter? NameToDescriptionConverter { get; set; }
        public IValueConverter? NameToImageConverter { get; set; }
        public bool ShowNames { get; set; } = true;
        public EnumMembersSortMode SortMode { get; set; } = EnumMembersSortMode.Default;
        public bool ShowImages { get; set; }
        /// <summary>
        /// When null, each member's ImageWidth and ImageHeight stay NaN.
        /// </summary>
        public Size? ImageSize { get; set; } = default;
        /// <summary>
        /// Returns a freshly built sequence of EnumMemberInfo rather than this instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetEnumerable();
        }
        public static bool IsEnumItemsSource(object itemsSource)
        {
            return itemsSource is IEnumerable<EnumMemberInfo>;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        IEnumerator<EnumMemberInfo> IEnumerable<EnumMemberInfo>.GetEnumerator()
        {
            return GetEnumerator();
        }
        private IEnumerator<EnumMemberInfo> GetEnumerator()
        {
            return GetEnumerable().GetEnumerator();
        }
        protected virtual Func<object, bool>? AcceptValueFunc => null;
        private IEnumerable<EnumMemberInfo> GetEnumerable()
        {
            Type type = EnumType;
            bool useNumericEnumValue = UseNumericEnumValue;
            IValueConverter? nameConverter = NameToDisplayTextConverter;
            IValueConverter? descriptionConverter = NameToDescriptionConverter;
            IValueConverter? imageConverter = NameToImageConverter;
            EnumMembersSortMode sortMode = SortMode;
            bool showImages = ShowImages;
            bool showNames = ShowNames;
            // Picks the SVG loader when the uri ends in ".svg" in any letter case, and the bitmap
            // loader otherwise.
            Func<string, IImage?> getImageSource = (string uri) => {
                if (EnumSourceHelper.IsSvgImageSource(uri))
                {
                    var img = ImageLoader.LoadSvgImage(uri);
                    return img;
                }
                else 
                    return ImageLoader.LoadImage(uri);
            };
                
                
            var imgSvgSize = ImageSize;
            // Distinct relies on EnumMemberInfo.Equals, so aliases such as A = 1 and B = 1
            // collapse to whichever of them comes first after sorting.
            return EnumSourceHelper.GetEnumSource(type, useNumericEnumValue, nameConverter, descriptionConverter, imageConverter, sortMode, showImages, showNames, getImageSource, AcceptValueFunc, imgSvgSize).Distinct();
        }
    }
    public class EnumMemberInfo
    {
        /// <summary>
        /// Lazy runs the image factory only on the first read of Image and caches that result.
        /// </summary>
        readonly Lazy<IImage?> image;
        public EnumMemberInfo(string value, string description, object id, IImage? image) : this(value, description, id, image, true, true)
        {
        }
        /// <summary>
        /// Wraps an already loaded image in a factory so that all constructors share the lazy path.
        /// </summary>
        public EnumMemberInfo(string value, string description, object id, IImage? image, bool showImage, bool showName, int? order = default) : this(value, description, id, showImage, showName, () => image, order)
        {
        }
        public EnumMemberInfo(string value, string description, object id, bool showImage, bool showName, Func<IImage?> getImage, int? order = default) : this(value, description, id, showImage, showName, getImage, default, order)
        {
        }

        public EnumMemberInfo(string value, string description, object id, bool showImage, bool showName, Func<IImage?> getImage, Size? imageSize, int? order = default)
        {
            Name = value;
            Description = description;
            Id = id;
            image = new(getImage);
            // NaN is what Avalonia treats as an unset width or height, so the image sizes itself.
            ImageWidth = imageSize.HasValue ? imageSize.Value.Width : double.NaN;
            ImageHeight = imageSize.HasValue ? imageSize.Value.Height : double.NaN;
            ShowImage = showImage;
            ShowName = showName;
            Order = order;
        }

        public string Name { get; private set; }
        public bool ShowName { get; private set; }
        public object Id { get; private set; }
        public string Description { get; private set; }
        public IImage? Image => image.Value;
        public double ImageWidth { get; private set; }
        public double ImageHeight { get; private set; }
        public bool ShowImage { get; private set; }
        public int? Order { get; private set; }
        /// <summary>
        /// Name can be null when a name converter returns a non-string, so null maps to an empty
        /// string.
        /// </summary>
        public override string ToString() => Name == null ? string.Empty : Name.ToString();
        public override bool Equals(object obj)
        {
            // Equality looks only at Id, compared as boxed values: int 1 equals int 1, but int 1
            // does not equal long 1 or the enum value itself.
            return object.Equals(Id, (obj as EnumMemberInfo)?.Id);
        }
        public override int GetHashCode() => Id.GetHashCode();
    }
}
