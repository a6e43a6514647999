/*
 * Reflection helpers for reading and writing members, including non-public ones, by name. Property
 * lookups are cached by owner type and name in a dictionary keyed by PrivateFieldInfo, and failed
 * lookups are cached too, so a missing property is searched once and then yields null. Fields for
 * SetField must first be registered with RegisterField, which stores them by field name alone and
 * collects names it can't find in NotFound. The value getters return default of T when the member
 * is missing or its value isn't a T.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
	internal static class PropertyHelper {
		/// <summary>
		/// Keyed by field name only, so registering the same name twice, even for a different type,
		/// makes Dictionary.Add throw.
		/// </summary>
		internal static Dictionary<string, FieldInfo> Fields = new Dictionary<string, FieldInfo>();
		internal static List<PrivateFieldInfo> NotFound = new List<PrivateFieldInfo>();
		private const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		public static MethodInfo GetMethodInfo(object obj, string methodName) {
			return obj.GetType().GetMethod(methodName, InstanceAll);
		}
		public static MethodInfo GetMethodInfo(object obj, string methodName, Type[] types) {
			return obj.GetType().GetMethod(methodName, InstanceAll, null, types, null);
		}
		public static PropertyInfo GetPropertyInfo(object obj, string propertyName) {
			return GetPropertyInfo(obj.GetType(), propertyName, InstanceAll);
		}
		private static readonly Dictionary<PrivateFieldInfo, PropertyInfo> properties = new();
		/// <summary>
		/// The cache key is type and name only, so the result of the first lookup, made with
		/// whatever flags it was given, is reused by later calls, including the static
		/// GetPropertyValue overload.
		/// </summary>
		public static PropertyInfo GetPropertyInfo(Type ownerType, string propertyName, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) {
			var key = new PrivateFieldInfo(ownerType, propertyName);
			if (!properties.TryGetValue(key, out var propertyInfo)) {
				propertyInfo = ownerType.GetProperty(propertyName, bindingFlags);
				properties.Add(key, propertyInfo);
			}
			return propertyInfo;
		}
		public static T GetPropertyValue<T>(object obj, string propertyName) {
			object value = GetPropertyInfo(obj, propertyName)?.GetValue(obj);
			return value is T variable ? variable : default;
		}
		public static T GetPropertyValue<T>(Type ownerType, string propertyName) {
			object value = GetPropertyInfo(ownerType, propertyName,
				BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
			return value is T variable ? variable : default;
		}
		public static void SetPropertyValue(object obj, string propertyName, object value) {
			GetPropertyInfo(obj, propertyName)?.SetValue(obj, value);
		}
		/// <summary>
		/// Sees only non-public instance fields. Without findInBaseClass only the runtime type is
		/// searched; with it the search climbs base types until the field is found. Null means
		/// either no such field or a null value.
		/// </summary>
		public static object GetField(object obj, string fieldName, bool findInBaseClass = false) {
			Type type = obj.GetType();
			FieldInfo fieldInfo = null;
			while (type != null) {
				fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
				if (fieldInfo != null || !findInBaseClass)
					break;
				type = type.BaseType;
			}
			if (fieldInfo == null) return null;
			return fieldInfo.GetValue(obj);
		}
		public static void RegisterField(Type type, string fieldName) {
			var finfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
			if (finfo == null) {
				NotFound.Add(new PrivateFieldInfo(type, fieldName));
				return;
			}
			Fields.Add(fieldName, finfo);
		}
		/// <summary>
		/// Looks up a field registered by name through RegisterField; it returns null and sets
		/// nothing when none is registered, and otherwise returns the FieldInfo it used.
		/// </summary>
		public static FieldInfo SetField(object owner, String name, object value) {
			FieldInfo fi = null;
			Fields.TryGetValue(name, out fi);
			if (fi == null)
				return null;
			fi.SetValue(owner, value);
			return fi;
		}
	}
	/// <summary>
	/// Equality key made of a type and a member name, used for the property cache and the NotFound
	/// list.
	/// </summary>
	internal readonly struct PrivateFieldInfo : IEquatable<PrivateFieldInfo> {
		public PrivateFieldInfo(Type type, string name) {
			Type = type;
			Name = name;
		}
		public Type Type { get; }
		public string Name { get; }
		public bool Equals(PrivateFieldInfo other) => Type == other.Type && Name == other.Name;
		public override bool Equals(object obj) => obj is PrivateFieldInfo info && Equals(info);
	}
}
