using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Заполнение плана этажа текстом
    /// </summary>
    public enum ETextForLoading
    {
        /// <summary>
        /// Names are fixed literals, not localized; None is last, so its ordinal changes whenever a
        /// member is added before it.
        /// </summary>
        [Display(Name = "Адрес")]
        Address,

        [Display(Name = "Тип")]
        Type,

        [Display(Name = "Этаж")]
        Floor,

        [Display(Name = "Номер помещения")]
        NumberRoom,

        [Display(Name = "Название помещения")]
        NameRoom,

        [Display(Name = "Описание")]
        Description,

        [Display(Name = "Примечание")]
        Notation,

        [Display(Name = "Нет")]
        None,

        // The names the Configurator gives the same parts (its text builder's cases follow the order above).
        // Aliases carry their member's text: which of a value's names the runtime prints is not fixed.
        [Display(Name = "Нет")]
        EmptyField = None,
        [Display(Name = "Тип")]
        LoopName = Type,
        [Display(Name = "Примечание")]
        Note = Notation,
        [Display(Name = "Номер помещения")]
        Room = NumberRoom,
        [Display(Name = "Название помещения")]
        RoomName = NameRoom
    }
}
