/*
 * Holds a generator's settings as observable properties and pushes each change to the wrapped
 * peripheral device. Each change handler calls a virtual method that sends a command word and the
 * value through ComDevice.SetParameters, then writes the returned value back into the property.
 * The generated setters fire handlers only when the value differs, so writing back the same value
 * ends the cycle, while a different returned value is sent again. Derived constructors set ranges
 * and starting values, and the starting values are sent to the device at that point.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ObdeTra 
{
    public partial class GeneratorBaseViewModel : ObservableObject
    {
        [ObservableProperty]
        private string name = "";

        [ObservableProperty]
        private double frequency;

        [ObservableProperty]
        private double frequencyMinimum;

        [ObservableProperty]
        private double frequencyMaximum;

        /// <summary>
        /// Command word sent with every frequency change; derived classes can replace it.
        /// </summary>
        protected string frequencyCommand = "freq";

        /// <summary>
        /// Starts at -1, so a derived constructor that sets any other level fires the handler and
        /// sends it.
        /// </summary>
        [ObservableProperty]
        private double level = -1;

        [ObservableProperty]
        private double levelMinimum;

        [ObservableProperty]
        private double levelMaximum;

        protected string levelCommand = "pow";

        [ObservableProperty]
        private bool enable;

        protected string enableCommand = "output";

        [ObservableProperty]
        private bool isEnableDelay;

        [ObservableProperty]
        private int delay = 100;

        [ObservableProperty]
        private int delayMinimum = 0;

        [ObservableProperty]
        private int delayMaximum = 10000;

        [ObservableProperty]
        private bool enableRefOut;

        protected string enableRefOutCommand = "output:rosc";

        [ObservableProperty]
        private bool enableRefIn;

        protected string enableRefInCommand = "rosc:sour";

        /// <summary>
        /// Set only by the constructor that takes a device; the parameterless one leaves it null.
        /// </summary>
        public readonly PeripheralDeviceBase ComDevice;

        public GeneratorBaseViewModel(PeripheralDeviceBase comDeviceBase)
        {
            ComDevice = comDeviceBase;
        }
        public GeneratorBaseViewModel()
        {

        }

        #region Description Generator
        // Частота
        public virtual void UpdateFrequency(double value)
        {
            // Stores what the device call returns, so the property shows the device's answer
            // rather than the requested value.
            Frequency = ComDevice.SetParameters(frequencyCommand , value);
        }

        partial void OnFrequencyChanged(double value)
        {
            UpdateFrequency(value);
        }

        // Мощность
        public virtual void UpdateLevel(double value)
        {
            Level = ComDevice.SetParameters(levelCommand , value);
        }
        partial void OnLevelChanged(double value)
        {
            UpdateLevel(value);
        }
        // Включение
        public virtual void UpdateEnable(bool value)
        {
            // Passes "1" and "0" as the text pair for the bool; the reference-input call below
            // uses "EXT" and "INT".
            Enable = ComDevice.SetParameters(enableCommand , value, "1", "0");
        }
        partial void OnEnableChanged(bool value)
        {
            UpdateEnable(value);
        }
        // Генератор в режиме опорного выхода
        public virtual void EnableRefOutFrequency(bool value)
        {
            EnableRefOut = ComDevice.SetParameters(enableRefOutCommand, value, "1", "0");
        }
        partial void OnEnableRefOutChanged(bool value)
        {
            EnableRefOutFrequency(value);
        }
        // Использовать внешний источник
        public virtual void EnableRefInFrequency(bool value)
        {
            EnableRefIn = ComDevice.SetParameters(enableRefInCommand, value, "EXT", "INT");
        }
        partial void OnEnableRefInChanged(bool value)
        {
            EnableRefInFrequency(value);
        }
        #endregion
    }
}
