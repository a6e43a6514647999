/*
 * Hands out distinct display colors by tracking how often each palette entry has been used and
 * picking at random among the least used. A second method ignores the palette and picks any named
 * system-drawing color.
 */
using Avalonia.Media;
using System;
using System.Collections.Generic;

namespace SyvaRa;

public static class RandomColors
{
    /// <summary>
    /// The palette is static and mutable, so use counts are shared across callers and last for the
    /// whole process.
    /// </summary>
    public static List<ColorWithCountUsing> Colors = new()
    {
        new ColorWithCountUsing(Color.Parse("#b00020"), 0),
        new ColorWithCountUsing(Color.Parse("#e054b8"), 0),
        new ColorWithCountUsing(Color.Parse("#309054"), 0),
        new ColorWithCountUsing(Color.Parse("#008fff"), 0),
        new ColorWithCountUsing(Color.Parse("#ff5436"), 0),
        new ColorWithCountUsing(Color.Parse("#6200ee"), 0),
        new ColorWithCountUsing(Color.Parse("#e39801"), 0),
        new ColorWithCountUsing(Color.Parse("#692FFF"), 0),
        new ColorWithCountUsing(Color.Parse("#C146FE"), 0),
        new ColorWithCountUsing(Color.Parse("#C53C3C"), 0),
        new ColorWithCountUsing(Color.Parse("#F1DD0F"), 0),
        new ColorWithCountUsing(Color.Parse("#bb86fc"), 0),
        new ColorWithCountUsing(Color.Parse("#a5c53c"), 0),
        new ColorWithCountUsing(Color.Parse("#8eaf20"), 0)
    };

    public class ColorWithCountUsing
    {
        public readonly Color Color;
        public int CountUsing;

        public ColorWithCountUsing(Color color, int countUsing)
        {
            Color = color;
            CountUsing = countUsing;
        }
    }

    public static Color GetNextColor()
    {
        // The minimum starts at 10, so it never exceeds 10. For counts {0, 1, 0}, it becomes 0 and
        // the two unused colors are the candidates.
        int minValue = 10;

        foreach (var color in Colors)
        {
            if (color.CountUsing < minValue)
                minValue = color.CountUsing;
        }

        var colorsContent = new List<ColorWithCountUsing>();

        foreach (var color in Colors)
        {
            if (color.CountUsing <= minValue)
                colorsContent.Add(color);
        }

        Random random = new Random();
        if (colorsContent.Count > 0)
        {
            int index = random.Next(colorsContent.Count);
            // Only the returned color's count rises, which moves it out of the least-used group.
            colorsContent[index].CountUsing++;
            return colorsContent[index].Color;
        }
        else
            return Colors[random.Next(Colors.Count)].Color;
    }

    public static Color GetNextRandomColor()
    {
        Random _random = new Random();

        // The color is drawn from every KnownColor value, so it can also be a system UI color or
        // Transparent.
        var colors = (System.Drawing.KnownColor[])Enum.GetValues(typeof(System.Drawing.KnownColor));

        var randomColor = System.Drawing.Color.FromKnownColor(colors[_random.Next(colors.Length)]);

        // The alpha channel is copied along with R, G and B.
        return new Color(randomColor.A, randomColor.R, randomColor.G, randomColor.B);

    }
}
