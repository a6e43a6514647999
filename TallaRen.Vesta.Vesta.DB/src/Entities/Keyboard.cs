using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Models;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>
/// Keyboard of a keyboard device or panel: holds its keys, LEDs, sections and public LEDs (<see cref="Elements"/>).
/// </summary>
public partial class Keyboard : KeyboardElement
{
    [ObservableProperty] private bool checkConnectRs1;
    [ObservableProperty] private bool checkConnectRs2;
    [ObservableProperty] private DateTime dataVersion;
    [ObservableProperty] private uint format;
    [ObservableProperty] private uint version;
    [ObservableProperty] private string? oldConfig;

    /// <summary>Configuration just built for writing; compared with <see cref="OldConfig"/>.</summary>
    [NotMapped] [JsonIgnore] public string? NewConfig { get; set; }

    public int? DeviceId { get; set; }
    [JsonIgnore] public Device Device { get; set; } = null!;

    [JsonIgnore] public List<KeyboardElement> Elements { get; set; } = [];
    [JsonIgnore] public List<AccessKey> AccessKeys { get; set; } = [];

    [NotMapped] [JsonIgnore] public List<Key> Keys => Elements.OfType<Key>().ToList();
    [NotMapped] [JsonIgnore] public List<Led> Leds => Elements.OfType<Led>().ToList();
    [NotMapped] [JsonIgnore] public List<Section> Sections => Elements.OfType<Section>().ToList();
    [NotMapped] [JsonIgnore] public List<PublicLed> PublicLeds => Elements.OfType<PublicLed>().ToList();

    /// <summary>The key action picker's tree (groups, then the actions under them).</summary>
    [NotMapped] [JsonIgnore] public List<ModeElementNode> KeyModeTypes => KeyModeTree;
    /// <summary>The LED mode picker's tree (groups, then the modes under them).</summary>
    [NotMapped] [JsonIgnore] public List<ModeElementNode> LedModeTypes => LedModeTree;

    private static readonly List<ModeElementNode> KeyModeTree = ModeTypes.Tree<EKeyModeGroup, EKeyAction>();
    private static readonly List<ModeElementNode> LedModeTree = ModeTypes.Tree<ELedModeGroup, ELedMode>();

    [NotMapped] [JsonIgnore] public string ElementId => ElementGuid.ToString();
    [NotMapped] [JsonIgnore] public override string ParentElementId => Device?.ElementGuid.ToString() ?? string.Empty;

    /// <summary>A keyboard needs a name.</summary>
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Name))
            SetError(nameof(Name), TallaRen.Vesta.Common.ResManager.Empty, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
        else
            ClearError(nameof(Name));
    }

    /// <summary>True when the configuration built now equals the one last written to the device.</summary>
    public bool CompareConfig() => OldConfig == NewConfig;

    /// <summary>Puts every key, LED, section and public LED back to its unused state.</summary>
    public void Clear()
    {
        Keys.ForEach(item => item.ClearSetting());
        Leds.ForEach(item => item.ClearSetting());
        Sections.ForEach(item => item.ClearSettings());
        PublicLeds.ForEach(item => item.ClearSettings());
    }

    // Selection moves among elements of the same kind (keys of the same type), in address order; at either end it stays put.
    public T LeftMove<T>(T element) where T : KeyboardElement => Step(element, -1);
    public T RightMove<T>(T element) where T : KeyboardElement => Step(element, 1);
    public T UpMove<T>(T element) where T : KeyboardElement => Step(element, -1);
    public T DownMove<T>(T element) where T : KeyboardElement => Step(element, 1);

    private T Step<T>(T element, int step) where T : KeyboardElement
    {
        var list = Elements.Where(item => item.GetType() == element.GetType() && (item as Key)?.Type == (element as Key)?.Type).OrderBy(item => item.Address).ToList();
        var index = list.IndexOf(element) + step;
        return index >= 0 && index < list.Count ? (T)list[index] : element;
    }

    protected override IEnumerable<string> CompareProperties(KeyboardElement other)
    {
        if (other is not Keyboard keyboard) yield break;
        if (Keys.Count != keyboard.Keys.Count || Leds.Count != keyboard.Leds.Count || Sections.Count != keyboard.Sections.Count)
            yield return nameof(Elements);
    }
}
