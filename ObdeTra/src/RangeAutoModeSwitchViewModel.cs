/*
 * Holds one switch output's measuring-instrument settings and frequency range as observable
 * properties with generated change notification. The output it belongs to is set at construction
 * and can be reassigned when a saved range table is loaded.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SyvaRa;

namespace ObdeTra
{
    public partial class RangeAutoModeSwitchViewModel : ObservableObject
    {
        [ObservableProperty] private TypeToolMeasure typeToolMeasure = TypeToolMeasure.Electric;
        [ObservableProperty] private string nameToolMeasure = "";
        [ObservableProperty] private string serialNumberToolMeasure = "";
        [ObservableProperty] private double frequencyStart;
        [ObservableProperty] private double frequencyStop;
        [ObservableProperty] private SwitchInputOutput inputOutput;

        public void Clear()
        {
            TypeToolMeasure = TypeToolMeasure.Electric;
            SerialNumberToolMeasure = "";
            FrequencyStart = 0;
            FrequencyStop = 0;
        }

        public RangeAutoModeSwitchViewModel(SwitchInputOutput switchInputOutput)
        {
            // This assigns the backing field, so no property-changed notification is raised during
            // construction.
            inputOutput = switchInputOutput;
        }
    }
}
