using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums.Converter;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    /// <summary>
    /// Represents an entry device in the model.
    /// </summary>
    public sealed class DeviceEntry : XmlDevice
    {
        #region Время задержек извещателя

        /// <summary>
        /// Получает или устанавливает задержку тревоги, в секундах, в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка тревоги, измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format( Format = XmlDataFormat.UnsignedDecimal )]
        public string AlarmDelay { get; set; }

        /// <summary>
        /// Получает или устанавливает задержку перехода извещателя из состояния «ТРЕВОГА» в состояние «ОК», в секундах, в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка перехода извещателя из состояния «ТРЕВОГА» в состояние «ОК», измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format( Format = XmlDataFormat.UnsignedDecimal )]
        public string AlarmOffDelay { get; set; }

        /// <summary>
        /// Получает или устанавливает задержку перехода извещателя в состояние «НЕИСПРАВНОСТЬ», в секундах, в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка перехода извещателя в состояние «НЕИСПРАВНОСТЬ», измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format( Format = XmlDataFormat.UnsignedDecimal )]
        public string FailureDelay { get; set; }

        /// <summary>
        /// Получает или устанавливает задержку перехода извещателя из неисправности в нормальное состояние, в секундах, в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка перехода извещателя из состояния неисправности в нормальное состояние, измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format( Format = XmlDataFormat.UnsignedDecimal )]
        public string FailureOffDelay { get; set; }

        /// <summary>
        /// Получает или устанавливает задержку перехода линии интерфейса Modbus в состояние «НЕИСПРАВНОСТЬ». Значение задержки в секундах в промежутке от 0 до 250.
        /// </summary>
        /// <value>Задержка перехода линии интерфейса Modbus в состояние неисправности, измеренная в секундах, в диапазоне от 0 до 250.</value>
        [Format( Format = XmlDataFormat.UnsignedDecimal )]
        public string NoAnswerDelay { get; set; }

        #endregion

        /// <summary>
        /// Получает или устанавливает номер или группу флагов, который включает автоматическую регистрацию «ТРЕВОГ» и «НЕИСПРАВНОСТЕЙ» при считывании уже сработавших извещателей.
        /// </summary>
        /// <value>Номер или группа флагов, который включает автоматическую регистрацию «ТРЕВОГ» и «НЕИСПРАВНОСТЕЙ» при считывании уже сработавших извещателей</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string EnableAlarmAfterBad { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что извещатель автоматически возвращается в норму.
        /// </summary>
        /// <value>Извещатель автоматически возвращается в норму</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string EnableAutoRearm { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что обрыв шлейфа является нормальным.
        /// </summary>
        /// <value>Обрыв шлейфа является нормальным</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string BreakIsOk { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что обрыв шлейфа переводит извещатель в состояние тревоги.
        /// </summary>
        /// <value>Обрыв шлейфа переводит извещатель в состояние тревоги</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string BreakIsAlarm { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что замыкание шлейфа является нормальным.
        /// </summary>
        /// <value>Замыкание шлейфа является нормальным</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string ShortIsOk { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что замыкание шлейфа переводит извещатель в состояние тревоги.
        /// </summary>
        /// <value>Замыкание шлейфа переводит извещатель в состояние тревоги.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string ShortIsAlarm { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что извещатель в состоянии «ТРЕВОГА», при размыкании шлейфа и наоборот. Логика его работы при обрывах/замыканиях шлейфа изменяется на противоположную.
        /// </summary>
        /// <value>Извещатель в состоянии «ТРЕВОГА», при размыкании шлейфа и наоборот</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string InvertAlarm { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что в случае перехода физического шлейфа в состояние «ПОЖАР» для аппаратных шлейфов MR420 переводит логический шлейф в состояние «ПОЖАР-2».
        /// </summary>
        /// <value>Переводит логический шлейф в состояние «ПОЖАР-2».</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string Fire2IfAlarm { get; set; }

        /// <summary>
        /// Получает или устанавливает среднее значение плотности, выше которого ИПДЛ переходит в состояние «ЗАГРЯЗНЕНИЕ».
        /// </summary>
        /// <value>Переводит извещатель не в режим «ПРЕДПОЖАР», а в режим «ЗАГРЯЗНЕНИЕ СН».</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string AttenIsAlarm { get; set; }

        /// <summary>
        /// Получает или устанавливает среднее значение плотности, выше которого ИПДЛ переходит в состояние «НЕИСПРАВЕН».
        /// </summary>
        /// <value>Переводит извещатель в состояние «НЕИСПРАВЕН».</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string AttenIsBad { get; set; }

        /// <summary>
        /// Получает или устанавливает среднее значение плотности, ниже которого переводит ИПДЛ в состояние «ЗАГРЯЗНЕНИЕ».
        /// </summary>
        /// <value>Переводит не в состояние «НЕИСПРАВЕН»,а в выключение «ЗАГРЯЗНЕНИЕ СН».</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string AttenIsOk { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что аналоговый ИПДЛ при сбросе уходит в активное состояние.
        /// </summary>
        /// <value>При сбросе ИПДЛ уходит в болтающееся состояние.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string EnableResetShl { get; set; }

        /// <summary>
        /// Получает или устанавливает извещатель не переводит прибор в неисправность, если его зона в тревоге.
        /// </summary>
        /// <value>Извещатель не переводит прибор в неисправность, если его зона в тревоге.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NoBadIfZoneAlarm { get; set; }

        /// <summary>
        /// Получает или устанавливает извещатель не передает потери соединения в приборные зоны.
        /// </summary>
        /// <value>Извещатель не передает потери соединения в приборные зоны.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NoBadToZone { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что текущая версия TIC является ТИРОМ.
        /// </summary>
        /// <value>Текущая версия TIC является ТИРом</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string LeoType { get; set; }

        /// <summary>
        /// Получает или устанавливает число пожарных точек тушения для шлейфа активного режима в ТИРе с версией софта TIC 1.06.07 или выше.
        /// В остальных случаях не передавать этот тег!
        /// </summary>
        /// <value>Число пожарных точек</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string TermFire { get; set; }

        /// <summary>
        /// Получает или устанавливает число пожарных точек тушения для шлейфа режима фронта в ТИРе с версией софта TIC 1.06.07 или выше.
        /// В остальных случаях не передавать этот тег!
        /// </summary>
        /// <value>Число пожарных точек</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string RiseFire { get; set; }

        /// <summary>
        /// Получает или устанавливает режим работы: 0 - продувка, 1 - сигнал, 2 - автоматика с выходами, 3 - стартовый ИК.
        /// Полный список режимов смотрите в Приложении 2.
        /// </summary>
        /// <value>0 — продувка, 1 - сигнал, 2 - автоматика с выходами, 3 - стартовый ИК</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string Mode { get; set; }

        /// <summary>
        /// Получает или устанавливает параметры работы в режиме «Дневной»:
        /// Диапазон: 0…19
        /// 0 → 240 мбар/м*sqrt(Hz)
        /// 1 → 350 мбар/м*sqrt(Hz)
        /// 2 → 490 мбар/м*sqrt(Hz)
        /// 3 → 710 мбар/м*sqrt(Hz)
        /// 4 → 1000 мбар/м*sqrt(Hz)
        /// 5 → 1420 мбар/м*sqrt(Hz)
        /// 6 → 2050 мбар/м*sqrt(Hz)
        /// 7 → 2900 мбар/м*sqrt(Hz)
        /// 8 → 4100 мбар/м*sqrt(Hz)
        /// 9 → 5900 мбар/м*sqrt(Hz)
        /// 10 → 8200 мбар/м*sqrt(Hz)
        /// 11 → 12000 мбар/м*sqrt(Hz)
        /// 12 → 16000 мбар/м*sqrt(Hz)
        /// 13 → 23000 мбар/м*sqrt(Hz)
        /// 14 → 33000 мбар/м*sqrt(Hz)
        /// 15 → 47000 мбар/м*sqrt(Hz)
        /// 16 → 66000 мбар/м*sqrt(Hz)
        /// 17 → 94000 мбар/м*sqrt(Hz)
        /// 18 → 130000 мбар/м*sqrt(Hz)
        /// 19 → 3B0000 мбар/м*sqrt(Hz)
        /// </summary>
        /// <value>Диапазон: 0…19</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string PreSmokeDay { get; set; }

        /// <summary>
        /// Получает или устанавливает параметры работы в режиме «Дневной»:
        /// Диапазон: 0…19
        /// 0 → 240 мбар/м*sqrt(Hz)
        /// 1 → 350 мбар/м*sqrt(Hz)
        /// 2 → 490 мбар/м*sqrt(Hz)
        /// 3 → 710 мбар/м*sqrt(Hz)
        /// 4 → 1000 мбар/м*sqrt(Hz)
        /// 5 → 1420 мбар/м*sqrt(Hz)
        /// 6 → 2050 мбар/м*sqrt(Hz)
        /// 7 → 2900 мбар/м*sqrt(Hz)
        /// 8 → 4100 мбар/м*sqrt(Hz)
        /// 9 → 5900 мбар/м*sqrt(Hz)
        /// 10 → 8200 мбар/м*sqrt(Hz)
        /// 11 → 12000 мбар/м*sqrt(Hz)
        /// 12 → 16000 мбар/м*sqrt(Hz)
        /// 13 → 23000 мбар/м*sqrt(Hz)
        /// 14 → 33000 мбар/м*sqrt(Hz)
        /// 15 → 47000 мбар/м*sqrt(Hz)
        /// 16 → 66000 мбар/м*sqrt(Hz)
        /// 17 → 94000 мбар/м*sqrt(Hz)
        /// 18 → 130000 мбар/м*sqrt(Hz)
        /// 19 → 3B0000 мбар/м*sqrt(Hz)
        /// </summary>
        /// <value>Диапазон: 0…19</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string SmokeDay { get; set; }

        /// <summary>
        /// Получает или устанавливает параметры работы в режиме «Дневной»:
        /// Диапазон: 0…19
        /// 0 → 240 мбар/м*sqrt(Hz)
        /// 1 → 350 мбар/м*sqrt(Hz)
        /// 2 → 490 мбар/м*sqrt(Hz)
        /// 3 → 710 мбар/м*sqrt(Hz)
        /// 4 → 1000 мбар/м*sqrt(Hz)
        /// 5 → 1420 мбар/м*sqrt(Hz)
        /// 6 → 2050 мбар/м*sqrt(Hz)
        /// 7 → 2900 мбар/м*sqrt(Hz)
        /// 8 → 4100 мбар/м*sqrt(Hz)
        /// 9 → 5900 мбар/м*sqrt(Hz)
        /// 10 → 8200 мбар/м*sqrt(Hz)
        /// 11 → 12000 мбар/м*sqrt(Hz)
        /// 12 → 16000 мбар/м*sqrt(Hz)
        /// 13 → 23000 мбар/м*sqrt(Hz)
        /// 14 → 33000 мбар/м*sqrt(Hz)
        /// 15 → 47000 мбар/м*sqrt(Hz)
        /// 16 → 66000 мбар/м*sqrt(Hz)
        /// 17 → 94000 мбар/м*sqrt(Hz)
        /// 18 → 130000 мбар/м*sqrt(Hz)
        /// 19 → 3B0000 мбар/м*sqrt(Hz)
        /// </summary>
        /// <value>Диапазон: 0…19</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string PreSmokeNight { get; set; }

        /// <summary>
        /// Получает или устанавливает параметры работы в режиме «Дневной»:
        /// Диапазон: 0…19
        /// 0 → 240 мбар/м*sqrt(Hz)
        /// 1 → 350 мбар/м*sqrt(Hz)
        /// 2 → 490 мбар/м*sqrt(Hz)
        /// 3 → 710 мбар/м*sqrt(Hz)
        /// 4 → 1000 мбар/м*sqrt(Hz)
        /// 5 → 1420 мбар/м*sqrt(Hz)
        /// 6 → 2050 мбар/м*sqrt(Hz)
        /// 7 → 2900 мбар/м*sqrt(Hz)
        /// 8 → 4100 мбар/м*sqrt(Hz)
        /// 9 → 5900 мбар/м*sqrt(Hz)
        /// 10 → 8200 мбар/м*sqrt(Hz)
        /// 11 → 12000 мбар/м*sqrt(Hz)
        /// 12 → 16000 мбар/м*sqrt(Hz)
        /// 13 → 23000 мбар/м*sqrt(Hz)
        /// 14 → 33000 мбар/м*sqrt(Hz)
        /// 15 → 47000 мбар/м*sqrt(Hz)
        /// 16 → 66000 мбар/м*sqrt(Hz)
        /// 17 → 94000 мбар/м*sqrt(Hz)
        /// 18 → 130000 мбар/м*sqrt(Hz)
        /// 19 → 3B0000 мбар/м*sqrt(Hz)
        /// </summary>
        /// <value>Диапазон: 0…19</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string SmokeNight { get; set; }

        /// <summary>
        /// Получает или устанавливает параметры работы в режиме «Дневной»:
        /// Диапазон: 0…19
        /// 0 → 240 мбар/м*sqrt(Hz)
        /// 1 → 350 мбар/м*sqrt(Hz)
        /// 2 → 490 мбар/м*sqrt(Hz)
        /// 3 → 710 мбар/м*sqrt(Hz)
        /// 4 → 1000 мбар/м*sqrt(Hz)
        /// 5 → 1420 мбар/м*sqrt(Hz)
        /// 6 → 2050 мбар/м*sqrt(Hz)
        /// 7 → 2900 мбар/м*sqrt(Hz)
        /// 8 → 4100 мбар/м*sqrt(Hz)
        /// 9 → 5900 мбар/м*sqrt(Hz)
        /// 10 → 8200 мбар/м*sqrt(Hz)
        /// 11 → 12000 мбар/м*sqrt(Hz)
        /// 12 → 16000 мбар/м*sqrt(Hz)
        /// 13 → 23000 мбар/м*sqrt(Hz)
        /// 14 → 33000 мбар/м*sqrt(Hz)
        /// 15 → 47000 мбар/м*sqrt(Hz)
        /// 16 → 66000 мбар/м*sqrt(Hz)
        /// 17 → 94000 мбар/м*sqrt(Hz)
        /// 18 → 130000 мбар/м*sqrt(Hz)
        /// 19 → 3B0000 мбар/м*sqrt(Hz)
        /// </summary>
        /// <value>Диапазон: 0…19</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string PreDust { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что извещатель не передает инфу об обрыве сети.
        /// </summary>
        /// <value>Извещатель не передает инфу об обрыве сети</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string NoBadNet { get; set; }

        /// <summary>
        /// Получает или устанавливает номер или группу флагов, по состоянию которых определяется признак включения режима ИПДЛ «ВВОД».
        /// </summary>
        /// <value>База или номер флагов, по состоянию которых определяется признак включения режима ИПДЛ «ВВОД»</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string Sensitivity { get; set; }

        /// <summary>
        /// Получает или устанавливает параметры автоактивного режима (от 0 до 8).
        /// </summary>
        /// <value>Параметры автоактивного режима (от 0 до 8)</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string SlowComp { get; set; }

        /// <summary>
        /// Получает или устанавливает признак, что не будет индицировать при нажатии кнопки сброса.
        /// </summary>
        /// <value>Не будет индицировать при нажатии кнопки сброса</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string InternalLedOff { get; set; }

        /// <summary>
        /// Checks the detector input's Signal and its five delay settings. It returns string.Empty
        /// when all are valid; otherwise it returns DeviceHasErrors filled with the Id and the ",
        /// "-joined faults.
        /// </summary>
        public override string CheckSettings()
        {
            // Only Signal and the delays are checked here. The flag and sensitivity properties of
            // this class are not checked by this method.
            var checkResults = new List<string>();

            // Signal must be one of the values listed in EEntryTypeSignalConverter.Signals.
            // Anything not in that set is reported under the Algorithm label.
            if (!EEntryTypeSignalConverter.Signals.Contains(Signal))
                checkResults.Add($"{ResManager.Algorithm} {ResManager.Value} {Signal}");

            // The property comments give a range of 0 to 250, but this check rejects only values
            // above 255. So "250" and "255" both pass, and "256" is reported. Null is an error.
            if (AlarmDelay == null || (int.TryParse(AlarmDelay, out var alarmDelayValue) && alarmDelayValue > 255))
                checkResults.Add($"{ResManager.AlarmDelay} {ResManager.Value} {AlarmDelay}");

            // AlarmOffDelay is required, and values above 255 are reported.
            if (AlarmOffDelay == null || (int.TryParse(AlarmOffDelay, out var alarmOffDelayValue) && alarmOffDelayValue > 255))
                checkResults.Add($"{ResManager.AlarmOffDelay} {ResManager.Value} {AlarmOffDelay}");

            // FailureDelay is required, and values above 255 are reported.
            if (FailureDelay == null || (int.TryParse(FailureDelay, out var failureDelayValue) && failureDelayValue > 255))
                checkResults.Add($"{ResManager.FailureDelay} {ResManager.Value} {FailureDelay}");

            // FailureOffDelay is required, and values above 255 are reported.
            if (FailureOffDelay == null || (int.TryParse(FailureOffDelay, out var failureOffDelayValue) && failureOffDelayValue > 255))
                checkResults.Add($"{ResManager.FailureOffDelay} {ResManager.Value} {FailureOffDelay}");

            // On the input device NoAnswerDelay is required, so null is reported. On DeviceExit a
            // null value is allowed.
            if (NoAnswerDelay == null || (int.TryParse(NoAnswerDelay, out var noAnswerDelayValue) && noAnswerDelayValue > 255))
                checkResults.Add($"{ResManager.NoAnswerDelay} {ResManager.Value} {NoAnswerDelay}");

            // Uses DeviceHasErrors rather than ZoneHasErrors, so device and zone messages are
            // worded differently.
            return checkResults.Any() ? string.Format(ResManager.DeviceHasErrors, Id, string.Join(", ", checkResults)) : string.Empty;
        }
    }
}
