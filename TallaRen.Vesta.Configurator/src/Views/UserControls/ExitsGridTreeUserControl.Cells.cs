/*
 * Supplies the per-cell factories that InitializeComponent hands to CreateCellTemplate, so each
 * call builds a new control for one cell. Builders that take a name scope get a fresh NameScope on
 * every call, so the names inside one cell never clash with those in another. The check-box and
 * button builders take no scope. The CellBuilders results are cast to Control.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

/// <summary>
/// The cells InitializeComponent (ExitsGridTreeUserControl.Layout.cs) puts in the device tree, taken
/// from the editor builders of ExitsGridTreeUserControl.Editors.cs, .FailureEditors.cs and
/// .CellBuilders.cs. Each cell gets its own name scope.
/// </summary>
internal sealed partial class ExitsGridTreeUserControl
{
    /// <summary>
    /// Used by the context menu's data template for MenuItem models, so each menu entry gets its
    /// own toolbar item.
    /// </summary>
    private static Control BuildMenuItemContent() => BuildToolbarItem();

    private static Control BuildTypeCell() => BuildNameEditor(new NameScope());

    private static Control BuildDescriptionCell() => BuildAbbreviationEditor(new NameScope());

    private static Control BuildSignalCell() => BuildElementModeEditor(new NameScope());

    private static Control BuildActiveTimeCell() => BuildActiveTimeEditor(new NameScope());

    private static Control BuildStartStageCell() => BuildStartStageEditor(new NameScope());

    private static Control BuildNoAnswerDelayCell() => BuildNoAnswerDelayEditor(new NameScope());

    private static Control BuildFailureDelayCell() => BuildFailureDelayEditor(new NameScope());

    private static Control BuildFailureOffDelayCell() => BuildFailureOffDelayEditor(new NameScope());

    /// <summary>
    /// Each NoFailureIf check and button pair feeds the two templates that a
    /// CheckBoxExitDeviceTemplateSelector picks between for each row.
    /// </summary>
    private static Control BuildNoFailureIfOffCheckCell() => BuildNoFailureIfOffEditor();

    private static Control BuildNoFailureIfOffButtonCell() => BuildNoFailureIfOffButton();

    private static Control BuildNoFailureIfOnCheckCell() => BuildNoFailureIfOnEditor();

    private static Control BuildNoFailureIfOnButtonCell() => BuildNoFailureIfOnButton();

    private static Control BuildNoFailureIfZoneAlarmCheckCell() => BuildNoFailureIfZoneAlarmEditor();

    private static Control BuildNoFailureIfZoneAlarmButtonCell() => (Control)CellBuilders.BuildNoFailureIfZoneAlarmButton(null!);

    private static Control BuildNoBadToZoneCell() => (Control)CellBuilders.BuildNoBadToZoneEditor(null!);

    private static Control BuildAutoOffIfBadCell() => (Control)CellBuilders.BuildAutoOffIfBadEditor(null!);

    private static Control BuildPassiveModeCell() => (Control)CellBuilders.BuildPassiveModeEditor(null!);

    private static Control BuildActiveModeCell() => (Control)CellBuilders.BuildActiveModeEditor(null!);
}
