/*
 * Supplies the loading-text formation view's title and the repository's GeneralSetting, which is
 * read from Manager on each access and is not cached here.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls;

public sealed class FormationTextForLoadingUserControlViewModel : ElementNavBarViewModel
{
    public override string Name { get; set; } = ResManager.FormationTextForLoading;

    public FormationTextForLoadingUserControlViewModel(IRepositoryManager manager) : base(manager)
    {
    }

    public GeneralSetting GeneralSetting => Manager.GeneralSetting;
}
