namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// The numbers are implicit and follow the declaration order, so new modes belong at the end of
    /// the list; None sits in the middle at 7.
    /// </summary>
    public enum EDeviceMode
    {
        Panel,

        Keyboard,

        Exit, // выход

        Entry, // вход
        Detector,
        Aspiration,
        PowerSupply,
        None,
        EntryExit, // вход/выход
        IC,
        Poo,
    }
}
