/*
 * Common base for view models, giving them property change notification through ObservableObject.
 */
namespace TallaRen.Vesta.Monitoring.ViewModels;

#region

using CommunityToolkit.Mvvm.ComponentModel;

#endregion

public class ViewModelBase : ObservableObject
{
}
