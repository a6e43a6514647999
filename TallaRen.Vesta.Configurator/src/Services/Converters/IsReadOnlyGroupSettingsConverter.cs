/*
 * Multi-value converter that works out whether a group's settings are read-only for the entry
 * signal type passed as the converter parameter. It finds the Main child of the bound logical
 * element and returns true when none of that child's devices is an EntryDevice with the given
 * signal; Invert flips the answer for bindings that need the opposite.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TallaRen.Vesta.Configurator.Services.Converters;

internal sealed class IsReadOnlyGroupSettingsConverter : MarkupExtension, IMultiValueConverter
{
    public bool Invert { get; set; }

    public object? Convert(IList<object?> values, Type targetType, object? parameter,
        CultureInfo culture)
    {
        LogicalElement? group;
        EEntryTypeSignal signal;
        // Bad input returns true: values[0] not a LogicalElement, a null Group, or a parameter
        // that is not an EEntryTypeSignal.
        if (values[0] is LogicalElement g && g.Group != null && parameter is EEntryTypeSignal s)
        {
            group = g;
            signal = s;
        }
        else
        {
            return true;
        }

        var mainGroup = group.Children.FirstOrDefault(item => item.GroupDevice == EGroupDevice.Main);
        // With no Main child the result is null; a Main child with no children gives true, since
        // All is true on an empty list.
        bool? returnValue = mainGroup?.Children.All(item =>
                item.Device is not EntryDevice entryDevice || entryDevice.TypeSignal != signal);
        if (Invert)
        {
            // null stays null, so a missing Main child is not turned into true or false.
            returnValue = returnValue switch
            {
                true => false,
                false => true,
                _ => null
            };
        }

        return returnValue;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
