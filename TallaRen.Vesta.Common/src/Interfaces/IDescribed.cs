/*
 * Settable description text together with its font size and EOrientation.
 */
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.Interfaces
{
    public interface IDescribed
    {
        string Description { get; set; }
        double FontSize { get; set; }
        EOrientation Orientation { get; set; }
    }
}
