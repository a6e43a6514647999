namespace SolriTra;

/// <summary>
/// Window functions of the swept analyser's filter.
/// </summary>
public static class TypeWindow
{
    public enum Types
    {
        Rectangular, Hann, Hamming, Blackman, FlatTop
    }
}
