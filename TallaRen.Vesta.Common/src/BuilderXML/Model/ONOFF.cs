using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    /// <summary>
    /// Общая зона «ВКЛ/ВЫКЛ»
    /// </summary>
    public sealed class ONOFF : XmlZone
    {
        /// <summary>
        /// Зона заблокирована
        /// isObligatory - TRUE
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string Blocked { get; set; }

        /// <summary>
        /// Номер или группа флагов разрешения пуска для данного подразделения. Ставится после того, как были запущены нужные насосы (при необходимости), тепловые завесы, был закрыт клапан на спринклерную установку и т.д. Об этом, как правило, сообщает автоматика. 
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public long StartFromFlg { get; set; }

        /// <summary>
        /// Зона (для зоны PA/FA — ее резервная зона), при получении которой перейдет в состояние ПОЖАР подразделение начнет автоматический запуск.
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StartFromZone { get; set; }

        /// <summary>
        /// Номер или группа флагов останова для данного подразделения.
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public long StopFromFlg { get; set; }

        /// <summary>
        ///  Зона, при получении которой перейдет в состояние ПОЖАР подразделение прекратит работу
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StopFromZone { get; set; }

        /// <summary>
        /// Номер или группа флагов, перевод которого в активное положение приводит к включению подразделения пуска.
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public long FlgIfStart { get; set; }

        /// <summary>
        /// Время задержки включения в секундах.
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StartDelay { get; set; }

        /// <summary>
        /// Время задержки выключения в секундах.
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StopDelay { get; set; }

        /// <summary>
        /// Номер или группа флагов, перевод которого в активное положение приводит к включению режима АВТОМАТИЧЕСКИЙ при включении питания.
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string InitOn { get; set; }

        /// <summary>
        /// Если 1, то зона выключается при потере связи
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StopIfNoStart { get; set; }

        /// <summary>
        /// Если 1, то не сбрасывается при RESET
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string IgnoreReset { get; set; }

        /// <summary>
        /// Checks the general on/off zone: Blocked, the start and stop delays, and three "0"/"1"
        /// flags. It returns string.Empty or one ZoneHasErrors message.
        /// </summary>
        public override string CheckSettings()
        {
            // All checks run before the result is built.
            var checkResults = new List<string>();

            // Blocked is read once into a local for the comparison. The message then uses the
            // property, which holds the same value.
            var blocked = Blocked;
            if (blocked != "0" && blocked != "1")
                checkResults.Add($"{ResManager.BlockedGroup} {ResManager.Value} {Blocked}");
            // StartDelay is required, so null is an error. "255" passes and "256" is reported.
            if (StartDelay == null || (int.TryParse(StartDelay, out var startDelayValue) && startDelayValue > 255))
                checkResults.Add($"{ResManager.StartDelayGroup} {ResManager.Value} {StartDelay}");
            // StopDelay has the same rule as StartDelay and is reported under StopDelayGroup.
            if (StopDelay == null || (int.TryParse(StopDelay, out var stopDelayValue) && stopDelayValue > 255))
                checkResults.Add($"{ResManager.StopDelayGroup} {ResManager.Value} {StopDelay}");

            // InitOn is documented as a flag number, but only "0" or "1" is accepted here. Null is
            // an error.
            if (InitOn != "0" && InitOn != "1")
                checkResults.Add($"{ResManager.InitOn} {ResManager.Value} {InitOn}");
            // StopIfNoStart must be exactly "0" or "1".
            if (StopIfNoStart != "0" && StopIfNoStart != "1")
                checkResults.Add($"{ResManager.StopIfNoStart} {ResManager.Value} {StopIfNoStart}");
            // IgnoreReset must be exactly "0" or "1". StartFromZone and StopFromZone are not
            // checked.
            if (IgnoreReset != "0" && IgnoreReset != "1")
                checkResults.Add($"{ResManager.IgnoreReset} {ResManager.Value} {IgnoreReset}");

            // Returns string.Empty when nothing failed. Otherwise the Id and the ", "-joined
            // faults go into ZoneHasErrors.
            return checkResults.Any() ? string.Format(ResManager.ZoneHasErrors, Id, string.Join(", ", checkResults)) : string.Empty;
        }
    }
}
