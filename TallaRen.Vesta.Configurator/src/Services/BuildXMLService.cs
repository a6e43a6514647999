/*
 * Generates device configuration XML files and collects the data needed to write them to hardware.
 * CreateConfigs sets today's date on panels and keyboards, then builds each device in its own
 * task. By device mode it dispatches to one of the Create*Config methods, which build an XML
 * document through ExportXML and save it under the name from GetWriteFileName. Each result becomes
 * a WriteElement with command-line arguments for the port and file. Panel and keyboard builds also
 * report settings their format does not support, and that text is returned alongside the element.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Newtonsoft.Json;
using TallaRen.Vesta.Configurator.BuilderXML;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;

namespace TallaRen.Vesta.Configurator.Services;

public sealed class BuildXMLService:IBuildXMLService
{
    private IRepositoryManager _manager;
    public BuildXMLService(IRepositoryManager manager)
    {
        _manager = manager;
    }
        /// <summary>
        /// Only top-level, enabled devices whose serial number parses as an int are passed to the
        /// builder, so "00123" is kept and "A12" is skipped. The saved file is overwritten on each
        /// call, and the returned PanelConfig is what callers check for unsupported settings.
        /// </summary>
        public (XmlDocument, PanelConfig) CreatePanelConfig(Panel panel, string path)
        {
            var devices = _manager.AllDevices.Where(item => item.Parent is null 
                                        && item.State
                                        && int.TryParse(item.SerialNumber, out var _)).ToList();
            
            var globalTactics = _manager.GlobalTactics;
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", App.DefaultEncoding.WebName, null!));
            var builder = ExportXML.AddPanelConfig(doc, panel, panel.Format, devices, globalTactics, _manager);
            doc.AppendChild(builder.Item1);
            doc.Save(GetWriteFileName(panel.SerialNumber, path));
            return (doc, builder.Item2);
        }
        
        /// <summary>
        /// Uses the same device filter as CreatePanelConfig, but the builder receives the device's
        /// Keyboard part and that part's format rather than the device itself.
        /// </summary>
        public (XmlDocument, KeyboardConfig) CreateKeyboardConfig(Device keyboard, string path)
        {
            var devices = _manager.AllDevices.Where(item => item.Parent is null 
                                        && item.State
                                        && int.TryParse(item.SerialNumber, out var _)).ToList();
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", App.DefaultEncoding.WebName, null!));
            var builder = ExportXML.AddKeyboardConfig(doc, keyboard.Keyboard, keyboard.Keyboard.Format, devices, _manager);
            doc.AppendChild(builder.Item1);
            doc.Save(GetWriteFileName(keyboard.SerialNumber, path));
            return (doc, builder.Item2);
        }

        /// <summary>
        /// The shoudSetRS flag is passed straight to the builder; CreateConfigs never sets it, so
        /// there it is always false.
        /// </summary>
        public XmlDocument CreateModbusConfig(Device modbus, string path, bool shoudSetRS = false)
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", App.DefaultEncoding.WebName, null!));
            var element = ExportXML.AddModbusConfig(doc, modbus, shoudSetRS);
            doc.AppendChild(element);
            doc.Save(GetWriteFileName(modbus.SerialNumber, path));
            return doc;
        }

        public XmlDocument CreatePooConfig(Device poo, string path)
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", App.DefaultEncoding.WebName, null!));
            var element = ExportXML.AddPooConfig(doc, poo);
            doc.AppendChild(element);
            doc.Save(GetWriteFileName(poo.SerialNumber, path));
            return doc;
        }
        
        /// <summary>
        /// Returns one entry per device whose build finished, paired with its unsupported-settings
        /// text or an empty string. A device whose build throws is logged and left out, so the list
        /// can be shorter than the input and its order is not the input order.
        /// </summary>
        public List<(WriteElement write, string error)> CreateConfigs(List<Device> devices, string comPort,
            bool isFastWrite)
        {
            var tasks = new List<Task>();
            var writeElements = new ConcurrentBag<(WriteElement item, string errorText)>();
            // Dates are assigned on the calling thread before any task starts, so every device in
            // one call gets the same date.
            devices.ForEach(item =>
            {
                if (item is Panel panel) panel.DataVersion = DateTime.Now.Date;
                if (item.Keyboard != null) item.Keyboard.DataVersion = DateTime.Now.Date;
            });
            devices.ForEach(item => tasks.Add(Task.Run(() =>
            {
                try
                {
                    var errorText = string.Empty;
                    var doc = new XmlDocument();
                    switch (item.DeviceType.Mode)
                    {
                        case EDeviceMode.Panel:
                            if (item is Panel pan)
                            {
                                var (xmlDocument, panelConfig) = 
                                    CreatePanelConfig(pan, AppDomain.CurrentDomain.BaseDirectory);
                                // Unsupported settings are numbered from 1 in the message, so two
                                // entries become "1. x" and "2. y" on separate lines.
                                var nosuppSett = panelConfig.GetIncorrectFormat(pan.Format);
                                if (nosuppSett.Count != 0) errorText = string.Format(ResManager.PanelNoSupportedSettings, item.TextForLoading, Environment.NewLine, string.Join(Environment.NewLine, nosuppSett.Select((it, num) => $"{num+1}. {it}")), Environment.NewLine + Environment.NewLine);
                                doc = xmlDocument;
                                // Each build case jumps into the shared block below, carrying its
                                // own doc and errorText into the WriteElement.
                                goto case EDeviceMode.StrazhPro;
                            }
                            // A device whose mode is Panel but which is not a Panel object gets no
                            // element and no error text.
                            break;
                        case EDeviceMode.Keyboard:
                            var (doc_, keyconf) = CreateKeyboardConfig(item, AppDomain.CurrentDomain.BaseDirectory);
                            var nosuppKeySett = keyconf.GetIncorrectFormat(item.Keyboard.Format);
                            if (nosuppKeySett.Count != 0) errorText = string.Format(ResManager.KeyboardNoSupportedSettings, item.TextForLoading, Environment.NewLine, string.Join(Environment.NewLine, nosuppKeySett.Select((it, num) => $"{num + 1}. {it}")), Environment.NewLine + Environment.NewLine);
                            doc = doc_;
                            goto case EDeviceMode.StrazhPro;
                        case EDeviceMode.Modbus:
                            doc = CreateModbusConfig(item, AppDomain.CurrentDomain.BaseDirectory);
                            goto case EDeviceMode.StrazhPro;
                        case EDeviceMode.POO:
                            doc = CreatePooConfig(item, AppDomain.CurrentDomain.BaseDirectory);
                            goto case EDeviceMode.StrazhPro;
                        // For these modes no document is built here, so NewConfig comes from the
                        // empty XmlDocument created above, while FilePath still points at this
                        // serial's file.
                        case EDeviceMode.StrazhPro:
                        case EDeviceMode.Ring:
                        case EDeviceMode.NoIndicator:
                        case EDeviceMode.Data:
                        case EDeviceMode.Media:
                        case EDeviceMode.Timers:
                        case EDeviceMode.Additional:
                            var filePath = GetWriteFileName(item.SerialNumber, AppDomain.CurrentDomain.BaseDirectory);
                            // With comPort "COM3", fast write on and file "cfg/SaveDoc12.xml",
                            // Arguments becomes /COM3 /V2 /F "cfg/SaveDoc12.xml"; with fast write
                            // off, the " /V2" part is omitted.
                            writeElements.Add((new WriteElement
                            {
                                Name = GetProgressName(item),
                                Arguments = $"/{comPort}{(isFastWrite ? " /V2" : string.Empty)} /F \"{filePath}\"",
                                RootDevice = item,
                                NewConfig = doc.InnerXml,
                                FilePath = filePath
                            }, errorText));
                            break;
                        default: throw new ArgumentOutOfRangeException(); 
                    }
                }
                catch (Exception ex)
                {
                    App.Logger.Error(ex);
                }
            })));
            Task.WaitAll(tasks.ToArray());
            // The return is held back five more seconds after every task has finished.
            Thread.Sleep(5000);
            return writeElements.ToList();
        }
        

        /// <summary>
        /// Serial "1234" with path "cfg" gives "cfg/SaveDoc1234.xml", using the platform separator;
        /// two devices with the same serial share one file.
        /// </summary>
        public string GetWriteFileName(string serial, string path) { return Path.Combine(path, "SaveDoc" + serial + ".xml"); }

        /// <summary>
        /// The loading text is preferred as the progress label, and Name is used only when that
        /// text is null or empty.
        /// </summary>
        internal static string GetProgressName(Device device)
        {
            if (string.IsNullOrEmpty(device.TextForLoading))
                return device.Name;
            return device.TextForLoading;
        }
}
