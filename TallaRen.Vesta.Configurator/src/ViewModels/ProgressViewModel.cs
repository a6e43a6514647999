/*
 * Runs the program at FileName once per WriteElement, in order, on a background task started by
 * the Loaded command, appending each run's standard output to Output and logging it. A zero exit
 * code calls BuildConfig for that element, and any other code shows a failure prompt whose answer
 * sets IsFail. After the last element or a cancellation, one summary message is shown and the
 * window that raised Loaded is closed. Closing cancels the loop and kills the running process, and
 * subclasses provide FileName, BuildConfig and the message texts.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;

namespace TallaRen.Vesta.Configurator.ViewModels;

public partial class ProgressViewModel : ViewModelBase
{
    [ObservableProperty]
    [NotNull]
    private string? _output = string.Empty;

    [ObservableProperty]
    [NotNull]
    private WriteElement? _selectedWriteElement;
    
    protected string FileName { get; init; }
    public ObservableCollection<WriteElement> WriteElements { get; set; } = new();
    protected Process? Cmd;
    private CancellationTokenSource? _taskController;

    
    [RelayCommand]
    private void Loaded(RoutedEventArgs e)
    {
        _taskController = new CancellationTokenSource();
        var token = _taskController.Token;
        
        // The token only keeps the task from starting once cancelled; the loop itself checks the
        // source between elements, so a running element finishes unless Closing kills its process.
        Task.Run(() => WorkConfigurations(e, _taskController), token);
    } 

    [RelayCommand]
    private void Closing(CancelEventArgs e)
    {
        _taskController?.Cancel();
        Cmd?.Kill();
    }    
    
    [RelayCommand]
    private void ScrollToEnd(ScrollViewer scrollViewer)
    {
        scrollViewer.ScrollToEnd();
    } 
    
    protected virtual async Task WorkConfigurations(RoutedEventArgs e, CancellationTokenSource token)
    {
        var count = 0;
        while (WriteElements.Count > count && !token.IsCancellationRequested)
        {
            var item = WriteElements[count];
            Cmd = new Process();
            var proc = new ProcessStartInfo
            {
                FileName = FileName,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                CreateNoWindow = true
            };
            Cmd.StartInfo = proc;
            Cmd.OutputDataReceived += OutputDataReceived;
            
            // proc is the object already assigned to StartInfo, so setting Arguments here still
            // applies when Start runs.
            proc.Arguments = item.Arguments;

            App.Logger.Info($"{FileName} {item.Arguments}");
            
            Cmd.Start();
            Cmd.BeginOutputReadLine();
            await Cmd.WaitForExitAsync();
            if (Cmd.ExitCode == 0)
            {
                BuildConfig(item);
            }
            else
            {
                // IsFail becomes true when the prompt returns OK or Cancel.
                Dispatcher.UIThread.Invoke(() => 
                    item.IsFail = Ask.FailedOkCancel(FailMessage()) is MessageBoxResult.OK or MessageBoxResult.Cancel);
            }

            if (!string.IsNullOrEmpty(Output))
            {
                Dispatcher.UIThread.Invoke(() => App.Logger.Info(Output));  
            }  
            // Output is reset for each element, so each log entry holds one run's output.
            Output = string.Empty;
            count++;
        }

        if (WriteElements.All(item => !item.IsFail))
        {
            Dispatcher.UIThread.Invoke(() => Ask.Info(SuccessMessage()));
        }
        else
        {
            Dispatcher.UIThread.Invoke(() => 
                Ask.FailedOkCancel(FailMessage()) is MessageBoxResult.OK or MessageBoxResult.Cancel);
        }

        Dispatcher.UIThread.Invoke(() => (e.Source as Window)?.Close());
    }

    protected virtual void BuildConfig(WriteElement element)
    {
        
    }

    protected virtual string? SuccessMessage()
    {
        return string.Empty;
    }
    
    protected virtual string? FailMessage()
    {
        return string.Empty;
    }
    
    protected void OutputDataReceived(object sender, DataReceivedEventArgs e)
    {  
        // Each line is appended with a newline; Data is null when the stream closes, which adds
        // one empty line.
        Output += $"{e.Data}\n";
    }
}
