/*
 * Maps a numeric value to a color within a given min/max range; as INotifyPropertyChanged, it can
 * signal when its mapping changes.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Charts;

public interface IHeatmapColorProvider : INotifyPropertyChanged {
    Color GetColor(double value, IMinMaxValues range);
}
