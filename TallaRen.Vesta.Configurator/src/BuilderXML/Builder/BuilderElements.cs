/*
 * Builds the devices for one multi-input module from an XML panel configuration. The main module's
 * type is picked from the panel's auxiliary data, and one child is made for each sub-module type
 * listed for that main type. The returned flat list holds the main module first, then its children
 * in list order, all tied to the root panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.BuilderXML.Builder
{
    static class BuilderElements
    {
        #region Public methods
        public static List<Device> BuildMultiInputModule(EDeviceType deviceType, Device rootDevice, XmlDevice xmlDevice, PanelConfig rootConfig)
        {
            var devices = new List<Device>();

            var listModule = DeviceTypeHelper.GetParentModule(deviceType);
            var valueAuxData = rootConfig.AuxDate[DeviceHelper.CalcAuxDataIndex(int.Parse(xmlDevice.Id))];
            // An out-of-range aux value falls back to the first candidate, e.g. with two
            // candidates a value of 5 selects listModule.First().
            var mainModuleType = valueAuxData > listModule.Count - 1 ? listModule.First() : listModule[valueAuxData];
            var mainModule = DeviceTypeHelper.CreateDevice(mainModuleType);
            mainModule.Parent = rootDevice;
            mainModule.Type = mainModuleType;
            mainModule.State = true;
            mainModule.Active = true;
            mainModule.ParentPanel = rootDevice as Panel;
            devices.Add(mainModule);


            DeviceHelper.GetMultiModulesList(mainModuleType).ForEach(i =>
            {
                var deviceInfo = DeviceInfoHelper.DeviceInfos[i];
                var device = DeviceTypeHelper.CreateDevice(i);
                device.State = true;
                // Integer division zeroes the last digit of the XML serial, then the child's
                // minimum is added: serial 1234 with minimum 2 gives "1232".
                device.SerialNumber = $"{int.Parse(xmlDevice.Serial) / 10 * 10 + deviceInfo.MinSerialNumber}";
                device.Type = i;
                device.Parent = mainModule;
                device.ParentPanel = rootDevice as Panel;
                device.IsUniqTextForLoading = true;
                mainModule.Children.Add(device);
                devices.Add(device);
            });

            if (mainModule.Type == EDeviceType.SmokeMagnetReleaseModule)
            {
                // First throws if no child has the XML device's type; otherwise the XML serial
                // replaces the derived one for that child.
                mainModule.Children.First(item => item.Type == xmlDevice.DeviceType).SerialNumber = xmlDevice.Serial;
            }

            // Runs after the children are attached.
            mainModule.SerialNumber = DeviceHelper.GetSerialFakeDevice(mainModule);

            return devices;
        }
        #endregion
    }
}
