/*
 * View model behind the scripts grid: it shows the repository manager's scripts and lets the user
 * add, remove, copy and paste whole scripts, and edit each script's tree of logic operator,
 * condition and action elements through relay commands. Three fields carry the shared state:
 * SelectedScript, SelectedScripts and CopyScript, and most commands are enabled only when one of
 * them is set. After structural changes, UpdateLink refreshes link counts on every panel. Dock and
 * tree-list layouts are restored from window settings when the control initializes and written
 * back by SaveLayout. Conditions can also be dragged between operators through BeginDrag,
 * DragOver, Drop and EndDrag.
 */
using System.Collections.ObjectModel;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.Services.Selectors;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Extensions.Options;

using RelayCommand = CommunityToolkit.Mvvm.Input.RelayCommand;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls;

public sealed partial class ScriptGridViewModel : ElementNavBarViewModel, IAddElement, IRemoveElement,
    IEditElement, ICopyPasteElement, ILightElement
{
    /// <summary>
    /// Used to ask for confirmation before removing scripts and to open the script edit dialog.
    /// </summary>
    private readonly IElementService elementService;
    /// <summary>
    /// Holds the saved layout strings that ControlInitialized reads and RestoreSettingsControl
    /// blanks.
    /// </summary>
    private readonly IOptions<WindowSettings> windowSettings;
    private readonly IDialogService dialogService;
    public override string Name { get; set; } = ResManager.Scripts;

    /// <summary>
    /// Persists the tree-list layout, moves the grid selection before removal and reports the
    /// focused column for double-click handling.
    /// </summary>
    public GridUpdateService GridUpdateService { get; } = new();
    public DockLayoutManagerService DockLayoutManagerService { get; } = new();

    public ScriptGridViewModel(IRepositoryManager manager, IElementService elementService,
        IOptions<WindowSettings> windowSettings, IDialogService dialogService) :
        base(manager)
    {
        this.elementService = elementService;
        this.windowSettings = windowSettings;
        this.dialogService = dialogService;
        // Both template selectors get this view model, so templates they pick can bind back to its
        // commands.
        ConditionSelector = new ConditionElementTemplateSelector(this);
        ActionSelector = new ActionElementTemplateSelector(this);
    }

    public ConditionElementTemplateSelector ConditionSelector { get; }
    public ActionElementTemplateSelector ActionSelector { get; }

    /// <summary>
    /// Filled by RefreshCollection with only the global tactics whose GlobalTactic is None.
    /// </summary>
    public SilentObservableCollection<Tactic> Flags { get; } = new();

    /// <summary>
    /// Exposes the manager's own collection, so scripts added or removed through Manager appear in
    /// the grid without copying.
    /// </summary>
    public ObservableCollection<Script> Scripts => Manager.Scripts;

    /// <summary>
    /// The selected script
    /// </summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(AddElementCommand))] [NotifyCanExecuteChangedFor(nameof(RemoveElementCommand))] [NotifyCanExecuteChangedFor(nameof(AddActionScriptElementCommand))] [NotifyCanExecuteChangedFor(nameof(EditElementCommand))] [NotifyCanExecuteChangedFor(nameof(CopyElementCommand))]
    private Script selectedScript;

    /// <summary>
    /// The selected scripts
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<Script> selectedScripts = new();

    /// <summary>
    /// Holds the script remembered by Copy; Paste and Cancel copying are enabled only while it is
    /// non-null.
    /// </summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(PasteElementCommand))] [NotifyCanExecuteChangedFor(nameof(CancelCopyingElementCommand))]
    private Script copyScript;

    /// <summary>
    /// Each new script gets a root LogicOperatorScriptElement bound to it; the selection is cleared
    /// first so the new script ends up as the only selected row.
    /// </summary>
    public Task OnShowAddElementCommandExecuted()
    {
        Script script = new() { Name = ResManager.Script };
        LogicOperatorScriptElement element = new() { Script = script };

        Manager.AddScript(script);
        Manager.AddScriptElement(element);
        ClearGridsSelection();
        SelectedScript = script;
        SelectedScripts.Add(SelectedScript);

        return Task.CompletedTask;
    }

    [RelayCommand]
    private void ControlInitialized()
    {
        // A null or empty saved layout is skipped, leaving the control's default layout in place.
        if (!string.IsNullOrEmpty(windowSettings.Value.ScriptsLayout))
        {
            DockLayoutManagerService.RestoreLayout(windowSettings.Value.ScriptsLayout);
        }

        if (!string.IsNullOrEmpty(windowSettings.Value.ScriptsTreeListLayout))
        {
            GridUpdateService.RestoreLayout(windowSettings.Value.ScriptsTreeListLayout);
        }
    }

    public override void SaveLayout(WindowSettings settings)
    {
        settings.ScriptsLayout = DockLayoutManagerService.SaveLayout();
        settings.ScriptsTreeListLayout = GridUpdateService.SaveLayout();
    }

    internal override UserControl RestoreSettingsControl(WindowSettings settings)
    {
        // Clears both the passed settings and the injected options. The next ControlInitialized
        // then finds empty strings and restores nothing, and the fresh control comes up with its
        // default layout.
        settings.ScriptsLayout = windowSettings.Value.ScriptsLayout = string.Empty;
        settings.ScriptsTreeListLayout = windowSettings.Value.ScriptsTreeListLayout = string.Empty;
        return new ScriptGridUserControl { DataContext = this };
    }

    public bool CanAddElementViewCommandExecute()
    {
        return true;
    }

    public bool CanRemoveElementViewCommandExecute()
    {
        return SelectedScript != null;
    }

    public void OnShowRemoveElementCommandExecuted()
    {
        // Declining the confirmation leaves scripts and selection untouched.
        if (!elementService.AskConfirmForRemoveElement(ResManager.AreYouSureDeleteScript))
        {
            return;
        }

        // Selection is moved back before removal so the grid focuses a surviving row; ToList
        // passes snapshots because SelectedScripts is cleared right after. The list is then
        // rebuilt from SelectedScript alone, if one remains.
        GridUpdateService.MoveSelectionOneElementBack(SelectedScripts.ToList());
        Manager.RemoveScripts(SelectedScripts.ToList());
        SelectedScripts.Clear();
        if (SelectedScript != null)
        {
            SelectedScripts.Add(SelectedScript);
        }

        UpdateLink();
    }


    public string RemoveString => ResManager.Remove;

    public override void RefreshCollection()
    {
        // Cleared and refilled on every refresh, so stale tactics never linger.
        Flags.Clear();
        Flags.AddRange(Manager.GlobalTactics.Where(item => item.GlobalTactic == Common.Enums.EGlobalTactic.None));
    }

    internal override void ClearGridsSelection()
    {
        SelectedScripts.Clear();
        SelectedScript = null;
    }

    /// <summary>
    /// Worked example: with three distinct values 0, 1 and 2, value 2 becomes (2 + 1) % 3 = 0.
    /// </summary>
    [RelayCommand]
    private void ChangeLogicOperatorScriptElement(LogicOperatorScriptElement logicOperatorScript)
    {
        // Advances to the next operator and wraps to the first after the last, so each click
        // cycles through every value (aliases counted once). This assumes the enum values run 0..n-1 with no gaps.
        logicOperatorScript.OperatorScript = (Common.Enums.EOperatorScript)(((int)logicOperatorScript.OperatorScript + 1) % Enum.GetValues(typeof(Common.Enums.EOperatorScript)).Cast<int>().Distinct().Count());
    }

    [RelayCommand]
    private void AddConditionScriptElement(LogicOperatorScriptElement logicOperatorScript)
    {
        // The new condition is attached only through ParentElement; the manager is given it to
        // register.
        ConditionScriptElement conditionScriptElement = new() { ParentElement = logicOperatorScript };
        Manager.AddScriptElement(conditionScriptElement);
    }

    [RelayCommand]
    private void AddLogicOperatorScriptElement(LogicOperatorScriptElement logicOperatorScript)
    {
        LogicOperatorScriptElement logicScript = new() { ParentElement = logicOperatorScript };
        Manager.AddScriptElement(logicScript);
    }

    [RelayCommand(CanExecute = nameof(CanAddActionScriptElement))]
    private void AddActionScriptElement()
    {
        // Action elements hang off the script itself rather than an operator, which is why this
        // command needs a selected script.
        ActionScriptElement actionScriptElement = new() { ActionScript = SelectedScript };
        Manager.AddScriptElement(actionScriptElement);
    }

    private bool CanAddActionScriptElement()
    {
        return SelectedScript != null;
    }

    [RelayCommand]
    private void RemoveConditionScriptElement(ConditionScriptElement conditionScriptElement)
    {
        // Expects a selected script, since Validate is called on it after the removal; links are
        // refreshed because the removed element may have referenced panels.
        Manager.RemoveScriptElement(conditionScriptElement);
        SelectedScript.Validate();
        UpdateLink();
    }

    [RelayCommand]
    private void RemoveLogicOperatorScriptElement(LogicOperatorScriptElement logicOperatorScript)
    {
        Manager.RemoveScriptElement(logicOperatorScript);
        SelectedScript.Validate();
        UpdateLink();
    }

    [RelayCommand]
    private void RemoveActionScriptElement(ActionScriptElement actionScriptElement)
    {
        Manager.RemoveScriptElement(actionScriptElement);
        SelectedScript.Validate();
        UpdateLink();
    }

    public void OnCopyElementCommandExecuted()
    {
        // Only the reference is stored; nothing is duplicated until Paste, and the source can
        // still change before then.
        CopyScript = SelectedScript;
        WillCopy = true;
    }

    public bool CanCopyElementViewCommandExecute()
    {
        return SelectedScript != null;
    }

    public bool CopyElementVisible => true;

    public void OnCutElementCommandExecuted()
    {
    }

    /// <summary>
    /// Cut is never offered: it is always disabled and hidden.
    /// </summary>
    public bool CanCutElementViewCommandExecute()
    {
        return false;
    }

    public bool CutElementVisible => false;

    public void OnCancelCopyingElementCommandExecuted()
    {
        // Clearing CopyScript disables Paste and Cancel copying through the attributes on the
        // field.
        CopyScript = null;
        WillCopy = false;
    }

    public bool CanCancelCopyingElementCommandExecute()
    {
        return CopyScript != null;
    }

    public bool CancelElementVisible => true;

    public void OnPasteElementCommandExecuted()
    {
        // Paste builds a brand-new script with a default name whose root operator takes the copied
        // root's operator. The root is registered before CopyElements runs, so copied children can
        // point at it. CopyScript stays set, so the same script can be pasted repeatedly.
        Script script = new() { Name = ResManager.Script };
        LogicOperatorScriptElement element = new() { Script = script, OperatorScript = CopyScript.OperatorScriptElement.OperatorScript };

        Manager.AddScript(script);
        Manager.AddScriptElement(element);
        CopyElements(CopyScript.OperatorScriptElement, element);
        CopyScript.Actions.ForEach(item =>
        {
            // Each action is recreated for the new script. ConditionElement and the element items
            // are the same objects as in the source; only the list holding them is new.
            ActionScriptElement actionScriptElement = new()
            {
                ActionScript = script,
                ConditionElement = item.ConditionElement,
                EActionScript = item.EActionScript,
                Number = item.Number,
                Interval = item.Interval,
                ElementsList = item.Elements.ToList()
            };
            Manager.AddScriptElement(actionScriptElement);
        });

        // The pasted script becomes the sole selection, mirroring the add command.
        ClearGridsSelection();
        SelectedScript = script;
        SelectedScripts.Add(SelectedScript);
        UpdateLink();
    }

    /// <summary>
    /// Copies an operator's children depth first. Each nested operator is registered before its own
    /// children are copied, so every child's parent already exists. Elements that are neither
    /// conditions nor operators are skipped. For example, a root holding condition A and operator
    /// X, where X holds condition B, yields a new root holding A' and X', with B' under X'.
    /// </summary>
    private void CopyElements(LogicOperatorScriptElement element, LogicOperatorScriptElement newElement)
    {
        element.ScriptElements.ForEach(item =>
        {
            switch (item)
            {
                case ConditionScriptElement condition:
                    {
                        ConditionScriptElement conditionScriptElement = new()
                        {
                            ParentElement = newElement,
                            ConditionElement = condition.ConditionElement,
                            Number = condition.Number,
                            ElementsList = condition.ElementsList.ToList()
                        };
                        Manager.AddScriptElement(conditionScriptElement);
                        break;
                    }
                case LogicOperatorScriptElement logicOperatorScript:
                    {
                        LogicOperatorScriptElement logicScript = new()
                        {
                            ParentElement = newElement,
                            OperatorScript = logicOperatorScript.OperatorScript
                        };
                        Manager.AddScriptElement(logicScript);
                        CopyElements(logicOperatorScript, logicScript);
                        break;
                    }
                default: break;
            }
        });
    }

    public bool CanPasteElementViewCommandExecute()
    {
        return CopyScript != null;
    }

    public bool PasteElementVisible => true;

    public Task OnShowEditElementCommandExecuted()
    {
        return elementService.EditScript(SelectedScript);
    }

    public bool CanEditElementCommandExecute()
    {
        return SelectedScript != null;
    }

    [RelayCommand]
    private void RowDoubleClick(RoutedEventArgs e)
    {
        // Only a double-click on the Name column opens the editor; other columns are left for
        // in-place editing.
        if (GridUpdateService.GetFocusedColumn()?.FieldName == "Name")
        {
            EditElementCommand.Execute(null);
        }
    }

    public bool CanLightElement => IsLight;

    [RelayCommand]
    private async Task EditScriptElement(ScriptElement element)
    {
        // Link counts are refreshed only when the dialog returns true; a cancelled dialog changes
        // nothing here.
        EditScriptElementItemsViewModel viewModel = new(Manager, element);
        if (await dialogService.ShowDialog(new EditScriptElementItems { DataContext = viewModel }))
        {
            UpdateLink();
        }
    }
    /// <summary>
    /// Every panel recounts its links; null entries in the panel list are skipped.
    /// </summary>
    internal void UpdateLink()
    {
        foreach (Panel panel in Manager.Panels)
        {
            panel?.UpdateLinkCount();
        }
    }

    #region Drag-and-Drop Condition Support

    /// <summary>
    /// Keeps the drag tooltip 16 units to the right of and below the pointer.
    /// </summary>
    private const double DragTooltipOffset = 16;

    [ObservableProperty] private ConditionScriptElement draggedCondition;
    [ObservableProperty] private bool isDragging;
    [ObservableProperty] private Thickness dragTooltipMargin;

    /// <summary>
    /// Expected order: BeginDrag, then DragOver any number of times, then Drop, then EndDrag, which
    /// clears the state because Drop does not.
    /// </summary>
    internal void BeginDrag(ConditionScriptElement condition, Point startPoint)
    {
        DraggedCondition = condition;
        IsDragging = true;
        UpdateTooltipMargin(startPoint);
    }

    internal void EndDrag()
    {
        IsDragging = false;
        DraggedCondition = null;
    }

    internal DragDropEffects DragOver(LogicOperatorScriptElement target, Point point)
    {
        UpdateTooltipMargin(point);
        // Returns Move only when the dragged condition has a parent and the target is a different
        // operator; otherwise None.
        return CanMoveToOperator(DraggedCondition, target) ? DragDropEffects.Move : DragDropEffects.None;
    }

    internal void Drop(LogicOperatorScriptElement target)
    {
        MoveConditionToOperator(DraggedCondition, target);
    }

    private void UpdateTooltipMargin(Point point)
    {
        // Example: a pointer at (100, 40) gives a left margin of 116 and a top margin of 56.
        DragTooltipMargin = new Thickness(
            point.X + DragTooltipOffset,
            point.Y + DragTooltipOffset,
            0,
            0);
    }

    /// <summary>
    /// Rejects null arguments, elements without a parent, and drops onto the operator that already
    /// owns the element.
    /// </summary>
    private static bool CanMoveToOperator(ScriptElement condition,
        LogicOperatorScriptElement targetOperator)
    {
        if (condition == null || targetOperator == null)
        {
            return false;
        }

        LogicOperatorScriptElement currentOperator = condition.ParentElement;
        if (currentOperator == null)
        {
            return false;
        }

        return currentOperator != targetOperator;
    }

    /// <summary>
    /// Re-checks nulls and the parent because Drop calls it without CanMoveToOperator.
    /// </summary>
    private void MoveConditionToOperator(ScriptElement condition,
        LogicOperatorScriptElement newParent)
    {
        if (condition == null || newParent == null)
        {
            return;
        }

        LogicOperatorScriptElement oldParent = condition.ParentElement;
        if (oldParent == null)
        {
            return;
        }

        // The element leaves the old parent's list and is appended at the end of the new parent's
        // list. Only the new parent's script is revalidated, and only if that operator has a
        // Script.
        oldParent.ScriptElements.Remove(condition);
        condition.ParentElement = newParent;
        newParent.ScriptElements.Add(condition);
        newParent.Script?.Validate();
        UpdateLink();
    }

    #endregion
}
