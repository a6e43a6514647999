using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Network client of a POO device.</summary>
public partial class PooClient : Entity
{
    [ObservableProperty] private string ipClient = string.Empty;
    [ObservableProperty] private int portClient;
    [ObservableProperty] private int timeoutAnswer;
    [ObservableProperty] private int timeoutMessage;

    public int? PooId { get; set; }
    public PooDevice? Poo { get; set; }

    /// <summary>Check value over the client's settings: equal settings give equal values.</summary>
    public string GetCRC() => $"{IpClient}:{PortClient}:{TimeoutAnswer}:{TimeoutMessage}";
}
