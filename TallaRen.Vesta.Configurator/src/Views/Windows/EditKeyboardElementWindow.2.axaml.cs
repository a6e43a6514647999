using TallaRen.Vesta.Configurator.ViewModels.Windows;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditKeyboardElementWindow : MxWindow
{
}
