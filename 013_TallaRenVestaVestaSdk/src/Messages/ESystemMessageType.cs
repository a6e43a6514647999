namespace TallaRen.Vesta.VestaSdk.Messages;

/// <summary>
/// System message codes; order fixes each value, so insert only at the end.
/// </summary>
public enum ESystemMessageType
{
    EvsysPowerOn,
    EvsysPowerOff,
    EvsysResetAlarm,
    EvsysStopSound,
    EvsysStopSmoke,
    EvsysPowerMainOff,
    EvsysPowerMainOn,
    EvsysPowerAuxOff,
    EvsysPowerAuxOn,
    EvsysNoAnswer,
    /// <summary>
    /// Keeps position 10 so the members after it keep their values.
    /// </summary>
    NotUsed,
    EvsysAccAlarm,
    EvsysAccBadAll,
    EvsysTimeChange,
    EvsysBatteryLow,
    EvsysBatteryOk,
    EvsysRS485LoopBreak,
    EvsysRS485LoopOk,
    EvsysL1KzOn,
    EvsysL1KzOff,
    EvsysL2KzOn,
    EvsysL2KzOff,
    EvsysL12BreakOn,
    EvsysL12BreakOff,
    EvsysL12LeakOn,
    EvsysL12LeakOff,
    EvsysRS1FailOn,
    EvsysRS1FailOff,
    EvsysRS2FailOn,
    EvsysRS2FailOff,
    EvsysCfgModeOn,
    EvsysReinit,
    EvsysCfgError,
    EvsysEraseCfg,
    EvsysAutoOn,
    EvsysAutoOff,
    EvsysStartWithDelay,
    EvsysStartWithoutDelay,
    EvsysStop,
    EvsysBlockZone,
    EvsysUnblockZone,
    EvsysBlockDevice,
    EvsysUnblockDevice,
    /// <summary>
    /// Jumps to 264; the four members after it are 265 to 268.
    /// </summary>
    EvsysResetDevice = 256 + 8,
    EvsysStartTest,
    EvsysStopTest,
    EvsysInit,
    EvsysInitCompleted,
}
