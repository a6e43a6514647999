/*
 * Maps each MessageBoxButtons value to the results its buttons produce, in the order the buttons
 * are listed.
 */
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls;

internal static class MessageBoxExtensions {
  /// <summary>
  /// Any value not matched by the six cases falls to the empty array instead of throwing, so
  /// callers must cope with zero results.
  /// </summary>
  public static MessageBoxResult[] ToMessageBoxResult(this MessageBoxButtons buttons) =>
    buttons switch {
      MessageBoxButtons.Ok => [MessageBoxResult.Ok],
      MessageBoxButtons.OkCancel => [MessageBoxResult.Ok, MessageBoxResult.Cancel],
      MessageBoxButtons.YesNoCancel => [MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel],
      MessageBoxButtons.YesNo => [MessageBoxResult.Yes, MessageBoxResult.No],
      MessageBoxButtons.AbortRetryIgnore => [MessageBoxResult.Abort, MessageBoxResult.Retry, MessageBoxResult.Ignore],
      MessageBoxButtons.RetryCancel => [MessageBoxResult.Retry, MessageBoxResult.Cancel],
      _ => [],
    };
}
