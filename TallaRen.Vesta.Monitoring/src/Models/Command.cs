namespace TallaRen.Vesta.Monitoring.Models;

#region

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Common.Enums;
using Common.UI;

#endregion

/// <summary>
/// Represents a command that can be executed in the ViewModel.
/// </summary>
public sealed partial class Command : ObservableObject
{
    /// <summary>
    /// The command invoked when the entry is activated; it is stored as passed, including null.
    /// </summary>
    [ObservableProperty]
    private ICommand commandExecute;

    /// <summary>
    /// The kind of command, set once by the constructor.
    /// </summary>
    [ObservableProperty]
    private ECommandKind commandKind;

    /// <summary>
    /// Gets or sets the list of command types.
    /// </summary>
    [ObservableProperty]
    private List<ECommandType> commandType = new ();

    /// <summary>
    /// Gets or sets the description of the command.
    /// </summary>
    [ObservableProperty]
    private string description;

    /// <summary>
    /// Gets or sets the glyphs of the command.
    /// </summary>
    [ObservableProperty]
    private IImage glyph;

    /// <summary>
    /// Gets or sets the tooltip of the command.
    /// </summary>
    [ObservableProperty]
    private string tooltip;

    /// <summary>
    /// Initializes a new instance of the <see cref="Command" /> class.
    /// </summary>
    /// <param name="Of">The tooltip of the command.</param>
    /// <param name="With">The description of the command.</param>
    /// <param name="WithImage">The glyph of the command.</param>
    /// <param name="Execute">The command to execute.</param>
    /// <param name="AffectedStates">The list of command types.</param>
    /// <param name="CommandKind">The kind of command.</param>
    public Command(string Of, string With, IImage WithImage, ICommand Execute, List<ECommandType>? AffectedStates = null, ECommandKind CommandKind = ECommandKind.Action)
    {
        Tooltip = Of;
        Description = With;
        // A null glyph falls back to the AutoOff icon, so Glyph is never null after construction.
        Glyph = WithImage ?? Icons.Command.AutoOff;
        CommandExecute = Execute;
        // The list is stored by reference, so later changes by the caller show through here; a
        // command without one affects no state.
        CommandType = AffectedStates ?? [];
        this.CommandKind = CommandKind;
    }
}
