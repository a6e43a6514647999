/*
 * Defines the two input connection modes as fixed instances, each pairing an enum value with a
 * localized display name. The private constructor prevents other instances.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SolriTra;

public partial class TypeDifferential : ObservableObject
{
    public enum Types
    {
        Differential, PseudoDifferential
    }
    public Types Type;
    [ObservableProperty]
    string name;
    private TypeDifferential(Types type, string name)
    {
        Type = type;        
        Name = name;
    }

    public static TypeDifferential Differential = new TypeDifferential(Types.Differential, "Дифференциальный");
    public static TypeDifferential PseudoDifferential = new TypeDifferential(Types.PseudoDifferential, "Псевдодифференциальный");
}
