/*
 * Holds the single row of project-wide settings as an EF entity. Scalar fields are generated
 * observable properties, while the nine loading-text lists are plain properties that VestaDb
 * stores as comma-separated integers.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>The project's general settings (one row): password, floors, construction, loading-text layouts.</summary>
public partial class GeneralSetting : Entity
{
    [ObservableProperty] private string passwordConfig = string.Empty;
    [ObservableProperty] private string constructionName = string.Empty;
    [ObservableProperty] private string constructionDescription = string.Empty;
    /// <summary>
    /// Both floor bounds start at 1, so a new project has one floor.
    /// </summary>
    [ObservableProperty] private int minFloor = 1;
    [ObservableProperty] private int maxFloor = 1;
    [ObservableProperty] private bool isBasement;
    [ObservableProperty] private bool isZeroFloor;
    [ObservableProperty] private string additionalFloor1 = string.Empty;
    [ObservableProperty] private string additionalFloor2 = string.Empty;

    /// <summary>
    /// Plain auto-properties, so replacing or editing these lists raises no change notification; EF
    /// still detects edits through the list comparer.
    /// </summary>
    public List<ETextForLoading> TextSettingDetector { get; set; } = [];
    public List<ETextForLoading> TextSettingEntry { get; set; } = [];
    public List<ETextForLoading> TextSettingExit { get; set; } = [];
    public List<ETextForLoading> TextSettingIC { get; set; } = [];
    public List<ETextForLoading> TextSettingPanel { get; set; } = [];
    public List<ETextForLoading> TextSettingPoo { get; set; } = [];
    public List<ETextForLoading> TextSettingPowerSupply { get; set; } = [];
    public List<ETextForLoading> TextSettingSiren { get; set; } = [];
    public List<ETextForLoading> TextSettingStartModule { get; set; } = [];

    /// <summary>
    /// Back-reference to the devices using this setting, excluded from JSON so that serializing the
    /// setting does not pull in the devices.
    /// </summary>
    [JsonIgnore] public List<Device> Devices { get; set; } = [];
}
