/*
 * Builds the control's layout, then looks up three named children in its name scope and stores
 * them in fields, which become null when no scope or matching child exists.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System.Diagnostics.CodeAnalysis;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    internal sealed partial class RayGridTreeUserControl : UserControl
    {
        internal UserControl RayGridView;

        internal TreeListControl DeviceTreeList;

        internal TreeListControl LogicTreeList;

        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// </summary>
        public RayGridTreeUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Passing false skips building the layout but still reassigns the three fields from the
        /// current name scope.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                // The ray page is built in code (its .axaml is another version's).
                BuildLayout(null, this);
            }

            var nameScope = this.FindNameScope();

            RayGridView = nameScope?.Find<UserControl>(nameof(RayGridView));
            DeviceTreeList = nameScope?.Find<TreeListControl>(nameof(DeviceTreeList));
            LogicTreeList = nameScope?.Find<TreeListControl>(nameof(LogicTreeList));
        }
    }
}
