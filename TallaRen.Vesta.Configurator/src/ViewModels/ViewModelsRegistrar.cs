/*
 * Registers the configurator's window and user-control view models in a dependency injection
 * service collection, as an extension method so startup code can chain it with other
 * registrations. Each type is added as its own service with a transient lifetime: the container
 * builds a new instance, resolving its constructor parameters, every time one is requested.
 * ViewModelLocator resolves through these registrations, so any view model it exposes must be
 * listed here.
 */
using Microsoft.Extensions.DependencyInjection;

namespace TallaRen.Vesta.Configurator.ViewModels
{
    public static class ViewModelsRegistrar
    {
        /// <summary>
        /// Register view models.
        /// </summary>
        /// <param name="services">Services.</param>
        /// <returns>Registered services instance.</returns>
        public static IServiceCollection AddViewModels(this IServiceCollection services)
        {
            // The chain returns the same collection it was given, so the caller can keep adding
            // services after this call. The blank-line grouping has no effect on resolution. Order
            // matters only when a type is added more than once: that appends a second descriptor,
            // and a single-instance request then gets the last one added.
            return services
                .AddTransient<ViewModels.Windows.MainWindowViewModel>()
                
                .AddTransient<ViewModels.UserControls.DeviceGridTreeUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.FormationDescriptionUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.FormationFloorUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.FormationTextForLoadingUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.ExitsGridTreeUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.EntriesGridTreeUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.RayGridTreeUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.GroupTreeUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.TacticsUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.KeyboardGridUserControlViewModel>()
                
                .AddTransient<ViewModels.Windows.WriteConfigurationDeviceViewModel>()
                .AddTransient<ViewModels.Windows.WriteICRS485ConfigurationViewModel>()
                .AddTransient<ViewModels.Windows.WriteProgressViewModel>()
                .AddTransient<ViewModels.Windows.ReadConfigurationDeviceViewModel>()
                
                .AddTransient<ViewModels.UserControls.GeneralUserControlViewModel>()

                .AddTransient<ViewModels.Windows.ExportConfigurationViewModel>()
                .AddTransient<ViewModels.Windows.ImportConfigurationViewModel>()

                .AddTransient<ViewModels.UserControls.GlobalTacticsUserControlViewModel>()
                .AddTransient<ViewModels.UserControls.AccessKeysGridViewModel>()

                .AddTransient<ViewModels.Base.KeyboardViewModel>()
                .AddTransient<ViewModels.UserControls.ScriptGridViewModel>()
                
                .AddTransient<ViewModels.Windows.GetVersionViewModel>()
                
                .AddTransient<ViewModels.Windows.ReporterViewModel>();
        }
    }
}
