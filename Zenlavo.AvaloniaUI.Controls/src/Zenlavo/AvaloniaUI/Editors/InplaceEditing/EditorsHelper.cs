/*
 * Picks the in-place editor settings for a property from its type and type converter, and answers
 * small questions during in-place editing: whether display text needs sorting, whether an edit
 * posts its value at once, whether a key belongs to the editor, and whether it should close. For
 * standard values, it attaches a map from display string to original value to the returned
 * settings, so a chosen string can be turned back into its value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Rendering;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
    public class EditorsHelper : AvaloniaObject {
        /// <summary>
        /// Attached to editor settings rather than to a control; it holds the
        /// display-string-to-value map built below.
        /// </summary>
        public static readonly AttachedProperty<Dictionary<object, object>> StandardValuesCacheProperty =
            AvaloniaProperty.RegisterAttached<EditorsHelper, BaseEditorProperties, Dictionary<object, object>>("StandardValuesCache");

        public static void SetStandardValuesCache(BaseEditorProperties editorProperties, Dictionary<object, object> value) {
            editorProperties.SetValue(StandardValuesCacheProperty, value);
        }
        public static Dictionary<object, object> GetStandardValuesCache(BaseEditorProperties editorProperties) {
            return editorProperties.GetValue(StandardValuesCacheProperty);
        }

        public static BaseEditorProperties GetActualEditorProperties(Type propertyType, TypeConverter typeConverter, Func<ITypeDescriptorContext> getDescriptorContext) {
            // For bool? this yields bool, and because the two types differ, IsThreeState becomes
            // true so a null value can be shown.
            var notNullablePropertyType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if(notNullablePropertyType == typeof(bool))
                return new CheckEditorProperties { IsThreeState = notNullablePropertyType != propertyType};
            if(notNullablePropertyType == typeof(Color))
                return new PopupColorEditorProperties();
            if(notNullablePropertyType == typeof(DateTime)) 
                return new DateEditorProperties();
            // String is let through even though it implements IEnumerable; other collection types
            // skip the converter path.
            if (typeConverter != null && (propertyType == typeof(string) || !propertyType.IsAssignableTo(typeof(IEnumerable)))) {
                var context = getDescriptorContext();
                // EnumConverter is excluded so enums reach the EnumItemsSource branch further down
                // instead.
                if(typeConverter.GetType() != typeof(EnumConverter) && typeConverter.GetStandardValuesSupported(context)) {
                    var standardValuesCollection = typeConverter.GetStandardValues(context);
                    if(standardValuesCollection != null) {
                        var items = new List<string>();
                        var lookup = new Dictionary<object, object>();
                        foreach(var value in standardValuesCollection) {
                            var item = typeConverter.ConvertToString(context, value);
                            items.Add(item);
                            // If two values convert to the same string, the list shows it twice
                            // but the map keeps only the later value.
                            lookup[item] = value;
                        }
                        var res = new ComboBoxEditorProperties {
                            ItemsSource = items,
                            IsTextEditable = !typeConverter.GetStandardValuesExclusive(context),
                        };
                        SetStandardValuesCache(res, lookup);
                        return res;
                    }
                }
            }
            if(propertyType.IsEnum)
                return new ComboBoxEditorProperties { ItemsSource = new EnumItemsSource() { EnumType = propertyType } };
            return new TextEditorProperties();
        }
        public static bool RequiresSortingByDisplayText(BaseEditorProperties editorProperties) {
            return editorProperties is ComboBoxEditorProperties;
        }
        public static bool RequiresImmediateValuePost(BaseEditor? editor) {
            // A popup editor counts only when its text cannot be typed, so each pick posts at
            // once.
            return editor != null && (editor is CheckEditor || editor is PopupColorEditor || editor is PopupEditor { IsTextEditable: false });
        }
        public static bool InplaceEditorNeedsKey(StyledElement owner, Control control, KeyEventArgs e) {
            StyledElement? node = control;
            // Walks parents from the control up to the owner, excluding the owner, and asks each
            // node's navigation handler; if the owner is not an ancestor, the walk runs to the
            // top.
            while(node != null && node != owner) {
                var handler = EditorNavigationHandlers.GetHandler(node.GetType());
                if(handler != null && handler.NeedsKey((InputElement)node, e))
                    return true;
                node = node.Parent;
            }
            return false;
        }
        public static bool ShouldCloseEditor(IRenderRoot visualRoot, Control control) {
            // Close only when focus has left the editor but is still inside the window; if the
            // window lost focus entirely, the editor stays open.
            if(control.IsKeyboardFocusWithin)
                return false;
            var root = visualRoot as IInputRoot;
            return root != null && root.IsKeyboardFocusWithin;
        }
    }
}
