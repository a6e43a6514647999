/*
 * Static helpers that link an editor's item source to its value and display text: filtering by
 * typed text, finding items that match an editor value, building values and text from a selection,
 * and moving the selection. The property that supplies each item's value or display is looked up
 * once on the first item, then read from every item. When no property applies, the item itself is
 * used. Matching against editor values first converts each item's value with
 * EditorValueConverter.TryParse. FindPreviousItem reuses FindNextItem on a reversed prefix of the
 * source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
	static class EditorsDataHelper {
		public static IEnumerable<object> GetFilteredItems(IEnumerable source, string propertyName, string searchText, FilterCondition? filterCondition = FilterCondition.StartsWith, Func<object, string, bool, bool> getItemFiltered = null) {
			var items = source != null ? source.Cast<object>() : Enumerable.Empty<object>();
			// With no search text, an empty source or a null condition, no text matching happens,
			// but the callback still runs with found set to true. The result is a deferred query,
			// so the source is read again on each enumeration.
			if (string.IsNullOrEmpty(searchText) || !items.Any() || filterCondition == null) {
				return getItemFiltered != null ? items.Where(o => getItemFiltered(o, searchText, true)) : items;
			}
			var propertyInfo = items.First().GetPropertyInfo(propertyName);
			return items.Where(o => {
				// If a property name is given but gives no value, the item is dropped. Only an
				// empty property name falls back to the item itself.
				var displayValue = propertyInfo?.GetValue(o, null) ?? (string.IsNullOrEmpty(propertyName) ? o : null);
				var displayStr = displayValue?.ToString();
				if (displayStr is null) return false;
				// Any condition other than StartsWith uses Contains, so "pl" matches "Apple" only
				// under Contains, while "ap" matches under both.
				var searchTextFound = filterCondition == FilterCondition.StartsWith ?
					displayStr.StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase) :
					displayStr.Contains(searchText, StringComparison.CurrentCultureIgnoreCase);
				return getItemFiltered != null ? getItemFiltered(o, searchText, searchTextFound) : searchTextFound;
			});
		}
		public static bool FindFirstFilteredItem(IEnumerable source, string propertyName, string searchText, out object item, out string propertyValue) {
			propertyValue = string.Empty;
			item = null;
			var filteredItems = GetFilteredItems(source, propertyName, searchText, FilterCondition.StartsWith);
			if (!filteredItems.Any()) return false;
			item = filteredItems.First();
			// A null property value falls back to the item's own text.
			propertyValue = (item.GetPropertyValue(propertyName) ?? item)?.ToString();
			return true;
		}
		/// <summary>
		/// Returns the first item whose converted value equals value, or null. Items that fail
		/// conversion are skipped.
		/// </summary>
		public static object FindItem(IEnumerable source, string propertyName, Type editorValueType, object value) {
			var items = source != null ? source.Cast<object>() : Enumerable.Empty<object>();
			if (value == null || !items.Any()) return null;
			var propertyInfo = items.First().GetPropertyInfo(propertyName);
			return items.FirstOrDefault(x => {
				// Unlike the filtering code, a null property value here falls back to the item
				// itself.
				object displayValue = propertyInfo?.GetValue(x, null) ?? x;
				if(!EditorValueConverter.TryParse(displayValue, editorValueType, out var editorValue))
					return false;
				return object.Equals(editorValue, value);
			});
		}
		/// <summary>
		/// Results keep the order of the source, not of multiValue. Membership uses multiValue's
		/// own Contains.
		/// </summary>
		public static List<object> FindItems(IEnumerable source, string propertyName, Type editorValueType, IList multiValue) {
			var items = source != null ? source.Cast<object>() : Enumerable.Empty<object>();
			var result = new List<object>();
			if (!items.Any() || multiValue == null) return result;
			var propertyInfo = items.First().GetPropertyInfo(propertyName);
			foreach(var item in items) {
				object displayValue = propertyInfo?.GetValue(item, null) ?? item;
				if(EditorValueConverter.TryParse(displayValue, editorValueType, out var editorValue) && multiValue.Contains(editorValue))
					result.Add(item);
			}
			return result;
		}
		public static IList CreateEditorValueFromSelectedItems(IList selectedItems, string propertyName) {
			var result = new List<object>();
			if (selectedItems == null || selectedItems.Count == 0) return result;
			var propertyInfo = selectedItems[0].GetPropertyInfo(propertyName);
			foreach (var item in selectedItems) {
				// Null values are dropped, so the result can be shorter than the selection.
				var propertyValue = propertyInfo?.GetValue(item, null) ?? item;
				if (propertyValue != null)
					result.Add(propertyValue);
			}
			return result;
		}
		public static string GetDisplayTextFromSelectedItems(IList selectedItems, string propertyName, string separator) {
			if (selectedItems == null || selectedItems.Count == 0) return string.Empty;
			bool usePropertyName = !string.IsNullOrEmpty(propertyName);
			var propertyInfo = selectedItems[0].GetPropertyInfo(propertyName);
			var displayText = new StringBuilder();
			var lastIndex = selectedItems.Count - 1;
			int i = 0;
			foreach (var item in selectedItems) {
				// A null property value appends nothing, but its separator is still written. For
				// items a, b, c with ", " the result is "a, b, c", with two separators.
				displayText.Append(!usePropertyName ? item?.ToString() : (propertyInfo?.GetValue(item, null)));
				if (i < lastIndex)
					displayText.Append(separator);
				i++;
			}
			return displayText.ToString();
		}
		public static object GetDisplayObjectFromItem(object item, string propertyName) {
			return !string.IsNullOrEmpty(propertyName) ? item.GetPropertyValue(propertyName) : item;
		}
		/// <summary>
		/// Collects items up to and including the selected one (reference match), then reverses
		/// them. For A, B, C with C selected, FindNextItem walks C, B, A and returns B if
		/// selectable. A null selection returns the first item.
		/// </summary>
		public static object FindPreviousItem(IEnumerable source, object selectedItem, Func<object, bool> canSelectItem) {
			if (source != null) {
				var sourceItems = new List<object>();
				foreach (var item in source) {
					if (selectedItem == null) return item;
					sourceItems.Add(item);
					if (selectedItem == item) break;
				}
				return EditorsDataHelper.FindNextItem(sourceItems.AsEnumerable().Reverse(), selectedItem, canSelectItem);
			}
			return selectedItem;
		}
		/// <summary>
		/// Returns the first selectable item after the selected one. If there is none, or the
		/// source is null, it returns the selection unchanged. A null selection returns the first
		/// item without checking canSelectItem.
		/// </summary>
		public static object FindNextItem(IEnumerable source, object selectedItem, Func<object, bool> canSelectItem) {
			object result = selectedItem;
			bool selectNextItem = false;
			if (source != null) {
				foreach (var item in source) {
					if (selectedItem == null) return item;
					if (selectNextItem && canSelectItem(item)) {
						result = item;
						break;
					}
					if (Equals(selectedItem, item))
						selectNextItem = true;
				}
			}
			return result;
		}
		public static bool SourceContainsItem(IEnumerable source, object selectedItem) {
			// Uses default equality, unlike the reference match in FindPreviousItem.
			return (source != null ? source.Cast<object>() : Enumerable.Empty<object>()).Contains(selectedItem);
		}
	}
}
