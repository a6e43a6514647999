/*
 * Contract exposing one read-only Avalonia IImage through the Svg property.
 */
using Avalonia.Media;

namespace TallaRen.Vesta.Common.UI.Interfaces
{
    public interface ISvgImage
    {
        IImage Svg { get; }
    }
}
