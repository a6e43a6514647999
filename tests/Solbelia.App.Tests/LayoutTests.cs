/*
 * Checks the spectrum analyser's tab under the program's theme in a headless window. A floated
 * dock pane must be saved to the tab's layout file and float again when the tab is opened anew.
 * The oscillogram must keep its 0..1000 ms axis when drawn before any data. The FsbAepFind tab,
 * left and reopened, must draw its run on the single chart left in the visual tree.
 * OpenSpectrumAnalyser builds a fresh MainViewModel on the simulated card each time, so the second
 * open in the float test can only see what the layout file carries.
 */
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ParnasCharts;
using SOLBELIA;
using SOLBELIA.Views;
using SolriTra;
using SOLBELIA.ViewModels;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Themes.DeltaDesign;

namespace Solbelia.App.Tests;

public class LayoutTests
{
    /// <summary>
    /// The spectrum analyser's tab shown in a window, as the program shows it (with its theme).
    /// </summary>
    static async Task<(MainViewModel, Window, DockPane)> OpenSpectrumAnalyser()
    {
        var viewModel = new MainViewModel();
        // The tab's method reads from the card, so the simulated one is set up before the tab
        // opens.
        viewModel.ManagerAdcDac.DeviceInit<SimulatorAdc>(true);
        await viewModel.TabSpectrumAnalyserOpenCommand.ExecuteAsync(null);
        // The loop started by opening the tab is stopped at once, so no measurement runs while the
        // layout is checked.
        await viewModel.SpectrumAnalyser.StopLoopAsync();
        var window = new Window { Width = 1600, Height = 1000, Content = viewModel.SelectedTab };
        window.Show();
        // Running the dispatcher's queued jobs applies templates and layout first; before that the
        // named pane may not be found.
        Dispatcher.UIThread.RunJobs();
        var pane = viewModel.SelectedTab!.FindControl<DockPane>("DockPaneAveragingView")!;
        return (viewModel, window, pane);
    }

    [AvaloniaFact]
    public async Task Layout_FloatedPane_IsSavedOnCloseAndFloatsAgainOnNextStart()
    {
        var theme = new DeltaDesignTheme();
        Application.Current!.Styles.Add(theme);
        // The program runs with the desktop lifetime, where panes may float; the headless one has none.
        var desktop = typeof(DockManager).Assembly.GetType("Zenlavo.AvaloniaUI.Controls.Utils.PlatformHelper")!
            .GetField("isDesktopOverride", BindingFlags.NonPublic | BindingFlags.Static)!;
        // The flag is set back to null in the finally block, so other tests keep the headless
        // behaviour.
        desktop.SetValue(null, true);
        var path = Path.Combine(Directory.CreateDirectory(MainViewModel.LayoutsDirectory).FullName, "TabSpectrumAnalyzerLfView.xml");
        // Deleting any earlier layout file makes the first open start from the default layout; the
        // file is deleted again at the end.
        File.Delete(path);
        try
        {
            var (viewModel, window, pane) = await OpenSpectrumAnalyser();
            // Floated (as its header's drag does), the pane shows in a window of its own.
            Assert.True(viewModel.SelectedTab!.FindControl<DockManager>("DockManager")!.Float(pane));
            Dispatcher.UIThread.RunJobs();
            Assert.IsType<FloatWindow>(TopLevel.GetTopLevel(pane));

            // The layout is written to the file at path before the window closes; the next open is
            // expected to restore the float from it.
            viewModel.SaveTabsLayoutDockManager();
            window.Close();

            (viewModel, window, pane) = await OpenSpectrumAnalyser();
            // A new view model and window are built here, so the pane can only float because of
            // what was saved.
            var floatWindow = Assert.IsType<FloatWindow>(TopLevel.GetTopLevel(pane));
            Assert.True(floatWindow.IsVisible);
            window.Close();
        }
        finally
        {
            File.Delete(path);
            Application.Current.Styles.Remove(theme);
            desktop.SetValue(null, null);
        }
    }

    [AvaloniaFact]
    public void SpectrumAnalyser_OscillogramDrawnBeforeFirstFrame_KeepsItsTimeWindow()
    {
        var theme = new DeltaDesignTheme();
        Application.Current!.Styles.Add(theme);
        try
        {
            // The oscillogram's window is 0..1000 ms from the method's start; the chart is drawn empty first.
            var oscillogram = new MainViewModel().SpectrumAnalyser.OscillogrammChart;
            // The chart view is shown with no samples yet, so its first draw happens with empty
            // data.
            var window = new Window { Width = 800, Height = 400, Content = new ParnasCharts.SpectrumChartView { DataContext = oscillogram } };
            window.Show();
            Dispatcher.UIThread.RunJobs();
            Assert.Equal(0.0, oscillogram.AxisX.Start);
            Assert.Equal(1000.0, oscillogram.AxisX.Stop);
            window.Close();
        }
        finally
        {
            Application.Current.Styles.Remove(theme);
        }
    }

    [AvaloniaFact]
    public async Task FsbAepFind_TabLeftAndOpenedAgainTwice_RunDrawsItsPointsOnTheChart()
    {
        var theme = new DeltaDesignTheme();
        Application.Current!.Styles.Add(theme);
        var viewModel = new MainViewModel();
        viewModel.ManagerAdcDac.DeviceInit<SimulatorAdc>(true);
        viewModel.SetMethodsInLicense(Enum.GetValues<TypeMethodLF>());
        var window = new Window { Width = 1600, Height = 1000, Content = new MainView { DataContext = viewModel } };
        window.Show();
        try
        {
            // Each visit builds the tab's chart anew from its template; the one built before is left behind.
            await viewModel.TabFsbAepFindOpenCommand.ExecuteAsync(null);
            // After the first open the tab is left for the spectrum analyser and reopened twice,
            // so three charts are built in turn.
            for (int i = 0; i < 2; i++)
            {
                Dispatcher.UIThread.RunJobs();
                await viewModel.TabSpectrumAnalyserOpenCommand.ExecuteAsync(null);
                Dispatcher.UIThread.RunJobs();
                await viewModel.TabFsbAepFindOpenCommand.ExecuteAsync(null);
            }
            Dispatcher.UIThread.RunJobs();
            var method = viewModel.FsbAepFind;
            // The FSTEK list has five frequencies, which are the five points the chart must show
            // at the end.
            method.SelectedSignal.SelectedTypeListFrequencies = TypeListFreqsLF.FSTEK;
            using (new MessageBoxAnswers("ОК"))
            {
                // Both loops are stopped even if the start fails; the spectrum analyser's loop
                // too, since its tab was opened in the loop above.
                try { await method.ButtonsStartStop.StartCommand.ExecuteAsync(null); }
                finally { await method.StopLoopAsync(); await viewModel.SpectrumAnalyser.StopLoopAsync(); }
            }
            Dispatcher.UIThread.RunJobs();

            // Single fails if a chart from an earlier visit is still in the window's visual tree.
            var chart = window.GetVisualDescendants().OfType<ResultsChartView>().Single().Chart;
            Assert.Equal(5, chart.Series[0].DataAdapter.ItemCount);
        }
        finally
        {
            window.Close();
            Application.Current.Styles.Remove(theme);
        }
    }
}
