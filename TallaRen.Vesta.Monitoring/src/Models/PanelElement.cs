/*
 * Models a panel device for monitoring. It holds the panel's flag state, its alarm, defect and
 * blocked counts and a power flag, and turns them into a display priority and a state text. Each
 * observable field's change hook recomputes both StatusPriority and StateString, so they always
 * reflect the latest values. The static helpers map a single EPanelState to text or priority
 * without needing an instance. The command methods forward to an IPanelSdk, and GetVersion also
 * waits for the reply and shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TallaRen.Vesta.Monitoring.Service.Interfaces;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.Common.UI;
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using Avalonia.Media;
using TallaRen.Vesta.Common.Enums.Extension;
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Controls;
using TallaRen.Vesta.Common;
using Avalonia.Threading;
using TallaRen.Vesta.Monitoring.Models.Base;

// ReSharper disable StringLiteralTypo

namespace TallaRen.Vesta.Monitoring.Models;

internal sealed partial class PanelElement : VestaElement, IDisableNotification, ISetTime, IGetVersion, IUpdateName,IGetDeviceType
{
    /// <summary>
    /// The CommunityToolkit source generator turns each of these fields into a property and calls
    /// the matching partial On...Changed hook below whenever the value changes.
    /// </summary>
    [ObservableProperty]
    private EPanelState? state;

    [ObservableProperty]
    private int alarmCount;

    [ObservableProperty]
    private int defectCount;
    
    [ObservableProperty]
    private int blockedCount;

    [ObservableProperty]
    private bool powerOn;


    /// <summary>
    /// Flags that count as a defect; ElementState and the static GetPriority both test against this
    /// list.
    /// </summary>
    private static readonly List<EPanelState> DefectStates = [EPanelState.ShortCircuitLine1, EPanelState.ShortCircuitLine2, EPanelState.BreakLine, EPanelState.LeakeLine, EPanelState.NotConnectRS1, EPanelState.NotConnectRS2, EPanelState.IsLossMainPower, EPanelState.IsLossReservePower, EPanelState.RS485LoopBreak];

    public PanelElement(int address)
    {
        Svg = Icons.Element.Panel;
        Address = address;
        // The Id is built from the address, so address 5 gives "Panel5".
        Id = $"Panel{Address}";
        AddressString = Address.ToString();
    }

    public override EElementState ElementState
    {
        get
        {
            // Reading this getter also updates StateCount; for example, ShortCircuitLine1 together
            // with BreakLine sets it to 2 and reports Defect, while a null state or no defect flag
            // leaves StateCount unchanged.
            if (!State.HasValue || !State.Value.HasAnyFlag(DefectStates)) return EElementState.None;
            StateCount = State.Value.GetFlags().Count(DefectStates.Contains);
            return EElementState.Defect;
        }
    }

    public override int StateCount { get; set; }

    public bool IsCollectType { get; set; }
    
    public bool IsCollectName { get; set; }

    protected override void OnSerialChangedVirtual(string value)
    {
        // The icon is chosen by the band the numeric serial falls into, with the highest threshold
        // tested first.
        Svg = Convert.ToInt32(Serial) >= 10400000
            ? Icons.Element.Poo
            : (Convert.ToInt32(Serial) >= 10300000
                ? Icons.Element.Panel
                : (Convert.ToInt32(Serial) >= 10200000 ? Icons.Element.Keyboard : Icons.Element.IC));

        // A default name is applied only when no text was loaded, so a name taken from loaded data
        // is not overwritten.
        if (string.IsNullOrEmpty(TextForLoaded))
            Name = Convert.ToInt32(Serial) >= 10400000 ? ResManager.POOPollerName : (Convert.ToInt32(Serial) >= 10300000 ? ResManager.Panel : (Convert.ToInt32(Serial) >= 10200000 ? ResManager.Keyboard : ResManager.ICMBNamePoller));
    }

    private EPriority GetPriority()
    {
        // Later checks override earlier ones, so alarms beat defects and defects beat blocked
        // elements; the result then acts as a floor for the state-based priority.
        var result = EPriority.White;
        if (BlockedCount > 0) result = EPriority.LightBlue;
        if (DefectCount > 0) result = EPriority.Yellow;
        if (AlarmCount > 0) result = EPriority.Red;
        
        if (State.HasValue) result = GetPriority(State.Value,result);
        // Powered-on forces Yellow whenever the combined result's enum value is at or below
        // Yellow's.
        if ((int)result <= (int)EPriority.Yellow && PowerOn) return EPriority.Yellow;
        return result;
    }

    private string GetStateString()
    {
        var list = new List<string>();

        // Every set flag except Ok gets its own text, in enum declaration order.
        if (State.HasValue)
            list.AddRange(Enum.GetValues<EPanelState>().Where(item => item != EPanelState.Ok).Where(en => State.Value.HasFlag(en)).Select(en => GetStateString(en)));

        if (AlarmCount > 0) 
            list.Add(string.Format(ResManager.AlarmCountState, AlarmCount));


        if (DefectCount > 0) 
            list.Add(string.Format(ResManager.DefectCountState, DefectCount));

        
        if (BlockedCount > 0) 
            list.Add(string.Format(ResManager.BlockedCountState, BlockedCount));
        

        // The OK text appears only when no state flag and no count produced any text, and it is
        // added before the power text so that PowerOn cannot suppress it.
        if (!list.Any())
            list.Add(ResManager.OkState);

        if (PowerOn)
            list.Add(ResManager.PowerOnState);
        
        return string.Join("; ", list);
    }

    public static string GetStateString(EPanelState state)
    {
        // Any value not listed, including combined flags, throws ArgumentOutOfRangeException.
        return state switch
        {
            EPanelState.Ok => ResManager.OkState,
            EPanelState.Fire => ResManager.FireState,
            EPanelState.Start => ResManager.StartState,
            EPanelState.Stop => ResManager.StopState,
            EPanelState.AutoOff => ResManager.AutoOffPanelState,
            EPanelState.Atten => ResManager.AttenState,
            EPanelState.ShortCircuitLine1 => ResManager.ShortCircuitLine1State,
            EPanelState.ShortCircuitLine2 => ResManager.ShortCircuitLine2State,
            EPanelState.BreakLine => ResManager.BreakLineState,
            EPanelState.LeakeLine => ResManager.LeakeLineState,
            EPanelState.NotConnectRS1 => ResManager.NotConnectRS1State,
            EPanelState.NotConnectRS2 => ResManager.NotConnectRS2State,
            EPanelState.NotConnect => ResManager.NotConnectState,
            EPanelState.IsLossMainPower => ResManager.IsLossMainPowerState,
            EPanelState.IsLossReservePower => ResManager.IsLossReservePowerState,
            EPanelState.RS485LoopBreak => ResManager.RS485LoopBreak,
            EPanelState.Init => ResManager.InitState,

            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }

    public static EPriority GetPriority(EPanelState state, EPriority priority = EPriority.White)
    {
        // Start is checked first and returns Violet regardless of the passed priority.
        if (state.HasFlag(EPanelState.Start)) return EPriority.Violet;

        // Each later branch keeps the passed priority when it compares greater than the branch's
        // level, so the result is the higher of the two by enum order.
        if (state.HasFlag(EPanelState.Fire)) return priority > EPriority.Red ? priority : EPriority.Red;
        if (state.HasFlag(EPanelState.Atten)) return priority > EPriority.Red ? priority : EPriority.Red;
        if (state.HasAnyFlag(DefectStates)) return priority > EPriority.Yellow ? priority : EPriority.Yellow;

        if (state.HasFlag(EPanelState.Stop)) return priority > EPriority.Yellow ? priority : EPriority.Yellow;
        if (state.HasFlag(EPanelState.AutoOff)) return priority > EPriority.Blue ? priority : EPriority.Blue;
        
        // Ok is matched by equality, not by flag, so it applies only when no other flag is set.
        if (state == EPanelState.Ok) return priority > EPriority.Green ? priority : EPriority.Green;

        if (state.HasFlag(EPanelState.NotConnect)) return priority > EPriority.Gray ? priority : EPriority.Gray;

        if (state.HasFlag(EPanelState.Init))
            return priority > EPriority.White ? priority : EPriority.White;

        // A state that matches none of the checks falls back to at least Yellow.
        return priority > EPriority.Yellow ? priority : EPriority.Yellow;
    }

    public void DisableNotification(VestaSdk.IPanelSdk sdk)
    {
        sdk.DisableNotification();
    }

    public void SetTime(VestaSdk.IPanelSdk sdk)
    {
        sdk.SetTime(DateTime.Now);
    }

    public void GetVersion(IPanelSdk sdk, ISplashScreenService splashScreenService)
    {
        // Blocks the calling thread until the SDK answers; the serial is parsed as an int and cast
        // to uint for the request.
        var version = Task
            .Run(() => sdk.GetVersions([(uint)Convert.ToInt32(Serial)]))
            .Result;
        
        // The splash screen is hidden before the dialog, which is shown on the UI thread using the
        // first returned version.
        splashScreenService.HideSplashScreen();

        Dispatcher.UIThread.Invoke(() =>
        {
            return MxMessageBox.Show(null,
                string.Format(ResManager.DeviceVersion, Name, Serial, version.First().version));
        });
    }

    public void UpdateName(VestaSdk.IPanelSdk sdk)
    {
        sdk.UpdateNamePanel(Address);
    }

    public void GetDeviceType(VestaSdk.IPanelSdk sdk)
    {
        sdk.StartCollectDeviceType(Address);
    }

    public override string GetDeviceTypeText => ResManager.GetDevicesTypeSystem;

    public override IImage? GetDeviceTypeGlyph => Icons.Command.GetDevicesTypeSystem;

    /// <summary>
    /// All five change hooks recompute both outputs because priority and text each depend on every
    /// observable field.
    /// </summary>
    partial void OnStateChanged(EPanelState? value)
    {
        StatusPriority = GetPriority();
        StateString = GetStateString();
    }

    partial void OnAlarmCountChanged(int value)
    {
        StatusPriority = GetPriority();
        StateString = GetStateString();
    }

    partial void OnDefectCountChanged(int value)
    {
        StatusPriority = GetPriority();
        StateString = GetStateString();
    }

    partial void OnBlockedCountChanged(int value)
    {
        StatusPriority = GetPriority();
        StateString = GetStateString();
    }

    partial void OnPowerOnChanged(bool value)
    {
        StatusPriority = GetPriority();
        StateString = GetStateString();
    }
}
