/*
 * Holds the serial connection settings (baud rate, parity and slave address) as toolkit-generated
 * observable properties for binding. Setting BaudRate also raises a change notification for
 * BaudRateInt, which maps the enum to its numeric rate.
 */
using System.IO.Ports;
using TallaRen.Vesta.Common.Enums;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.ModbusMonitoring.Models;

internal sealed partial class ConnectionSetting : ObservableObject
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(BaudRateInt))]
    private EBaudRate baudRate = EBaudRate.BautRate9600;

    public int BaudRateInt
    {
        // An enum value outside the six listed cases throws ArgumentOutOfRangeException when read;
        // for example, BautRate38400 yields 38400.
        get => BaudRate switch
        {
            EBaudRate.BautRate1200 => 1200,
            EBaudRate.BautRate9600 => 9600,
            EBaudRate.BautRate19200 => 19200,
            EBaudRate.BautRate38400 => 38400,
            EBaudRate.BautRate57600 => 57600,
            EBaudRate.BautRate115200 => 115200,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    [ObservableProperty]
    private Parity parity;

    [ObservableProperty]
    private decimal slaveAddress = 1;
}
