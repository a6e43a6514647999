/*
 * Converts EAlgorithm to and from its one-letter name. Parsing falls back to A for any unknown
 * string, while formatting returns null for a value outside A, B and C.
 */
namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EAlgorithmConverter
{
    public static EAlgorithm GetStateEnum(string signal)
    {
        return signal switch
        {
            "A" => EAlgorithm.A,
            "B" => EAlgorithm.B,
            "C" => EAlgorithm.C,
            _ => EAlgorithm.A
        };
    }

    public static string? GetStateString(this EAlgorithm state)
    {
        return state switch
        {
            EAlgorithm.A => "A",
            EAlgorithm.B => "B",
            EAlgorithm.C => "C",
            _ => null
        };
    }
    
}
