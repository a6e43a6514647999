using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums.Converter;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    /// <summary>
    /// Represents an exit device in the model.
    /// </summary>
    public sealed class DeviceExit : XmlDevice
    {
        /// <summary>
        /// Получает или устанавливает время активного состояния, в секундах, в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка тревоги, измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format( Format = XmlDataFormat.UnsignedDecimal )]
        public string ActiveTime { get; set; }

        /// <summary>
        /// Получает или устанавливает временную задержку включения выходного элемента, в секундах, в промежутке от 0 до 15.
        /// </summary>
        /// <value>Задержка тревоги, измеренная в секундах, в диапазоне от 0 до 15.</value>
        [Format( Format = XmlDataFormat.UnsignedDecimal)]
        public string StartStage { get; set; }

        /// <summary>
        /// Получает или устанавливает задержку перехода линии интерфейса Modbus в состояние «НЕИСПРАВНОСТЬ», в секундах, в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка перехода линии интерфейса Modbus в состояние неисправности, измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NoAnswerDelay { get; set; }

        /// <summary>
        /// Получает или устанавливает задержку перехода выхода в состояние «НЕИСПРАВНОСТЬ», в секундах, в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка перехода выхода в состояние «НЕИСПРАВНОСТЬ», измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string FailureDelay { get; set; }

        /// <summary>
        /// Получает или устанавливает задержку перехода выхода из состояния неисправности в нормальное состояние, в секундах, в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка перехода выхода из состояния не неисправности в нормальное состояние, измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string FailureOffDelay { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что в состоянии «ВЫКЛ» нет неисправности цепей нагрузки.
        /// </summary>
        /// <value>В состоянии «ВЫКЛ» нет неисправности цепей нагрузки.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NoFailureIfOff { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что в состоянии «ВКЛ» нет неисправности цепей нагрузки.
        /// </summary>
        /// <value>В состоянии «ВКЛ» нет неисправности цепей нагрузки.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NoFailureIfOn { get; set; }

        /// <summary>
        /// Получает или устанавливает установка этого флага в значение «1» запрещает переход выходного элемента из состояния «ОК» в состояние «ТРЕВОГА-ВЫХОД ВЫКЛ» при поступлении информации о пожаре(внешняя тревога) (с информационных выходов })
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        /// <value>Запрет на переход выходного элемента из состояния «ОК» в состояние «ТРЕВОГА-ВЫХОД ВЫКЛ» при поступлении информации о пожаре(внешняя тревога) (с информационных выходов)</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NoFailureIfZoneAlarm { get; set; }

        /// <summary>
        /// Получает или устанавливает установка этого флага в значение «1» запрещает передачу информации о состоянии выходных элементов на информационные выходы прибора. При появлении неисправности в выходном элементе не выводится общая для прибора информация «Неисправность выходов прибора».
        /// isObligatory - TRUE
        /// defaultValue - 0
        /// </summary>
        /// <value>Запрет на передачу информации о состоянии выходных элементов на информационные выходы прибора</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NoBadToZone { get; set; }

        /// <summary>
        /// Получает или устанавливает регламентирует автоматический перевод выхода в состояние «ТРЕВОГА-ВЫХОД ВЫКЛ» при отсутствии связи модуля с выходным элементом или другого дефекта (напряжения питания ведомого модуля, версии программного обеспечения вывода, exitType).
        /// defaultValue - 0
        /// </summary>
        /// <value>Автоматический перевод выхода в состояние «ТРЕВОГА-ВЫХОД ВЫКЛ» при отсутствии связи модуля с выходным элементом или другого дефекта (напряжения питания ведомого модуля, версии программного обеспечения вывода, exitType).</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string AutoOffIfBad { get; set; }

        /// <summary>
        /// Получает или устанавливает параметры работы в пассивном режиме:
        /// defaultValue - 0 для allowedValues и ограничений доступности выходов
        /// 0 - выход отключен
        /// 1 - включить в режиме программно-аппаратной автоматики
        /// 2 - включить в режиме АВТОМАТИКА
        /// 4 - включить в режиме автомат 2
        /// </summary>
        /// <value>Параметры работы в пассивном режиме</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string Passive { get; set; }

        /// <summary>
        /// Получает или устанавливает параметры работы в тревожном режиме:
        /// defaultValue - 0
        /// 0 - выход отключен
        /// 1 - включить в режиме программно-аппаратной автоматики
        /// 2 - включить в режиме АВТОМАТИКА
        /// 4 - включить в режиме автомат 2
        /// </summary>
        /// <value>Параметры работы в тревожным режиме</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string Active { get; set; }

        /// <summary>
        /// Получает или устанавливает признак включения выходного элемента при включении прибора (внешнее условие).
        /// defaultValue - 0
        /// </summary>
        /// <value>Включение выходного элемента при включении прибора (внешнее условие)</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string OnPowerOn { get; set; }

        /// <summary>
        /// Получает или устанавливает признак включения выходного элемента при выключении прибора (внешнее условие).
        /// defaultValue - 0
        /// </summary>
        /// <value>Включение выходного элемента при выключении прибора (внешнее условие)</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string OnPowerOff { get; set; }

        /// <summary>
        /// Получает или устанавливает основной генератор:
        /// 0 –  Свой
        /// 1 –  Внешний
        /// defaultValue - 0
        ///</summary>
        /// <value>Свой или Внешний</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NetCheckMode { get; set; }

        /// <summary>
        /// Получает или устанавливает логика работы выходного элемента:
        /// 0 –  PHNC
        /// 1 –  PHNO
        /// 16 –  SET
        /// 17 –  RESET
        /// 27 –  Legacy напольного табло
        /// 31 –  Legacy Диспетчер
        ///</summary>
        /// <value>PHNC, PHNO, SET, RESET, Legacy напольного табло или Legacy Диспетчер</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string OnMode { get; set; }

        /// <summary>
        /// Checks the output's Signal, its delays and four "0"/"1" flags. It returns string.Empty
        /// when everything is valid, or one DeviceHasErrors message listing every fault.
        /// </summary>
        public override string CheckSettings()
        {
            var checkResults = new List<string>();
            
            // The allowed Signal set here comes from EExitTypeSignalConverter, not from the entry
            // converter. An input signal value is therefore rejected on an output.
            if (!EExitTypeSignalConverter.Signals.Contains(Signal))
               checkResults.Add($"{ResManager.Algorithm} {ResManager.Value} {Signal}");

            // ActiveTime is required. "255" passes and "256" is reported.
            if (ActiveTime == null || (int.TryParse(ActiveTime, out var activeTimeValue) && activeTimeValue > 255))
                checkResults.Add($"{ResManager.ActiveTime} {ResManager.Value} {ActiveTime}");

            // StartStage has a limit of 15 to match its documented 0–15 range. "15" passes, "16"
            // is reported, and null is an error.
            if (StartStage == null || (int.TryParse(StartStage, out var startStageValue) && startStageValue > 15))
                checkResults.Add($"{ResManager.StartStage} {ResManager.Value} {StartStage}");

            // Unlike the other delays, NoAnswerDelay may be null on an output. Only a parsed value
            // above 255 is reported.
            if (NoAnswerDelay != null && (int.TryParse(NoAnswerDelay, out var noAnswerDelayValue) && noAnswerDelayValue > 255))
                checkResults.Add($"{ResManager.NoAnswerDelay} {ResManager.Value} {NoAnswerDelay}");

            // FailureDelay is required, and values above 255 are reported.
            if (FailureDelay == null || (int.TryParse(FailureDelay, out var failureDelayValue) && failureDelayValue > 255))
                checkResults.Add($"{ResManager.FailureDelay} {ResManager.Value} {FailureDelay}");

            // FailureOffDelay is required, and values above 255 are reported.
            if (FailureOffDelay == null || (int.TryParse(FailureOffDelay, out var failureOffDelayValue) && failureOffDelayValue > 255))
                checkResults.Add($"{ResManager.FailureOffDelay} {ResManager.Value} {FailureOffDelay}");

            // Each of these four flags must be exactly "0" or "1", and null is reported.
            // AutoOffIfBad, Passive, Active and the other mode fields are not checked here.
            if (NoFailureIfOff != "0" && NoFailureIfOff != "1")
                checkResults.Add($"{ResManager.NoFailureIfOff} {ResManager.Value} {NoFailureIfOff}");

            if (NoFailureIfOn != "0" && NoFailureIfOn != "1")
                checkResults.Add($"{ResManager.NoFailureIfOn} {ResManager.Value} {NoFailureIfOn}");

            if (NoFailureIfZoneAlarm != "0" && NoFailureIfZoneAlarm != "1")
                checkResults.Add($"{ResManager.NoFailureIfZoneAlarm} {ResManager.Value} {NoFailureIfZoneAlarm}");

            if (NoBadToZone != "0" && NoBadToZone != "1")
                checkResults.Add($"{ResManager.NoBadToZone} {ResManager.Value} {NoBadToZone}");

            // Returns string.Empty when there are no faults, otherwise the Id and the joined list.
            return checkResults.Any() ? string.Format(ResManager.DeviceHasErrors, Id, string.Join(", ", checkResults)) : string.Empty;
        }
    }
}
