/*
 * Base observable model for a monitored element, holding its display fields as properties that
 * CommunityToolkit source-generates from the private fields below. The generated change hooks for
 * Serial and DeviceType forward to protected virtual methods, so subclasses can react to those
 * changes. Subclasses supply the element state and the state count. A shared static table maps
 * each status priority to a brush.
 */
using Avalonia.Media;
using TallaRen.Vesta.Common.UI.Icons;
using TallaRen.Vesta.VestaSdk.Elements.State;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Monitoring.Models.Base;

internal abstract partial class VestaElement : ObservableObject, Common.UI.Interfaces.ISvgImage
{
    [ObservableProperty] private bool hide;

    [ObservableProperty] private int address;

    [ObservableProperty] private string id = string.Empty;

    [ObservableProperty] private string parentId = string.Empty;

    [ObservableProperty] private string name = string.Empty;

    [ObservableProperty] private string addressString = string.Empty;

    [ObservableProperty] private string stateString = string.Empty;

    [ObservableProperty] private string textForLoaded = string.Empty;

    [ObservableProperty] private EPriority statusPriority;

    [ObservableProperty] private string serial = string.Empty;

    [ObservableProperty] private string turnOnText = string.Empty;

    [ObservableProperty] private EPollerDeviceType deviceType;

    [ObservableProperty] private IImage svg = Element.Module;

    /// <summary>
    /// Svg and TurnOnGlyph start with these default images until a caller or subclass assigns
    /// others.
    /// </summary>
    [ObservableProperty] private IImage turnOnGlyph = Icons.Command.StartTestEntry;
    public abstract EElementState ElementState { get; }
    public abstract int StateCount { get; set; }

    public virtual string GetDeviceTypeText { get; set; } = string.Empty;
    public virtual IImage GetDeviceTypeGlyph { get; set; } = Icons.Command.GetDevicesType;

    /// <summary>
    /// Does nothing unless this instance implements IManyStatus and its IsManyStatus() returns
    /// true; only then is IncStatus() called.
    /// </summary>
    public void RefreshStatus()
    {
        if (this is Interfaces.IManyStatus { } manyStatus && manyStatus.IsManyStatus())
        {
            manyStatus.IncStatus();
        }
    }

    /// <summary>
    /// One brush per listed priority (eleven entries), shared by every instance instead of being
    /// built per element.
    /// </summary>
    public static readonly Dictionary<EPriority, SolidColorBrush> StatusPriorityDic = new()
    {
        [EPriority.White] = new SolidColorBrush(Color.FromRgb(255, 255, 255)),
        [EPriority.Gray] = new SolidColorBrush(Color.FromRgb(120, 120, 120)),
        [EPriority.Green] = new SolidColorBrush(Color.FromRgb(70, 224, 70)),
        [EPriority.LightBlue] = new SolidColorBrush(Color.FromRgb(63, 171, 247)),
        [EPriority.Blue] = new SolidColorBrush(Color.FromRgb(90, 118, 223)),
        [EPriority.Yellow] = new SolidColorBrush(Color.FromRgb(245, 245, 41)),
        [EPriority.Brown] = new SolidColorBrush(Color.FromRgb(184, 146, 17)),
        [EPriority.Orange] = new SolidColorBrush(Color.FromRgb(250, 157, 43)),
        [EPriority.Red] = new SolidColorBrush(Color.FromRgb(244, 58, 61)),
        [EPriority.Violet] = new SolidColorBrush(Color.FromRgb(244, 75, 244)),
        [EPriority.DarkViolet] = new SolidColorBrush(Color.FromRgb(163, 110, 156))
    };

    /// <summary>
    /// Runs after TextForLoaded changes; a non-empty value is copied into Name, while a null or
    /// empty value leaves Name as it was.
    /// </summary>
    partial void OnTextForLoadedChanged(string value)
    {
        if (string.IsNullOrEmpty(value) == false)
        {
            Name = value;
        }
    }

    /// <summary>
    /// Partial hooks cannot be overridden, so this forwards to a virtual method that subclasses can
    /// override.
    /// </summary>
    partial void OnSerialChanged(string value)
    {
        OnSerialChangedVirtual(value);
    }

    partial void OnDeviceTypeChanged(EPollerDeviceType value)
    {
        OnDeviceTypeChangedVirtual(value);
    }

    /// <summary>
    /// Empty by default; subclasses override this to react to a new serial.
    /// </summary>
    protected virtual void OnSerialChangedVirtual(string value)
    {
    }

    protected virtual void OnDeviceTypeChangedVirtual(EPollerDeviceType value)
    {
    }
}
