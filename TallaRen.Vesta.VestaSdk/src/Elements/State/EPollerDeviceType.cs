/*
 * Maps the device type byte the panel reports to named members, and attaches to most of them a
 * DataAnnotations Display attribute whose Name is a key into ResManager, so the text shown for a
 * type is read from resources at lookup time rather than from the member name. Codes 0x00 to 0x43
 * are written out explicitly, so reordering those lines changes nothing. The 31 members after
 * DisplayRGB take implicit values that count upward from 0x44 in declaration order and carry no
 * Display attribute. Because the underlying type is byte, every value must stay within 0..255.
 */
using TallaRen.Vesta.Common;
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.VestaSdk.Elements.State;

/// <summary>
/// Device type byte reported by the panel. Each Display name is looked up in ResManager resources,
/// so a renamed key must also be changed there.
/// </summary>
public enum EPollerDeviceType : byte
{
    /// <summary>
    /// A single space keeps the display text from being empty.
    /// </summary>
    [Display(Name = " ")]
    None = 0x00,
    /// <summary>
    /// With ResourceType set, DisplayAttribute.GetName reads the public static string property on
    /// ResManager whose name equals Name, and throws InvalidOperationException when no such
    /// property exists, so each key below must exist as that property.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "AMNOName")]
    AMNO = 0x01,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1NOName")]
    AMZNO = 0x02,
    [Display(ResourceType = typeof(ResManager), Name = "AMNCName")]
    AMNC = 0x03,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1NCName")]
    AMZNC = 0x04,
    [Display(ResourceType = typeof(ResManager), Name = "AMR1Name")]
    AMR = 0x05,
    [Display(ResourceType = typeof(ResManager), Name = "AMS1Name")]
    AMS = 0x06,
    [Display(ResourceType = typeof(ResManager), Name = "AVOName")]
    AVO = 0x07,
    [Display(ResourceType = typeof(ResManager), Name = "AMC113Name")]
    AMC = 0x08,
    [Display(ResourceType = typeof(ResManager), Name = "AMC22AName")]
    AMK = 0x09,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ180Name")]
    AMZ_8 = 0x0A,
    [Display(ResourceType = typeof(ResManager), Name = "AMC44EntryName")]
    AMC_44Entry = 0x0B,
    [Display(ResourceType = typeof(ResManager), Name = "AMC44ExitName")]
    AMC_44Exit = 0x0C,
    [Display(ResourceType = typeof(ResManager), Name = "AMR104Name")]
    AMR_4 = 0x0D,
    [Display(ResourceType = typeof(ResManager), Name = "AMC42EntryName")]
    AMC_42Entry = 0x0E,
    [Display(ResourceType = typeof(ResManager), Name = "AMC42ExitName")]
    AMC_42Exit = 0x0F,
    /// <summary>
    /// The resource key names and member names differ here; each value follows the code byte, not
    /// the key name.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "AM_PC_220Name")]
    AMPC_Power = 0x10,
    [Display(ResourceType = typeof(ResManager), Name = "AM_PC_GeneralName")]
    AMPC_Exit = 0x11,
    [Display(ResourceType = typeof(ResManager), Name = "AM_PC_OutName")]
    AMPC_General = 0x12,
    [Display(ResourceType = typeof(ResManager), Name = "PS_220Name")]
    PS_Power = 0x13,
    [Display(ResourceType = typeof(ResManager), Name = "PS_AKBName")]
    PS_Reserv = 0x14,
    [Display(ResourceType = typeof(ResManager), Name = "PS_OutName")]
    PS_Out = 0x15,
    [Display(ResourceType = typeof(ResManager), Name = "PS_VzlomName")]
    PS_Tamper = 0x16,
    [Display(ResourceType = typeof(ResManager), Name = "CM1Name")]
    MC = 0x17,
    [Display(ResourceType = typeof(ResManager), Name = "IPMCName")]
    IP_MC = 0x18,
    [Display(ResourceType = typeof(ResManager), Name = "IPDName")]
    IPD = 0x19,
    [Display(ResourceType = typeof(ResManager), Name = "FDMSHAName")]
    IPR = 0x1A,
    [Display(ResourceType = typeof(ResManager), Name = "PS_GeneralName")]
    PS_Defect = 0x1B,
    [Display(ResourceType = typeof(ResManager), Name = "BC07NamePoller")]
    BC_07 = 0x1C,
    [Display(ResourceType = typeof(ResManager), Name = "IPFireNamePoller")]
    IPF = 0x1D,
    [Display(ResourceType = typeof(ResManager), Name = "IPTName")]
    IPT = 0x1E,
    [Display(ResourceType = typeof(ResManager), Name = "IO102Name")]
    IO102 = 0x1F,
    [Display(ResourceType = typeof(ResManager), Name = "IPDLName")]
    IPDL = 0x20,
    [Display(ResourceType = typeof(ResManager), Name = "IPDAName")]
    IPDA = 0x21,
    /// <summary>
    /// Has no Display attribute, so display lookups for it have no name.
    /// </summary>
    VESA = 0x22,
    /// <summary>
    /// SHU keeps 0x23 even though VESA above has no attribute, because every value in this range is
    /// explicit.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "SHUName")]
    SHU = 0x23,
    [Display(ResourceType = typeof(ResManager), Name = "SHUOUTName")]
    SHU_OUT = 0x24,
    [Display(ResourceType = typeof(ResManager), Name = "SHUINName")]
    SHU_IN = 0x25,
    /// <summary>
    /// Codes from 0x26 on are per-channel entries of multi-channel modules; the numbers must match
    /// the panel's codes.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "AMR1041Name")]
    AMR_4Exit1 = 0x26,
    [Display(ResourceType = typeof(ResManager), Name = "AMR1042Name")]
    AMR_4Exit2 = 0x27,
    [Display(ResourceType = typeof(ResManager), Name = "AMR1043Name")]
    AMR_4Exit3 = 0x28,
    [Display(ResourceType = typeof(ResManager), Name = "AMR1044Name")]
    AMR_4Exit4 = 0x29,
    /// <summary>
    /// AMZ_8Entry1 to AMZ_8Entry8 are the consecutive codes 0x2A to 0x31, paired with keys
    /// AMZ1801Name to AMZ1808Name in the same order.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1801Name")]
    AMZ_8Entry1 = 0x2A,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1802Name")]
    AMZ_8Entry2 = 0x2B,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1803Name")]
    AMZ_8Entry3 = 0x2C,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1804Name")]
    AMZ_8Entry4 = 0x2D,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1805Name")]
    AMZ_8Entry5 = 0x2E,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1806Name")]
    AMZ_8Entry6 = 0x2F,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1807Name")]
    AMZ_8Entry7 = 0x30,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1808Name")]
    AMZ_8Entry8 = 0x31,
    [Display(ResourceType = typeof(ResManager), Name = "AMC1421Name")]
    AMC_42Entry1 = 0x32,
    [Display(ResourceType = typeof(ResManager), Name = "AMC1422Name")]
    AMC_42Entry2 = 0x33,
    [Display(ResourceType = typeof(ResManager), Name = "AMC1423Name")]
    AMC_42Entry3 = 0x34,
    [Display(ResourceType = typeof(ResManager), Name = "AMC1424Name")]
    AMC_42Entry4 = 0x35,
    /// <summary>
    /// Exit1 to Exit2 reuse the module's later resource keys, continuing the channel numbering of
    /// the entries.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "AMC1425Name")]
    AMC_42Exit1 = 0x36,
    [Display(ResourceType = typeof(ResManager), Name = "AMC1426Name")]
    AMC_42Exit2 = 0x37,
    /// <summary>
    /// The eight AMC_44 channels 0x38 to 0x3F take keys 1441 to 1448 in order: entries 1 to 4 use
    /// 1441 to 1444 and exits 1 to 4 use 1445 to 1448.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1441Name")]
    AMC_44Entry1 = 0x38,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1442Name")]
    AMC_44Entry2 = 0x39,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1443Name")]
    AMC_44Entry3 = 0x3A,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1444Name")]
    AMC_44Entry4 = 0x3B,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1445Name")]
    AMC_44Exit1 = 0x3C,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1446Name")]
    AMC_44Exit2 = 0x3D,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1447Name")]
    AMC_44Exit3 = 0x3E,
    [Display(ResourceType = typeof(ResManager), Name = "AMZ1448Name")]
    AMC_44Exit4 = 0x3F,
    /// <summary>
    /// Display types start at 0x40, right after the last channel code 0x3F.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "DisplayCommonName")]
    Display = 0x40,
    /// <summary>
    /// The display group runs 0x40 to 0x43 with explicit values, so the implicit count below starts
    /// at 0x44 (DisplayRGB 0x43 plus one).
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "DisplayCommonSoundName")]
    DisplaySound = 0x41,
    [Display(ResourceType = typeof(ResManager), Name = "DisplayCommonSectionName")]
    DisplayAdditionalSection = 0x42,
    [Display(ResourceType = typeof(ResManager), Name = "DisplayRGBCommonName")]
    DisplayRGB = 0x43,
    // Names Monitoring uses for device types the SDK has no code for: new codes after DisplayRGB.
    TestExitR01_1_3000,
    /// <summary>
    /// With TestExitR01_1_3000 at 0x44, this member is 0x45, and each following line adds one.
    /// </summary>
    SecurityRsr_02_30000,
    SecurityRsr_03_30000,
    CombinationGuardSignV_850_09_4,
    SecurityRssK_150L,
    /// <summary>
    /// AmkState is 0x49 and Amk3 is 0x4A here, unrelated to the EAnalogType members of the same
    /// names (0x04 and 0x0A), so converting one enum into the other by number does not match them
    /// up.
    /// </summary>
    AmkState,
    Amk3,
    CombinationExitEs30V,
    CombinationExit,
    /// <summary>
    /// ShuSsoi, ModuleProhod, SmokeIp101x and FlowIp101x count out to 0x4D, 0x4E, 0x4F and 0x50,
    /// while the EAnalogType members with these names are 0x09, 0x08, 0x06 and 0x07.
    /// </summary>
    ShuSsoi,
    ModuleProhod,
    SmokeIp101x,
    FlowIp101x,
    /// <summary>
    /// Counting on from FlowIp101x at 0x50, this member is 0x51 and ActivatingRelayModule is 0x52.
    /// </summary>
    ExitAlarmSignalingModuleWithRelayOutputs,
    ActivatingRelayModule,
    IndicationModule,
    IndicationModuleWithDualIndicator,
    TwoWireLoopModule,
    SwitchingModule,
    SwitchingModuleSpecial,
    SwitchingModuleCascade,
    /// <summary>
    /// DeviceController works out to 0x59, 22 steps past 0x44 in declaration order.
    /// </summary>
    DeviceController,
    ModuleApt2156,
    ModuleApt2006,
    /// <summary>
    /// The TestEntry group runs from 0x5C for TestEntryRs_NZ7_5V to 0x60 for
    /// TestEntryRdtos_IP107_4.
    /// </summary>
    TestEntryRs_NZ7_5V,
    TestEntryRto_700,
    TestEntryRk_200,
    TestEntryEs40V,
    TestEntryRdtos_IP107_4,
    HantEntry,
    /// <summary>
    /// HantExit is the last member at 0x62 (98), well below the byte limit of 255. Inserting a
    /// member anywhere after DisplayRGB shifts every later value up by one.
    /// </summary>
    HantExit,
}
