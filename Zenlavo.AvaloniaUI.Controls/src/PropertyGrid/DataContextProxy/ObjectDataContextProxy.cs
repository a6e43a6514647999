/*
 * Edits an object's properties by name, or those of several selected objects. Values the user
 * changes are kept in a pending dictionary until PostValuesCore validates them and writes them
 * back through the grid. GetValue first returns a pending value; otherwise it reads through the
 * grid and records any data error for the name. A property whose converter exposes sub-properties
 * is itself wrapped in a nested proxy, which is cached as a pending value and posts itself when
 * the parent posts. Errors are reported through INotifyDataErrorInfo, with commit errors taking
 * precedence over data errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

#nullable enable
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.DataContextProxy {
    class ObjectDataContextProxy : DataContextProxyBase, IReflectableType {
        /// <summary>
        /// The keys are property descriptor names; a name that is absent here gets no validation
        /// attributes and is never treated as complex.
        /// </summary>
        Dictionary<string, PropertyDescriptor>? propertyDescriptors;
        /// <summary>
        /// Pending edits and cached nested proxies, keyed by property name.
        /// </summary>
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly Dictionary<string, string> commitErrors = new Dictionary<string, string>();
        readonly Dictionary<string, string> dataErrors = new Dictionary<string, string>();
        readonly Dictionary<string, System.Collections.ObjectModel.ReadOnlyCollection<ValidationAttribute>?> validationAttributesCache = new Dictionary<string, System.Collections.ObjectModel.ReadOnlyCollection<ValidationAttribute>?>();
        public ObjectDataContextProxy(object dataObject, PropertyGridControl propertyGridControl, IPropertyGridEditableNode parentNode, string? name, PropertyGridRow? row) : base(dataObject, propertyGridControl, parentNode, name, row) {
            IList dataObjects = dataObject as IList ?? new object[] { dataObject };
            propertyDescriptors = RowsGenerator.GetPropertyDescriptors(dataObjects, null).ToDictionary(x => x.Name);
        }
        protected override bool HasErrorsCore => commitErrors.Count > 0 || dataErrors.Count > 0;

        /// <summary>
        /// Bindings reflect on the single object, or on the first object of a multi-selection.
        /// </summary>
        TypeInfo IReflectableType.GetTypeInfo() {
            IList? list = DataObject as IList;
            return new CustomTypeInfo(list == null ? DataObject : list[0]);
        }
        /// <summary>
        /// If conversion throws, the unconverted value is kept. Example: the current value is 5.
        /// Setting 7 stores 7 as pending; setting 5 afterwards removes the pending entry and
        /// notifies; setting 5 while nothing is pending returns without any notification.
        /// </summary>
        public void SetValue(string name, object value) {
            try {
                value = PropertyGridControl.GetConvertedValue(this, name, value);
            }
            catch {
            }
            if (object.Equals(value, PropertyGridControl.GetValue(this, name))) {
                if (!values.ContainsKey(name))
                    return;
                values.Remove(name);
            }
            else values[name] = value;
            InvokePropertyChanged(name);
            OnValueChanged();
        }
        public object GetValue(string name) {
            if (values.TryGetValue(name, out object? result))
                return result;
            result = PropertyGridControl.GetValue(this, name);
            // A row without a field name stands for its parent's object, so the parent row is
            // passed as the owner.
            IPropertyGridRowsOwner rowsOwner = string.IsNullOrEmpty(Row!.FieldName) ? Row.ParentRow! : Row;
            var validationAttributes = GetValidationAttributes(name);
            ValidationInfo? info = PropertyGridControl.GetDataError(Row, rowsOwner, validationAttributes, name, result);
            if (info != null)
                dataErrors[name] = info.ErrorContent.ToString()!;
            // The nested proxy is stored in values, so later reads return the same instance and
            // PostValuesCore posts it.
            if (IsComplexProperty(name) && PropertyGridControl.GetAllowComplexDataContext(result)) {
                result = new ObjectDataContextProxy(result, PropertyGridControl, this, name, Row);
                values[name] = result;
            }
            return result;
        }

        IList<ValidationAttribute>? GetValidationAttributes(string propertyName) {
            System.Collections.ObjectModel.ReadOnlyCollection<ValidationAttribute>? validationAttributes = null;
            // Results, including a null list, are cached per name. Unknown names return null and
            // are not cached.
            if (propertyDescriptors!.TryGetValue(propertyName, out PropertyDescriptor? propertyDescriptor) && !validationAttributesCache.TryGetValue(propertyName, out validationAttributes)) {
                validationAttributes = DataValidationHelper.GetValidationAttributes(propertyDescriptor);
                validationAttributesCache[propertyName] = validationAttributes;
            }
            return validationAttributes;
        }

        bool IsComplexProperty(string? name) {
            // A converter that reports GetPropertiesSupported, such as an expandable object
            // converter, marks the value as having editable sub-properties.
            return propertyDescriptors!.TryGetValue(name!, out PropertyDescriptor? propertyDescriptor) && (propertyDescriptor!.Converter != null && propertyDescriptor.Converter.GetPropertiesSupported());
        }

        protected override bool PostValuesCore() {
            if (values.Count == 0)
                return true;
            bool hasErrors = false;
            // Both error maps are rebuilt on every post; data errors come back when GetValue reads
            // the value again.
            commitErrors.Clear();
            dataErrors.Clear();
            foreach (string name in values.Keys) {
                try {
                    object value = values[name];
                    if (value is ObjectDataContextProxy proxy) {
                        // A nested proxy posts its own pending values; its failure only sets
                        // hasErrors and records nothing here.
                        if (!proxy.PostValues())
                            hasErrors = true;
                    }
                    else {
                        var validationInfo = PropertyGridControl.ValidateEditor(Row,name, value);
                        if (validationInfo != null)
                            commitErrors[name] = validationInfo.ErrorContent.ToString()!;
                        else {
                            PropertyGridControl.SetCellValue(this, name, value, Row!);
                        }
                    }
                }
                catch (Exception e) {
                    // An exception from validation or from writing becomes the error for that
                    // name, and the remaining names are still posted.
                    commitErrors[name] = e.Message;
                }
            }
            // ToList takes a copy of the keys because values is modified inside the loop. Posted
            // plain values are dropped, while failed values and nested proxies stay. Example: with
            // {A:1, B:proxy, C:"x"} and C rejected, only A is removed and the method returns
            // false.
            foreach (string key in values.Keys.Except(commitErrors.Keys).ToList())
                if (!(values[key] is ObjectDataContextProxy))
                    values.Remove(key);
            // The empty name signals that errors may have changed for every property.
            InvokeErrorsChanged(string.Empty);
            return commitErrors.Count == 0 && !hasErrors;
        }

        protected override void ResetValuesCore() {
            values.Clear();
            dataErrors.Clear();
            commitErrors.Clear();
        }
        protected override void OnDataObjectPropertyChangedCore(string? propertyName) {
            if (!string.IsNullOrEmpty(propertyName) && values.ContainsKey(propertyName!))
                values.Remove(propertyName!);
        }

        /// <summary>
        /// An empty or null name returns no errors, even when errors exist.
        /// </summary>
        public override IEnumerable GetErrors(string? propertyName) {
            if (!string.IsNullOrEmpty(propertyName)) {
                if (commitErrors.TryGetValue(propertyName!, out string? error))
                    return new[] { error };
                if (dataErrors.TryGetValue(propertyName!, out string? dataError))
                    return new[] { dataError };
            }
            return Enumerable.Empty<string>();
        }

        protected override IEnumerable<PropertyDescriptor>? PropertyDescriptorsCore => propertyDescriptors!.Values;
    }
}
