/*
 * Converts a PooDevice entity into a PooConfig model, turning every value into a string. Flags
 * become "1" or "0", timeouts use ToString, and the net mode goes through its converter. Each
 * PooClient is then mapped to a PooClientConfig and appended to the config's Clients collection.
 */
using System.Linq;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Common.Enums.Converter;

namespace TallaRen.Vesta.Configurator.BuilderXML.Builder
{
    internal static class BuilderPooConfig
    {
        internal static PooConfig BuildPooConfig(PooDevice poo)
        {
            // Flags map true to "1" and false to "0", so IsDhcp true gives "1". A TimeoutMainLine
            // of 30 gives "30".
            var pooConfig = new PooConfig
            {
                Serial = poo.SerialNumber,
                PanelId = poo.AddressString,
                IsDhcp = poo.IsDhcp ? "1" : "0",
                Ip = poo.IpPoo,
                Mask = poo.Mask,
                Gate = poo.Gate,
                CheckConnectRs1 = poo.CheckConnectRs1 ? "1" : "0",
                CheckConnectRs2 = poo.CheckConnectRs2 ? "1" : "0",
                CheckPower = poo.CheckPower ? "1" : "0",
                NetMode = EPooNetModeConverter.GetStateString(poo.NetMode),
                TimeoutReserveLine = poo.TimeoutReserveLine.ToString(),
                TimeoutMainLine = poo.TimeoutMainLine.ToString(),
            };
            
            // result refers to the same object as pooConfig, not a copy.
            var result = pooConfig;
            
            
            // Clients are added in PooClients enumeration order, and an empty list adds none.
            // Clients must already be non-null after construction, because Add is called on it
            // directly.
            foreach (var pooClient in poo.PooClients.Select(pooClient => new PooClientConfig
                     {
                         IpClient = pooClient.IpClient,
                         PortClient = pooClient.PortClient.ToString(),
                         TimeoutMessage = pooClient.TimeoutMessage.ToString(),
                         TimeoutAnswer = pooClient.TimeoutAnswer.ToString()
                     }))
            {
                result.Clients.Add(pooClient);
            }

            return result;
        }
    }
}
