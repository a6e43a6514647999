/*
 * Describes one data column by wrapping a PropertyDescriptor and exposing its type, name, caption,
 * read-only and browsable flags, sortability and validation attributes. ConvertValue turns an
 * incoming value into the column's property type: empty input becomes a default value or DBNull,
 * assignable values pass through, and other values go through the descriptor's TypeConverter or
 * Convert.ChangeType with the current culture. DataColumnInfoCollection keeps columns in order and
 * keeps a name-keyed dictionary in step through its insert, remove and clear overrides.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    public class DataColumnInfo {
        public DataColumnInfo(PropertyDescriptor propertyDescriptor) {
            PropertyDescriptor = propertyDescriptor;
            // Computed once here; Type is already readable because PropertyDescriptor was set on
            // the previous line.
            CanSort = GetAllowSorting();
        }
        public PropertyDescriptor PropertyDescriptor { get; }
        ReadOnlyCollection<ValidationAttribute> validationAttributes;
        public ReadOnlyCollection<ValidationAttribute> ValidationAttributes {
            get {
                // Fetched on first access and cached; a null result is not cached, so it would be
                // fetched again.
                return validationAttributes ?? (validationAttributes = DataValidationHelper.GetValidationAttributes(PropertyDescriptor));
            }
        }
        public bool HasValidationAttributes { get { return ValidationAttributes?.Count > 0; } }
        public Type Type { get { return PropertyDescriptor.PropertyType; } }
        public string Name { get { return PropertyDescriptor.Name; } }
        public bool CanSort { get; }
        public string DisplayName {
            get {
                // The internal Caption, when set, takes precedence over the descriptor's display
                // name.
                if(Caption != null)
                    return Caption;
                return PropertyDescriptor.DisplayName;
            }
        }
        public bool ReadOnly { get { return PropertyDescriptor.IsReadOnly; } }
        public bool Browsable { get { return PropertyDescriptor.IsBrowsable; } }
        internal string Caption { get; set; }
        internal bool IsDataViewColumn { get; set; }
        public object ConvertValue(object value) {
            return ConvertValue(value, PropertyDescriptor, IsDataViewColumn);
        }
        bool GetAllowSorting() {
            // Nullable types are unwrapped first, so int? counts as sortable; a type implementing
            // only IComparable<T> does not.
            return ((Nullable.GetUnderlyingType(Type) ?? Type).GetInterfaces().Contains(typeof(IComparable)));
        }
        internal static object ConvertValue(object value, PropertyDescriptor propertyDescriptor, bool isDataViewColumn) {
            // For data-view columns, null and the empty string are stored as DBNull.
            if(isDataViewColumn) {
                if(value == null || value == (object)string.Empty) {
                    value = DBNull.Value;
                }
            }
            var dataType = GetDataType(propertyDescriptor);
            if(IsNullOrEmptyValue(value)) {
                // Example: empty input for an int property yields 0; for int? the instance is
                // created from PropertyType, which yields null. Data-view columns keep DBNull.
                if(dataType.IsValueType && !isDataViewColumn)
                    return Activator.CreateInstance(propertyDescriptor.PropertyType);
                else return value;
            }
            Type sourceType = value.GetType();
            // A string into a string property, or a subclass into a base-typed property, is
            // returned unchanged.
            if(dataType == null || dataType.IsAssignableFrom(sourceType)) {
                return value;
            }
            TypeConverter propertyDescriptorConverter = propertyDescriptor.Converter;
            // Example: the string "42" for an int property is parsed by the descriptor's converter
            // with the current culture, giving 42.
            if(propertyDescriptorConverter != null && sourceType != null && propertyDescriptorConverter.CanConvertFrom(sourceType))
                return (propertyDescriptorConverter.ConvertFrom(null, CultureInfo.CurrentCulture, value));
            // Throws if the value cannot be converted to the underlying type.
            return Convert.ChangeType(value, dataType, CultureInfo.CurrentCulture);

            static Type GetDataType(PropertyDescriptor descriptor) {
                Type type = descriptor.PropertyType;
                return Nullable.GetUnderlyingType(type) ?? type;
            }
        }
        internal static bool IsNullOrEmptyValue(object value) {
            return value == null || DBNull.Value.Equals(value) || value == (object)string.Empty;
        }
    }
    public class DataColumnInfoCollection : Collection<DataColumnInfo> {
        /// <summary>
        /// Holds only columns with non-empty names; when two share a name, the later insert wins.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<string, DataColumnInfo> nameToColumnInfoCache = new System.Collections.Generic.Dictionary<string, DataColumnInfo>();
        public DataColumnInfo this[string name] {
            get {
                return GetColumnInfoByName(name);
            }
        }
        DataColumnInfo GetColumnInfoByName(string name) {
            // Null, empty or unknown names yield null rather than throwing.
            if(string.IsNullOrEmpty(name))
                return null;
            DataColumnInfo columnInfo;
            if(nameToColumnInfoCache.TryGetValue(name, out columnInfo))
                return columnInfo;
            return null;
        }
        protected override void InsertItem(int index, DataColumnInfo item) {
            base.InsertItem(index, item);
            OnInsertColumnInfo(item);
        }
        protected virtual void OnInsertColumnInfo(DataColumnInfo info) {
            if(!string.IsNullOrEmpty(info.Name))
                nameToColumnInfoCache[info.Name] = info;
        }
        protected override void RemoveItem(int index) {
            // Read and unregistered before base removal, while index still points at this item.
            DataColumnInfo deletedItem = Items[index];
            OnRemoveColumnInfo(deletedItem);
            base.RemoveItem(index);
        }
        protected virtual void OnRemoveColumnInfo(DataColumnInfo info) {
            if(!string.IsNullOrEmpty(info.Name))
                nameToColumnInfoCache.Remove(info.Name);
        }
        protected override void ClearItems() {
            base.ClearItems();
            nameToColumnInfoCache.Clear();
        }
    }
}
