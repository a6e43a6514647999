/*
 * Defines the shared base for configuration builders, which turn a parsed root configuration into
 * device and logical element entities. Subclasses implement Build and Save. The shared helpers
 * collect new entities in the protected lists and read the existing devices through the repository
 * manager. BuildRootDevices either creates devices for panels listed on a line or updates the
 * loading text of devices already stored. AddLogicalDevice links each created device to a new
 * logical element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration
{
    internal abstract class DefaultBuilderElement
    {
        protected readonly IRepositoryManager Manager;
        /// <summary>
        /// The helpers here only append to these lists; they do not write anything to the
        /// repository.
        /// </summary>
        protected readonly List<LogicalElement> LogicalElements;
        protected readonly List<Device> Devices;
        protected readonly List<AccessKey> AccessKeys;

        protected DefaultBuilderElement(IRepositoryManager manager)
        {
            Manager = manager;

            LogicalElements = new List<LogicalElement>();
            Devices = new List<Device>();
            AccessKeys = new List<AccessKey>();
        }

        public abstract void Save();
        public abstract void Build(RootConfig config, Device rootDevice);

        /// <summary>
        /// The panel whose serial equals the root device's serial is skipped, because the root is
        /// already known. With isCompare true the repository lookup is bypassed, so every remaining
        /// panel becomes a new device.
        /// </summary>
        protected void BuildRootDevices(LineRootConfig rootConfig, Device rootDevice, bool isCompare)
        {
            rootConfig.Panels
                .Where(item => item.Serial != rootDevice.SerialNumber)
                .ForEach(item =>
                {
                    Device device = isCompare ? null : Manager.AllDevices.FirstOrDefault(it => it.SerialNumber == item.Serial);

                    // An existing device only gets its loading text replaced, and only when the
                    // configuration supplies non-empty text. A null or empty text leaves the
                    // device unchanged.
                    if (device is not null)
                    {
                        if (string.IsNullOrEmpty(item.TextForLoading)) return;
                        device.IsUniqTextForLoading = true;
                        device.TextForLoading = item.TextForLoading;
                        return;
                    }

                    // The line list gives only the kind (panel, keyboard, IC); the model is the catalogue type
                    // whose serial range holds the serial.
                    var type = DeviceTypeHelper.GetDeviceType(uint.Parse(item.Serial), 0);
                    // Types "1", "2" and "3" are built the same way. Any other type value adds
                    // nothing. Address and serial come straight from the item, and int.Parse
                    // throws on a non-numeric Id.
                    switch (item.Type)
                    {
                        case "1":
                            device = DeviceTypeHelper.CreateDevice(type);
                            device.Address = int.Parse(item.Id);
                            device.SerialNumber = item.Serial;
                            device.Type = type;
                            device.IsUniqTextForLoading = true;
                            device.TextForLoading = item.TextForLoading;
                            device.Active = true;
                            device.State = true;
                            Devices.Add(device);
                            AddLogicalDevice(device);
                            break;
                        case "2":
                            device = DeviceTypeHelper.CreateDevice(type);
                            device.Address = int.Parse(item.Id);
                            device.SerialNumber = item.Serial;
                            device.Type = type;
                            device.IsUniqTextForLoading = true;
                            device.TextForLoading = item.TextForLoading;
                            device.Active = true;
                            device.State = true;
                            Devices.Add(device);
                            AddLogicalDevice(device);
                            break;
                        case "3":
                            device = DeviceTypeHelper.CreateDevice(type);
                            device.Address = int.Parse(item.Id);
                            device.SerialNumber = item.Serial;
                            device.Type = type;
                            device.IsUniqTextForLoading = true;
                            device.TextForLoading = item.TextForLoading;
                            device.Active = true;
                            device.State = true;
                            Devices.Add(device);
                            AddLogicalDevice(device);
                            break;
                    }
                });
        }

        /// <summary>
        /// The link is set in both directions, so the element is reachable from the builder's list
        /// and from the device. Parent uses the parent device's first logical element and is null
        /// when the device has no parent. First() throws if that parent has no logical elements
        /// yet.
        /// </summary>
        protected void AddLogicalDevice(Device device)
        {
            var el = new LogicalElement
            {
                Device = device,
                Name = device.Name,
                Parent = device.Parent?.LogicalElements.First()
            };

            LogicalElements.Add(el);
            device.LogicalElements.Add(el);
        }
    }
}
