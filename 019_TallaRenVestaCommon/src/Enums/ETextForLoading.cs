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

        // Names the Configurator (002) uses, appended so earlier members keep their numbers.
        EmptyField,
        LoopName,
        Note,
        Room,
        RoomName
    }
}
