/*
 * Holds a theme variant together with its display name, tooltip and icon; each init-only property
 * is seeded from the primary constructor.
 */
using System.Collections.Frozen;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;

namespace TallaRen.Vesta.Monitoring.Models;

public sealed class ThemeVariantInfo(string name,ThemeVariant themeVariant, string toolTip,IImage icon)
{
    public string ThemeVariantName { get; init; } = name;

    public ThemeVariant ThemeVariant { get; init; } = themeVariant;

    public IImage Icon { get; init; } = icon;

    public string ToolTip { get; init; } = toolTip;
}
