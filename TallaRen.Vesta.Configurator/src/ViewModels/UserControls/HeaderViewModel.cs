/*
 * View model for a navigation-bar header. Its child nav-bar entries are held in the observable
 * Children collection, and HasChild always returns true.
 */
using System.Collections.ObjectModel;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Vesta.DB;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls
{
    public sealed partial class HeaderViewModel : ElementNavBarViewModel
    {
        [ObservableProperty]
        private ObservableCollection<ElementNavBarViewModel> children = [];

        public HeaderViewModel(IRepositoryManager manager) : base(manager)
        {
        }

        public override bool HasChild => true;
    }
}
