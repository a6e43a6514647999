using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.VestaSdk.Messages;
using TallaRen.Vesta.VestaSdk.Elements.State;
using System.Text;
// ReSharper disable MemberCanBeMadeStatic.Global

namespace TallaRen.Vesta.VestaSdk.Elements.Helper;

internal static class PanelHelper
{
    /// <summary>
    /// Size limit checked by GetConfig after each panel is added. Because the check comes after a
    /// panel's requests are appended, a batch can pass it: at 119 bytes, one more panel adds up to
    /// 8 bytes, giving 127.
    /// </summary>
    private const byte MaxPackageLength = 120;

    /// <summary>
    ///     Разбирает ответ от PanelState 
    /// </summary>
    /// <param name="panel">Панель</param>
    /// <param name="mess">Ответ панели</param>
    /// <param name="logger">Логгер</param>
    /// <returns></returns>
    public static List<(EEventType, Event.Event, List<Message>)> ParsePanelEvent(Panel panel,
        List<byte> mess, ILogger logger)
    {
        // Drops the first byte and passes the rest to Split(18). Each piece is read at offsets 2
        // to 17, so every piece needs at least 18 bytes. An empty mess throws from GetRange,
        // because index 1 is beyond the list.
        var incoming = mess.GetRange(1, mess.Count - 1).Split(18);
        // One list serves the whole call, and that same instance is placed in every returned
        // tuple, so each tuple sees the messages collected for all records.
        var messages = new List<Message>();
        var retValue = new List<(EEventType, Event.Event, List<Message>)>();
        // If the panel was already marked NotConnect before this reply, one PanelMessage with 0 is
        // queued ahead of any record.
        if (panel.States is {} && panel.States.Value.HasFlag(EPanelState.NotConnect))
            messages.Add(new PanelMessage(DateTime.Now, panel.Address, 0));
        foreach (var item in incoming)
        {
            // The snapshot is taken before this record changes the panel, so its Old fields hold
            // the values from the previous record or call.
            var evt = CreateEvent(panel);
            var message = item.ToList();
            // Little-endian 16-bit state from bytes 8 and 9. For example, 0x05 and 0x01 give
            // 0x0105.
            var state = (EPanelState)(message[8] | message[9] << 8);
            // Compares one flag of the new state with the panel's stored state. Clearing a set
            // flag queues messageTypeOff, and setting a cleared flag queues messageTypeOn. An
            // unchanged flag, or a null stored state, queues nothing.
            void CheckNewState(EPanelState panelState, ESystemMessageType messageTypeOff, ESystemMessageType messageTypeOn)
            {
                // Produces no transition messages while the serial is still 0 or the stored state
                // contains NotConnect. In practice, the first record after start or after a loss
                // of connection only sets the baseline.
                if (panel.Serial == 0 || panel.States is {} && panel.States.Value.HasFlag(EPanelState.NotConnect)) return;

                if (!state.HasFlag(panelState) &&
                    panel.States is {} &&
                    panel.States.Value.HasFlag(panelState))
                {
                    messages.Add(new SystemMessage(DateTime.Now, panel.Address, messageTypeOff, string.Empty));
                }

                if (state.HasFlag(panelState) &&
                    panel.States is {} &&
                    !panel.States.Value.HasFlag(panelState))
                {
                    messages.Add(new SystemMessage(DateTime.Now, panel.Address, messageTypeOn, string.Empty));
                }
            }

            // All checks must run before the stored state is overwritten below. Otherwise they
            // would compare the new state with itself and never queue anything.
            CheckNewState(EPanelState.ShortCircuitLine1, ESystemMessageType.EvsysL1KzOff, ESystemMessageType.EvsysL1KzOn);
            CheckNewState(EPanelState.ShortCircuitLine2, ESystemMessageType.EvsysL2KzOff, ESystemMessageType.EvsysL2KzOn);
            CheckNewState(EPanelState.BreakLine, ESystemMessageType.EvsysL12BreakOff, ESystemMessageType.EvsysL12BreakOn);
            CheckNewState(EPanelState.LeakeLine, ESystemMessageType.EvsysL12LeakOff, ESystemMessageType.EvsysL12LeakOn);
            CheckNewState(EPanelState.NotConnectRS1, ESystemMessageType.EvsysRS1FailOff, ESystemMessageType.EvsysRS1FailOn);
            CheckNewState(EPanelState.NotConnectRS2, ESystemMessageType.EvsysRS2FailOff, ESystemMessageType.EvsysRS2FailOn);
            // From here on, the flag marks a fault or an ongoing process, so the arguments are
            // swapped. For example, setting LostMainPower queues EvsysPowerMainOff, and clearing
            // Init queues EvsysInitCompleted.
            CheckNewState(EPanelState.LostMainPower, ESystemMessageType.EvsysPowerMainOn, ESystemMessageType.EvsysPowerMainOff);
            CheckNewState(EPanelState.LostReservPower, ESystemMessageType.EvsysPowerAuxOn, ESystemMessageType.EvsysPowerAuxOff);
            CheckNewState(EPanelState.BreakRS, ESystemMessageType.EvsysRS485LoopOk, ESystemMessageType.EvsysRS485LoopBreak);
            CheckNewState(EPanelState.Init, ESystemMessageType.EvsysInitCompleted, ESystemMessageType.EvsysInit);

            panel.States = evt.NewStates = state;


            // 24-bit little-endian serial from bytes 15 to 17. For example, 0x40, 0x42, 0x0F give
            // 0x0F4240 = 1000000. It is written after the checks, so a first record with serial 0
            // still unlocks the checks for the next one.
            evt.Serial = panel.Serial = (uint)(message[15] | message[16] << 8 | message[17] << 16);
            // 32-bit little-endian flags from bytes 10 to 13. They are stored on the panel but not
            // copied to the event.
            panel.Flags = (uint)message[10] | (uint)message[11] << 8 | (uint)message[12] << 16 | (uint)message[13] << 24;
            evt.AlarmCount = panel.AlarmCount = message[2] | message[3] << 8; // alarm count
            evt.DefectCount = panel.DefectCount = message[4] | message[5] << 8; // defect count
            evt.BlockedCount = panel.BlockedCount = message[6] | message[7] << 8; // blocked count
            // Below this serial the panel is marked PanelLoading. Nothing in this method sets the
            // flag back to false.
            if (panel.Serial < 10300000)
            {
                panel.PanelLoading = true;
            }

            logger.Debug(
                $"PanelEvent: panel {evt.Address} State {string.Join(",", evt.NewStates)} AlarmCount {evt.AlarmCount}, DefectCount {evt.DefectCount}, BlockedCount {evt.BlockedCount}, Flags {panel.Flags}");
            // One tuple per record, each with its own event.
            retValue.Add((EEventType.Panel, evt, messages));
        }

        return retValue;
    }

    /// <summary>
    ///     Разбирает команды отправленные панели
    /// </summary>
    /// <param name="panel">Панель</param>
    /// <param name="mess">Ответ панели</param>
    public static (EEventType, Event.Event, List<Message>) ParsePanelCommand(Panel panel, List<byte> mess)
    {
        var messages = new List<Message>();

        // Builds the message text from bytes 2 and 1 as "byte2.byte1", or empty when byte 1 is
        // zero. For example, command 0x08, 5, 2 gives "2.5". Each command therefore needs at least
        // 3 bytes.
        void AddMessage(ESystemMessageType type, IReadOnlyList<byte> enumerable)
        {
            messages.Add(new SystemMessage(DateTime.Now, panel.Address, type, enumerable[1] == 0 ? string.Empty : $"{enumerable[2]}.{enumerable[1]}"));
        }

        // Skips the first byte and cuts the rest with Split(3). The first byte of each piece
        // selects the command type in the switch below.
        var packages = mess.GetRange(1, mess.Count - 1).Split(3).ToList()
            .Select(command => command.ToList());
        foreach (var command in packages)
        {
            // Any code not listed, such as 0x01, 0x02 or anything above 0x10, falls through and
            // adds no message.
            switch (command[0])
            {
                case 0x00:
                    AddMessage(ESystemMessageType.EvsysResetAlarm, command);
                    break;
                case 0x03:
                    AddMessage(ESystemMessageType.EvsysAutoOn, command);
                    break;
                case 0x04:
                    AddMessage(ESystemMessageType.EvsysAutoOff, command);
                    break;
                case 0x05:
                    AddMessage(ESystemMessageType.EvsysStartWithDelay, command);
                    break;
                case 0x06:
                    AddMessage(ESystemMessageType.EvsysStartWithoutDelay, command);
                    break;
                case 0x07:
                    AddMessage(ESystemMessageType.EvsysStop, command);
                    break;
                case 0x08:
                    AddMessage(ESystemMessageType.EvsysBlockZone, command);
                    break;
                case 0x09:
                    AddMessage(ESystemMessageType.EvsysUnblockZone, command);
                    break;
                case 0x0A:
                    AddMessage(ESystemMessageType.EvsysBlockDevice, command);
                    break;
                case 0x0B:
                    AddMessage(ESystemMessageType.EvsysUnblockDevice, command);
                    break;
                case 0x0C:
                    AddMessage(ESystemMessageType.EvsysStopSound, command);
                    break;
                case 0x0D:
                    AddMessage(ESystemMessageType.EvsysStopSmoke, command);
                    break;
                case 0x0E:
                    AddMessage(ESystemMessageType.EvsysResetDevice, command);
                    break;
                case 0x0f:
                    AddMessage(ESystemMessageType.EvsysStartTest, command);
                    break;
                case 0x10:
                    AddMessage(ESystemMessageType.EvsysStopTest, command);
                    break;
            }
        }

        // Returns a plain Event.Event rather than a PanelEvent, and does not change the panel.
        return (EEventType.Panel, new Event.Event(), messages);
    }

    /// <summary>
    ///     Разбирает сообщения от панели
    /// </summary>
    /// <param name="panel">Панель</param>
    /// <param name="messages">Ответ от панели в виде набора байтов</param>
    /// <param name="logger">Логгер</param>
    /// <returns>Возвращает коллекцию событий</returns>
    public static IEnumerable<(EEventType, Event.Event)> ParsePanelMessage(Panel panel, List<byte> messages, ILogger logger)
    {
        var events = new List<(EEventType, Event.Event)>();
        // Produces one event for the whole byte list, however many codes it holds. An empty list
        // returns the unchanged snapshot.
        var @event = CreateEvent(panel);
        @event.Serial = panel.Serial;
        events.Add((EEventType.Panel, @event));
        // Each byte is a separate code applied in order, so a later code wins. For example, 0x01
        // followed by 0x02 leaves IsLossMainPower false. Bytes not in the switch are ignored.
        foreach (var message in messages)
        {
            switch (message)
            {
                case 0x01:
                    panel.IsLossMainPower = @event.IsLossMainPowerNew = true;
                    break;
                case 0x02:
                    panel.IsLossMainPower = @event.IsLossMainPowerNew = false;
                    break;
                case 0x03:
                    panel.IsLossReservePower = @event.IsLossReservePowerNew = true;
                    break;
                case 0x04:
                    panel.IsLossReservePower = @event.IsLossReservePowerNew = false;
                    break;
                case 0x05:
                    panel.IsAccessLevel2 = @event.IsAccessLevel2New = true;
                    break;
                case 0x06:
                    panel.IsAccessLevel2 = @event.IsAccessLevel2New = false;
                    break;
                case 0x07:
                    panel.IsWriteConfig = @event.IsWriteConfigNew = true;
                    break;
                case 0x08:
                    panel.IsWriteConfig = @event.IsWriteConfigNew = false;
                    break;
                case 0x09:
                    // There is no code here that clears this flag, and the event keeps it as a
                    // single value rather than an Old/New pair.
                    panel.IsConfigHasError = @event.IsConfigHasError = true;
                    break;
                case 0x0F:
                    panel.IsLossConnectRS1 = @event.IsLossConnectRS1New = true;
                    break;
                case 0x10:
                    panel.IsLossConnectRS1 = @event.IsLossConnectRS1New = false;
                    break;
                case 0x11:
                    panel.IsLossConnectRS2 = @event.IsLossConnectRS2New = true;
                    break;
                case 0x12:
                    panel.IsLossConnectRS2 = @event.IsLossConnectRS2New = false;
                    break;
            }
        }

        // PowerOnNew is logged, but this method never changes it, so it always shows the panel's
        // stored value.
        logger.Debug(
            $"PanelMessage: panel {@event.Address} IsLossMainPower {@event.IsLossMainPowerNew} IsLossReservePower {@event.IsLossReservePowerNew} IsAccessLevel2 {@event.IsAccessLevel2New} IsWriteConfig {@event.IsWriteConfigNew} IsConfigHasError {@event.IsConfigHasError} IsLossConnectRS1 {@event.IsLossConnectRS1New} IsLossConnectRS2 {@event.IsLossConnectRS2New} PowerOn {@event.PowerOnNew}");
        return events;
    }

    /// <summary>
    /// Reads two little-endian 16-bit counters from bytes 4–5 and 6–7. The message needs at least 8
    /// bytes. For example, bytes 4 to 7 of 0x10, 0x00, 0x12, 0x00 give (16, 18).
    /// </summary>
    public static (int, int) GetEventInfo(IReadOnlyList<byte> message)
    {
        var lastEvent = message[4] | message[5] << 8;
        var currentEvent = message[6] | message[7] << 8;
        return (lastEvent, currentEvent);
    }

    public static (IEnumerable<(EMessageType, Message)>, bool) ParseMessages(List<byte> messages, int lastReadEvent,
        int lastRequestEvent, int maxEventCount, ILogger logger)
    {
        // Drops a three-byte header and cuts the rest into records with Split(16). Each record is
        // read at offsets 4 and 6 and by GetDateTime.
        var list = messages.GetRange(3, messages.Count - 3).Split(16).ToList();
        var paneMessages = new List<(EMessageType, Message)>();
        var isOk = true;
        var reachedLastRead = false;
        list.ForEach(item =>
        {
            var message = item.ToList();
            var dateTime = message.GetDateTime();
            // Only the low 6 bits of byte 4 select the type. For example, 0xC5 and 0x05 map to the
            // same type.
            var type = (EMessageType)(message[4] & 0x3F); // 6 бит тип
            var id = message[6]; // идентификатор
            // Types with no dedicated message class still produce a base Message, so they count as
            // recognised. Only values outside the listed types become None.
            var retValue = type switch
            {
                EMessageType.EvSystemChange => (EMessageType.EvSystemChange,
                    new SystemMessage(dateTime, id, message) as Message),
                EMessageType.EvDeviceChange => (EMessageType.EvDeviceChange,
                    new DeviceMessage(dateTime, id, message) as Message),
                EMessageType.EvLineChange => (EMessageType.EvLineChange, new Message(dateTime, id)),
                EMessageType.EvPn3232Change => (EMessageType.EvPn3232Change, new Message(dateTime, id)),
                EMessageType.EvIbutton => (EMessageType.EvIbutton, new Message(dateTime, id)),
                EMessageType.EvZoneChange => (EMessageType.EvZoneChange, new ZoneMessage(dateTime, id, message)),
                EMessageType.EvDefenceChange => (EMessageType.EvDefenceChange, new Message(dateTime, id)),
                EMessageType.EvAnalogChange => (EMessageType.EvAnalogChange, new Message(dateTime, id)),
                EMessageType.EvPanelChange => (EMessageType.EvPanelChange, new PanelMessage(dateTime, id, message)),
                EMessageType.EvDevcfgChange => (EMessageType.EvDevcfgChange, new Message(dateTime, id)),
                _ => (EMessageType.None, new Message(dateTime, id)),
            };
            if (retValue.Item1 != EMessageType.None)
            {
                if (reachedLastRead) return;
                // The index moves back one step for every recognised record and wraps from 0 to
                // maxEventCount itself. With lastRequestEvent 1, maxEventCount 500 and
                // lastReadEvent 499, the records get 0 and 500 and are kept, and the third gets
                // 499 and stops the run.
                lastRequestEvent = (lastRequestEvent - 1) < 0 ? maxEventCount : lastRequestEvent - 1;
                // Once the index reaches the last read event, that record and every later one that
                // reaches this line are dropped. The return only leaves the current lambda, so a
                // flag keeps later records from being added.
                if (lastReadEvent == lastRequestEvent)
                {
                    reachedLastRead = true;
                    return;
                }
                paneMessages.Add((retValue.Item1, retValue.Item2));
                logger.Info($"Event: {lastRequestEvent} {paneMessages.Last().Item2.DateTime}, {paneMessages.Last().Item2}");
            }
            else
            {
                // An unrecognised record clears isOk but neither stops the loop nor moves the
                // index. This also happens after the last read event has been reached.
                isOk = false;
            }
        });
        return (paneMessages, isOk);
    }

    /// <summary>
    ///     Разбирает сообщения от панели с её конфигурацией
    /// </summary>
    /// <param name="panel">Панель</param>
    /// <param name="message">Ответ панели</param>
    /// <param name="logger">Логгер</param>
    /// <returns>Коллекцию событий</returns>
    public static IEnumerable<(EEventType, Event.Event)> ParsePanelConfig(Panel panel, IReadOnlyList<byte> message, ILogger logger)
    {
        var list = new List<(EEventType, Event.Event)>();
        var type = message[1]; // тип сообщения: 0 - пришли данные о конфигурации ШС, 1 - пришли данные о конфигурации
        // Other type values fall through, return an empty list and leave both loaded flags
        // unchanged.
        switch (type)
        {
            case 0x00:
                // Every pair (i, j), with i below message.Count - 3 and j from 0 to 7, goes to
                // DeviceHelper.IsDeviceExits, which decides from the message whether that device
                // exists. A message of three bytes or fewer yields no devices but still marks
                // devices loaded.
                for (var i = 0; i < message.Count - 3; i++)
                {
                    for (var j = 0; j < 8; j++)
                    {
                        if (DeviceHelper.IsDeviceExits(panel, message, i, j))
                        {
                            list.Add(DeviceHelper.AddDevice(panel, i, j));
                        }
                    }
                }

                // After this flag is set, GetConfig stops asking this panel for device data.
                panel.DeviceLoaded = true;
                logger.Debug($"Device config panel {panel.Address}");
                break;
            case 0x01:
                // Same scan as for devices, but through ZoneHelper. It ends by marking zones
                // loaded, which stops GetConfig asking this panel for zones.
                for (var i = 0; i < message.Count - 3; i++)
                {
                    for (var j = 0; j < 8; j++)
                    {
                        if (ZoneHelper.IsZoneExits(panel, message, i, j))
                        {
                            list.Add(ZoneHelper.AddZone(panel, i, j));
                        }
                    }
                }

                panel.ZoneLoaded = true;
                logger.Debug($"Zone config panel {panel.Address}");
                break;
        }

        return list;
    }

    /// <summary>
    ///     Создает запрос на получения конфигурации контроллера
    /// </summary>
    /// <param name="panels">Панели</param>
    /// <param name="address">Адрес конфигуратора системы</param>
    /// <param name="serialCommander">Коммандер</param>
    /// <param name="eventByte">Идентификатор текущего события</param>
    /// <param name="waitResponse">Флаг ожидания ответа</param>
    /// <param name="needRequestCount"> Кол-во запросов</param>
    /// <param name="mainAddress"> Главный адрес</param>
    public static void GetConfig(List<Panel> panels, byte address, ICommander serialCommander,
        ref byte eventByte, ref bool waitResponse, ref int needRequestCount, byte mainAddress)
    {
        var message = new List<byte>();
        // Starts from the first panel on every call. Panels that have both device and zone data
        // add nothing, and panels beyond a full batch wait for a later call.
        var position = 0;
        var requestCount = 0;
        // Being a do-while loop, it reads panels[0] before any check, so an empty panel list
        // throws ArgumentOutOfRangeException.
        do
        {
            if (!panels[position].DeviceLoaded)
            {
                // Each request is four bytes with the panel address third. The final 0x00 here and
                // 0x01 below match the device and zone cases that ParsePanelConfig reads from byte
                // 1.
                message.AddRange(new List<byte>
                {
                    0x04,
                    0x14, panels[position].Address, 0x00
                });
                panels[position].WaitResponse = true;
            }

            if (!panels[position].ZoneLoaded)
            {
                message.AddRange(new List<byte>
                {
                    0x04,
                    0x14, panels[position].Address, 0x01
                });
                panels[position].WaitResponse = true;
            }

            // Counts panels rather than requests. With three panels needing both kinds, none, and
            // zones only, the message is 12 bytes and requestCount is 2.
            if (!panels[position].DeviceLoaded || !panels[position].ZoneLoaded)
            {
                requestCount++;
            }

            position++;
        } while (message.Count < MaxPackageLength && position < panels.Count);

        // eventByte is passed by reference, so any change the helper makes reaches the caller.
        var bytes = CommandHelper.SendMessageNoLenCommand(message, address, ref eventByte, mainAddress);
        var expectedResponse = CommandHelper.PackageResponse(address);
        var response = serialCommander.SendAndReceive(bytes);
        // On a mismatch, the exception leaves waitResponse and needRequestCount unchanged,
        // although WaitResponse has already been set on the panels in this batch.
        if (!response.SequenceEqual(expectedResponse))
        {
            throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }

        // Only a matching reply gets here. The caller then waits for requestCount further replies,
        // one per panel in the batch.
        waitResponse = true;
        needRequestCount = requestCount;
    }

    /// <summary>
    ///     Создает запрос состояния, название, тип, описание устройства
    /// </summary>
    /// <param name="devices">Устройства</param>
    /// <param name="address">Адрес конфигуратора системы</param>
    /// <param name="panels">Список панелей на объекте</param>
    /// <param name="serialCommander">Коммандер</param>
    /// <param name="eventByte">Идентификатор текущего события</param>
    /// <param name="waitResponse">Флаг ожидания ответа</param>
    /// <param name="needRequestCount"> Кол-во запросов</param>
    /// <param name="mainAddress"> Главный адрес</param>
    public static void GetStatusesDevices(List<Device> devices, byte address, List<Panel> panels, ICommander serialCommander,
        ref byte eventByte, ref bool waitResponse, ref int needRequestCount, byte mainAddress)
    {
        var message = new List<byte>();
        // Payload of two bytes per device: its address, then its panel address. An empty list
        // still sends a package with no payload.
        devices.ForEach(item =>
        {
            message.AddRange(new List<byte>
            {
                item.Address, item.PanelAddress
            });
        });
        var bytes = CommandHelper.SendMessageCommand(ECommand.GetDeviceState, message, address, ref eventByte, mainAddress);

        var expectedResponse = CommandHelper.PackageResponse(address);
        var response = serialCommander.SendAndReceive(bytes, 0x03);
        if (!response.SequenceEqual(expectedResponse))
        {
            throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }

        // Every panel is flagged and counted, whichever panels own the requested devices. For
        // example, five panels give needRequestCount 5 even for a single device.
        panels.ForEach(item => item.WaitResponse = true);
        waitResponse = true;
        needRequestCount = panels.Count;
    }

    /// <summary>
    ///     Создает запрос состояния  зоны
    /// </summary>
    /// <param name="zones">Зоны</param>
    /// <param name="address">Адрес конфигуратора системы</param>
    /// <param name="panels">Список панелей на объекте</param>
    /// <param name="serialCommander">Коммандер</param>
    /// <param name="eventByte">Идентификатор текущего события</param>
    /// <param name="waitResponse">Флаг ожидания ответа</param>
    /// <param name="needRequestCount"> Кол-во запросов</param>
    /// <param name="mainAddress"> Главный адрес</param>
    public static void GetStatusesZones(List<Zone> zones, byte address, List<Panel> panels, ICommander serialCommander,
        ref byte eventByte, ref bool waitResponse, ref int needRequestCount, byte mainAddress)
    {
        var message = new List<byte>();
        // Same two-byte layout per zone as the device request, sent with GetZoneState.
        zones.ForEach(item =>
        {
            message.AddRange(new List<byte>
            {
                item.Address, item.PanelAddress
            });
        });
        var bytes = CommandHelper.SendMessageCommand(ECommand.GetZoneState, message, address, ref eventByte, mainAddress);
        var expectedResponse = CommandHelper.PackageResponse(address);
        var response = serialCommander.SendAndReceive(bytes, 0x03);
        if (!response.SequenceEqual(expectedResponse))
        {
            throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }

        // As with devices, all panels are flagged and counted, regardless of which ones own the
        // zones.
        panels.ForEach(item => item.WaitResponse = true);
        waitResponse = true;
        needRequestCount = panels.Count;
    }

    /// <summary>
    ///     Создает запрос название  устройства
    /// </summary>
    /// <param name="devices">Устройства</param>
    /// <param name="address">Адрес конфигуратора системы</param>
    /// <param name="panel">Панели</param>
    /// <param name="serialCommander">Коммандер</param>
    /// <param name="eventByte">Идентификатор текущего события</param>
    /// <param name="waitResponse">Флаг ожидания ответа</param>
    /// <param name="needRequestCount"> Кол-во запросов</param>
    /// <param name="mainAddress"> Главный адрес</param>
    public static void UpdateNameDevices(List<Device> devices, byte address, Panel panel, ICommander serialCommander,
        ref byte eventByte, ref bool waitResponse, ref int needRequestCount, byte mainAddress)
    {
        var message = new List<byte>();
        devices.ForEach(item =>
        {
            message.AddRange(new List<byte>
            {
                item.Address, item.PanelAddress
            });
        });
        var bytes = CommandHelper.SendMessageCommand(ECommand.GetDeviceText, message, address, ref eventByte, mainAddress);
        var expectedResponse = CommandHelper.PackageResponse(address);
        var response = serialCommander.SendAndReceive(bytes, 0x03);
        if (!response.SequenceEqual(expectedResponse))
        {
            throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }

        // Unlike the state requests, only the one panel passed in is flagged and exactly one reply
        // is expected, so the devices should belong to that panel.
        panel.WaitResponse = true;
        waitResponse = true;
        needRequestCount = 1;
    }

    /// <summary>
    ///     Создает запрос название  зоны
    /// </summary>
    /// <param name="zones">Зоны</param>
    /// <param name="address">Адрес конфигуратора системы</param>
    /// <param name="panel">Панели</param>
    /// <param name="serialCommander">Коммандер</param>
    /// <param name="eventByte">Идентификатор текущего события</param>
    /// <param name="waitResponse">Флаг ожидания ответа</param>
    /// <param name="needRequestCount"> Кол-во запросов</param>
    /// <param name="mainAddress"> Главный адрес</param>
    public static void UpdateNameZones(List<Zone> zones, byte address, Panel panel, ICommander serialCommander,
        ref byte eventByte, ref bool waitResponse, ref int needRequestCount, byte mainAddress)
    {
        var message = new List<byte>();
        zones.ForEach(item =>
        {
            message.AddRange(new List<byte>
            {
                item.Address, item.PanelAddress
            });
        });
        var bytes = CommandHelper.SendMessageCommand(ECommand.GetZoneText, message, address, ref eventByte, mainAddress);
        var expectedResponse = CommandHelper.PackageResponse(address);
        var response = serialCommander.SendAndReceive(bytes, 0x03);
        if (!response.SequenceEqual(expectedResponse))
        {
            throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }

        // Marks only the given panel and expects a single reply, the same pattern as
        // UpdateNameDevices.
        panel.WaitResponse = true;

        waitResponse = true;
        needRequestCount = 1;
    }

    /// <summary>
    ///     Создает запрос типа устройств
    /// </summary>
    /// <param name="devices">Устройства</param>
    /// <param name="address">Адрес конфигуратора системы</param>
    /// <param name="panel">Панели</param>
    /// <param name="serialCommander">Коммандер</param>
    /// <param name="eventByte">Идентификатор текущего события</param>
    /// <param name="waitResponse">Флаг ожидания ответа</param>
    /// <param name="needRequestCount"> Кол-во запросов</param>
    /// <param name="mainAddress"> Главный адрес</param>
    public static void UpdateTypeDevices(List<Device> devices, byte address, Panel panel, ICommander serialCommander,
        ref byte eventByte, ref bool waitResponse, ref int needRequestCount, byte mainAddress)
    {
        var message = new List<byte>();
        devices.ForEach(item =>
        {
            message.AddRange(new List<byte>
            {
                item.Address, item.PanelAddress
            });
        });
        // Same payload and single-reply pattern as UpdateNameDevices, but with GetDeviceType.
        var bytes = CommandHelper.SendMessageCommand(ECommand.GetDeviceType, message, address, ref eventByte, mainAddress);
        var expectedResponse = CommandHelper.PackageResponse(address);
        var response = serialCommander.SendAndReceive(bytes, 0x03);
        if (!response.SequenceEqual(expectedResponse))
        {
            throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }

        panel.WaitResponse = true;
        waitResponse = true;
        needRequestCount = 1;
    }

    /// <summary>
    ///     Разбирает тексты от панели
    /// </summary>
    /// <param name="panels">Панели</param>
    /// <param name="message">Ответ от панели в виде набора байтов</param>
    /// <returns>Коллекцию событий</returns>
    public static IEnumerable<(EEventType, Event.Event)> ParseText(List<Panel> panels, List<byte> message)
    {
        var newEvents = new List<(EEventType, Event.Event)>();
        // Drops the first byte and cuts the rest into 23-byte chunks with LINQ Chunk, where the
        // last chunk may be shorter. In each chunk, byte 0 is the panel address, byte 1 is skipped
        // and the rest is text.
        message.GetRange(1, message.Count - 1).Chunk(23)
            .ToList()
            .ForEach(item =>
            {
            // First throws InvalidOperationException when no panel has the chunk's address, and
            // that stops the parse of the remaining chunks.
            var panel = panels.First(it => it.Address == item[0]);
            // Code page 1251 has to be available through the code-pages encoding provider on .NET
            // Core and later. NUL padding is removed. A 2-byte chunk gives empty text, and a
            // 1-byte chunk makes GetString throw.
            panel.TextForLoaded = Encoding.GetEncoding(1251).GetString(item, 2, item.Length - 2).Replace("\0", string.Empty);
            // Unlike the other parsers, the snapshot is taken after the text is stored, so the
            // event carries the new text.
            var @event = CreateEvent(panel);
            @event.Serial = panel.Serial;
            newEvents.Add((EEventType.Panel, @event));
            });
        return newEvents;
    }

    /// <summary>
    /// Copies the panel's current values into both the Old and New fields, with a null States
    /// becoming 0. Callers then overwrite New fields, and Serial, so comparing Old with New shows
    /// what a reply changed.
    /// </summary>
    public static PanelEvent CreateEvent(Panel panel) =>
        new()
        {
            Address = panel.Address,
            OldStates = panel.States ?? 0,
            NewStates = panel.States ?? 0,
            AlarmCount = panel.AlarmCount,
            DefectCount = panel.DefectCount,
            BlockedCount = panel.BlockedCount,
            IsLossMainPowerOld = panel.IsLossMainPower,
            IsLossMainPowerNew = panel.IsLossMainPower,
            IsLossReservePowerOld = panel.IsLossReservePower,
            IsLossReservePowerNew = panel.IsLossReservePower,
            IsAccessLevel2Old = panel.IsAccessLevel2,
            IsAccessLevel2New = panel.IsAccessLevel2,
            IsWriteConfigOld = panel.IsWriteConfig,
            IsWriteConfigNew = panel.IsWriteConfig,
            IsConfigHasError = panel.IsConfigHasError,
            IsLossConnectRS1Old = panel.IsLossConnectRS1,
            IsLossConnectRS1New = panel.IsLossConnectRS1,
            IsLossConnectRS2Old = panel.IsLossConnectRS2,
            IsLossConnectRS2New = panel.IsLossConnectRS2,
            PowerOnOld = panel.PowerOn,
            PowerOnNew = panel.PowerOn,
            TextForLoaded = panel.TextForLoaded
        };
}
