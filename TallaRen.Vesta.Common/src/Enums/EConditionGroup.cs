/*
 * Lists the four categories a condition type can be filed under, with explicit values 0 to 3; each
 * Display Name is a resource key resolved through ResManager for the shown text.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /*! enum: EConditionGroup
    * Разбивка условий на группы
    */
    public enum EConditionGroup
    {
        [Display(ResourceType = typeof(ResManager), Name = "ConditionGroupGeneral")]
        General = 0,

        [Display(ResourceType = typeof(ResManager), Name = "ConditionGroupDefect")]
        Defect = 1,

        [Display(ResourceType = typeof(ResManager), Name = "ConditionGroupState")]
        State = 2,

        [Display(ResourceType = typeof(ResManager), Name = "ConditionGroupStateElement")]
        StateElement = 3,
    }
}
