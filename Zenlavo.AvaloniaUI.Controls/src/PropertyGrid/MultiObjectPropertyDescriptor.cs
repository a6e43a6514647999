/*
 * Lets several selected objects be edited as one property by wrapping one descriptor per object.
 * Every member takes an IList of objects, matched by index to the descriptors. Metadata comes from
 * the first descriptor. Writes and resets go to each pair. GetValue returns the shared value, or
 * null when the values differ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid;
class MultiObjectPropertyDescriptor : PropertyDescriptor {
    IList<PropertyDescriptor> descriptors;
    /// <summary>
    /// The name is read from the first descriptor, so an empty list fails here.
    /// </summary>
    public MultiObjectPropertyDescriptor(IList<PropertyDescriptor> descriptors) : base(descriptors[0].Name, null) {
        this.descriptors = descriptors;
    }
    public override AttributeCollection Attributes => descriptors[0].Attributes;
    public override string Category => descriptors[0].Category;
    public override string DisplayName => descriptors[0].DisplayName;
    public override Type PropertyType => descriptors[0].PropertyType;
    /// <summary>
    /// The property is read-only if any one object's property is.
    /// </summary>
    public override bool IsReadOnly => descriptors.Any(x => x.IsReadOnly);
    public override Type ComponentType => descriptors[0].ComponentType;
    public override TypeConverter Converter => descriptors[0].Converter;
    /// <summary>
    /// Only the first object decides this.
    /// </summary>
    public override bool ShouldSerializeValue(object component) {
        var comps = (IList)component;
        return descriptors[0].ShouldSerializeValue(comps[0]);
    }
    public override bool CanResetValue(object component) {
        var comps = (IList)component;
        return descriptors[0].CanResetValue(comps[0]);
    }
    public override void ResetValue(object component) {
        var comps = (IList)component;
        for(int i = 0; i < descriptors.Count; i++) {
            descriptors[i].ResetValue(comps[i]);
        }
    }
    public override void SetValue(object component, object value) {
        var comps = (IList)component;
        // A list value is split by index, so vals[i] goes to comps[i]. Any other value, null
        // included, is written to every object.
        var vals = value as IList;
        if(vals != null) {
            for(int i = 0; i < descriptors.Count; i++) {
                descriptors[i].SetValue(comps[i], vals[i]);
            }
        }
        else {
            for(int i = 0; i < descriptors.Count; i++) {
                descriptors[i].SetValue(comps[i], value);
            }
        }
    }
    public override object GetValue(object component) {
        var comps = (IList)component;
        var value = descriptors[0].GetValue(comps[0]);
        for(int i = 1; i < descriptors.Count; i++) {
            var val = descriptors[i].GetValue(comps[i]);
            // Values 3, 3, 5 give null, and 3, 3, 3 give 3. Mixed values and all-null values both
            // return null.
            if(!Equals(value, val))
                return null;
        }
        return value;
    }
    /// <summary>
    /// Returns each object's value in descriptor order, so differing values stay visible.
    /// </summary>
    public List<object> GetAllValues(object component) {
        var comps = (IList)component;
        List<object> values = new();
        for(int i = 0; i < descriptors.Count; i++) {
            values.Add(descriptors[i].GetValue(comps[i]));
        }
        return values;
    }
}
