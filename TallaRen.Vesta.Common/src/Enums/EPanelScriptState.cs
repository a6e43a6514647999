/*
 * Lists panel states for scripts, numbered 0 to 17, with display keys suffixed
 * "_PanelScriptState". Unlike the device and zone states, the zero value here is NoAnswer rather
 * than an Ok state. As a result, both an unset field and any unrecognised token read as NoAnswer.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EPanelScriptState
{
    /// <summary>
    /// Tokens are written separately in EPanelScriptStateConverter, so renaming a member here
    /// leaves its script text unchanged.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "NoAnswer_PanelScriptState")]
    NoAnswer = 0,

    [Display(ResourceType = typeof(ResManager), Name = "Fail_PanelScriptState")]
    Fail = 1,

    [Display(ResourceType = typeof(ResManager), Name = "Fire_PanelScriptState")]
    Fire = 2,

    [Display(ResourceType = typeof(ResManager), Name = "Atten_PanelScriptState")]
    Atten = 3,

    [Display(ResourceType = typeof(ResManager), Name = "Start_PanelScriptState")]
    Start = 4,

    [Display(ResourceType = typeof(ResManager), Name = "StartStoped_PanelScriptState")]
    StartStoped = 5,

    [Display(ResourceType = typeof(ResManager), Name = "AutoOff_PanelScriptState")]
    AutoOff = 6,

    [Display(ResourceType = typeof(ResManager), Name = "Short1_PanelScriptState")]
    Short1 = 7,

    [Display(ResourceType = typeof(ResManager), Name = "Short2_PanelScriptState")]
    Short2 = 8,

    [Display(ResourceType = typeof(ResManager), Name = "Break_PanelScriptState")]
    Break = 9,

    [Display(ResourceType = typeof(ResManager), Name = "Leakage_PanelScriptState")]
    Leakage = 10,

    /// <summary>
    /// The RS and Power members keep their digit in the token without an underscore, as in
    /// "rs1_fail" and "power2_fail".
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "RS1Fail_PanelScriptState")]
    RS1Fail = 11,

    [Display(ResourceType = typeof(ResManager), Name = "RS2Fail_PanelScriptState")]
    RS2Fail = 12,

    [Display(ResourceType = typeof(ResManager), Name = "Power1Fail_PanelScriptState")]
    Power1Fail = 13,

    [Display(ResourceType = typeof(ResManager), Name = "Power2Fail_PanelScriptState")]
    Power2Fail = 14,

    [Display(ResourceType = typeof(ResManager), Name = "RSLoopFail_PanelScriptState")]
    RSLoopFail = 15,

    [Display(ResourceType = typeof(ResManager), Name = "Initing_PanelScriptState")]
    Initing = 16,

    [Display(ResourceType = typeof(ResManager), Name = "Block_PanelScriptState")]
    Block = 17
}
