/*
 * Holds network settings and a list of client endpoints for a root configuration. The constructor
 * sets Format to "1" and Type to "22" and creates an empty Clients list. No property added here
 * has FormatAttribute, so the format check sees only the inherited header fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    #region Poo

    public sealed class PooClientConfig
    {
        public string IpClient { get; set; }
        public string PortClient { get; set; }
        public string TimeoutMessage { get; set; }
        public string TimeoutAnswer { get; set; }
    }

    public sealed class PooConfig : RootConfig
    {
        public PooConfig()
        {
            Clients = new List<PooClientConfig>();
            Format = "1";
            Type = "22";
        }
        
        public string IsDhcp { get; set; }
        public string Ip { get; set; }
        public string Mask { get; set; }
        public string Gate { get; set; }
        public string CheckPower { get; set; }
        public string NetMode { get; set; }
        public string TimeoutReserveLine { get; set; }
        public string TimeoutMainLine { get; set; }
        public List<PooClientConfig> Clients { get; }
    }

    #endregion
}
