/*
 * Defines the LED modes a configuration can choose from, and defines ELedModeGroup. Each original
 * mode carries an AuxDataValue, an ELedModeGroup tag through ElementModeGroup, and Display name
 * and description keys resolved through ResManager. After them comes a block of Configurator names
 * that take fresh numbers and carry no attributes. A last block holds Configurator aliases, each
 * sharing the value of an original mode and copying its three attributes. Code that reads these
 * attributes per member name therefore gets the same label and group for an alias as for its
 * original mode.
 */
using TallaRen.Vesta.Common.Attribute;
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Declaration order is not numeric order: ValveState = 15 comes after AlarmDevice = 7, AutoOnGroup
/// to AutoOnGYOff (16 to 19) come before NotActiveDeviceGreen = 10, and PowerDevice = 14 is last.
/// Values 0 to 19 are each used once. Every mode has AuxDataValue 0.
/// </summary>
public enum ELedMode
{
    /// <summary>
    /// Display carries both Name and Description keys, so each mode needs two ResManager entries.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.General)]
    [Display(Name = nameof(ResManager.StartAnyMode), Description = nameof(ResManager.StartAnyModeDescription), ResourceType = typeof(ResManager))]
    StartAny = 0,

    /// <summary>
    /// FireAny keeps the General tag like the other Any modes. A stored 1 decodes to this member or
    /// to its alias Blast.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.General)]
    [Display(Name = nameof(ResManager.FireAnyMode), Description = nameof(ResManager.FireAnyModeDescription), ResourceType = typeof(ResManager))]
    FireAny = 1,

    /// <summary>
    /// BadAny, value 2, is the mode that RedMoving aliases further down, so the attributes on the
    /// two must stay identical.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.General)]
    [Display(Name = nameof(ResManager.BadAnyMode), Description = nameof(ResManager.BadAnyModeDescription), ResourceType = typeof(ResManager))]
    BadAny = 2,

    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.General)]
    [Display(Name = nameof(ResManager.AutoOffAnyMode), Description = nameof(ResManager.AutoOffAnyModeDescription), ResourceType = typeof(ResManager))]
    AutoOffAny = 3,

    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.General)]
    [Display(Name = nameof(ResManager.StopAnyMode), Description = nameof(ResManager.StopAnyModeDescription), ResourceType = typeof(ResManager))]
    StopAny = 4,

    /// <summary>
    /// OpenedAny = 5 closes the General run 0 to 5. The next value, 6, starts the zone modes.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.General)]
    [Display(Name = nameof(ResManager.OpenedAnyMode), Description = nameof(ResManager.OpenedAnyModeDescription), ResourceType = typeof(ResManager))]
    OpenedAny = 5,

    /// <summary>
    /// ElementModeGroup sets the grouping: 0 to 5 are General, the zone modes are ZoneGroup, and
    /// the device modes are DeviceGroup.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.ZoneGroup)]
    [Display(Name = nameof(ResManager.FireZoneMode), Description = nameof(ResManager.FireZoneModeDescription), ResourceType = typeof(ResManager))]
    FireZone = 6,

    /// <summary>
    /// AlarmDevice, value 7, is the first DeviceGroup mode even though its number falls between
    /// zone modes 6 and 8. The grouping comes from the attribute, not from the number.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.DeviceGroup)]
    [Display(Name = nameof(ResManager.AlarmDeviceMode), Description = nameof(ResManager.AlarmDeviceModeDescription), ResourceType = typeof(ResManager))]
    AlarmDevice = 7,

    /// <summary>
    /// The Description key is ValveStateDescription, which does not follow the ...ModeDescription
    /// pattern of the other entries. It has to match the resource name exactly.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.DeviceGroup)]
    [Display(Name = nameof(ResManager.ValveStateMode), Description = nameof(ResManager.ValveStateDescription), ResourceType = typeof(ResManager))]
    ValveState = 15,

    /// <summary>
    /// StartZone = 8 is the target of the alias Fire, so Fire means 8 here, not FireAny (1) or
    /// FireZone (6).
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.ZoneGroup)]
    [Display(Name = nameof(ResManager.StartZoneMode), Description = nameof(ResManager.StartZoneModeDescription), ResourceType = typeof(ResManager))]
    StartZone = 8,

    /// <summary>
    /// BlockZone = 9 is the last zone value below 10. The remaining zone modes take 16 to 19.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.ZoneGroup)]
    [Display(Name = nameof(ResManager.BlockZoneMode), Description = nameof(ResManager.BlockZoneModeDescription), ResourceType = typeof(ResManager))]
    BlockZone = 9,

    /// <summary>
    /// Four zone modes numbered 16 to 19 are declared ahead of the device modes 10 to 14.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.ZoneGroup)]
    [Display(Name = nameof(ResManager.AutoOnGroupMode), Description = nameof(ResManager.AutoOnGroupModeDescription), ResourceType = typeof(ResManager))]
    AutoOnGroup = 16,

    /// <summary>
    /// AutoOnOff = 17 is what the alias EndedFire stands for, and EndedFire shares its ZoneGroup
    /// tag.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.ZoneGroup)]
    [Display(Name = nameof(ResManager.AutoOnOffMode), Description = nameof(ResManager.AutoOnOffModeDescription), ResourceType = typeof(ResManager))]
    AutoOnOff = 17,

    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.ZoneGroup)]
    [Display(Name = nameof(ResManager.AutoOnGYGroupMode), Description = nameof(ResManager.AutoOnGYGroupModeDescription), ResourceType = typeof(ResManager))]
    AutoOnGYGroup = 18,

    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.ZoneGroup)]
    [Display(Name = nameof(ResManager.AutoOnGYOffMode), Description = nameof(ResManager.AutoOnGYOffModeDescription), ResourceType = typeof(ResManager))]
    AutoOnGYOff = 19,

    /// <summary>
    /// NotActiveDeviceGreen = 10 resumes the device values 10 to 14, after the zone modes 16 to 19
    /// have been declared.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.DeviceGroup)]
    [Display(Name = nameof(ResManager.NotActiveDeviceGreenMode), Description = nameof(ResManager.NotActiveDeviceGreenModeDescription), ResourceType = typeof(ResManager))]
    NotActiveDeviceGreen = 10,

    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.DeviceGroup)]
    [Display(Name = nameof(ResManager.ActiveDeviceMode), Description = nameof(ResManager.ActiveDeviceModeDescription), ResourceType = typeof(ResManager))]
    ActiveDevice = 11,

    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.DeviceGroup)]
    [Display(Name = nameof(ResManager.BlockDeviceMode), Description = nameof(ResManager.BlockDeviceModeDescription), ResourceType = typeof(ResManager))]
    BlockDevice = 12,

    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.DeviceGroup)]
    [Display(Name = nameof(ResManager.BadNetDeviceMode), Description = nameof(ResManager.BadNetDeviceModeDescription), ResourceType = typeof(ResManager))]
    BadNetDevice = 13,

    /// <summary>
    /// PowerDevice = 14. Its alias UnlockedExit copies the PowerDevice keys, so both names show the
    /// same label.
    /// </summary>
    [AuxDataValue(0)]
    [ElementModeGroup(ELedModeGroup.DeviceGroup)]
    [Display(Name = nameof(ResManager.PowerDeviceMode), Description = nameof(ResManager.PowerDeviceModeDescription), ResourceType = typeof(ResManager))]
    PowerDevice = 14,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Access = 20,
    /// <summary>
    /// The appended names from Access = 20 on carry no AuxDataValue, ElementModeGroup or Display
    /// attribute, so a lookup of any of these attributes on them finds nothing.
    /// </summary>
    AccessCommandEnabled = 21,
    AccessError = 22,
    AccessExit = 23,
    /// <summary>
    /// Entry jumps to 31. No member of this enum takes 24 to 30, so casting 25 to ELedMode gives a
    /// value with no name.
    /// </summary>
    Entry = 31,
    Exit = 32,
    GroupBlink = 35,
    GroupOff = 36,
    GroupOn = 37,
    GroupOtl = 38,
    Invert = 39,
    Lift = 40,
    /// <summary>
    /// PowerConsumption = 43 and PowerKeyboard = 44 follow Lift = 40, which leaves 41 and 42
    /// without a name.
    /// </summary>
    PowerConsumption = 43,
    PowerKeyboard = 44,
    /// <summary>
    /// Resetting = 50 is the highest value in this block. The next block starts at 55.
    /// </summary>
    Resetting = 50,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    DeviceOtl = 55,
    /// <summary>
    /// PowerPu = 56 directly follows DeviceOtl = 55.
    /// </summary>
    PowerPu = 56,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    AlwaysOn = 57,
    /// <summary>
    /// Blinking through ManualFastBlink run 58 to 62 without gaps after AlwaysOn = 57, so 62 is the
    /// highest value in the enum.
    /// </summary>
    Blinking = 58,
    ExitOutput = 59,
    Manual = 60,
    ManualBlink = 61,
    ManualFastBlink = 62,
    // The Configurator's names of the modes above, the same modes (its LED editor maps them to the zone lists it shows),
    // with the same attributes (ToString may give either name of a value).
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.General)] [Display(Name = nameof(ResManager.StartAnyMode), Description = nameof(ResManager.StartAnyModeDescription), ResourceType = typeof(ResManager))]
    Normal = StartAny,
    /// <summary>
    /// The aliases from Normal to BrokenFirst cover each value 0 to 19 exactly once. Blast is 1,
    /// the same as FireAny, so a value read back as 1 cannot tell which of the two names was set.
    /// </summary>
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.General)] [Display(Name = nameof(ResManager.FireAnyMode), Description = nameof(ResManager.FireAnyModeDescription), ResourceType = typeof(ResManager))]
    Blast = FireAny,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.General)] [Display(Name = nameof(ResManager.BadAnyMode), Description = nameof(ResManager.BadAnyModeDescription), ResourceType = typeof(ResManager))]
    RedMoving = BadAny,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.General)] [Display(Name = nameof(ResManager.AutoOffAnyMode), Description = nameof(ResManager.AutoOffAnyModeDescription), ResourceType = typeof(ResManager))]
    GreenMoving = AutoOffAny,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.General)] [Display(Name = nameof(ResManager.StopAnyMode), Description = nameof(ResManager.StopAnyModeDescription), ResourceType = typeof(ResManager))]
    YellowMoving = StopAny,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.General)] [Display(Name = nameof(ResManager.OpenedAnyMode), Description = nameof(ResManager.OpenedAnyModeDescription), ResourceType = typeof(ResManager))]
    NotLit = OpenedAny,
    /// <summary>
    /// RangeLedRay = 6 shares FireZone's ZoneGroup tag. The RangeLed aliases spread across groups:
    /// Ray at 6 and Group at 18 are in ZoneGroup, while Exit at 15 and Entry at 11 are in
    /// DeviceGroup.
    /// </summary>
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.ZoneGroup)] [Display(Name = nameof(ResManager.FireZoneMode), Description = nameof(ResManager.FireZoneModeDescription), ResourceType = typeof(ResManager))]
    RangeLedRay = FireZone,
    /// <summary>
    /// Fire copies StartZone's attributes, so its label is the StartZoneMode resource, not
    /// FireZoneMode.
    /// </summary>
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.ZoneGroup)] [Display(Name = nameof(ResManager.StartZoneMode), Description = nameof(ResManager.StartZoneModeDescription), ResourceType = typeof(ResManager))]
    Fire = StartZone,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.ZoneGroup)] [Display(Name = nameof(ResManager.BlockZoneMode), Description = nameof(ResManager.BlockZoneModeDescription), ResourceType = typeof(ResManager))]
    UnlockedManager = BlockZone,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.ZoneGroup)] [Display(Name = nameof(ResManager.AutoOnGroupMode), Description = nameof(ResManager.AutoOnGroupModeDescription), ResourceType = typeof(ResManager))]
    Armed = AutoOnGroup,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.ZoneGroup)] [Display(Name = nameof(ResManager.AutoOnOffMode), Description = nameof(ResManager.AutoOnOffModeDescription), ResourceType = typeof(ResManager))]
    EndedFire = AutoOnOff,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.ZoneGroup)] [Display(Name = nameof(ResManager.AutoOnGYGroupMode), Description = nameof(ResManager.AutoOnGYGroupModeDescription), ResourceType = typeof(ResManager))]
    RangeLedGroup = AutoOnGYGroup,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.ZoneGroup)] [Display(Name = nameof(ResManager.AutoOnGYOffMode), Description = nameof(ResManager.AutoOnGYOffModeDescription), ResourceType = typeof(ResManager))]
    Disarmed = AutoOnGYOff,
    /// <summary>
    /// UnlockedEntry aliases AlarmDevice (7) in DeviceGroup, while UnlockedManager aliases
    /// BlockZone (9) in ZoneGroup, so the Unlocked names do not share one group.
    /// </summary>
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.DeviceGroup)] [Display(Name = nameof(ResManager.AlarmDeviceMode), Description = nameof(ResManager.AlarmDeviceModeDescription), ResourceType = typeof(ResManager))]
    UnlockedEntry = AlarmDevice,
    /// <summary>
    /// RangeLedExit takes 15 from ValveState, so it too depends on the ValveStateDescription
    /// resource existing.
    /// </summary>
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.DeviceGroup)] [Display(Name = nameof(ResManager.ValveStateMode), Description = nameof(ResManager.ValveStateDescription), ResourceType = typeof(ResManager))]
    RangeLedExit = ValveState,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.DeviceGroup)] [Display(Name = nameof(ResManager.PowerDeviceMode), Description = nameof(ResManager.PowerDeviceModeDescription), ResourceType = typeof(ResManager))]
    UnlockedExit = PowerDevice,
    /// <summary>
    /// The Broken aliases cover 10, 12 and 13, RangeLedEntry takes 11 and UnlockedExit takes 14, so
    /// each device value 10 to 14 has one alias here.
    /// </summary>
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.DeviceGroup)] [Display(Name = nameof(ResManager.NotActiveDeviceGreenMode), Description = nameof(ResManager.NotActiveDeviceGreenModeDescription), ResourceType = typeof(ResManager))]
    BrokenOnPressed = NotActiveDeviceGreen,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.DeviceGroup)] [Display(Name = nameof(ResManager.ActiveDeviceMode), Description = nameof(ResManager.ActiveDeviceModeDescription), ResourceType = typeof(ResManager))]
    RangeLedEntry = ActiveDevice,
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.DeviceGroup)] [Display(Name = nameof(ResManager.BlockDeviceMode), Description = nameof(ResManager.BlockDeviceModeDescription), ResourceType = typeof(ResManager))]
    BrokenEndless = BlockDevice,
    /// <summary>
    /// BrokenFirst = BadNetDevice = 13 ends the aliases. A new alias must name an existing member
    /// and repeat that member's three attributes, or its label and group will differ.
    /// </summary>
    [AuxDataValue(0)] [ElementModeGroup(ELedModeGroup.DeviceGroup)] [Display(Name = nameof(ResManager.BadNetDeviceMode), Description = nameof(ResManager.BadNetDeviceModeDescription), ResourceType = typeof(ResManager))]
    BrokenFirst = BadNetDevice
}

/// <summary>
/// Groups referenced by ElementModeGroup on ELedMode. They parallel EKeyModeGroup but are a
/// separate type.
/// </summary>
public enum ELedModeGroup
{
    /// <summary>
    /// General = 0 is the default value of ELedModeGroup, so a group that has not been set reads as
    /// General.
    /// </summary>
    [Display(Name = nameof(ResManager.LedModeGroupGeneral), ResourceType = typeof(ResManager))]
    General = 0,
    [Display(Name = nameof(ResManager.LedModeGroupZone), ResourceType = typeof(ResManager))]
    ZoneGroup = 1,
    /// <summary>
    /// DeviceGroup = 2. The numbers 0 to 2 match EKeyModeGroup's, but converting between the two
    /// types takes an explicit cast.
    /// </summary>
    [Display(Name = nameof(ResManager.LedModeGroupDevice), ResourceType = typeof(ResManager))]
    DeviceGroup = 2
}
