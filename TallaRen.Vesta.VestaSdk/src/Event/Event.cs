/*
 * Empty base type for the event classes; it adds no data of its own.
 */
using Newtonsoft.Json;

namespace TallaRen.Vesta.VestaSdk.Event;

[JsonObject]
public class Event
{
    #region Constructors

    public Event() { }

    #endregion
}
