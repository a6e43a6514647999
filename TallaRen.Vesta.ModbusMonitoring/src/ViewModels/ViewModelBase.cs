/*
 * An empty base class that gives view models ObservableObject change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.ModbusMonitoring.ViewModels;

internal class ViewModelBase : ObservableObject
{
}
