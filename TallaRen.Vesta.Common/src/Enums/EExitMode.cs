/*
 * Gives exit states fixed numbers, captioned by fixed literals rather than ResManager keys.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EExitMode
{
    [Display(Name = "Выключено")]
    Off = 0,
    [Display(Name = "Включено")]
    On = 1,
    [Display(Name = "Мигает")]
    Blink = 2
}
