using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.ViewModels
{
    /// <summary>
    /// View model base.
    /// </summary>
    public class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// Raise property changed.
        /// null or empty value - all properties changed.
        /// </summary>
        /// <param name="propertyNames">Property names.</param>
        protected void OnPropertiesChanged(params string[] propertyNames)
        {
            // An empty property name tells bindings that every property changed, so a null or
            // empty array refreshes the whole view.
            if (propertyNames == null || propertyNames.Length == 0)
            {
                OnPropertyChanged(string.Empty);
                return;
            }

            foreach (var propertyName in propertyNames)
            {
                // Raised once per name, in the order given; duplicate names raise duplicate
                // notifications.
                OnPropertyChanged(propertyName);
            }
        }
    }
}
