/*
 * Flattens a ray into a JSON-serializable fire zone report holding its name, its address, its
 * algorithm both as the enum and as text, and DeviceReport lists. The lists cover all child
 * devices of the ray's logical element plus the devices it lists as fire, attention and defect
 * devices.
 */
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Newtonsoft.Json;

namespace TallaRen.Vesta.Configurator.Models
{
    [JsonObject]
    internal sealed class FireZone
    {
        public FireZone(Vesta.DB.Entities.Ray ray)

        {
            Name = ray.Name;
            Address = ray.AddressString;
            Algorithm = ray.Algorithm;
            // AlgoLetter is only the enum member's ToString name, stored next to the enum value.
            AlgoLetter = Algorithm.ToString();
            Devices = ray.LogicalElement.Children.Select(it => new DeviceReport(it)).ToList();
            // Each status list becomes a new empty list when the ray's source list has no items,
            // so all three report lists are non-null after construction.
            FireDevices = ray.FireDevicesList.Count != 0
                ? ray.FireDevicesList.Select(it => new DeviceReport(it as Device)).ToList()
                : new();
            AttentionDevices = ray.AttentionDevicesList.Count != 0
                ? ray.AttentionDevicesList.Select(it => new DeviceReport(it as Device)).ToList() : new();
            DefectDevices = ray.DefectDevicesList.Count != 0
                ? ray.DefectDevicesList.Select(it => new DeviceReport(it as Device)).ToList() : new();
        }

        public string Name { get; set; }
        public string Address { get; set; }
        public EAlgorithm Algorithm { get; set; }
        public string AlgoLetter { get; set; }
        public List<DeviceReport> Devices { get; set; }
        public List<DeviceReport> FireDevices { get; set; }
        public List<DeviceReport> AttentionDevices { get; set; }
        public List<DeviceReport> DefectDevices { get; set; }
    }
}
