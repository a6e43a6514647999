/*
 * Contract for turning an axis value, passed as object, into label text.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public interface IAxisLabelFormatter {
    string Format(object value);
}
