using CommunityToolkit.Mvvm.ComponentModel;

namespace SolriTra;

/// <summary>
/// Waveform of the DAC output. Fixed instances; compare by Type.
/// </summary>
public partial class TypeSignal : ObservableObject
{
    public enum Types
    {
        Sin, Square
    }
    public Types Type;
    [ObservableProperty]
    string name;
    private TypeSignal(Types type, string name)
    {
        Type = type;
        Name = name;
    }

    public static TypeSignal Sin = new TypeSignal(Types.Sin, "Синус");
    public static TypeSignal Square = new TypeSignal(Types.Square, "Меандр");
}
