/*
 * Turns raw zone replies from a panel into ZoneEvents and adds any zone address not yet in
 * panel.Zones. ParseZoneState reads state records and builds ZoneMessages for real changes.
 * ParseText loads zone names, and IsZoneExits with AddZone register zones from a presence bitmap.
 * Each method changes the passed Panel's zones directly.
 */
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.VestaSdk.Messages;
using System.Text;

namespace TallaRen.Vesta.VestaSdk.Elements.Helper;
internal static class ZoneHelper
{
    public static List<(EEventType type, Event.Event e, List<Message> messages)> ParseZoneState(
        Panel panel,
        List<byte> messages,
        ILogger logger)
    {
        // The leading byte is skipped and the rest is cut into 4-byte records: zone address, panel
        // address (stored only on new zones), status byte and parameter.
        var zonesBytes = DeviceHelper.Split(messages.GetRange(1, messages.Count - 1), 4);
        var newEvents = new List<(EEventType, Event.Event, List<Message>)>();
        foreach (var zoneBytes in zonesBytes)
        {
            var messageData = zoneBytes.ToList();
            var zone = panel.Zones.FirstOrDefault(it => it.Address == messageData[0]);
            if (zone == null)
            {
                zone = new Zone { Address = messageData[0], PanelAddress = messageData[1] };
                panel.Zones.Add(zone);
            }

            // Initializers run in order, so OldState and OldDefectState are read before the
            // assignments after them overwrite the zone. The low 5 bits of the status byte hold
            // the state and bit 7 the defect flag: 0x84 gives 4 (Alarm) with defect set, and 0x15
            // gives 21, which is undefined, so UnknownState.
            var evt = new ZoneEvent()
            {
                PanelAddress = panel.Address,
                ZoneAddress = zone.Address,
                OldState = zone.State,
                NewState = zone.State =
                    Enum.IsDefined(typeof(EZoneState), (messageData[2] & 0x1F)) ? (EZoneState)(messageData[2] & 0x1F) : EZoneState.UnknownState,
                Parameter = zone.Parameter = messageData[3],
                OldDefectState = zone.IsDefect,
                IsDefect = zone.IsDefect = (messageData[2] & 0x80) != 0,
                TextForLoaded = zone.TextForLoaded,
            };
            logger.Info($"ZoneEvent: zone {evt.PanelAddress}.{evt.ZoneAddress} oldState {evt.OldState}, newState {evt.NewState}");

            // Every record yields an event, but a ZoneMessage is added only if the zone had a
            // prior state and its state or defect flag changed; a zone's first report has a null
            // OldState and adds none.
            newEvents.Add((EEventType.Zone, evt,
                evt.OldState == null || (evt.OldState == evt.NewState && evt.OldDefectState == evt.IsDefect)
                    ? new List<Message>()
                    : new List<Message> { new ZoneMessage(DateTime.Now, panel.Address, zone.Address, zone.State!.Value, zone.IsDefect) }));
        }

        return newEvents;
    }

    public static bool IsZoneExits(Panel panel, IReadOnlyList<byte> message, int index, int bitCount)
    {
        // Bytes from index 3 on are a bitmap of 8 zones per byte: bit b of byte i is zone 8*i+b+1,
        // so i=1, b=2 is zone 11. Returns true only for a set bit whose zone is not yet in the
        // list.
        return (message[3 + index] & (1 << bitCount)) != 0 && panel.Zones.Find(item => item.Address == (byte)(8 * index + bitCount + 1)) == null;
    }

    public static (EEventType type, Event.Event e) AddZone(Panel panel, int index, int bitCount)
    {
        var zone = new Zone
        {
            Address = (byte)(8 * index + bitCount + 1),
            PanelAddress = panel.Address,
        };
        // There is no duplicate check here; IsZoneExits computes the same address, so checking it
        // first keeps addresses unique.
        panel.Zones.Add(zone);
        return (EEventType.Zone, new ZoneEvent { PanelAddress = panel.Address, ZoneAddress = zone.Address });
    }

    public static IEnumerable<(EEventType type, Event.Event evt)> ParseText(
        Panel panel,
        List<byte> message)
    {
        var newEvents = new List<(EEventType type, Event.Event evt)>();
        // After the leading byte, each 23-byte record holds the zone address, one byte that is not
        // read, and 21 bytes of text.
        message.GetRange(1, message.Count - 1).Chunk(23).ToList().ForEach(item =>
        {
            var zone = panel.Zones.FirstOrDefault(it => it.Address == item[0]);
            if (zone == null)
            {
                zone = new Zone { Address = item[0], PanelAddress = panel.Address };
                panel.Zones.Add(zone);
            }

            // The text uses code page 1251, and its NUL padding is removed.
            zone.TextForLoaded = Encoding.GetEncoding(1251)
                .GetString(item, 2, item.Length - 2).Replace("\0", string.Empty);

            var evt = new ZoneEvent
            {
                PanelAddress = panel.Address,
                ZoneAddress = zone.Address,
                OldState = zone.State,
                NewState = zone.State,
                Parameter = zone.Parameter,
                IsDefect = zone.IsDefect,
                TextForLoaded = zone.TextForLoaded,
            };
            newEvents.Add((EEventType.Zone, evt));
        });
        return newEvents;
    }
}
