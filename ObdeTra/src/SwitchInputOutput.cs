/*
 * Pairs a route's display name with the value sent to the device to select it. ToString returns
 * the name, so lists show it.
 */
namespace ObdeTra
{
    public class SwitchInputOutput
    {
        public string Name;
        public string ValueSet;
        public override string ToString()
        {
            return Name;
        }

        public SwitchInputOutput(string name, string commandSet)
        {
            Name = name;
            ValueSet = commandSet;
        }
    }
}
