/*
 * Filters, looks up and formats items for grid combo-box editors by reading a named property of
 * each item through reflection. Several methods resolve the PropertyInfo once, from the first
 * item, and apply it to every item. They fall back to the item itself when the name is empty or
 * does not resolve. FindItem and FindItems convert item values to the editor's value type through
 * TryParse before comparing them. FindPreviousItem reuses FindNextItem over a reversed prefix of
 * the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Controls.Helpers;

internal static class GridEditorsDataHelper {
    public static IEnumerable<object> GetFilteredItems(IEnumerable source, string propertyName, string searchText,
                                                       FilterCondition? filterCondition = FilterCondition.StartsWith,
                                                       Func<object, string, bool, bool>? getItemFiltered = null) {
        // A null source is treated as an empty list.
        var items = source?
            .Cast<object>()
            .ToList() ?? Enumerable.Empty<object>().ToList();
        // With no search text, no items or no condition, nothing is filtered by text, but the
        // optional callback still sees each item with a default result of true.
        if (string.IsNullOrEmpty(searchText) || !items.Any() || !filterCondition.HasValue)
            return getItemFiltered == null ? items : items.Where(o => getItemFiltered(o, searchText, true));
        // The property is looked up on the first item's runtime type only, so all items are
        // expected to share that type.
        var propertyInfo = GetPropertyInfo(items.First(), propertyName);
        return items.Where(o => {
            // With a resolved property its value is used, with an empty name the item itself; an
            // unresolved name or a null value gives null, which excludes the item.
            var valueStr = (propertyInfo?.GetValue(o) ?? (string.IsNullOrEmpty(propertyName) ? o : null))?.ToString();
            if (valueStr == null)
                return false;
            // Any condition other than StartsWith uses Contains; both ignore case in the current
            // culture, so "Ber" matches "berlin".
            var defaultRes = filterCondition == FilterCondition.StartsWith
                                 ? valueStr.StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase)
                                 : valueStr.Contains(searchText, StringComparison.CurrentCultureIgnoreCase);
            // The callback receives the text match and may override it.
            return getItemFiltered?.Invoke(o, searchText, defaultRes) ?? defaultRes;
        });
    }

    public static object? FindItem(IEnumerable source, string propertyName, Type editorValueType, object value) {
        var items = source?.Cast<object>().ToList() ?? new List<object>();
        if (value == null || !items.Any())
            return null;
        var propertyInfo = GetPropertyInfo(items.First(), propertyName);
        // Each item's property value, or the item itself, is converted to editorValueType and then
        // compared with Equals, so a source string "5" matches an int 5 when the editor type is
        // int.
        return items.FirstOrDefault(x => TryParse(propertyInfo?.GetValue(x) ?? x, editorValueType, out var convertedValue) && Equals(convertedValue, value));
    }

    public static List<object> FindItems(IEnumerable source, string propertyName, Type editorValueType, IList multiValue) {
        var items = source?.Cast<object>().ToList() ?? new List<object>();
        var result = new List<object>();
        if (!items.Any() || multiValue == null)
            return result;
        var propertyInfo = GetPropertyInfo(items.First(), propertyName);
        foreach (var item in items) {
            var itemValue = propertyInfo?.GetValue(item) ?? item;
            // Matching items are returned in source order, using the list's own Contains on the
            // converted value.
            if (TryParse(itemValue, editorValueType, out var convertedValue) && multiValue.Contains(convertedValue))
                result.Add(item);
        }
        return result;
    }

    public static IList CreateEditorValueFromSelectedItems(IList selectedItems, string? propertyName) {
        var newMultiSelectedItems = new List<object>();
        if (selectedItems == null || selectedItems.Count == 0)
            return newMultiSelectedItems;
        // Null values are dropped, so the result can be shorter than the selection.
        var propertyInfo = GetPropertyInfo(selectedItems[0]!, propertyName);
        newMultiSelectedItems.AddRange(selectedItems.Cast<object>()
                                                    .Select(selectedItem => propertyInfo?.GetValue(selectedItem) ?? selectedItem)
                                                    .Where(obj => obj != null));
        return newMultiSelectedItems;
    }

    public static string GetDisplayTextFromSelectedItems(IList? selectedItems, string propertyName, string separator) {
        if (selectedItems == null || selectedItems.Count == 0)
            return string.Empty;
        var isEmptyPropertyName = string.IsNullOrEmpty(propertyName);
        var sb = new StringBuilder();
        // The separator goes only between entries, so A, B and C with ", " give "A, B, C".
        var countLocal = selectedItems.Count - 1;
        var i = 0;
        foreach (var item in selectedItems) {
            var propertyInfo = GetPropertyInfo(item, propertyName);
            // The property is resolved per item here; a null item or value appends nothing, but
            // its separator is still written.
            sb.Append(isEmptyPropertyName ? item?.ToString() : propertyInfo?.GetValue(item));
            if (i < countLocal)
                sb.Append(separator);
            i++;
        }
        return sb.ToString();
    }

    public static object? GetDisplayObjectFromItem(object? item, string propertyName) {
        return string.IsNullOrEmpty(propertyName) ? item : GetPropertyValue(item, propertyName);
    }

    /// <summary>
    /// Collects items up to the selected one, matched by reference, then walks that prefix
    /// backwards. The result is the nearest earlier item that canSelectItem accepts, or
    /// selectedItem if there is none. With no selection, the first source item is returned.
    /// </summary>
    public static object? FindPreviousItem(IEnumerable? source, object? selectedItem, Func<object, bool> canSelectItem) {
        if (source == null)
            return selectedItem;
        var list = new List<object>();
        foreach (var item in source) {
            if (selectedItem == null)
                return item;
            list.Add(item);
            if (selectedItem == item)
                break;
        }
        return FindNextItem(list.AsEnumerable().Reverse(), selectedItem, canSelectItem);
    }

    /// <summary>
    /// Returns the first item after the one equal to selectedItem that canSelectItem accepts. If
    /// none follows, or the selection is absent, selectedItem comes back unchanged; a null
    /// selection yields the first item.
    /// </summary>
    public static object? FindNextItem(IEnumerable? source, object? selectedItem, Func<object, bool> canSelectItem) {
        var res = selectedItem;
        var itemFound = false;
        if (source == null)
            return res;
        foreach (var item in source) {
            if (selectedItem == null)
                return item;
            if (itemFound && canSelectItem(item)) {
                res = item;
                break;
            }
            if (Equals(selectedItem, item))
                itemFound = true;
        }
        return res;
    }

    public static bool SourceContainsItem(IEnumerable source, object? selectedItem) {
        // Uses default equality; a null source counts as empty.
        return (source ?? Array.Empty<object>()).Cast<object>().Contains(selectedItem);
    }

    internal static object? GetPropertyValue(object? source, string? propertyName) {
        return string.IsNullOrEmpty(propertyName) ? null : GetPropertyInfo(source, propertyName)?.GetValue(source);
    }

    internal static PropertyInfo? GetPropertyInfo(object? source, string? propertyName) {
        // Returns null when the name is empty, the source is null or no such public property
        // exists.
        return string.IsNullOrEmpty(propertyName) ? null : source?.GetType().GetProperty(propertyName);
    }

    /// <summary>
    /// Overload that discards the error message.
    /// </summary>
    internal static bool TryParse(object? source, Type? editorType, out object? parsedValue) {
        var invalidMessage = string.Empty;
        return TryParse(source, editorType, out parsedValue, ref invalidMessage);
    }

    internal static bool TryParse(object? source, Type? editorType, out object? parsedValue, ref string invalidMessage) {
        var isSuccess = true;
        parsedValue = null;
        // Without an editor type, the value passes through unconverted.
        if (editorType == null) {
            parsedValue = source;
            return isSuccess;
        }
        // Convert.ChangeType cannot make a Color from a string, so color names and codes go
        // through Color.TryParse; on failure parsedValue stays null.
        if (editorType == typeof(Color) && source is string strSource) {
            var res = Color.TryParse(strSource, out var newColor);
            if (res)
                parsedValue = newColor;
            return res;
        }
        try {
            // Throws for unconvertible types, bad formats or null into a value type; the message
            // is reported through invalidMessage and parsedValue stays null.
            parsedValue = Convert.ChangeType(source, editorType);;
        }
        catch (Exception ex) {
            invalidMessage = ExceptionHelper.GetErrorMessage(ex);
            isSuccess = false;
        }
        return isSuccess;
    }
}
