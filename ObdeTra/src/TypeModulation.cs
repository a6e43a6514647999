/*
 * Pairs a modulation kind with an observable display name, and provides four shared static
 * instances, one per enum value, labelled with Cyrillic abbreviations.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ObdeTra
{
    public partial class TypeModulation : ObservableObject
    {

        public enum Types
        {
            AM,
            AMn,
            FM,
            FMn
        }

        [ObservableProperty]
        private string _name;

        /// <summary>
        /// Plain public field, so changing it raises no change notification, unlike Name.
        /// </summary>
        public Types Type;

        public static TypeModulation AM = new(Types.AM, "АМ");
        public static TypeModulation AMn = new(Types.AMn, "АМн");
        public static TypeModulation FM = new(Types.FM, "ЧМ");
        public static TypeModulation FMn = new(Types.FMn, "ЧМн");

        public TypeModulation(Types type, string name)
        {
            Type = type;
            Name = name;
        }
    }
}
