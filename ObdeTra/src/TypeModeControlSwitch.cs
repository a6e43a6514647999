/*
 * Pairs an Auto, Manual or Disable mode with a short Russian display label. The three static
 * instances are the ready-made values, and ToString returns the label so bound controls display
 * it.
 */
namespace ObdeTra
{
    public struct TypeModeControlSwitch
    {
        public string Name;
        public Types Type;

        public override string ToString()
        {
            return Name;
        }

        public TypeModeControlSwitch(Types type, string name)
        {
            Name = name;
            Type = type;
        }

        public static TypeModeControlSwitch Auto = new TypeModeControlSwitch(Types.Auto, "Авто");
        public static TypeModeControlSwitch Manual = new TypeModeControlSwitch(Types.Manual, "Ручн.");
        public static TypeModeControlSwitch Disable = new TypeModeControlSwitch(Types.Disable, "Выкл.");

        public enum Types
        {
            Auto,
            Manual,
            Disable
        }
    }
}
