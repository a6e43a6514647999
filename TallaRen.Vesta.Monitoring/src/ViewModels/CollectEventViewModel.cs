/*
 * Backs a dialog choosing a count or a date cutoff; collect stays disabled until the chosen value
 * is valid, then closes the window returning true.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Monitoring.ViewModels
{
    internal sealed partial class CollectEventViewModel : ViewModelBase
    {
        #region Fields

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(CollectCommand))]
        private int count = 1;
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(CollectCommand))]
        private DateTime dateTime = DateTime.Now.AddDays(-1);
        [ObservableProperty]
        private string description = null!;
        /// <summary>
        /// Toggling this switches which rule CanCollect checks, so the command's state is
        /// re-evaluated.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(CollectCommand))]
        private bool isCollectCount;

        #endregion

        #region Constructors

        public CollectEventViewModel()
        {
        }

        #endregion

        #region Methods

        [RelayCommand(CanExecute = nameof(CanCollect))]
        private void Collect(Window window) => window.Close(true);

        /// <summary>
        /// In count mode any positive count passes; otherwise the date must fall before today's
        /// midnight, so the default of yesterday enables the command.
        /// </summary>
        private bool CanCollect() => IsCollectCount ? Count > 0 : DateTime < DateTime.Now.Date;

        #endregion
    }
}
