using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

/// <summary>
/// The cells InitializeComponent (ExitsGridTreeUserControl.Layout.cs) puts in the device tree, taken
/// from the editor builders of ExitsGridTreeUserControl.Editors.cs, .FailureEditors.cs and
/// .XamlClosure_23.cs. Each cell gets its own name scope.
/// </summary>
internal sealed partial class ExitsGridTreeUserControl
{
    private static Control BuildMenuItemContent() => BuildToolbarItem();

    private static Control BuildTypeCell() => BuildNameEditor(new NameScope());

    private static Control BuildDescriptionCell() => BuildAbbreviationEditor(new NameScope());

    private static Control BuildSignalCell() => BuildElementModeEditor(new NameScope());

    private static Control BuildActiveTimeCell() => BuildActiveTimeEditor(new NameScope());

    private static Control BuildStartStageCell() => BuildStartStageEditor(new NameScope());

    private static Control BuildNoAnswerDelayCell() => BuildNoAnswerDelayEditor(new NameScope());

    private static Control BuildFailureDelayCell() => BuildFailureDelayEditor(new NameScope());

    private static Control BuildFailureOffDelayCell() => BuildFailureOffDelayEditor(new NameScope());

    private static Control BuildNoFailureIfOffCheckCell() => BuildNoFailureIfOffEditor();

    private static Control BuildNoFailureIfOffButtonCell() => BuildNoFailureIfOffButton();

    private static Control BuildNoFailureIfOnCheckCell() => BuildNoFailureIfOnEditor();

    private static Control BuildNoFailureIfOnButtonCell() => BuildNoFailureIfOnButton();

    private static Control BuildNoFailureIfZoneAlarmCheckCell() => BuildNoFailureIfZoneAlarmEditor();

    private static Control BuildNoFailureIfZoneAlarmButtonCell() => (Control)XamlClosure_23.Build_15(null!);

    private static Control BuildNoBadToZoneCell() => (Control)XamlClosure_23.Build_16(null!);

    private static Control BuildAutoOffIfBadCell() => (Control)XamlClosure_23.Build_17(null!);

    private static Control BuildPassiveModeCell() => (Control)XamlClosure_23.Build_18(null!);

    private static Control BuildActiveModeCell() => (Control)XamlClosure_23.Build_20(null!);
}
