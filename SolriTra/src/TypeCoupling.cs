/*
 * Defines the two input coupling modes, AC and DC, as fixed instances. The private constructor
 * limits instances to these two.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Text.Json.Serialization;

namespace SolriTra;

public partial class TypeCoupling : ObservableObject
{
    public enum Types
    {
        AC, DC
    }
    public Types Type;
    [ObservableProperty]
    string name;
    private TypeCoupling(Types type, string name)
    { 
        Type = type;
        Name = name;
    }

    public static TypeCoupling AC = new TypeCoupling(Types.AC, "AC");
    public static TypeCoupling DC = new TypeCoupling(Types.DC, "DC");
}
