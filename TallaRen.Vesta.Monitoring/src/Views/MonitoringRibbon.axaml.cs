using Avalonia.Controls;
using System.Diagnostics.CodeAnalysis;
namespace TallaRen.Vesta.Monitoring.Views;
/// <summary>
/// The ribbon part of the monitoring plugin UI.
/// </summary>
internal sealed partial class MonitoringRibbon : UserControl {
    /// <summary>
    /// Initializes the monitoring ribbon UI.
    /// </summary>
    public MonitoringRibbon() {
        // Loads the AXAML layout; without this call the ribbon stays empty.
        InitializeComponent();
    }
}
