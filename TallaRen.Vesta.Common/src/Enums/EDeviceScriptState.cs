/*
 * Lists the device states scripts can compare against, numbered 0 to 23, each with a ResManager
 * display key made of the member name plus "_DeviceScriptState". Ok is 0, which makes it both the
 * default of an unset field and the value the string reader returns for unknown text. Script
 * tokens for these members are defined only in EDeviceScriptStateConverter, so renaming a member
 * does not change its token.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EDeviceScriptState
{
    /// <summary>
    /// The suffix keeps this key separate from same-named members of other state enums, such as Ok
    /// in the zone states, which have their own keys.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "Ok_DeviceScriptState")]
    Ok = 0,

    [Display(ResourceType = typeof(ResManager), Name = "NoAnswer_DeviceScriptState")]
    NoAnswer = 1,

    [Display(ResourceType = typeof(ResManager), Name = "TotalDust_DeviceScriptState")]
    TotalDust = 2,

    [Display(ResourceType = typeof(ResManager), Name = "BadNet_DeviceScriptState")]
    BadNet = 3,

    [Display(ResourceType = typeof(ResManager), Name = "BadNetKz_DeviceScriptState")]
    BadNetKz = 4,

    [Display(ResourceType = typeof(ResManager), Name = "BadNetBrk_DeviceScriptState")]
    BadNetBrk = 5,

    [Display(ResourceType = typeof(ResManager), Name = "TestKey_DeviceScriptState")]
    TestKey = 6,

    [Display(ResourceType = typeof(ResManager), Name = "NextDust_DeviceScriptState")]
    NextDust = 7,

    [Display(ResourceType = typeof(ResManager), Name = "TestShl_DeviceScriptState")]
    TestShl = 8,

    [Display(ResourceType = typeof(ResManager), Name = "Activated_DeviceScriptState")]
    Activated = 9,

    [Display(ResourceType = typeof(ResManager), Name = "Deactivated_DeviceScriptState")]
    Deactivated = 10,

    [Display(ResourceType = typeof(ResManager), Name = "InternalErr_DeviceScriptState")]
    InternalErr = 11,

    [Display(ResourceType = typeof(ResManager), Name = "Blocked_DeviceScriptState")]
    Blocked = 12,

    [Display(ResourceType = typeof(ResManager), Name = "WrongType_DeviceScriptState")]
    WrongType = 13,

    [Display(ResourceType = typeof(ResManager), Name = "Initing_DeviceScriptState")]
    Initing = 14,

    [Display(ResourceType = typeof(ResManager), Name = "BadInit_DeviceScriptState")]
    BadInit = 15,

    [Display(ResourceType = typeof(ResManager), Name = "Srabotal_DeviceScriptState")]
    Srabotal = 16,

    [Display(ResourceType = typeof(ResManager), Name = "LowPower_DeviceScriptState")]
    LowPower = 17,

    /// <summary>
    /// The token for this member is "more_1", with an underscore the member name lacks.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "More1_DeviceScriptState")]
    More1 = 18,

    [Display(ResourceType = typeof(ResManager), Name = "OtherProt_DeviceScriptState")]
    OtherProt = 19,

    [Display(ResourceType = typeof(ResManager), Name = "NotWorkMode_DeviceScriptState")]
    NotWorkMode = 20,

    [Display(ResourceType = typeof(ResManager), Name = "Undefined_DeviceScriptState")]
    Undefined = 21,

    [Display(ResourceType = typeof(ResManager), Name = "Unexpected_DeviceScriptState")]
    Unexpected = 22,

    /// <summary>
    /// The highest value is 23; the writer throws for anything above it.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "Unused_DeviceScriptState")]
    Unused = 23
}
