/*
 * Gives its device type the shared 0 to 12e9 frequency range and 13 to 25 level range, then sets
 * the name last.
 */
namespace ObdeTra
{
    public class GPelvizaGS12m : GeneratorBaseViewModel
    {
        public GPelvizaGS12m(PelvizaGS12m pelvizaGS12): base(pelvizaGS12)
        {
            FrequencyMinimum = 0;
            FrequencyMaximum = 12e9;
            Frequency = 100e6;

            LevelMinimum = 13;
            LevelMaximum = 25;
            Level = 15;

            Name = "Draritix ГС-12m";
        }
    }
}
