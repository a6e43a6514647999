/*
 * Keeps a signal-generator view model and the instrument in step, and also drives an external DAC
 * through the static UpdateDac event whenever the modulation cannot be made by the instrument
 * alone. Each change to level, output enable, carrier frequency or a modulation setting calls
 * UpdateParametersSG384. That method picks one of three paths from the modulation rate, the
 * carrier frequency and the modulation type. It then sends string commands through
 * ComDevice.SetParameters, raises UpdateDac, or both. Several setters switch the instrument's
 * display through DisplayNumber, whose change handler sends the display command only while
 * IsAvailableDisplay is true.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using SyvaRa.MessageBox;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ObdeTra
{
    public partial class GSG384 : GeneratorBaseViewModel
    {
        /// <summary>
        /// The three paths of UpdateParametersSG384: A has the instrument modulate by itself, B
        /// uses a DAC waveform on channel 0 with the instrument's modulation on, and C uses a DAC
        /// waveform on channel 1 with the instrument's modulation off.
        /// </summary>
        private enum TypeAlgoritmSG384
        {
            A,
            B,
            C,
        }

        /// <summary>
        /// Sets the base class command names for the low band, a carrier range of 0 to 8E9 and a
        /// level range of -110 to 16, then pushes the initial modulation state. The task from
        /// UpdateParametersSG384 is not awaited, so the constructor returns before that call
        /// finishes.
        /// </summary>
        public GSG384(SG384 sg384) : base(sg384)
        {
            Name = "SG384";

            levelCommand = "AMPR";
            enableCommand = "ENBR";
            enableRefOutCommand = "";
            enableRefInCommand = "TIMB";

            TypeModulation = TypeModulation.AM;
            FrequencyMinimum = 0;
            FrequencyMaximum = 8E9;
            Frequency = 100E6;
            LevelMinimum = -110;
            LevelMaximum = 16;
            Level = 0;
            UpdateParametersSG384();
        }

        /// <summary>
        /// Rates up to 50E3 give A and higher rates give B when the carrier is at or below 4.05E9.
        /// Above that carrier frequency, AM and AMn always give C, and FM and FMn keep the rate's
        /// choice. For example, a 100E3 rate on a 6E9 carrier gives C for AM and B for FM. A type
        /// outside the four listed falls through to A.
        /// </summary>
        private TypeAlgoritmSG384 GetTypeAlgoritmSG384()
        {
            if (FrequencyModulation <= 50E3)
            {
                if (Frequency <= 4.05E9)
                {
                    return TypeAlgoritmSG384.A;
                }
                switch (TypeModulation.Type)
                {
                    case TypeModulation.Types.AM:
                    case TypeModulation.Types.AMn:
                        return TypeAlgoritmSG384.C;
                    case TypeModulation.Types.FM:
                    case TypeModulation.Types.FMn:
                        return TypeAlgoritmSG384.A;
                }
            }
            else
            {
                if (Frequency <= 4.05E9)
                {
                    return TypeAlgoritmSG384.B;
                }
                switch (TypeModulation.Type)
                {
                    case TypeModulation.Types.AM:
                    case TypeModulation.Types.AMn:
                        return TypeAlgoritmSG384.C;
                    case TypeModulation.Types.FM:
                    case TypeModulation.Types.FMn:
                        return TypeAlgoritmSG384.B;
                }
            }
            return TypeAlgoritmSG384.A;
        }

        /// <summary>
        /// Awaited by paths B and C when a DAC handler reports that the DAC did not turn on.
        /// </summary>
        private async Task ShowMessageErrorDac()
        {
            await MessageBoxWindow.ShowError("Не удалось включить ЦАП для формирования модулирующего сигнала");
        }

        /// <summary>
        /// Each path overwrites some properties with the value returned by SetParameters. If that
        /// value differs, the generated setter runs the matching On...Changed handler, and that
        /// handler calls this method again.
        /// </summary>
        public async Task UpdateParametersSG384()
        {
            // The DAC is notified once up front with args built from the current rate, before any
            // path runs. Paths B and C then reuse the same args object for a second, fuller
            // notification.
            UpdateDacArgs args = new UpdateDacArgs(FrequencyModulation, 0, 0, false);
            UpdateDac?.Invoke(this, args);

            TypeAlgoritmSG384 typeAlgoritmSG384 = GetTypeAlgoritmSG384();
            switch (typeAlgoritmSG384)
            {
                case TypeAlgoritmSG384.A:
                    // Path A sends the rate, the AM or FM type with its depth or deviation, and
                    // the waveform function to the instrument. The DAC gets no second notification
                    // on this path.
                    FrequencyModulation = ComDevice.SetParameters(frequencyModulationCommand, FrequencyModulation);
                    if (TypeModulation != null)
                    {
                        switch (TypeModulation.Type)
                        {
                            case TypeModulation.Types.AM:
                            case TypeModulation.Types.AMn:
                                ComDevice.SetParameters(typeModulationCommand, SG384_TYPE_MODULATION_AM);
                                DepthModulation = ComDevice.SetParameters(depthModulationCommand, DepthModulation);
                                break;
                            case TypeModulation.Types.FM:
                            case TypeModulation.Types.FMn:
                                ComDevice.SetParameters(typeModulationCommand, SG384_TYPE_MODULATION_FM);
                                DeviationModulation = ComDevice.SetParameters(deviationModulationCommand, DeviationModulation);
                                break;
                        }
                        switch (TypeModulation.Type)
                        {
                            case TypeModulation.Types.AM:
                            case TypeModulation.Types.FM:
                                ComDevice.SetParameters(typeFunctionModulationCommand, SG384_FUNCTION_MODULATION_SIN);
                                break;
                            case TypeModulation.Types.AMn:
                            case TypeModulation.Types.FMn:
                                // SG384_FUNCTION_MODULATION_SQUARE is sent for both AMn and FMn,
                                // not SG384_FUNCTION_MODULATION_NOISE.
                                ComDevice.SetParameters(typeFunctionModulationCommand, SG384_FUNCTION_MODULATION_SQUARE);
                                break;
                        }
                    }
                    // The two strings are passed as the command values for true and false.
                    EnableModulation = ComDevice.SetParameters(enableModulationCommand, EnableModulation, "1", "0");
                    break;
                case TypeAlgoritmSG384.B:
                    // In this path the waveform comes from the DAC on channel 0, so its sine or
                    // noise choice goes into args, not to the instrument.
                    ComDevice.SetParameters(typeFunctionModulationCommand, SG384_FUNCTION_MODULATION_EXIT);
                    switch (TypeModulation.Type)
                    {
                        case TypeModulation.Types.AM:
                        case TypeModulation.Types.AMn:
                            ComDevice.SetParameters(typeModulationCommand, SG384_TYPE_MODULATION_AM);
                            DepthModulation = ComDevice.SetParameters(depthModulationCommand, DepthModulation);
                            break;
                        case TypeModulation.Types.FM:
                        case TypeModulation.Types.FMn:
                            ComDevice.SetParameters(typeModulationCommand, SG384_TYPE_MODULATION_FM);
                            DeviationModulation = ComDevice.SetParameters(deviationModulationCommand, DeviationModulation);
                            break;
                    }
                    switch (TypeModulation.Type)
                    {
                        case TypeModulation.Types.AM:
                        case TypeModulation.Types.FM:
                            args.IsSin = true;
                            break;
                        case TypeModulation.Types.AMn:
                        case TypeModulation.Types.FMn:
                            args.IsSin = false;
                            break;
                    }
                    EnableModulation = ComDevice.SetParameters(enableModulationCommand, EnableModulation, "1", "0");
                    // On path B the DAC produces a full-scale waveform at the modulation rate,
                    // with amplitude 1 and offset 0. It only runs while both modulation and the
                    // generator output are enabled.
                    args.Frequency = FrequencyModulation;
                    args.Amplitude = 1;
                    args.Offset = 0;
                    args.Enable = EnableModulation && Enable;
                    args.Channel = 0;
                    UpdateDac?.Invoke(this, args);
                    // IsTurn is read after the event returns, so a handler is expected to set it.
                    // Clearing EnableModulation fires OnEnableModulationChanged, which reruns this
                    // method with args.Enable false. The failure test needs EnableModulation to be
                    // true, so a second error dialog does not follow.
                    if (!args.IsTurn && EnableModulation && Enable)
                    {
                        await ShowMessageErrorDac();
                        EnableModulation = false;
                        return;
                    }
                    break;
                case TypeAlgoritmSG384.C:
                    switch (TypeModulation.Type)
                    {
                        case TypeModulation.Types.AM:
                        case TypeModulation.Types.FM:
                            args.IsSin = true;
                            break;
                        case TypeModulation.Types.AMn:
                        case TypeModulation.Types.FMn:
                            args.IsSin = false;
                            break;
                    }
                    args.Frequency = FrequencyModulation;
                    // Depth is given as a percentage and scaled onto a 1.5 full range. For
                    // example, a depth of 50 gives an amplitude of 0.75 with the offset fixed at
                    // -1.5.
                    args.Amplitude = 1.5 * (DepthModulation / 100);
                    args.Offset = -1.5;
                    args.Enable = EnableModulation && Enable;
                    args.Channel = 1;
                    UpdateDac?.Invoke(this, args);
                    if (!args.IsTurn && EnableModulation && Enable)
                    {
                        await ShowMessageErrorDac();
                        EnableModulation = false;
                        return;
                    }
                    // On path C the instrument's own modulation is always sent as off. Only the DC
                    // offset command changes, to -5 while both enables are on and to 0 otherwise.
                    ComDevice.SetParameters(enableModulationCommand, false, "1", "0");
                    if (EnableModulation && Enable)
                    {
                        ComDevice.SetParameters(setOutDCCommand, -5);
                    }
                    else
                    {
                        ComDevice.SetParameters(setOutDCCommand, 0);
                    }
                    break;
            }
        }

        #region
        /// <summary>
        /// Сигнал управления ЦАП-м
        /// </summary>
        public static event EventHandler<UpdateDacArgs> UpdateDac;

        #region Свойства привязки для заполнения comboBox
        /// <summary>
        /// ComboBox для заполнения выбора типа модуляции
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<TypeModulation> _typeModulationList = new ObservableCollection<TypeModulation>
                        {
                            TypeModulation.AM,
                            TypeModulation.AMn,
                            TypeModulation.FM,
                            TypeModulation.FMn,
                        };
        #endregion

        #region Команды дубликатов
        /// <summary>
        /// Each command string sits next to the observable property it sets. Path A sends both the
        /// modulation type and the waveform function.
        /// </summary>
        private string typeModulationCommand = "TYPE";
        private string typeFunctionModulationCommand = "MFNC";
        [ObservableProperty]
        private TypeModulation _typeModulation;

        private string enableModulationCommand = "MODL";
        [ObservableProperty]
        private bool enableModulation;

        private string frequencyModulationCommand = "RATE";
        [ObservableProperty]
        private double frequencyModulation = 1E3;

        private string depthModulationCommand = "ADEP";
        [ObservableProperty]
        private double depthModulation = 100;
        [ObservableProperty]
        private double depthModulationMaximum = 100;
        [ObservableProperty]
        private double depthModulationMinimum;
        [ObservableProperty]
        private bool isAvailableDepthModulation;

        private string deviationModulationCommand = "FDEV";
        [ObservableProperty]
        private double deviationModulation = 20E3;

        [ObservableProperty]
        private double indexFM = 1;

        [ObservableProperty]
        private bool isAvailableDeviationModulation;
        #endregion
        /// <summary>
        /// Номер экрана
        /// </summary>
        #region Команды дубликаты
        [ObservableProperty]
        private int _displayNumber;
        /// <summary>
        /// Display indices are sent with displayNumberCommand. Setters choose one so that the
        /// instrument shows the parameter that was just changed.
        /// </summary>
        public const int DISPLAY_MODULATION_TYPE = 0;
        public const int DISPLAY_MODULATION_FUNCTION = 1;
        public const int DISPLAY_FREQUENCY = 2;
        public const int DISPLAY_PHASE = 3;
        public const int DISPLAY_MODULATION_RATE_OR_PERIOD = 4;
        public const int DISPLAY_MODULATION_DEVIATION_OR_DUTY_CUCLE = 5;
        public const int DISPLAY_RF_TYPE_N_AMPLITUDE = 6;
        public const int DISPLAY_BNC_AMPLITUDE = 7;
        public const int DISPLAY_RF_DOUBLER_AMPLITUDE = 8;
        public const int DISPLAY_CLOCK_AMPLITUDE = 9;
        public const int DISPLAY_BNC_OFFSET = 10;
        public const int DISPLAY_REAR_DC_OFFSET = 11;
        public const int DISPLAY_CLOCK_OFFSET = 12;

        private string displayNumberCommand = "DISP";
        #endregion

        private string setOutDCCommand = "OFSD";

        [ObservableProperty]
        private bool isAvailableDisplay = true;

        /// <summary>
        /// Numeric arguments sent with typeModulationCommand and typeFunctionModulationCommand.
        /// EXIT is used only by path B, and NOISE is not sent anywhere in this class.
        /// </summary>
        public const int SG384_TYPE_MODULATION_AM = 0;
        public const int SG384_TYPE_MODULATION_FM = 1;
        public const int SG384_FUNCTION_MODULATION_SIN = 0;
        public const int SG384_FUNCTION_MODULATION_SQUARE = 3;
        public const int SG384_FUNCTION_MODULATION_NOISE = 4;
        public const int SG384_FUNCTION_MODULATION_EXIT = 5;
      
        #region
        /// <summary>
        /// The band test reads the Frequency property, not value. At or below 4.05E9 it selects the
        /// ENBR and AMPR commands and the RF type N display, and above it selects ENBH and AMPH and
        /// the BNC display. Both command fields are set before base.UpdateLevel is called.
        /// </summary>
        public override async void UpdateLevel(double value)
        {
            if( Frequency <= 4.05E9)
            {
                enableCommand = "ENBR";
                levelCommand = "AMPR";
                DisplayNumber = DISPLAY_RF_TYPE_N_AMPLITUDE;
            }
            else
            {
                enableCommand = "ENBH";
                levelCommand = "AMPH";
                DisplayNumber = DISPLAY_BNC_AMPLITUDE;
            }
            base.UpdateLevel(value);
            await UpdateParametersSG384();
        }
        /// <summary>
        /// After the base class applies the output enable, the modulation paths are rerun. Paths B
        /// and C use Enable to decide whether the DAC and the DC offset are active.
        /// </summary>
        public override async void UpdateEnable(bool value)
        {
            base.UpdateEnable(value);
            await UpdateParametersSG384();
        }
        /// <summary>
        /// Chooses the same command pair as UpdateLevel, again from the Frequency property before
        /// base.UpdateFrequency(value) runs. Changing the carrier can move GetTypeAlgoritmSG384
        /// across the 4.05E9 boundary, so the parameters are pushed again.
        /// </summary>
        public override async void UpdateFrequency(double value)
        {
            if (Frequency <= 4.05E9)
            {
                enableCommand = "ENBR";
                levelCommand = "AMPR";
            
            }
            else
            {
                enableCommand = "ENBH";
                levelCommand = "AMPH";
            }
            DisplayNumber = DISPLAY_FREQUENCY;
            base.UpdateFrequency(value);
            await UpdateParametersSG384();
        }
        #endregion

        #region
        /// <summary>
        /// The depth control is shown for the AM types and the deviation control for the FM types.
        /// The new type is then sent to the instrument.
        /// </summary>
        async partial void OnTypeModulationChanged(TypeModulation value)
        {
            DisplayNumber = DISPLAY_MODULATION_TYPE;
            switch (value.Type)
            {
                case TypeModulation.Types.AM:
                case TypeModulation.Types.AMn:
                    IsAvailableDepthModulation = true;
                    IsAvailableDeviationModulation = false;
                    break;
                case TypeModulation.Types.FM:
                case TypeModulation.Types.FMn:
                    IsAvailableDepthModulation = false;
                    IsAvailableDeviationModulation = true;
                    break;
            }
            await UpdateParametersSG384();
        }


        async partial void OnEnableModulationChanged(bool value)
        {
            await UpdateParametersSG384();
        }


        /// <summary>
        /// The rate display is chosen only for rates up to 50E3 on a carrier below 4.05E9. The
        /// parameters are pushed for any rate.
        /// </summary>
        async partial void OnFrequencyModulationChanged(double value)
        {
            if (value <= 50E3)
            {
                if (Frequency < 4.05E9)
                {
                    DisplayNumber = DISPLAY_MODULATION_RATE_OR_PERIOD;
                }
            }
            await UpdateParametersSG384();
        }

        /// <summary>
        /// Depth and deviation share one display index.
        /// </summary>
        async partial void OnDepthModulationChanged(double value)
        {
            DisplayNumber = DISPLAY_MODULATION_DEVIATION_OR_DUTY_CUCLE;
            await UpdateParametersSG384();
        }

        async partial void OnDeviationModulationChanged(double value)
        {
            DisplayNumber = DISPLAY_MODULATION_DEVIATION_OR_DUTY_CUCLE;
            await UpdateParametersSG384();
        }

        /// <summary>
        /// The generated setter calls this only when the index actually changes, so setting the
        /// same display twice sends one command.
        /// </summary>
        partial void OnDisplayNumberChanged(int value)
        {
            if (IsAvailableDisplay)
            {
                ComDevice.SetParameters(displayNumberCommand, value);
            }
        }
        #endregion
        #endregion
    }
}
