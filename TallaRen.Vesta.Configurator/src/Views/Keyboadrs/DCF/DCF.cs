using TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCF;

/// <summary>Printing of the DCF keyboard's label sheet (4 cells a row).</summary>
public static class DCF
{
    public static string PrintKeyboard(Keyboard keyboard, bool isBlack) => KeyboardLabelSheet.Print(keyboard, isBlack, nameof(DCF), 4);
}
