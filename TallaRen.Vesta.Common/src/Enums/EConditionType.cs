/*
 * Enumerates the conditions a script can test, arranged in blocks for devices, panels, general and
 * zone conditions, global mode, script flags and timers. Values are implicit, so each member's
 * number is its position in the declaration, counting from 0. Every member up to IfTimerJustOff
 * pairs a ConditionGroup category from EConditionGroup with a Display resource key in ResManager;
 * the trailing members carry neither. Adding or reordering a member anywhere before the end shifts
 * the number of every member after it.
 */
using TallaRen.Vesta.Common.Attribute;
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /*! enum: ConditionType
    * Типы условий
    */
    public enum EConditionType
    {
        // Устройство
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceConnect")]
        IfDeviceConnect,
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceStateOk")]
        IfDeviceStateOk,
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceAlarm")]
        IfDeviceAlarm,
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceActive")]
        IfDeviceActive,
        /// <summary>
        /// Device defects take values 4 to 7; IfDeviceBadNetBrk and IfDeviceBadNetKz are values of
        /// their own after IfDeviceBadNet, so matching IfDeviceBadNet alone does not take them in.
        /// </summary>
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceInternalErr")]
        IfDeviceInternalErr,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceBadNet")]
        IfDeviceBadNet,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceBadNetBrk")]
        IfDeviceBadNetBrk,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceBadNetKz")]
        IfDeviceBadNetKz,
        /// <summary>
        /// IfDeviceIniting (8) and IfDeviceBlocked (9) are filed under State, whereas the panel's
        /// initing and block conditions at 22 and 23 are filed under StateElement, so the two sets
        /// fall into different categories.
        /// </summary>
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceIniting")]
        IfDeviceIniting,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfDeviceBlocked")]
        IfDeviceBlocked,

        // Пульт

        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfResetAll")]
        IfResetAll,
        /// <summary>
        /// IfResetAll (10) and IfPanelNoAnswer (11) open the panel block in General; the panel
        /// defects follow at 12 to 21.
        /// </summary>
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelNoAnswer")]
        IfPanelNoAnswer,
        /// <summary>
        /// Ten consecutive Defect members, IfPanelFail through IfPanelPower2Fail, take values 12 to
        /// 21; for example IfPanelRS1Fail is the sixth of them, 12 + 5 = 17.
        /// </summary>
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelFail")]
        IfPanelFail,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelShort1")]
        IfPanelShort1,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelShort2")]
        IfPanelShort2,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelBreak")]
        IfPanelBreak,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelLeakage")]
        IfPanelLeakage,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelRS1Fail")]
        IfPanelRS1Fail,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelRS2Fail")]
        IfPanelRS2Fail,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelRSLoopFail")]
        IfPanelRSLoopFail,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelPower1Fail")]
        IfPanelPower1Fail,
        [ConditionGroup(EConditionGroup.Defect)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelPower2Fail")]
        IfPanelPower2Fail,
        /// <summary>
        /// StateElement is used only by the seven panel members from here, values 22
        /// (IfPanelIniting) to 28 (IfPanelStartStoped); no device or zone condition is filed under
        /// it.
        /// </summary>
        [ConditionGroup(EConditionGroup.StateElement)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelIniting")]
        IfPanelIniting,
        [ConditionGroup(EConditionGroup.StateElement)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelBlock")]
        IfPanelBlock,
        [ConditionGroup(EConditionGroup.StateElement)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelFire")]
        IfPanelFire,
        [ConditionGroup(EConditionGroup.StateElement)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelAtten")]
        IfPanelAtten,
        [ConditionGroup(EConditionGroup.StateElement)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelStart")]
        IfPanelStart,
        [ConditionGroup(EConditionGroup.StateElement)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelAutoOff")]
        IfPanelAutoOff,
        [ConditionGroup(EConditionGroup.StateElement)]
        [Display(ResourceType = typeof(ResManager), Name = "IfPanelStartStoped")]
        IfPanelStartStoped,

        // Общие условия
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfStopSound")]
        IfStopSound,
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfStopSmoke")]
        IfStopSmoke,
        /// <summary>
        /// IfRayActive (31) and IfGroupActive (32) sit among the general conditions and carry
        /// General, like IfStopSound (29) and IfStopSmoke (30).
        /// </summary>
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfRayActive")]
        IfRayActive,
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfGroupActive")]
        IfGroupActive,
        /// <summary>
        /// IfZoneFail (33) is filed under General, not State, so it is not among the zone states
        /// that follow.
        /// </summary>
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneFail")]
        IfZoneFail,
        /// <summary>
        /// Thirteen zone states take values 34 (IfZoneStateOk) to 46 (IfZoneStatePassive), all
        /// filed under State; IfZoneStateStartStoped is the tenth, 34 + 9 = 43.
        /// </summary>
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateOk")]
        IfZoneStateOk,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateAlarm")]
        IfZoneStateAlarm,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateIniting")]
        IfZoneStateIniting,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateBlocked")]
        IfZoneStateBlocked,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateAutoOff")]
        IfZoneStateAutoOff,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateAutoOn")]
        IfZoneStateAutoOn,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateAttention")]
        IfZoneStateAttention,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateStartPrepare")]
        IfZoneStateStartPrepare,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateStartPause")]
        IfZoneStateStartPause,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateStartStoped")]
        IfZoneStateStartStoped,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateStartNotGerm")]
        IfZoneStateStartNotGerm,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStateActivated")]
        IfZoneStateActivated,
        [ConditionGroup(EConditionGroup.State)]
        [Display(ResourceType = typeof(ResManager), Name = "IfZoneStatePassive")]
        IfZoneStatePassive,

        // Глобальный режим
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfGFlagSet")]
        IfGFlagSet,
        /// <summary>
        /// Global mode conditions come as a set/clear pair, IfGFlagSet = 47 and IfGFlagClr = 48;
        /// the script flag pair follows at 49 and 50.
        /// </summary>
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfGFlagClr")]
        IfGFlagClr,

        // Скриптовые переменные
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfLFlagSet")]
        IfLFlagSet,
        /// <summary>
        /// IfLFlagClr (50) is the clear half of the script flag pair; both carry General, like
        /// every member from IfGFlagSet to IfTimerJustOff.
        /// </summary>
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfLFlagClr")]
        IfLFlagClr,

        // Таймер
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfTimerOn")]
        IfTimerOn,
        /// <summary>
        /// Timer conditions take 51 to 53; IfTimerJustOff (53) is the last member with attributes.
        /// </summary>
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfTimerOff")]
        IfTimerOff,
        [ConditionGroup(EConditionGroup.General)]
        [Display(ResourceType = typeof(ResManager), Name = "IfTimerJustOff")]
        IfTimerJustOff,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Attempts,
        /// <summary>
        /// Attempts, just above, is 54, and ControllerInput is 55. EConditionElement also has a
        /// member named Attempts, but there it equals IC (9), so converting between the two enums
        /// by number and by name gives different members. A member added anywhere before this block
        /// would renumber all eight of these.
        /// </summary>
        ControllerInput,
        ControllerInputControllerOnly,
        /// <summary>
        /// ExistAlarm (57) through NotExistAlarm (61) have no ConditionGroup and no Display
        /// attribute, so reflection over them finds neither; for example NoneAttention is 60.
        /// </summary>
        ExistAlarm,
        ExistAttention,
        NoneAlarmAttention,
        NoneAttention,
        NotExistAlarm
    }
}
