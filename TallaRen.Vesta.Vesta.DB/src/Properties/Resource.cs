using System.Reflection;

namespace TallaRen.Vesta.Configurator.Properties;

/// <summary>Seed data of a new project file (JSON, embedded next to this class).</summary>
public static class Resource
{
    public static byte[] DefaultDescriptions => Read("DefaultDescriptions.json");

    public static byte[] GeneralSettings => Read("GeneralSettings.json");

    private static byte[] Read(string name)
    {
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name)!;
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.ToArray();
    }
}
