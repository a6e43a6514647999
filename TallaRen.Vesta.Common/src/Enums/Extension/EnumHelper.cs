/*
 * Reflection helpers for enums that split flag values into their single-bit members and read text
 * from DisplayAttribute, CategoryAttribute, DescriptionAttribute and ElementModeGroupAttribute on
 * enum fields. The display methods find the field by the value's ToString() name. When the
 * attribute names a resource type, they resolve the text through LookupResource, which falls back
 * to the key itself. Values whose name matches no member, such as combined flags or undefined
 * numbers, yield their ToString() text.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using TallaRen.Vesta.Common.Attribute;

namespace TallaRen.Vesta.Common.Enums.Extension;

/// <summary>
/// Extension methods for enums
/// </summary>
public static class EnumHelper
{
    /// <summary>
    /// Yields each single-bit member that is set in the value, and the private GetFlags excludes
    /// zero and multi-bit members. With members 1, 2, 4 and a combined 3, a value of 5 yields 1 and
    /// 4.
    /// </summary>
    public static IEnumerable<TEnum> GetFlags<TEnum> (this TEnum enumValue) where TEnum : Enum
    {
        return GetFlags<TEnum>().Where(ev => enumValue.HasFlag(ev));       
    }

    /// <summary>
    /// True if the value contains every bit of at least one item. An empty list gives false, and a
    /// zero item always matches because HasFlag of zero is true.
    /// </summary>
    public static bool HasAnyFlag<TEnum>(this TEnum value, IEnumerable<TEnum> flags) where TEnum : Enum =>            
        flags.Any(item => value.HasFlag(item));

    private static IEnumerable<TEnum> GetFlags<TEnum>() where TEnum : Enum =>
        Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Where(v =>
        {
            var value = Convert.ToInt64(v);
            // A power of two has exactly one set bit, so value & (value - 1) is zero. For example,
            // 8 & 7 = 0 keeps 8, while 6 & 5 = 4 drops 6.
            return value != 0 && (value & (value - 1)) == 0;
        });

    /// <summary>
    /// Reads a public static string property named by the key from the resource type, and returns
    /// the key itself when no such property or getter exists.
    /// </summary>
    private static string LookupResource(IReflect resourceManagerProvider, string resourceKey)
    {
        var resourceKeyProperty =
            resourceManagerProvider.GetProperty(resourceKey, BindingFlags.Public | BindingFlags.Static,
                null, typeof(string), Type.EmptyTypes, null);
        if (resourceKeyProperty == null)
        {
            return resourceKey; // Fallback with the key name
        }

        if (resourceKeyProperty.GetMethod != null)
        {
            return (string)resourceKeyProperty.GetMethod.Invoke(null, null)!;
        }

        return resourceKey; // Fallback with the key name
    }
    
    /// <summary>
    /// Returns the Display Name
    /// </summary>
    /// <param name="current">Enum Value</param>
    /// <returns>Display Component Name or ToString()</returns>
    public static string GetDisplayValue(this object? current)
    {
        if (current == null)
        {
            return string.Empty;
        }

        var result = current.ToString() ?? string.Empty;
        // For combined flags, ToString() gives a comma list such as "A, B" that matches no member,
        // so the plain text is returned.
        var field = current.GetType().GetMember(result);

        if (field.Length == 0)
        {
            return result;
        }

        foreach (var o in field[0].GetCustomAttributes(typeof(DisplayAttribute), false))
        {
            if (o is DisplayAttribute attribute)
            {
                // Only the first DisplayAttribute is used. With no resource type, its Name is the
                // literal text; otherwise Name is treated as a resource key.
                if (attribute.ResourceType == null)
                {
                    return attribute.Name!;
                }

                return LookupResource(attribute.ResourceType, attribute.Name!);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the Display Description Value
    /// </summary>
    /// <param name="current">Enum Value</param>
    /// <returns>Display Component Description or ToString()</returns>
    public static string GetDisplayDescriptionValue(this object? current)
    {
        if (current == null)
        {
            return string.Empty;
        }

        var result = current.ToString() ?? string.Empty;
        var field = current.GetType().GetMember(result);

        if (field.Length == 0)
        {
            return result;
        }

        foreach (var o in field[0].GetCustomAttributes(typeof(DisplayAttribute), false))
        {
            if (o is DisplayAttribute attribute)
            {
                if (attribute.ResourceType == null)
                {
                    return attribute.Description!;
                }

                // Unlike the display name, a missing Description on an attribute with a resource
                // type falls back to the enum's name and is not looked up.
                if (attribute.Description == null)
                {
                    return result;
                }

                return LookupResource(attribute.ResourceType, attribute.Description);
            }
        }

        return result;
    }

    /// <summary>
    /// This method gets the category of enum values
    /// </summary>
    /// <param name="value">Enum to use</param>
    /// <returns>String - Category from enum</returns>
    public static string? GetCategory(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }

        // An unknown member gives an empty string, while a known member without CategoryAttribute
        // gives null.
        var attributes = value.GetType().GetMember(value.ToString() ?? string.Empty);

        if (attributes.Length == 0)
        {
            return string.Empty;
        }

        return ((CategoryAttribute?)attributes[0].GetCustomAttribute(typeof(CategoryAttribute), false))?.Category;
    }

    /// <summary>
    /// This method gets a description of an enum value
    /// </summary>
    /// <param name="value">Enum to use</param>
    /// <returns>String - Description</returns>
    public static string GetDescription(this Enum value)
    {
        // Falls back to the member name when the field has no DescriptionAttribute or the value
        // matches no field.
        var attribute = value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>();

        return attribute?.Description ?? value.ToString();
    }

    /// <summary>
    /// Scans the public static fields of T, which are its members, for an exact
    /// DescriptionAttribute match. It returns the first match found, or defaultValue if none
    /// matches.
    /// </summary>
    public static T? GetValueByDescription<T>(this string description, T defaultValue = default) where T : Enum
    {
        var matchingEnumValue = typeof(T)
            .GetFields(BindingFlags.Static | BindingFlags.Public)
            .Select(field => new { field, attribute = field.GetCustomAttribute<DescriptionAttribute>() })
            .Where(i => i.attribute?.Description == description)
            .Select(i => i.field)
            .ToList();

        foreach (var matchingField in matchingEnumValue)
        {
            return (T?)matchingField.GetValue(null)!;
        }

        return defaultValue;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when the member is unknown, lacks the attribute, or has a
    /// Group that is not an EAccessKeyModeGroup, so it never actually returns null.
    /// </summary>
    public static EAccessKeyModeGroup? GetAccessKeyModeGroup(this EAccessKeyAction value)
    {
        var member = value.GetType().GetField(value.ToString());
        var group = member?.GetCustomAttribute<ElementModeGroupAttribute>()?.Group;
        if (group is not EAccessKeyModeGroup mode)
            throw new ArgumentOutOfRangeException();
        return mode;
    }
}
