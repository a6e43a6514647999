/*
 * Registers the configurator's service implementations with the dependency injection container and
 * returns the same collection, so the call can be chained. Dialog, search and notification
 * services are singletons that every consumer shares; the rest are transient.
 */
using TallaRen.Vesta.Configurator.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace TallaRen.Vesta.Configurator.Services
{
    public static class ServicesRegistrar
    {
        /// <summary>
        /// Transient services get a new instance on each resolution. Registering the same interface
        /// again later would change which implementation gets resolved.
        /// </summary>
        public static IServiceCollection AddServices(this IServiceCollection services) => services
            .AddSingleton<IDialogService, DialogService>()
            .AddTransient<IElementService, ElementService>()
            .AddTransient<IConfigurationService, ConfigurationService>()
            .AddTransient<ICopyPasteDeviceService, CopyPasteDeviceService>()
            .AddTransient<IDatabaseChangeService, DatabaseChangeService>()
            .AddTransient<IBuildXMLService, BuildXMLService>()
            .AddTransient<IDeviceService, DeviceService>()
            .AddSingleton<ISearchService, SearchService>()
            .AddTransient<ICreateReportService, CreateReportService>()
            .AddTransient<IZoneDragAndDropService, GroupDragAndDropService>()
            .AddSingleton<INotificationService, NotificationService>();
    }
}
