/*
 * Sets the shared frequency and level ranges and starting values, then adds a suffix to the name
 * when the device reports a long maximum read time.
 */
namespace ObdeTra
{
    public class GPelvizaGS12 : GeneratorBaseViewModel
    {
        private string defaultName = "Draritix ГС-12";
        public GPelvizaGS12(PelvizaGS12 pelvizaGS12): base(pelvizaGS12)
        {
            Name = defaultName;
            FrequencyMinimum = 0;
            FrequencyMaximum = 12e9;
            Frequency = 100e6;

            LevelMinimum = 13;
            LevelMaximum = 25;
            Level = 15;

            // For example, a MaxReadTime of 250 appends " (ДУ)"; 200 or less keeps the plain name.
            if (pelvizaGS12.MaxReadTime > 200)            
            {
                Name = defaultName + " (ДУ)";
            }

        }


    }
}
