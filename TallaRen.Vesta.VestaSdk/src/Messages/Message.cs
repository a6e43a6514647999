/*
 * Base of every panel message, holding when the event happened and which panel sent it.
 */
using System;
using Newtonsoft.Json;

namespace TallaRen.Vesta.VestaSdk.Messages
{
    [JsonObject]
    public class Message
    {
        public Message(DateTime dateTime, int panelAddress)
        {
            DateTime = dateTime;
            PanelAddress = panelAddress;
        }
        
        //дата и время сообщения
        public DateTime DateTime { get; set; }
        
        //адрес панели (ЦБ)
        public int PanelAddress { get; set; }

        /// <summary>
        /// Empty here; subclasses override it with a panel- or element-level key.
        /// </summary>
        public virtual string Id => string.Empty;
    }
}
