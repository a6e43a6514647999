namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Four directions with fixed values 0 to 3: Down, Up, Left, Right.
/// </summary>
public enum EPassword
{
    Down = 0,
    Up = 1,
    Left = 2,
    Right = 3,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    None = 4
}
