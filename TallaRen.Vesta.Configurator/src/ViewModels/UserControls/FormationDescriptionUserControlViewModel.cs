/*
 * Manages the list of formation descriptions: it adds single and group descriptions through the
 * element service and removes the selected non-default ones from the repository manager. Each add
 * first awaits a service call that returns whether to proceed, then reads the new entry from the
 * service's Description property and hands it to Manager. Each remove asks for confirmation first.
 * Any failure in the repository step is logged by its message and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls;

public sealed partial class FormationDescriptionUserControlViewModel : ElementNavBarViewModel,
    IAddElement, IRemoveElement, IAddGroupElement
{
    private readonly IElementService elementService;

    /// <summary>
    /// The multi-selection that removal acts on, while the single SelectedDescription drives
    /// whether the commands are available.
    /// </summary>
    [ObservableProperty] private List<Description> selectedDescriptions;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddElementCommand)), NotifyCanExecuteChangedFor(nameof(RemoveElementCommand))]
    private Description selectedDescription;

    public override string Name { get; set; }

    public FormationDescriptionUserControlViewModel(IRepositoryManager manager, IElementService elementService) : base(manager)
    {
        this.elementService = elementService;
        Name = ResManager.FormationDescription;
    }

    public ObservableCollection<Description> Descriptions => Manager.AllDescriptions;

    public async Task OnShowAddElementCommandExecuted()
    {
        // A false result from the service means nothing is added. On true, the service's
        // Description holds the entry to store.
        if (!await this.elementService.AddDescription(SelectedDescription))
        {
            return;
        }

        try
        {
            Manager.AddDescription(this.elementService.Description);

            App.Logger.Info($"Add description {this.elementService.Description.Abbreviation}");
        }
        catch (Exception ex)
        {
            // Only the message is logged and the exception is not rethrown, so the command
            // finishes normally even when the add fails.
            App.Logger.Error(ex.Message);
        }
    }

    public bool CanAddElementViewCommandExecute() => true;

    /// <summary>
    /// Default descriptions cannot be removed. This reads SelectedDescription and is false when no
    /// selection exists.
    /// </summary>
    public bool CanRemoveElementViewCommandExecute() => SelectedDescription is not null && !SelectedDescription.IsDefaultDescription;

    public void OnShowRemoveElementCommandExecuted()
    {
        if (!this.elementService.AskConfirmForRemoveElement(ResManager.AreYouSureDeleteDescription))
        {
            return;
        }

        try
        {
            // The log lists every selected abbreviation, default ones included, but only the
            // non-default descriptions are passed on for removal.
            App.Logger.Info($"Remove descriptions {string.Join(", ", SelectedDescriptions.Select(item => item.Abbreviation))}");

            Manager.RemoveDescription(SelectedDescriptions
                .Where(item => !item.IsDefaultDescription)
                .ToList());
        }
        catch (Exception ex)
        {
            App.Logger.Error(ex.Message);
        }
    }

    public string RemoveString => ResManager.Remove;

    public async Task OnShowAddGroupElementCommandExecuted()
    {
        // Follows the same flow as the single add, except that the service is not given the
        // current selection and the log uses the Notation of the new entry.
        if (!await this.elementService.AddGroupDescription())
        {
            return;
        }

        try
        {
            Manager.AddDescription(this.elementService.Description);
            App.Logger.Info($"Add group description {this.elementService.Description.Notation}");
        }
        catch (Exception ex)
        {
            App.Logger.Error(ex.Message);
        }
    }

    public bool CanAddGroupElementCommandExecute() => true;

    public string Description => ResManager.GroupDescription;
}
