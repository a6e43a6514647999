/*
 * Lists every device type as an int enum. Each member from FP_01D through SHU_OUT carries two
 * attributes. DeviceGroup gives a group and a number. Display gives Name and Description resource
 * keys. Because ResourceType is set, DisplayAttribute.GetName and GetDescription look those keys
 * up as public static properties of ResManager. nameof(ResKeys.X) only checks at compile time that
 * ResKeys has a member X, so ResManager must also expose X when the key is resolved at run time.
 * Later members carry no DeviceGroup, and only PowerSupply has a Display. Values are given
 * implicitly in declaration order until Gemini, then by explicit numbers and two aliases, so the
 * position of a member decides its number.
 */
using System.ComponentModel.DataAnnotations;
using TallaRen.Vesta.Common.Attribute;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// With no initializer, FP_01D is 0 and each following member is one more than the member before
/// it. For example, SHU_OUT is 106 and ATP0310B24 is 107. Inserting, removing or reordering a
/// member before Gemini changes the number of every implicit member after it.
/// </summary>
public enum EDeviceType
{
    /// <summary>
    /// FP_01D holds 0, the default of the enum. A zero-initialized EDeviceType field therefore
    /// reads as FP_01D, and so does the out value of a failed Enum.TryParse.
    /// </summary>
    [DeviceGroup(EDeviceGroup.Panel, 7)]
    [Display(Name = nameof(ResKeys.FP01DName), Description = nameof(ResKeys.FP01DDescription), ResourceType = typeof(ResManager))]
    FP_01D,

    /// <summary>
    /// Vesta_T, Vesta_FDM, Vesta_ST and Vesta_S (values 1 to 4) all share Detector with number 4.
    /// Only their enum values and resource keys tell them apart, not their DeviceGroup.
    /// </summary>
    [DeviceGroup(EDeviceGroup.Detector, 4)]
    [Display(Name = nameof(ResKeys.VestaTName), Description = nameof(ResKeys.VestaTDescription), ResourceType = typeof(ResManager))]
    Vesta_T,

    [DeviceGroup(EDeviceGroup.Detector, 4)]
    [Display(Name = nameof(ResKeys.VestaFDMName), Description = nameof(ResKeys.VestaFDMDescription), ResourceType = typeof(ResManager))]
    Vesta_FDM,

    [DeviceGroup(EDeviceGroup.Detector, 4)]
    [Display(Name = nameof(ResKeys.VestaSTName), Description = nameof(ResKeys.VestaSTDescription), ResourceType = typeof(ResManager))]
    Vesta_ST,

    [DeviceGroup(EDeviceGroup.Detector, 4)]
    [Display(Name = nameof(ResKeys.VestaSName), Description = nameof(ResKeys.VestaSDescription), ResourceType = typeof(ResManager))]
    Vesta_S,

    /// <summary>
    /// PS is 5 and has PowerSupply with number 5. PS_Vzlom and PS12 carry that same pair further
    /// down, so going from a group and number back to a member does not give a single answer.
    /// </summary>
    [DeviceGroup(EDeviceGroup.PowerSupply, 5)]
    [Display(Name = nameof(ResKeys.PSName), Description = nameof(ResKeys.PSDescription), ResourceType = typeof(ResManager))]
    PS,

    /// <summary>
    /// CM_1, AM_NC, AM_NO, AMZ_1_NC and AMZ_1_NO (values 6 to 10) all carry EntryModule with number
    /// 1.
    /// </summary>
    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.CM1Name), Description = nameof(ResKeys.CM1Description), ResourceType = typeof(ResManager))]
    CM_1,

    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.AMNCName), Description = nameof(ResKeys.AMNCDescription), ResourceType = typeof(ResManager))]
    AM_NC,

    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.AMNOName), Description = nameof(ResKeys.AMNODescription), ResourceType = typeof(ResManager))]
    AM_NO,

    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.AMZ1NCName), Description = nameof(ResKeys.AMZ1NCDescription), ResourceType = typeof(ResManager))]
    AMZ_1_NC,

    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.AMZ1NOName), Description = nameof(ResKeys.AMZ1NODescription), ResourceType = typeof(ResManager))]
    AMZ_1_NO,

    /// <summary>
    /// AMR_1 (11) carries ExitModule with number 6. AMS_1, AMC_22_A and AMC_11_3 (12 to 14) carry
    /// ExitModule with number 2.
    /// </summary>
    [DeviceGroup(EDeviceGroup.ExitModule, 6)]
    [Display(Name = nameof(ResKeys.AMR1Name), Description = nameof(ResKeys.AMR1Description), ResourceType = typeof(ResManager))]
    AMR_1,

    [DeviceGroup(EDeviceGroup.ExitModule, 2)]
    [Display(Name = nameof(ResKeys.AMS1Name), Description = nameof(ResKeys.AMS1Description), ResourceType = typeof(ResManager))]
    AMS_1,

    [DeviceGroup(EDeviceGroup.ExitModule, 2)]
    [Display(Name = nameof(ResKeys.AMC22AName), Description = nameof(ResKeys.AMC22ADescription), ResourceType = typeof(ResManager))]
    AMC_22_A,

    [DeviceGroup(EDeviceGroup.ExitModule, 2)]
    [Display(Name = nameof(ResKeys.AMC113Name), Description = nameof(ResKeys.AMC113Description), ResourceType = typeof(ResManager))]
    AMC_11_3,

    [DeviceGroup(EDeviceGroup.Annunciator, 4)]
    [Display(Name = nameof(ResKeys.AVOName), Description = nameof(ResKeys.AVODescription), ResourceType = typeof(ResManager))]
    AVO,

    /// <summary>
    /// AMZ1_80 (16) has EntryModule 1. The eight AMZ1_80EntryN members below reuse its
    /// AMZ180Description key, so they show the same description text.
    /// </summary>
    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.AMZ180Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80,

    [DeviceGroup(EDeviceGroup.ExitModule, 2)]
    [Display(Name = nameof(ResKeys.AMR104Name), Description = nameof(ResKeys.AMR104Description), ResourceType = typeof(ResManager))]
    AMR1_04,

    /// <summary>
    /// AMC1_42 (18) and AMZ1_44 (19) are the only EntryExitModule members. Their EntryN members are
    /// declared as EntryModule and their ExitN members as ExitModule.
    /// </summary>
    [DeviceGroup(EDeviceGroup.EntryExitModule, 3)]
    [Display(Name = nameof(ResKeys.AMC142Name), Description = nameof(ResKeys.AMC142Description), ResourceType = typeof(ResManager))]
    AMC1_42,

    [DeviceGroup(EDeviceGroup.EntryExitModule, 3)]
    [Display(Name = nameof(ResKeys.AMZ144Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44,

    /// <summary>
    /// AMZ1_80Entry1 to AMZ1_80Entry8 take values 20 to 27. The second DeviceGroup argument runs 1
    /// to 8, matching the suffix. Only the Name key differs between them, and the Description key
    /// is shared.
    /// </summary>
    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.AMZ1801Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80Entry1,
    /// <summary>
    /// The blank line between the two attribute lists does not detach them. Both lists apply to the
    /// next declared member, so this DeviceGroup and the Display below both belong to
    /// AMZ1_80Entry2. The same layout repeats for the other Entry and Exit members.
    /// </summary>
    [DeviceGroup(EDeviceGroup.EntryModule, 2)]

    [Display(Name = nameof(ResKeys.AMZ1802Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80Entry2,
    [DeviceGroup(EDeviceGroup.EntryModule, 3)]

    [Display(Name = nameof(ResKeys.AMZ1803Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80Entry3,
    [DeviceGroup(EDeviceGroup.EntryModule, 4)]

    [Display(Name = nameof(ResKeys.AMZ1804Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80Entry4,
    [DeviceGroup(EDeviceGroup.EntryModule, 5)]

    [Display(Name = nameof(ResKeys.AMZ1805Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80Entry5,
    [DeviceGroup(EDeviceGroup.EntryModule, 6)]

    [Display(Name = nameof(ResKeys.AMZ1806Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80Entry6,
    [DeviceGroup(EDeviceGroup.EntryModule, 7)]

    [Display(Name = nameof(ResKeys.AMZ1807Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80Entry7,
    [DeviceGroup(EDeviceGroup.EntryModule, 8)]

    [Display(Name = nameof(ResKeys.AMZ1808Name), Description = nameof(ResKeys.AMZ180Description), ResourceType = typeof(ResManager))]
    AMZ1_80Entry8,

    /// <summary>
    /// AMR1_04Exit1 to AMR1_04Exit4 take values 28 to 31, with ExitModule numbers 1 to 4. Their
    /// parent AMR1_04 carries ExitModule 2.
    /// </summary>
    [DeviceGroup(EDeviceGroup.ExitModule, 1)]
    [Display(Name = nameof(ResKeys.AMR1041Name), Description = nameof(ResKeys.AMR104Description), ResourceType = typeof(ResManager))]
    AMR1_04Exit1,
    [DeviceGroup(EDeviceGroup.ExitModule, 2)]

    [Display(Name = nameof(ResKeys.AMR1042Name), Description = nameof(ResKeys.AMR104Description), ResourceType = typeof(ResManager))]
    AMR1_04Exit2,
    [DeviceGroup(EDeviceGroup.ExitModule, 3)]

    [Display(Name = nameof(ResKeys.AMR1043Name), Description = nameof(ResKeys.AMR104Description), ResourceType = typeof(ResManager))]
    AMR1_04Exit3,
    [DeviceGroup(EDeviceGroup.ExitModule, 4)]

    [Display(Name = nameof(ResKeys.AMR1044Name), Description = nameof(ResKeys.AMR104Description), ResourceType = typeof(ResManager))]
    AMR1_04Exit4,

    /// <summary>
    /// AMC1_42 has six sub-members, values 32 to 37. The DeviceGroup number keeps counting across
    /// entries and exits: Entry1 to Entry4 carry 1 to 4, then Exit1 carries 5 and Exit2 carries 6,
    /// not 1 and 2.
    /// </summary>
    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.AMC1421Name), Description = nameof(ResKeys.AMC142Description), ResourceType = typeof(ResManager))]
    AMC1_42Entry1,
    [DeviceGroup(EDeviceGroup.EntryModule, 2)]

    [Display(Name = nameof(ResKeys.AMC1422Name), Description = nameof(ResKeys.AMC142Description), ResourceType = typeof(ResManager))]
    AMC1_42Entry2,
    [DeviceGroup(EDeviceGroup.EntryModule, 3)]

    [Display(Name = nameof(ResKeys.AMC1423Name), Description = nameof(ResKeys.AMC142Description), ResourceType = typeof(ResManager))]
    AMC1_42Entry3,
    [DeviceGroup(EDeviceGroup.EntryModule, 4)]

    [Display(Name = nameof(ResKeys.AMC1424Name), Description = nameof(ResKeys.AMC142Description), ResourceType = typeof(ResManager))]
    AMC1_42Entry4,
    [DeviceGroup(EDeviceGroup.ExitModule, 5)]

    [Display(Name = nameof(ResKeys.AMC1425Name), Description = nameof(ResKeys.AMC142Description), ResourceType = typeof(ResManager))]
    AMC1_42Exit1,
    [DeviceGroup(EDeviceGroup.ExitModule, 6)]

    [Display(Name = nameof(ResKeys.AMC1426Name), Description = nameof(ResKeys.AMC142Description), ResourceType = typeof(ResManager))]
    AMC1_42Exit2,

    /// <summary>
    /// AMZ1_44 has eight sub-members, values 38 to 45, counted the same way. Entries carry 1 to 4
    /// and exits carry 5 to 8, so AMZ1_44Exit4 (45) carries ExitModule 8.
    /// </summary>
    [DeviceGroup(EDeviceGroup.EntryModule, 1)]
    [Display(Name = nameof(ResKeys.AMZ1441Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44Entry1,
    [DeviceGroup(EDeviceGroup.EntryModule, 2)]

    [Display(Name = nameof(ResKeys.AMZ1442Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44Entry2,
    [DeviceGroup(EDeviceGroup.EntryModule, 3)]

    [Display(Name = nameof(ResKeys.AMZ1443Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44Entry3,
    [DeviceGroup(EDeviceGroup.EntryModule, 4)]

    [Display(Name = nameof(ResKeys.AMZ1444Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44Entry4,
    [DeviceGroup(EDeviceGroup.ExitModule, 5)]

    [Display(Name = nameof(ResKeys.AMZ1445Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44Exit1,
    [DeviceGroup(EDeviceGroup.ExitModule, 6)]

    [Display(Name = nameof(ResKeys.AMZ1446Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44Exit2,
    [DeviceGroup(EDeviceGroup.ExitModule, 7)]

    [Display(Name = nameof(ResKeys.AMZ1447Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44Exit3,
    [DeviceGroup(EDeviceGroup.ExitModule, 8)]

    [Display(Name = nameof(ResKeys.AMZ1448Name), Description = nameof(ResKeys.AMZ144Description), ResourceType = typeof(ResManager))]
    AMZ1_44Exit4,

    [DeviceGroup(EDeviceGroup.Detector, 4)]
    [Display(Name = nameof(ResKeys.IPDAName), Description = nameof(ResKeys.IPDADescription), ResourceType = typeof(ResManager))]
    IPDA,

    [DeviceGroup(EDeviceGroup.EntryModule, 4)]
    [Display(Name = nameof(ResKeys.LPDIName), Description = nameof(ResKeys.LPDIDescription), ResourceType = typeof(ResManager))]
    LPDI,

    [DeviceGroup(EDeviceGroup.EntryModule, 4)]
    [Display(Name = nameof(ResKeys.SHUKName), Description = nameof(ResKeys.SHUKDescription), ResourceType = typeof(ResManager))]
    SHUK,

    /// <summary>
    /// DC3232, D64, DCF and DCWF (49 to 52) are the only Keyboard members, and all carry number 8.
    /// </summary>
    [DeviceGroup(EDeviceGroup.Keyboard, 8)]
    [Display(Name = nameof(ResKeys.DC3232Name), Description = nameof(ResKeys.DC3232Description), ResourceType = typeof(ResManager))]
    DC3232,

    [DeviceGroup(EDeviceGroup.Keyboard, 8)]
    [Display(Name = nameof(ResKeys.D64Name), Description = nameof(ResKeys.D64Description), ResourceType = typeof(ResManager))]
    D64,

    [DeviceGroup(EDeviceGroup.Keyboard, 8)]
    [Display(Name = nameof(ResKeys.DCFName), Description = nameof(ResKeys.DCFDescription), ResourceType = typeof(ResManager))]
    DCF,

    [DeviceGroup(EDeviceGroup.Keyboard, 8)]
    [Display(Name = nameof(ResKeys.DCWFName), Description = nameof(ResKeys.DCWFDescription), ResourceType = typeof(ResManager))]
    DCWF,

    [DeviceGroup(EDeviceGroup.Detector, 1)]
    [Display(Name = nameof(ResKeys.FDMSHAName), Description = nameof(ResKeys.FDMSHADescription), ResourceType = typeof(ResManager))]
    FDMSHA,

    [DeviceGroup(EDeviceGroup.StartModule, 4)]
    [Display(Name = nameof(ResKeys.RSDSHAName), Description = nameof(ResKeys.RSDSHADescription), ResourceType = typeof(ResManager))]
    RSDSHA,

    /// <summary>
    /// PS_220 to PS_Vzlom take values 55 to 59, with PowerSupply numbers 1 to 5. Their Name keys
    /// differ, but they share PSDescription with PS.
    /// </summary>
    [DeviceGroup(EDeviceGroup.PowerSupply, 1)]
    [Display(Name = nameof(ResKeys.PS_220Name), Description = nameof(ResKeys.PSDescription), ResourceType = typeof(ResManager))]
    PS_220,

    [DeviceGroup(EDeviceGroup.PowerSupply, 2)]
    [Display(Name = nameof(ResKeys.PS_AKBName), Description = nameof(ResKeys.PSDescription), ResourceType = typeof(ResManager))]
    PS_AKB,

    [DeviceGroup(EDeviceGroup.PowerSupply, 3)]
    [Display(Name = nameof(ResKeys.PS_OutName), Description = nameof(ResKeys.PSDescription), ResourceType = typeof(ResManager))]
    PS_Out,

    [DeviceGroup(EDeviceGroup.PowerSupply, 4)]
    [Display(Name = nameof(ResKeys.PS_GeneralName), Description = nameof(ResKeys.PSDescription), ResourceType = typeof(ResManager))]
    PS_General,

    [DeviceGroup(EDeviceGroup.PowerSupply, 5)]
    [Display(Name = nameof(ResKeys.PS_VzlomName), Description = nameof(ResKeys.PSDescription), ResourceType = typeof(ResManager))]
    PS_Vzlom,

    /// <summary>
    /// AM_PC (60) carries VoltageModule 4, and its three variants below (61 to 63) carry 1 to 3.
    /// The later alias Ampc has the value 60, the same as this member.
    /// </summary>
    [DeviceGroup(EDeviceGroup.VoltageModule, 4)]
    [Display(Name = nameof(ResKeys.AM_PCName), Description = nameof(ResKeys.AMPCDescription), ResourceType = typeof(ResManager))]
    AM_PC,

    [DeviceGroup(EDeviceGroup.VoltageModule, 1)]
    [Display(Name = nameof(ResKeys.AM_PC_220Name), Description = nameof(ResKeys.AMPCDescription), ResourceType = typeof(ResManager))]
    AM_PC_220,

    [DeviceGroup(EDeviceGroup.VoltageModule, 2)]
    [Display(Name = nameof(ResKeys.AM_PC_OutName), Description = nameof(ResKeys.AMPCDescription), ResourceType = typeof(ResManager))]
    AM_PC_Out,

    [DeviceGroup(EDeviceGroup.VoltageModule, 3)]
    [Display(Name = nameof(ResKeys.AM_PC_GeneralName), Description = nameof(ResKeys.AMPCDescription), ResourceType = typeof(ResManager))]
    AM_PC_General,

    [DeviceGroup(EDeviceGroup.ExitModule, 2)]
    [Display(Name = nameof(ResKeys.AMK_DCName), Description = nameof(ResKeys.AMK_DCDescription), ResourceType = typeof(ResManager))]
    AMK_DC,

    /// <summary>
    /// FDMSHA (53), FDMSHA_Ex (65) and FDMSHA_Eridan (100) all carry number 1. They are separated
    /// only by group: Detector, DetectorExEridan and DetectorEridan.
    /// </summary>
    [DeviceGroup(EDeviceGroup.DetectorExEridan, 1)]
    [Display(Name = nameof(ResKeys.FDMSHAExName), Description = nameof(ResKeys.FDMSHAExDescription), ResourceType = typeof(ResManager))]
    FDMSHA_Ex,

    [DeviceGroup(EDeviceGroup.StartModuleExEridan, 4)]
    [Display(Name = nameof(ResKeys.RSDSHAExName), Description = nameof(ResKeys.RSDSHAExDescription), ResourceType = typeof(ResManager))]
    RSDSHA_Ex,

    [DeviceGroup(EDeviceGroup.DetectorEridan, 1)]
    [Display(Name = nameof(ResKeys.IO102Name), Description = nameof(ResKeys.IO102Description), ResourceType = typeof(ResManager))]
    IO102,

    [DeviceGroup(EDeviceGroup.DetectorExEridan, 1)]
    [Display(Name = nameof(ResKeys.IPTempName), Description = nameof(ResKeys.IPTempDescription), ResourceType = typeof(ResManager))]
    IP_Temp,

    [DeviceGroup(EDeviceGroup.DetectorExEridan, 1)]
    [Display(Name = nameof(ResKeys.IPFireName), Description = nameof(ResKeys.IPFireDescription), ResourceType = typeof(ResManager))]
    IP_Fire,

    [DeviceGroup(EDeviceGroup.DetectorExEridan, 1)]
    [Display(Name = nameof(ResKeys.IPFireIRUVName), Description = nameof(ResKeys.IPFireIRUVDescription), ResourceType = typeof(ResManager))]
    IP_Fire_IR_UV,
    [DeviceGroup(EDeviceGroup.PowerSupply, 5)]

    [Display(Name = nameof(ResKeys.PS12Name), Description = nameof(ResKeys.PS12Description), ResourceType = typeof(ResManager))]
    PS12,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 4)]
    [Display(Name = nameof(ResKeys.BC07Name), Description = nameof(ResKeys.BC07Description), ResourceType = typeof(ResManager))]
    BC_07,

    [DeviceGroup(EDeviceGroup.AnnunciatorExEridan, 4)]
    [Display(Name = nameof(ResKeys.BC07ExName), Description = nameof(ResKeys.BC07ExDescription), ResourceType = typeof(ResManager))]
    BC_07_Ex,

    [DeviceGroup(EDeviceGroup.AnnunciatorExEridan, 4)]
    [Display(Name = nameof(ResKeys.BC07SExName), Description = nameof(ResKeys.BC07SExDescription), ResourceType = typeof(ResManager))]
    BC_07S_Ex,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 4)]
    [Display(Name = nameof(ResKeys.DisplayName), Description = nameof(ResKeys.DisplayDescription), ResourceType = typeof(ResManager))]
    Display,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 4)]
    [Display(Name = nameof(ResKeys.DisplayComboName), Description = nameof(ResKeys.DisplayComboDescription), ResourceType = typeof(ResManager))]
    Display_Combo,

    [DeviceGroup(EDeviceGroup.AnnunciatorExEridan, 4)]
    [Display(Name = nameof(ResKeys.DisplayExName), Description = nameof(ResKeys.DisplayExDescription), ResourceType = typeof(ResManager))]
    Display_Ex,

    [DeviceGroup(EDeviceGroup.AnnunciatorExEridan, 4)]
    [Display(Name = nameof(ResKeys.DisplayComboExName), Description = nameof(ResKeys.DisplayComboExDescription), ResourceType = typeof(ResManager))]
    Display_Combo_Ex,

    /// <summary>
    /// DisplayLight, DisplaySound and DisplaySection use their Name key as the Description key too.
    /// GetDescription therefore returns the same text as GetName.
    /// </summary>
    [DeviceGroup(EDeviceGroup.AnnunciatorExEridan, 3)]
    [Display(Name = nameof(ResKeys.DisplayLightName), Description = nameof(ResKeys.DisplayLightName), ResourceType = typeof(ResManager))]
    DisplayLight,

    [DeviceGroup(EDeviceGroup.AnnunciatorExEridan, 2)]
    [Display(Name = nameof(ResKeys.DisplaySoundName), Description = nameof(ResKeys.DisplaySoundName), ResourceType = typeof(ResManager))]
    DisplaySound,

    [DeviceGroup(EDeviceGroup.AnnunciatorExEridan, 1)]
    [Display(Name = nameof(ResKeys.DisplaySectionName), Description = nameof(ResKeys.DisplaySectionName), ResourceType = typeof(ResManager))]
    DisplaySection,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 4)]
    [Display(Name = nameof(ResKeys.DisplayRGBName), Description = nameof(ResKeys.DisplayRGBDescription), ResourceType = typeof(ResManager))]
    Display_RGB,

    [DeviceGroup(EDeviceGroup.AnnunciatorExEridan, 4)]
    [Display(Name = nameof(ResKeys.DisplayRGBExName), Description = nameof(ResKeys.DisplayRGBExDescription), ResourceType = typeof(ResManager))]
    Display_RGB_Ex,

    /// <summary>
    /// DisplayScript1 to DisplayScript10 take values 84 to 93, with AnnunciatorEridan numbers 1 to
    /// 10. Like the three members above, each uses its Name key for Description.
    /// </summary>
    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 1)]
    [Display(Name = nameof(ResKeys.DisplayScript1Name), Description = nameof(ResKeys.DisplayScript1Name), ResourceType = typeof(ResManager))]
    DisplayScript1,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 2)]
    [Display(Name = nameof(ResKeys.DisplayScript2Name), Description = nameof(ResKeys.DisplayScript2Name), ResourceType = typeof(ResManager))]
    DisplayScript2,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 3)]
    [Display(Name = nameof(ResKeys.DisplayScript3Name), Description = nameof(ResKeys.DisplayScript3Name), ResourceType = typeof(ResManager))]
    DisplayScript3,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 4)]
    [Display(Name = nameof(ResKeys.DisplayScript4Name), Description = nameof(ResKeys.DisplayScript4Name), ResourceType = typeof(ResManager))]
    DisplayScript4,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 5)]
    [Display(Name = nameof(ResKeys.DisplayScript5Name), Description = nameof(ResKeys.DisplayScript5Name), ResourceType = typeof(ResManager))]
    DisplayScript5,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 6)]
    [Display(Name = nameof(ResKeys.DisplayScript6Name), Description = nameof(ResKeys.DisplayScript6Name), ResourceType = typeof(ResManager))]
    DisplayScript6,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 7)]
    [Display(Name = nameof(ResKeys.DisplayScript7Name), Description = nameof(ResKeys.DisplayScript7Name), ResourceType = typeof(ResManager))]
    DisplayScript7,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 8)]
    [Display(Name = nameof(ResKeys.DisplayScript8Name), Description = nameof(ResKeys.DisplayScript8Name), ResourceType = typeof(ResManager))]
    DisplayScript8,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 9)]
    [Display(Name = nameof(ResKeys.DisplayScript9Name), Description = nameof(ResKeys.DisplayScript9Name), ResourceType = typeof(ResManager))]
    DisplayScript9,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 10)]
    [Display(Name = nameof(ResKeys.DisplayScript10Name), Description = nameof(ResKeys.DisplayScript10Name), ResourceType = typeof(ResManager))]
    DisplayScript10,

    /// <summary>
    /// FP_01 (94) carries the same Panel 7 pair as FP_01D but its own FP01 resource keys.
    /// </summary>
    [DeviceGroup(EDeviceGroup.Panel, 7)]
    [Display(Name = nameof(ResKeys.FP01Name), Description = nameof(ResKeys.FP01Description), ResourceType = typeof(ResManager))]
    FP_01,

    [DeviceGroup(EDeviceGroup.Detector, 1)]
    [Display(Name = nameof(ResKeys.IPDName), Description = nameof(ResKeys.IPDDescription), ResourceType = typeof(ResManager))]
    IPD,

    [DeviceGroup(EDeviceGroup.Detector, 1)]
    [Display(Name = nameof(ResKeys.IPTName), Description = nameof(ResKeys.IPTDescription), ResourceType = typeof(ResManager))]
    IPT,

    [DeviceGroup(EDeviceGroup.IC, 1)]
    [Display(Name = nameof(ResKeys.ICMBName), Description = nameof(ResKeys.ICMBDescription), ResourceType = typeof(ResManager))]
    IC_MB,

    [DeviceGroup(EDeviceGroup.DetectorExEridan, 1)]
    [Display(Name = nameof(ResKeys.IO102ExName), Description = nameof(ResKeys.IO102ExDescription), ResourceType = typeof(ResManager))]
    IO102_Ex,

    [DeviceGroup(EDeviceGroup.AnnunciatorEridan, 4)]
    [Display(Name = nameof(ResKeys.BC07SName), Description = nameof(ResKeys.BC07SDescription), ResourceType = typeof(ResManager))]
    BC_07S,

    [DeviceGroup(EDeviceGroup.DetectorEridan, 1)]
    [Display(Name = nameof(ResKeys.FDMSHAIridanName), Description = nameof(ResKeys.FDMSHAIridanDescription), ResourceType = typeof(ResManager))]
    FDMSHA_Eridan,

    [DeviceGroup(EDeviceGroup.StartModuleEridan, 4)]
    [Display(Name = nameof(ResKeys.RSDSHAIridanName), Description = nameof(ResKeys.RSDSHAIridanDescription), ResourceType = typeof(ResManager))]
    RSDSHA_Eridan,

    [DeviceGroup(EDeviceGroup.Detector, 1)]
    [Display(Name = nameof(ResKeys.IPDLName), Description = nameof(ResKeys.IPDLDescription), ResourceType = typeof(ResManager))]
    IPDL,

    /// <summary>
    /// POO_SPI is 103. The Gateway alias below has the same value, but only this field carries the
    /// DeviceGroup and Display attributes. Reading attributes through the field named Gateway finds
    /// none.
    /// </summary>
    [DeviceGroup(EDeviceGroup.Poo, 1)]
    [Display(Name = nameof(ResKeys.POOSPIName), Description = nameof(ResKeys.POOSPIDescription), ResourceType = typeof(ResManager))]
    POO_SPI,

    /// <summary>
    /// SHU, SHU_IN and SHU_OUT (104 to 106) are the last members with attributes. Every member
    /// after them has none, apart from the Display on PowerSupply.
    /// </summary>
    [DeviceGroup(EDeviceGroup.ExitModule, 7)]
    [Display(Name = nameof(ResKeys.SHUName), Description = nameof(ResKeys.SHUDescription), ResourceType = typeof(ResManager))]
    SHU,

    [DeviceGroup(EDeviceGroup.EntryModule, 4)]
    [Display(Name = nameof(ResKeys.SHUINName), Description = nameof(ResKeys.SHUINDescription), ResourceType = typeof(ResManager))]
    SHU_IN,

    [DeviceGroup(EDeviceGroup.ExitModule, 2)]
    [Display(Name = nameof(ResKeys.SHUOUTName), Description = nameof(ResKeys.SHUOUTDescription), ResourceType = typeof(ResManager))]
    SHU_OUT,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    ATP0310B24,
    /// <summary>
    /// The names from ATP0310B24 (107) to GasDetector (158) are in alphabetical order. Adding a
    /// name at its alphabetical place would renumber every name after it. None of these fields
    /// carries DeviceGroup or Display, so a reflection lookup of either on them finds nothing.
    /// </summary>
    ATP0310D24,
    ATP0310F24,
    ATP0310H24,
    Adapter485R,
    AdapterQuasar,
    AdapterREF,
    AmpcHH,
    AmpcHL,
    Annunciator,
    AspirationAnalogSystem,
    AspirationSmokeDetector,
    Audio,
    AudioSiren,
    BaseModule,
    Battery,
    Bleep,
    BluebusConcentratorModuleDualSided,
    BluebusConcentratorModuleSingleSided,
    Calm,
    Camera,
    Canusb,
    CardReader,
    CombinedDetector,
    ConfigurableRelayOutput,
    ConfigurableRelayOutputModule,
    Corridor,
    CrBus,
    Ctbm,
    Detector,
    DigitalInputACL,
    EEntry,
    EEntryAndExit,
    Ekz,
    Emoljn,
    EntryDevice,
    EntryKeyboardDevice,
    Ethernet,
    EthernetPanel,
    Exit,
    ExitDevice,
    ExternalPunchDevice,
    Fan,
    FireAlarm,
    FireDamper,
    FireSignalingInstallation,
    FireTerminal,
    FlameDetector,
    GLOBAL_ACTIVE_SHLEIF,
    GLOBAL_PASSIVE_SHLEIF,
    GPP,
    GasDetector,
    /// <summary>
    /// Because Gateway and POO_SPI share 103, Enum.Parse of either name gives the same value.
    /// ToString or Enum.GetName on 103 may return either name, so code should not rely on getting a
    /// particular one back.
    /// </summary>
    Gateway = POO_SPI, // the POO the Configurator builds (PooBuilderConfiguration) is the catalogue's POO_SPI
    /// <summary>
    /// The explicit 160 restarts the counting after the alias. Without it, Gemini would follow
    /// Gateway at 104, the value of SHU. 159 is left unused. One insertion among the names above
    /// would make GasDetector 159. A second would push it to 160, and the compiler accepts that
    /// silently as another alias of Gemini.
    /// </summary>
    Gemini = 160,
    GsmPanel,
    HKW,
    HKW2,
    HalfManualBlockPower,
    HeatDetector,
    ICR_RS_485,
    IP,
    IQUWKa,
    IndicatorDetector,
    IndoorSiren,
    InputModule,
    InterfaceModule,
    InternalReader,
    IpTerminal,
    IrSabotageEntry,
    KeyController,
    /// <summary>
    /// KeyPad (177) and Keypad (184) differ only in letter case. C# treats them as separate
    /// members, but Enum.Parse or TryParse with ignoreCase set to true cannot tell them apart by
    /// name.
    /// </summary>
    KeyPad,
    KeyPadMemory,
    KeyPadNfc,
    KeyPadProxim,
    KeyPadProximMemory,
    KeySam,
    Keyboard,
    Keypad,
    LeakageDevice,
    LeakageWaterSensor,
    LineGemini,
    LinearDetector,
    LocalAlarm,
    LocalController,
    MCPSDetector,
    Macro,
    MagneticDoorSensor,
    MirrorDetector,
    Modbus,
    MotionDetector,
    MpLs,
    NotActive,
    Options1,
    Options2,
    OutputModule,
    OutputModule810,
    P45Terminal,
    P45Touch,
    P45TouchX4,
    P60Touch,
    Panel,
    Pcron,
    Pioneer,
    PortGemini,
    PowerBlock,
    /// <summary>
    /// This Display sits on PowerSupply (212). It uses the string literal "PowerSupples" instead of
    /// nameof, so the key is not checked at compile time and is only resolved against ResManager at
    /// run time. No Description is set, so GetDescription returns null. There is no DeviceGroup.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "PowerSupples")] // the text of its group, EDeviceGroup.PowerSupply
    PowerSupply,
    PowerSupplyModule,
    PsCrBus,
    PsCrBusUk,
    Pump,
    PwM,
    PwM_4A,
    R2078,
    R2080,
    R2081m,
    R3035,
    R3035m,
    R3041,
    R3900,
    R3905,
    RFSirenGate,
    RKC,
    RKH314,
    RKL429A,
    RKME,
    RKPlus,
    RM2,
    RM2g,
    RM8,
    RS_485,
    RadArcticGsm,
    RadArcticRadio,
    RadioBleRepeater,
    RadioPanel,
    RecIndDetector,
    RefModule05,
    RefModule1or05,
    RefPulsar,
    Relay,
    RelayModule,
    RemoteButton,
    RemotePanel,
    Rm1,
    /// <summary>
    /// Rs485 (250) and RS_485 (236) are separate members with separate values. Because of the
    /// underscore, a case-insensitive parse of "rs485" matches only Rs485.
    /// </summary>
    Rs485,
    SDI,
    SQ,
    Sam,
    SecurityLightsDC,
    Setting,
    Shock,
    ShockConDetector,
    ShockDetector,
    ShuCan,
    ShuLoop,
    SimpleAlarmGroup,
    Siren,
    Sk002,
    SmokeDetector,
    SmokeMagnetReleaseModule,
    SoundSpeakerBc,
    SoundSpeakerDac,
    Sounder,
    SpLs,
    String,
    StrobeLight,
    SupplyWithBatteries,
    SupplyWithoutBatteries,
    SwitchingDevice,
    TemperatureDetector,
    Tm1,
    Tm2,
    Tm3,
    Valve,
    VestaDetector,
    VestaFire2,
    VestaFlash,
    VestaStorage,
    VideoCam,
    VirtualMagneticDoorSensor,
    VirtualOutput,
    WiFi,
    WirelessCardReader,
    WirelessKeypad,
    WirelessPanel,
    WirelessRelayModule,
    WirelessRepeater,
    WirelessSiren,
    Xs2000,
    ZI_MN,
    ZI_MZ,
    /// <summary>
    /// Zj is 297, the last implicitly numbered member. Gsm's explicit 298 follows directly after
    /// it.
    /// </summary>
    Zj,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    Ampc = AM_PC,
    /// <summary>
    /// Gsm to SINGLE_CHANNEL_RELAY take 298 to 316 with no gaps. Since 298 is Zj plus one, adding
    /// any member between Gemini and Zj would give Zj 298. The compiler would accept that, and Zj
    /// and Gsm would then share one number.
    /// </summary>
    Gsm = 298,
    Gwc8Dp = 299,
    Hwc8Dp = 300,
    IC = 301,
    IOSWITCHESV2 = 302,
    IpdAdvanced = 303,
    IpdEzop = 304,
    IpdLog = 305,
    Mall = 306,
    MultiExModuleVersionA = 307,
    MultiModuleVersionA = 308,
    MultiVersionA = 309,
    ONE_CHANNEL = 310,
    PSM = 311,
    PSM2 = 312,
    PowerSupplyPlus = 313,
    RadArcticControl = 314,
    SINGLE_CHANNEL_DETACT_EMULATION = 315,
    SINGLE_CHANNEL_RELAY = 316,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    AspirationDetector = 317,
    LedPanel = 318,
    LightSoundSiren = 319,
    LightSoundSirenOutdoor = 320,
    LinearSmokeDetector = 321,
    MultiCriteriaDetector = 322,
    PowerRelayModule = 323,
    RadioHeatDetector = 324,
    RadioSmokeDetector = 325,
    SirenOutdoor = 326,
    // Names the AxisPositive and AxisPosNeg models (Autogenerate) use; no catalogue entry lists them.
    AxisPositive = 327,
    AxisPositiveNegative = 328
}
