/*
 * Pairs an Avalonia theme variant with the icon that stands for it, and offers ready presets for
 * the default, light and dark themes.
 */
using Avalonia.Media;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Icons;
using Zenlavo.AvaloniaUI.Themes.DeltaDesign;
using System.Drawing;
using static System.Net.Mime.MediaTypeNames;

namespace SyvaRa
{
    /// <summary>
    /// Тип темы приложения
    /// </summary>
    public struct TypeThemeVariant
    {
        /// <summary>
        /// Тип темы
        /// </summary>
        public ThemeVariant Value { get; set; }

        /// <summary>
        /// Иконка темы
        /// </summary>
        public IImage Icon { get; set; }

        /// <summary>
        /// Being a struct, reading a preset yields a copy, so setting Value or Icon on that copy
        /// leaves the stored preset unchanged.
        /// </summary>
        public static TypeThemeVariant Default { get; private set; } = new TypeThemeVariant(ThemeVariant.Default, Basic.Favourites_Indeterminate);

        public static TypeThemeVariant Light { get; private set; } = new TypeThemeVariant(ThemeVariant.Light, Basic.Day);

        public static TypeThemeVariant Dark { get; private set; } = new TypeThemeVariant(ThemeVariant.Dark, Basic.Night);

        public TypeThemeVariant(ThemeVariant value, IImage icon)
        {
            Value = value;
            Icon = icon;
        }


    }
}
