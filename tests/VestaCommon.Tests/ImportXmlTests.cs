using System.Xml.Linq;
using TallaRen.Vesta.Common.BuilderXML;
using TallaRen.Vesta.Common.Enums;
using Xunit;

namespace VestaCommon.Tests;

public class ImportXmlTests
{
    [Fact]
    public void Panel_configuration_is_read_back_from_its_xml()
    {
        // auxData: 1024 hex bytes; the last two hold the data version 1.2.3.4.
        var aux = Enumerable.Repeat("00", 1024).ToArray();
        aux[1022] = "12";
        aux[1023] = "34";
        var xml = new XElement("config",
            new XAttribute("type", "FP"), new XAttribute("format", "3"), new XAttribute("serial", "15100001"),
            new XElement("auxData", string.Join(" ", aux)),
            // A Display_RGB serial ending in 4 is the DisplayScript5 model.
            new XElement("device", new XAttribute("id", "1"), new XAttribute("type", "aso"), new XAttribute("serial", "15500004")));

        var text = xml.ToString();
        var element = XElement.Parse(text);
        Assert.Equal(EDeviceMode.Panel, ImportXML.GetTypeConfig(element));

        var (config, version) = ImportXML.GetPanelConfig(element);

        Assert.Equal("3", config!.Format);
        Assert.Equal("15100001", config.Serial);
        Assert.Equal("1234", version);
        var device = Assert.Single(config.Devices);
        Assert.Equal(EDeviceType.DisplayScript5, device.DeviceType);
        Assert.Equal("15500004", device.Serial);
    }

    [Fact]
    public void Keyboard_start_stop_led_flag_is_read_from_its_own_attribute()
    {
        var xml = new XElement("PanelConfig",
            new XAttribute("type", "DCF"), new XAttribute("format", "3"), new XAttribute("serial", "10200005"),
            new XAttribute("ledStartIsLocal", "1"), new XAttribute("ledStartStopIsLocal", "0"));

        var (config, _) = ImportXML.GetKeyboardConfig(xml);

        Assert.Equal("1", config!.LedStartIsLocal);
        Assert.Equal("0", config.LedStartStopIsLocal);
    }
}
