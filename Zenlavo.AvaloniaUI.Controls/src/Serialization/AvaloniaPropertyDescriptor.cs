/*
 * Wraps an Avalonia property in a PropertyDescriptor so code built on System.ComponentModel can
 * read, write, reset and test it on an AvaloniaObject. Every operation casts the component to
 * AvaloniaObject and forwards to GetValue, SetValue, ClearValue or IsSet for the wrapped property.
 * Equality by property and component type lets descriptors serve as keys.
 */
using System;
using System.ComponentModel;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    /// <summary>
    /// A PropertyDescriptor over an Avalonia property (styled, attached or direct), so the layout
    /// serializer reads and writes it like a CLR property. Two descriptors are equal when they
    /// stand for the same property on the same component type.
    /// </summary>
    public class AvaloniaPropertyDescriptor : PropertyDescriptor {
        readonly AvaloniaProperty property;
        readonly Type componentType;

        /// <summary>
        /// The name comes from the Avalonia property and no attributes are attached; instances are
        /// made only through FromProperty.
        /// </summary>
        AvaloniaPropertyDescriptor(AvaloniaProperty property, Type componentType)
            : base(property.Name, Array.Empty<Attribute>()) {
            this.property = property;
            this.componentType = componentType;
        }

        public static AvaloniaPropertyDescriptor FromProperty(AvaloniaProperty property, Type componentType) {
            return new AvaloniaPropertyDescriptor(property, componentType);
        }
        /// <summary>
        /// The DirectProperty overload builds the same descriptor as the untyped one.
        /// </summary>
        public static AvaloniaPropertyDescriptor FromProperty<TOwner, TValue>(DirectProperty<TOwner, TValue> property, Type componentType) where TOwner : AvaloniaObject {
            return new AvaloniaPropertyDescriptor(property, componentType);
        }

        public AvaloniaProperty Property => property;
        public override Type ComponentType => componentType;
        public override bool IsReadOnly => property.IsReadOnly;
        public override Type PropertyType => property.PropertyType;

        /// <summary>
        /// A component that is not an AvaloniaObject throws InvalidCastException, here and in the
        /// other members; a null component throws NullReferenceException.
        /// </summary>
        public override object? GetValue(object? component) => ((AvaloniaObject)component!).GetValue(property);
        public override void SetValue(object? component, object? value) {
            ((AvaloniaObject)component!).SetValue(property, value);
            // Raised after the set, so handlers added through AddValueChanged see the new value.
            OnValueChanged(component, EventArgs.Empty);
        }
        /// <summary>
        /// Read-only properties cannot be cleared, so reset is offered only for writable ones.
        /// </summary>
        public override bool CanResetValue(object component) => !property.IsReadOnly;
        public override void ResetValue(object component) => ((AvaloniaObject)component).ClearValue(property);
        /// <summary>
        /// Only values Avalonia reports as set on the object are serialized; a property left at its
        /// default is skipped.
        /// </summary>
        public override bool ShouldSerializeValue(object component) => ((AvaloniaObject)component).IsSet(property);

        public override bool Equals(object? obj) =>
            obj is AvaloniaPropertyDescriptor other && other.property == property && other.componentType == componentType;
        public override int GetHashCode() => HashCode.Combine(property, componentType);
    }
}
