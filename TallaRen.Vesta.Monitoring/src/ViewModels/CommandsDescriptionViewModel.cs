namespace TallaRen.Vesta.Monitoring.ViewModels;

#region

using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Common.Enums;
using Models;

#endregion

/// <summary>
/// The legend of the toolbar commands: action commands on one tab, queries (every other kind) on
/// the other. Commands tagged with the same command type share one row, with one icon each and the
/// description of the first (AutoOn and AutoOff, Block and Unblock); a command tagged with several
/// types (StopTest) shows in each of their rows; an untagged command has a row of its own.
/// </summary>
public sealed partial class CommandsDescriptionViewModel : ViewModelBase
{
    [ObservableProperty]
    private List<CommandLegendEntry> actionCommands;

    [ObservableProperty]
    private List<CommandLegendEntry> queryCommands;

    public CommandsDescriptionViewModel(IEnumerable<Command> commands)
    {
        var list = commands.ToList();
        actionCommands = GetEntries(list.Where(item => item.CommandKind == ECommandKind.Action));
        queryCommands = GetEntries(list.Where(item => item.CommandKind != ECommandKind.Action));
    }

    public bool VisibilityQueryCommands => QueryCommands.Any();

    private static List<CommandLegendEntry> GetEntries(IEnumerable<Command> commands)
    {
        var rows = new List<(ECommandType? type, List<Command> commands)>();
        foreach (var command in commands)
        {
            if (command.CommandType.Count == 0)
            {
                rows.Add((null, [command]));
                continue;
            }

            foreach (var type in command.CommandType)
            {
                var row = rows.FirstOrDefault(item => item.type == type);
                if (row.commands is null)
                {
                    rows.Add((type, [command]));
                }
                else
                {
                    row.commands.Add(command);
                }
            }
        }

        return rows.Select(item => new CommandLegendEntry(item.commands)).ToList();
    }
}
