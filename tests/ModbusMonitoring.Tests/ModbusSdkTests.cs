/*
 * Tests ModbusSDK directly against the StandIn fixture's port at 9600 baud with no parity. Sdk
 * builds a client for a slave number, slave 1 by default, and each test disposes it with using.
 * The tests cover the CRC-16 helper, reading all 2048 address and state registers, writing an
 * address register, zone and device commands, and the timeout when slave 2 does not answer.
 */
using System.IO.Ports;
using ModbusProtocol;
using Xunit;

namespace ModbusMonitoring.Tests;

[Collection("slave")]
public sealed class ModbusSdkTests : IClassFixture<StandIn>
{
    private readonly StandIn standIn;

    public ModbusSdkTests(StandIn standIn) => this.standIn = standIn;

    private ModbusSDK Sdk(int slave = 1) => new(standIn.PtyPath, 9600, Parity.None, slave);

    [Fact]
    public void Crc16_KnownFrameAndEdges()
    {
        // CRC of a Modbus read-holding-registers request is 0xCDC5, which is sent low byte first
        // as C5 CD.
        Assert.Equal(0xCDC5, ModbusSDK.Crc16([0x01, 0x03, 0x00, 0x00, 0x00, 0x0A]));
        // An empty input returns the start value 0xFFFF unchanged.
        Assert.Equal(0xFFFF, ModbusSDK.Crc16([]));
        // A frame followed by its own CRC (low byte first) checks to zero.
        Assert.Equal(0, ModbusSDK.Crc16([0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0xC5, 0xCD]));
        // 0xFF cancels the low byte of the start value, so no shift carries a 1 out.
        Assert.Equal(0x00FF, ModbusSDK.Crc16([0xFF]));
    }

    [Fact]
    public void ReadsAllRegisters_AddressesAndStates()
    {
        using var sdk = Sdk();
        var addresses = sdk.GetAddressRegisters();
        var states = sdk.GetStateRegisters();

        // Both maps hold keys 1 through 2048, one per register.
        Assert.Equal(Enumerable.Range(1, 2048), addresses.Keys.Order());
        Assert.Equal(Enumerable.Range(1, 2048), states.Keys.Order());
        // Register 1 watches panel 1, 2..3 its zones, 4..6 its devices, 7 panel 2.
        Assert.Equal(1, addresses[1]);
        Assert.Equal(0x8101, addresses[2]);
        Assert.Equal(0x0103, addresses[6]);
        Assert.Equal(2, addresses[7]);
        // Unused registers read 0.
        Assert.Equal(0, addresses[2048]);
        Assert.Equal(0x8000, states[1]);
        Assert.Equal(0, states[2048]);
    }

    [Fact]
    public void WriteAddress_ChangesWhatTheRegisterWatches()
    {
        using var sdk = Sdk();
        // Register 2000 is written through its number 42000 and set to watch zone 2 of panel 2
        // (0x8102); its state then reads 32.
        sdk.WriteAddress(40000 + 2000, 0x8102, 2000);
        Assert.Equal(0x8102, sdk.GetAddressRegisters()[2000]);
        Assert.Equal(32, sdk.GetStateRegisters()[2000]);

        // A panel the slave does not have: "no link".
        sdk.WriteAddress(40000 + 2000, 9, 2000);
        Assert.Equal(1, sdk.GetStateRegisters()[2000]);
        // Writes 0 back so that the shared slave is left as the class's other tests expect.
        sdk.WriteAddress(40000 + 2000, 0, 2000);
    }

    [Fact]
    public void Commands_ChangeZoneAndDeviceStates()
    {
        using var sdk = Sdk();
        // Masking with 0x3F keeps the low six state bits and drops higher flag bits such as 0x80
        // and 0x40.
        int Zone() => sdk.GetStateRegisters()[9] & 0x3F;   // panel 2, zone 2
        int Device() => sdk.GetStateRegisters()[10] & 0x3F; // panel 2, device 1

        // Each check reads all state registers again, so it sees the slave's state after the
        // preceding command; 32 is the resting value the zone returns to.
        sdk.AutoOffZone(2, 2);
        Assert.Equal(1, Zone());
        sdk.AutoOnZone(2, 2);
        Assert.Equal(2, Zone());
        sdk.DelayedStartZone(2, 2);
        Assert.Equal(6, Zone());
        sdk.SuspendLaunchZone(2, 2);
        Assert.Equal(32, Zone());
        sdk.StartWithoutDelayZone(2, 2);
        Assert.Equal(9, Zone());
        sdk.ResetAll();
        Assert.Equal(32, Zone());
        sdk.BlockZone(2, 2);
        Assert.Equal(10, Zone());
        sdk.UnblockZone(2, 2);
        Assert.Equal(32, Zone());
        sdk.DelayedStartZone(2, 2);
        // ResetAlarmZone brings a zone in delayed start back to 32.
        sdk.ResetAlarmZone(2, 2);
        Assert.Equal(32, Zone());

        sdk.BlockDevice(2, 1);
        // 12 is the blocked-device state code.
        Assert.Equal(12, Device());
        sdk.UnblockDevice(2, 1);
        Assert.Equal(32, Device());
        sdk.BlockDevice(2, 1);
        sdk.ResetDevice(2, 1);
        Assert.Equal(32, Device());
    }

    [Fact]
    public void SilentSlave_ReportsTimeout()
    {
        // Nothing answers as slave 2 on the port, so reading throws a TimeoutException whose
        // message names the slave.
        using var sdk = Sdk(slave: 2);
        var error = Assert.Throws<TimeoutException>(() => sdk.GetStateRegisters());
        Assert.Contains("Slave 2", error.Message);
    }
}
