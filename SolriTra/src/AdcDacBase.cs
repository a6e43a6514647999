/*
 * Holds an ADC/DAC instrument's input and output settings and its latest results as observable
 * properties, and runs its acquisition and signal-generation cycles, leaving hardware access to
 * virtual hooks. Setting almost any input or output property calls Update, which invokes the
 * StopRead hook and marks the configuration as needing an update. The next ReadDataAsync then runs
 * UpdateParametersAsync, which derives the sample rate, sample counts and unit list, applies the
 * subclass UpdateParameters and raises Updated. StartReadAsync repeats ReadDataAsync until
 * StopReadAsync clears IsRunRead; each successful read turns raw samples into two spectra,
 * optionally averages them, stores the oscillogram and raises DataGetted. Writing runs WriteData
 * on a pool thread with a snapshot of the output settings, and two AutoResetEvents let the stop
 * methods wait for the read loop or the write call to finish.
 */
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using SyvaRa;
using SyvaRa.MessageBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SolriTra
{
    public partial class AdcDacBase : ObservableObject
    {

        [ObservableProperty]
        private string name = "";

        [ObservableProperty]
        private string serialNumber = "";

        /// <summary>
        /// Напряжение фантомного питания входа, В
        /// </summary>
        protected double VoltagePhantomPower;



        #region Входы
        #region Выбор канала
        [ObservableProperty]
        private ObservableCollection<ChannelInput> _inputChannelList;

        [ObservableProperty]
        private ChannelInput _inputChannel;
        #endregion

        #region Тип измерения
        [ObservableProperty]
        private ObservableCollection<TypeInputMeasure> _inputTypeMeasureList;

        [ObservableProperty]
        private TypeInputMeasure _inputTypeMeasure;

        /// <summary>
        /// Set only while SetTypeMeasureMicrophone or SetTypeMeasureVibrationSensor is changing the
        /// type itself. It makes OnInputTypeMeasureChanged return early, so the phantom-power
        /// dialog is not shown a second time for the same change.
        /// </summary>
        bool flag = false;

        /// <summary>
        /// Voltage mode switches phantom power off with no prompt. Microphone and vibration-sensor
        /// modes ask the user first, and the answer becomes the phantom-power state. Declining
        /// still switches the measurement type but leaves phantom power off.
        /// </summary>
        private async Task InputTypeMeasureChanged(TypeInputMeasure value)
        {
            if (value.Type == TypeInputMeasure.Types.Voltage)
                IsEnablePhantomPower = false;
            else
            {
                // VoltagePhantomPower is interpolated here, and this class never assigns it
                // itself.
                bool resultMessageBox = await MessageBoxWindow.Show(new MessageBoxSettings()
                {
                    TypeButtons = TypeButtonsMessageBox.YesNo,
                    Message = $"ВНИМАНИЕ!\nВключить фантомное питание на аналоговом входе {InputChannel.Name}\n" +
                    $"напряжением {VoltagePhantomPower} В?\n\n" +
                    $"Во избежание порчи исследуемого оборудования,\n" +
                    $"убедитесь, что ко входу прибора подключен\n" +
                    $"измерительный {value.Name.ToLower()} с активным питанием",
                    TypeImage = TypeImageMessageBox.Question
                });

                IsEnablePhantomPower = resultMessageBox;
            }

            // When this runs from the property-change hook, the property already holds value and
            // nothing is assigned. When it runs from the Set methods, the assignment happens here,
            // and flag stops the hook from re-entering this method.
            if (InputTypeMeasure != value)
                InputTypeMeasure = value;
            Update();
        }
        /// <summary>
        /// Asks about phantom power before the property changes, whereas the UI path asks after.
        /// Returns at once if microphone mode is already active.
        /// </summary>
        public async Task SetTypeMeasureMicrophone()
        {
            if (InputTypeMeasure.Type == TypeInputMeasure.Types.Microphone)
                return;

            // flag must stay set across the await, because the property is assigned inside
            // InputTypeMeasureChanged after the dialog closes.
            flag = true;
            await InputTypeMeasureChanged(TypeInputMeasure.Microphone);
            flag = false;
        }
        public async Task SetTypeMeasureVibrationSensor()
        {
            if (InputTypeMeasure.Type == TypeInputMeasure.Types.VibrationSensor)
                return;

            flag = true;
            await InputTypeMeasureChanged(TypeInputMeasure.VibrationSensor);
            flag = false;
        }
        #endregion


        #region Размерность входа
        [ObservableProperty]
        private ObservableCollection<UnitMeasure> _inputUnitMeasureList;

        [ObservableProperty]
        private UnitMeasure _inputUnitMeasure;


        /// <summary>
        /// These three lists are the unit choices per measurement type. InputUnitMeasureList is
        /// pointed at one of them by reference, not filled from it.
        /// </summary>
        public ObservableCollection<UnitMeasure> VoltageUnitMeasureList;
        public ObservableCollection<UnitMeasure> MicrophoneUnitMeasureList;
        public ObservableCollection<UnitMeasure> VibrationSensorUnitMeasureList;

        /// <summary>
        /// Computed on every read from the selected unit and true only for the four dB units. No
        /// change notification is raised for it.
        /// </summary>
        public bool IsLog
        {
            get => isLog();
        }
        private bool isLog()
        {
            return InputUnitMeasure.Type switch
            {
                UnitMeasure.Types.dB_mkV or
                UnitMeasure.Types.dB_mW or
                UnitMeasure.Types.dB_Pa or
                UnitMeasure.Types.dB_m_c2 => true,
                _ => false
            };
        }

        /// <summary>
        /// Passed to the spectrum conversion in ReadDataAsync, and any change triggers
        /// reconfiguration.
        /// </summary>
        [ObservableProperty]
        private bool _isInputUnitsRMS = true;
        #endregion


        #region Разрешение входа
        [ObservableProperty]
        private ObservableCollection<Resolution> _inputResolutionList;

        [ObservableProperty]
        private Resolution _inputResolution;

        #endregion


        #region Тип дифференциального входа
        [ObservableProperty]
        private ObservableCollection<TypeDifferential> _inputTypeDifferentialList;

        [ObservableProperty]
        private TypeDifferential _inputTypeDifferential;

        [ObservableProperty]
        private bool _allowInputTypeDifferential = true;
        #endregion


        #region Тип связи входа
        [ObservableProperty]
        private ObservableCollection<TypeCoupling> _inputTypeCouplingList;

        [ObservableProperty]
        private TypeCoupling _inputTypeCoupling;

        [ObservableProperty]
        private bool _allowInputTypeCoupling;

        #endregion


        #region Эффективный диапазон входа
        [ObservableProperty]
        private ObservableCollection<LimitRange> _inputLimitRangeList;

        [ObservableProperty]
        private LimitRange _inputLimitRange;
        #endregion


        #region Автоопределение частоты дискретизации
        /// <summary>
        /// In auto mode SampleRate is computed from RightRangeSpectrum, OutputFrequency, the
        /// min/max bounds and the resolution. When this is false, SampleRate is taken as entered.
        /// </summary>
        [ObservableProperty]
        private bool _isAutoSampleRate = true;

        [ObservableProperty]
        private double _sampleRate;

        [ObservableProperty]
        private double _sampleRateMinimum = 2000;

        [ObservableProperty]
        private double _sampleRateMaximum = 216000;

        /// <summary>
        /// Only used while IsAutoSampleRate is true, as the highest spectrum frequency to cover.
        /// </summary>
        [ObservableProperty]
        private double _rightRangeSpectrum = 20000;

        /// <summary>
        /// Upper bound for RightRangeSpectrum: half of SampleRateMaximum in auto mode, or half of
        /// SampleRate in manual mode.
        /// </summary>
        [ObservableProperty]
        private double _maximumRightRangeSpectrum = 100000;


        #endregion

        #endregion


        #region Выход
        #region Выбор канала
        [ObservableProperty]
        private ObservableCollection<ChannelOutput> _outputChannelList;

        [ObservableProperty]
        private ChannelOutput _outputChannel;
        #endregion


        #region Эффективный диапазон выхода
        [ObservableProperty]
        private ObservableCollection<LimitRange> _outputLimitRangeList;

        [ObservableProperty]
        private LimitRange _outputLimitRange;
        #endregion


        #region Тип дифференциального выхода(не понадобится)
        [ObservableProperty]
        private ObservableCollection<TypeDifferential> _outputTypeDifferentialList;

        [ObservableProperty]
        private TypeDifferential _outputTypeDifferential;
        #endregion


        #region Составляющая частоты
        [ObservableProperty]
        private double _outputFrequencyMaximum = 50000;

        [ObservableProperty]
        private double _outputFrequencyMinimum = 1;

        [ObservableProperty]
        private double _outputFrequency = 1000;

        [ObservableProperty]
        private List<double> _outputFrequencyList = new List<double>();
        #endregion


        #region Составляющая амплитуды
        [ObservableProperty]
        private double _outputAmplitudeMaximum = 10;

        [ObservableProperty]
        private double _outputAmplitudeMinimum = 0;

        [ObservableProperty]
        private double _outputAmplitude = 1;
        #endregion


        #region Составляющая смещения
        [ObservableProperty]
        private double _outputOffset;

        [ObservableProperty]
        private double _outputOffsetMinimum;

        [ObservableProperty]
        private double _outputOffsetMaximum;
        #endregion


        #region Тип выходного сигнала
        [ObservableProperty]
        private TypeSignal _outputSignal;

        [ObservableProperty]
        private ObservableCollection<TypeSignal> _outputSignalList;
        #endregion
        #endregion


        #region ControlState
        #region Write
        [ObservableProperty]
        private bool _enableWrite = false;

        /// <summary>
        /// Dirty flag: Update sets it, and ReadDataAsync reconfigures and then clears it. It starts
        /// true, so the first read always configures the device.
        /// </summary>
        [ObservableProperty]
        private bool isNeedUpdate = true;

        [ObservableProperty]
        private bool isRunWrite = false;
        #endregion

        #region Read
        [ObservableProperty]
        private bool isRunRead = false;

        [ObservableProperty]
        private bool isVisibleAccumulationTime = false;

        /// <summary>
        /// Counted in accumulation-timer ticks, not seconds. ReadDataAsync resets it to 0 at the
        /// start of each read.
        /// </summary>
        [ObservableProperty]
        private double currentAccumulationTime = 0;                 // текущее время накопления

        /// <summary>
        /// Measured in the same timer ticks as CurrentAccumulationTime, so the two can be shown as
        /// progress.
        /// </summary>
        [ObservableProperty]
        private double fullAccumulationTime = 1;                    // полное время накопления

        [ObservableProperty]
        private bool isEnableAveraging = false; //можно усреднять или нет

        /// <summary>
        /// Number of frames read since the last reconfiguration. UpdateParametersAsync resets it to
        /// 0, and it is compared with MaxCountAveraging to drive IsAveraging.
        /// </summary>
        [ObservableProperty]
        private int countAveraging = 0; // текущее количество

        [ObservableProperty]
        private int maxCountAveraging = 1; // максимальное количество

        [ObservableProperty]
        private bool isAveraging = false; // идет усреднение

        [ObservableProperty]
        private bool isVisibleVoltage = false; //видимость

        /// <summary>
        /// Set by UpdateParametersAsync to SampleRate divided by the resolution in Hz, i.e. the
        /// samples in one acquisition of 1/resolution seconds.
        /// </summary>
        protected uint sampleCountAI = 0; // для ai колличество семплов
        /// <summary>
        /// Set to SampleRate, i.e. one second of output samples.
        /// </summary>
        protected uint sampleCountAO = 0; // для ao колличество семплов


        /// <summary>
        /// Handshakes: the read loop sets waitReadHandler when it exits, and StartWriteAsync sets
        /// waitWriteHandler once WriteData returns. The stop methods wait on them.
        /// </summary>
        private AutoResetEvent waitReadHandler = new AutoResetEvent(false);
        private AutoResetEvent waitWriteHandler = new AutoResetEvent(false);

        #endregion

        #endregion


        #region Пространство Фурье
        [ObservableProperty]
        private double _traceStartFrequency = 0;                     //начало трассы (выбрать в Гц)

        [ObservableProperty]
        private double _traceBinSize;                                //размер одного бина измерения в Гц

        [ObservableProperty]
        private List<double> _spectrum;


        [ObservableProperty]
        private List<double> _spectrum_mkV;
        #endregion


        #region Пространство осциллограмм
        [ObservableProperty]
        private double _traceMaxOscillogramm_ms = 0; // длительность трассы в мс (автоматически)

        [ObservableProperty]
        private double _traceBinSizeOscillogramm_ms = 0;                 // размер 1 бина трассы в мс (автоматически)

        [ObservableProperty]
        private List<double> _oscillogramm;                    // Осциллограмма

        [ObservableProperty]
        private double _voltage;                    
        #endregion

        //датчик вибрации мы заранее определяем
        [ObservableProperty]
        private double _vibrationSensorSensitivity = 1;              //в mkV

        //микрофон это входной параметр
        [ObservableProperty]
        private double _microphoneSensitivity = 1;                   //в mkV


        /// <summary>
        /// ReadDataAsync calls ReadData only while holding this lock.
        /// </summary>
        protected object lockerTurnADC = new object(); //блокировать запись и чтение
        /// <summary>
        /// Updated is raised after each reconfiguration. DataGetted is raised after each successful
        /// read, with this object in the arguments.
        /// </summary>
        public event System.EventHandler<AdcDacUpdatedArgs> Updated;
        public event System.EventHandler<DataGettedEventArgs> DataGetted;

        /// <summary>
        /// Tick period of the accumulation timer: 100 ms gives 10 ticks per second.
        /// </summary>
        private int timerInterval_ms = 100;

        /// <summary>
        /// Every assignment below goes through a generated setter and runs its change hook. Update,
        /// and with it the virtual StopRead, therefore already run during construction.
        /// </summary>
        public AdcDacBase()
        {
            #region Входы
            #region Выбор канала
            InputChannelList = new ObservableCollection<ChannelInput>()
            {
                ChannelInput.AI0,
                ChannelInput.AI1
            };

            InputChannel = ChannelInput.AI0;
            #endregion


            #region Тип измерения
            InputTypeMeasureList = new ObservableCollection<TypeInputMeasure>()
            {
                TypeInputMeasure.Voltage,
                TypeInputMeasure.Microphone,
                TypeInputMeasure.VibrationSensor
            };

            InputTypeMeasure = TypeInputMeasure.Voltage;

            #endregion


            #region Тип дифференциального входа
            InputTypeDifferentialList = new ObservableCollection<TypeDifferential>()
            {
                TypeDifferential.Differential,
                TypeDifferential.PseudoDifferential
            };

            InputTypeDifferential = TypeDifferential.Differential;
            #endregion


            #region Тип связи входа
            InputTypeCouplingList = new ObservableCollection<TypeCoupling>()
            {
                TypeCoupling.AC,
                TypeCoupling.DC
            };
            InputTypeCoupling = TypeCoupling.AC;
            #endregion


            #region Эффективный диапазон входа
            InputLimitRangeList = new ObservableCollection<LimitRange>()
            {
                LimitRange._0_316,
                LimitRange._1,
                LimitRange._3_16,
                LimitRange._10,
                LimitRange._40
            };

            InputLimitRange = LimitRange._0_316;
            #endregion


            #region Юниты измерения
            VoltageUnitMeasureList = new ObservableCollection<UnitMeasure>() 
            { 
                UnitMeasure.mkV,
                UnitMeasure.dB_mkV,
                UnitMeasure.dB_mW
            };

            MicrophoneUnitMeasureList = new ObservableCollection<UnitMeasure>()
            {
                UnitMeasure.Pa,
                UnitMeasure.dB_Pa
            };

            VibrationSensorUnitMeasureList = new ObservableCollection<UnitMeasure>()
            {
                UnitMeasure.m_c2,
                UnitMeasure.dB_m_c2
            };
            // Voltage is the initial measurement type, so the voltage unit list is shared here by
            // reference.
            InputUnitMeasureList = VoltageUnitMeasureList;


            InputUnitMeasure = UnitMeasure.mkV;
            #endregion


            #region Разрешение входа
            InputResolutionList = new ObservableCollection<Resolution>()
            {
                Resolution._0_1,
                Resolution._0_2,
                Resolution._0_5,
                Resolution._1,
                Resolution._2,
                Resolution._5,
                Resolution._10,
            };

            InputResolution = Resolution._1;

            #endregion
            #endregion

            #region Выход
            #region Выбор канала
            OutputChannelList = new ObservableCollection<ChannelOutput>()
            {
                ChannelOutput.AO0,
                ChannelOutput.AO1
            };

            OutputChannel = ChannelOutput.AO0;
            #endregion


            #region Эффективный диапазон выхода
            // The default output range is 10, and Reset restores the same value.
            OutputLimitRange = LimitRange._10;
            OutputLimitRangeList = new ObservableCollection<LimitRange>()
            {
                LimitRange._0_1,
                LimitRange._1,
                LimitRange._10,
            };

            #endregion


            #region Тип дифференциального выхода(не понадобится)
            OutputTypeDifferentialList = new ObservableCollection<TypeDifferential>()
            {
                TypeDifferential.Differential,
                TypeDifferential.PseudoDifferential
            };

            OutputTypeDifferential = TypeDifferential.Differential;
            #endregion


            #region Тип выходного сигнала
            OutputSignal = TypeSignal.Sin;
            OutputSignalList = new ObservableCollection<TypeSignal>()
            {
                TypeSignal.Sin,
                TypeSignal.Square
            };
            #endregion
            #endregion


            #region Преобразование фурье
            Spectrum = new List<double>();
            Spectrum_mkV = new List<double>();

            #endregion


            #region Осцилограмма
            Oscillogramm = new List<double>();

            #endregion
        }



        #region управляющие функции 

        /// <summary>
        /// Restores the constructor defaults, and each assignment can fire its change hook. Setting
        /// the type to Voltage turns phantom power off without a dialog, and EnableWrite = false
        /// stops a running generator. The unit list is swapped before the unit, so mkV is valid at
        /// the moment it is set.
        /// </summary>
        public virtual void Reset() {
            InputChannel = InputChannelList[0];
            InputTypeMeasure = TypeInputMeasure.Voltage;
            InputTypeDifferential = TypeDifferential.Differential;
            InputTypeCoupling = TypeCoupling.AC;
            InputLimitRange = LimitRange._0_316;
            InputResolution = Resolution._1;

            InputUnitMeasureList = VoltageUnitMeasureList;
            InputUnitMeasure = UnitMeasure.mkV;
            IsInputUnitsRMS = true;

            IsAutoSampleRate = true;

            OutputChannel = ChannelOutput.AO0;
            OutputLimitRange = LimitRange._10;
            OutputTypeDifferential = TypeDifferential.Differential;

            OutputFrequency = 1000;
            OutputAmplitude = 1;
            OutputOffset = 0;
            EnableWrite = false;
            OutputSignal = TypeSignal.Sin;

            IsEnableAveraging = false;
            CountAveraging = 0;
            MaxCountAveraging = 1;

        }

        /// <summary>
        /// Default returns false. Device-specific initialisation belongs in an override.
        /// </summary>
        public virtual bool Init() {
            return false;
        }

        /// <summary>
        /// Only InputTypeMeasureChanged assigns it in this class. While it is true,
        /// UpdateParametersAsync disables the differential and coupling selectors.
        /// </summary>
        public bool IsEnablePhantomPower { get; protected set; } = false;

        /// <summary>
        /// Calls only the synchronous StopRead hook and leaves IsRunRead untouched, so a running
        /// read loop carries on. Its next ReadDataAsync sees IsNeedUpdate and reconfigures first.
        /// </summary>
        public void Update()
        {
            StopRead();
            IsNeedUpdate = true;
        }

        /// <summary>
        /// Recomputes derived settings, stops generation while the subclass applies them, then
        /// restarts it. ReadDataAsync calls this whenever IsNeedUpdate is set.
        /// </summary>
        public virtual async Task UpdateParametersAsync()
        {
            //определение существования SampleRate в разрешениях ADC
            if (IsAutoSampleRate)
            {
                // IsRunWrite is read here before generation is stopped further down, so the choice
                // between the two computed rates reflects whether the generator was running.
                AdcDacTools.CalculateSamplingRate((int)RightRangeSpectrum, (int)OutputFrequency, SampleRateMinimum, SampleRateMaximum, InputResolution.Value, out uint sampleRate, out uint maxRightRandge);
                SampleRate = IsRunWrite ? sampleRate : maxRightRandge;
                // Nyquist limit. For example, a maximum of 216000 gives 108000, and a manual rate
                // of 48000 gives 24000.
                MaximumRightRangeSpectrum = SampleRateMaximum / 2;
            }
            else
                MaximumRightRangeSpectrum = SampleRate / 2;

            // The resolution is the spectrum bin width in Hz. For example, 48000 samples/s at 0.1
            // Hz gives 480000 samples, i.e. 10 s of data. The cast truncates any fraction.
            sampleCountAI = (uint)(SampleRate / InputResolution.Value);
            sampleCountAO = (uint)SampleRate;


            TimerAccumulation?.Stop();
            
            CurrentAccumulationTime = 0;
            // Only the sub-1 Hz resolutions (0.5, 0.2, 0.1) need more than a second per
            // acquisition, so only they show accumulation progress.
            IsVisibleAccumulationTime = InputResolution.Value < 1;
            
            if (IsVisibleAccumulationTime)
                FullAccumulationTime = 10 / InputResolution.Value;

            //остановка вывода
            bool wasRunWrite = IsRunWrite;
            // StopWriteAsync does not call Update here because IsNeedUpdate is still true at this
            // point.
            if (IsRunWrite)
                await StopWriteAsync();

            // The voltage readout is the mean of the oscillogram, i.e. its DC level. It is shown
            // only for DC-coupled voltage measurement.
            IsVisibleVoltage = InputTypeCoupling.Type == TypeCoupling.Types.DC && InputTypeMeasure.Type == TypeInputMeasure.Types.Voltage;

            switch (InputTypeMeasure.Type)
            {
                case TypeInputMeasure.Types.Voltage:
                    InputUnitMeasureList = VoltageUnitMeasureList;
                    break;
                case TypeInputMeasure.Types.Microphone:
                    InputUnitMeasureList = MicrophoneUnitMeasureList;
                    break;
                case TypeInputMeasure.Types.VibrationSensor:
                    InputUnitMeasureList = VibrationSensorUnitMeasureList;
                    break;
            }

            // Keeps the selection valid after the list swap. For example, switching from Voltage
            // to Microphone with mkV selected picks Pa.
            if (!InputUnitMeasureList.Contains(InputUnitMeasure))
                InputUnitMeasure = InputUnitMeasureList[0];

            AllowInputTypeDifferential = !IsEnablePhantomPower;
            AllowInputTypeCoupling = !IsEnablePhantomPower;

            // The subclass hook that pushes the settings to the hardware. The base version only
            // delays 10 ms.
            await UpdateParameters();

            CountAveraging = 0;

            #region устанавливаем параметры конкретного ADC
            Updated?.Invoke(this, new AdcDacUpdatedArgs());

            #endregion
            // Cleared only after the Updated handlers have run, so changes made during
            // reconfiguration do not leave the flag set.
            IsNeedUpdate = false;

            // Generation is restarted only if it was running before, and this method does not
            // await it.
            if (wasRunWrite)
                StartWriteAsync();

            if (IsVisibleAccumulationTime)
            {
                //установка задержки в секундах для таймера
                FullAccumulationTime = (1000 / timerInterval_ms) / InputResolution.Value;

                //установка таймера
                TimerAccumulation = new DispatcherTimer();
                TimerAccumulation.Interval = new TimeSpan(0,0,0,0, timerInterval_ms);
                TimerAccumulation.Tick += (object sender, EventArgs args) =>
                {
                    // Counting stops once a later configuration hides the progress display.
                    if (IsVisibleAccumulationTime)
                        CurrentAccumulationTime += 1;
                };

                TimerAccumulation.Start();
            }
        }

        /// <summary>
        /// Override to apply the settings to the device. Called from UpdateParametersAsync after
        /// the derived values are set and generation is stopped.
        /// </summary>
        protected virtual async Task UpdateParameters()
        {
            await Task.Delay(10);
        }

        protected virtual void StopRead() { }
        /// <summary>
        /// Clears IsRunRead so the read loop exits after the current read, and calls the StopRead
        /// hook. It then waits on a pool thread, so the caller is not blocked, until the loop
        /// signals waitReadHandler.
        /// </summary>
        public async Task StopReadAsync()
        {
            if (IsRunRead)
            {

                IsRunRead = false;
                StopRead();
                await Task.Run(() => { waitReadHandler.WaitOne(); });
            }
        }


        /// <summary>
        /// Loops reads until IsRunRead is cleared, then signals waitReadHandler for StopReadAsync.
        /// A second call while the loop runs returns at once.
        /// </summary>
        public async Task StartReadAsync()
        {
            if (!IsRunRead)
            {
                IsRunRead = true;
                while (IsRunRead)
                {
                    await ReadDataAsync();
                }
                waitReadHandler.Set();
            }
        }

        public async Task StartWriteAsync()
        {
            if (!IsRunWrite)
            {
                IsRunWrite = true;
                // Marks the configuration as needing an update, because the sample-rate choice in
                // UpdateParametersAsync depends on IsRunWrite.
                if (!IsNeedUpdate)
                {
                    Update();
                }
                // This fires OnEnableWriteChanged, whose nested StartWriteAsync call returns at
                // once because IsRunWrite is already true.
                EnableWrite = true;
                await WriteDataAsync();
                // Signalled only after WriteData returns, so StopWriteAsync cannot finish before
                // then.
                waitWriteHandler.Set();
            }
        }

        protected virtual void StopWrite() { }

        /// <summary>
        /// Clears IsRunWrite, calls the StopWrite hook, flags a reconfiguration and waits on a pool
        /// thread for StartWriteAsync's signal. The closing EnableWrite = false re-enters this
        /// method through the hook, which then does nothing because IsRunWrite is already false.
        /// </summary>
        public async Task StopWriteAsync()
        {
            if (IsRunWrite)
            {

                IsRunWrite = false;

                StopWrite();
                if (!IsNeedUpdate)
                {
                    Update();
                }
                await Task.Run(() => { waitWriteHandler.WaitOne(); });
                EnableWrite = false;
            }
        }
        #endregion


        #region чтение и запись
        /// <summary>
        /// Subclass hook that generates the output signal. It runs on a pool thread with values
        /// captured when writing started.
        /// </summary>
        protected virtual void WriteData(TypeSignal.Types typeGenerateSignal, double freq, double amplitude, double offset) { }

        /// <summary>
        /// The output settings are copied before Task.Run, so later property changes do not reach a
        /// write in progress. They take effect when UpdateParametersAsync stops and restarts
        /// generation.
        /// </summary>
        public async Task WriteDataAsync()
        {
            double freq = OutputFrequency;
            double amplitude = OutputAmplitude;
            double offset = OutputOffset;
            TypeSignal.Types typeGenerateSignal = OutputSignal.Type;

            await Task.Run(() =>
            {
                WriteData(typeGenerateSignal, freq, amplitude, offset);
            }
            );
        }


        /// <summary>
        /// Returns one acquisition of raw samples. A null return makes ReadDataAsync report false
        /// and leave every result unchanged; the base version always returns null.
        /// </summary>
        protected virtual List<double>? ReadData()
        {
            return null;
        }
        /// <summary>
        /// Reconfigures if needed, then reads and converts one frame on a pool thread. Returns
        /// false when ReadData yields null, in which case DataGetted is not raised.
        /// </summary>
        public async Task<bool> ReadDataAsync()
        {
            if (IsNeedUpdate)
            {
                await UpdateParametersAsync();
            }
            IsNeedUpdate = false;

            CurrentAccumulationTime = 0;

            //для возможности ассиннхронной работы мы сначала добавим чтение блокирующий код
            var typeUnits = InputUnitMeasure.Type;
            // The settings are captured on the calling thread so the background work uses one
            // consistent set even if the UI changes them during the read.
            var microphoneSensitivity = MicrophoneSensitivity;
            var vibrationSensorSensitivity = VibrationSensorSensitivity;
            var countAveraging = CountAveraging;
            var maxCountAveraging = MaxCountAveraging;
            var isEnableAveraging = IsEnableAveraging;
            bool isUnitsRMS = IsInputUnitsRMS;

            //оборачиваем блок
            List<double>? _data = new List<double>();
            await Task.Run(() =>
            {
             
                lock (lockerTurnADC)
                    _data = ReadData();
                if (_data == null)
                    return;

                //запускаем вычисление преобразование фурье
                double[] _spectrumIn = new double[0];
                double[] _spectrumOut = new double[0];

                // Note the argument order: the first output goes to Spectrum_mkV and the second to
                // Spectrum.
                AdcDacTools.OscillogrammaToSpectrum(_data.ToArray(), out _spectrumOut, out _spectrumIn, typeUnits, isUnitsRMS, microphoneSensitivity, vibrationSensorSensitivity);

                TraceBinSize = InputResolution.Value;
                // The spectrum starts at 0 Hz, so bin k lies at k times the resolution. For
                // example, at 0.5 Hz bin 10 is 5 Hz.
                TraceStartFrequency = 0;

                //вычисляем трассу осциллограммы в ms
                TraceMaxOscillogramm_ms = 1000 / InputResolution.Value;
                // For example, a resolution of 1 Hz gives 1000 ms, and with 48000 samples each
                // sample spans about 0.0208 ms.
                TraceBinSizeOscillogramm_ms = TraceMaxOscillogramm_ms / _data.Count;


                if (isEnableAveraging)
                {
                    // The first frame after a reset of the counter replaces the spectra outright,
                    // and later frames are blended in with AveragingArray. The increment below
                    // changes only the local copy; the shared counter advances after the
                    // background work.
                    if (countAveraging != 0)
                    {
                        if (Spectrum.Count > 0)
                            Spectrum = SyvaRa.Tools.AveragingArray(Spectrum, _spectrumIn, countAveraging, maxCountAveraging);
                        if (Spectrum_mkV.Count > 0)
                            Spectrum_mkV = SyvaRa.Tools.AveragingArray(Spectrum_mkV, _spectrumOut, countAveraging, maxCountAveraging);
                    }
                    else
                    {
                        Spectrum = _spectrumIn.ToList();
                        Spectrum_mkV = _spectrumOut.ToList();
                    }
                    countAveraging++;
                }
                else
                {
                    // With averaging off, every frame replaces the spectra and IsAveraging is
                    // cleared.
                    IsAveraging = false;
                    Spectrum = _spectrumIn.ToList();
                    Spectrum_mkV = _spectrumOut.ToList();
                }
            }
            );
            if (_data == null)
                return false;

            //поступила дата на обработку в спектр
            Oscillogramm = _data;

            if (IsEnableAveraging)
            {
                CountAveraging++;
                // For example, with MaxCountAveraging 4, IsAveraging stays true after frames 1 to
                // 3 and becomes false at frame 4. The counter keeps growing afterwards.
                IsAveraging = CountAveraging < MaxCountAveraging;
            }

            if (IsVisibleVoltage)
                Voltage = Math.Round(SyvaRa.Tools.GetAverageArithmetic(Oscillogramm), 4);


            #region Передача ивента что-то поменялось
            DataGetted?.Invoke(this, new DataGettedEventArgs(this));
            #endregion


            return true;
        }



        #endregion


        #region ивенты на изменение параметров
        partial void OnInputChannelChanged(ChannelInput value)
        {
            Update();
        }

        /// <summary>
        /// Partial hooks must return void, so this async handler awaits the dialog flow without
        /// returning a task.
        /// </summary>
        async partial void OnInputTypeMeasureChanged(TypeInputMeasure value)
        {
            if (flag)
                return;

            await InputTypeMeasureChanged(value);
        }

        partial void OnInputTypeDifferentialChanged(TypeDifferential value)
        {
            Update();
        }

        partial void OnInputTypeCouplingChanged(TypeCoupling value)
        {
            Update();
        }

        partial void OnInputLimitRangeChanged(LimitRange value)
        {
            Update();
        }

        partial void OnInputUnitMeasureChanged(UnitMeasure value)
        {
            Update();
        }

        partial void OnIsInputUnitsRMSChanged(bool value)
        {
            Update();
        }

        partial void OnInputResolutionChanged(Resolution value)
        {
            Update();
        }

        /// <summary>
        /// Switching auto mode changes how SampleRate is obtained, so reconfiguration is needed.
        /// </summary>
        partial void OnIsAutoSampleRateChanged(bool oldValue, bool newValue)
        {
            if (oldValue != newValue)
                Update();
        }

        /// <summary>
        /// Ignored in auto mode, so the value UpdateParametersAsync assigns there does not trigger
        /// Update.
        /// </summary>
        partial void OnSampleRateChanged(double oldValue, double newValue)
        {
            if (!IsAutoSampleRate && oldValue != newValue)
                Update();
        }

        /// <summary>
        /// Keeps the spectrum limit at half the maximum rate, e.g. 216000 gives 108000.
        /// </summary>
        partial void OnSampleRateMaximumChanged(double value)
        {
            MaximumRightRangeSpectrum = value / 2;
        }

        /// <summary>
        /// Only auto mode uses RightRangeSpectrum to compute the sample rate, so manual mode
        /// ignores changes to it.
        /// </summary>
        partial void OnRightRangeSpectrumChanged(double oldValue, double newValue)
        {
            if (IsAutoSampleRate && oldValue != newValue)
                Update();
        }

        partial void OnOutputChannelChanged(ChannelOutput value)
        {
            Update();
        }

        partial void OnOutputLimitRangeChanged(LimitRange value)
        {
            Update();
        }

        partial void OnOutputTypeDifferentialChanged(TypeDifferential value)
        {
            Update();
        }

        /// <summary>
        /// Output values are read only when writing starts, so Update is what lets a running
        /// generator pick them up via stop and restart.
        /// </summary>
        partial void OnOutputFrequencyChanged(double oldValue, double newValue)
        {
            Update();
        }

        partial void OnOutputAmplitudeChanged(double oldValue, double newValue)
        {
            Update();
        }

        partial void OnOutputOffsetChanged(double oldValue, double newValue)
        {
            Update();
        }
        partial void OnOutputSignalChanged(TypeSignal value)
        {
            Update();
        }

        /// <summary>
        /// Toggling EnableWrite from the UI starts or stops generation. Calls made by
        /// StartWriteAsync and StopWriteAsync return at once because IsRunWrite already matches.
        /// </summary>
        async partial void OnEnableWriteChanged(bool value)
        {
            Update();

            if (value)
                await StartWriteAsync();
            else
                await StopWriteAsync();
        }
        #endregion

        /// <summary>
        /// This initial timer is never started. UpdateParametersAsync stops whichever timer is
        /// current and replaces it when accumulation is shown.
        /// </summary>
        private DispatcherTimer TimerAccumulation = new DispatcherTimer();
    }
}
