using System.Collections;

namespace TallaRen.Vesta.VestaSdk;

/// <summary>
/// Набор полезных функций используемых в классах VestaManager и SerialCommander.
/// </summary>
internal static class Helper
{

    /// <summary>
    /// Расчитывает контрольную сумму.
    /// </summary>
    /// <param name="list">Последовательность из которого требуется получить контрольную сумму</param>
    /// <returns>Возвращает контрольную сумму</returns>
    public static byte GetXor(this IEnumerable<byte> list)
    {
        // Seeded with 0xAA, so an empty input gives 0xAA rather than 0.
        return list.Aggregate((byte)0xAA, (current, t) => (byte)(current ^ t));
    }

    /// <summary>
    /// Проверяет контрольную сумму
    /// </summary>
    /// <param name="message">Сообщение, последний байт которого - контрольная сумма</param>
    /// <returns>true если контрольная сумма правильная, иначе - false</returns>
    public static bool ValidateXor(List<byte> message)
    {
        byte xor = 0xAA;
        for (var i = 0; i < message.Count - 1; i++)
        {
            xor ^= message[i];
        }
        return xor == message[message.Count - 1];
    }


    /// <summary>
    /// Создает серийный номер
    /// </summary>
    /// <param name="serial">Серийный номер</param>
    /// <returns>Список из трех + 1 байт, содержащих серийный номер и его старшие биты</returns>
    /// <example>Если серийный номер равен 0x123456, то будет возвращен следующий список:
    /// 0x56, 0x34, 0x12, 0x00
    /// </example>
    public static IEnumerable<byte> CreateSerial(uint serial)
    {
        // Each of the low three bytes keeps only 7 bits. Bits 7, 15 and 23 move to bits 0-2 of the
        // fourth byte, and bits above 23 are dropped. For example, 0x0080FF gives 0x7F, 0x00,
        // 0x00, 0x03.
        var answer = new List<byte>
        {
            (byte)(serial & 0x7f),
            (byte)((serial >> 8) & 0x7f),
            (byte)((serial >> 16) & 0x7f)
        };
        byte address = 0;
        if ((serial & 0x80) != 0)
        {
            address |= 1;
        }

        if ((serial & 0x8000) != 0)
        {
            address |= 2;
        }

        if ((serial & 0x800000) != 0)
        {
            address |= 4;
        }

        answer.Add(address);
        return answer;
    }

    /// <summary>
    /// Считает номер события, до которого следует продолжить чтение, но не более чем на 7 событий вперед
    /// </summary>
    /// <param name="lastReadEvent">Номер события с которым было закончено чтение последних событий</param>
    /// <param name="lastEvent">Последнее имеющееся событие</param>
    /// <returns>Номер события, до которого следует читать</returns>
    public static int CalcEvent(int lastReadEvent, int lastEvent)
    {
        // Caps each read at 7 events. (10, 20) gives 17, while (10, 15) gives 15.
        return lastReadEvent + 7 <= lastEvent ? lastReadEvent + 7 : lastEvent;
    }

    /// <summary>
    /// Конвертирует битовое поле содержащеее дату в объект DateTime. Используется в классе VestaManager.
    /// </summary>
    /// <param name="answer">4 байта в формате для дата-времени</param>
    /// <returns>Дата-время</returns>
    public static DateTime GetDateTime(this List<byte> answer)
    {
        // Little-endian. From bit 0 upward the fields are seconds (6 bits), minutes (6), hours
        // (5), day (5), month (4) and years since 2000 (6). A high top byte makes the int
        // negative, but every field is masked, so the value still decodes.
        int time = answer[0] + (answer[1] << 8) + (answer[2] << 16) + (answer[3] << 24);
        try
        {
            return new DateTime(((time >> 26) & 0x3f) + 2000, (time >> 22) & 0xf, (time >> 17) & 0x1f, (time >> 12) & 0x1f, (time >> 6) & 0x3f, time & 0x3f);
        }
        catch
        {
            // Fields outside DateTime's ranges, such as month 0, land here and fall back to
            // 2000-01-01.
            return new DateTime(2000, 1, 1);
        }
    }

    public static IEnumerable<byte> GetDateTimeInBytes(DateTime dateTime)
    {
        IEnumerable<bool> GetBitsFromInt(int value, int size)
            => new BitArray([value]).Cast<bool>().Take(size);

        var second = GetBitsFromInt(dateTime.Second, 6);
        var minute = GetBitsFromInt(dateTime.Minute, 6);
        var hour = GetBitsFromInt(dateTime.Hour, 5);
        var day = GetBitsFromInt(dateTime.Day, 5);
        var month = GetBitsFromInt(dateTime.Month, 4);
        // Years before 2000 or after 2063 keep only their low 6 bits, and milliseconds are
        // dropped.
        var year = GetBitsFromInt(dateTime.Year - 2000, 6);

        // The field widths add up to exactly 32 bits, in the same order GetDateTime reads. CopyTo
        // puts bit 0 into the lowest bit of byte 0, which keeps the two methods symmetric.
        var timeBytes = new BitArray(second.Concat(minute).Concat(hour).Concat(day).Concat(month).Concat(year).ToArray());
        var bytes = new byte[4];
        timeBytes.CopyTo(bytes, 0);
        return bytes;
    }
}
