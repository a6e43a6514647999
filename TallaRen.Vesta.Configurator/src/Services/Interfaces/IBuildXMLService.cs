/*
 * Builds device configuration as XML documents for panels, keyboards, Modbus and Poo devices, each
 * from a device and a path. The panel and keyboard builders also return a config model alongside
 * the XmlDocument. CreateConfigs takes a whole device list for one COM port and pairs each write
 * element with an error string.
 */
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using System.Collections.Generic;
using System.Xml;

namespace TallaRen.Vesta.Configurator.Services.Interfaces
{
    public interface IBuildXMLService
    {
        public (XmlDocument xmlDocument, PanelConfig panelConfig) CreatePanelConfig(Panel panel, string path);

        public (XmlDocument XmlDocument, KeyboardConfig keyboardConfig) CreateKeyboardConfig(Device keyboard, string path);

        /// <summary>
        /// shouldSetRS defaults to false, so callers may leave it out.
        /// </summary>
        public XmlDocument CreateModbusConfig(Device modbus, string path, bool shouldSetRS = false);

        public XmlDocument CreatePooConfig(Device poo, string path);

        public List<(WriteElement write, string error)> CreateConfigs(List<Device> devices, string comPort, bool isFastWrite);

        public string GetWriteFileName(string serial, string path);
    }
}
