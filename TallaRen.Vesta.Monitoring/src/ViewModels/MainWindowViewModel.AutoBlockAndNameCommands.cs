/*
 * Holds the main window's tree-list sort and filter handlers, its element commands and a CSV
 * export of analog signal events. Relay commands are generated from the [RelayCommand] methods.
 * Their CanExecute members look at SelectedElement, while the actions run over SelectedElements.
 * Command properties pair each generated command with resource text, an icon and type tags for the
 * UI. The name-update toggle depends on IsUpdateName and State, and CollectLogs appends one CSV
 * row per event to a file in the user's Documents folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Avalonia.Media;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.UI;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.VestaSdk.Elements;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Models.Base;
using TallaRen.Vesta.Monitoring.Service.Interfaces;
using TallaRen.Vesta.Monitoring.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.Utils;
using NLog;

namespace TallaRen.Vesta.Monitoring.ViewModels;

sealed partial class MainWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Returns true when at least one element is hidden, and false when Elements is empty.
    /// </summary>
    bool CanClearSelections() => Elements.Any(item => item.Hide);
    
    [RelayCommand]
    void CustomSort(TreeListCustomColumnSortEventArgs args)
    {
        // Orders nodes by type priority first, so a panel (1) sorts before a zone (3) with result
        // -1; only nodes of the same priority fall through to the address comparison.
        if (GetPriorityItem(args.Node1.Content) != GetPriorityItem(args.Node2.Content))
        {
            args.Result = GetPriorityItem(args.Node1.Content) > GetPriorityItem(args.Node2.Content) ? 1 : -1;
            return;
        }

        // The result is never 0. Equal addresses give -1, and so does a node that is not a
        // VestaElement, because a lifted comparison against null is false.
        args.Result = (args.Node1.Content as VestaElement)?.Address > (args.Node2.Content as VestaElement)?.Address
            ? 1
            : -1;
    }

    [RelayCommand]
    void CustomNodeElementFilter(TreeListCustomNodeFilterEventArgs args)
    {
        // Nodes that do not hold a VestaElement keep whatever visibility they already had.
        if (args.Node.Content is not VestaElement el)
        {
            return;
        }

        // With HideElement on, only elements whose Hide flag is set stay visible; with it off
        // nothing changes. ANDing with args.Visible keeps any earlier filter's decision.
        args.Visible = ((HideElement && el.Hide) || !HideElement)
                       && args.Visible;
    }

    static int GetPriorityItem(object item)
    {
        var priorityItem = item switch
        {
            PanelElement => 1,
            DeviceElement => 2,
            ZoneElement => 3,
            _ => 4,
        };
        
        return priorityItem;
    }

    /// <summary>
    /// CanExecute checks only SelectedElement, but the action runs on every selected item; items
    /// that are not IAutoToggle are skipped through the null-conditional.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanAutoOff))]
    void AutoOff() => ElementAction(() => SelectedElements.ForEach(item => (item as IAutoToggle)?.AutoOff(SDK)));

    bool CanAutoOff => (SelectedElement as IAutoToggle)?.CanAutoOff() ?? false;

    [RelayCommand(CanExecute = nameof(CanAutoOn))]
    void AutoOn() => ElementAction(() => SelectedElements.ForEach(item => (item as IAutoToggle)?.AutoOn(SDK)));

    bool CanAutoOn => (SelectedElement as IAutoToggle)?.CanAutoOn() ?? false;

    public Command AutoOffCommandElement => new(ResManager.AutoOffCommand, ResManager.AutoOffDescription,
        Icons.Command.AutoOff, AutoOffCommand, [ECommandType.Auto]);
    public Command AutoOnCommandElement => new(ResManager.AutoOnCommand, ResManager.AutoOffDescription,
        Icons.Command.AutoOn, AutoOnCommand, [ECommandType.Auto]);
    
    /// <summary>
    /// Shows the start text and glyph while idle and the stop variants while a name update is
    /// running.
    /// </summary>
    public string UpdateNameText => GetUpdateText(IsUpdateName);
    
    public IImage UpdateGlyph => GetUpdateGlyph(IsUpdateName);

    static IImage GetUpdateGlyph(bool isUpdating) => !isUpdating 
        ? Icons.Command.GetTextForLoadedConfiguration 
        : Icons.Command.StopUpdateTextForLoadedConfiguration;
    
    static string GetUpdateText(bool isUpdating) => !isUpdating 
        ? ResManager.GetTextForLoadedConfiguration 
        : ResManager.StopUpdateTextForLoadedConfiguration;

    [RelayCommand(CanExecute = nameof(CanUpdateNameConfiguration))]
    void UpdateNameConfiguration()
    {
        // Acts as a toggle: a running update is stopped, otherwise an update starts for the
        // selected panel's address. Any other selection does nothing.
        if (IsUpdateName)
        {
            SDK.StopUpdateElementName();
            return;
        }
        
        if (SelectedElement is PanelElement panelElement)
        {
            SDK.UpdateElementsName(panelElement.Address);
        }
    }
    
    /// <summary>
    /// Enabled while an update runs, so it can always be stopped, or when monitoring is Running and
    /// something is selected.
    /// </summary>
    bool CanUpdateNameConfiguration() => VisibleUpdateNameButton
        && SelectedElement is not null 
        && (IsUpdateName || State == EMonitoringState.Running);
    
    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, this is true for a panel whose serial converts to at
    /// least 10300000, or when nothing is selected.
    /// </summary>
    public bool VisibleUpdateNameButton => SelectedElement is PanelElement element && Convert.ToInt32(element.Serial) >= 10300000 ||
                                           SelectedElement is null;

    [RelayCommand(CanExecute = nameof(CanUpdateName))]
    void UpdateName()
    {
        foreach (var el in SelectedElements)
        {
            // Each element gets its own ElementAction call, unlike the auto commands, which wrap
            // the whole loop in one call.
            ElementAction(() =>
            {
                if (el is IUpdateName elNames)
                {
                    elNames.UpdateName(SDK);
                }
            });
        }
    }

    /// <summary>
    /// Any() is needed because All() is true for an empty selection.
    /// </summary>
    public bool CanUpdateName => SelectedElements.All(el => el is IUpdateName) && SelectedElements.Any();

    public Command GetTextForLoadedCommandElement => new(ResManager.GetTextForLoaded,
        ResManager.GetTextForLoadedDescription, Icons.Command.GetTextForLoaded, UpdateNameCommand, [], ECommandKind.Configuration);
    
    /// <summary>
    /// Fixed start and stop variants both bind to the same toggle command and differ only in text
    /// and glyph.
    /// </summary>
    Command GetTextForLoadedConfigurationElement => new(GetUpdateText(false), ResManager.GetTextForLoadedConfigurationDescription,
        GetUpdateGlyph(false), UpdateNameConfigurationCommand, [ECommandType.PanelGetTextForLoadedConfiguration], ECommandKind.Configuration);
    
    Command StopUpdateTextForLoadedConfigurationElement => new(GetUpdateText(true), ResManager.GetTextForLoadedConfigurationDescription,
        GetUpdateGlyph(true), UpdateNameConfigurationCommand, [ECommandType.PanelGetTextForLoadedConfiguration], ECommandKind.Configuration);
    
    [RelayCommand(CanExecute = nameof(CanBlock))]
    void Block() => SelectedElements.ForEach(item => (item as IBlockToggle)?.Block(SDK));

    public bool CanBlock => (SelectedElement as IBlockToggle)?.CanBlock() ?? false;

    [RelayCommand(CanExecute = nameof(CanUnblock))]
    void Unblock() => ElementAction(() => SelectedElements.ForEach(item => (item as IBlockToggle)?.Unblock(SDK)));

    public bool CanUnblock => (SelectedElement as IBlockToggle)?.CanUnblock() ?? false;

    public Command UnblockCommandElement => new(ResManager.UnblockCommand, ResManager.BlockDescription,
        Icons.Command.Unblock, UnblockCommand, [ECommandType.Unblock]);

    public Command BlockCommandElement => new(ResManager.BlockCommand, ResManager.BlockDescription,
        Icons.Command.Block, BlockCommand, [ECommandType.Unblock]);

    public Command CollectLogsCommandElement => new(ResManager.CollectLogs, ResManager.CollectLogsDescription,
        Icons.Command.CollectLogs, CollectLogsCommand, [], ECommandKind.Configuration);
    
    /// <summary>
    /// async void, so callers cannot await it. Rows are built before the file is opened, and any
    /// failure while opening or writing is ignored. append: true keeps rows from earlier runs.
    /// </summary>
    static async void CollectLogs(List<AnalogSignalEvent> analogSignalEvents)
    {
        List<string> analogSignalLogs = [];
        var filePath =  Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "AnalogSignalLogs.csv");

        analogSignalEvents.ForEach(a => analogSignalLogs.Add(GetAnalogSignalValueCsv(a)));

        try
        {
            await using var writer = new StreamWriter(filePath, append: true);

            foreach (var analogSignalLog in analogSignalLogs)
            {
                await writer.WriteLineAsync(analogSignalLog);
            }
        }
        catch { }
    }

    /// <summary>
    /// Builds one semicolon-separated row. The date format contains "; ", so date and time become
    /// separate fields and the time starts with a space. These are followed by panel address,
    /// device address, bus value, IPDH, IPDL, the Res low-nibble value and optional defects.
    /// </summary>
    static string GetAnalogSignalValueCsv(AnalogSignalEvent analogSignalEvent)
    {
        List<string> messages =
        [
            $"{DateTime.Now:dd.MM.yy; HH:mm:ss};{analogSignalEvent.PanelAddress};{analogSignalEvent.DeviceAddress}",
            analogSignalEvent.AnalogSignals.Where(s =>
                    s.Key == EAnalogType.Bus && s.Value >= 70)
                .Select(s => s.Value - 70)
                .FirstOrDefault().ToString(),
            analogSignalEvent.AnalogSignals.Where(s => s.Key == EAnalogType.IPDH)
                .Select(s => Math.Round(s.Value / 100.0, 2))
                .FirstOrDefault().ToString(CultureInfo.InvariantCulture).Replace(".", ","),
            analogSignalEvent.AnalogSignals
                .Where(s => s.Key is EAnalogType.IPDL or EAnalogType.Res)
                .Select(s => s.Key == EAnalogType.IPDL
                    ? s.Value
                    : AnalogValueHelper.GetIPDLValue(s.Value >> 4 & 15))
                .FirstOrDefault().ToString(CultureInfo.InvariantCulture),
            analogSignalEvent.AnalogSignals.Where(s => s.Key == EAnalogType.Res)
                .Select(s => AnalogValueHelper.GetIPDLValue(s.Value & 15))
                .FirstOrDefault().ToString(CultureInfo.InvariantCulture)
        ];

        // Each of the eight low bits of an AMKErrors value adds one defect text. For example, 5
        // sets bits 0 and 2 and gives AMKDefect1 and AMKDefect3. A field is appended only when at
        // least one bit is set.
        analogSignalEvent.AnalogSignals.Where(s => s.Key == EAnalogType.AMKErrors).ForEachM(s =>
            {
                var defects = new List<string>();
                if ((s.Value & 1) == 1) defects.Add(ResManager.AMKDefect1);
                if ((s.Value & 2) >> 1 == 1) defects.Add(ResManager.AMKDefect2);
                if ((s.Value & 4) >> 2 == 1) defects.Add(ResManager.AMKDefect3);
                if ((s.Value & 8) >> 3 == 1) defects.Add(ResManager.AMKDefect4);
                if ((s.Value & 16) >> 4 == 1) defects.Add(ResManager.AMKDefect5);
                if ((s.Value & 32) >> 5 == 1) defects.Add(ResManager.AMKDefect6);
                if ((s.Value & 64) >> 6 == 1) defects.Add(ResManager.AMKDefect7);
                if ((s.Value & 128) >> 7 == 1) defects.Add(ResManager.AMKDefect8);

                if (defects.Any())
                {
                    messages.Add(string.Join(", ", defects));
                }
            }
        );

        return string.Join(";", messages);
    }
}
