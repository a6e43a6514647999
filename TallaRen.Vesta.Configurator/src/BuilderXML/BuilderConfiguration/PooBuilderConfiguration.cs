/*
 * Builds a gateway PooDevice from a parsed PooConfig by turning text fields into typed properties,
 * with "1" read as true and numeric text parsed, and attaches one PooClient per configured client.
 * Build is the entry point and casts the root config before delegating. Each built device is
 * collected in the inherited Devices list, and Save later writes Devices and LogicalElements
 * through the repository manager and commits them.
 */
using System;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration;

internal sealed class PooBuilderConfiguration : DefaultBuilderElement
{
    public PooBuilderConfiguration(IRepositoryManager manager) : base(manager)
    {
    }

    public PooDevice GetComparePoo(PooConfig config)
    {
        // The cast requires the factory to return a PooDevice for Gateway; any other type throws
        // InvalidCastException.
        var rootDevice = (PooDevice)DeviceTypeHelper.CreateDevice(EDeviceType.Gateway);
        // int.Parse throws on a null or non-numeric PanelId, so a bad panel id stops the whole
        // build.
        rootDevice.Address = int.Parse(config.PanelId);
        rootDevice.SerialNumber = config.Serial;
        rootDevice.Type = EDeviceType.Gateway;
        rootDevice.Active = true;
        rootDevice.State = true;
        rootDevice.IsUniqTextForLoading = true;

        // Only the exact text "1" gives true; "0", "true", empty or null all give false.
        rootDevice.IsDhcp = config.IsDhcp == "1";
        rootDevice.IpPoo = config.Ip;
        rootDevice.Mask = config.Mask;
        rootDevice.Gate = config.Gate;
        rootDevice.CheckConnectRs1 = config.CheckConnectRs1 == "1";
        rootDevice.CheckConnectRs2 = config.CheckConnectRs2 == "1";
        rootDevice.CheckPower = config.CheckPower == "1";
        rootDevice.NetMode = EPooNetModeConverter.GetStateEnum(config.NetMode);
        // Convert.ToInt32 on a string turns null into 0, turns "30" into 30, and throws on
        // non-numeric text.
        rootDevice.TimeoutReserveLine = Convert.ToInt32(config.TimeoutReserveLine);
        rootDevice.TimeoutMainLine = Convert.ToInt32(config.TimeoutMainLine);

        config.Clients.ForEach(item =>
        {
            // Each client points back to the gateway through Poo and is also added to its
            // PooClients, so both sides of the relation are set.
            var c = new PooClient
            {
                IpClient = item.IpClient,
                PortClient = Convert.ToInt32(item.PortClient),
                TimeoutMessage = Convert.ToInt32(item.TimeoutMessage),
                TimeoutAnswer = Convert.ToInt32(item.TimeoutAnswer),
                Poo = rootDevice
            };
            rootDevice.PooClients.Add(c);
        });
        
        // Adding to Devices is what makes Save persist the device; each call adds one more device.
        Devices.Add(rootDevice);
        return rootDevice;
    }

    public override void Save()
    {
        // Devices are added first, then logical elements, and Manager.Save then commits both.
        Manager.AddNewDevices(Devices);
        Manager.AddLogicalElements(LogicalElements, true);
        Manager.Save();
    }

    public override void Build(RootConfig config, Device rootDevice)
    {
        // A config that is not a PooConfig throws InvalidCastException here.
        GetComparePoo((PooConfig)config);
    }
}
