using System.IO.Ports;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;

namespace ModbusProtocol;

/// <summary>
/// Modbus RTU master on a serial line, talking to the panel's Modbus gateway (one slave address).
/// Register map: register n (1..2048) holds the element it watches in holding register 40000+n
/// (panel 1..63, device panel*256+address, zone 0x8000+panel*256+zone; see ModbusHelper.CalcValue),
/// and that element's state in input register 50000+n. A command is written with function 16 as
/// two registers at 60000: the panel command code and the element (0 = the whole system).
/// The port is opened on the first request, so a missing port shows up as a failed poll.
/// </summary>
public sealed class ModbusSDK : IDisposable
{
    public const int RegisterCount = 2048;
    public const ushort AddressRegisters = 40000;
    public const ushort StateRegisters = 50000;
    public const ushort CommandRegister = 60000;

    private const byte ReadHolding = 0x03;
    private const byte ReadInput = 0x04;
    private const byte WriteSingle = 0x06;
    private const byte WriteMultiple = 0x10;
    private const int MaxReadCount = 125;

    private readonly SerialPort port;
    private readonly byte slave;
    private readonly object sync = new();
    private bool disposed;

    public ModbusSDK(string com, int baud, Parity parity, int slave)
    {
        this.slave = (byte)slave;
        port = new SerialPort(com, baud, parity, 8, StopBits.One) { ReadTimeout = 1000, WriteTimeout = 1000 };
    }

    /// <summary>
    /// The serial ports the system lists, then those named in the MODBUS_PORTS setting (environment,
    /// separated like PATH): a line the system does not list, such as a pseudo-terminal.
    /// </summary>
    public static string[] GetPortNames() => SerialPort.GetPortNames()
        .Concat((Environment.GetEnvironmentVariable("MODBUS_PORTS") ?? string.Empty).Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
        .ToArray();

    /// <summary>The element each register watches: Key = register number, Value = holding register 40000+n.</summary>
    public Dictionary<int, ushort> GetAddressRegisters() => ReadRegisters(ReadHolding, AddressRegisters);

    /// <summary>The state of each register's element: Key = register number, Value = input register 50000+n.</summary>
    public Dictionary<int, ushort> GetStateRegisters() => ReadRegisters(ReadInput, StateRegisters);

    /// <summary>Writes the element of register <paramref name="number"/> to its holding register <paramref name="writeNumber"/>.</summary>
    public void WriteAddress(ushort writeNumber, ushort value, int number)
    {
        var answer = Transact([WriteSingle, (byte)(writeNumber >> 8), (byte)writeNumber, (byte)(value >> 8), (byte)value]);
        if ((answer[2] << 8 | answer[3]) != writeNumber || (answer[4] << 8 | answer[5]) != value)
        {
            throw new IOException($"Register {number}: the slave echoed another write");
        }
    }

    public void ResetAll() => SendCommand(0x00, 0);

    public void DisableNotification() => SendCommand(0x0C, 0);

    public void ResetAlarmZone(int panel, int address) => SendCommand(0x00, Zone(panel, address));

    public void AutoOnZone(int panel, int address) => SendCommand(0x03, Zone(panel, address));

    public void AutoOffZone(int panel, int address) => SendCommand(0x04, Zone(panel, address));

    public void DelayedStartZone(int panel, int address) => SendCommand(0x05, Zone(panel, address));

    public void StartWithoutDelayZone(int panel, int address) => SendCommand(0x06, Zone(panel, address));

    public void SuspendLaunchZone(int panel, int address) => SendCommand(0x07, Zone(panel, address));

    public void BlockZone(int panel, int address) => SendCommand(0x08, Zone(panel, address));

    public void UnblockZone(int panel, int address) => SendCommand(0x09, Zone(panel, address));

    public void BlockDevice(int panel, int address) => SendCommand(0x0A, Device(panel, address));

    public void UnblockDevice(int panel, int address) => SendCommand(0x0B, Device(panel, address));

    public void ResetDevice(int panel, int address) => SendCommand(0x0E, Device(panel, address));

    public void Dispose()
    {
        lock (sync)
        {
            disposed = true;
            port.Dispose();
        }
    }

    /// <summary>CRC-16/MODBUS (polynomial 0xA001 reflected, start 0xFFFF); sent low byte first.</summary>
    public static ushort Crc16(ReadOnlySpan<byte> bytes)
    {
        ushort crc = 0xFFFF;
        foreach (var b in bytes)
        {
            crc ^= b;
            for (var i = 0; i < 8; i++)
            {
                crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
        }

        return crc;
    }

    private static ushort Zone(int panel, int address) => ModbusHelper.CalcValue(ERegisterType.Zone, panel, address);

    private static ushort Device(int panel, int address) => ModbusHelper.CalcValue(ERegisterType.Device, panel, address);

    private void SendCommand(ushort code, ushort element)
    {
        Transact([WriteMultiple, CommandRegister >> 8, CommandRegister & 0xFF, 0, 2, 4,
            (byte)(code >> 8), (byte)code, (byte)(element >> 8), (byte)element]);
    }

    private Dictionary<int, ushort> ReadRegisters(byte function, ushort first)
    {
        var result = new Dictionary<int, ushort>(RegisterCount);
        for (var number = 1; number <= RegisterCount; number += MaxReadCount)
        {
            var count = Math.Min(MaxReadCount, RegisterCount - number + 1);
            var start = first + number;
            var answer = Transact([function, (byte)(start >> 8), (byte)start, (byte)(count >> 8), (byte)count]);
            if (answer[2] != count * 2)
            {
                throw new IOException($"Slave {slave}: {answer[2] / 2} registers from {start} instead of {count}");
            }

            for (var i = 0; i < count; i++)
            {
                result[number + i] = (ushort)(answer[3 + 2 * i] << 8 | answer[4 + 2 * i]);
            }
        }

        return result;
    }

    /// <summary>
    /// Sends one request (slave address and CRC added) and returns the whole answer frame. A slave
    /// that stays silent gives a TimeoutException; an exception answer, a foreign or corrupt frame an IOException.
    /// </summary>
    private byte[] Transact(byte[] pdu)
    {
        lock (sync)
        {
            // A poll that was already on its way when the connection closed must not reopen the port.
            ObjectDisposedException.ThrowIf(disposed, this);
            if (!port.IsOpen)
            {
                port.Open();
            }

            var request = new byte[pdu.Length + 3];
            request[0] = slave;
            pdu.CopyTo(request, 1);
            var crc = Crc16(request.AsSpan(0, request.Length - 2));
            request[^2] = (byte)crc;
            request[^1] = (byte)(crc >> 8);
            port.DiscardInBuffer();
            port.Write(request, 0, request.Length);

            try
            {
                var head = ReadExactly(3);
                var length = (head[1] & 0x80) != 0 ? 5
                    : head[1] is ReadHolding or ReadInput ? 5 + head[2]
                    : 8;
                var answer = head.Concat(ReadExactly(length - 3)).ToArray();
                crc = Crc16(answer.AsSpan(0, length - 2));
                if (answer[0] != slave || (answer[1] & 0x7F) != pdu[0] || answer[^2] != (byte)crc || answer[^1] != (byte)(crc >> 8))
                {
                    throw new IOException($"Slave {slave}: corrupt or foreign answer {Convert.ToHexString(answer)}");
                }

                if ((answer[1] & 0x80) != 0)
                {
                    throw new IOException($"Slave {slave}: exception {answer[2]} to function {pdu[0]}");
                }

                return answer;
            }
            catch (TimeoutException)
            {
                throw new TimeoutException($"Slave {slave} on {port.PortName} did not answer function {pdu[0]} within {port.ReadTimeout} ms");
            }
        }
    }

    private byte[] ReadExactly(int count)
    {
        var buffer = new byte[count];
        for (var read = 0; read < count;)
        {
            read += port.Read(buffer, read, count - read);
        }

        return buffer;
    }
}
