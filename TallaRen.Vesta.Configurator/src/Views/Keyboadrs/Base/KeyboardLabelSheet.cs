using System.Diagnostics;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;

/// <summary>
/// The label sheet of a keyboard (the insert carrying the texts of its keys, LEDs and sections):
/// one cell per element in address order, drawn to a PNG beside the temp files and opened by the shell.
/// </summary>
internal static class KeyboardLabelSheet
{
    public static string Print(Keyboard keyboard, bool isBlack, string model, int columns)
    {
        var foreground = isBlack ? Brushes.Black : Brushes.DarkBlue;
        var cells = keyboard.Elements
            .Where(item => item is Key or Led or Section)
            .OrderBy(item => item.GetType().Name).ThenBy(item => item.Address)
            .Select(item => new Border
            {
                Width = 180, Height = 48, Margin = new Thickness(2), Padding = new Thickness(4),
                BorderBrush = isBlack ? Brushes.Black : GetColor(item), BorderThickness = new Thickness(1),
                Child = new TextBlock
                {
                    Text = $"{item.Address}. {item.Description}", Foreground = foreground, FontSize = item.FontSize,
                    TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center
                }
            });
        var sheet = new StackPanel
        {
            Background = Brushes.White,
            Children =
            {
                new TextBlock { Text = $"{model} {keyboard.Name}", Foreground = foreground, FontSize = 16, Margin = new Thickness(4) },
                new WrapPanel { Width = columns * 184, Children = { } }
            }
        };
        ((WrapPanel)sheet.Children[1]).Children.AddRange(cells);

        sheet.Measure(Size.Infinity);
        sheet.Arrange(new Rect(sheet.DesiredSize));
        var size = new PixelSize((int)System.Math.Ceiling(sheet.DesiredSize.Width), (int)System.Math.Ceiling(sheet.DesiredSize.Height));
        using var bitmap = new RenderTargetBitmap(size);
        bitmap.Render(sheet);

        var path = Path.Combine(Path.GetTempPath(), $"{model}_{keyboard.ElementGuid:N}.png");
        bitmap.Save(path);
        Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        return path;
    }

    private static IBrush GetColor(KeyboardElement element) => element switch
    {
        Led => Brushes.Red,
        Section => Brushes.Green,
        _ => Brushes.Gray
    };
}
