/*
 * Binding converter that picks the input mask for editing a DeviceSetting: corridor and simple
 * alarm group devices get a fixed eight-character mask, and every other device uses the Mask from
 * its DeviceInfo.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Models;

using Avalonia.Data.Converters;

using System;
using System.Globalization;

namespace TallaRen.Vesta.Configurator.Services.Converters;

public sealed class EditDeviceToMaskConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Input that is not a DeviceSetting, including null, yields null.
        if (value is not DeviceSetting device)
            return null;

        if (device.DeviceType is EDeviceType.Corridor or EDeviceType.SimpleAlarmGroup)
            return "########";

        return device.DeviceInfo.Mask;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
