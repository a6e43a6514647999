using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia.Data;
using Avalonia.Data.Converters;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Configurator.Services.Converters;

/// <summary>
/// Binds a text-for-loading part list (GeneralSetting.TextSetting*) to a multiple-selection combo box,
/// whose value is a plain list of the picked items.
/// </summary>
public sealed class TextForLoadingListConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value;

    /// <summary>
    /// The setting's own list comes back as it is (the editor hands back what it was given). A single part, not a list, is
    /// what the editor hands back when its page is left: the setting keeps its parts.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is ETextForLoading
        ? BindingOperations.DoNothing
        : value as List<ETextForLoading> ?? (value as IList)?.OfType<ETextForLoading>().ToList() ?? new List<ETextForLoading>();
}
