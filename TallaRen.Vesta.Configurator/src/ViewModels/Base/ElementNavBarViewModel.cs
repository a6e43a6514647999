/*
 * Provides the shared base for navigation-bar view models: toolbar buttons and context-menu
 * entries whose behaviour comes from the capability interfaces a derived class implements. Each
 * private [RelayCommand] method, which the CommunityToolkit generator turns into a public
 * ...Command property, casts this to its interface and forwards the call. Its CanExecute partner
 * returns false when the cast fails, and a matching Visible... property reports whether the
 * interface is present. MenuItems and the ...Item properties build new MenuItem objects from those
 * commands and flags on every read, so a property-changed notice is enough to refresh a bound
 * menu. Element highlighting keeps its on/off flag and root entity in static fields, so every
 * instance shares one highlight state.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using Avalonia.Controls;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Entity = TallaRen.Vesta.Vesta.DB.Entities.Base.Entity;
using Icons = TallaRen.Vesta.Common.UI.Icons;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public partial class ElementNavBarViewModel : ViewModelBase
{
    internal const int MaxCountGlobalTactic = 32; // из la.h

    [ObservableProperty] private string elementName;

    [ObservableProperty] private bool isLegendVisible = true;

    [ObservableProperty] private bool willCopy;
    [ObservableProperty] private bool willCut;
    [ObservableProperty] private bool willCopySettings;
    /// <summary>
    /// Repository access shared with derived classes; in this class it is read only by
    /// GlobalTacticCount.
    /// </summary>
    protected readonly IRepositoryManager Manager;
    /// <summary>
    /// Static, so the entity highlighted through one instance is the same one un-highlighted
    /// through any other. It is set only when highlighting is switched on and read when it is
    /// switched off.
    /// </summary>
    private static Entity rootLight;
    /// <summary>
    /// Shared highlight flag for all instances. LightElement toggles it, and LightString,
    /// LightImagePath and IsLightButton read it.
    /// </summary>
    public static bool IsLight;

    /// <summary>
    /// Only stores the repository manager. KeyboardViewModel and the observable fields keep their
    /// initial values until something sets them.
    /// </summary>
    public ElementNavBarViewModel(IRepositoryManager manager)
    {
        Manager = manager;
    }

    /// <summary>
    /// Adds two counts: global tactics whose type is Local, and logical elements with no parent
    /// whose Ray is an Object ray. A null Ray makes the ?. comparison false, so such elements are
    /// not counted. For example, 3 local tactics and 2 parentless object elements give 5. The value
    /// is recomputed on every read.
    /// </summary>
    public int GlobalTacticCount =>
        Manager.GlobalTactics.Count(item => item.GlobalTactic == EGlobalTactic.Local) +
        Manager.AllLogicalElements.Count(item => item.Parent == null && item.Ray?.ERayType == ERayType.Object);

    /// <summary>
    /// Модель отображения клавиатуры
    /// </summary>
    public KeyboardViewModel KeyboardViewModel { get; set; }

    /// <summary>
    /// Наименование элемента
    /// </summary>
    public virtual string Name { get; set; }

    /// <summary>
    /// Есть ли в элементе дочернее наполнение
    /// </summary>
    public virtual bool HasChild => false;

    /// <summary>
    /// Отображать ли данные в легенде
    /// </summary>
    [ObservableProperty] private bool isShown;

    /// <summary>
    /// Наименование команды копирования настроек в зависимости от типа вызов
    /// </summary>
    public virtual string CopySettingsElementCommandName => ResManager.CopySettings;

    /// <summary>
    /// Наименование команды вставки настроек в зависимости от типа вызов
    /// </summary>
    public virtual string PasteSettingsElementCommandName => ResManager.PasteSettings;

    /// <summary>
    /// Минимальная ширина, при которой легенда отображается
    /// </summary>
    protected virtual int LegendControlDefaultWidth => 275;

    /// <summary>
    /// Событие определящее изменения в легенде для скрытия или показывания его в зависимости от ширины экрана
    /// </summary>
    /// <param name="e">Аргументы для события изменения размера экрана</param>
    [RelayCommand]
    private void LegendControlSizeChanged(SizeChangedEventArgs e)
    {
        // Hides the legend when the control is narrower than LegendControlDefaultWidth. With the
        // default of 275, a width of 274 hides it and 275 shows it. Derived classes change the
        // threshold by overriding that property.
        IsLegendVisible = e.NewSize.Width >= LegendControlDefaultWidth;
    }

    /// <summary>
    /// Оповещение у изменении ширины экрана 
    /// </summary>
    /// <param name="e"></param>
    [RelayCommand]
    private void WindowGridSizeChanged(SizeChangedEventArgs e)
    {
        // Any change in window width shows the legend again, so the next legend size change
        // decides its visibility afresh. Height-only changes leave it as it is.
        if (e.WidthChanged)
        {
            IsLegendVisible = true;
        }
    }

    /// <summary>
    /// Событие по которому, раздувается вложенность для последнего раскрытого элемента
    /// </summary>
    [RelayCommand]
    private void NodeChanged(TreeListNodeChangedEventArgs e)
    {
        // All tree-node change handling lives in ExpandAddedNode; this command only passes the
        // event arguments through.
        ExpandAddedNode.OnNodeChanged(e);
    }

    /// <summary>
    /// Действие сортировки в случае колонки с дочерними элементами
    /// </summary>
    [RelayCommand]
    private void CustomSort(TreeListCustomColumnSortEventArgs e)
    {
        // Sorting is delegated to the shared CustomSortDeviceGrid service, so grids bound to this
        // command get the same ordering for columns with child rows.
        Services.CustomSortDeviceGrid.CustomSort(e);
    }

    /// <summary>
    /// Обновить коллецкию списка устройств
    /// </summary>
    public virtual void RefreshCollection()
    {
    }

    /// <summary>
    /// Сохранить layout текущего угла окна
    /// </summary>
    public virtual void SaveLayout(WindowSettings settings)
    {
    }

    /// <summary>
    /// Перезагрузить сетку устройств
    /// </summary>
    internal virtual UserControl RestoreSettingsControl(WindowSettings settings)
    {
        // Returns null in the base class; callers get a control only from overrides.
        return null;
    }

    internal virtual void ClearGridsSelection()
    {
    }

    #region Кнопки для добавления и удаления элемента

    /// <summary>
    /// A Task-returning method makes the generator build an async command. CanAddElement returns
    /// false when this instance is not an IAddElement, so bound controls stay disabled in that
    /// case.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanAddElement))]
    private Task AddElement()
    {
        return (this as IAddElement)?.OnShowAddElementCommandExecuted();
    }

    private bool CanAddElement()
    {
        return (this as IAddElement)?.CanAddElementViewCommandExecute() ?? false;
    }

    /// <summary>
    /// Depends only on the runtime type of the instance, not on its state. It cannot change after
    /// construction and needs no change notification.
    /// </summary>
    public bool VisibleAddButton => this is IAddElement;

    public virtual string AddElementToolTip => string.Empty;

    /// <summary>
    /// Returns nothing to await, so the generated command completes as soon as the interface method
    /// returns.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanRemoveElement))]
    private void RemoveElement()
    {
        (this as IRemoveElement)?.OnShowRemoveElementCommandExecuted();
    }

    private bool CanRemoveElement()
    {
        return (this as IRemoveElement)?.CanRemoveElementViewCommandExecute() ?? false;
    }

    public bool VisibleRemoveButton => this is IRemoveElement;
    /// <summary>
    /// Label text comes from the IRemoveElement implementation; any other instance gets an empty
    /// string.
    /// </summary>
    public string RemoveElementString => this is IRemoveElement element ? element.RemoveString : string.Empty;

    public virtual string RemoveElementToolTip => string.Empty;

    #endregion

    #region Кнопки для добавления группы

    [RelayCommand(CanExecute = nameof(CanAddGroupElement))]
    private Task AddGroupElement()
    {
        return (this as IAddGroupElement)?.OnShowAddGroupElementCommandExecuted();
    }

    private bool CanAddGroupElement()
    {
        return (this as IAddGroupElement)?.CanAddGroupElementCommandExecute() ?? false;
    }

    public bool VisibleAddGroupElementButton => this is IAddGroupElement;

    /// <summary>
    /// Falls back to the generic group caption when the instance does not implement
    /// IAddGroupElement.
    /// </summary>
    public string AddGroupElementDescription =>
        this is IAddGroupElement element ? element.Description : ResManager.Group;

    #endregion

    #region Кнопки для редактирования элемента

    [RelayCommand(CanExecute = nameof(CanEditElement))]
    private Task EditElement()
    {
        return (this as IEditElement)?.OnShowEditElementCommandExecuted();
    }

    private bool CanEditElement()
    {
        return (this as IEditElement)?.CanEditElementCommandExecute() ?? false;
    }

    public bool VisibleEditButton => this is IEditElement;

    #endregion

    #region Копирование, вырезание и вставка элемента

    /// <summary>
    /// The copy, cut, paste and cancel commands all go through ICopyPasteElement. Each has its own
    /// CanExecute that asks the interface.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCopyElement))]
    private void CopyElement()
    {
        (this as ICopyPasteElement)?.OnCopyElementCommandExecuted();
    }

    private bool CanCopyElement()
    {
        return (this as ICopyPasteElement)?.CanCopyElementViewCommandExecute() ?? false;
    }

    [RelayCommand(CanExecute = nameof(CanCutElement))]
    private void CutElement()
    {
        (this as ICopyPasteElement)?.OnCutElementCommandExecuted();
    }

    private bool CanCutElement()
    {
        return (this as ICopyPasteElement)?.CanCutElementViewCommandExecute() ?? false;
    }

    [RelayCommand(CanExecute = nameof(CanPasteElement))]
    private void PasteElement()
    {
        (this as ICopyPasteElement)?.OnPasteElementCommandExecuted();
    }

    private bool CanPasteElement()
    {
        return (this as ICopyPasteElement)?.CanPasteElementViewCommandExecute() ?? false;
    }

    [RelayCommand(CanExecute = nameof(CanCancelCopyingElement))]
    private void CancelCopyingElement()
    {
        (this as ICopyPasteElement)?.OnCancelCopyingElementCommandExecuted();
    }

    private bool CanCancelCopyingElement()
    {
        return (this as ICopyPasteElement)?.CanCancelCopyingElementCommandExecute() ?? false;
    }

    /// <summary>
    /// Unlike the add and edit buttons, visibility here comes from the interface's own flags, not
    /// from the type check alone, so it can change at run time. An instance without
    /// ICopyPasteElement gets false for all four. These are computed properties, so bound controls
    /// pick up a new value only when a property-changed notice names them.
    /// </summary>
    public bool VisibleCopyElementButton => (this as ICopyPasteElement)?.CopyElementVisible ?? false;
    public bool VisiblePasteElementButton => (this as ICopyPasteElement)?.PasteElementVisible ?? false;
    public bool VisibleCutElementButton => (this as ICopyPasteElement)?.CutElementVisible ?? false;
    public bool VisibleCancelCopyingButton => (this as ICopyPasteElement)?.CancelElementVisible ?? false;

    #endregion

    #region Копирование, вырезание и вставка настроек

    [RelayCommand(CanExecute = nameof(CanCopySettingsElement))]
    private void CopySettingsElement()
    {
        (this as ICopyPasteSettingsElement)?.OnCopySettingsElementCommandExecuted();
    }

    private bool CanCopySettingsElement()
    {
        return (this as ICopyPasteSettingsElement)?.CanCopySettingsElementViewCommandExecute() ?? false;
    }

    [RelayCommand(CanExecute = nameof(CanPasteSettingsElement))]
    private void PasteSettingsElement()
    {
        (this as ICopyPasteSettingsElement)?.OnPasteSettingsElementCommandExecuted();
    }

    private bool CanPasteSettingsElement()
    {
        return (this as ICopyPasteSettingsElement)?.CanPasteSettingsElementCommandExecute() ?? false;
    }

    /// <summary>
    /// One flag serves both the copy-settings and paste-settings buttons, so they appear and
    /// disappear together.
    /// </summary>
    public bool VisibleCopyPasteSettingsButton => this is ICopyPasteSettingsElement;

    #endregion

    #region Скрыть элемент

    /// <summary>
    /// Has no CanExecute, so the command is always enabled and does nothing when the instance is
    /// not an IHideElement.
    /// </summary>
    [RelayCommand]
    private void HideElement()
    {
        (this as IHideElement)?.OnHideElementCommandExecuted();
    }

    public bool VisibleHideElementButton => this is IHideElement;

    public string HideElementString => this is IHideElement element ? element.HideString : string.Empty;

    /// <summary>
    /// IsHidden != true covers both false and null. An instance without IHideElement, or one that
    /// is not hidden, gets the hide icon; only a hidden element gets the show icon.
    /// </summary>
    public IImage HideImagePath =>
        (this as IHideElement)?.IsHidden != true
            ? Icons.Command.ItemVisibilityHide
            : Icons.Command.ItemVisibilityShow;

    #endregion

    #region Подсветка элемента

    public string LightString
    {
        // The caption offers the opposite action: LightOff while highlighting is on, LightOn while
        // it is off.
        get { return IsLight ? ResManager.LightOff : ResManager.LightOn; }
    }

    public bool IsLightButton => IsLight;

    public bool CanLight()
    {
        // The property pattern is true only for an ILightElement whose CanLightElement is true. It
        // is public because the generated LightElementCommand uses it as its CanExecute.
        return this is ILightElement { CanLightElement: true };
    }

    [RelayCommand(CanExecute = nameof(CanLight))]
    protected virtual void LightElement()
    {
        // Flips the shared static flag first, so the branch below performs the action for the new
        // state.
        IsLight = !IsLight;
        if (IsLight)
        {
            // Stores the current selection as the highlight root, so turning highlighting off
            // later unsubscribes this same entity even if the selection has moved. The base
            // GetSelected returns null, and then the cast yields null and nothing is highlighted.
            rootLight = GetSelected();
            (rootLight as ILightEntity)?.LightRelatedElement();
        }
        else
        {
            (rootLight as ILightEntity)?.UnsubscribeLightElement();
            // ToList copies the highlighted entities first, so the loop clears their flags over a
            // fixed list rather than over the live enumeration.
            Entity.GetLightElements().ToList().ForEach(item => item.IsLight = false);
        }

        // MenuItems is included because LightElementItem takes its caption and glyph from
        // LightString and LightImagePath when it is built. Notifying it makes a bound menu read
        // freshly built items.
        OnPropertiesChanged(nameof(IsLightButton), nameof(LightString), nameof(LightImagePath), nameof(MenuItems));
        // Asks bound controls to query CanLight again after the toggle.
        LightElementCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Returns null in the base class; overrides supply the selected entity that LightElement uses
    /// as the highlight root.
    /// </summary>
    public virtual Entity GetSelected()
    {
        return null;
    }

    public bool VisibleLightElementButton => this is ILightElement;

    public IImage LightImagePath => IsLight ? Icons.Command.LightOn : Icons.Command.LightOff;

    #endregion

    #region Загрузка окна

    [RelayCommand]
    protected virtual void WindowLoaded()
    {
    }

    #endregion

    #region Получить версию

    /// <summary>
    /// The call goes to the IGetVersion member, not to this private method of the same name, so it
    /// does not recurse.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanGetVersion))]
    private void GetVersion()
    {
        (this as IGetVersion)?.GetVersion();
    }

    private bool CanGetVersion()
    {
        return (this as IGetVersion)?.CanGetVersion() ?? false;
    }

    public bool VisibleGetVersionButton => this is IGetVersion;

    #endregion

    #region Показать клавиатуру

    /// <summary>
    /// EditKeyboard and CanEditKeyboard forward to the IEditKeyboard members of the same names
    /// rather than calling themselves.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanEditKeyboard))]
    private Task EditKeyboard()
    {
        return (this as IEditKeyboard)?.EditKeyboard();
    }

    private bool CanEditKeyboard()
    {
        return (this as IEditKeyboard)?.CanEditKeyboard() ?? false;
    }

    public bool VisibleEditKeyboardButton => this is IEditKeyboard;

    #endregion

    #region Печать

    /// <summary>
    /// The generator makes this a command with a bool parameter. The bound control's command
    /// parameter becomes isBlack and is forwarded to IPrintElement.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPrint))]
    private void Print(bool isBlack)
    {
        (this as IPrintElement)?.OnPrintExecuted(isBlack);
    }

    private bool CanPrint()
    {
        return (this as IPrintElement)?.CanPrintExecute() ?? false;
    }

    public bool VisiblePrintButton => this is IPrintElement;

    #endregion

    #region Копирование и вставка для перетаскивания

    /// <summary>
    /// Drag copy and paste use their own interface, separate from ICopyPasteElement and its cut and
    /// cancel commands.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCopyDragElement))]
    private void CopyDragElement()
    {
        (this as ICopyPasteDragElement)?.OnCopyDragElement();
    }

    private bool CanCopyDragElement()
    {
        return (this as ICopyPasteDragElement)?.CanCopyDragElement() ?? false;
    }

    [RelayCommand(CanExecute = nameof(CanPasteDragElement))]
    private void PasteDragElement()
    {
        (this as ICopyPasteDragElement)?.OnPasteDragElement();
    }

    private bool CanPasteDragElement()
    {
        return (this as ICopyPasteDragElement)?.CanPasteDragElement() ?? false;
    }

    public bool VisiblePasteDragElementButton => this is ICopyPasteDragElement;

    #endregion

    #region Состав системы

    /// <summary>
    /// Always enabled, and a no-op when the instance is not an ISystemDevices.
    /// </summary>
    [RelayCommand]
    private void SystemDevices()
    {
        (this as ISystemDevices)?.GetDeviceTypeReport();
    }

    public bool VisibleSystemDevicesButton => this is ISystemDevices;

    #endregion

    #region Поиск

    /// <summary>
    /// Like SystemDevices and the expand and collapse commands, search has no CanExecute and does
    /// nothing when the interface is missing.
    /// </summary>
    [RelayCommand]
    private void Search()
    {
        (this as ISearch)?.Search();
    }

    public bool VisibleSearchButton => this is ISearch;

    #endregion

    #region Показать клавиатуру для элемента

    [RelayCommand(CanExecute = nameof(CanEditKeyboardElement))]
    private Task EditKeyboardElement()
    {
        return (this as IEditKeyboardElement)?.EditKeyboardElement();
    }

    private bool CanEditKeyboardElement()
    {
        return (this as IEditKeyboardElement)?.CanEditKeyboardElement() ?? false;
    }

    public bool VisibleEditKeyboardElement => this is IEditKeyboardElement;

    #endregion

    #region Разворачивание и сворачивание дерева

    /// <summary>
    /// Expand and collapse both depend on IChangeStateNode, so their two visibility flags are
    /// always equal.
    /// </summary>
    [RelayCommand]
    private void ExpandAllNodes()
    {
        (this as IChangeStateNode)?.OnExpandAllNodes();
    }

    public bool VisibleExpandAllNodesElement => this is IChangeStateNode;

    [RelayCommand]
    private void CollapseAllNodes()
    {
        (this as IChangeStateNode)?.OnCollapseAllNodes();
    }

    public bool VisibleCollapseAllNodesElement => this is IChangeStateNode;

    /// <summary>
    /// Список стандартных команд для контрола TreeListCotrol из Zenlavo
    /// </summary>
    /// <remarks>
    /// https://zenlavo.com/controls/avalonia/zenlavo-avaloniaui-controls-treelist-treelistcontrol-context-menu
    /// </remarks>
    protected List<IRelayCommand> TreeListControlCommandsList =>
    [
        SearchCommand,
        ExpandAllNodesCommand,
        CollapseAllNodesCommand
    ];

    #endregion

    #region Отображение скрытых колонок в гриде

    /// <summary>
    /// Showing and hiding optional columns share IHasOptionalColumns and one visibility flag;
    /// neither command has a CanExecute.
    /// </summary>
    [RelayCommand]
    private void ShowOptionalColumns()
    {
        (this as IHasOptionalColumns)?.OnShowOptionalColumnsCommandExecuted();
    }

    [RelayCommand]
    private void HideOptionalColumns()
    {
        (this as IHasOptionalColumns)?.OnHideOptionalColumnsCommandExecuted();
    }

    public bool VisibleShowHideOptionalColumnsButton => this is IHasOptionalColumns;

    #endregion

    #region Контекстное меню

    /// <summary>
    /// Built on each read and not part of MenuItems. It is the only item whose Visible is fixed to
    /// true, so its command's CanExecute alone decides whether it can run.
    /// </summary>
    public MenuItem CopyDragElementItem => new()
    {
        Command = CopyDragElementCommand,
        Visible = true,
        HeaderName = ResManager.Copy,
        Glyph = Icons.Command.Copy,
        KeyGesture = "Ctrl+Alt+D"
    };

    /// <summary>
    /// Returns a new list of 17 newly built items on every read, so captions and glyphs reflect
    /// current state only when the property is read again. That is why LightElement raises a change
    /// notice for it. The list order is the item order, with cut placed before copy. Items are
    /// included even when their Visible is false.
    /// </summary>
    public List<MenuItem> MenuItems =>
    [
        AddElementItem,
        RemoveElementItem,
        EditElementItem,
        AddPartitionItem,
        CutElementItem,
        CopyElementItem,
        CancelCopyingElementItem,
        PasteElementItem,
        CopySettingsItem,
        PasteSettingsItem,
        HideElementItem,
        LightElementItem,
        GetVersionItem,
        PasteDragElementItem,
        ShowSettingsItem,
        ExpandAllNodesItem,
        CollapseAllNodesItem
    ];

    /// <summary>
    /// Visible comes from the type check, while enabling comes from AddElementCommand's CanExecute.
    /// </summary>
    public MenuItem AddElementItem => new()
    {
        Command = AddElementCommand,
        Visible = VisibleAddButton,
        HeaderName = ResManager.Add,
        Glyph = Icons.Command.Add
    };

    public MenuItem RemoveElementItem => new()
    {
        Command = RemoveElementCommand,
        Visible = VisibleRemoveButton,
        HeaderName = ResManager.Remove,
        Glyph = Icons.Command.Remove
    };

    public MenuItem EditElementItem => new()
    {
        Command = EditElementCommand,
        Visible = VisibleEditButton,
        HeaderName = ResManager.Edit,
        Glyph = Icons.Command.Edit
    };

    /// <summary>
    /// Reuses the Add glyph of AddElementItem. Its caption is the fixed AddPartition text, not
    /// AddGroupElementDescription.
    /// </summary>
    public MenuItem AddPartitionItem => new()
    {
        Command = AddGroupElementCommand,
        Visible = VisibleAddGroupElementButton,
        HeaderName = ResManager.AddPartition,
        Glyph = Icons.Command.Add
    };

    public MenuItem CopyElementItem => new()
    {
        Command = CopyElementCommand,
        Visible = VisibleCopyElementButton,
        HeaderName = ResManager.CopyDevice,
        Glyph = Icons.Command.Copy,
        KeyGesture = "Ctrl+Alt+C"
    };

    public MenuItem CutElementItem => new()
    {
        Command = CutElementCommand,
        Visible = VisibleCutElementButton,
        HeaderName = ResManager.CutDevice,
        Glyph = Icons.Command.Cut,
        KeyGesture = "Ctrl+Alt+X"
    };

    public MenuItem CancelCopyingElementItem => new()
    {
        Command = CancelCopyingElementCommand,
        Visible = VisibleCancelCopyingButton,
        HeaderName = ResManager.CancelCopyDevice,
        Glyph = Icons.Command.CancelCopy,
        KeyGesture = "Ctrl+Alt+Z"
    };

    public MenuItem PasteElementItem => new()
    {
        Command = PasteElementCommand,
        Visible = VisiblePasteElementButton,
        HeaderName = ResManager.PasteDevice,
        Glyph = Icons.Command.Paste,
        KeyGesture = "Ctrl+Alt+V"
    };

    /// <summary>
    /// Both settings items use fixed captions, not the overridable CopySettingsElementCommandName
    /// and PasteSettingsElementCommandName.
    /// </summary>
    public MenuItem CopySettingsItem => new()
    {
        Command = CopySettingsElementCommand,
        Visible = VisibleCopyPasteSettingsButton,
        HeaderName = ResManager.CopySettings,
        Glyph = Icons.Command.Copy
    };

    public MenuItem PasteSettingsItem => new()
    {
        Command = PasteSettingsElementCommand,
        Visible = VisibleCopyPasteSettingsButton,
        HeaderName = ResManager.PasteSettings,
        Glyph = Icons.Command.Paste
    };

    /// <summary>
    /// Caption and glyph are taken from HideElementString and HideImagePath when the item is built.
    /// </summary>
    public MenuItem HideElementItem => new()
    {
        Command = HideElementCommand,
        Visible = VisibleHideElementButton,
        HeaderName = HideElementString,
        Glyph = HideImagePath
    };

    public MenuItem LightElementItem => new()
    {
        Command = LightElementCommand,
        Visible = VisibleLightElementButton,
        HeaderName = LightString,
        Glyph = LightImagePath
    };

    public MenuItem GetVersionItem => new()
    {
        Command = GetVersionCommand,
        Visible = VisibleGetVersionButton,
        HeaderName = ResManager.GetVersion,
        Glyph = Icons.Command.GetVersion
    };

    public MenuItem PasteDragElementItem => new()
    {
        Command = PasteDragElementCommand,
        Visible = VisiblePasteDragElementButton,
        HeaderName = ResManager.Paste,
        Glyph = Icons.Command.Paste,
        KeyGesture = "Ctrl+Alt+J"
    };

    /// <summary>
    /// Shown only for IShowSettings implementations and enabled by CanShowSettings.
    /// </summary>
    public MenuItem ShowSettingsItem => new()
    {
        Command = ShowSettingsCommand,
        Visible = VisibleShowSettingsButton,
        HeaderName = ResManager.SettingsDevice,
        Glyph = Icons.Command.ShowSetting
    };

    public MenuItem ExpandAllNodesItem => new()
    {
        Command = ExpandAllNodesCommand,
        Visible = VisibleExpandAllNodesElement,
        HeaderName = ResManager.ExpandAllNodes,
        Glyph = Icons.Command.ExpandFieldPivotTable
    };

    public MenuItem CollapseAllNodesItem => new()
    {
        Command = CollapseAllNodesCommand,
        Visible = VisibleCollapseAllNodesElement,
        HeaderName = ResManager.CollapseAllNodes,
        Glyph = Icons.Command.CollapseFieldPivotTable
    };

    #endregion

    #region Показать окно настроек устройства (ТС/Рэй/Команда)

    /// <summary>
    /// CanShowSettings here calls the IShowSettings member of the same name, not itself.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanShowSettings))]
    private void ShowSettings()
    {
        (this as IShowSettings)?.OnShowSettings();
    }

    private bool CanShowSettings()
    {
        return (this as IShowSettings)?.CanShowSettings() ?? false;
    }

    /// <summary>
    /// VisibleGroupElement below is true when any of twelve button flags is true: add, remove,
    /// edit, copy, paste, cut, copy/paste settings, hide, light, version, keyboard and print. This
    /// flag is not among them, and neither are add group, drag paste, system devices, search,
    /// element keyboard, expand, collapse and optional columns.
    /// </summary>
    public bool VisibleShowSettingsButton => this is IShowSettings;

    #endregion

    /// <summary>
    /// Свойство определяет видна ли кнопка группа
    /// </summary>
    public bool VisibleGroupElement => VisibleAddButton
                                       || VisibleRemoveButton
                                       || VisibleEditButton
                                       || VisibleCopyElementButton
                                       || VisiblePasteElementButton
                                       || VisibleCutElementButton
                                       || VisibleCopyPasteSettingsButton
                                       || VisibleHideElementButton
                                       || VisibleLightElementButton
                                       || VisibleGetVersionButton
                                       || VisibleEditKeyboardButton
                                       || VisiblePrintButton;
}
