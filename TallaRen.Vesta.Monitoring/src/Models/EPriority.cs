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

        // The thresholds Event (event log) sorts by: alarm from orange up, defect from yellow up
        // and the grey of a lost link.
        Attention = Orange,
        Search = Yellow,
        ThirdService = Gray,

        // The names ModbusMonitoring ranks its register states by, one per colour.
        Technological = White,
        Common = Gray,
        Low = Green,
        Medium = LightBlue,
        High = Blue,
        Important = Yellow,
        Misfunction = Brown,
        Major = Orange,
        Critical = Red,
        Shutdown = Violet,
        End = DarkViolet,
    }
}
