/*
 * Backs a dialog that collects a partition name and type, then builds a ray and a logical element
 * bound to it. Editing Name or PartitionType re-checks whether AddPartitionCommand may run, and
 * PartitionType also refreshes Description. The caller reads the new objects from Rays and
 * LogicalElements after the window closes with result true.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class AddPartitionWindowViewModel : ViewModelBase
{
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddPartitionCommand))]
    private string name;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddPartitionCommand))]
    [NotifyPropertyChangedFor(nameof(Description))]
    private EPartitionType partitionType;

    private readonly LogicalElement parent;
    private readonly IRepositoryManager repositoryManager;

    public AddPartitionWindowViewModel(LogicalElement parent, IRepositoryManager manager)
    {
        this.parent = parent;
        repositoryManager = manager;
        name = string.Empty;

        Rays = new List<Ray>();
        LogicalElements = new List<LogicalElement>();
    }

    public List<Ray> Rays { get; }

    public List<LogicalElement> LogicalElements { get; }

    /// <summary>
    /// Any type other than Global gets the local text, not only Local.
    /// </summary>
    public string Description =>
        PartitionType != EPartitionType.Global
            ? ResManager.LocalPartitionDescription
            : ResManager.GlobalPartitionDescription;

    [RelayCommand(CanExecute = nameof(CanAddPartition))]
    private void AddPartition(Window window)
    {
        // For a Local partition, ParentPanel is set only if the parent's device is a Panel,
        // otherwise it stays null.
        Rays.Add(
            new Ray
            {
                ERayType = PartitionType == EPartitionType.Local ? ERayType.Local : ERayType.Global,
                Name = Name,
                ParentPanel = PartitionType == EPartitionType.Local ? parent.Device as Panel : null,
                Algorithm = EAlgorithm.OR,
            });
        // The element takes the first ray in the list and, for a Local partition, is placed under
        // the constructor's parent.
        LogicalElements.Add(
            new LogicalElement
            {
                Ray = Rays.First(),
                Name = Rays.First().Name,
                Parent = PartitionType == EPartitionType.Local ? parent : null,
            });
        window.Close(true);
    }

    /// <summary>
    /// Both types need a non-empty name, and Global also needs repositoryManager.CheckFlagCount()
    /// to return true.
    /// </summary>
    private bool CanAddPartition() =>
        PartitionType == EPartitionType.Local
            ? !string.IsNullOrEmpty(Name)
            : !string.IsNullOrEmpty(Name) && repositoryManager.CheckFlagCount();
}
