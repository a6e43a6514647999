/*
 * Enumerates command types numbered 0 to 8 in declaration order. All later names are aliases that
 * reuse those numbers.
 */
namespace TallaRen.Vesta.Common.Enums
{
    public enum ECommandType
    {
        Block,
        AutoOff,
        DelayedStart,
        TestExit,
        TestEntry,
        GetTextForLoadedConfiguration,
        CollectDeviceType,
        ExpandAllNodes,
        CollapseAllNodes,

        // The names Monitoring and ModbusMonitoring use for the same values.
        Unblock = Block,
        /// <summary>
        /// Block, Unblock and IsZoneOrDevice are equal values, so a switch cannot list two of them
        /// as separate cases, and comparisons cannot tell them apart.
        /// </summary>
        IsZoneOrDevice = Block,
        Auto = AutoOff,
        IsZone = AutoOff,
        EnableSuspendLaunch = DelayedStart,
        IsLaunchZone = DelayedStart,
        EnableTestExit = TestExit,
        EnableTestEntry = TestEntry,
        PanelGetTextForLoadedConfiguration = GetTextForLoadedConfiguration,
        Connected = CollectDeviceType,
        ConfigClear = ExpandAllNodes,
        SystemOff = CollapseAllNodes
    }
}
