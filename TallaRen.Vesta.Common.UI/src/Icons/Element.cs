/*
 * Supplies the Common.UI SVG icons as static IImage properties. Each property loads a fixed avares
 * resource path through one shared SvgImageCache. GetImage lets callers pick an icon by property
 * name at run time and falls back to the Panel icon.
 */
using Avalonia.Media;
using Avalonia.Platform;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;
using System.Reflection;

namespace TallaRen.Vesta.Common.UI.Icons;

public static class Element
{
    /// <summary>
    /// Shared by every property. Each getter asks it for the image on every access rather than
    /// keeping the result in a field.
    /// </summary>
    private static readonly SvgImageCache Cache = new();

    /// <summary>
    /// Panel is also what GetImage returns for unknown names, so its path must resolve for that
    /// fallback to yield an image.
    /// </summary>
    public static IImage Panel => Cache.GetSvgImage("avares://Common.UI/Resources/ControlPanel.svg");

    public static IImage Keyboard => Cache.GetSvgImage("avares://Common.UI/Resources/Keyboard.svg");

    public static IImage IC => Cache.GetSvgImage("avares://Common.UI/Resources/IC.svg");

    public static IImage Module => Cache.GetSvgImage("avares://Common.UI/Resources/Module.svg");

    public static IImage Zone => Cache.GetSvgImage("avares://Common.UI/Resources/Zone.svg");

    public static IImage Group => Cache.GetSvgImage("avares://Common.UI/Resources/Group.svg");

    /// <summary>
    /// Property names and file names do not always match: OnOff loads ZoneOff.svg. Callers of
    /// GetImage must use the property name, not the file name.
    /// </summary>
    public static IImage OnOff => Cache.GetSvgImage("avares://Common.UI/Resources/ZoneOff.svg");

    public static IImage AccessKey => Cache.GetSvgImage("avares://Common.UI/Resources/AccessKey.svg");

    public static IImage TrimmedZone => Cache.GetSvgImage("avares://Common.UI/Resources/TrimmedZone.svg");

    public static IImage ZoneSFSZ => Cache.GetSvgImage("avares://Common.UI/Resources/ZoneSFSZ.svg");

    public static IImage NotificationZone => Cache.GetSvgImage("avares://Common.UI/Resources/NotificationZone.svg");

    public static IImage ButtonGray => Cache.GetSvgImage("avares://Common.UI/Resources/ButtonGray.svg");

    public static IImage Button => Cache.GetSvgImage("avares://Common.UI/Resources/Button.svg");

    public static IImage Led => Cache.GetSvgImage("avares://Common.UI/Resources/Led.svg");

    public static IImage Exit => Cache.GetSvgImage("avares://Common.UI/Resources/Exit.svg");

    public static IImage Entry => Cache.GetSvgImage("avares://Common.UI/Resources/Entry.svg");

    public static IImage Partition => Cache.GetSvgImage("avares://Common.UI/Resources/Partition.svg");

    public static IImage Tactic => Cache.GetSvgImage("avares://Common.UI/Resources/Tactic.svg");

    public static IImage Script => Cache.GetSvgImage("avares://Common.UI/Resources/Script.svg");

    public static IImage Section => Cache.GetSvgImage("avares://Common.UI/Resources/Section.svg");

    public static IImage SmokeDetector => Cache.GetSvgImage("avares://Common.UI/Resources/AddressSmokeDetector.svg");

    /// <summary>
    /// ManualCallPoint loads AddressManualCallPoint.svg, whereas ManualCall further down loads
    /// ManualCallPoint.svg, so the two names are easy to swap.
    /// </summary>
    public static IImage ManualCallPoint => Cache.GetSvgImage("avares://Common.UI/Resources/AddressManualCallPoint.svg");

    public static IImage ModuleEntry => Cache.GetSvgImage("avares://Common.UI/Resources/ModuleEntry.svg");

    public static IImage ModuleExit => Cache.GetSvgImage("avares://Common.UI/Resources/ModuleExit.svg");

    public static IImage PowerSupply => Cache.GetSvgImage("avares://Common.UI/Resources/PowerSupply.svg");

    public static IImage Relay => Cache.GetSvgImage("avares://Common.UI/Resources/Relay.svg");

    public static IImage SignBoard => Cache.GetSvgImage("avares://Common.UI/Resources/SignBoardAddress.svg");

    public static IImage SirenCombo => Cache.GetSvgImage("avares://Common.UI/Resources/SirenCombo.svg");

    public static IImage SirenLight => Cache.GetSvgImage("avares://Common.UI/Resources/SirenLight.svg");

    public static IImage SirenSound => Cache.GetSvgImage("avares://Common.UI/Resources/SirenSound.svg");

    public static IImage ComboDetector => Cache.GetSvgImage("avares://Common.UI/Resources/AddressComboDetector.svg");

    public static IImage HeatDetector => Cache.GetSvgImage("avares://Common.UI/Resources/AddressHeatDetector.svg");

    public static IImage ManualCall => Cache.GetSvgImage("avares://Common.UI/Resources/ManualCallPoint.svg");

    public static IImage FailPowerSupply => Cache.GetSvgImage("avares://Common.UI/Resources/FailPowerSypply.svg");

    public static IImage FireDetector => Cache.GetSvgImage("avares://Common.UI/Resources/AddressFireDetector.svg");

    public static IImage Key => Cache.GetSvgImage("avares://Common.UI/Resources/Key.svg");

    public static IImage Poo => Cache.GetSvgImage("avares://Common.UI/Resources/Poo.svg");

    public static IImage SHU => Cache.GetSvgImage("avares://Common.UI/Resources/SHU.svg");

    public static IImage SHUIN => Cache.GetSvgImage("avares://Common.UI/Resources/SHUIN.svg");

    public static IImage SHUOUT => Cache.GetSvgImage("avares://Common.UI/Resources/SHUOUT.svg");

    /// <summary>
    /// Looks the name up among this class's public static properties, so a property added here
    /// becomes reachable by name with no other change.
    /// </summary>
    public static IImage GetImage(string name)
    {
        // The lookup is case-sensitive and covers only properties. GetImage("Relay") returns the
        // Relay.svg image, while "relay", "Cache" (a private field) or "GetImage" (a method) find
        // nothing.
        PropertyInfo? property = typeof(Element).GetProperty(name, BindingFlags.Public | BindingFlags.Static);

        // The cast holds because every public static property here is declared as IImage. An
        // unmatched name returns Panel rather than null.
        return property != null ? (IImage) property.GetValue(null)! : Panel;
    }
}
