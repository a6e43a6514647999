/*
 * Base view model for a screen where logical elements are moved into the input, output and blocked
 * containers of the selected tactic, by drag and drop or by copy and paste. Selection changes on
 * the logical-element grid, the tactic grid and the tactic-part tree set a flag for which grid is
 * focused, which GetSelected and the expand/collapse commands read, and are passed on to virtual
 * hooks. Drag start or copy fills DragElements through OnDrag. Drag-over marks each entry with
 * IsElementDrop, and drop or paste hands accepted entries to OnDropElement. Removal goes through
 * the service's confirmation and the repository manager, then RefreshTacticContainers and
 * UpdateLink.
 */
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System.Collections.ObjectModel;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.ViewModels.Base
{
    public partial class TacticViewModel : ElementNavBarViewModel, IAddElement, IRemoveElement, IEditElement, ICopyPasteDragElement, ILightElement, ISearch, IChangeStateNode
    {
        #region Поля

        /// <summary>
        /// Element service used to open the tactic editor and to ask for confirmation before tactic
        /// elements are removed.
        /// </summary>
        private IElementService cfg;
        /// <summary>
        /// Translucent highlights (alpha 50 of 255) that UpdateDragInfo picks by the target
        /// container's type when a dragged entry is accepted.
        /// </summary>
        private static readonly ImmutableSolidColorBrush InputColor = new ImmutableSolidColorBrush(Color.FromArgb(50, 255, 140, 0));
        private static readonly ImmutableSolidColorBrush OutputColor = new ImmutableSolidColorBrush(Color.FromArgb(50, 255, 0, 0));
        private static readonly ImmutableSolidColorBrush BlockColor = new ImmutableSolidColorBrush(Color.FromArgb(50, 0, 230, 230));

        [ObservableProperty]
        private string tacticName = string.Empty;

        /// <summary>
        /// Changing it re-evaluates LightElementCommand, because CanLightElement reads this
        /// element.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(LightElementCommand))]
        private LogicalElement selectedLogicalElement;

        [ObservableProperty]
        private ObservableCollection<LogicalElement> selectedLogicalElements = new ObservableCollection<LogicalElement>();

        [ObservableProperty]
        private TacticContainers tacticContainers;

        /// <summary>
        /// The add, remove, edit and light commands all re-check their can-execute state when the
        /// selected tactic changes.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(AddElementCommand))]
        [NotifyCanExecuteChangedFor(nameof(RemoveElementCommand))]
        [NotifyCanExecuteChangedFor(nameof(EditElementCommand))]
        [NotifyCanExecuteChangedFor(nameof(LightElementCommand))]
        private Tactic selectedTactic;

        [ObservableProperty]
        private ObservableCollection<Tactic> selectedTactics = new ObservableCollection<Tactic>();

        /// <summary>
        /// Multi-selection of the tactic-part tree; it can mix containers and elements, so removal
        /// filters it to TacticElement.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservableObject> selectedElementsTactic = new ObservableCollection<ObservableObject>();

        /// <summary>
        /// Pending entries shared by drag and drop and by copy and paste; drag start, copy and drop
        /// completion clear it.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<DragInfos> dragElements = new ObservableCollection<DragInfos>();

        /// <summary>
        /// Holds either a TacticContainer or a TacticElement: paste needs a container here, removal
        /// needs an element.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RemoveElementTacticCommand))]
        private ObservableObject selectedTacticPart;

        [ObservableProperty]
        private Panel currentPanel;

        /// <summary>
        /// Set to true by a logical-element selection change and to false by a tactic or
        /// tactic-part change; GetSelected uses it to choose which selection to return.
        /// </summary>
        private bool isDeviceGridFocused = false;

        [ObservableProperty]
        private bool hintVisible;

        [ObservableProperty]
        private double hintHeight;

        #endregion

        public TacticViewModel(IElementService elementService, IRepositoryManager manager) : base(manager)
        {
            cfg = elementService;
        }

        #region Свойства

        /// <summary>
        /// Сервис для обновления гридов устройств и логических элементов
        /// </summary>
        public GridUpdateService GridElementsUpdateService { get; } = new GridUpdateService();

        /// <summary>
        /// Контроллер грида для контейнера тактик
        /// </summary>
        public GridUpdateService GridContainerElementsUpdateService { get; } = new GridUpdateService();

        /// <summary>
        /// Контроллер грида для тактик
        /// </summary>
        public GridUpdateService TacticElementsGridUpdateService { get; } = new GridUpdateService();

        /// <summary>
        /// Empty hooks that derived classes override; the generated change handlers below call
        /// them.
        /// </summary>
        protected virtual void ChangeSelectedLogicalElement(LogicalElement value)
        {
        }

        protected virtual void ChangeSelectedTactic(Tactic value)
        {
        }

        protected virtual void ChangeSelectedElementTactic(TacticElement value)
        {
        }

        partial void OnSelectedLogicalElementChanged(LogicalElement value)
        {
            // The flag is set before the hook runs, so an override that calls GetSelected already
            // sees the logical-element grid as focused.
            isDeviceGridFocused = true;
            ChangeSelectedLogicalElement(value);
        }

        partial void OnSelectedTacticChanged(Tactic value)
        {
            isDeviceGridFocused = false;
            ChangeSelectedTactic(value);
        }

        partial void OnSelectedTacticPartChanged(ObservableObject value)
        {
            // Only a part that is a TacticElement and not a TacticContainer reaches the hook; the
            // focus flag is cleared for any value, including null.
            if (value is not TacticContainer && value is TacticElement tacticElement)
            {
                ChangeSelectedElementTactic(tacticElement);
            }
            isDeviceGridFocused = false;
        }

        #endregion

        #region Повторяющиеся методы

        /// <summary>
        /// Доступные логические элементы.
        /// </summary>
        public ObservableCollection<LogicalElement> LogicalElements => Manager.AllLogicalElements;

        public virtual Task OnShowAddElementCommandExecuted()
        {
            return Task.CompletedTask;
        }

        public virtual bool CanAddElementViewCommandExecute()
        {
            return true;
        }

        public virtual bool CanRemoveElementViewCommandExecute()
        {
            return SelectedTactic is not null;
        }

        public virtual void OnShowRemoveElementCommandExecuted()
        {
        }

        #endregion

        #region Удаление

        public string RemoveString => ResManager.Remove;


        #endregion

        #region Редактирование

        public Task OnShowEditElementCommandExecuted()
        {
            // Opens the service's editor for the selected tactic; CanEditElementCommandExecute
            // keeps this from running with no tactic selected.
            return cfg.EditTactic(SelectedTactic);
        }

        public bool CanEditElementCommandExecute()
        {
            return SelectedTactic is not null;
        }

        #endregion


        /// <summary>
        /// The multi-selections are cleared first, then the single selections. Each null assignment
        /// goes through the generated setter, so the change handlers still update the focus flag
        /// when the value actually changes.
        /// </summary>
        internal override void ClearGridsSelection()
        {
            SelectedElementsTactic.Clear();
            SelectedTacticPart = null;

            SelectedLogicalElements.Clear();
            SelectedLogicalElement = null;
            SelectedTactics.Clear();
            SelectedTactic = null;
        }

        /// <summary>
        /// Rebuilds the three container collections from the selected tactic's elements. With no
        /// tactic selected the containers are just emptied. An element type outside Input, Output
        /// and Blocked throws ArgumentOutOfRangeException.
        /// </summary>
        protected virtual void RefreshTacticContainers()
        {
            if (TacticContainers is not null)
            {
                TacticContainers.Input.Collections.Clear();
                TacticContainers.Output.Collections.Clear();
                TacticContainers.Blocked?.Collections.Clear();
                SelectedTactic?.TacticElements.ForEach(item =>
                {
                    switch (item.Type)
                    {
                        case ETypeTacticElement.Input:
                            TacticContainers.Input.Collections.Add(item);
                            break;
                        case ETypeTacticElement.Output:
                            TacticContainers.Output.Collections.Add(item);
                            break;
                        case ETypeTacticElement.Blocked:
                            TacticContainers.Blocked.Collections.Add(item);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                });
            }
            // Raised even when TacticContainers is null.
            OnPropertiesChanged(nameof(TacticContainers));
        }


        #region Команды контекстного меню Устройства

        public List<MenuItem> MenuItemsDevice
        {
            // A new list is built on each read.
            get => new List<MenuItem> { CopyDragElementItem };
        }

        [RelayCommand]
        private void DragStartElement(TreeListStartDragEventArgs e)
        {
            // The pending set is rebuilt from the dragged nodes, and only when a tactic is
            // selected. The hint is 35 units per entry, so three entries give 105. With no entries
            // the drag shows no effect.
            DragElements.Clear();
            if (SelectedTactic is not null)
            {
                e.Nodes.Select(item => item.Content).ForEach(OnDrag);
            }
            if (DragElements.Any())
            {
                e.Effects = DragDropEffects.Move;
                HintHeight = DragElements.Count * 35;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        public void OnCopyDragElement()
        {
            DragElements.Clear();
            // Iterates a copy of the current logical-element selection and passes each item to
            // OnDrag.
            SelectedLogicalElements.ToList().ForEach(OnDrag);
        }

        public bool CanCopyDragElement() => SelectedLogicalElements.Any();

        protected virtual void OnDrag(object item)
        {
        }


        #endregion

        #region Команды контекстного меню Тактики

        public void OnPasteDragElement()
        {
            // Pasting needs a selected container and a selected tactic. This method does not clear
            // DragElements, so the same set can be pasted again into another container.
            if (SelectedTacticPart is TacticContainer tacticContainer && SelectedTactic is not null)
            {
                DragElements.Where(item => IsElementDrop(item.Element, tacticContainer))
                    .ForEach(dragElement =>
                    {
                        OnDropElement(dragElement.Element, tacticContainer);
                    });
            }
        }

        public bool CanPasteDragElement()
        {
            if (DragElements.Any() &&
                SelectedTacticPart is TacticContainer tacticContainer)
            {
                // True when at least one pending entry is accepted by the selected container.
                return DragElements.Count(item => IsElementDrop(item.Element, tacticContainer)) > 0;
            }
            return false;
        }

        [RelayCommand]
        private void DropGridTactic(TreeListDragEventArgs e)
        {
            // Only a container node accepts a drop; over any other node nothing is dropped, but
            // the event is still marked handled.
            if (e.TargetNode?.Content is TacticContainer container)
            {
                DragElements.Where(item => IsElementDrop(item.Element, container))
                    .ForEach(dragElement =>
                    {
                        OnDropElement(dragElement.Element, container);
                    }
                );
            }
            e.Handled = true;
        }

        protected virtual void OnDropElement(Entity dragElement, TacticContainer container)
        {
        }

        [RelayCommand]
        private void DragOverGridTactic(TreeListDragEventArgs e)
        {
            // The drop position is forced to Inside, so a drop always targets the hovered
            // container itself rather than a place between nodes.
            if (e.DropPosition != DropPosition.Inside)
            {
                e.DropPosition = DropPosition.Inside;
            }
            // The target is null when the pointer is not over a container node, which marks every
            // entry as not droppable.
            DragElements.ForEach(item => UpdateDragInfo(item, e.TargetNode?.Content as TacticContainer));
            // The move effect is shown if at least one entry would be accepted.
            e.Effects = DragElements.Any(item => item.IsElementDrop) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void UpdateDragInfo(DragInfos item, TacticContainer target)
        {
            item.Color = Brushes.Transparent;
            // The entry's element is read as a LogicalElement to get its display name.
            item.DragName = (item.Element as LogicalElement).Name;

            if (SelectedTactic is null || target is null)
            {
                item.IsElementDrop = false;
            }
            else
            {
                item.IsElementDrop = IsElementDrop(item.Element, target);
            }

            // Accepted entries take the colour of the container type, and rejected ones are gray.
            // target.Type is only read when IsElementDrop is true, which needs a non-null target.
            item.Color = item.IsElementDrop ?
                target.Type switch
                {
                    ETypeTacticElement.Input => InputColor,
                    ETypeTacticElement.Output => OutputColor,
                    ETypeTacticElement.Blocked => BlockColor,
                    _ => Brushes.Transparent
                }
                : Brushes.Gray;
        }

        [RelayCommand]
        private void CompleteDropElement(TreeListCompleteDragDropEventArgs e)
        {
            // Empties the pending set once a drag operation ends.
            DragElements.Clear();
            e.Handled = true;
        }

        /// <summary>
        /// The base accepts every element into every container; derived classes narrow this.
        /// </summary>
        internal virtual bool IsElementDrop(Entity element, TacticContainer container) => true;

        public List<MenuItem> TacticElementMenuItems
        {
            // Rebuilt on each read: paste, then removal bound to RemoveElementTacticCommand.
            get => new List<MenuItem>()
            {
                PasteDragElementItem,
                new MenuItem()
                {
                    Command = RemoveElementTacticCommand,
                    Visible = true,
                    HeaderName = ResManager.Remove,
                    Glyph = TallaRen.Vesta.Common.UI.Icons.Command.Remove
                }
            };
        }

        [RelayCommand(CanExecute = nameof(CanRemoveElementTactic))]
        private void RemoveElementTactic()
        {
            // Nothing is removed if the user declines the confirmation.
            if (!cfg.AskConfirmForRemoveElement(ResManager.AreYouSureDeleteZone))
            {
                return;
            }
            // Containers in the multi-selection are skipped; only tactic elements are removed.
            var removingList = SelectedElementsTactic.OfType<TacticElement>().ToList();
            // The grid selection is moved back one element, using the full selection, before
            // anything is removed.
            TacticElementsGridUpdateService.MoveSelectionOneElementBack(SelectedElementsTactic.ToList());
            // The current part is kept and reassigned after the refresh, then made the only entry
            // of the multi-selection.
            var curElement = SelectedTacticPart;
            foreach (var element in removingList)
            {
                Manager.RemoveTacticElement(element);
            }
            RefreshTacticContainers();
            // Link counts are recomputed after the containers are rebuilt from the remaining
            // elements.
            UpdateLink();
            SelectedTacticPart = curElement;
            SelectedElementsTactic.Clear();
            if (SelectedTacticPart is not null)
            {
                SelectedElementsTactic.Add(SelectedTacticPart);
            }
        }

        private bool CanRemoveElementTactic() => SelectedTacticPart is TacticElement;

        [RelayCommand]
        private void CustomNodeFilter(TreeListCustomNodeFilterEventArgs e)
        {
            // Nodes that are not logical elements keep the visibility the grid already gave them.
            if (e.Node.Content is not LogicalElement element)
            {
                return;
            }

            // Combined with the existing visibility, so this filter can only hide nodes. With the
            // base IsNeedLogicalElement returning false, every logical element is hidden.
            e.Visible = IsNeedLogicalElement(element) && e.Visible;
        }

        public virtual bool IsNeedLogicalElement(LogicalElement element) => false;

        #endregion

        [RelayCommand]
        private void Loaded()
        {
            // Refreshes the logical-element and container grids; the tactic-element grid is not
            // refreshed here.
            GridElementsUpdateService.RefreshData();
            GridContainerElementsUpdateService.RefreshData();
        }

        public override Entity GetSelected() => isDeviceGridFocused ? SelectedLogicalElement : SelectedTactic;

        #region Команды проводника

        public bool CanLightElement
        {
            get
            {
                // The condition is (not IsLight and no tactic selected). If it is false, the
                // result is true. Otherwise a logical element must be selected and have a
                // non-general group, a ray, or a device whose type mode is not None. For example,
                // with IsLight false, no tactic and a selected element whose only link is a
                // general group, the result is false.
                return !IsLight && SelectedTactic is null ? SelectedLogicalElement is not null
                            && (SelectedLogicalElement.Group is { IsGeneralGroup: false } || SelectedLogicalElement.Ray is not null
                            || SelectedLogicalElement.Device is { DeviceType.Mode: not EDeviceMode.None }) : true;
            }
        }

        public void Search()
        {
            // Toggles the search panel on both the logical-element grid and the container grid.
            GridElementsUpdateService.SwitchSearchPanelState();
            GridContainerElementsUpdateService.SwitchSearchPanelState();
        }

        public void OnExpandAllNodes()
        {
            // When the logical-element grid is flagged as focused but nothing is selected there,
            // GetSelected returns null, so the tactic grids are expanded instead.
            if (GetSelected() is LogicalElement)
            {
                GridElementsUpdateService.ExpandAllNodes();
            }
            else
            {
                TacticElementsGridUpdateService.ExpandAllNodes();
                GridContainerElementsUpdateService.ExpandAllNodes();
            }
        }

        public void OnCollapseAllNodes()
        {
            if (GetSelected() is LogicalElement)
            {
                GridElementsUpdateService.CollapseAllNodes();
            }
            else
            {
                TacticElementsGridUpdateService.CollapseAllNodes();
                GridContainerElementsUpdateService.CollapseAllNodes();
            }
        }

        #endregion

        protected void UpdateLink()
        {
            // Only global tactics update links. The devices of the output elements' main logical
            // elements go into a set, so each panel is updated once. Null entries and devices that
            // are not panels are skipped.
            if (SelectedTactic?.GlobalTactic is EGlobalTactic.Global)
            {
                foreach (var device in SelectedTactic.TacticElements
                    .Where(item => item.Type == ETypeTacticElement.Output)
                    .Select(item => item.LogicalElement?.GetMainLogicalElement()?.Device).ToHashSet())
                {
                    (device as Panel)?.UpdateLinkCount();
                }
            }
        }

        [RelayCommand]
        private void RowDoubleClick(RoutedEventArgs e)
        {
            if (SelectedTactic is null)
            {
                return;
            }

            // Opens the editor only when the focused column of the container grid is the Name
            // field. The event is marked handled only when a tactic is selected.
            if (GridContainerElementsUpdateService.GetFocusedColumn()?.FieldName == "Name")
            {
                EditElementCommand.Execute(null);
            }

            e.Handled = true;
        }
    }
}
