using CommunityToolkit.Mvvm.Input;

namespace Zenlavo.Common.Contracts.Internal.Mvvm {
    /// <summary>
    /// A command whose CanExecute is re-queried when NotifyCanExecuteChanged is called.
    /// </summary>
    public interface IDelegateCommand : IRelayCommand {
    }
    public interface IDelegateCommand<in T> : IDelegateCommand, IRelayCommand<T> {
    }
}
