/*
 * Maps EKeyAccess to and from the text digits "0", "1" and "2".
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EKeyAccessConverter
{
    /// <summary>
    /// Unknown text, including null, throws ArgumentOutOfRangeException. The reverse method returns
    /// null for unlisted values instead.
    /// </summary>
    public static EKeyAccess GetAccessEnum(string access)
    {
        return access switch
        {
            "0" => EKeyAccess.Available,
            "1" => EKeyAccess.NeedKey,
            "2" => EKeyAccess.Block,
            _ => throw new ArgumentOutOfRangeException(nameof(access), access, null)
        };
    }

    public static string GetActionString(EKeyAccess access)
    {
        return access switch
        {
            EKeyAccess.Available => "0",
            EKeyAccess.NeedKey => "1",
            EKeyAccess.Block => "2",
            _ => null
        };
    }
}
