/*
 * Represents a panel-level event, read from frame bytes 8 and 9 or built from a bare type code,
 * and renders it as Russian text chosen by that code.
 */
using System;
using System.Collections.Generic;

namespace TallaRen.Vesta.VestaSdk.Messages
{

    //сообщение об события ЦБ
    public sealed class PanelMessage : Message
    {
        
        /// <summary>
        /// Byte 8 is the event type, and byte 9 is the number shown by types 2 and 3.
        /// </summary>
        public PanelMessage(DateTime dateTime, int panelAddress, IReadOnlyList<byte> message)
            : base(dateTime, panelAddress)
        {
            Type = message[8];
            FlagNumber = message[9];
        }

        /// <summary>
        /// FlagNumber stays 0 here, so types 2 and 3 print number 1.
        /// </summary>
        public PanelMessage(DateTime dateTime, int panelAddress, int type)
            : base(dateTime, panelAddress)
        {
            Type = type;
        }

        //тип сообщения
        public int Type { get; set; }

        public int FlagNumber { get; set; }

        public override string ToString()
        {
            string result;
            switch (Type)
            {
                case 0: result = $"Панель { PanelAddress } связь восстановлена"; break;
                case 1: result = $"Панель { PanelAddress } нет связи"; break;
                // FlagNumber is zero-based in the frame and shown one-based, so 0 prints as 1.
                case 2: result = $"ЦБ { PanelAddress } остановка глобальной связи { FlagNumber + 1 }"; break;
                case 3: result = $"ЦБ { PanelAddress } сработка глобальной связи { FlagNumber + 1 }"; break;
                default: result = $"Неизвестное событие { Type }"; break;
            }
            return result;
        }

        /// <summary>
        /// Gives the same key as SystemMessage for the same panel.
        /// </summary>
        public override string Id => $"Panel{ PanelAddress }";
    }
}
