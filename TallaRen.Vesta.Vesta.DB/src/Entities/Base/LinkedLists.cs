using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Entities.Base;

/// <summary>
/// The editing views show an element's linked devices split into entries/exits and its linked zones split into
/// rays/groups; these read and replace one part of the stored lists.
/// </summary>
internal static class LinkedLists
{
    internal static bool IsExit(LogicalElement item) => item.Device is ExitDevice;
    internal static bool IsEntry(LogicalElement item) => !IsExit(item);
    internal static bool IsRay(LogicalElement item) => item.Ray != null;
    internal static bool IsGroup(LogicalElement item) => !IsRay(item);

    internal static List<object> Get(List<LogicalElement> source, Func<LogicalElement, bool> part) =>
        source.Where(part).Cast<object>().ToList();

    internal static void Set(List<LogicalElement> source, Func<LogicalElement, bool> part, List<object>? value)
    {
        source.RemoveAll(item => part(item));
        if (value != null)
            source.AddRange(value.OfType<LogicalElement>());
    }
}
