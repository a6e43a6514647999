using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    /// <summary>
    /// Represents the configuration settings for the MGN zone.
    /// </summary>
    public sealed class MGN : XmlZone
    {
        /// <summary>
        /// Получает или устанавливает признак, что МГН заблокирован.
        /// </summary>
        /// <value>МГН заблокирован</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public string Blocked { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага, который разблокирует модуль МГН..
        /// </summary>
        /// <value>Значение типа <see cref="long"/>, представляющее номер флага, который разблокирует модуль МГН</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public long StartFromFlg { get; set; }

        /// <summary>
        /// Получает или устанавливает номер или группу флагов, при появлении которых запускается МГН.
        /// </summary>
        /// <value>Номер флага запуска</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public long FlgIfStart { get; set; }

        /// <summary>
        /// Получает или устанавливает номер или группу флагов, при появлении которых останавливается работа модуля.
        /// </summary>
        /// <value>Номер или группу флагов, при появлении которых останавливается работа модуля</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public long BlockStartFlg { get; set; }

        /// <summary>
        /// Получает или устанавливает значение задержки запуска в секундах.
        /// </summary>
        /// <value>Задержка запуска в секундах</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public string StartDelay { get; set; }

        /// <summary>
        /// Получает или устанавливает значение задержки запуска в секундах для второй группы.
        /// </summary>
        /// <value>Задержка запуска в секундах</value>
        [Format(Format = XmlDataFormat.Ascii)]
        [DefaultValue("0")]
        [Display(Name = nameof(ResManager.StartDelay2Group), ResourceType = typeof(ResManager))]
        public string StartDelay2 { get; set; }

        /// <summary>
        /// Получает или устанавливает значение задержки запуска в секундах для третьей группы.
        /// </summary>
        /// <value>Задержка запуска в секундах</value>
        [Format(Format = XmlDataFormat.Ascii)]
        [DefaultValue("0")]
        [Display(Name = nameof(ResManager.StartDelay3Group), ResourceType = typeof(ResManager))]
        public string StartDelay3 { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага, перевод которого в активное положение приводит к включению МГН (левый ТДС, AUTOON).
        /// </summary>
        /// <value>Номер флага окончательного запуска МГН. Номер является базовым, т.е по этому номеру и трем следующим определяется реальная запись флага</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public string AutoOnInit { get; set; }

        /// <summary>
        /// Получает или устанавливает признак является ли зона звуковой.
        /// </summary>
        /// <value>Зона является звуковой</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public string IsSoundZone { get; set; }

        /// <summary>
        /// Получает или устанавливает признак является ли зона дымовой.
        /// </summary>
        /// <value>Зона является дымовой</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public string IsSmokeZone { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что после истечения времени включения сирены внешнего оповещения нажатием кнопки «Дверь»,
        /// в случае повышения состояния охранного шлейфа включить ее. После этого уже не учитывается наличие шлейфа в активном состоянии.
        /// </summary>
        /// <value>После истечения времени включения сирены внешнего оповещения нажатием кнопки «Дверь» включить сирену</value>
        [Format(Format = XmlDataFormat.Ascii)]
        public string SkipStartMsg { get; set; }

        /// <summary>
        /// Получает или устанавливает номер или группа флагов зоны МГН, при наличии которых запускается МГН вместе с АУПС.
        /// </summary>
        [Format(Format = XmlDataFormat.Ascii)]
        public string ZoneIfStart { get; set; }

        /// <summary>
        /// Checks the evacuation-notification zone the same way APT does, but on fewer fields. Only
        /// Blocked, the three start delays, AutoOnInit and SkipStartMsg are checked.
        /// </summary>
        public override string CheckSettings()
        {
            // Collects every fault before returning, so one message reports them all.
            var checkResults = new List<string>();
            
            // Blocked is serialized as Ascii here, but it is still checked as the exact string "0"
            // or "1". Null is an error.
            if (Blocked != "0" && Blocked != "1")
                checkResults.Add($"{ResManager.BlockedGroup} {ResManager.Value} {Blocked}");
            // StartDelay is required, and parsed values above 255 are reported.
            if (StartDelay == null || (int.TryParse(StartDelay, out var startDelayValue) && startDelayValue > 255))
                checkResults.Add($"{ResManager.StartDelayGroup} {ResManager.Value} {StartDelay}");
            // StartDelay2 and StartDelay3 may be null, matching their DefaultValue("0"). Only
            // values above 255 are rejected.
            if (StartDelay2 != null && (int.TryParse(StartDelay2, out var startDelay2Value) && startDelay2Value > 255))
                checkResults.Add($"{ResManager.StartDelay2Group} {ResManager.Value} {StartDelay2}");
            if (StartDelay3 != null && (int.TryParse(StartDelay3, out var startDelay3Value) && startDelay3Value > 255))
                checkResults.Add($"{ResManager.StartDelay3Group} {ResManager.Value} {StartDelay3}");

            // AutoOnInit is described as a base flag number that covers itself and the next three.
            // This check, however, accepts only "0" or "1".
            if (AutoOnInit != "0" && AutoOnInit != "1")
                checkResults.Add($"{ResManager.AutoOnInit} {ResManager.Value} {AutoOnInit}");
            // SkipStartMsg must be "0" or "1", and null is an error. IsSoundZone, IsSmokeZone and
            // ZoneIfStart are not checked.
            if (SkipStartMsg != "0" && SkipStartMsg != "1")
                checkResults.Add($"{ResManager.SkipStartMsg} {ResManager.Value} {SkipStartMsg}");

            // Uses ZoneHasErrors with the Id, in the same format as the APT and ONOFF zones.
            return checkResults.Any() ? string.Format(ResManager.ZoneHasErrors, Id, string.Join(", ", checkResults)) : string.Empty;
        }
    }
}
