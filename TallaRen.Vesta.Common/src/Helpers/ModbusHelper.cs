/*
 * Packs a register kind plus a panel address and a device or zone address into one 16-bit Modbus
 * register value.
 */
using TallaRen.Vesta.Common.Enums;
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Helpers
{
	public static class ModbusHelper
	{
		public static ushort CalcValue(ERegisterType type,int? panelAddress = 0,int? address = 0,ushort writeValue = 0)
		{
			// Panel goes in the high byte. For example, Device with panel 2 and address 5 gives
			// 2*256+5 = 517, and Zone also sets bit 15, giving 33285. Null addresses count as 0,
			// and writeValue is returned only for types not listed.
			return type switch
			{
				ERegisterType.None => 0,
				ERegisterType.Device => (ushort)((panelAddress.GetValueOrDefault() * 256) + address.GetValueOrDefault()),
				ERegisterType.Zone => (ushort)((panelAddress.GetValueOrDefault() * 256) + address.GetValueOrDefault() + 0x8000),
				ERegisterType.Panel => (ushort)panelAddress.GetValueOrDefault(),
				_ => writeValue,
			};
		}
	}
}
