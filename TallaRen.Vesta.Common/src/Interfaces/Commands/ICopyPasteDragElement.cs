/*
 * Copy and paste for dragged elements, each action paired with a can-execute check.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface ICopyPasteDragElement
    {
        void OnCopyDragElement();
        bool CanCopyDragElement();
        void OnPasteDragElement();
        bool CanPasteDragElement();
    }
}
