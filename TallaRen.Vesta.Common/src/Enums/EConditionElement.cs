using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /*! enum: EConditionElement
    * Элементы условия
    */
    public enum EConditionElement
    {
        // Устройство
        [Display(ResourceType = typeof(ResManager), Name = "DeviceConditionElement")]
        Device = 0,

        // Датчик
        [Display(ResourceType = typeof(ResManager), Name = "RayConditionElement")]
        Ray = 1,
        /// <summary>
        /// Values are assigned explicitly and out of declaration order, so the numbers rather than
        /// the order identify each element; a new element needs an unused number such as 10.
        /// </summary>
        [Display(ResourceType = typeof(ResManager), Name = "GroupConditionElement")]
        Group = 6,
        [Display(ResourceType = typeof(ResManager), Name = "OnOffConditionElement")]
        OnOff = 7,

        // Пульт (новый интерфейс)
        [Display(ResourceType = typeof(ResManager), Name = "PanelConditionElement")]
        Panel = 2,
        /// <summary>
        /// Keyboard is 8 although it is listed under the panel heading, so reordering these entries
        /// must keep the explicit numbers unchanged.
        /// </summary>
        [Display(ResourceType = typeof(ResManager), Name = "KeyboardConditionElement")]
        Keyboard = 8,

        // Внутренний канал (новый интерфейс)
        [Display(ResourceType = typeof(ResManager), Name = "ICConditionElement")]
        IC = 9,

        // Глобальный режим
        [Display(ResourceType = typeof(ResManager), Name = "GlobalTacticConditionElement")]
        GlobalTactic = 3,

        // Скриптовая переменная
        [Display(ResourceType = typeof(ResManager), Name = "ScriptFlagConditionElement")]
        ScriptFlag = 4,

        // Таймер
        [Display(ResourceType = typeof(ResManager), Name = "TimerConditionElement")]
        Timer = 5,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        BlockLogicPanel = 11,
        ClosedZone = 12,
        ClosingZone = 13,
        CommonRoom = 15,
        DbTime = 16,
        DeviceLogicPanel = 17,
        DeviceLogicZone = 18,
        DeviceState = 19,
        Fake = 20,
        Gate = 21,
        LogicModule = 24,
        RestoreZone = 27,
        SaveZone = 28,
        Schedule = 29,
        Sgd = 32,
        Tactic = 34,
        TacticState = 35,
        Variable = 36,
        Zone = 37,
        // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
        MutingArea = 38,
        // The script selectors' words for members above, with the same Display (ToString may print either name of a value).
        // The selectors list them in the order the first ten members are declared: Outputs, Sensors, Groups,
        // GroupsAlarms, MotionSensors, Code, Attempts, State, ScriptFlags, Timer.
        [Display(ResourceType = typeof(ResManager), Name = "DeviceConditionElement")]
        Outputs = Device,
        [Display(ResourceType = typeof(ResManager), Name = "RayConditionElement")]
        Sensors = Ray,
        [Display(ResourceType = typeof(ResManager), Name = "GroupConditionElement")]
        Groups = Group,
        [Display(ResourceType = typeof(ResManager), Name = "OnOffConditionElement")]
        GroupsAlarms = OnOff,
        [Display(ResourceType = typeof(ResManager), Name = "PanelConditionElement")]
        MotionSensors = Panel,
        [Display(ResourceType = typeof(ResManager), Name = "KeyboardConditionElement")]
        Code = Keyboard,
        [Display(ResourceType = typeof(ResManager), Name = "ICConditionElement")]
        Attempts = IC,
        [Display(ResourceType = typeof(ResManager), Name = "ScriptFlagConditionElement")]
        ScriptFlags = ScriptFlag,
        [Display(ResourceType = typeof(ResManager), Name = "GlobalTacticConditionElement")]
        State = GlobalTactic
    }
}
