using System;

namespace Zenlavo.Common.Contracts.Internal.Mvvm {
    // Markers only: the classes that carry them hold the properties and commands written out by hand.
    // A partial class that wants its properties generated names CommunityToolkit's attributes instead
    // (a using alias in its file); ViewModelBase is CommunityToolkit's ObservableObject for that.

    /// <summary>The field backs an observable property of the same name in PascalCase.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ObservablePropertyAttribute : Attribute {
    }
    /// <summary>A change of the field also announces the named property.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NotifyPropertyChangedForAttribute : Attribute {
        public NotifyPropertyChangedForAttribute(string propertyName, params string[] otherPropertyNames) {
            PropertyNames = [propertyName, .. otherPropertyNames];
        }
        public string[] PropertyNames { get; }
    }
    /// <summary>A change of the field re-queries CanExecute of the named command.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NotifyCanExecuteChangedForAttribute : Attribute {
        public NotifyCanExecuteChangedForAttribute(string commandName, params string[] otherCommandNames) {
            CommandNames = [commandName, .. otherCommandNames];
        }
        public string[] CommandNames { get; }
    }
    /// <summary>The method backs the command named after it ("New" → NewCommand); CanExecute names its guard.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class DelegateCommandAttribute : Attribute {
        public string CanExecute { get; set; }
    }
}
