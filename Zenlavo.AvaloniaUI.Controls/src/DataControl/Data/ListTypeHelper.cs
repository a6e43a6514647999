/*
 * Turns arbitrary data sources into an IList and finds the property descriptors that describe
 * their rows. ExtractIList passes lists through unchanged and copies other enumerables into a List
 * of the element type found through IEnumerable<T>. GetDescriptorCollectionFromList prefers
 * ITypedList, then an element type known statically from the indexer or generic interfaces. It
 * inspects the first item only when that type is unknown, object, self-describing or an
 * ExpandoObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    public static class ListTypeHelper {
        /// <summary>
        /// Returns null when source is neither an IList nor an IEnumerable, which includes a null
        /// source.
        /// </summary>
        public static IList ExtractIList(this object source) {
            IList result = source as IList;
            if(result != null)
                return result;
            IEnumerable enumerable = source as IEnumerable;
            if(enumerable != null)
                return EnumerableToListCore(enumerable);
            return null;
        }
        internal static IList EnumerableToListCore(IEnumerable enumerable) {
            Type genericEnumerableArgumentType = GetSingleGenericArgumentType(enumerable.GetType(), typeof(IEnumerable<>));
            // With no usable element type, the items are copied into a List<object>; otherwise
            // List<T>'s IEnumerable<T> constructor copies them, so a HashSet<int> becomes a
            // List<int>.
            if(genericEnumerableArgumentType == null || genericEnumerableArgumentType == typeof(object))
                return enumerable.Cast<object>().ToList();
            else
                return Activator.CreateInstance(typeof(List<>).MakeGenericType(genericEnumerableArgumentType), new object[] { enumerable }) as IList;
        }
        /// <summary>
        /// Returns the first type argument when genericType is the interface itself or implements
        /// it; the first matching interface returned by GetInterfaces wins, and null means no
        /// match.
        /// </summary>
        public static Type GetSingleGenericArgumentType(Type genericType, Type genericTypeDefinition) {
            if(genericType == null)
                return null;
            if(genericType.IsInterface && genericType.IsGenericType && genericType.GetGenericTypeDefinition() == genericTypeDefinition)
                return genericType.GetGenericArguments()[0];
            Type[] types = genericType.GetInterfaces();
            for(int i = 0; i < types.Length; i++) {
                Type iType = types[i];
                if(iType.IsGenericType && iType.GetGenericTypeDefinition() == genericTypeDefinition)
                    return iType.GetGenericArguments()[0];
            }
            return null;
        }
        /// <summary>
        /// Indexers appear in reflection as properties named Item, so the first such property gives
        /// the element type; returns null if there is none.
        /// </summary>
        public static Type GetIndexerPropertyType(Type listType) {
            PropertyInfo[] properties = listType.GetProperties();
            for(int i = 0; i < properties.Length; i++) {
                if(string.Equals("Item", properties[i].Name))
                    return properties[i].PropertyType;
            }
            return null;
        }
        public static Type GetGenericArgumentType(Type elementType) {
            // IList<T> is checked before IEnumerable<T>; both normally give the same T.
            return GetSingleGenericArgumentType(elementType, typeof(IList<>)) ?? GetSingleGenericArgumentType(elementType, typeof(IEnumerable<>));
        }
        public static PropertyDescriptorCollection GetDescriptorCollectionFromList(IList list) {
            if(list is ITypedList typedList)
                return typedList.GetItemProperties(new PropertyDescriptor[0]);
            Type listElementType = GetListElementType(list);
            // Self-describing types and ExpandoObjects need an actual instance to describe them,
            // so they skip this static path.
            if(listElementType != null && !typeof(ICustomTypeDescriptor).IsAssignableFrom(listElementType) && !IsExpandoObjectType(listElementType)) {
                // Strings and primitives have no useful properties, so the whole item is exposed
                // through a single PrimitiveTypeDataPropertyDescriptor.
                if(listElementType.Equals(typeof(string)) || listElementType.IsPrimitive)
                    return new PropertyDescriptorCollection(new PropertyDescriptor[] { new TreeList.Internal.PrimitiveTypeDataPropertyDescriptor() });
                return TypeDescriptor.GetProperties(listElementType);
            }
            // Falls back to the first item; an empty list with no known element type yields null.
            object sampleObject = GetListSampleObject(list);
            if(sampleObject != null) {
                listElementType = sampleObject.GetType();
                if(IsExpandoObjectType(listElementType))
                    return GetExpandoObjectProperties((IDictionary<string, object>)sampleObject);
                return TypeDescriptor.GetProperties(sampleObject);
            }
            return null;
        }
        static Type GetListElementType(IList list) {
            Type elementType = list.GetType();
            // An empty array takes its element type straight from the array type.
            if(list.Count == 0 && elementType.IsArray)
                return elementType.GetElementType();
            Type sourceType = GetIndexerPropertyType(elementType);
            // An indexer typed object, as on ArrayList, gives no information, so the generic
            // interfaces are tried next. An object result there becomes null so that callers fall
            // back to a sample item.
            if(sourceType == null || sourceType == typeof(object)) {
                sourceType = GetGenericArgumentType(elementType);
                if(sourceType == typeof(object))
                    sourceType = null;
            }
            return sourceType;
        }
        static bool IsExpandoObjectType(Type elementType) {
            return typeof(System.Dynamic.ExpandoObject).IsAssignableFrom(elementType);
        }
        static PropertyDescriptorCollection GetExpandoObjectProperties(IDictionary<string, object> dictionary) {
            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            // Each key becomes a property typed by its current value; a null value leaves the type
            // unknown, so the descriptor reports object.
            foreach(KeyValuePair<string, object> item in dictionary) {
                propertyDescriptors.Add(new ExpandoObjectPropertyDescriptor(item.Key, item.Value == null ? null : item.Value.GetType()));
            }
            return new PropertyDescriptorCollection(propertyDescriptors.ToArray());
        }
        internal static object GetListSampleObject(IList list) {
            if(list != null && list.Count > 0)
                return list[0];
            return null;
        }
    }
}
