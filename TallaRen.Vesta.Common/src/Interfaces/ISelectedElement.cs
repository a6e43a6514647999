/*
 * A single settable IsSelected flag for an element's selection state.
 */
namespace TallaRen.Vesta.Common.Interfaces
{
    public interface ISelectedElement
    {
        bool IsSelected { get; set; }
    }
}
