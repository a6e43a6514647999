/*
 * Describes the panel configuration together with the small records it refers to. PanelConfig adds
 * properties tagged with format levels from 1 to 8. GetIncorrectFormat therefore reports the newer
 * ones only when they hold data and the requested format is below their level, naming them through
 * ResManager entries given in their Display attributes. XmlPanel turns a device mode into a
 * numeric type code when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.ScriptElements;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    #region Panel

    [JsonObject]
    public sealed class PanelConfig : Base.LineRootConfig
    {
        [Format(Format = 1)]
        public string Password2 { get; set; }
        [Format(Format = 1)]
        public string Password3 { get; set; }
        [Format(Format = 1)]
        public string DataVersion { get; set; }
        [Format(Format = 1)]
        public string CheckPower { get; set; }
        [Format(Format = 1)]
        public string CheckLoopDev { get; set; }
        [Format(Format = 1)]
        public string CheckLeakage { get; set; }
        /// <summary>
        /// These two properties have no FormatAttribute, so the format check ignores them whatever
        /// their value.
        /// </summary>
        public string KeepBadMsg { get; set; }
        public string KeepAttentionMsg { get; set; }
        [Format(Format = 1)]
        public string NoSound { get; set; }
        [Format(Format = 1)]
        public string Consumption { get; set; }

        /// <summary>
        /// Script is reported under its ResManager name when it is set and the format is below 5.
        /// </summary>
        [Format(Format = 5)]
        [Display(Name = nameof(ResManager.Script), ResourceType = typeof(ResManager))] 
        public string Script { get; set; }

        /// <summary>
        /// The four LED modes are all level 8, so with format 7 any non-empty one is reported.
        /// </summary>
        [Format(Format = 8)]
        [Display(Name = nameof(ResManager.LedFireMode), ResourceType = typeof(ResManager))]
        public string LedFireMode { get; set; }

        [Format(Format = 8)]
        [Display(Name = nameof(ResManager.LedAttentionMode), ResourceType = typeof(ResManager))]
        public string LedAttentionMode { get; set; }

        [Format(Format = 8)]
        [Display(Name = nameof(ResManager.LedBadMode), ResourceType = typeof(ResManager))]
        public string LedBadMode { get; set; }

        [Format(Format = 8)]
        [Display(Name = nameof(ResManager.LedNormaMode), ResourceType = typeof(ResManager))]
        public string LedNormaMode { get; set; }

        /// <summary>
        /// Points the byte-array check at AuxDate[1022] and AuxDate[1023], the last two bytes of
        /// the 1024-byte buffer.
        /// </summary>
        protected override int GetIndexPassword()
        {
            return 1022;
        }
        /// <summary>
        /// Devices and Zones hold XmlFormatElement subclasses, so each item is checked recursively.
        /// Because the lists themselves are level 1, they are never reported.
        /// </summary>
        [Format(Format = 1)]
        public List<Base.XmlDevice> Devices { get; set; } = new List<Base.XmlDevice>();

        [Format(Format = 1)]
        public List<Base.XmlZone> Zones { get; set; } = new List<Base.XmlZone>();

        /// <summary>
        /// A non-empty Links list is reported only for format 1. Its XmlLink items are not
        /// inspected.
        /// </summary>
        [Format(Format = 2)]
        [Display(Name = nameof(ResManager.BuildLink), ResourceType = typeof(ResManager))]
        public List<XmlLink> Links { get; } = new List<XmlLink>();

        /// <summary>
        /// CommonRooms is flagged when the format is below 4 and ExtDevices when it is below 5, but
        /// only if the list has items.
        /// </summary>
        [Format(Format = 4)]
        [Display(Name = nameof(ResManager.BuildCommonRoom), ResourceType = typeof(ResManager))]
        public List<XmlCommonRoom> CommonRooms { get; } = new List<XmlCommonRoom>();

        [Format(Format = 5)]
        [Display(Name = nameof(ResManager.BuildExtDevices), ResourceType = typeof(ResManager))]
        public List<XmlExtDevice> ExtDevices { get; } = new List<XmlExtDevice>();

        /// <summary>
        /// AuxDate is always allocated at 1024 bytes and has no setter, so only its two probed
        /// bytes decide whether it is reported.
        /// </summary>
        [Format(Format = 3)]
        [Display(Name = nameof(ResManager.AuxData), ResourceType = typeof(ResManager))]
        public byte[] AuxDate { get; } = new byte[1024];

        /// <summary>
        /// Flags and ScriptElements carry no FormatAttribute, so the format check skips them.
        /// </summary>
        public int[] Flags { get; } = new int[32];

        public List<Base.XmlScriptElement> ScriptElements { get; } = new List<Base.XmlScriptElement>();
    }

    public sealed class XmlPanel
    {
        /// <summary>Panel</summary>
        public const string Panel = "1";

        /// <summary>Keyboard</summary>
        public const string Keyboard = "2";

        /// <summary>Modbus</summary>
        public const string Modbus = "3";
        public const string Poo = "4";

        /// <summary>
        /// A null id yields an empty Id string, and an unmapped mode throws
        /// ArgumentOutOfRangeException. For example, EDeviceMode.IC gives Type "3".
        /// </summary>
        public XmlPanel(int? id, string serial, Enums.EDeviceMode mode, string textForLoading)
        {
            Id = id.ToString();
            Serial = serial;
            Type = mode switch
            {
                Enums.EDeviceMode.Panel => Panel,
                Enums.EDeviceMode.Keyboard => Keyboard,
                Enums.EDeviceMode.IC => Modbus,
                Enums.EDeviceMode.Poo => Poo,
                _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null)
            };
            TextForLoading = textForLoading;
        }
        internal XmlPanel() { }

        /// <summary>
        /// The setters are internal, so outside the assembly only ShowMsg can change after
        /// construction.
        /// </summary>
        public string Id { get; internal set; }
        public string Serial { get; internal set; }
        public string Type { get; internal set; }
        public string ShowMsg { get; set; }
        public string TextForLoading { get; internal set; }
    }

    #endregion

    #region Pult

    public sealed class XmlButton
    {
        public string Code { get; set; }
        public List<string> Enable { get; set; }
        public string Action { get; set; }
        public string[] Elements { get; set; }
    }

    public sealed class XmlLed
    {
        public int Id { get; set; }
        public string Sound { get; set; }
        public string Mode { get; set; }
        public string[] Elements { get; set; }
    }

    public sealed class XmlKey
    {
        public int Id { get; set; }
        public Enums.EKeyType Type { get; set; }
        public string Access { get; set; }
        public string Action { get; set; }
        public string[] Elements { get; set; }
        public int AuxDateValue { get; set; }
    }

    #endregion

    public sealed class XmlLink
    {
        public string ExtZone { get; set; }
        public string LocalZone { get; set; }
    }

    public sealed class XmlCommonRoom
    {
        public int FlagNum { get; set; }
        public int LocalZone { get; set; }
    }

    public sealed class Tag
    {
        public string Type { get; set; }
        public string Panel { get; set; }
        public string Address { get; set; }
    }

    public sealed class XmlSection
    {
        public string Id { get; set; }
        public string Zone { get; set; }
        public List<string> FireZone { get; set; }
        public List<string> LeakageDevice { get; set; }
        public List<string> DoorDevice { get; set; }
        public List<string> DoneOkDevice { get; set; }
        public string LeakageSound { get; set; }
    }

    public sealed class XmlPublicLed
    {
        public Enums.ELedType Type { get; set; }  
        public string Use { get; set; }
        public string Sound { get; set; }
        public string Device { get; set; }
    }

    public sealed class XmlExtDevice
    {
        public string Device { get; set; }
        public string Signal { get; set; }
        /// <summary>
        /// Zones starts empty and has an internal setter, so outside code can only change the
        /// existing list.
        /// </summary>
        public List<int> Zones { get; internal set; } = new List<int>();
    }
}
