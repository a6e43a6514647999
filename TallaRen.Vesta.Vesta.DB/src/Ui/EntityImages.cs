/*
 * Gives the entity types the icon their tree and list rows show, through ISvgImage, plus the flags
 * and filter the element pickers use. Icons are not stored: each is computed on read and kept out
 * of the database mapping, and some out of JSON as well.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Avalonia.Media;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.UI.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Icons = TallaRen.Vesta.Common.UI.Icons.Element;

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices
{
    public partial class Device : ISvgImage
    {
        /// <summary>
        /// Cases are tried in order, so a panel, a Modbus device or an exit device keeps its own
        /// icon even with a keyboard; any other device with a keyboard shows the keyboard icon.
        /// </summary>
        [NotMapped] public IImage Svg => this switch
        {
            Panel => Icons.Panel,
            Modbus => Icons.IC,
            ExitDevice => Icons.Exit,
            _ when Keyboard != null => Icons.Keyboard,
            _ => Icons.Module
        };
    }
}

namespace TallaRen.Vesta.Vesta.DB.Entities
{
    public partial class LogicalElement : ISvgImage, TallaRen.Vesta.Common.Interfaces.ITreeNodeFilter
    {
        /// <summary>
        /// A row for a device shows that device's icon; otherwise a row with a ray shows the zone
        /// icon and any other row the group icon.
        /// </summary>
        [NotMapped] public IImage Svg => Device?.Svg ?? (Ray != null ? Icons.Zone : Icons.Group);

        /// <summary>Devices and zones are what the filtered pickers choose; a node standing for neither is only a parent.</summary>
        [NotMapped] [JsonIgnore] public bool IsFinalTarget => Device != null || IsZone;
    }

    public partial class AccessKey : ISvgImage { [NotMapped] public IImage Svg => Icons.AccessKey; }
    public partial class Script : ISvgImage { [NotMapped] public IImage Svg => Icons.Group; }
    public partial class Keyboard : ISvgImage { [NotMapped] [JsonIgnore] public IImage Svg => Icons.Keyboard; }
    public partial class Key : ISvgImage { [NotMapped] [JsonIgnore] public IImage Svg => Icons.Button; }
    public partial class Led : ISvgImage { [NotMapped] [JsonIgnore] public IImage Svg => Icons.Led; }
    public partial class PublicLed : ISvgImage { [NotMapped] [JsonIgnore] public IImage Svg => Icons.Led; }
    public partial class Section : ISvgImage { [NotMapped] [JsonIgnore] public IImage Svg => Icons.Zone; }
}

namespace TallaRen.Vesta.Vesta.DB.Entities.Base
{
    public abstract partial class ScriptElement
    {
        /// <summary>Tree filter of the element picker: device kinds show device rows, zone kinds zone rows.</summary>
        public bool NodeFilter(TreeListNode node) => node.Content is LogicalElement element && (
            ConditionElement.Is("Device", "DeviceState") ? element.Device != null
            : ConditionElement.Is("Zone", "ClosedZone", "ClosingZone", "Ray", "Group", "OnOff") ? element.IsZone
            : true);
    }
}
