using CommunityToolkit.Mvvm.ComponentModel;

namespace Zenlavo.Common.Contracts.Internal.Mvvm {
    /// <summary>
    /// Base of the view models of the controls: property change notification
    /// (OnPropertyChanged(string) for hand-written properties). It is CommunityToolkit's ObservableObject,
    /// so a partial class whose file names CommunityToolkit's [ObservableProperty] gets its properties generated.
    /// </summary>
    public class ViewModelBase : ObservableObject {
    }
}
