/*
 * Groups a set of commands into one legend row: the glyph of each command in order, and a single
 * description taken from the first command.
 */
namespace TallaRen.Vesta.Monitoring.Models;

#region

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Common;

#endregion

public sealed partial class CommandLegendEntry : ObservableObject
{
    [ObservableProperty]
    private List<IImage>? iconsList;
    
    [ObservableProperty]
    private string description;
    
    
    public CommandLegendEntry(IEnumerable<Command> commands)
    {
        var commandList = commands.ToList();
        IconsList = new List<IImage>();
        
        foreach (var command in commandList)
        {
            IconsList.Add(command.Glyph);
        }
        // An empty sequence gives an empty icon list and an empty description.
        Description = commandList.FirstOrDefault()?.Description ?? string.Empty;
    }   
}
