/*
 * Makes a data object's type look, to code that reads properties through reflection, like a type
 * whose property values are read and written through an ObjectDataContextProxy. CustomTypeInfo
 * takes its metadata from the data object's real type. When a property is looked up by name, it
 * first tries a real CLR property and wraps it in CustomPropertyInfo. If there is none, it tries
 * the object's property descriptors and wraps the match in CustomPropertyDescriptorPropertyInfo.
 * Both wrappers report the property type as object and send GetValue and SetValue to the proxy by
 * property name, so the target object passed to them must be an ObjectDataContextProxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.Utilities;
using Avalonia.Reactive;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Model;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.DataContextProxy {
    /// <summary>
    /// Presents a PropertyDescriptor as a PropertyInfo so that properties known only through
    /// component descriptors can be found by the same name lookup as real CLR properties.
    /// </summary>
    class CustomPropertyDescriptorPropertyInfo : PropertyInfo {
        PropertyDescriptor propertyDescriptor;
        public CustomPropertyDescriptorPropertyInfo(PropertyDescriptor propertyDescriptor) {
            this.propertyDescriptor = propertyDescriptor;
        }

        public override PropertyAttributes Attributes { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Reading is always allowed; writing follows the descriptor's IsReadOnly, so a read-only
        /// descriptor gives CanWrite false.
        /// </summary>
        public override bool CanRead => true;
        public override bool CanWrite => !propertyDescriptor.IsReadOnly;
        /// <summary>
        /// Reports object no matter what the descriptor's own PropertyType is, so callers never see
        /// the underlying value type here.
        /// </summary>
        public override Type PropertyType => typeof(object);
        /// <summary>
        /// The descriptor's ComponentType serves as both the declaring and the reflected type.
        /// </summary>
        public override Type DeclaringType => propertyDescriptor.ComponentType;
        public override string Name => propertyDescriptor.Name;
        public override Type ReflectedType => propertyDescriptor.ComponentType;

        public override MethodInfo[] GetAccessors(bool nonPublic) {
            throw new NotImplementedException();
        }
        public override object[] GetCustomAttributes(bool inherit) {
            throw new NotImplementedException();
        }
        public override object[] GetCustomAttributes(Type attributeType, bool inherit) {
            throw new NotImplementedException();
        }
        public override MethodInfo GetGetMethod(bool nonPublic) {
            throw new NotImplementedException();
        }
        public override ParameterInfo[] GetIndexParameters() {
            throw new NotImplementedException();
        }
        public override MethodInfo GetSetMethod(bool nonPublic) {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Binding flags, binder, index and culture are ignored; the value comes from the proxy,
        /// looked up by the descriptor's name, and a target that is not an ObjectDataContextProxy
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) {
            return ((ObjectDataContextProxy)obj).GetValue(propertyDescriptor.Name);
        }
        public override bool IsDefined(Type attributeType, bool inherit) {
            throw new NotImplementedException();
        }
        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) {
            ((ObjectDataContextProxy)obj).SetValue(propertyDescriptor.Name, value);
        }
    }
    /// <summary>
    /// Wraps a real CLR property. Its metadata, attributes and accessors come straight from the
    /// wrapped property, but GetValue and SetValue go to the proxy by name instead of calling the
    /// reflected getter or setter.
    /// </summary>
    class CustomPropertyInfo : PropertyInfo {
        PropertyInfo propertyInfo;
        public CustomPropertyInfo(PropertyInfo propertyInfo) {
            this.propertyInfo = propertyInfo;
        }
        public override string Name => propertyInfo.Name;
        /// <summary>
        /// Reported as object, like the descriptor wrapper, even though the wrapped property has a
        /// concrete type.
        /// </summary>
        public override Type PropertyType => typeof(object);
        public override bool CanWrite => propertyInfo.CanWrite;
        public override bool CanRead => propertyInfo.CanRead;
        public override Type DeclaringType => propertyInfo.DeclaringType;
        public override Type ReflectedType => propertyInfo.ReflectedType;
        public override PropertyAttributes Attributes => propertyInfo.Attributes;

        /// <summary>
        /// Returns the wrapped property's own accessor, which belongs to the data object's type, so
        /// code that invokes it directly does not go through the proxy redirect in GetValue and
        /// SetValue.
        /// </summary>
        public override MethodInfo GetGetMethod(bool nonPublic) {
            return propertyInfo.GetGetMethod(nonPublic);
        }
        public override MethodInfo GetSetMethod(bool nonPublic) {
            return propertyInfo.GetSetMethod(nonPublic);
        }
        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) {
            ((ObjectDataContextProxy)obj).SetValue(propertyInfo.Name, value);
        }
        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) {
            // Like the descriptor wrapper, the target must be an ObjectDataContextProxy; the extra
            // reflection arguments are ignored.
            return ((ObjectDataContextProxy)obj).GetValue(propertyInfo.Name);
        }
        public override MethodInfo[] GetAccessors(bool nonPublic) {
            return propertyInfo.GetAccessors(nonPublic);
        }
        public override ParameterInfo[] GetIndexParameters() {
            return propertyInfo.GetIndexParameters();
        }
        public override bool IsDefined(Type attributeType, bool inherit) {
            return propertyInfo.IsDefined(attributeType, inherit);
        }
        public override object[] GetCustomAttributes(bool inherit) {
            return propertyInfo.GetCustomAttributes(inherit);
        }
        public override object[] GetCustomAttributes(Type attributeType, bool inherit) {
            return propertyInfo.GetCustomAttributes(attributeType, inherit);
        }
    }
    /// <summary>
    /// Type facade for one data object. The real type info and a name-keyed snapshot of the
    /// object's property descriptors are both captured in the constructor, so descriptors that
    /// change later are not seen.
    /// </summary>
    class CustomTypeInfo : TypeInfo {
        TypeInfo typeInfo;
        Dictionary<string, PropertyDescriptor> propertyDescriptors;
        public CustomTypeInfo(object dataObject) {
            this.typeInfo = dataObject.GetType().GetTypeInfo();
            // The dictionary is keyed by descriptor name, so ToDictionary throws ArgumentException
            // if two descriptors share a name; the null argument passed to RowsGenerator is kept
            // as is.
            this.propertyDescriptors = RowsGenerator.GetObjectPropertyDescriptors(dataObject, null).ToDictionary(x => x.Name);
        }
        /// <summary>
        /// Lookup order matters: a real CLR property with the name wins over a descriptor with the
        /// same name. For example, if "Title" is a public property, the result is a
        /// CustomPropertyInfo; if "Title" comes only from a descriptor, the result is a
        /// CustomPropertyDescriptorPropertyInfo; if neither has it, the result is null.
        /// </summary>
        protected override PropertyInfo GetPropertyImpl(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers) {
            // Uses the name-only GetProperty overload, so bindingAttr, returnType, types and
            // modifiers are ignored. The match is case-sensitive against public properties, and it
            // throws AmbiguousMatchException if several public properties share the name.
            var info = typeInfo.GetProperty(name);
            if(info != null) { return new CustomPropertyInfo(info); }

            PropertyDescriptor propertyDescriptor;
            if(propertyDescriptors.TryGetValue(name, out propertyDescriptor)) {
                return new CustomPropertyDescriptorPropertyInfo(propertyDescriptor);
            }
            return null;
        }
        /// <summary>
        /// Returns the real type's properties unwrapped and leaves out descriptor-only properties,
        /// so enumeration and lookup by name can give different sets.
        /// </summary>
        public override PropertyInfo[] GetProperties(BindingFlags bindingAttr) {
            return typeInfo.GetProperties(bindingAttr);
        }
        protected override TypeAttributes GetAttributeFlagsImpl() {
            throw new NotSupportedException();
        }
        /// <summary>
        /// From here on, members forward unchanged to the wrapped type info; only property lookup
        /// by name is redirected.
        /// </summary>
        protected override ConstructorInfo GetConstructorImpl(BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers) {
            return typeInfo.GetConstructor(bindingAttr, binder, callConvention, types, modifiers);
        }
        public override object[] GetCustomAttributes(bool inherit) {
            return typeInfo.GetCustomAttributes(inherit);
        }
        public override object[] GetCustomAttributes(Type attributeType, bool inherit) {
            return typeInfo.GetCustomAttributes(attributeType, inherit);
        }
        public override bool IsDefined(Type attributeType, bool inherit) {
            return typeInfo.IsDefined(attributeType, inherit);
        }
        public override Module Module => typeInfo.Module;
        public override string Namespace => typeInfo.Namespace;
        public override string Name => typeInfo.Name;
        public override ConstructorInfo[] GetConstructors(BindingFlags bindingAttr) {
            return typeInfo.GetConstructors(bindingAttr);
        }
        public override Type GetElementType() {
            return typeInfo.GetElementType();
        }
        public override EventInfo GetEvent(string name, BindingFlags bindingAttr) {
            return typeInfo.GetEvent(name, bindingAttr);
        }
        public override EventInfo[] GetEvents(BindingFlags bindingAttr) {
            return typeInfo.GetEvents(bindingAttr);
        }
        public override FieldInfo GetField(string name, BindingFlags bindingAttr) {
            return typeInfo.GetField(name, bindingAttr);
        }
        public override FieldInfo[] GetFields(BindingFlags bindingAttr) {
            return typeInfo.GetFields(bindingAttr);
        }
        public override MemberInfo[] GetMembers(BindingFlags bindingAttr) {
            return typeInfo.GetMembers(bindingAttr);
        }
        protected override MethodInfo GetMethodImpl(string name, BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers) {
            return typeInfo.GetMethod(name, bindingAttr, binder, callConvention, types, modifiers);
        }
        public override MethodInfo[] GetMethods(BindingFlags bindingAttr) {
            return typeInfo.GetMethods(bindingAttr);
        }
        public override object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters) {
            return typeInfo.InvokeMember(name, invokeAttr, binder, target, args, modifiers, culture, namedParameters);
        }
        /// <summary>
        /// Forwards to the real type, so code that unwraps to the system type sees the data
        /// object's actual type rather than this facade.
        /// </summary>
        public override Type UnderlyingSystemType => typeInfo.UnderlyingSystemType;
        protected override bool IsArrayImpl() {
            return typeInfo.IsArray;
        }
        protected override bool IsByRefImpl() {
            return typeInfo.IsByRef;
        }
        protected override bool IsCOMObjectImpl() {
            return typeInfo.IsCOMObject;
        }
        protected override bool IsPointerImpl() {
            return typeInfo.IsPointer;
        }
        protected override bool IsPrimitiveImpl() {
            return typeInfo.IsPrimitive;
        }
        public override Assembly Assembly => typeInfo.Assembly;
        public override string AssemblyQualifiedName => typeInfo.AssemblyQualifiedName;
        public override Type BaseType => typeInfo.BaseType;
        public override string FullName => typeInfo.FullName;
        public override Guid GUID => typeInfo.GUID;
        protected override bool HasElementTypeImpl() {
            return typeInfo.HasElementType;
        }
        public override Type GetNestedType(string name, BindingFlags bindingAttr) {
            return typeInfo.GetNestedType(name, bindingAttr);
        }
        public override Type[] GetNestedTypes(BindingFlags bindingAttr) {
            return typeInfo.GetNestedTypes(bindingAttr);
        }
        public override Type GetInterface(string name, bool ignoreCase) {
            return typeInfo.GetInterface(name, ignoreCase);
        }
        public override Type[] GetInterfaces() {
            return typeInfo.GetInterfaces();
        }
    }
}
