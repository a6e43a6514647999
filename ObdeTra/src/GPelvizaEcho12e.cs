/*
 * Sets up a second generator type the same way: frequency 0 to 12e9 starting at 100e6, level 13 to
 * 25 starting at 15.
 */
namespace ObdeTra
{
    public class GPelvizaEcho12e : GeneratorBaseViewModel
    {
        private string defaultName = "Draritix ЭХО12Е";
        public GPelvizaEcho12e(PelvizaEcho12e pelvizaGS12): base(pelvizaGS12)
        {
            Name = defaultName;
            FrequencyMinimum = 0;
            FrequencyMaximum = 12e9;
            Frequency = 100e6;


            LevelMinimum = 13;
            LevelMaximum = 25;
            // The base level starts at -1, so 15 counts as a change and is sent to the device.
            Level = 15;
        }


    }
}
