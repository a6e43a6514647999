/*
 * Enumerates script actions as explicit numbers from 0 to 36 with no gaps. Values 0 to 15 each
 * carry a Display attribute whose name is resolved from a ResManager property, and values 16 to 36
 * carry none. Each name is given through nameof, so renaming or removing a resource property stops
 * the build.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Zone actions use resource keys ending in _ZoneScriptActive, and panel actions use keys
    /// ending in _PanelScriptActive. SetDeviceActive uses neither.
    /// </summary>
    public enum EActionScript
    {
        /// <summary>
        /// SetDeviceActive is 0, so an uninitialized field of this type reads as SetDeviceActive.
        /// </summary>
        [Display(Name = nameof(ResManager.SetDeviceActive), ResourceType = typeof(ResManager))]
        SetDeviceActive = 0,

        [Display(Name = nameof(ResManager.SetZoneStartNow_ZoneScriptActive), ResourceType = typeof(ResManager))]
        SetZoneStartNow = 1,

        [Display(Name = nameof(ResManager.SetZoneFire_ZoneScriptActive), ResourceType = typeof(ResManager))]
        SetZoneFire = 2,

        [Display(Name = nameof(ResManager.SetZoneFire2_ZoneScriptActive), ResourceType = typeof(ResManager))]
        SetZoneFire2 = 3,

        /// <summary>
        /// The digit in a name is not its value: SetZoneStartDelay2 is 4 and SetZoneFire2 is 3.
        /// </summary>
        [Display(Name = nameof(ResManager.SetZoneStartDelay2_ZoneScriptActive), ResourceType = typeof(ResManager))]
        SetZoneStartDelay2 = 4,

        [Display(Name = nameof(ResManager.SetZoneStartDelay3_ZoneScriptActive), ResourceType = typeof(ResManager))]
        SetZoneStartDelay3 = 5,
        
        [Display(Name = nameof(ResManager.ResetAll_PanelScriptActive), ResourceType = typeof(ResManager))]
        ResetAll = 6,

        /// <summary>
        /// StopSound here is 7, while EAccessKeyAction.StopSound is 14, so the two enums share the
        /// name but not the number.
        /// </summary>
        [Display(Name = nameof(ResManager.StopSound_PanelScriptActive), ResourceType = typeof(ResManager))]
        StopSound = 7,

        [Display(Name = nameof(ResManager.StopSmoke_PanelScriptActive), ResourceType = typeof(ResManager))]
        StopSmoke = 8,

        [Display(Name = nameof(ResManager.SetTactic_PanelScriptActive), ResourceType = typeof(ResManager))]
        SetTactic = 9,

        [Display(Name = nameof(ResManager.SetFlag_PanelScriptActive), ResourceType = typeof(ResManager))]
        SetFlag = 10,

        [Display(Name = nameof(ResManager.StopFlag_PanelScriptActive), ResourceType = typeof(ResManager))]
        StopFlag = 11,

        [Display(Name = nameof(ResManager.StartTimer_PanelScriptActive), ResourceType = typeof(ResManager))]
        StartTimer = 12,

        [Display(Name = nameof(ResManager.StopTimer_PanelScriptActive), ResourceType = typeof(ResManager))]
        StopTimer = 13,

        /// <summary>
        /// Zone actions do not form one range: they are 1 to 5 plus 14 and 15, on both sides of the
        /// panel actions 6 to 13.
        /// </summary>
        [Display(Name = nameof(ResManager.SetZoneActive_ZoneScriptActive), ResourceType = typeof(ResManager))]
        SetZoneActive = 14,

        /// <summary>
        /// This reuses the SetZoneFire2 resource key with a _Group suffix. It takes value 15, after
        /// SetZoneActive.
        /// </summary>
        [Display(Name = nameof(ResManager.SetZoneFire2_ZoneScriptActive_Group), ResourceType = typeof(ResManager))]
        SetZoneFire2Group = 15,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        ClearAllFaultsDkpzVr = 16,
        /// <summary>
        /// ClearAllFaultsDkpzVr (16) through WorkMessageLv (36) are in alphabetical order with
        /// consecutive values and have no Display attribute, so no localized name resolves for
        /// them.
        /// </summary>
        ClearAllFaultsVr = 17,
        CommandLc = 18,
        DelTimerAndResetFlagPd = 19,
        DelTimerAndSetFlagPd = 20,
        DelTimerAndStartSelfVr = 21,
        DelTimerPd = 22,
        GotoTimerVr = 23,
        LineLd = 24,
        NormalLv = 25,
        ResetFlagPd = 26,
        ResetGlobalFlagVr = 27,
        SetFlagPd = 28,
        SetGlobalFlagVr = 29,
        StartPl = 30,
        StopAllButStopFromVr = 31,
        StopPl = 32,
        TabDigitLl = 33,
        TabNameLl = 34,
        TimerMsgLv = 35,
        /// <summary>
        /// WorkMessageLv is the highest value at 36. A member inserted in alphabetical position
        /// must still take an unused number so that the other values stay unchanged.
        /// </summary>
        WorkMessageLv = 36
    }
}
