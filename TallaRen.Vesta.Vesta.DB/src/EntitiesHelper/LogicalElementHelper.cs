using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

public static class LogicalElementHelper
{
    private const int MaxAddress = 255;

    /// <summary>Addresses of the same panel's zones (or fire zones) other than this element's.</summary>
    private static HashSet<int> UsedAddresses(LogicalElement element)
    {
        if (element.Group is { } group)
            return (group.ParentPanel?.Groups ?? []).Where(item => item != group && item.Address.HasValue).Select(item => item.Address!.Value).ToHashSet();
        if (element.Ray is { } ray)
            return (ray.ParentPanel?.Rays ?? []).Where(item => item != ray && item.Address.HasValue).Select(item => item.Address!.Value).ToHashSet();
        return [];
    }

    /// <summary>Free addresses 1..255 for the element's zone, its own address included.</summary>
    public static List<string> BuildFreeAddressList(LogicalElement element)
    {
        var used = UsedAddresses(element);
        return Enumerable.Range(1, MaxAddress).Where(item => !used.Contains(item)).Select(item => item.ToString()).ToList();
    }

    /// <summary>Lowest address 1..255 that neither the zones of the panel <paramref name="parent"/> stands for nor <paramref name="groups"/> use; null when all are taken.</summary>
    public static int? GetAddress(LogicalElement parent, List<Group> groups) => Lowest(groups.Concat((parent.Device as Panel)?.Groups ?? []).Select(item => item.Address));

    public static int? GetAddress(LogicalElement parent, List<Ray> rays) => Lowest(rays.Concat((parent.Device as Panel)?.Rays ?? []).Select(item => item.Address));

    private static int? Lowest(IEnumerable<int?> addresses)
    {
        var used = addresses.OfType<int>().ToHashSet();
        var free = Enumerable.Range(1, MaxAddress).FirstOrDefault(item => !used.Contains(item));
        return free == 0 ? null : free;
    }
}
