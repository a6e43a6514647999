using CommunityToolkit.Mvvm.ComponentModel;

namespace SolriTra;

/// <summary>
/// What the input measures: the voltage itself, or a microphone or vibration sensor behind it.
/// Fixed instances; compare by Type. InputMicrophone/InputVibrationSensor are older spellings.
/// </summary>
public partial class TypeInputMeasure : ObservableObject
{
    public enum Types
    {
        Voltage,
        Microphone,
        VibrationSensor,
        InputMicrophone = Microphone,
        InputVibrationSensor = VibrationSensor,
    }
    public Types Type;
    [ObservableProperty]
    string name;
    private TypeInputMeasure(Types type, string name)
    {
        Type = type;
        Name = name;
    }

    public static TypeInputMeasure Voltage = new TypeInputMeasure(Types.Voltage, "Напряжение");
    public static TypeInputMeasure Microphone = new TypeInputMeasure(Types.Microphone, "Микрофон");
    public static TypeInputMeasure VibrationSensor = new TypeInputMeasure(Types.VibrationSensor, "Датчик вибрации");
}
