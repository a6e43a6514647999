/*
 * Event carrying one unsigned 32-bit Flags value and no other data.
 */
namespace TallaRen.Vesta.VestaSdk.Event;

public sealed class FlagEvent : Event
{
    public uint Flags { get; set; }

    #region Constructors

    public FlagEvent() { }

    #endregion
}
