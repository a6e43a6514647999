namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    using TallaRen.Vesta.Configurator.Common;
    using TallaRen.Vesta.Configurator.ViewModels.UserControls;
    using TallaRen.Vesta.Sdk.Script;

    using Avalonia.Controls;

    using Zenlavo.AvaloniaUI.Controls;

    /// <summary>Provides grid interaction for <see cref="Script"/> entities.</summary>
    public sealed partial class ScriptGridUserControl : UserControl
    {
    }
}
