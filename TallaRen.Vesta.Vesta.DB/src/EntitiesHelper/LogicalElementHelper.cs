using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

public static class LogicalElementHelper
{
    private const int MaxAddress = 255;

    /// <summary>Addresses of the same panel's rays and zones other than this element's zone or ray: the panel numbers both alike.</summary>
    private static HashSet<int> UsedAddresses(LogicalElement element) =>
        PanelAddresses(element.Group?.ParentPanel ?? element.Ray?.ParentPanel, element.Group, element.Ray).OfType<int>().ToHashSet();

    private static IEnumerable<int?> PanelAddresses(Panel? panel, Group? group = null, Ray? ray = null) =>
        (panel?.Groups ?? []).Where(item => item != group).Select(item => item.Address)
            .Concat((panel?.Rays ?? []).Where(item => item != ray).Select(item => item.Address));

    /// <summary>Free addresses 1..255 for the element's zone, its own address included, in the form of its address ("1.5" under panel 1).</summary>
    public static List<string> BuildFreeAddressList(LogicalElement element)
    {
        var used = UsedAddresses(element);
        var prefix = element.AddressString[..(element.AddressString.LastIndexOf('.') + 1)];
        return Enumerable.Range(1, MaxAddress).Where(item => !used.Contains(item)).Select(item => prefix + item).ToList();
    }

    /// <summary>Lowest address 1..255 that neither the rays and zones of the panel <paramref name="parent"/> stands for nor <paramref name="groups"/> use; null when all are taken.</summary>
    public static int? GetAddress(LogicalElement parent, List<Group> groups) => Lowest(groups.Select(item => item.Address).Concat(PanelAddresses(parent.Device as Panel)));

    public static int? GetAddress(LogicalElement parent, List<Ray> rays) => Lowest(rays.Select(item => item.Address).Concat(PanelAddresses(parent.Device as Panel)));

    private static int? Lowest(IEnumerable<int?> addresses)
    {
        var used = addresses.OfType<int>().ToHashSet();
        var free = Enumerable.Range(1, MaxAddress).FirstOrDefault(item => !used.Contains(item));
        return free == 0 ? null : free;
    }
}
