/*
 * Builds the node lists offered when adding a device or a zone exit type. GetAddDeviceList gets
 * the candidate device types from GetDeviceTypes, which picks one of two precomputed lists or
 * walks the parent's subtree depending on the parent. It then wraps each type in a node and
 * appends one group node per distinct group. The two static lists are computed once from
 * DeviceInfoHelper.DeviceInfos when the class is initialised and are shared by every call.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallaRen.Vesta.Configurator.Services
{
    internal static class ListConverterToKey
    {
        /// <summary>
        /// Types flagged as root devices: offered when there is no parent, and the fallback for
        /// parents that can take nothing more.
        /// </summary>
        private static readonly List<EDeviceType> EmptyAddDeviceList = DeviceInfoHelper.DeviceInfos.Where(item => item.Value.IsRootDevice).Select(item => item.Key).ToList();
        // A panel takes the root types, every type that sits directly under a panel, and the multi-input modules (made up of
        // their channels: the import and the device search put them under the panel).
        private static readonly List<EDeviceType> PanelAddDeviceList = EmptyAddDeviceList.Concat(DeviceInfoHelper.DeviceInfos
            .Where(item => item.Value.IsChildrenPanel || DeviceHelper.GetMultiModulesList(item.Key).Any(part => part.IsMultiInputModule())).Select(item => item.Key)).ToList();
        public static IEnumerable<DeviceTypeNode> GetAddDeviceList(Device? parent)
        {
            var deviceList = new List<DeviceTypeNode>();
            var deviceTypes = GetDeviceTypes(parent).ToList();
            // Each type node carries the mask from its DeviceInfos entry; type nodes are added
            // before group nodes, so groups always come last.
            deviceTypes.ForEach(item => deviceList.Add(new DeviceTypeNode(item, DeviceInfoHelper.DeviceInfos[item].Mask)));  

            // One group node per distinct group, so three types sharing a group give a single
            // group node.
            deviceTypes.Select(item => DeviceTypeNode.GetGroup(item)).Distinct().ForEach(item => deviceList.Add(new DeviceTypeNode(item)));
            return deviceList;
        }

        public static IEnumerable<ZoneExitTypeNode> GetAddZoneExitTypesList()
        {
            var typeList = new List<ZoneExitTypeNode>();
            // Distinct drops enum members that share a numeric value, which Enum.GetValues would
            // otherwise return more than once.
            var zoneExitTypes = Enum.GetValues(typeof(EZoneExitType)).Cast<EZoneExitType>().Distinct().ToList();
            zoneExitTypes.ForEach(item => typeList.Add(new ZoneExitTypeNode(item)));

            zoneExitTypes.Select(item => ZoneExitTypeNode.GetGroup(item)).Distinct().ForEach(item => typeList.Add(new ZoneExitTypeNode(item)));
            return typeList;
        }

        private static IEnumerable<EDeviceType> GetDeviceTypes(Device? parent)
        {
            if (parent == null)
                return EmptyAddDeviceList;

            // Detector and aspiration parents offer only types already present in their own
            // subtree; any other mode falls back to the root list.
            switch (parent.DeviceType.Mode)
            {
                case EDeviceMode.Panel:
                    return GetPanelDeviceList(PanelAddDeviceList, parent as Panel);
                case EDeviceMode.Detector:
                case EDeviceMode.Aspiration:
                    return GetDeviceList(parent);
                default:
                    return EmptyAddDeviceList;
            }
        }

        private static IEnumerable<EDeviceType> GetPanelDeviceList(List<EDeviceType> deviceList, Panel? parent)
        {
            List<Device> panelDevices = parent.ChildrenDevices.Where(item => item.Address > 0).ToList();
            // Below 128 root devices in the whole setting, the panel's own capacity decides: only
            // active children with a positive address count, so with MaxChildrenDevice of 10 and
            // 10 such children, only root types are offered.
            if (parent.Setting.Devices.Count(item => item.DeviceType.IsRootDevice) < 128)
            {
                if (panelDevices.Count(item => item.Active) < parent.DeviceType.MaxChildrenDevice)
                {
                    return deviceList;
                }
                else
                {
                    return EmptyAddDeviceList;
                }
            }

            // At 128 or more root devices, the list is copied before the parent's own type is
            // removed (first occurrence only), so the shared static list stays unchanged.
            var result = new List<EDeviceType>(deviceList);
            result.Remove(parent.Type);    
            return result;
        }

        private static IEnumerable<EDeviceType> GetDeviceList(Device? parent)
        {
            // Yields the parent itself and then all its descendants through Expand, so the
            // parent's type is always included and repeated types are not merged.
            return EnumerableEx.Return(parent).Expand(item => item.Children).Select(item => item.Type);
        }
    }
}
