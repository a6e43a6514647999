using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TallaRen.Vesta.Common.Enums;
using Avalonia.Controls;

namespace TallaRen.Vesta.Common.UI.Managers;

/// <summary>
/// Process-wide registry that looks up delegates by key. Callers and handlers only share the key
/// and the delegate signature.
/// </summary>
public static class ActionManager
{
    private static readonly Dictionary<EActionManager, Delegate> ActionMap = [];

    /// <summary>
    /// The first registration for a key wins. Later ones for the same key are silently ignored, and
    /// no call ever replaces or removes an entry.
    /// </summary>
    public static void Register(EActionManager key, Delegate d) => _ = ActionMap.TryAdd(key, d);

    /// <summary>
    /// Runs the action registered as Func&lt;T, Task&lt;bool&gt;&gt; (by variance a Func&lt;Window, Task&lt;bool&gt;&gt;
    /// serves any window) or as the Window result handler. An unknown key or any other delegate type
    /// returns false without running anything.
    /// </summary>
    public static async Task<bool> ExecuteAndResult<T>(EActionManager key, T? data)
    {
        if (!ActionMap.TryGetValue(key, out var action))
        {
            return false;
        }

        var result = false;

        switch (action)
        {
            case Func<T, Task<bool>> func:
                // The data is passed on even when it is null; the handler must accept that.
                result = await func(data!);

                break;
            // A handler for dialogs with a result (as Monitoring registers for MessageBox) also serves a window
            // shown for a plain bool.
            case Func<Window, Type, Task<object?>> func when data is Window window:
                result = await func(window, typeof(bool)) is true;

                break;
        }

        return result;
    }

    /// <summary>
    /// Expects a handler registered as Func&lt;Window, Type, Task&lt;object?&gt;&gt;, which
    /// receives typeof(T) as the requested result type. An unknown key or a different signature
    /// yields default.
    /// </summary>
    public static async Task<T?> ExecuteAndReturnResult<T>(EActionManager key, Window data)
    {
        if (!ActionMap.TryGetValue(key, out var action))
        {
            return default;
        }

        switch (action)
        {
            case Func<Window, Type, Task<object?>> func:
                // A null result gives default. A non-null result that is not a T throws
                // InvalidCastException.
                return (T?)(await func(data, typeof(T)));
        }

        return default;
    }
}
