/*
 * Defines the two analog input channels as fixed instances, each pairing an enum value with a
 * display name. The private constructor means only AI0 and AI1 exist.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolriTra;

public partial class ChannelInput : ObservableObject
{
    public enum Types
    {
        AI0, AI1
    }
    public Types Type;
    [ObservableProperty]
    string name;
    private ChannelInput(Types type, string name)
    {
        Type = type;
        Name = name;
    }

    public static ChannelInput AI0 = new ChannelInput(Types.AI0, "AI0");
    public static ChannelInput AI1 = new ChannelInput(Types.AI1, "AI1");
}
