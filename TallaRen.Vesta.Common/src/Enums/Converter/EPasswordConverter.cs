/*
 * Packs a sequence of up to eight direction steps into one number stored as text. Each step is two
 * bits: Down 00, Up 01, Left 10, Right 11. The first step sits in the highest pair of a 16-bit
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EPasswordConverter
{
    /// <summary>
    /// Non-numeric text throws FormatException, and "0" gives an empty array. Any other value is
    /// written in binary and padded to 16 digits, so the result always has eight steps. For
    /// example, "5" gives "101", padded to "0000000000000101", which becomes six Down steps, then
    /// Up and Up. A value wider than 16 bits makes the padding count negative, so the padding
    /// throws.
    /// </summary>
    public static EPassword[] GetPasswordsEnumArray(string password)
    {
        var listPassword = new List<EPassword>();
        var value = Convert.ToInt32(password);
        if (value == 0)
            return listPassword.ToArray();
        var binary = Convert.ToString(value, 2);
        binary = new string('0', 16 - binary.Length) + binary;
        for (var i = 0; i < binary.Length - 1; i += 2)
            listPassword.Add(GetPasswordEnum($"{binary[i]}{binary[i + 1]}"));
        return listPassword.ToArray();
    }

    /// <summary>
    /// Joins the two-bit codes and parses them as base 2. For example, six Down steps then Up and
    /// Up give "0000000000000101", which becomes "5". A null or empty sequence gives "0", as do
    /// eight Down steps, which read back as an empty array.
    /// </summary>
    public static string GetPasswordsString(IEnumerable<EPassword> passwords)
    {
        var passwordsList = passwords?.ToList();
        var binary = passwordsList != null
            ? string.Join(string.Empty, passwordsList.Select(GetDoubleEnum))
            : string.Empty;
        return !string.IsNullOrEmpty(binary) ? Convert.ToInt32(binary, 2).ToString() : "0";
    }

    private static string GetDoubleEnum(EPassword password)
    {
        return password switch
        {
            EPassword.Down => "00",
            EPassword.Up => "01",
            EPassword.Left => "10",
            EPassword.Right => "11",
            _ => string.Empty
        };
    }

    private static EPassword GetPasswordEnum(string password)
    {
        return password switch
        {
            "00" => EPassword.Down,
            "01" => EPassword.Up,
            "10" => EPassword.Left,
            "11" => EPassword.Right,
            _ => throw new ArgumentOutOfRangeException(nameof(password), password, null)
        };
    }
}
