/*
 * Exposes each registered view model as a static property that asks the application's service
 * provider for it on every read. The registrar adds all these types as transient, so each read
 * builds a fresh instance with its constructor dependencies, and two bindings to the same property
 * never share a view model. App.Services must already be built before any property is read. A type
 * missing from the container makes GetRequiredService throw InvalidOperationException rather than
 * return null.
 */
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using Microsoft.Extensions.DependencyInjection;

namespace TallaRen.Vesta.Configurator.ViewModels
{
    /// <summary>
    /// View model locator.
    /// </summary>
    public sealed class ViewModelLocator
    {
        /// <summary>
        /// Gets the main window view model.
        /// </summary>
        public static MainWindowViewModel MainWindowViewModel => App.Services.GetRequiredService<MainWindowViewModel>();
        /// <summary>
        /// Every user-control view model below works the same way: resolution happens inside the
        /// getter. Code that needs one instance across several uses has to keep the returned object
        /// rather than read the property again.
        /// </summary>
        public static DeviceGridTreeUserControlViewModel DeviceGridTreeUserControlViewModel => App.Services.GetRequiredService<DeviceGridTreeUserControlViewModel>();
        public static FormationDescriptionUserControlViewModel FormationDescriptionUserControlViewModel => App.Services.GetRequiredService<FormationDescriptionUserControlViewModel>();
        public static FormationFloorUserControlViewModel FormationFloorUserControlViewModel => App.Services.GetRequiredService<FormationFloorUserControlViewModel>();
        public static FormationTextForLoadingUserControlViewModel FormationTextForLoadingUserControlViewModel => App.Services.GetRequiredService<FormationTextForLoadingUserControlViewModel>();
        public static ExitsGridTreeUserControlViewModel ExitsGridTreeUserControlViewModel => App.Services.GetRequiredService<ExitsGridTreeUserControlViewModel>();
        public static EntriesGridTreeUserControlViewModel EntriesGridTreeUserControlViewModel => App.Services.GetRequiredService<EntriesGridTreeUserControlViewModel>();
        public static RayGridTreeUserControlViewModel RayGridTreeUserControlViewModel => App.Services.GetRequiredService<RayGridTreeUserControlViewModel>();
        public static GroupTreeUserControlViewModel GroupTreeUserControlViewModel => App.Services.GetRequiredService<GroupTreeUserControlViewModel>();
        public static TacticsUserControlViewModel TacticsUserControlViewModel => App.Services.GetRequiredService<TacticsUserControlViewModel>();
        public static KeyboardGridUserControlViewModel KeyboardGridUserControlViewModel => App.Services.GetRequiredService<KeyboardGridUserControlViewModel>();
        /// <summary>
        /// The window view models are resolved the same way, so a window that reads its property
        /// when opened gets a view model with no state left over from an earlier window.
        /// </summary>
        public static WriteConfigurationDeviceViewModel WriteConfigurationDeviceViewModel => App.Services.GetRequiredService<WriteConfigurationDeviceViewModel>();
        public static WriteICRS485ConfigurationViewModel WriteICRS485ConfigurationViewModel => App.Services.GetRequiredService<WriteICRS485ConfigurationViewModel>();
        public static WriteProgressViewModel WriteProgressViewModel => App.Services.GetRequiredService<WriteProgressViewModel>();
        public static ReadConfigurationDeviceViewModel ReadConfigurationDeviceViewModel => App.Services.GetRequiredService<ReadConfigurationDeviceViewModel>();
        public static GeneralUserControlViewModel GeneralUserControlViewModel => App.Services.GetRequiredService<GeneralUserControlViewModel>();
        public static ExportConfigurationViewModel ExportConfigurationViewModel => App.Services.GetRequiredService<ExportConfigurationViewModel>();
        public static ImportConfigurationViewModel ImportConfigurationViewModel => App.Services.GetRequiredService<ImportConfigurationViewModel>();
        public static GlobalTacticsUserControlViewModel GlobalTacticsUserControlViewModel => App.Services.GetRequiredService<GlobalTacticsUserControlViewModel>();
        public static AccessKeysGridViewModel AccessKeysGridViewModel => App.Services.GetRequiredService<AccessKeysGridViewModel>();
        /// <summary>
        /// The Base qualifier selects the keyboard view model from the Base namespace under
        /// ViewModels, which the registrar registers by the same full type.
        /// </summary>
        public static Base.KeyboardViewModel KeyboardViewModel => App.Services.GetRequiredService<Base.KeyboardViewModel>();
        public static ReporterViewModel ReporterViewModel => App.Services.GetRequiredService<ReporterViewModel>();
        public static ScriptGridViewModel ScriptGridViewModel => App.Services.GetRequiredService<ScriptGridViewModel>();

        /// <summary>
        /// The constructor does nothing; it only lets an instance of the locator be created, while
        /// all lookups stay static.
        /// </summary>
        public ViewModelLocator()
        {
        }
    }
}
