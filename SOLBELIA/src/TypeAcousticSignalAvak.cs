using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SOLBELIA
{
    /// <summary>
    /// Тестовый акустический сигнал АВАК: шум или тон (тон играется на левой, центральной и
    /// правой частоте каждой октавы). Fixed instances; compare by Type.
    /// </summary>
    public partial class TypeAcousticSignalAvak : ObservableObject
    {
        [ObservableProperty]
        private string _name;

        public readonly Types Type;

        private TypeAcousticSignalAvak(Types type, string name)
        {
            Type = type;
            _name = name;
        }

        public static TypeAcousticSignalAvak Noise = new TypeAcousticSignalAvak(Types.Noise, "Шум");
        public static TypeAcousticSignalAvak Ton = new TypeAcousticSignalAvak(Types.Ton, "Тон");
        public static ObservableCollection<TypeAcousticSignalAvak> All = new() { Noise, Ton };

        public enum Types
        {
            Noise,
            Ton,
        }
    }
}
