/*
 * Provides base drag-and-drop behaviour for zones that accepts every drop and does nothing by
 * default. It also has a shared check that stops devices from being dropped onto a panel when that
 * would bind too many zones.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Zenlavo.AvaloniaUI.Controls;

namespace TallaRen.Vesta.Configurator.Services
{
    internal abstract class ZoneDragAndDropService : IZoneDragAndDropService
    {
        public virtual void OnDropElements(List<Entity> dragElements, LogicalElement element) { }

        /// <summary>
        /// By default every entity may be dropped, so subclasses must override this to restrict
        /// drops.
        /// </summary>
        public virtual bool IsElementDrop(Entity entity, LogicalElement logicalElement) => true;

        public virtual void UpdateDragInfo(DragInfos dragInfo, object target) { }

        protected static bool CheckAddedDevices(Device rootDevice, IEnumerable<Device> dragElements)
        {
            // A root that is not a Panel skips the check. All() returns true for an empty drag
            // list, so nothing is shown. The message box appears once, on the first device that
            // fails.
            if (rootDevice is not Panel panel || dragElements.All(dragElementDevice => CanAddDeviceIntoPanelZone(dragElementDevice, panel)))
                return true;

            MxMessageBox.Show(null, ResManager.QuantityOfBoundZonesError, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Counts each logical element whose parent's ray is on the panel and each whose
        /// grandparent's group is on the panel, adds the device's exit rays, and requires a total
        /// below 4. For example, 2 + 1 + 0 = 3 passes and 2 + 1 + 1 = 4 fails. Elements sharing a
        /// ray are each counted.
        /// </summary>
        private static bool CanAddDeviceIntoPanelZone(Device device, Panel panel)
            => device.LogicalElements.Select(logicalElement => logicalElement.Parent?.Ray)
                     .Where(ray => ray != null)
                     .Count(deviceRay =>  panel.Rays.Contains(deviceRay)) +
               device.LogicalElements.Select(logicalElement => logicalElement.Parent?.Parent?.Group)
                     .Where(group => group != null)
                     .Count(deviceGroup => panel.Groups.Contains(deviceGroup)) +
               device.ExitsRays.Count < 4;
    }
}
