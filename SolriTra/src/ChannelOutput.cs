/*
 * Defines the two analog output channels as fixed instances, each pairing an enum value with a
 * display name. The private constructor means only AO0 and AO1 exist.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SolriTra;

public partial class ChannelOutput : ObservableObject
{
    public enum Types
    {
        AO0, AO1
    }
    public Types Type;
    [ObservableProperty]
    string name;
    private ChannelOutput(Types type, string name)
    {
        Type = type;
        Name = name;
    }

    public static ChannelOutput AO0 = new ChannelOutput(Types.AO0, "AO0");
    public static ChannelOutput AO1 = new ChannelOutput(Types.AO1, "AO1");
}
