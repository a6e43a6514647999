/*
 * Backs a dialog that builds a tactic for one panel from the edited name, type and global tactic.
 * The add command, gated by CanAddTactic, creates it and closes the window with a true result.
 */
using Avalonia.Controls;

using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Vesta.DB;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using TallaRen.Vesta.Common.Enums;

using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows
{
    public sealed partial class AddTacticViewModel : ViewModelBase
    {
        private readonly Panel _device;
        private readonly IRepositoryManager _manager;
        private readonly bool              _isGlobal;
        
        public AddTacticViewModel(Panel device, IRepositoryManager manager, bool isGlobal)
        {
            _device  = device;
            _manager = manager;
            _isGlobal = isGlobal;
            
            // Setting the property starts with an empty name, so the add command is disabled until
            // a name is entered.
            Name = string.Empty;
        }

        /// <summary>
        /// Stays unset until the add command runs; read it after the dialog closes with true.
        /// </summary>
        public Vesta.DB.Entities.Tactic Tactic { get; private set; }
        
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddTacticCommand))]
        private string name;

        [ObservableProperty]
        private ETacticType type;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddTacticCommand))]
        private EGlobalTactic globalTactic;
        
        
        [RelayCommand(CanExecute=nameof(CanAddTactic))]
        private void AddTactic(Window window)
        {
            // The tactic is only built here; it is not passed to the repository manager.
            Tactic = new Vesta.DB.Entities.Tactic
            {
                Name = Name,
                ParentPanel    = _device,
                Type           = Type,
                GlobalTactic   = GlobalTactic
            };
            
            window?.Close(true);
        }

        private bool CanAddTactic()
        {
            // In global mode with no global tactic chosen, the manager's CheckFlagCount must also
            // return true.
            if (_isGlobal && GlobalTactic == EGlobalTactic.None)
            {
                return !string.IsNullOrEmpty(Name) 
                       && _manager.CheckFlagCount();
            }
            
            return !string.IsNullOrEmpty(Name);
        }
    }
}
