/*
 * Defines a closed set of low-frequency generator signal kinds, each pairing an enum value with a
 * display name, and exposes them as shared static instances plus a bindable collection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Numerics;

namespace SolriTra
{
    public partial class TypeSignalGeneratorLf : ObservableObject
    {
        /// <summary>
        /// The toolkit generates a public Name property from this field that raises change
        /// notifications.
        /// </summary>
        [ObservableProperty]
        private string? _name;

        public readonly Types Type;

        /// <summary>
        /// Being private, only the static instances below exist.
        /// </summary>
        private TypeSignalGeneratorLf( Types type, string name)
        {
            Type = type;
            Name = name;    
        }

        public static TypeSignalGeneratorLf Sin = new TypeSignalGeneratorLf(Types.Sin, "Синус");
        public static TypeSignalGeneratorLf Noise = new TypeSignalGeneratorLf(Types.Noise, "Шум");
        /// <summary>
        /// Must stay after Sin and Noise: static initializers run in textual order, so moving it
        /// earlier would fill it with nulls.
        /// </summary>
        public static ObservableCollection<TypeSignalGeneratorLf> All = new(){ Sin, Noise };

        public enum Types
        {
            Sin,
            Noise,
        }
    }
}
