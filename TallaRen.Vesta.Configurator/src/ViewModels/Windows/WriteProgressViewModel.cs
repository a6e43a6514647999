/*
 * Runs the external D2_write.exe for each queued WriteElement and turns its output into progress,
 * log text, firmware version and format updates. WorkConfigurations walks the elements in order
 * and calls WriteConfig, which starts the tool and parses each output line. On exit code 0,
 * BuildConfig copies the new config into the device's OldConfig. Exit codes 4 and 11 trigger
 * another run, with a corrected format or without fast mode, bounded by MaxWriteTryCount. Bound
 * element and device state is changed through Dispatcher.UIThread, and a final message reports
 * success or lists the elements.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using RootDevice = TallaRen.Vesta.Vesta.DB.Entities.Devices.RootDevice;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows
{
    /// <summary>
    /// ViewModel для WriteProgressWindow.xaml
    /// </summary>
    public sealed class WriteProgressViewModel : ProgressViewModel
    {
        /// <summary>
        /// These markers precede the format and firmware numbers in the tool output; they are
        /// searched only in lines that are not progress percentages.
        /// </summary>
        private const string FormatString = "формат=";
        private const string VersionString = "прошивка=";
        private const int MaxWriteTryCount = 2;
        /// <summary>
        /// Создает новый экземпляр класса <see cref="WriteProgressViewModel"/>.
        /// </summary>
        public WriteProgressViewModel() : base()
        {
            WriteElements = new ObservableCollection<WriteElement>();
            // The tool is expected beside the application binaries; the resolved path is logged.
            FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "D2_write.exe");
            App.Logger.Info("D2_write path " + FileName);
        }

        protected override void BuildConfig(WriteElement element)
        {
            // Copies NewConfig into OldConfig on the keyboard and, if the device is a RootDevice,
            // on the device too, then sets progress to 100. This runs on the UI thread because
            // these objects are bound.
            Dispatcher.UIThread.Invoke(() =>
            {
                if (element.RootDevice.Keyboard != null)
                {
                    element.RootDevice.Keyboard.OldConfig = element.NewConfig;
                }

                if (element.RootDevice is RootDevice rd)
                {
                    rd.OldConfig = element.NewConfig;
                }
                return element.Progress = 100;
            });
        }

        protected override Task WorkConfigurations(RoutedEventArgs e, CancellationTokenSource token)
        {
            // The token is checked only before each element, so cancelling skips the remaining
            // elements but never stops a tool run already under way; the summary still follows.
            for (int i = 0; WriteElements.Count > i && !token.IsCancellationRequested; i++)
            {
                SelectedWriteElement = WriteElements[i];
                WriteConfig(WriteElements[i]);
            }
            // e.Source must be the progress Window, since it is cast and closed on success.
            if (WriteElements.All(item => !item.IsFail))
            {
                Dispatcher.UIThread.Invoke(() =>
                {
                    Ask.Info(SuccessMessage());
                    ((Window)e.Source).Close();
                });
            }
            else
            {
                Dispatcher.UIThread.Invoke(() =>
                {
                    // Lists the address and name of each element in WriteElements; a null
                    // RootDevice yields only a space and the name.
                    Ask.Failed(ResManager.WriteFail + "\n" 
                        + ResManager.WriteFailTotal+ "\n" 
                        + string.Join("\n", WriteElements.Select(wr => wr.RootDevice?.AddressString + " " + wr.Name)));
                });
            }
            return Task.CompletedTask;
        }

        private void WriteConfig(WriteElement writeElement, int retryCount = 0)
        {
            // Calls with retryCount 0 and 1 run the tool, and a call with 2 marks the element
            // failed, so each element gets at most two runs.
            if (retryCount >= MaxWriteTryCount)
            {
                writeElement.IsFail = true;
                return;
            }
            // A new Process replaces Cmd on every attempt; standard output and input are
            // redirected and no console window is shown.
            Cmd = new Process();
            Cmd.StartInfo = new ProcessStartInfo()
            {
                FileName = FileName,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                CreateNoWindow = true,
                Arguments = writeElement.Arguments,
            };
            // A line such as "Writing 45%" sets Progress to 45 and goes nowhere else. Every other
            // line goes both to the visible Output and to localOutput, and only localOutput is
            // later searched for version and format.
            Regex reg = new Regex("([0-9]{1,3})%");
            string localOutput = string.Empty;
            Cmd.OutputDataReceived += (_, arg) =>
            {
                if (reg.IsMatch(arg.Data ?? string.Empty))
                {
                    string progress = reg.Match(arg.Data ?? string.Empty).Value.Replace("%", "");
                    Dispatcher.UIThread.Invoke(() => writeElement.Progress = int.Parse(progress));
                }
                else
                {
                    Dispatcher.UIThread.Invoke(() => Output += arg.Data + Environment.NewLine);
                    localOutput += arg.Data + Environment.NewLine;
                }
            };
            App.Logger.Info(FileName + " " + writeElement.Arguments);
            Cmd.Start();
            Cmd.BeginOutputReadLine();
            Cmd.WaitForExit();

            // Takes the first marker match with up to two digits: "прошивка=7" gives 7, and a
            // three-digit value keeps only its first two digits.
            var versionRegexp = new Regex($@"({VersionString})\d{{1,2}}");
            string version = versionRegexp.Match(localOutput).Value.Replace(VersionString, string.Empty);
            if (!string.IsNullOrEmpty(version))
            {
                if (uint.TryParse(version, out var res))
                {
                    // A RootDevice receives the version; otherwise it goes to the element's
                    // keyboard, if there is one.
                    if (writeElement.RootDevice is RootDevice rootDevice)
                    {
                        rootDevice.Version = res;
                    }
                    else if (writeElement.RootDevice?.Keyboard != null)
                    {
                        writeElement.RootDevice.Keyboard.Version = (uint)int.Parse(version);
                    }
                }
            }

            if (Cmd.ExitCode == 0)
            {
                BuildConfig(writeElement);
            }
            else
            {
                switch (Cmd.ExitCode)
                {
                    // Слишком далеко формат. Нужно подбить формат так, чтобы не было ошибок.
                    case 4:
                        // Exit code 4: the output names the format to use. That value is written
                        // to the format attribute of the saved file's PanelConfig root, to
                        // NewConfig and to the device, and then the write is retried. The file's
                        // root element must be PanelConfig and must carry a format attribute. With
                        // no format in the output, the element fails.
                        var formatRegexp = new Regex($@"({FormatString})\d{{1,2}}");
                        if (formatRegexp.IsMatch(localOutput))
                        {
                            string format = formatRegexp.Match(localOutput).Value.Replace(FormatString, string.Empty);
                            var doc = XDocument.Load(writeElement.FilePath);
                            doc.Element("PanelConfig").Attribute("format").Value = format;
                            doc.Save(writeElement.FilePath);
                            writeElement.NewConfig = doc.ToString();

                            Dispatcher.UIThread.Invoke(() =>
                            {
                                if (writeElement.RootDevice is Panel panel)
                                {
                                    panel.Format = (uint)int.Parse(format);
                                }
                                else if (writeElement.RootDevice?.Keyboard != null)
                                {
                                    writeElement.RootDevice.Keyboard.Format = (uint)int.Parse(format);
                                }
                            });
                            WriteConfig(writeElement, retryCount + 1);
                        }
                        else
                        {
                            writeElement.IsFail = true;
                        }
                        break;
                    // Потеряно соединение.
                    case 6:
                        // The element counts as failed if the user answers OK or Cancel; any other
                        // answer leaves IsFail false, and neither case retries.
                        Dispatcher.UIThread.Invoke(()
                            => writeElement.IsFail = Ask.FailedOkCancel(ResManager.ConnectionLost) is Zenlavo.AvaloniaUI.Controls.MessageBoxResult.OK or Zenlavo.AvaloniaUI.Controls.MessageBoxResult.Cancel);
                        break;
                    // Битая прошивка. Можно заново, если не исчерпал лимит.
                    case 11:
                        // Removing " /V2" changes the element's stored arguments, so any later run
                        // of this element also uses slow mode.
                        Dispatcher.UIThread.Invoke(() => writeElement.Arguments = writeElement.Arguments.Replace(" /V2", string.Empty));
                        Output += ResManager.SwitchSlowSpeed + "\n";
                        WriteConfig(writeElement, retryCount + 1);
                        break;
                    default:
                        writeElement.IsFail = true;
                        break;
                }
            }

            // After a retry returns, the outer attempt still logs its own output and appends its
            // own separator. A retried element therefore ends with one separator per attempt, all
            // after the lines of every attempt.
            if (!string.IsNullOrEmpty(localOutput))
            {
                Dispatcher.UIThread.Invoke(() =>
                {
                    App.Logger.Info(localOutput);
                });
            }
            Output += "----------------------------------------\n";
        }

        /// <summary>
        /// Shown by WorkConfigurations when no element has IsFail set.
        /// </summary>
        protected override string SuccessMessage() => ResManager.WriteSuccess;

        protected override string FailMessage() => ResManager.WriteFail;
    }
}
