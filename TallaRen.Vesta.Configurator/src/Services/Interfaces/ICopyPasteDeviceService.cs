using System.Collections.ObjectModel;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.Services.Interfaces
{
    /// <summary>
    /// Holds the clipboard state for devices, so copied or cut devices outlive the selection until
    /// they are pasted or cancelled.
    /// </summary>
    public interface ICopyPasteDeviceService 
    {
        /// <summary>
        /// Коллекция скопированных элементов
        /// </summary>
       public HashSet<Device> CopyDevices { get;  }
        
        /// <summary>
        /// Метод копирования устройства
        /// </summary>
        /// <param name="devices"></param>
        public void OnCopyDevice(IEnumerable<Device> devices); 
        
        /// <summary>
        /// Коллекция для вырезанных устройств
        /// </summary>
        public Device CopyDevice { get; set; }
        
        /// <summary>
        /// Device collection the service works on while pasting.
        /// </summary>
        public ObservableCollection<Device> Devices { get; set; }
        
        /// <summary>
        /// Метод вырезания устройства
        /// </summary>
        /// <param name="devices"></param>
        public void OnCutDevice(IEnumerable<Device> devices);
        
        /// <summary>
        /// Метод удаления буфера обмена
        /// </summary>
        public void OnCancelCopying();


        
        /// <summary>
        /// Метод вставки устройства
        /// </summary>
        /// <param name="selectedDevice"></param>
        /// <param name="devices"></param>
        /// <param name="manager"></param>
        public void OnPasteDevice(Device selectedDevice, IEnumerable<Device> devices, IRepositoryManager manager);
        
        /// <summary>
        /// Tells a paste to move the devices rather than duplicate them.
        /// </summary>
        public bool IsCut { get; set; }
    }
}
