/*
 * Uses reflection on Avalonia's private value store to tell whether a property has a local
 * binding, and sets values at style priority while remembering, per object and property, the
 * handle each style set returns. IsPropertyBound reads private fields through GetFieldValue and
 * public properties through GetProperty, and a shared static flag turns it off after its first
 * exception. SetStyleValue keeps its handles in an attached dictionary, so each call replaces the
 * style value from the previous call.
 */
using System.Collections;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace Zenlavo.AvaloniaUI.Controls.Utils;

public static class AvaloniaPropertyHelper {
    /// <summary>
    /// Maps each property to the IDisposable returned by its latest style-priority SetValue.
    /// SetStyleValue creates it on the first call that gets a handle back.
    /// </summary>
    internal static readonly AttachedProperty<Dictionary<AvaloniaProperty, IDisposable>?> StylePriorityDisposableCacheProperty =
        AvaloniaProperty.RegisterAttached<AvaloniaObject, AvaloniaObject, Dictionary<AvaloniaProperty, IDisposable>?>(
            "StylePriorityDisposableCache");


    /// <summary>
    /// Static, so one exception on any object makes every later IsPropertyBound call return false
    /// at once, with no further reflection.
    /// </summary>
    static bool failed;
    public static bool IsPropertyBound(AvaloniaObject avaloniaObject, AvaloniaProperty avaloniaProperty) {
        if (failed)
            return false;
        try {
            // Walks the private chain "_values" then "_localValueBindings"; if either field is
            // missing or null, the answer is false.
            object? value = GetFieldValue<object>(avaloniaObject, "_values");
            if (value == null)
                return false;
            var bindingList = GetFieldValue<IDictionary>(value, "_localValueBindings");
            if (bindingList == null)
                return false;
            foreach(object? binding in bindingList.Values) {
				// Each binding is checked for a public "TargetProperty" first, then "Property"; if
				// neither yields a property, the entry is skipped.
				AvaloniaProperty? property = GetProperty<AvaloniaProperty>(binding, "TargetProperty");
                if (property == null)
                    property = GetProperty<AvaloniaProperty>(binding, "Property");
                if (property != null && property == avaloniaProperty)
                    return true;
            }
        } catch {
            failed = true;
        }
        return false;
    }
    static T? GetFieldValue<T>(object? dataObject, string fieldName)
        where T : class {
        if (dataObject == null || string.IsNullOrEmpty(fieldName))
            return null;
        var type = dataObject.GetType();
        FieldInfo? fieldInfo = null;
        // Climbs the base types because a private field declared on a base class is not found
        // through the derived type. Returns null if no class up to object declares the field, or
        // if its value is not a T.
        while (type != typeof(object)) {
            fieldInfo = type.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);
            if (fieldInfo != null)
                break;
            type = type.BaseType!;
        }
        if (fieldInfo == null)
            return null;
        return fieldInfo.GetValue(dataObject) as T;
    }
    static T? GetProperty<T>(object? dataObject, string propertyName)
        where T : class {
        if (dataObject == null || string.IsNullOrEmpty(propertyName))
            return null;
        var pi = dataObject.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
        return pi?.GetValue(dataObject) as T;
    }

    public static bool IsPropertySet(AvaloniaObject aObject, AvaloniaProperty property) {
        return aObject.IsSet(property);
    }
    /// <summary>
    /// If IsSet already reports a value, nothing is written.
    /// </summary>
    public static void SetIfUnset<T>(AvaloniaObject target, StyledProperty<T> property, T value) {
        if (!target.IsSet(property))
            target.SetCurrentValue(property, value);
    }
    public static void SetStyleValue(this AvaloniaObject target, AvaloniaProperty property, object? value) {
        var styleCache = target.GetValue(StylePriorityDisposableCacheProperty);
        IDisposable? prevStyleDisposable = null;
        // The old entry is taken out, the new value is applied, and only then is the old handle
        // disposed, so the new value is already in place when the old one is released.
        styleCache?.TryGetValue(property, out prevStyleDisposable);
        if(styleCache != null)
            styleCache.Remove(property);
        var newStyleDisposable = target.SetValue(property, value, BindingPriority.Style);
        if (prevStyleDisposable != null)
            prevStyleDisposable.Dispose();
        // If no handle comes back, nothing is cached, and the old entry has already been removed.
        if (newStyleDisposable == null)
            return;
        if (styleCache == null)
            target.SetValue(StylePriorityDisposableCacheProperty, styleCache = new Dictionary<AvaloniaProperty, IDisposable>());
        styleCache[property] = newStyleDisposable;
    }
}
