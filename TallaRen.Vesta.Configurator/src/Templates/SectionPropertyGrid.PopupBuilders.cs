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
    private sealed class XamlClosure_14(SectionPropertyGrid root) : IServiceProvider
    {
        private readonly SectionPropertyGrid root = root;

        public object? GetService(Type serviceType) => null;

        private static SectionPropertyGrid Root(IServiceProvider provider) => ((XamlClosure_14)provider).root;

        /// <summary>Zone: a flat list, one choice.</summary>
        public static object Build_1(IServiceProvider provider) => Root(provider).BuildItemsSelector(new NameScope());

        /// <summary>Fire zones: a flat list.</summary>
        public static object Build_2(IServiceProvider provider) => Root(provider).BuildItemsSelector(new NameScope());

        /// <summary>Leakage, door and done-ok devices: the element tree.</summary>
        public static object Build_3(IServiceProvider provider) => Root(provider).BuildElementSelector();

        public static object Build_4(IServiceProvider provider) => Root(provider).BuildElementSelector();

        public static object Build_5(IServiceProvider provider) => Root(provider).BuildElementSelector();

        /// <summary>Access keys of the reset, start, stop, auto-off and auto-on buttons.</summary>
        public static object Build_6(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();

        public static object Build_7(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();

        public static object Build_8(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();

        public static object Build_9(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();

        public static object Build_10(IServiceProvider provider) => Root(provider).BuildAccessKeyListSelector();
    }
}
