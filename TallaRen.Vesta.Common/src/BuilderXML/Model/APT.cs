using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    /// <summary>
    /// Представляет конфигурацию Автоматического Пожаротушения, включая его настройки, задержки и флаги.
    /// </summary>
    public sealed class APT : XmlZone
    {
        /// <summary>
        /// Получает или устанавливает строку, представляющую состояние блокировки.
        /// </summary>
        /// <value>Строка, обозначающая, заблокировано ли АПТ ("0" или "1").</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string Blocked { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага, который разблокирует модуль АПТ.
        /// </summary>
        /// <value>Значение типа <see cref="long"/>, представляющее номер флага, который разблокирует модуль АПТ</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public long StartFromFlg { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага, перевод которого в активное положение приводит к запуску АПТ.
        /// </summary>
        /// <value>Значение флага запуска по взведению указанного флага</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public long FlgIfStart { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага, который указывает, что АПТ был остановлен кнопкой пуска/останова
        /// </summary>
        /// <value>Значение флага блокировки запуска</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public long BlockStartFlg { get; set; }

        /// <summary>
        /// Получает или устанавливает время задержки запуска в секундах.
        /// </summary>
        /// <value>Время задержки запуска в секундах</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StartDelay { get; set; } 

        /// <summary>
        /// Получает или устанавливает время задержки запуска в секундах для второй группы.
        /// </summary>
        /// <value>Время задержки запуска в секундах</value>
        [Format(Format = XmlDataFormat.SignedDecimal)]
        [DefaultValue("0")]
        [Display(Name = nameof(ResManager.StartDelay2Group), ResourceType = typeof(ResManager))]
        public string StartDelay2 { get; set; }

        /// <summary>
        /// Получает или устанавливает время задержки запуска в секундах для третьей группы.
        /// </summary>
        /// <value>Время задержки запуска в секундах</value>
        [Format(Format = XmlDataFormat.SignedDecimal)]
        [DefaultValue("0")]
        [Display(Name = nameof(ResManager.StartDelay3Group), ResourceType = typeof(ResManager))]
        public string StartDelay3 { get; set; }

        /// <summary>
        /// Получает или устанавливает максимальное допустимое время, отсчитываемое с момента начала перехода модуля АПТ в состояние АВТОМАТ в секундах.
        /// </summary>
        /// <value>Максимальное допустимое время, отсчитываемое с момента начала перехода модуля АПТ в состояние АВТОМАТ в секундах</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StartStepTime { get; set; }

        /// <summary>
        /// Получает или устанавливает предельное количество ступеней запуска АПТ.
        /// </summary>
        /// <value>Предельное количество ступеней запуска АПТ</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StartStepCount { get; set; }

        /// <summary>
        ///  Получает или устанавливает время успешного запуска автомата в секундах.
        /// </summary>
        /// <value>Максимальное время, в течении которого должен завершиться автоматический запуск по всем ступеням</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StartSuccessTime { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага, который включает/выключает режим АВТ подразделения.
        /// </summary>
        /// <value>Номер или группа флагов, которые включают/выключают режим АВТ подразделения</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string AutoOnInit { get; set; }

        /// <summary>
        /// Получает или устанавливает признак наличия на объекте звуковых оповещателей, чья работа контролируется, 
        /// и необходимости использования логики отмены, приостановки или отложенного запуска пуска в зависимости от оповещений.
        /// </summary>
        /// <value>Наличие на объекте звуковых оповещателей, чья работа контролируется</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string IsSoundZone { get; set; }

        /// <summary>
        /// Получает или устанавливает признак наличия на объекте ИПДЛ, чья работа контролируется, 
        /// и необходимости использования логики отмены, приостановки или отложенного запуска пуска в зависимости от оповещений.
        /// </summary>
        /// <value>Наличие на объекте ИПДЛ, чья работа контролируется</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string IsSmokeZone { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что после истечения времени включения сирены внешнего оповещения нажатием кнопки «Дверь»,
        /// в случае повышения состояния охранного шлейфа включить её. После этого уже не учитывается наличие шлейфа в активном состоянии.
        /// </summary>
        /// <value>После истечения времени включения сирены внешнего оповещения нажатием кнопки «Дверь» включить сирену</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string SkipStartMsg { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что запуск АПТ отменяется в случае получения информации о пожаре в резервной зоне.
        /// </summary>
        /// <value>Запуск АПТ отменяется в случае получения информации о пожаре в резервной зоне</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StopIfStartReserve { get; set; }

        /// <summary>
        /// Получает или устанавливает параметр, который при непрохождении зоной подразделения теста на самоконтроль или неисправности ИСО
        /// включает резервную зону этого подразделения.
        /// </summary>
        /// <value>Если зона в состоянии неисправность, то резервная зона переходит в состояние «пожар»</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string StartReserveIfSuccessOff { get; set; }

        /// <summary>
        /// Получает или устанавливает нужно ли рука восстанавливать режим автоматического запуска подразделения.
        /// </summary>
        /// <value>Если равно 1, то по снятию режима охраны согласно таблице произойдет автоматическое включения режима «Автомат» прибора (подразделения)</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string RestoreAutoOnDoor { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что АПТ переходит в неисправность в случае получения информации о неисправности в резервной зоне.
        /// </summary>
        /// <value>АПТ переходит в неисправность в случае получения информации о неисправности в резервной зоне.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string FailureIfReserveFailure { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что АПТ переходит в неисправность в случае получения информации о неисправности в одной из зон типа «АВАРИЯ».
        /// </summary>
        /// <value>АПТ переходит в неисправность в случае получения информации о неисправности в одной из зон типа «АВАРИЯ».</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string FailureIfAuxFailure { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага зоны/группы зон, который переводит в активное состояние графическое условие «ГРУППА ЗОН АВТОМАТ. ПОЖ. ТУШЕНИЯ».
        /// </summary>
        /// <value>Зона/база флагов, которая переводит в активное состояние графическое условие «ГРУППА ЗОН АВТОМАТ. ПОЖ. ТУШЕНИЯ»</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string ZoneIfStart { get; set; }

        /// <summary>
        /// Получает или устанавливает номер зоны пожаротушения, резервной для данного подразделения.
        /// </summary>
        /// <value>Резервная зона для данного подразделения</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string ReserveZone { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага, при наличии которого при нажатии кнопки пуск подразделения запуска не происходит. Для возобновления режима запуска после отмены его пуска необходимо нажать кнопку «Восстановить».
        /// </summary>
        /// <value>База флагов, при наличии (хотя бы одного) которого при нажатии кнопки пуск  подразделения запуска не происходит</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string ResumeStartOnDoor { get; set; }

        /// <summary>
        /// Получает или устанавливает номер флага, при наличии которого при нажатии кнопки пуск происходит обрыв стартующего алгоритма и переход к началу автомата.
        /// </summary>
        /// <value>Флаг и, в случае наличия, то при нажатии кнопки «Пуск» происходит обрыв стартующего алгоритма и переход к началу автомата</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string ResumeStartRestart { get; set; }

        /// <summary>
        /// Получает или устанавливает тип подразделения: 1 – запуск/управление насосом, 2 – выключатель кнопочный.
        /// </summary>
        /// <value>Принимает значения 1 или 2</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public int Type { get; internal set; }

        /// <summary>
        /// Получает признак игнорирования отсутствующих устройств.
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public int IgnoreLackDevices { get; internal set; }

        /// <summary>
        /// Properties start out null, so a zone built with this constructor fails CheckSettings
        /// until the required fields are filled in. For example, Blocked and StartDelay are both
        /// reported while they are still null.
        /// </summary>
        public APT() { }

        /// <summary>
        /// Checks the zone's settings and returns either an empty string or one localized message.
        /// That message holds the zone Id and every rejected setting, joined by ", ". All checks
        /// always run, so the message lists every fault at once rather than stopping at the first
        /// one.
        /// </summary>
        public override string CheckSettings()
        {
            // Each entry has the form "<setting name> <Value label> <actual value>". The entries
            // are joined only at the end.
            var checkResults = new List<string>();

            // Blocked must be exactly "0" or "1". A null, an empty string, " 1" or "01" are all
            // rejected, because the comparison is ordinal string equality.
            var blocked = Blocked;
            if (blocked != "0" && blocked != "1")
                checkResults.Add($"{ResManager.BlockedGroup} {ResManager.Value} {Blocked}");
            // StartDelay is required, so null is an error. A parsed value above 255 is also an
            // error: "255" passes and "256" is reported.
            if (StartDelay == null || !int.TryParse(StartDelay, out var startDelayValue) || startDelayValue < 0 || startDelayValue > 255)
                checkResults.Add($"{ResManager.StartDelayGroup} {ResManager.Value} {StartDelay}");
            // StartDelay2 is optional, so null is not reported. Only a parsed value above 255 is
            // rejected, which keeps the [DefaultValue("0")] setting valid.
            if (StartDelay2 != null && (int.TryParse(StartDelay2, out var startDelay2Value) && startDelay2Value > 255))
                checkResults.Add($"{ResManager.StartDelay2Group} {ResManager.Value} {StartDelay2}");
            // StartDelay3 follows the same optional rule as StartDelay2: null passes, and values
            // above 255 are reported.
            if (StartDelay3 != null && (int.TryParse(StartDelay3, out var startDelay3Value) && startDelay3Value > 255))
                checkResults.Add($"{ResManager.StartDelay3Group} {ResManager.Value} {StartDelay3}");
            // StartStepTime has a limit of 15, not 255. "15" passes and "16" is reported. Null is
            // also reported.
            if (StartStepTime == null || !int.TryParse(StartStepTime, out var startStepTimeValue) || startStepTimeValue > 15)
                checkResults.Add($"{ResManager.StartStepTime} {ResManager.Value} {StartStepTime}");
            // StartStepCount is limited to 15 in the same way as StartStepTime, and null is an
            // error.
            if (StartStepCount == null || !int.TryParse(StartStepCount, out var startStepCountValue) || startStepCountValue > 15)
                checkResults.Add($"{ResManager.StartStepCount} {ResManager.Value} {StartStepCount}");
            // StartSuccessTime is also limited to 15, and null is an error.
            if (StartSuccessTime == null || !int.TryParse(StartSuccessTime, out var startSuccessTimeValue) || startSuccessTimeValue > 15)
                checkResults.Add($"{ResManager.StartSuccessTime} {ResManager.Value} {StartSuccessTime}");

            // AutoOnInit is documented as a flag number, but here it is accepted only as "0" or
            // "1". Any other flag number produces an error.
            if (AutoOnInit != "0" && AutoOnInit != "1")
                checkResults.Add($"{ResManager.AutoOnInit} {ResManager.Value} {AutoOnInit}");

            // The flags below are each checked as a strict "0"/"1" string. Null counts as an error
            // for each of them.
            if (SkipStartMsg != "0" && SkipStartMsg != "1")
                checkResults.Add($"{ResManager.SkipStartMsg} {ResManager.Value} {SkipStartMsg}");

            if (StopIfStartReserve != "0" && StopIfStartReserve != "1")
                checkResults.Add($"{ResManager.StopIfStartReserve} {ResManager.Value} {StopIfStartReserve}");

            if (StartReserveIfSuccessOff != "0" && StartReserveIfSuccessOff != "1")
                checkResults.Add($"{ResManager.StartReserveIfSuccessOff} {ResManager.Value} {StartReserveIfSuccessOff}");

            if (RestoreAutoOnDoor != "0" && RestoreAutoOnDoor != "1")
                checkResults.Add($"{ResManager.RestoreAutoOnDoor} {ResManager.Value} {RestoreAutoOnDoor}");

            // This check reports its error under the StopIfStartReserve resource name while
            // showing the FailureIfReserveFailure value.
            if (FailureIfReserveFailure != "0" && FailureIfReserveFailure != "1")
                checkResults.Add($"{ResManager.StopIfStartReserve} {ResManager.Value} {FailureIfReserveFailure}");

            if (FailureIfAuxFailure != "0" && FailureIfAuxFailure != "1")
                checkResults.Add($"{ResManager.FailureIfAuxFailure} {ResManager.Value} {FailureIfAuxFailure}");

            // Returns string.Empty when nothing was found, so callers can test for an empty
            // result. Otherwise ZoneHasErrors gets the Id as {0} and the joined list as {1}.
            return checkResults.Any() ? string.Format(ResManager.ZoneHasErrors, Id, string.Join(", ", checkResults)) : string.Empty;
        }
    }
}
