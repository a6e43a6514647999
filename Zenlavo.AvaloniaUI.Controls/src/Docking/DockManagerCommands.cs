/*
 * Builds the command set for docking actions and hands each command back by type. The constructor
 * asks a factory for one ICommand for each DockManagerCommandType value it lists and keeps each
 * result in a read-only property. GetCommand maps a command type back to that same stored
 * instance. The factory is called only during construction, so the commands never change for the
 * life of the object. The switch in GetCommand must list the same types as the constructor for the
 * lookup and the properties to agree.
 */
using System;
using System.Windows.Input;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

public class DockManagerCommands {
    /// <summary>
    /// The factory runs exactly once per property, in the order written, and its result is stored
    /// without any check, so a null it returns surfaces later as a null property. Only code in the
    /// same assembly can construct this type.
    /// </summary>
    internal DockManagerCommands(Func<DockManagerCommandType, ICommand> commandFactory) {
        AutoHide = commandFactory(DockManagerCommandType.AutoHide);
        ToggleAutoHide = commandFactory(DockManagerCommandType.ToggleAutoHide);
        Close = commandFactory(DockManagerCommandType.Close);
        CloseAllButThis = commandFactory(DockManagerCommandType.CloseAllButThis);
        CloseAllTabs = commandFactory(DockManagerCommandType.CloseAllTabs);
        CloseAllDocuments = commandFactory(DockManagerCommandType.CloseAllDocuments);
        Dock = commandFactory(DockManagerCommandType.Dock);
        Float = commandFactory(DockManagerCommandType.Float);
        FloatAll = commandFactory(DockManagerCommandType.FloatAll);
        Pin = commandFactory(DockManagerCommandType.Pin);
        Unpin = commandFactory(DockManagerCommandType.Unpin);
        ToggleMaximize = commandFactory(DockManagerCommandType.ToggleMaximize);
        Maximize = commandFactory(DockManagerCommandType.Maximize);
        Minimize = commandFactory(DockManagerCommandType.Minimize);
        Restore = commandFactory(DockManagerCommandType.Restore);
        Expand = commandFactory(DockManagerCommandType.Expand);
        NewHorizontalDocumentGroup = commandFactory(DockManagerCommandType.NewHorizontalDocumentGroup);
        NewVerticalDocumentGroup = commandFactory(DockManagerCommandType.NewVerticalDocumentGroup);
        MoveToNextDocumentGroup = commandFactory(DockManagerCommandType.MoveToNextDocumentGroup);
        MoveToPreviousDocumentGroup = commandFactory(DockManagerCommandType.MoveToPreviousDocumentGroup);
    }

    /// <summary>
    /// Each property is get-only and assigned once in the constructor, so bindings and GetCommand
    /// see one shared instance per command type.
    /// </summary>
    public ICommand AutoHide { get;  }
    public ICommand ToggleAutoHide { get; }
    public ICommand Close { get; }

    public ICommand CloseAllButThis { get; }
    public ICommand CloseAllTabs { get; }
    public ICommand CloseAllDocuments { get; }
    public ICommand Dock { get; }
    public ICommand Float { get; }
    public ICommand FloatAll { get; }
    public ICommand Pin { get; }
    public ICommand Unpin { get; }
    public ICommand ToggleMaximize { get; }
    public ICommand Maximize { get; }
    public ICommand Minimize { get; }
    public ICommand Restore { get; }
    public ICommand Expand { get; }
    public ICommand NewHorizontalDocumentGroup { get; }
    public ICommand NewVerticalDocumentGroup { get; }
    public ICommand MoveToNextDocumentGroup { get; }
    public ICommand MoveToPreviousDocumentGroup { get; }
    
    /// <summary>
    /// Returns the instance already held by the matching property rather than calling the factory
    /// again; for example, GetCommand(DockManagerCommandType.Close) returns the same object as
    /// Close. Any value not listed in the switch throws ArgumentOutOfRangeException naming
    /// commandType.
    /// </summary>
    internal ICommand GetCommand(DockManagerCommandType commandType) {
        return commandType switch
        {
            DockManagerCommandType.AutoHide => AutoHide,
            DockManagerCommandType.ToggleAutoHide => ToggleAutoHide,
            DockManagerCommandType.Close => Close,
            DockManagerCommandType.CloseAllButThis => CloseAllButThis,
            DockManagerCommandType.CloseAllTabs => CloseAllTabs,
            DockManagerCommandType.CloseAllDocuments => CloseAllDocuments,
            DockManagerCommandType.Dock => Dock,
            DockManagerCommandType.Float => Float,
            DockManagerCommandType.FloatAll => FloatAll,
            DockManagerCommandType.Pin => Pin,
            DockManagerCommandType.Unpin => Unpin,
            DockManagerCommandType.ToggleMaximize => ToggleMaximize,
            DockManagerCommandType.Maximize => Maximize,
            DockManagerCommandType.Minimize => Minimize,
            DockManagerCommandType.Restore => Restore,
            DockManagerCommandType.Expand => Expand,
            DockManagerCommandType.NewHorizontalDocumentGroup => NewHorizontalDocumentGroup,
            DockManagerCommandType.NewVerticalDocumentGroup => NewVerticalDocumentGroup,
            DockManagerCommandType.MoveToNextDocumentGroup => MoveToNextDocumentGroup,
            DockManagerCommandType.MoveToPreviousDocumentGroup => MoveToPreviousDocumentGroup,
            _ => throw new ArgumentOutOfRangeException(nameof(commandType), commandType, null)
        };
    }
}
