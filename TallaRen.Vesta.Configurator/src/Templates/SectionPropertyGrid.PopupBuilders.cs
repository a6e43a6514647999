using System;
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class SectionPropertyGrid
{
    /// <summary>
    /// The popup builders PopulateLayout hands to its GridComboBoxEditors. Passed to PopulateLayout
    /// as its service provider, it carries the grid whose item selectors (SectionPropertyGrid.ItemsSelectors.cs,
    /// SectionPropertyGrid.ElementSelectors.cs) it builds.
    /// </summary>
    private sealed class PopupBuilders(SectionPropertyGrid root) : IServiceProvider
    {
        private readonly SectionPropertyGrid root = root;

        public object? GetService(Type serviceType) => null;

        private static SectionPropertyGrid Root(IServiceProvider provider) => ((PopupBuilders)provider).root;

        /// <summary>Zone: a flat list, one choice.</summary>
        public static object BuildZoneSelector(IServiceProvider provider) => Root(provider).BuildItemsSelector(new NameScope());

        /// <summary>Fire zones: a flat list.</summary>
        public static object BuildFireZonesSelector(IServiceProvider provider) => Root(provider).BuildItemsSelector(new NameScope());

        /// <summary>Leakage, door and done-ok devices: the element tree.</summary>
        public static object BuildLeakageDevicesSelector(IServiceProvider provider) => Root(provider).BuildElementSelector();

        public static object BuildDoorDevicesSelector(IServiceProvider provider) => Root(provider).BuildElementSelector();

        public static object BuildDoneOkDevicesSelector(IServiceProvider provider) => Root(provider).BuildElementSelector();

        /// <summary>Access keys of the reset, start, stop, auto-off and auto-on buttons.</summary>
        public static object BuildResetKeysSelector(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();

        public static object BuildStartKeysSelector(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();

        public static object BuildStopKeysSelector(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();

        public static object BuildAutoOffKeysSelector(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();

        public static object BuildAutoOnKeysSelector(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();
    }
}
