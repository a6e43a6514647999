/*
 * Reads DisplayAttribute and BrowsableAttribute metadata from fields and turns a missing attribute
 * or an unset value into a default. Auto-generation and browsability default to true, while name,
 * description and order come back null. Every Display query goes through GetDisplayFieldAttribute,
 * which uses the generic lookup at the bottom. Only the first matching attribute declared on the
 * field itself is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Security;

namespace Zenlavo.AvaloniaUI.Controls.Common
{
	[SecuritySafeCritical]
	public static class AttributeHelper
	{
		public static bool GetAutoGenerateField(FieldInfo field)
		{
			DisplayAttribute displayFieldAttribute = GetDisplayFieldAttribute(field);
			if (displayFieldAttribute != null)
				return displayFieldAttribute.GetAutoGenerateField() ?? true;
			return true;
		}

		public static string GetDisplayNameField(FieldInfo field)
		{
			DisplayAttribute attribute = GetDisplayFieldAttribute(field);
			string str = attribute?.GetName();
			// Falls back to ShortName only when Name is null; with no attribute both are null.
			string displayName = str ?? attribute?.GetShortName();
			return displayName;
		}

		public static string GetDescriptionField(FieldInfo field)
		{
			return GetDisplayFieldAttribute(field)?.GetDescription();
		}

		public static Int32? GetOrderField(FieldInfo field)
		{
			if (GetDisplayFieldAttribute(field) != null)
				return GetDisplayFieldAttribute(field)?.GetOrder();
			return null;
		}

		public static bool IsBrowsable(FieldInfo field)
		{
			return GetCustomAttribute<BrowsableAttribute>(field)?.Browsable ?? true;
		}

		static DisplayAttribute GetDisplayFieldAttribute(FieldInfo field)
		{
			return GetCustomAttribute<DisplayAttribute>(field);
		}

		internal static T GetCustomAttribute<T>(
		  MemberInfo member,
		  bool inherit = false)
		  where T : Attribute
		{
			return Enumerable.FirstOrDefault(AttributeHelper.GetCustomAttributes<T>(member, inherit));
		}

		static IEnumerable<T> GetCustomAttributes<T>(
		  MemberInfo member,
		  bool inherit = false)
		  where T : Attribute
		{
			return Enumerable.OfType<T>(Attribute.GetCustomAttributes(member, inherit));
		}

	}
}
