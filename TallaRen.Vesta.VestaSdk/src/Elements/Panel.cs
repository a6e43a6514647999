using TallaRen.Vesta.VestaSdk.Elements.State;
using Newtonsoft.Json;

namespace TallaRen.Vesta.VestaSdk.Elements;

/// <summary>
/// Panel on the RS485 line, with its current state and the devices and zones it owns.
/// </summary>
[JsonObject]
public sealed class Panel
{
    /// <summary>
    /// Адрес панели в сети RS485. Изменяется выставлением перемычек на панели.
    /// </summary>
    public byte Address { get; set; }

    /// <summary>
    /// Серийный номер панели. Изменяется при помощи команды записи config-а.
    /// </summary>
    public uint Serial { get; set; }

    /// <summary>
    /// На следующем опросе эта панель получит новый серийный номер.
    /// </summary>
    public uint? NextSerial { get; set; }

    /// <summary>
    /// Загружены ли типы зон. Значение изменяется только при загрузки панели поллером.
    /// </summary>
    public bool ZoneLoaded { get; set; }

    /// <summary>
    /// Загружены ли устройства. Значение изменяется только при загрузки панели поллером.
    /// </summary>
    public bool DeviceLoaded { get; set; }

    /// <summary>
    /// Ожидание ответа на запрос по каналу RS1.
    /// </summary>
    public bool WaitResponse { get; set; }

    /// <summary>
    /// Ожидание ответа на запрос (GetSet) от панели с адресом [WaitResponseAddress].
    /// </summary>
    public byte WaitResponseAddress { get; set; }

    /// <summary>
    /// Загружена ли панель.
    /// </summary>
    public bool PanelLoading { get; set; }

    /// <summary>
    /// Значение устанавливается при загрузки панели. Версия ППК.
    /// </summary>
    public uint Version { get; internal set; }

    /// <summary>
    /// Формат панели, для ППК, который поддерживает 32 зоны.
    /// </summary>
    public uint Format { get; internal set; }

    /// <summary>
    /// true - панель является ППК, false - панель является БРИЗ.
    /// </summary>
    public bool IsPanel { get; set; }

    /// <summary>
    /// Статусы панели (<see cref="EPanelState"/>).
    /// </summary>
    public EPanelState? States { get; set; }

    /// <summary>
    /// Количество устройств в состоянии "тревога".
    /// </summary>
    public int AlarmCount { get; set; }

    /// <summary>
    /// Количество устройств в состоянии "неисправность".
    /// </summary>
    public int DefectCount { get; set; }

    /// <summary>
    /// Количество устройств в состоянии "блокировка".
    /// </summary>
    public int BlockedCount { get; set; }

    /// <summary>
    /// Потеря напряжения основного питания.
    /// </summary>
    public bool IsLossMainPower { get; set; }

    /// <summary>
    /// Потеря напряжения резервного питания.
    /// </summary>
    public bool IsLossReservePower { get; set; }

    /// <summary>
    /// Доступ 2-го уровня.
    /// </summary>
    public bool IsAccessLevel2 { get; set; }

    /// <summary>
    /// Запись конфигурации.
    /// </summary>
    public bool IsWriteConfig { get; set; }

    /// <summary>
    /// Ошибка конфигурации.
    /// </summary>
    public bool IsConfigHasError { get; set; }

    /// <summary>
    /// Потеря связи по RS1.
    /// </summary>
    public bool IsLossConnectRS1 { get; set; }

    /// <summary>
    /// Потеря связи по RS2.
    /// </summary>
    public bool IsLossConnectRS2 { get; set; }

    /// <summary>
    /// Включение прибора.
    /// </summary>
    public bool PowerOn { get; set; }

    /// <summary>
    /// Дата последнего обновления состояния панели.
    /// </summary>
    public DateTime LastUpdate { get; set; }

    /// <summary>
    /// Derived from Serial, for example Serial 1234 gives "Panel1234". It changes whenever Serial
    /// changes, so it is not a stable key across a serial rewrite. It has no setter, so it is
    /// written to JSON but not read back.
    /// </summary>
    public string ElementId => $"{"Panel"}{Serial}";

    /// <summary>
    /// Размер памяти для хранения записей авторизации пользователей.
    /// </summary>
    public int Memory { get; set; }

    /// <summary>
    /// Тип панели.
    /// </summary>
    public byte Type { get; set; }

    /// <summary>
    /// Флаги - сейсмоустойчивость.
    /// </summary>
    public uint Flags { get; set; }

    /// <summary>
    /// Устройства, принадлежащие к панели.
    /// </summary>
    public List<Device> Devices { get; } = new();

    /// <summary>
    /// Зоны, принадлежащие к панели.
    /// </summary>
    public List<Zone> Zones { get; } = new();

    public string TextForLoaded { get; set; } = string.Empty;

    // поле Data не используется. Должно использоваться только при создании ответа и только вместе с полем PanelLoading.
    public byte[] Data { get; } = new byte[1024];

    /// <summary>
    /// Ключ доступа авторизованного пользователя с уровнем доступа 2.
    /// </summary>
    public string AccessKey { get; set; } = string.Empty;

    #region Constructors

    public Panel() { }

    #endregion
}
