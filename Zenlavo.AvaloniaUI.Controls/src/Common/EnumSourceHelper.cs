/*
 * Builds display items for an enum's members by reflection. It reads the public static fields,
 * keeps those allowed by the AutoGenerate and Browsable attributes and an optional predicate, and
 * creates one EnumMemberInfo per field. Names and descriptions come from the given converters when
 * present, otherwise from attributes. Images come from the image converter, or else from an
 * ImageAttribute uri passed to the caller's loader, and load only on demand. The result is ordered
 * by the chosen sort mode, then by each field's order attribute, and returned as an array.
 */
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Zenlavo.AvaloniaUI.Controls.Common
{
    public static class EnumSourceHelper {
        public const string ValueMemberName = "Id";
        public const string DisplayMemberName = "Name";
        /// <summary>
        /// Fields without an order attribute sort as 10000, so any explicit order below that places
        /// a member ahead of them.
        /// </summary>
        const int DefaultDisplayOrder = 10000;

        public static int GetEnumCount(Type enumType)
        {
            return Enum.GetValues(enumType).Length;
        }
        public static IEnumerable<EnumMemberInfo> GetEnumSource(Type enumType,
          bool useUnderlyingEnumValue = true,
          IValueConverter? nameConverter = null, IValueConverter? descriptionConverter = null, IValueConverter? imageConverter = null,
          EnumMembersSortMode sortMode = EnumMembersSortMode.Default, bool showImages = true, bool showNames = true, Func<string, IImage?>? getImageSource = null, Func<object, bool>? acceptValue = null, Size? imageSize = default)
        {
            // A null or non-enum type yields an empty list instead of throwing.
            if (enumType == null || !enumType.IsEnum)
                return Enumerable.Empty<EnumMemberInfo>();
            // Public static fields of an enum are exactly its named constants, so the instance
            // field that holds the value is skipped.
            var source = enumType.GetFields(BindingFlags.Static | BindingFlags.Public).Where(field => AcceptField(field, acceptValue)).Select(field => {
                var value = (Enum)field.GetValue(null)!;
                var enumName = GetEnumName(field, value, nameConverter);
                var description = GetEnumDescription(field, value, descriptionConverter);
                var imageUri = AttributeHelper.GetCustomAttribute<ImageAttribute>(field)?.ImageUri;
                // This closure is not run here; EnumMemberInfo calls it the first time Image is
                // read.
                Func<IImage?> getImage = () =>
                {
                    // The converter's result counts only when it is an IImage; otherwise the
                    // attribute uri is used, and no uri gives null.
                    return (imageConverter?.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as IImage) ?? (imageUri == null ? null : TryGetIImage(getImageSource).Invoke(imageUri));
                };
                return new EnumMemberInfo(enumName, description, useUnderlyingEnumValue ? GetUnderlyingEnumValue(value) : value, showImages, showNames, getImage, imageSize, AttributeHelper.GetOrderField(field));
            });
            switch (sortMode)
            {
                case EnumMembersSortMode.DisplayName:
                    source = source.OrderBy(x => x.Name);
                    break;
                case EnumMembersSortMode.DisplayNameDescending:
                    source = source.OrderByDescending(x => x.Name);
                    break;
                case EnumMembersSortMode.DisplayNameLength:
                    // Ascending order puts members with a null Name first, because a null int?
                    // sorts before any length.
                    source = source.OrderBy(x => x.Name?.Length);
                    break;
                case EnumMembersSortMode.DisplayNameLengthDescending:
                    source = source.OrderByDescending(x => x.Name?.Length);
                    break;
            }
            // OrderBy is stable, so members with equal Order keep the sort-mode order; when no
            // field has an order attribute, all get 10000 and the sort-mode order stands as it is.
            // ToArray runs the reflection and name lookups once.
            return source.OrderBy(x => x.Order == null ? DefaultDisplayOrder : x.Order).ToArray();
        }
        static string? GetEnumName(FieldInfo field, Enum value, IValueConverter? nameConverter)
        {
            if (nameConverter != null)
                return nameConverter.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as string;
            var name = AttributeHelper.GetDisplayNameField(field);
            if (name == null)
            {
                if (value == null)
                    return string.Empty;
                // The enum's type converter yields the member's identifier, for example "Red".
                name = TypeDescriptor.GetConverter(value.GetType()).ConvertTo(value, typeof(string)) as string;
            }
            return name;
        }
        static string? GetEnumDescription(FieldInfo field, Enum value, IValueConverter? descriptionConverter)
        {
            if (descriptionConverter != null)
                return descriptionConverter.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as string;
            return AttributeHelper.GetDescriptionField(field);
        }
        static object GetUnderlyingEnumValue(Enum value)
        {
            var type = Enum.GetUnderlyingType(value.GetType());
            // A byte-backed value 3 becomes a boxed byte 3, so Id compares equal only to byte
            // values.
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.CurrentCulture);
        }

        internal static bool IsSvgImageSource(string imageUri)
        {
            // For example, "icons/a.SVG" counts as SVG, while a null or empty uri does not.
            return !string.IsNullOrEmpty(imageUri) && imageUri.EndsWith(".svg", StringComparison.InvariantCultureIgnoreCase);
        }
        static Func<string, IImage?> TryGetIImage(Func<string, IImage?>? getImageSource)
        {
            return (string uri) =>
            {
                try
                {
                    // Without a loader, every attribute uri resolves to a null image.
                    return getImageSource == null ? null : getImageSource(uri);
                }
                catch
                {
                    // Any loader exception is rethrown as an ArgumentException that names the uri.
                    throw new ArgumentException(string.Format("The Uri {0} cannot be converted to an image.", uri));
                }
            };
        }        
        static bool AcceptField(FieldInfo field, Func<object, bool>? predicate)
        {
            // Both attribute checks must pass before the predicate is asked, and the predicate
            // sees the field's boxed enum value.
            if (AttributeHelper.GetAutoGenerateField(field) && AttributeHelper.IsBrowsable(field))
            {
                if (predicate == null)
                    return true;
                return predicate(field.GetValue(null)!);
            }
            return false;
        }        
    }
}
