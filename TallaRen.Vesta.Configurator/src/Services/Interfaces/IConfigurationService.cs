/*
 * Runs configuration transfers driven by window view models. ExportConfiguration and
 * ImportConfiguration are overloaded on the view model type, so the argument's static type picks
 * the path. WriteICRS485Config and GetVersion follow the same pattern, each taking a view model
 * and returning only a Task.
 */
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Configurator.Services.Interfaces
{
    public interface IConfigurationService
    {
        public Task ExportConfiguration(WriteConfigurationDeviceViewModel writeConfiguration);

        public Task ImportConfiguration(ReadConfigurationDeviceViewModel readConfiguration);

        public Task ExportConfiguration(ExportConfigurationViewModel exportConfiguration);

        public Task ImportConfiguration(ImportConfigurationViewModel importConfiguration);

        public Task WriteICRS485Config(WriteICRS485ConfigurationViewModel model);

        public Task GetVersion(GetVersionViewModel version);
    }
}
