/*
 * Commands to show and hide optional columns; neither has a can-execute check.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface IHasOptionalColumns
    {
        void OnShowOptionalColumnsCommandExecuted();
        void OnHideOptionalColumnsCommandExecuted();
    }
}
