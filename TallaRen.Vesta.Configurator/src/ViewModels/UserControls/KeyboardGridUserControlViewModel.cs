/*
 * Drives the keyboard grid. Choosing a keyboard from the repository's Keyboards collection picks a
 * lazily built view for its device type and passes the keyboard to the injected KeyboardViewModel,
 * which tracks the element selected inside it. The commands for printing, font editing, lighting,
 * element editing and copying or pasting device settings all act on SelectedKeyboard. Their
 * availability is re-evaluated whenever SelectedKeyboard changes. Copy stores the keyboard's
 * device in copyPasteDeviceService, and paste applies it to a keyboard with the same device type.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.Views.Keyboadrs.D64;
using TallaRen.Vesta.Configurator.Views.Keyboadrs.DC3232;
using TallaRen.Vesta.Configurator.Views.Keyboadrs.DCF;
using TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Models;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls
{
    public sealed partial class KeyboardGridUserControlViewModel : ElementNavBarViewModel, IPrintElement, IEditKeyboard,
        ICopyPasteSettingsElement, ILightElement, IEditKeyboardElement
    {
        #region Локальные поля

        // Менеджер для работы с репозиторием
        private readonly IRepositoryManager manager;

        // Приват свойствоа для работы элементами
        private readonly IElementService elementService;

        // Скопировнное устройство
        private readonly ICopyPasteDeviceService copyPasteDeviceService;

        // Связывает выбранное устройство с его представлением
        private readonly Dictionary<EDeviceType, Lazy<UserControl>> userModels;

        #endregion

        #region SelectedKeyboard

        // Выбранная клавиатура
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(
            nameof(LightElementCommand),
            nameof(PrintCommand),
            nameof(EditElementCommand),
            nameof(CopySettingsElementCommand),
            nameof(PasteSettingsElementCommand),
            nameof(PrintCommand),
            nameof(EditKeyboardElementCommand),
            nameof(EditKeyboardCommand))]
        [NotifyPropertyChangedFor(nameof(IsVisibleZonesAndDevicesCount))]
        private Keyboard? selectedKeyboard;

        partial void OnSelectedKeyboardChanged(Keyboard? value)
        {
            // The name is read through a cast to KeyboardElement; when no keyboard is selected,
            // the resource text ResManager.Element is shown instead.
            ElementName = ((KeyboardElement?)value)?.Name ?? ResManager.Element;
            // The inner selection is cleared before the keyboard is swapped. GetSelected prefers
            // the inner element, so an element left over from the previous keyboard would
            // otherwise win over the new keyboard.
            KeyboardViewModel.ClearSelected();
            KeyboardViewModel.Keyboard = value;
            // The view is looked up by device type, so a type missing from userModels throws
            // KeyNotFoundException. Lazy builds each view on first use and then reuses it for
            // every keyboard of that type.
            CurrentKeyBoardUserControl = value is not null ? userModels[value.Device.Type].Value : null;
            OnPropertiesChanged(nameof(CurrentKeyBoardUserControl));
        }

        #endregion

        #region WillCopySettings

        // Скопированы данные или нет
        [ObservableProperty] private bool willCopySettings;

        #endregion

        #region CurrentKeyBoardUserControl

        // Представление клавиатуры
        [ObservableProperty] private UserControl? currentKeyBoardUserControl;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор
        /// </summary>
        public KeyboardGridUserControlViewModel(IRepositoryManager manager, KeyboardViewModel keyboardViewModel,
            IElementService elementService, ICopyPasteDeviceService copyPasteDeviceService) : base(manager)
        {
            this.manager = manager;
            this.elementService = elementService;
            this.copyPasteDeviceService = copyPasteDeviceService;

            // This must be assigned before userModels is filled, because each view factory reads
            // KeyboardViewModel as its DataContext.
            KeyboardViewModel = keyboardViewModel;

            // There is one entry per supported device type (DC3232, D64, DCWF, DCF). All four
            // views bind to the same KeyboardViewModel, so only the visible view differs between
            // device types.
            userModels = new Dictionary<EDeviceType, Lazy<UserControl>>
            {
                [EDeviceType.DC3232] = new(() => new DC3232UserControl { DataContext = KeyboardViewModel }),
                [EDeviceType.D64] = new(() => new D64UserControl { DataContext = KeyboardViewModel }),
                [EDeviceType.DCWF] = new(() => new DCWFUserControl { DataContext = KeyboardViewModel }),
                [EDeviceType.DCF] = new(() => new DCFUserControl { DataContext = KeyboardViewModel })
            };
        }

        #endregion

        #region Свойства

        public override string Name { get; set; } = ResManager.DisplayUnits;
        public override string CopySettingsElementCommandName => ResManager.CopySettingsKeyboard;
        public override string PasteSettingsElementCommandName => ResManager.PasteSettingsKeyboard;

        // Коллекция клавиатур
        public ObservableCollection<Keyboard> Keyboards => manager.Keyboards;

        #endregion

        #region Методы

        /// <summary>
        /// Обновление коллекции клавиатур
        /// </summary>
        public override void RefreshCollection()
        {
            // The selection is kept only while the keyboard is still in the repository collection.
            // Setting it to null runs OnSelectedKeyboardChanged, which clears the inner selection
            // and removes the view.
            if (SelectedKeyboard is not null)
                SelectedKeyboard = Keyboards.Contains(SelectedKeyboard) ? SelectedKeyboard : null;

            // The inner view model is refreshed before the base refresh runs.
            KeyboardViewModel.RefreshCollection();
            base.RefreshCollection();
        }

        /// <summary>
        /// The element chosen inside the keyboard takes priority; otherwise the keyboard itself is
        /// returned, or null when neither is selected.
        /// </summary>
        public override Entity? GetSelected() => KeyboardViewModel.GetSelected() ?? SelectedKeyboard;

        #endregion

        #region ILightElement

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true in two cases. The first is when
        /// nothing is lit and the selection is a PublicLed of type ActiveDevice or DisableInput.
        /// The second is any non-null selection that is neither a PublicLed nor a Key of type
        /// EnableDevice or OneDevice.
        /// </summary>
        public bool CanLightElement =>
            !IsLight && GetSelected() is PublicLed { Type: ELedType.ActiveDevice or ELedType.DisableInput }
            || GetSelected() is not (PublicLed or Key { Type: EKeyType.EnableDevice or EKeyType.OneDevice } or null);

        #endregion

        #region IPrintElement

        /// <summary>
        /// Команда печати выбранного элемента.
        /// </summary>
        public void OnPrintExecuted(bool isBlack)
        {
            // Every exception, including the ArgumentOutOfRangeException for an unlisted device
            // type, is logged here and not rethrown to the command.
            try
            {
                // Dispatches to the static printer for the keyboard's device type, passing isBlack
                // through unchanged.
                switch (SelectedKeyboard.Device.Type)
                {
                    case EDeviceType.DC3232:
                        DC3232.PrintKeyboard(SelectedKeyboard, isBlack);
                        break;
                    case EDeviceType.D64:
                        D64.PrintKeyboard(SelectedKeyboard, isBlack);
                        break;
                    case EDeviceType.DCWF:
                        DCWF.PrintKeyboard(SelectedKeyboard, isBlack);
                        break;
                    case EDeviceType.DCF:
                        DCF.PrintKeyboard(SelectedKeyboard, isBlack);
                        break;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception e)
            {
                App.Logger.Error(e);
            }
        }

        /// <summary>
        /// Метод проверки возможности печати.
        /// </summary>
        public bool CanPrintExecute() => SelectedKeyboard is not null;

        #endregion

        #region IEditKeyboard

        public async Task EditKeyboard()
        {
            // Opens the font dialog for the keyboard. When the result is not saved, nothing is
            // changed.
            var result = await elementService.EditKeyboardFont(SelectedKeyboard);
            if (!result.IsSave) return;
            // Font size and orientation go to the keyboard, every LED, every section and only
            // Character keys. For example, FontSize 12 sets all of these to 12, while keys of
            // other types keep their own size.
            SelectedKeyboard.FontSize = result.FontSize;
            SelectedKeyboard.Leds.ForEach(item => item.FontSize = result.FontSize);
            SelectedKeyboard.Keys.Where(item => item.Type == EKeyType.Character)
                .ForEach(item => item.FontSize = result.FontSize);
            SelectedKeyboard.Sections.ForEach(item => item.FontSize = result.FontSize);
            SelectedKeyboard.Orientation = result.Orientation;
            SelectedKeyboard.Leds.ForEach(item => item.Orientation = result.Orientation);
            SelectedKeyboard.Keys.Where(item => item.Type == EKeyType.Character)
                .ForEach(item => item.Orientation = result.Orientation);
            SelectedKeyboard.Sections.ForEach(item => item.Orientation = result.Orientation);
        }

        public bool CanEditKeyboard() => SelectedKeyboard is not null;

        #endregion

        #region ICopyPasteSettingsElement

        /// <summary>
        /// Метод запуска команды копирования устройства
        /// </summary>
        public void OnCopySettingsElementCommandExecuted()
        {
            // WillCopySettings becomes true once the service holds a device.
            copyPasteDeviceService.CopyDevice = SelectedKeyboard.Device;
            WillCopySettings = GetCopyState() == ECopyState.CopyDevice;
        }

        /// <summary>
        /// Метод для определения возможности запуска команды копирования устройства
        /// </summary>
        public bool CanCopySettingsElementViewCommandExecute() => SelectedKeyboard is not null;

        /// <summary>
        /// Метод для вставки сохраненных параметров устройства по нажатию кнопки
        /// </summary>
        public void OnPasteSettingsElementCommandExecuted()
            => KeyboardHelper.PasteKeyboardSettings(copyPasteDeviceService.CopyDevice.Keyboard, SelectedKeyboard);

        /// <summary>
        /// Метод для определения возможности запуска команды вставки сохраненных параметров устройства
        /// </summary>
        public bool CanPasteSettingsElementCommandExecute() =>
            copyPasteDeviceService.CopyDevice is not null && SelectedKeyboard is not null &&
            SelectedKeyboard.Device.Type == copyPasteDeviceService.CopyDevice.Type;

        /// <summary>
        /// Получение текущего состояния скопированного устройства
        /// </summary>
        /// <returns>Текущее состояние устройства</returns>
        private ECopyState GetCopyState() => copyPasteDeviceService.CopyDevice is null
            ? ECopyState.None
            : ECopyState.CopyDevice;

        #endregion

        #region IsVisibleZonesAndDevicesCount

        /// <inheritdoc cref="ZonesAndDevicesCountUserControlViewModel.IsVisibleZonesAndDevicesCount"/>
        public bool IsVisibleZonesAndDevicesCount => SelectedKeyboard is not null;

        #endregion

        #region Override методы

        /// <summary>
        /// The inner selection is cleared first. Setting SelectedKeyboard to null then runs
        /// OnSelectedKeyboardChanged, which also resets the element name and removes the view.
        /// </summary>
        internal override void ClearGridsSelection()
        {
            KeyboardViewModel.ClearSelected();
            SelectedKeyboard = null;
        }

        #endregion

        #region EditKeyboardElement

        /// <summary>
        /// Метод редактирования выбранного элемента.
        /// </summary>
        public Task EditKeyboardElement() => elementService.EditKeyboardElement(SelectedKeyboard);

        /// <summary>
        /// Метод проверки возможности редактирования.
        /// </summary>
        public bool CanEditKeyboardElement() => SelectedKeyboard?.Device.Type is EDeviceType.DC3232
            or EDeviceType.D64 or EDeviceType.DCWF;

        #endregion
    }
}
