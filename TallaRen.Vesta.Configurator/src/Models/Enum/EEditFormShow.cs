/*
 * Chooses which form is shown when editing a device's settings.
 */
namespace TallaRen.Vesta.Configurator.Models.Enum
{
    public enum EEditFormShow
    {
        All,
        Serial,
        TextForLoading
    }
}
