/*
 * Script element kinds numbered 0 to 9, with None, the default, at 0.
 */
namespace TallaRen.Vesta.Common.Enums;

public enum EElementTypeScriptElement
{
    None = 0,
    AllDevice = 1,
    AllZone = 2,
    Ray = 3,
    Group = 4,
    OnOff = 5,
    RayAndGroup = 6,
    AllRoot = 7,
    Panel = 8,
    PanelAndKeyboard = 9
}
