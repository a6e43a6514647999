/*
 * Printing takes an isBlack flag for the action and offers a can-execute check.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface IPrintElement
    {
        void OnPrintExecuted(bool isBlack);
        bool CanPrintExecute();
    }
}
