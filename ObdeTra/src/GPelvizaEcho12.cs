/*
 * Gives one generator type its display name, a 0 to 12e9 frequency range and a 13 to 25 level
 * range.
 */
namespace ObdeTra
{
    public class GPelvizaEcho12 : GeneratorBaseViewModel
    {
        private string defaultName = "Draritix ЭХО12";
        public GPelvizaEcho12(PelvizaEcho12 pelvizaGS12): base(pelvizaGS12)
        {
            Name = defaultName;
            FrequencyMinimum = 0;
            FrequencyMaximum = 12e9;
            // Changing from the default 0 fires the base handler, which sends this value to the
            // device.
            Frequency = 100e6;


            LevelMinimum = 13;
            LevelMaximum = 25;
            Level = 15;
        }


    }
}
