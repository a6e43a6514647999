/*
 * Checks the static ActionManager registry. A window handler registered under ShowWindow is
 * expected to answer an ExecuteAndResult call made with ShowDialog, and a key with no registration
 * is expected to yield false.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Managers;
using Xunit;

namespace CommonUI.Tests;

public class ActionManagerTests
{
    private sealed class AboutWindow : Window;

    [AvaloniaFact]
    public async Task RunsTheWindowHandlerRegisteredUnderAnAliasOfTheKey()
    {
        Window? shown = null;
        // Registered as the Configurator does (ShowWindow), executed as its DialogService does (ShowDialog).
        ActionManager.Register(EActionManager.ShowWindow, new Func<Window, Task<bool>>(w => { shown = w; return Task.FromResult(true); }));
        var about = new AboutWindow();

        // The result is the handler's Task<bool>, and the window the handler receives must be the
        // very instance passed here.
        var result = await ActionManager.ExecuteAndResult(EActionManager.ShowDialog, about);

        Assert.True(result);
        Assert.Same(about, shown);
    }

    [AvaloniaFact]
    public async Task ReturnsFalseForAKeyNobodyRegistered()
    {
        Assert.False(await ActionManager.ExecuteAndResult(EActionManager.MessageBox, new Window()));
    }
}
