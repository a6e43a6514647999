/*
 * Partial view-model code for a keyboard editor. It handles clicks on keys, LEDs, shared LEDs and
 * sections, arrow-style moves between them, settings reset, bulk caption styling, and
 * cut/copy/paste of LED and key settings. Click handlers, move commands and reset all share the
 * four Selected* references, and ClearSelected keeps at most one of them set. Cut or copy stores a
 * JSON snapshot and, for cut, the source element; a later paste writes that JSON into the target
 * and then clears the cut source. The tree-filter commands set the Visible flag of device-tree
 * nodes from the current selection.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Common.UI.Icons;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Newtonsoft.Json;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;
public sealed partial class KeyboardViewModel : ElementNavBarViewModel
{
    /// <summary>
    /// Контекстное меню. Задачи светодиода
    /// </summary>
    public List<MenuItem> MenuLedItems
    {
        get
        {
            // Builds a new list on every read. All four entries are always visible, so whether an
            // entry is enabled depends only on each command's CanExecute.
            return new List<MenuItem>()
            {
                new MenuItem()
                {
                    Command     = CutLedSettingsCommand,
                    Visible     = true,
                    HeaderName  = ResManager.CutLedSettings,
                    Glyph       = Command.Cut
                },
                new MenuItem()
                {
                    Command     = CopyLedSettingsCommand,
                    Visible     = true,
                    HeaderName  = ResManager.CopyLedSettings,
                    Glyph       = Command.Copy
                },
                new MenuItem()
                {
                    Command     = PasteLedSettingsCommand,
                    Visible     = true,
                    HeaderName  = ResManager.PasteLedSettings,
                    Glyph       = Command.Paste
                },
                new MenuItem()
                {
                    Command     = PasteAllLedSettingsCommand,
                    Visible     = true,
                    HeaderName  = ResManager.PasteAllLedSettings,
                    Glyph       = Command.Paste
                }
            };
        }
    }

    /// <summary>
    /// Контекстное меню. Задачи клавиатуры
    /// </summary>
    public List<MenuItem> MenuKeyItems
    {
        // This property is get-only, so it can only be assigned while the object is being
        // constructed.
        get;
    }

    /// <summary>
    /// Обновление доступных групп
    /// </summary>
    void UpdateGroups()
    {
        // Both collections are cleared first so that a repeated call rebuilds them from the
        // manager instead of appending duplicates.
        Groups.Clear();
        GroupsElements.Clear();

        // Elements qualify if they have a non-general group or a permanent-mode device. A
        // permanent device with no group lands in GroupsElements, but the filter below keeps it
        // out of Groups.
        GroupsElements.AddRange(manager.AllLogicalElements
            .Where(item => item.Group is { IsGeneralGroup: false }
            || item.Device?.DeviceType.Mode == EDeviceMode.Permanent));

        GroupsElements.Where(item => item.Group != null)
            .ForEach(item => Groups.Add(item.Group));
    }

    /// <summary>
    /// Обновление доступных КШ
    /// </summary>
    void UpdateRays()
    {
        Rays.Clear();
        RaysElements.Clear();

        // Unlike Groups, this filter accepts any non-null ray here, but only rays of type Common
        // are copied into Rays below.
        RaysElements.AddRange(manager.AllLogicalElements
            .Where(item => item.Ray != null || item.Device?.DeviceType.Mode == EDeviceMode.Permanent));

        RaysElements.Where(item => item.Ray?.ERayType == ERayType.Common)
            .ForEach(item => Rays.Add(item.Ray));
    }

    /// <summary>
    /// Обновление доступных ключей
    /// </summary>
    void UpdateAccessKeys()
    {
        AccessKeys.Clear();

        // Only access keys whose action is Prohibited are offered.
        AccessKeys.AddRange(manager.AllAccessKeys
            .Where(item => item.Action == EAccessKeyAction.Prohibited));
    }

    /// <summary>
    /// Сброс всех выбранных элементов
    /// </summary>
    internal void ClearSelected()
    {
        // Each selected element has its IsSelected flag reset before the reference is dropped, so
        // no stale highlight remains. Click handlers call this first, which keeps only one kind of
        // selection active.
        if (SelectedKey != null)
        {
            SelectedKey.IsSelected = false;
            SelectedKey = null;
        }
        if (SelectedLed != null)
        {
            SelectedLed.IsSelected = false;
            SelectedLed = null;
        }
        if (SelectedPublicLed != null)
        {
            SelectedPublicLed.IsSelected = false;
            SelectedPublicLed = null;
        }
        if (SelectedSection != null)
        {
            SelectedSection.IsSelected = false;
            SelectedSection = null;
        }
    }

    /// <summary>
    /// Обработка нажатия на светодиод
    /// </summary>
    /// <param name="led">Светодиод</param>
    [RelayCommand]
    void ClickLed(Led led)
    {
        ClearSelected();
        SelectedLed = led;
        SelectedLed.IsSelected = true;
        // The settings header is formatted with the LED address.
        Settings = string.Format(ResManager.SettingsLed, led.Address);
    }

    /// <summary>
    /// Обработка нажатия на селектор
    /// </summary>
    /// <param name="key">Селектор</param>
    [RelayCommand]
    void ClickKey(Key key)
    {
        ClearSelected();
        SelectedKey = key;
        SelectedKey.IsSelected = true;

        // Selectors are labelled by address. Any other key type uses the same format string with a
        // button name: Reset gives the reset label, and every other non-selector type gives the
        // test label.
        if (SelectedKey.Type == EKeyType.Selector)
        {
            Settings = string.Format(ResManager.SettingsKey, key.Address);
        }
        else
        {
            Settings = string.Format(ResManager.SettingsKey,
                SelectedKey.Type == EKeyType.Reset ? ResManager.ResetButton : ResManager.TestButton);
        }
    }

    /// <summary>
    /// Обработка нажатия на общий светодиод
    /// </summary>
    /// <param name="publicLed">Общий светодиод</param>
    [RelayCommand]
    void ClickPublicLed(PublicLed publicLed)
    {
        ClearSelected();
        SelectedPublicLed = publicLed;
        SelectedPublicLed.IsSelected = true;
        // A shared LED is labelled by the display value of its type, not by an address.
        Settings = string.Format(ResManager.SettingsPublicLed, publicLed.Type.GetDisplayValue());
    }

    /// <summary>
    /// Обработка нажатия на раздел
    /// </summary>
    /// <param name="section">Раздел</param>
    [RelayCommand]
    void ClickSection(Section section)
    {
        ClearSelected();
        SelectedSection = section;
        SelectedSection.IsSelected = true;
        Settings = string.Format(ResManager.SettingsSection, section.Address);
    }

    /// <summary>
    /// Вырезать
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCutLedSettings))]
    void CutLedSettings()
    {
        // Remembering the source marks this as a cut: the next paste clears this LED's settings
        // after copying them elsewhere.
        cutLed = SelectedLed;
        // The settings are captured as a JSON snapshot at this moment, so later edits to the
        // source do not change what gets pasted.
        ledSetting = JsonConvert.SerializeObject(SelectedLed);
        // CanPasteLedSettings depends on ledSetting, which the commands cannot observe, so both
        // paste commands are told to re-query it.
        PasteLedSettingsCommand.NotifyCanExecuteChanged();
        PasteAllLedSettingsCommand.NotifyCanExecuteChanged();
    }

    bool CanCutLedSettings()
    {
        return SelectedLed != null;
    }

    /// <summary>
    /// Копировать
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCopyLedSettings))]
    void CopyLedSettings()
    {
        // Dropping any earlier cut source means a paste after a copy leaves the source intact.
        cutLed = null;
        ledSetting = JsonConvert.SerializeObject(SelectedLed);
        PasteLedSettingsCommand.NotifyCanExecuteChanged();
        PasteAllLedSettingsCommand.NotifyCanExecuteChanged();
    }

    bool CanCopyLedSettings()
    {
        return SelectedLed != null;
    }

    /// <summary>
    /// Вставить
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPasteLedSettings))]
    void PasteLedSettings()
    {
        // PopulateObject writes the snapshot's properties onto the existing selected LED instance.
        // ledSetting is kept, so the same settings can be pasted again. Because cutLed is nulled,
        // later pastes behave like copies.
        JsonConvert.PopulateObject(ledSetting, SelectedLed);
        cutLed?.ClearSetting();
        cutLed = null;
    }

    /// <summary>
    /// Вставить во все
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPasteLedSettings))]
    void PasteAllLedSettings()
    {
        // Every LED on the keyboard receives the snapshot, including a cut source. That source
        // then has its settings cleared by the next line.
        Keyboard.Leds.ForEach(item => JsonConvert.PopulateObject(ledSetting, item));
        cutLed?.ClearSetting();
        cutLed = null;
    }

    bool CanPasteLedSettings()
    {
        // Paste needs a stored snapshot and a target LED. An empty snapshot counts as nothing to
        // paste.
        return !string.IsNullOrEmpty(ledSetting) && SelectedLed != null;
    }

    /// <summary>
    /// Вырезать
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCutKeySettings))]
    void CutKeySettings()
    {
        cutKey = SelectedKey;
        keySetting = JsonConvert.SerializeObject(SelectedKey);
        // The access-key list is captured alongside the JSON and is reapplied by paste separately
        // from PopulateObject.
        keys = SelectedKey.AccessKeysList;
        PasteKeySettingsCommand.NotifyCanExecuteChanged();
        PasteAllKeySettingsCommand.NotifyCanExecuteChanged();
    }

    bool CanCutKeySettings()
    {
        return SelectedKey != null;
    }

    /// <summary>
    /// Копировать
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCopyKeySettings))]
    void CopyKeySettings()
    {
        keySetting = JsonConvert.SerializeObject(SelectedKey);
        keys = SelectedKey.AccessKeysList;
        cutKey = null;
        PasteKeySettingsCommand.NotifyCanExecuteChanged();
        PasteAllKeySettingsCommand.NotifyCanExecuteChanged();
    }

    bool CanCopyKeySettings()
    {
        return SelectedKey != null;
    }

    /// <summary>
    /// Вставить
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPasteKeySettings))]
    void PasteKeySettings()
    {
        JsonConvert.PopulateObject(keySetting, SelectedKey);
        // Assigned after PopulateObject so the target ends up with the list captured at cut/copy
        // time, whatever the JSON carried for this property.
        SelectedKey.AccessKeysList = keys;
        cutKey?.ClearSetting();
        cutKey = null;
    }

    /// <summary>
    /// Вставить во все
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPasteKeySettings))]
    void PasteAllKeySettings()
    {
        Keyboard.Keys.ForEach(item =>
        {
            // Only selector keys receive pasted settings. Reset and test keys are skipped.
            if (item.Type != EKeyType.Selector)
            {
                return;
            }
            JsonConvert.PopulateObject(keySetting, item);
            item.AccessKeysList = keys;
        });
        // If the cut source is a selector, it was populated in the loop above and is now cleared.
        cutKey?.ClearSetting();
        cutKey = null;
    }

    bool CanPasteKeySettings()
    {
        return !string.IsNullOrEmpty(keySetting) && SelectedKey != null;
    }

    /// <summary>
    /// Движение влево
    /// </summary>
    [RelayCommand]
    void LeftMove()
    {
        // The order of checks sets priority: selector key, LED, section, then shared LED. When a
        // reset or test key is selected, all the other selections are null, so no branch runs and
        // nothing moves. Each branch passes the neighbour from Keyboard to the matching click
        // handler, which updates the selection and the settings header.
        if (SelectedKey is { Type: EKeyType.Selector })
        {
            ClickKey(Keyboard.LeftMove(SelectedKey));
        }
        else if (SelectedLed != null)
        {
            ClickLed(Keyboard.LeftMove(SelectedLed));
        }
        else if (SelectedSection != null)
        {
            ClickSection(Keyboard.LeftMove(SelectedSection));
        }
        else if(SelectedPublicLed != null)
        {
            ClickPublicLed(Keyboard.LeftMove(SelectedPublicLed));
        }
    }

    /// <summary>
    /// Движение вправо
    /// </summary>
    [RelayCommand]
    void RightMove()
    {
        if (SelectedKey is { Type: EKeyType.Selector })
        {
            ClickKey(Keyboard.RightMove(SelectedKey));
        }
        else if (SelectedLed != null)
        {
            ClickLed(Keyboard.RightMove(SelectedLed));
        }
        else if (SelectedSection != null)
        {
            ClickSection(Keyboard.RightMove(SelectedSection));
        }
        else if (SelectedPublicLed != null)
        {
            ClickPublicLed(Keyboard.RightMove(SelectedPublicLed));
        }
    }

    /// <summary>
    /// Движение вверх
    /// </summary>
    [RelayCommand]
    void UpMove()
    {
        if (SelectedKey is { Type: EKeyType.Selector })
        {
            ClickKey(Keyboard.UpMove(SelectedKey));
        }
        else if (SelectedLed != null)
        {
            ClickLed(Keyboard.UpMove(SelectedLed));
        }
        else if (SelectedSection != null)
        {
            ClickSection(Keyboard.UpMove(SelectedSection));
        }
        else if (SelectedPublicLed != null)
        {
            ClickPublicLed(Keyboard.UpMove(SelectedPublicLed));
        }
    }

    /// <summary>
    /// Движение вниз
    /// </summary>
    [RelayCommand]
    void DownMove()
    {
        if (SelectedKey is { Type: EKeyType.Selector })
        {
            ClickKey(Keyboard.DownMove(SelectedKey));
        }
        else if (SelectedLed != null)
        {
            ClickLed(Keyboard.DownMove(SelectedLed));
        }
        else if (SelectedSection != null)
        {
            ClickSection(Keyboard.DownMove(SelectedSection));
        }
        else if (SelectedPublicLed != null)
        {
            ClickPublicLed(Keyboard.DownMove(SelectedPublicLed));
        }
    }

    /// <summary>
    /// Сброс настроек
    /// </summary>
    [RelayCommand]
    void Clear()
    {
        // This follows the same priority as the move commands. If a reset or test key is selected,
        // the final branch runs with a null shared LED, so nothing is cleared.
        if (SelectedKey is { Type: EKeyType.Selector })
        {
            SelectedKey.ClearSetting();
        }
        else if (SelectedLed != null)
        {
            SelectedLed.ClearSetting();
        }
        else if (SelectedSection != null)
        {
            SelectedSection.ClearSettings();
        }
        else
        {
            SelectedPublicLed?.ClearSettings();
        }
    }

    /// <summary>
    /// Задать выбранным элементам ориентацию
    /// </summary>
    /// <param name="orientation">Ориентация</param>
    [RelayCommand]
    void SetOrientation(EOrientation orientation)
    {
        // This applies to every key, LED and section that has a description, not only the selected
        // element.
        var elements = GetElementsWithDescription();
        if (!elements.Any())
        {
            return;
        }
        foreach (var item in elements)
        {
            item.Orientation = orientation;
        }
    }

    /// <summary>
    /// Получить все элементы с описаниями
    /// </summary>
    List<IDescribed> GetElementsWithDescription()
    {
        // Shared LEDs are not included. Elements with a null or empty description are skipped, so
        // the callers never read an empty caption.
        var elements = new List<IDescribed>();
        elements.AddRange(Keyboard.Keys.Where(item => !string.IsNullOrEmpty(item.Description)));
        elements.AddRange(Keyboard.Leds.Where(item => !string.IsNullOrEmpty(item.Description)));
        elements.AddRange(Keyboard.Sections.Where(item => !string.IsNullOrEmpty(item.Description)));
        return elements;
    }

    /// <summary>
    /// Установка масштабирования текста
    /// </summary>
    [RelayCommand]
    void LettersScale()
    {
        var elements = GetElementsWithDescription();
        if (!elements.Any())
        {
            return;
        }
        // The first element decides the direction for all of them. For example, "Zone" has 1
        // upper-case and 3 lower-case letters, so every caption becomes upper case. "ZONE" (4 vs
        // 0) turns every caption to lower case. A tie such as "Ab", or a caption with no letters,
        // also leads to lower case.
        var element = elements.First();
        if (element.Description.Count(char.IsUpper) < element.Description.Count(char.IsLower))
        {
            foreach (var item in elements)
            {
                item.Description = item.Description.ToUpper();
            }
        }
        else
        {
            foreach (var item in elements)
            {
                item.Description = item.Description.ToLower();
            }
        }
    }

    /// <summary>
    /// Увеличить размер шрифта
    /// </summary>
    [RelayCommand]
    void IncreaseFontSize()
    {
        var elements = GetElementsWithDescription();
        if (!elements.Any())
        {
            return;
        }
        // The size changes by one step per call, and this code applies no upper or lower limit.
        foreach (var item in elements)
        {
            item.FontSize++;
        }
    }

    /// <summary>
    /// Уменьшить размер шрифта
    /// </summary>
    [RelayCommand]
    void DecreaseFontSize()
    {
        var elements = GetElementsWithDescription();
        if (!elements.Any())
        {
            return;
        }
        foreach (var item in elements)
        {
            item.FontSize--;
        }
    }

    [RelayCommand]
    void PublicLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // Nodes whose content is not a LogicalElement keep their current visibility.
        if (e.Node.Content is not LogicalElement element)
        {
            return;
        }
        // When the selected shared LED is of Failure type, visibility follows
        // IsEmptyParentVisible. Otherwise a node is shown if its device is permanent-mode, or if
        // the device is active, its type is a failure-keyboard device, and either the device
        // itself or one of the element's children is an entry device with an Alarm signal.
        e.Visible = SelectedPublicLed?.Type == ELedType.Failure
            ? IsEmptyParentVisible(element)
            : element.Device.DeviceType.Mode == EDeviceMode.Permanent
            || ((element.Device.Active && element.Device.DeviceType.FailureKeyboardDevice)
            && (((element.Device as EntryDevice)?.TypeSignal == EEntryTypeSignal.Alarm)
            || element.Children.Any(it => (it.Device as EntryDevice)?.TypeSignal == EEntryTypeSignal.Alarm)));
        // The tag is true only in Failure mode for nodes that pass IsEmptyParentVisible. Every
        // other node that reaches this line gets false.
        e.Node.Tag = SelectedPublicLed?.Type == ELedType.Failure && IsEmptyParentVisible(element);
    }

    /// <summary>
    /// True for a Panel instance, or for a panel-mode device or a RemotePanel that has a Siren or
    /// AudioSiren child. A RemotePanel whose only children are keypads gives false.
    /// </summary>
    static bool IsEmptyParentVisible(LogicalElement element)
    {
        // A null DeviceType makes the mode comparison false, but the RemotePanel check still
        // applies. The siren test looks at the device's own children, not at the tree element's
        // children.
        return element.Device is Panel
            || ((element.Device.DeviceType?.Mode == EDeviceMode.Panel
            || element.Device.Type == EDeviceType.RemotePanel)
            && element.Device.Children.Any(it => it.Type == EDeviceType.Siren
            || it.Type == EDeviceType.AudioSiren));
    }

    /// <summary>
    /// Фильтрация вывода устройств на вкладе "Постановка/Снятие"
    /// </summary>
    [RelayCommand]
    void EntryLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // With no LED selected, the mode passed is null, and that selects the entry-keyboard rule.
        e.Visible = EntryLedNodeVisible(e, SelectedLed?.Mode);
    }

    internal static bool EntryLedNodeVisible(TreeListCustomNodeFilterEventArgs e, ELedMode? mode)
    {
        // Non-element nodes keep their current Visible value. The PowerKeyboard mode shows
        // power-keyboard devices, and any other mode, including null, shows entry-keyboard
        // devices. The method is static and takes the mode explicitly, so it can be called without
        // this view-model's selection.
        return e.Node.Content is not LogicalElement element
            ? e.Visible
            : (mode == ELedMode.PowerKeyboard
            ? element.Device.DeviceType.PowerKeyboardDevice
            : element.Device.DeviceType.EntryKeyboardDevice);
    }

    /// <summary>
    /// Фильтрация вывода устройств на вкладе "Отображение КШ"
    /// </summary>
    [RelayCommand]
    void ExitLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // The mode of the selected LED, or null when no LED is selected, is passed to
        // ExitLedNodeVisible, and its result becomes the node's visibility.
        e.Visible = ExitLedNodeVisible(e, SelectedLed?.Mode);
    }
}
