namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

/// <summary>
/// Matches enum values by member name, for the Configurator's member names that TallaRen.Vesta.Common's enums do not hold yet
/// (ETypeEntry.Fire/Failure/Pause, EConditionElement.Zone/ClosedZone/ClosingZone): the check starts working
/// as soon as the member exists.
/// </summary>
internal static class EnumNames
{
    internal static bool Is<T>(this T? value, params string[] names) where T : struct, Enum =>
        value is { } v && v.Is(names);

    // By value, not ToString: a member with aliases may print under any of its names.
    internal static bool Is<T>(this T value, params string[] names) where T : struct, Enum =>
        names.Any(name => Enum.TryParse<T>(name, out var member) && member.Equals(value));
}
