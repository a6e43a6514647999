/*
 * Exposes the panel's loaded elements and the operations that add or edit them. Read-only
 * properties give the current devices, description, tactic, rays, logical elements, groups and
 * access key. Every Add method returns Task<bool>, and most Edit methods return a bare Task.
 * AskConfirmForRemoveElement is the only member besides the properties that is not asynchronous.
 */
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Services.Interfaces
{
    public interface IElementService
    {
        /// <summary>
        /// Устройства панели 
        /// </summary>
        public List<Device> Devices { get; }

        /// <summary>
        /// Описание объекта 
        /// </summary>
        public Description Description { get; }

        /// <summary>
        /// Список тактик
        /// </summary>
        public Tactic Tactic { get; }

        /// <summary>
        /// Список шлейфов 
        /// </summary>
        public List<Ray> Rays { get; }

        /// <summary>
        /// Список логических элементов
        /// </summary>
        public List<LogicalElement> LogicalElements { get; }

        /// <summary>
        /// Список групп
        /// </summary>
        public List<Group> Groups { get; }

        /// <summary>
        /// A single access key, not a list like Rays or Groups.
        /// </summary>
        public AccessKey AccessKey { get; }

        public Task<bool> AddDevice(Device selectedDevice);

        /// <summary>
        /// Only non-async method here, so callers get the bool at once without awaiting.
        /// </summary>
        public bool AskConfirmForRemoveElement(string message);

        public Task<bool> AddDescription(Description description);
        /// <summary>
        /// Unlike AddDescription, it takes no argument, so no caller-supplied Description is
        /// needed.
        /// </summary>
        public Task<bool> AddGroupDescription();

        public Task EditExitSettings(AMKDevice selectedDevice);

        /// <summary>
        /// Добавление шлейфа в зону или группу 
        /// </summary>
        /// <returns></returns>
        public Task<bool> AddRayElement(LogicalElement parent);

        /// <summary>
        /// Добавление зоны в раздел 
        /// </summary>
        /// <param name="parent"></param>
        public Task<bool> AddPartition(LogicalElement parent);

        /// <summary>
        /// Добавление группы в зону 
        /// </summary>
        /// <param name="parent"></param>
        public Task<bool> AddGroupElement(LogicalElement parent);

        /// <summary>
        /// Добавление тактики
        /// </summary>
        /// <returns></returns>
        public Task<bool> AddTacticElement(Panel device, bool isGlobal = false);

        /// <summary>
        /// Takes the rays, groups, entries and exits as separate LogicalElement collections, plus
        /// an ISearchService, which EditAccessKey also takes.
        /// </summary>
        public Task<bool> AddAccessKeyElement(ObservableCollection<LogicalElement> rays,
            ObservableCollection<LogicalElement> groups, ObservableCollection<LogicalElement> entries,
            ObservableCollection<LogicalElement> exits, ISearchService searchService);

        /// <summary>
        /// Only Edit method with a result: a tuple with a save flag plus the chosen font size and
        /// orientation.
        /// </summary>
        public Task<(bool IsSave, double FontSize, Common.Enums.EOrientation Orientation)> EditKeyboardFont(Keyboard keyboard);

        /// <summary>
        /// Takes a GridUpdateService alongside the logical element being edited.
        /// </summary>
        public Task EditLogicalElement(LogicalElement selectedLogicalElement,
            GridUpdateService zoneGridUpdateService);

        public Task EditTactic(Tactic selectedTactic);

        public Task EditModbusRegisters(Modbus modbus);

        public Task EditScript(Script selectedScript);

        public Task EditAccessKey(AccessKey selectedAccessKey, ISearchService searchService);

        public Task EditKeyboardElement(Keyboard keyboard);

        public Task EditPooClients(PooDevice poo);
    }
}
