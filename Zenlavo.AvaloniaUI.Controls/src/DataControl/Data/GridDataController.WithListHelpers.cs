/*
 * Adapts a bound data source for the grid: it turns any list or sequence into an IList, finds the
 * row type, and builds the property descriptors used to read and write each row's fields.
 * GetDescriptorCollectionFromList tries, in order, an ITypedList, the list's declared element
 * type, and then the runtime type of the first item. ExpandoObject rows are described by their
 * dictionary keys, and primitive or string rows get one descriptor of their own.
 * PropertyDescriptorWrapper compiles a direct getter so that reading values skips reflection.
 * GroupNode records one level of grouping together with its expanded state.
 */
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System.Collections;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    public class GridDataController : DataController {
        /// <summary>
        /// The constructor takes a DataGridControl, so the cast in DataControl below matches what
        /// was passed to the base.
        /// </summary>
        public GridDataController(DataGridControl dataControl) : base(dataControl) {
        }
        protected internal new DataGridControl DataControl { get { return (DataGridControl)base.DataControl; } }
    }

    /// <summary>
    /// A group row at one nesting level; ParentNode is null for top-level groups, and the chain of
    /// parents gives the full group path.
    /// </summary>
    public class GroupNode {
        public GroupNode(int level, object groupValue, string fieldName, GroupNode parentNode, int firstVisibleIndex) {
            Level = level;
            GroupValue = groupValue;
            FieldName = fieldName;
            ParentNode = parentNode;

            this.FirstVisibleIndex = firstVisibleIndex;
        }
        public string FieldName { get; }
        public bool IsExpanded { get; set; }
        public object GroupValue { get; }
        public int Level { get; }
        public GroupNode ParentNode { get; }
        public int FirstVisibleIndex { get; set; }
        public int ChildCount { get; set; }
        /// <summary>
        /// Visible when it has no parent, or when its parent is visible and expanded, so any
        /// collapsed ancestor hides every group beneath it.
        /// </summary>
        public bool IsVisible {
            get {
                return ParentNode == null || ParentNode.IsVisible && ParentNode.IsExpanded;
            }
        }
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using Zenlavo.AvaloniaUI.Controls.TreeList.Internal;

    public static class ListTypeHelper {
        /// <summary>
        /// An IList is returned as the same instance, any other IEnumerable is copied into a new
        /// list, and null or a non-enumerable object gives null.
        /// </summary>
        public static IList ExtractIList(object source) {
            IList ilist = source as IList;
            if (ilist != null) {
                return ilist;
            }
            IEnumerable enumerable = source as IEnumerable;
            if (enumerable != null) {
                return CopyToList(enumerable);
            }
            return null;
        }

        /// <summary>
        /// The type itself is tested only when it is an interface; a class such as List&lt;int&gt;
        /// is matched through its implemented interfaces, giving int for IEnumerable&lt;&gt;, and
        /// the first match found wins.
        /// </summary>
        public static Type GetSingleGenericArgumentType(Type genericType, Type genericTypeDefinition) {
            if (genericType == null) {
                return null;
            }

            if (genericType.IsInterface && genericType.IsGenericType && genericType.GetGenericTypeDefinition() == genericTypeDefinition) {
                return genericType.GetGenericArguments()[0];
            }
            foreach (Type @interface in genericType.GetInterfaces()) {
                if (@interface.IsGenericType && @interface.GetGenericTypeDefinition() == genericTypeDefinition) {
                    return @interface.GetGenericArguments()[0];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the type of the first public property named Item, which for List&lt;T&gt; is the
        /// indexer's T.
        /// </summary>
        public static Type GetIndexerPropertyType(Type listType) {
            var properties = listType.GetProperties();
            for (int i = 0; i < properties.Length; i++) {
                if (System.String.Equals("Item", properties[i].Name)) {
                    return properties[i].PropertyType;
                }
            }
            return null;
        }

        public static Type GetGenericArgumentType(Type elementType) {
            // IList<T> is tried before IEnumerable<T>, and null comes back when neither is
            // implemented.
            return GetSingleGenericArgumentType(elementType, typeof(IList<>)) ?? GetSingleGenericArgumentType(elementType, typeof(IEnumerable<>));
        }

        public static PropertyDescriptorCollection GetDescriptorCollectionFromList(IList list) {
            bool IsExpandoObjectType(Type elementType) {
                return typeof(System.Dynamic.ExpandoObject).IsAssignableFrom(elementType);
            }
            ITypedList typedList = list as ITypedList;

            if (typedList != null) {
                return typedList.GetItemProperties(new PropertyDescriptor[0]);
            }

            // Element types that describe themselves (ICustomTypeDescriptor) or are ExpandoObject
            // are skipped here, because their properties can only be read from an instance,
            // further below.
            Type elementType = GetListElementType(list);

            if (elementType != null && !typeof(ICustomTypeDescriptor).IsAssignableFrom(elementType)
                && !IsExpandoObjectType(elementType)) {
                // A List<string> or int[] gets a single descriptor standing for the item itself,
                // because such types have no useful properties to bind to.
                if (elementType.Equals(typeof(string)) || elementType.IsPrimitive) {
                    var testPropertyDescriptor = new PropertyDescriptor[] { new PrimitiveTypeDataPropertyDescriptor() };
                    return new PropertyDescriptorCollection(testPropertyDescriptor);
                }
                return TypeDescriptor.GetProperties(elementType);
            }

            // Fallback for lists whose static type says nothing, such as an ArrayList; an empty
            // list then has no descriptors and null is returned.
            var first = GetFirstItem(list);
            if (first == null) {
                return null;
            }

            elementType = first.GetType();
            // Only the first item's keys become columns, so keys that appear only in later expando
            // rows are not described.
            if (IsExpandoObjectType(elementType))
                return GetExpandoObjectProperties((IDictionary<string, object>)first);

            // Describing the instance rather than its type lets ICustomTypeDescriptor rows supply
            // their own properties.
            return TypeDescriptor.GetProperties(first);

        }

        static Type GetListElementType(IList list) {
            Type listType = list.GetType();
            // Only empty arrays take this shortcut; non-empty arrays go through the indexer
            // lookup, and when that yields no type they reach the first-item fallback in the
            // caller.
            if (list.Count == 0 && listType.IsArray) {
                return listType.GetElementType();
            }
            Type elementType = GetIndexerPropertyType(listType);
            // A result of object means the list is not strongly typed, so the generic interfaces
            // are tried; if they also give object, null sends the caller to the first item.
            if (elementType == null || elementType == typeof(object)) {
                elementType = GetGenericArgumentType(listType);
                if (elementType == typeof(object)) {
                    elementType = null;
                }
            }
            return elementType;
        }

        static PropertyDescriptorCollection GetExpandoObjectProperties(IDictionary<string, object> dictionary) {
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            foreach (KeyValuePair<string, object> keyValue in dictionary) {
                // The column type is the runtime type of the first row's value, and a null value
                // leaves it unknown, which PropertyType reports as object.
                properties.Add(new ExpandoObjectPropertyDescriptor(keyValue.Key, keyValue.Value == null ? null : keyValue.Value.GetType()));
            }
            return new PropertyDescriptorCollection(properties.ToArray());
        }

        internal static IList CopyToList(IEnumerable enumerable) {
            Type singleGenericArgument = GetSingleGenericArgumentType(enumerable.GetType(), typeof(IEnumerable<>));
            // A non-generic or IEnumerable<object> source becomes List<object>; otherwise a
            // List<T> is built through reflection with the enumerable as its constructor argument,
            // so an IEnumerable<int> becomes List<int> and the source is enumerated once.
            if (singleGenericArgument == null || singleGenericArgument == typeof(object)) {
                return enumerable.Cast<object>().ToList();
            }
            else {
                return Activator.CreateInstance(typeof(List<>).MakeGenericType(new Type[] { singleGenericArgument }), new object[] { enumerable }) as IList;
            }
        }

        internal static object GetFirstItem(IList list) {
            if (list == null || list.Count <= 0)
                return null;
            return list[0];
        }
    }
    /// <summary>
    /// Reads and writes one key of an ExpandoObject row through its IDictionary&lt;string,
    /// object&gt; view.
    /// </summary>
    public class ExpandoObjectPropertyDescriptor : PropertyDescriptor {
        Type propertyType;

        public ExpandoObjectPropertyDescriptor(string name, Type propertyType)
            : base(name, null) {
            this.propertyType = propertyType;
        }

        public override bool IsReadOnly {
            get { return false; }
        }

        public override string Category {
            get { return string.Empty; }
        }

        public override Type PropertyType {
            get { return propertyType ?? typeof(object); }
        }

        public override Type ComponentType {
            get { return typeof(System.Dynamic.ExpandoObject); }
        }

        public override void ResetValue(object component) { }

        public override bool CanResetValue(object component) {
            return false;
        }

        public override bool ShouldSerializeValue(object component) {
            return false;
        }

        public override object GetValue(object component) {
            IDictionary<string, object> dictionary = component as IDictionary<string, object>;

            if (dictionary == null)
                return null;

            object value;
            // A missing key leaves value null, so an absent field reads as null rather than
            // throwing.
            dictionary.TryGetValue(Name, out value);
            return value;
        }

        public override void SetValue(object component, object value) {
            IDictionary<string, object> dictionary = component as IDictionary<string, object>;

            if (dictionary != null)
                dictionary[Name] = value;
        }
    }
    /// <summary>
    /// Forwards everything to the wrapped descriptor, except that reading goes through a compiled
    /// delegate when a matching CLR property exists.
    /// </summary>
    public class PropertyDescriptorWrapper : PropertyDescriptor {
        PropertyDescriptor propertyDescriptor;
        Func<object, object> valueGetter;

        public PropertyDescriptorWrapper(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor.Name, null) {
            this.propertyDescriptor = propertyDescriptor;
            // Built once per wrapper, so the cost of compiling the expression is paid at
            // construction rather than on each read.
            valueGetter = TryCreateValueGetter();
        }

        Func<object, object> TryCreateValueGetter() {
            // Descriptors with no CLR property of that name on ComponentType, such as custom or
            // dynamic ones, get no delegate and fall back to the wrapped descriptor's GetValue.
            PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(propertyDescriptor.Name);
            if (propertyInfo == null) {
                return null;
            }
            ParameterExpression parameter = Expression.Parameter(typeof(object), "component");
            // Builds component => (object)((ComponentType)component).Property; value-type results
            // are boxed by the outer Convert, and a component of another type fails at the cast.
            MemberExpression property = Expression.MakeMemberAccess(Expression.Convert(parameter, propertyDescriptor.ComponentType), propertyInfo);
            Expression converted = property.Type == typeof(object) ? property : Expression.Convert(property, typeof(object));
            Func<object, object> valueGetter = Expression.Lambda<Func<object, object>>(converted, parameter).Compile();

            return valueGetter;
        }

        public override object GetValue(object component) {
            if (valueGetter == null) {
                return propertyDescriptor.GetValue(component);
            }
            else {
                return valueGetter(component);
            }
        }

        public override void SetValue(object component, object value) {
            propertyDescriptor.SetValue(component, value);
        }
        public override bool IsReadOnly {
            get {
                return propertyDescriptor.IsReadOnly;
            }
        }

        public override void ResetValue(object component) { }

        public override Type PropertyType {
            get {
                return propertyDescriptor.PropertyType;
            }
        }

        public override bool IsBrowsable {
            get {
                return propertyDescriptor.IsBrowsable;
            }
        }

        public override AttributeCollection Attributes {
            get {
                return propertyDescriptor.Attributes;
            }
        }

        public override bool ShouldSerializeValue(object component) {
            return false;
        }

        public override bool CanResetValue(object component) {
            return false;
        }

        public override Type ComponentType {
            get {
                return propertyDescriptor.ComponentType;
            }
        }
    }
}
