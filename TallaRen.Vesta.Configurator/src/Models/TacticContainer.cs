/*
 * Models tactic tree nodes for input, output and blocked states, each holding its related
 * entities. TacticContainers builds the standard ordered set: input and output always, and blocked
 * only when a name is given.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using TallaRen.Vesta.Common.Extensions;

namespace TallaRen.Vesta.Configurator.Models;

public sealed partial class TacticContainer : ObservableObject, IAddress
{
    [ObservableProperty]
    private string name = string.Empty;

    [ObservableProperty]
    private ETypeTacticElement type;

    /// <summary>
    /// коллекции которые содержат соответствующую категорию, нужно для связей.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<Entity> collections = [];
    public bool HasChildren => true;
    public string AddressString { get; set; } = string.Empty;
    /// <summary>
    /// The priority is the numeric value of the element type, so sorting by it follows the enum's
    /// order.
    /// </summary>
    public int? AddressPriority => (int?)Type;
}

public sealed class TacticContainers : ObservableCollection<TacticContainer>
{
    public TacticContainers(string input, string output, string blocked = "")
    {
        Input = new()
        {
            Name = input,
            Type = ETypeTacticElement.InputState,
        };

        Output = new()
        {
            Name = output,
            Type = ETypeTacticElement.OutputState,
        };

        // Items are added through the inner list during construction, so no collection-change
        // events are raised.
        Items.AddRange([Input, Output]);

        // With no blocked name, Blocked stays null and the collection holds only the input and
        // output containers.
        if (string.IsNullOrEmpty(blocked))
        {
            return;
        }

        Blocked = new()
        {
            Name = blocked,
            Type = ETypeTacticElement.BlockedState,
        };

        Items.Add(Blocked);
    }

    public TacticContainer Input { get; }

    public TacticContainer Output { get; }

    public TacticContainer? Blocked { get; }
}
