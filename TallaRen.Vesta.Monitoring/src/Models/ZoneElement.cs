/*
 * Models one panel zone by its panel and zone address, turning the state reported for it into
 * display data and deciding which commands are available. Setting State first derives the zone
 * Type, which in turn picks the icon and, when no loaded text exists, the default name. State and
 * IsDefect together recompute StateString and StatusPriority. ElementState, GetPriority and
 * GetStatusString depend only on State and the defect flag. The command methods forward to
 * IPanelSdk with PanelAddress and Address, and each is paired with a Can method that checks the
 * current State or Type.
 */
using System;
using System.Collections.Generic;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI;
using TallaRen.Vesta.Monitoring.Models.Base;
using TallaRen.Vesta.Monitoring.ViewModels;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.VestaSdk.Elements.State;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Monitoring.Service.Interfaces;

namespace TallaRen.Vesta.Monitoring.Models;

internal sealed partial class ZoneElement: VestaElement , IAutoToggle, IReset, IBlockToggle, IStartWithoutDelay, IDelayedStartToggle, IStartFireZone,
    IUpdateName
{
    public ZoneElement(int panelAddress, int address)
    {
        PanelAddress = panelAddress;
        Address = address;
        // Identifiers are built from both addresses: panel 3, zone 7 gives Id "Zone3.7", ParentId
        // "Panel3" and AddressString "3.7".
        Id = $"Zone{PanelAddress}.{Address}";
        ParentId = $"Panel{PanelAddress}";
        AddressString = $"{PanelAddress}.{Address}";
        Svg = Icons.Element.Zone;
        Name = ResManager.FireControlZone;
    }
    
    [ObservableProperty]
    private int panelAddress;

    /// <summary>
    /// A zone reports a single state, so the count is fixed at one.
    /// </summary>
    public override int StateCount { get; set; } = 1;
    
    [ObservableProperty]
    private EZoneState? state;
    
    [ObservableProperty]
    private bool isDefect;

    [ObservableProperty]
    private EZoneType type;

    public override EElementState ElementState
    {
        get
        {
            // A null State and any state not listed here fall to None. The defect flag is then
            // combined in with a bitwise OR rather than replacing the mapped state.
            var result = State switch
            {
                EZoneState.StatusAttention or EZoneState.StatusFire => EElementState.Fire,
                EZoneState.StatusFireWithoutDelay or EZoneState.StatusFireDelayProcess => EElementState.Launch,
                EZoneState.Blocked => EElementState.Disable,
                EZoneState.AutoOffZone or EZoneState.StatusAlarmAutoOff => EElementState.AutoOff,
                EZoneState.DelayCountDown or EZoneState.StatusDelay or EZoneState.StatusAborted or EZoneState.StatusPaused =>
                    EElementState.SuspendLaunch,
                _ => EElementState.None,
            };

            // A defective zone in StatusFire yields Fire | Defect, so both conditions stay
            // visible.
            if (IsDefect)
                result |= EElementState.Defect;

            return result;
        }
    }
    
    public static EPriority GetPriority(EZoneState? state, bool isDefect = false)
    {
        // Null maps to White, but a defined value missing from this list throws
        // ArgumentOutOfRangeException. Any new EZoneState value must be added here, or the change
        // handlers that call this method will throw.
        var result = state switch
        {
            null => EPriority.White,
            EZoneState.NotActive or EZoneState.AutoOnZone or EZoneState.StatusZoneNoBO => EPriority.Green,
            EZoneState.AutoOffZone => EPriority.Blue,
            EZoneState.Blocked => EPriority.LightBlue,
            EZoneState.StatusAttention => EPriority.Orange,
            EZoneState.StatusFire => EPriority.Red,
            EZoneState.DelayCountDown or
                EZoneState.DelayProcess or
                EZoneState.StatusDelay or
                EZoneState.StatusWithoutDelay or
                EZoneState.StatusAborted or
                EZoneState.StatusPaused => EPriority.Yellow,
            EZoneState.StatusAlarmAutoOff or
                EZoneState.DelayPause or 
                EZoneState.StatusFireWithoutDelay or 
                EZoneState.StatusDelayProcess or 
                EZoneState.StatusFireDelayProcess or 
                EZoneState.StatusZoneBO => EPriority.Violet,
            EZoneState.Init or EZoneState.Undefined or EZoneState.NotPolled or EZoneState.StatusUnknown => EPriority.White,
            _ => throw new ArgumentOutOfRangeException(),
        };

        // A defect only ever raises the priority. Results that compare below Yellow are lifted to
        // Yellow, while Yellow and above, such as Red for StatusFire, are kept.
        if (isDefect && result < EPriority.Yellow)
            result = EPriority.Yellow;

        return result;
    }

    private string GetStateString() => GetStatusString(State, IsDefect) ?? "";

    /// <summary>
    /// Unlike GetPriority, this never throws: unlisted states yield an empty string.
    /// </summary>
    public static string GetStatusString(EZoneState? state, bool isDefect = false)
    {
        // Defect text always comes first. The state text is appended after it, and the parts are
        // joined with "; ".
        var stateAndStatus = new List<string>();
        if (isDefect)
        {
            stateAndStatus.Add(ResManager.DefectStateZone);
        }
        
        // The Status…Reset, StartWait and similar states map to empty strings and are dropped. A
        // non-defective zone in such a state therefore gets "". For NotActive, the OK text is
        // suppressed when a defect is present, so only the defect text remains.
        var stateString = state switch
        {
            null => ResManager.UndefinedState,
            EZoneState.StatusAttentionReset => string.Empty,
            EZoneState.StatusCloseValve => string.Empty,
            EZoneState.StatusElementDefect => string.Empty,
            EZoneState.StatusFireReset => string.Empty,
            EZoneState.StatusStartWait => string.Empty,
            EZoneState.StatusStartWaitBO => string.Empty,
            EZoneState.StatusStartWaitDelay => string.Empty,
            EZoneState.StatusStartWaitFire => string.Empty,
            EZoneState.NotActive => isDefect ? string.Empty : ResManager.OkZoneState,
            EZoneState.AutoOffZone => isDefect ? ResManager.AutoOffPanelState : ResManager.AutoOffState,
            EZoneState.AutoOnZone => isDefect ? ResManager.AutoOnPanelState : ResManager.AutoOnState,
            EZoneState.StatusAttention => ResManager.AttenState,
            EZoneState.StatusFire => ResManager.FireState,
            EZoneState.StatusAlarmAutoOff => ResManager.AlarmAutoOffState,
            EZoneState.DelayPause or EZoneState.StatusDelayProcess => ResManager.PauseCountdownState,
            EZoneState.DelayCountDown or EZoneState.StatusDelay => ResManager.DelayCountdownState,
            EZoneState.DelayProcess or EZoneState.StatusWithoutDelay => ResManager.StartFailState,
            EZoneState.StatusFireWithoutDelay or EZoneState.StatusFireDelayProcess => ResManager.StartSuccesState,
            EZoneState.Blocked => ResManager.BlockZoneState,
            EZoneState.Init => ResManager.InitState,
            EZoneState.Undefined => ResManager.UndefinedState,
            EZoneState.NotPolled => ResManager.NotPolledState,
            EZoneState.StatusZoneBO => ResManager.ActivatedState,
            EZoneState.StatusZoneNoBO => ResManager.NoActivatedState,
            EZoneState.StatusAborted or EZoneState.StatusPaused => ResManager.StopStartState,
            EZoneState.StatusUnknown => ResManager.UnknownState,
            _ => string.Empty,
        };
        // Empty state text is skipped so the result never ends with a dangling separator.
        if (!string.IsNullOrEmpty(stateString))
            stateAndStatus.Add(stateString);

        return string.Join("; ", stateAndStatus);
    }
    
    #region IReset
    public void SuspendLaunch(IPanelSdk sdk) => sdk.SuspendLaunchZone(PanelAddress, Address);

    /// <summary>
    /// True only for DelayPause and StatusDelayProcess. IsDelayed reports the same condition.
    /// </summary>
    public bool CanSuspendLaunch() => State is EZoneState.DelayPause or EZoneState.StatusDelayProcess;
    public bool IsDelayed() => CanSuspendLaunch();

    public void DelayedStart(IPanelSdk sdk) => sdk.DelayedStartZone(PanelAddress, Address);

    public bool CanDelayedStart() => Type == EZoneType.Group;

    public void StartWithoutDelay(IPanelSdk sdk) => sdk.StartWithoutDelayZone(PanelAddress, Address);

    public bool CanStartWithoutDelay() => Type == EZoneType.Group;

    public void Unblock(IPanelSdk sdk) => sdk.UnblockZone(PanelAddress, Address);

    /// <summary>
    /// CanUnblock is false for a null State, while CanBlock is true for null because null is not
    /// Blocked.
    /// </summary>
    public bool CanUnblock() => State is EZoneState.Blocked;

    public void Block(IPanelSdk sdk) => sdk.BlockZone(PanelAddress, Address);

    public bool CanBlock() => State is not EZoneState.Blocked;

    public void Reset(IPanelSdk sdk) => sdk.ResetAlarmZone(PanelAddress, Address);

    public void AutoOn(IPanelSdk sdk) => sdk.AutoOnZone(PanelAddress, Address);
    /// <summary>
    /// Automatic-mode switching is offered only for Group zones. AutoOn additionally requires the
    /// zone to be in AutoOffZone, and AutoOff requires any other state.
    /// </summary>
    public bool CanAutoOn() => Type == EZoneType.Group && State is EZoneState.AutoOffZone;

    public void AutoOff(IPanelSdk sdk) => sdk.AutoOffZone(PanelAddress, Address);
    public bool CanAutoOff() => Type == EZoneType.Group && State is not EZoneState.AutoOffZone;
    #endregion
    
    #region IStartFireZone
    /// <summary>
    /// This sends the same SDK call as StartWithoutDelay, but is gated on Ray zones instead of
    /// Group zones.
    /// </summary>
    public void StartFireZone(IPanelSdk sdk) => sdk.StartWithoutDelayZone(PanelAddress, Address);

    public bool CanStartFireZone() => Type == EZoneType.Ray;
    #endregion
    
    #region IUpdateName
    public void UpdateName(IPanelSdk sdk) => sdk.UpdateNameZone(PanelAddress, Address);
    #endregion
    
    #region Generated

    /// <summary>
    /// The generated setter calls this only when State actually changes. By then the field holds
    /// the new value, so GetStateString reads the new state.
    /// </summary>
    partial void OnStateChanged(EZoneState? value)
    {
        // Type is assigned before the strings are recomputed. When it changes, OnTypeChanged runs
        // immediately and updates Svg and Name. For example, moving to StatusZoneBO sets OnOff,
        // the OnOff icon and the ZoneOff name.
        Type = value switch
        {
            EZoneState.AutoOffZone or EZoneState.AutoOnZone or EZoneState.StatusAlarmAutoOff or 
                EZoneState.DelayPause or EZoneState.DelayCountDown or EZoneState.DelayProcess or 
                EZoneState.StatusFireWithoutDelay or EZoneState.StatusDelayProcess or EZoneState.StatusDelay or 
                EZoneState.StatusWithoutDelay or EZoneState.StatusFireDelayProcess or EZoneState.StatusAborted or
                EZoneState.StatusPaused => EZoneType.Group,
            EZoneState.StatusZoneBO or EZoneState.StatusZoneNoBO => EZoneType.OnOff,
            EZoneState.NotActive or EZoneState.StatusAttention or 
                EZoneState.StatusFire => EZoneType.Ray,
            _ => EZoneType.None
        };
        
        StateString = GetStateString();
        // This can throw for a state value that GetPriority does not list.
        StatusPriority = GetPriority(value, IsDefect);
    }

    /// <summary>
    /// The state is unchanged, but the defect flag alters both the text prefix and the priority
    /// floor, so both are rebuilt here.
    /// </summary>
    partial void OnIsDefectChanged(bool value)
    {
        StateString = GetStateString();
        StatusPriority = GetPriority(State, value);
    }

    partial void OnTypeChanged(EZoneType value)
    {
        Svg = value switch
        {
            EZoneType.Group => Icons.Element.Group,
            EZoneType.OnOff => Icons.Element.OnOff,
            _ => Icons.Element.Zone
        };

        // When TextForLoaded holds text, the name is left as it is, and only the icon follows the
        // type. Otherwise the default name for the type replaces whatever Name currently holds.
        if (!string.IsNullOrEmpty(TextForLoaded))
            return;

        Name = value switch
        {
            EZoneType.Group => ResManager.Group,
            EZoneType.OnOff => ResManager.ZoneOff,
            _ => ResManager.FireControlZone
        };
    }

    #endregion
}
