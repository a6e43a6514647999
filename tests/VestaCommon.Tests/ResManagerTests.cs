using System.Globalization;
using System.Xml.Linq;
using TallaRen.Vesta.Common;
using Xunit;

namespace VestaCommon.Tests;

public class ResManagerTests
{
    [Fact]
    public void Text_comes_from_the_embedded_neutral_resource()
    {
        // The programs run with the ru-RU UI culture; the lookup falls back to the neutral resources.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        var resx = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "ResManager.resx"));
        var expected = resx.Root!.Elements("data").Single(d => (string)d.Attribute("name")! == "NotConnectRS2State").Element("value")!.Value;

        Assert.Equal("Нет связи с RS-2", expected);
        Assert.Equal(expected, ResManager.NotConnectRS2State);
    }
}
