/*
 * Holds clipboard state for copying, cutting and pasting devices, and performs the paste by making
 * deep copies of the held devices under a target device and registering them through the
 * repository manager. OnCopyDevice and OnCutDevice fill CopyDevices, and a cut also flags each
 * device with IsCut. OnPasteDevice then uses a working set built from the devices passed to it. It
 * handles groups in a fixed order: root devices that bring children, fire signalling installations
 * with their children, multi-input modules and power supplies with their containers, then whatever
 * remains. Each copy gets a free address, and devices placed under an installation get a free
 * serial number; after a cut the originals are removed and the clipboard is emptied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.Services
{
    internal sealed class CopyPasteDeviceService : ICopyPasteDeviceService
    {
        #region Properties

        public Device CopyDevice { get; set; }

        /// <summary>
        /// Devices held by the last copy or cut. After a cut paste these are removed from the
        /// repository, and PasteFakeDevices adds the containers it copies, so they are removed too.
        /// </summary>
        public HashSet<Device> CopyDevices { get; } = [];

        /// <summary>
        /// True when the held devices came from a cut. It decides whether pasted copies keep their
        /// serial numbers and whether the originals are deleted after pasting.
        /// </summary>
        public bool IsCut { get; set; }

        /// <summary>
        /// Working set for one paste. Items leave it as each group is handled, so the final loop in
        /// OnPasteDevice only sees what no earlier group took.
        /// </summary>
        private HashSet<Device> OnPasteCopyDevices { get; set; } = [];

        /// <summary>
        /// Copies made by the latest paste. CalcAddress also reads it, so devices pasted together
        /// get distinct addresses.
        /// </summary>
        public ObservableCollection<Device> Devices { get; set; } = [];

        #endregion

        #region Methods

        public void OnCopyDevice(IEnumerable<Device> devices)
        {
            // Resets the IsCut flags of whatever was held before, so an earlier cut is abandoned
            // rather than carried over.
            ClearCut();
            CopyDevices.Clear();
            devices.ForEach(i => CopyDevices.Add(i));
            IsCut = false;
        }

        public void OnCutDevice(IEnumerable<Device> devices)
        {
            ClearCut();
            CopyDevices.Clear();
            devices.ForEach(i =>
            {
                CopyDevices.Add(i);
                i.IsCut = true;
            });
            IsCut = true;
        }

        /// <summary>
        /// Clears only the flags on the held devices and the set itself; the IsCut property keeps
        /// its value.
        /// </summary>
        public void OnCancelCopying()
        {
            ClearCut();
            CopyDevices.Clear();
        }

        public void OnPasteDevice(Device selectedDevice, IEnumerable<Device> devices, IRepositoryManager manager)
        {
            // Copies the input into its own set, so removing handled items never touches the
            // caller's collection.
            OnPasteCopyDevices = new HashSet<Device>(devices);
            Devices = [];

            // Except when pasting onto a fire signalling installation, a detector child brings its
            // parent along so the parent is pasted as a whole; the set ignores parents already
            // present.
            if (selectedDevice.Type != EDeviceType.FireSignalingInstallation)
            {
                OnPasteCopyDevices.Where(item => DeviceTypeHelper.IsVestaDetectorChild(item.Type)).Select(item => item.Parent).ToList().
                    ForEach(item => OnPasteCopyDevices.Add(item));
            }

            // A root device is handled here only if at least one of its children is also being
            // pasted.
            var fakeRootDevices = OnPasteCopyDevices.Where(item =>
                item.DeviceType.IsRootDevice && item.Children.Any(c => OnPasteCopyDevices.Contains(c))).ToList();

            if (fakeRootDevices.Any())
            {
                fakeRootDevices.ForEach(item =>
                {
                    var device = CreateAndCopyDevice(selectedDevice, item, manager);

                    // A copy keeps its serial only on a cut, because the original is deleted
                    // afterwards; State then follows from whether a serial remains.
                    device.SerialNumber = IsCut ? device.SerialNumber : null;
                    device.State = !string.IsNullOrEmpty(device.SerialNumber);

                    Devices.Add(device);

                    manager.AddNewDevices([device]);
                    var children = OnPasteCopyDevices.Where(it => it.ParentPanel == item).ToList();

                    // Children whose panel is this root are pasted by a recursive call, with the
                    // new copy as the target.
                    OnPasteDevice(device, children, manager);

                    children.ForEach(c => OnPasteCopyDevices.Remove(c));
                    OnPasteCopyDevices.Remove(item);
                });
            }

            var badVestaRootDevice = OnPasteCopyDevices.Where(item => item.Type == EDeviceType.FireSignalingInstallation).ToList();

            if (badVestaRootDevice.Any())
            {
                badVestaRootDevice.ForEach(item =>
                {
                    var device = CreateAndCopyDevice(selectedDevice, item, manager);

                    device.SerialNumber = IsCut ? device.SerialNumber : null;
                    device.State = !string.IsNullOrEmpty(device.SerialNumber);
                    // The installation is attached to the target's panel, or to the target itself
                    // when it has none; the cast yields null when the target is not a Panel.
                    device.Parent = selectedDevice.ParentPanel ?? selectedDevice;
                    device.ParentId = device.Parent.Id;
                    device.ParentPanel = selectedDevice.ParentPanel ?? selectedDevice as Panel;
                    device.ParentPanelId = device.ParentPanel.Id;

                    Devices.Add(device);

                    manager.AddNewDevices([device]);
                    var children = item.Children
                        .Where(c => OnPasteCopyDevices.Contains(c)).ToList();

                    if (children.Any())
                    {
                        children.ForEach(c =>
                        {
                            var childDevice = CreateAndCopyDevice(device, c, manager);

                            // Because the new copy is an installation, GetFreeSerial numbers the
                            // child among the copy's own children.
                            childDevice.SerialNumber = GetFreeSerial(device);
                            childDevice.Parent = device.Type == EDeviceType.FireSignalingInstallation ? device : device.Parent;
                            childDevice.ParentId = childDevice.Parent.Id;
                            childDevice.ParentPanel = device.ParentPanel ?? device as Panel;
                            childDevice.ParentPanelId = childDevice.ParentPanel.Id;
                            // A child stays active only if both it and its new parent are.
                            childDevice.State = childDevice.Parent.State && childDevice.State;

                            manager.AddNewDevices([childDevice]);

                            Devices.Add(childDevice);
                            OnPasteCopyDevices.Remove(c);
                        });
                    }

                    OnPasteCopyDevices.Remove(item);
                });
            }

            // Both helpers take their items out of the working set, so the final loop does not
            // copy them again.
            PasteMultiInputModule(selectedDevice, manager);

            PastePowerSupply(selectedDevice, manager);

            if (OnPasteCopyDevices.Any())
            {
                OnPasteCopyDevices.ForEach(item =>
                {
                    var device = CreateAndCopyDevice(selectedDevice, item, manager);

                    if (item.DeviceType.IsRootDevice)
                    {
                        device.SerialNumber = IsCut ? device.SerialNumber : null;
                        device.State = !string.IsNullOrEmpty(device.SerialNumber);

                        Devices.Add(device);
                    }
                    else if (DeviceTypeHelper.IsVestaDetectorChild(item.Type))
                    {
                        // Detector children take a free serial and hang off the target when it is
                        // an installation, otherwise off the target's parent.
                        device.SerialNumber = GetFreeSerial(selectedDevice);
                        device.Parent = selectedDevice.Type == EDeviceType.FireSignalingInstallation ? selectedDevice : selectedDevice.Parent;
                        device.ParentId = device.Parent.Id;
                        device.ParentPanel = selectedDevice.ParentPanel ?? selectedDevice as Panel;
                        device.ParentPanelId = device.ParentPanel.Id;
                        device.State = device.Parent.State && device.State;

                        Devices.Add(device);
                    }
                    else
                    {
                        device.SerialNumber = IsCut ? device.SerialNumber : null;
                        device.State = !string.IsNullOrEmpty(device.SerialNumber);
                        device.Parent = selectedDevice.ParentPanel ?? selectedDevice;
                        device.ParentId = device.Parent.Id;
                        device.ParentPanel = selectedDevice.ParentPanel ?? selectedDevice as Panel;
                        device.ParentPanelId = device.ParentPanel.Id;

                        Devices.Add(device);
                    }

                    manager.AddNewDevices([device]);

                    // Joins panel address and device address with a dot, so panel 2 and address 5
                    // give "2.5"; without a panel it is just the address.
                    device.AddressString = device.ParentPanel != null
                        ? $"{device.ParentPanel.Address}.{device.Address}"
                        : device.Address.ToString();
                });
            }

            if (IsCut)
            {
                // Originals are removed only after every copy exists.
                manager.RemoveDevices(CopyDevices.ToList());
                CopyDevices.Clear();
            }
        }

        /// <summary>
        /// The address is computed from the original and the target before the deep copy, then
        /// written onto the copy.
        /// </summary>
        private Device CreateAndCopyDevice(Device selectedDevice, Device copyDevice, IRepositoryManager manager)
        {
            var address = CalcAddress(copyDevice, selectedDevice, manager);

            var device = copyDevice.CreateDeepCopy();

            device.Address = address;

            return device;
        }

        private int CalcAddress(Device device, Device selectedDevice, IRepositoryManager manager)
        {
            if (device.DeviceType.IsRootDevice)
            {
                // Root devices share one address space, 1 to 128, across the whole repository;
                // each occupied address fills slot address minus one.
                var rootDevices = new Device[128];

                manager.AllDevices.Where(item => item is { Address: not null, DeviceType.IsRootDevice: true }).ForEach(item =>
                {
                    if (item.Address <= 128)
                    {
                        rootDevices[item.Address!.Value - 1] = item;
                    }
                });

                // The first empty slot plus one is the lowest free address: occupied 1, 2 and 4
                // give 3. When all 128 are taken, IndexOf returns -1 and the result is 0.
                return Array.IndexOf(rootDevices, null) + 1;
            }

            var currentDevices = new Device[255];
            // Other devices are numbered within a bus: the target itself if it is a bus, otherwise
            // its panel, or the target when it has no panel.
            var parent = selectedDevice.DeviceType.Mode == EDeviceMode.Bus
                ? selectedDevice
                : selectedDevice.ParentPanel ?? selectedDevice;

            // Every descendant of that parent that is not a bus and has an address from 1 to 255
            // marks its slot.
            parent.Children.Expand(item => item.Children).Where(item => item.DeviceType.Mode != EDeviceMode.Bus && item.Address > 0).ForEach(item =>
            {
                if (item.Address <= 255)
                {
                    currentDevices[item.Address!.Value - 1] = item;
                }
            });

            // Copies already made in this paste are counted too, so two devices pasted together do
            // not get the same address.
            Devices.Where(item => item.Address > 0).ForEach(item =>
            {
                if (item.Address <= 255)
                {
                    currentDevices[item.Address!.Value - 1] = item;
                }
            });

            // Same rule as for roots over 255 slots; 0 when every slot is taken.
            return Array.IndexOf(currentDevices, null) + 1;
        }

        private static string GetFreeSerial(Device device)
        {
            // Serials are counted among the children of the installation itself, or of the
            // device's parent otherwise; the slot count comes from that parent's
            // MaxChildrenDevice.
            var parent = device.Type == EDeviceType.FireSignalingInstallation ? device : device.Parent;
            var devices = new Device[parent.DeviceType.MaxChildrenDevice];

            // Cut children are skipped so their serials can be reused, since those originals are
            // removed after the paste. Non-numeric serials are ignored.
            parent.Children.Where(item => !item.IsCut).ForEach(item =>
            {
                if (int.TryParse(item.SerialNumber, out var number))
                {
                    devices[number - 1] = item;
                }
            });

            // Gives the lowest unused number as text: children numbered 1 and 3 give "2", and a
            // full set gives "0".
            return $"{Array.IndexOf(devices, null) + 1}";
        }

        private void CopyFakeAndChildrenDevice(Device fakeDevice, Device selectedDevice, IRepositoryManager manager)
        {
            // Copies a container under the target's panel, or under the target itself, and then
            // copies each of its children under the new container.
            var main = CreateAndCopyDevice(selectedDevice, fakeDevice, manager);
            main.Parent = selectedDevice.ParentPanel ?? selectedDevice;
            main.ParentId = main.Parent.Id;
            main.ParentPanel = selectedDevice.ParentPanel ?? selectedDevice as Panel;
            main.ParentPanelId = main.ParentPanel.Id;
            // The container gets no address, replacing the one CreateAndCopyDevice computed.
            main.Address = null;
            main.SerialNumber = IsCut ? main.SerialNumber : null;
            main.State = !string.IsNullOrEmpty(main.SerialNumber);

            manager.AddNewDevices([main]);
            Devices.Add(main);

            fakeDevice.Children.ForEach(item =>
            {
                var child = CreateAndCopyDevice(selectedDevice, item, manager);
                child.Parent = main;
                child.ParentId = main.Id;
                child.ParentPanel = main.ParentPanel;
                child.ParentPanelId = main.ParentPanelId;
                child.SerialNumber = IsCut ? child.SerialNumber : null;
                child.State = !string.IsNullOrEmpty(child.SerialNumber);
                // An inactive child loses its address, and its count of non-addressed devices is
                // kept only while it still has a serial.
                child.Address = child.Active ? child.Address : null;
                child.CountNoAddressDevice = child.State ? item.CountNoAddressDevice : 0;

                manager.AddNewDevices([child]);
                Devices.Add(child);
            });
        }

        private void PasteMultiInputModule(Device selectedDevice, IRepositoryManager manager)
        {
            // Takes modules and any item holding a module.
            var multiInputItems = OnPasteCopyDevices.Where(item => DeviceTypeHelper.IsMultiInputModule(item.Type) ||
                                                                             item.Children.Any(c => DeviceTypeHelper.IsMultiInputModule(c.Type))).ToList();

            // Each module maps to its parent, and an item holding a module is its own container;
            // Distinct keeps each container once.
            var parent = multiInputItems.Select(item => DeviceTypeHelper.IsMultiInputModule(item.Type) ? item.Parent : item).Distinct().ToList();

            if (parent.Any())
            {
                PasteFakeDevices(selectedDevice, parent, multiInputItems, manager);
            }
        }

        private void PastePowerSupply(Device selectedDevice, IRepositoryManager manager)
        {
            // PS and PS12 items act as their own container, and any other power supply maps to its
            // parent.
            var powerSupplyItems = OnPasteCopyDevices.Where(item =>
                DeviceTypeHelper.IsPowerSupply(item.Type) || item.Type is EDeviceType.PS or EDeviceType.PS12).ToList();

            var parent = powerSupplyItems.Select(item =>
                item.Type is EDeviceType.PS or EDeviceType.PS12 ? item : item.Parent).Distinct()
                .ToList();

            if (parent.Any())
            {
                PasteFakeDevices(selectedDevice, parent, powerSupplyItems, manager);
            }
        }

        private void PasteFakeDevices(Device selectedDevice, IEnumerable<Device> parents, IEnumerable<Device> children, IRepositoryManager manager)
        {
            // Copies each container with all of its children, whether or not those children were
            // selected.
            parents.ForEach(item =>
            {
                CopyFakeAndChildrenDevice(item, selectedDevice, manager);
                // Adding the original container to CopyDevices means a cut paste also removes it.
                CopyDevices.Add(item);
            });

            // Only the matched items leave the working set.
            children.ForEach(item => OnPasteCopyDevices.Remove(item));
        }

        private void ClearCut()
        {
            // Clears only the flag; the set itself is emptied by the callers.
            CopyDevices.ForEach(item => item.IsCut = false);
        }

        #endregion
    }
}
