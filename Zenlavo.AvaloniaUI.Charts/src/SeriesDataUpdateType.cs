/*
 * Kinds of series data update: a full reset, or items added, removed or changed.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum SeriesDataUpdateType {
    Reset,
    ItemsAdded,
    ItemsRemoved,
    ItemsChanged,
}
