using TallaRen.Vesta.VestaSdk.Elements;

namespace TallaRen.Vesta.VestaSdk;

/// <summary>
/// Набор методов для получения команд устройству.
/// </summary>
internal static class CommandHelper
{
    /// <summary>
    /// Возвращает команду для сброса устройства.
    /// </summary>
    /// <remarks>Устройство должно храниться в режиме присутствия</remarks>
    /// <returns>Команда для сброса</returns>
    public static List<byte> ResetCommand
    {
        get
        {
            return new List<byte>(5) { 128, 1, 0, 0, 0 };
        }
    }

    /// <summary>
    /// Возвращает команду для запроса серийного номера.
    /// </summary>
    /// <remarks>Устройство должно храниться в режиме присутствия</remarks>
    /// <returns>Команда для запроса серийного номера</returns>
    public static List<byte> GetSerialCommand
    {
        get
        {
            return new List<byte>(5) { 128, 0, 0, 0, 0 };
        }
    }

    /// <summary>
    /// Возвращает команду для назначения нового адреса устройства теми что он к считывателю.
    /// </summary>
    /// <param name="serial">11 битный серийный номер устройства</param>
    /// <param name="address">Новый адрес, который следует установить</param>
    /// <returns>Команда для назначения нового адреса</returns>
    public static List<byte> SetAddressCommand(uint serial, byte address)
    {
        // The result is 7 bytes: 128, the four serial bytes from CreateSerial, 0, then the
        // address.
        var answer = new List<byte> { 128 };
        answer.AddRange(Helper.CreateSerial(serial));
        // Index 4 is the high-bit byte from CreateSerial, which only uses bits 0-2. Adding 8 sets
        // bit 3 without touching them. For serial 0x123456 the result is 128, 0x56, 0x34, 0x12,
        // 0x08, 0, address.
        answer[4] += 8;
        answer.Add(0);
        answer.Add(address);
        return answer;
    }

    /// <summary>
    /// Возвращает команду для запроса версии и типа устройства тех что он к считывателю.
    /// </summary>
    /// <param name="serial">11 битный серийный номер устройства</param>
    /// <returns>Команда для запроса версии и типа устройства</returns>
    public static List<byte> GetTypeVersionCommand(uint serial)
    {
        var answer = new List<byte> { 128 };
        answer.AddRange(Helper.CreateSerial(serial));
        // 120 is 0x78, which sets bits 3-6 above the serial's high bits 0-2. The sum is at most
        // 127, so the byte cannot overflow.
        answer[4] += 120;
        return answer;
    }

    /// <summary>
    /// Возвращает команду для запроса адреса устройства.
    /// </summary>
    /// <param name="serial">11 битный серийный номер устройства</param>
    /// <returns>Команда для поиска адреса</returns>
    public static List<byte> GetAddressCommand(uint serial)
    {
        var answer = new List<byte> { 128 };
        answer.AddRange(Helper.CreateSerial(serial));
        // 24 is 0x18, which sets bits 3 and 4 and leaves the serial's high bits 0-2 as they are.
        answer[4] += 24;
        return answer;
    }

    #region Устройства VSI

    /// <summary>
    /// Возвращает команду отправке сообщение для слейв устройства.
    /// </summary>
    /// <param name="command">Команда которая выполняется мастером</param>
    /// <param name="message">Передаваемые данные</param>
    /// <param name="address">Адрес устройства</param>
    /// <param name="eventByte">Событие команды (может меняться при чтении)</param>
    /// <param name="mainAddress">Мастер адрес (^128)</param>
    /// <returns>Команда отправки данных</returns>
    public static List<byte> SendMessageCommand(ECommand command, List<byte> message, byte address, ref byte eventByte, byte mainAddress)
    {
        // The length byte counts the message plus 2. It wraps when the message has more than 253
        // bytes. 128 + address wraps when the address is above 127.
        var answer = new List<byte> { (byte)(128 + address), 1, mainAddress, eventByte, 0,
            (byte)(message.Count + 2), (byte)command };
        answer.AddRange(message);
        // The checksum covers every byte before it, header included, so it must be appended last.
        answer.Add(Helper.GetXor(answer));
        // The caller's counter moves on only after its current value has been sent. It wraps from
        // 255 to 0.
        eventByte++;
        return answer;
    }


    public static List<byte> SendMessageNoLenCommand(IEnumerable<byte> message, byte address, ref byte eventByte, byte mainAddress)
    {
        var answer = new List<byte> { (byte)(128 + address), 1, mainAddress, eventByte, 0 };
        answer.AddRange(message);
        answer.Add(Helper.GetXor(answer));
        eventByte++;
        return answer;
    }

    /// <summary>
    /// Возвращает команду отправке сообщение для слейв устройства.
    /// </summary>
    /// <param name="address">Адрес устройства</param>
    /// <returns>Команда получения события от конкретного устройства</returns>
    public static List<byte> GetEventCommand(byte address)
    {
        var answer = new List<byte> { (byte)(128 + address), 6 };
        answer.Add(Helper.GetXor(answer));
        return answer;
    }

    /// <summary>
    /// Проверить есть ли события для конкретного устройства
    /// </summary>
    /// <param name="serialCommander">Объект для обмена данными с устройством</param>
    /// <param name="address">Адрес конкретного устройства</param>
    /// <returns>true если есть события, иначе - false</returns>
    public static bool IfChanges(ICommander serialCommander, byte address)
    {
        // The fourth byte is the checksum of the first three.
        var command = new List<byte> { (byte)(128 + address), 2, 5 };
        command.Add(Helper.GetXor(command));
        var answer = serialCommander.SendAndReceive(command, 4);
        // A null reply or one that is not exactly 4 bytes counts as no events. Otherwise bit 1 of
        // the third byte is the event flag.
        return answer?.Count == 4 && ((answer[2] & 0x2) != 0);
    }

    public static IEnumerable<byte> PackageResponse(byte address)
    {
        var command = new List<byte> { (byte)(128 + address), 8 };
        command.Add(Helper.GetXor(command));
        return command;
    }

    #endregion
}
