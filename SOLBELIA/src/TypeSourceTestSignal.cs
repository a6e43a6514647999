using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SOLBELIA
{
    /// <summary>
    /// Источник тестового сигнала НЧ ПЭМИН (SetSourceTestSignalView): звуковая карта, ЦАП платы
    /// АЦП/ЦАП или ТС (включается оператором вручную). Fixed instances; compare by Type.
    /// </summary>
    public partial class TypeSourceTestSignal : ObservableObject
    {
        [ObservableProperty]
        private string _name;

        public readonly Types Type;

        private TypeSourceTestSignal(Types type, string name)
        {
            Type = type;
            _name = name;
        }

        public static TypeSourceTestSignal Sound = new TypeSourceTestSignal(Types.Sound, "Звуковая карта");
        public static TypeSourceTestSignal Dac = new TypeSourceTestSignal(Types.Dac, "ЦАП");
        public static TypeSourceTestSignal TS = new TypeSourceTestSignal(Types.TS, "ТС");
        /// <summary>
        /// Below the instances: static initializers run in order.
        /// </summary>
        public static ObservableCollection<TypeSourceTestSignal> All = new() { Sound, Dac, TS };

        public enum Types
        {
            Sound,
            Dac,
            TS,
        }
    }
}
