namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Values are implicit from 0, so inserting a member shifts every later value.
    /// </summary>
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
        CollapseAllNodes
    }
}
