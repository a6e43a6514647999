using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using TallaRen.Vesta.Configurator.ViewModels;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

public sealed partial class ScriptGridUserControl : UserControl
{
   public ScriptGridUserControl()
   {
      InitializeComponent();
   }
}
