/*
 * Supplies two PropertyDescriptor implementations for data binding.
 * ExpandoObjectPropertyDescriptor reads and writes one key of an ExpandoObject's dictionary.
 * PropertyDescriptorWrapper forwards to another descriptor, but replaces its reads with a compiled
 * expression delegate when the component type has a public property of the same name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Dynamic = System.Dynamic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data;

public class ExpandoObjectPropertyDescriptor : PropertyDescriptor {
    public ExpandoObjectPropertyDescriptor(string name, Type propertyType) : base(name, null) {
        this.propertyType = propertyType;
    }
    public override bool IsReadOnly => false;
    public override string Category => string.Empty;
    /// <summary>
    /// A null type, which comes from a null sample value, is reported as object.
    /// </summary>
    public override Type PropertyType => propertyType ?? typeof(object);
    public override Type ComponentType => typeof(Dynamic.ExpandoObject);
    public override void ResetValue(object component) { }
    public override bool CanResetValue(object component) { return false; }
    public override bool ShouldSerializeValue(object component) { return false; }
    /// <summary>
    /// Components that are not dictionaries and keys that are missing both read as null.
    /// </summary>
    public override object GetValue(object component) {
        IDictionary<string, object> dictionary = component as IDictionary<string, object>;
        if(dictionary == null)
            return null;
        dictionary.TryGetValue(Name, out object value);
        return value;
    }
    /// <summary>
    /// Writing adds the key if it is absent; components that are not dictionaries are silently
    /// ignored.
    /// </summary>
    public override void SetValue(object component, object value) {
        IDictionary<string, object> dictionary = component as IDictionary<string, object>;
        if(dictionary != null)
            dictionary[Name] = value;
    }
    Type propertyType;
}

public class PropertyDescriptorWrapper: PropertyDescriptor {
    PropertyDescriptor propertyDescriptor;
    Func<object, object> valueGetter;
    /// <summary>
    /// The getter is compiled once here, so later GetValue calls avoid the wrapped descriptor's
    /// reflection path.
    /// </summary>
    public PropertyDescriptorWrapper(PropertyDescriptor propertyDescriptor) : base(propertyDescriptor.Name, null) {
        this.propertyDescriptor = propertyDescriptor;
        valueGetter = TryCreateValueGetter();
    }
    /// <summary>
    /// Builds component =&gt; (object)((ComponentType)component).Name. The outer Convert boxes
    /// value-type results, and a null return means ComponentType has no public property of that
    /// name.
    /// </summary>
    Func<object, object> TryCreateValueGetter() {
        var propInfo = propertyDescriptor.ComponentType.GetProperty(propertyDescriptor.Name);
        if (propInfo == null)
            return null;

        var parameter = System.Linq.Expressions.Expression.Parameter(typeof(object), "component");

        var convert = System.Linq.Expressions.Expression.Convert(parameter, propertyDescriptor.ComponentType);
        var propertyAccess = System.Linq.Expressions.Expression.MakeMemberAccess(convert, propInfo);

        System.Linq.Expressions.Expression propertyAccessAsObject = propertyAccess.Type == typeof(object)
            ? propertyAccess
            : System.Linq.Expressions.Expression.Convert(propertyAccess, typeof(object));

        var lambda = System.Linq.Expressions.Expression.Lambda<Func<object, object>>(propertyAccessAsObject, parameter);

        return lambda.Compile();
    }
    public override object GetValue(object component) {
        // Falls back to the wrapped descriptor when no delegate was built; the compiled path casts
        // the component, so it must be an instance of ComponentType.
        return valueGetter == null ? propertyDescriptor.GetValue(component) : valueGetter(component);
    }
    public override void SetValue(object component, object value) {
        propertyDescriptor.SetValue(component, value);
    }
    public override bool IsReadOnly => propertyDescriptor.IsReadOnly;
    /// <summary>
    /// Resetting does nothing, in line with CanResetValue always returning false.
    /// </summary>
    public override void ResetValue(object component) {}
    public override Type PropertyType => propertyDescriptor.PropertyType;
    public override bool IsBrowsable => propertyDescriptor.IsBrowsable;
    public override AttributeCollection Attributes => propertyDescriptor.Attributes;
    public override bool ShouldSerializeValue(object component) { return false; }
    public override bool CanResetValue(object component) { return false; }
    public override Type ComponentType => propertyDescriptor.ComponentType;
}
