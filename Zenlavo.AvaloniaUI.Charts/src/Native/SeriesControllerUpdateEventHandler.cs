/*
 * Handler signature for series controller updates; only the event arguments are passed.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public delegate void SeriesControllerUpdateEventHandler(SeriesControllerUpdateArgs e);
