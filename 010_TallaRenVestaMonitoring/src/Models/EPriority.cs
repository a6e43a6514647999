namespace TallaRen.Vesta.Monitoring.Models
{
    /// <summary>
    /// Members take implicit values 0 (White) to 10 (DarkViolet), so reordering renumbers them.
    /// </summary>
    public enum EPriority
    {
        White,

        Gray,

        Green,

        LightBlue,

        Blue,

        Yellow,

        Brown,

        Orange,

        Red,

        Violet,

        DarkViolet,
    }
}
